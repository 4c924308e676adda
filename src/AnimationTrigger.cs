/*
 * Holds an entity's Charge movement until an animation starts. Start disables Charge, StartPreAnim
 * fires a lead-in trigger, and StartMoving fires the main trigger and re-enables Charge.
 */
using UnityEngine;

public class AnimationTrigger : MonoBehaviour {

    private Animator animator;
    private Charge chargeScript;
    public string triggerName;
    public string preAnimTrigger;

    void Start () {

        animator = GetComponent<Animator>();
        chargeScript = GetComponent<Charge>();
        chargeScript.enabled = false;

    }

    public void StartMoving()
    {
        animator.SetTrigger(triggerName);
        chargeScript.enabled = true;
    }

    public void StartPreAnim()
    {
        animator.SetTrigger(preAnimTrigger);
    }
}
