/*
 * Shows and plays a clock pointer animation in unscaled time, so it also runs while the game is
 * paused. StartAnim shows the image and fires Start, and StopAnim hides it and fires End.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClockPointer : MonoBehaviour {

    private Animator animator;
    public float animationSpeed;
    private Image image;

    void Start () {

        animator = GetComponent<Animator>();
        animator.speed = animationSpeed;
        image = GetComponent<Image>();
        animator.updateMode = AnimatorUpdateMode.UnscaledTime;

    }

    public void StartAnim()
    {
        image.enabled = true;
        animator.SetTrigger("Start");
    }

    public void StopAnim()
    {
        image.enabled = false;
        animator.SetTrigger("End");
    }

}
