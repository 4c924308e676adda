/*
 * Runs the countdown before play starts or resumes. StartCountDown freezes the player's vehicle,
 * stops the HUD timer and plays the countdown animation. CountDownFinished restores motion,
 * controls and rotation, resumes both timers and hides the object. A countdown after a pause also
 * sets timeScale to 0 and switches the animator to unscaled time, then sets timeScale back to 1 at
 * the end. Start registers the object with GameManager and hides it until needed.
 */
using UnityEngine;

public class CountDown : MonoBehaviour {

    private bool isActive;
    public HudManager hudManager;
    public Animator animator;
    public bool startBoostEnabled;
    private bool gamePaused;
    private bool countDownIsBetween3AndGo;

    // Use this for initialization
    void Start () {
        GameManager.manager.GetPlayer().GetComponent<Vehicle>().StopMotion();
        GameManager.manager.GetPlayer().GetComponent<Vehicle>().RemoveControls();

        GameManager.manager.countDown = this;

        gameObject.SetActive(false);
	}

    public void CountDownFinished()
    {
        GameManager.manager.GetPlayer().GetComponent<Vehicle>().StartMotion();
        GameManager.manager.GetPlayer().GetComponent<Vehicle>().RestoreControls();
        GameManager.manager.GetPlayer().GetComponent<Vehicle>().EnableRotating();

        GameManager.manager.ResumeTimer();

        gameObject.SetActive(false);
        hudManager.ContinueTimer();

        if (gamePaused)
        {
            Time.timeScale = 1f;
            gamePaused = false;
        }
        else
        {
            // After a normal countdown the start-boost window closes; after a paused one it stays
            // as it was.
            startBoostEnabled = false;
        }

    }

    public void StartCountDown(bool gameWasPaused = false)
    {
        if (gameWasPaused)
        {
            animator.updateMode = AnimatorUpdateMode.UnscaledTime;
            Time.timeScale = 0f;
            gamePaused = true;
        }
        else
        {
            // This flag is set only for non-paused countdowns and is cleared by
            // CountDownIsNotBetween3AndGoAnymore.
            countDownIsBetween3AndGo = true;
        }

        hudManager.StopTimer();
        animator.SetTrigger("StartCountDown");
        GameManager.manager.GetPlayer().GetComponent<Vehicle>().StopMotion();
        GameManager.manager.GetPlayer().GetComponent<Vehicle>().RemoveControls();
        GameManager.manager.GetPlayer().GetComponent<Vehicle>().DenyRotating();
    }

    public void StartBoostEnabled()
    {
        startBoostEnabled = true;
    }

    public void CountDownIsNotBetween3AndGoAnymore()
    {
        // During a paused countdown the flag is left unchanged.
        if (!gamePaused)
        {
            countDownIsBetween3AndGo = false;
        }
    }

    public bool IsCountDownBetween3AndGo()
    {
        return countDownIsBetween3AndGo;
    }
}
