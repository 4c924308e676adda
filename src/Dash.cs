/*
 * Gives the vehicle a timed burst of speed. SkillMechanics records the current move speed, starts
 * the dash animation and turns off acceleration. Update then holds the move speed and both
 * animator speeds at the dash values on every frame until dashTimer drops below zero. At that
 * point it restores the speed, the timer, the animator speeds and acceleration, and refreshes the
 * driver animator.
 */
using UnityEngine;

public class Dash : SpecialSkill 
{
    public float dashTimer;
    public float dashTimeMovementSpeed;
    float originalDashTimer;

    public float dashAnimationSpeed;
    float originalAnimationSpeed;

    Animator animator;
    float movementSpeedBeforeDash;
    bool dashUsed = false;

    float driverOriginalSpeed;
	protected override void Start () 
    {
        base.Start();
        originalDashTimer = dashTimer;
        animator = GetComponent<Animator>();
        originalAnimationSpeed = animator.speed;
	}
	
	protected override void Update () 
    {
        base.Update();
        if(dashUsed)
        {
            dashTimer -= Time.deltaTime;
            // Reapplied on every frame so the dash speed stays in force for the whole dash even if
            // other code changes it.
            vehicle.SetCurrentMoveSpeed(dashTimeMovementSpeed);
            animator.speed = dashAnimationSpeed;
            vehicle.GetDriverScript().GetAnimator().speed = dashAnimationSpeed;

            if(dashTimer < 0)
            {
                vehicle.GetAnimator().SetTrigger("EndDash");
                vehicle.SetCurrentMoveSpeed(movementSpeedBeforeDash);
                // Reset here so the next dash lasts the full inspector time again.
                dashTimer = originalDashTimer;
                dashUsed = false;
                vehicle.EnableAcceleration();

                animator.speed = originalAnimationSpeed;
                vehicle.GetDriverScript().GetAnimator().speed = originalAnimationSpeed;

                vehicle.GetDriverScript().GetAnimator().SetTrigger("StartRefresh");
                vehicle.GetDriverScript().GetAnimator().SetTrigger("EndRefresh");
            }

        }

	}

    public override void SkillMechanics()
    {
        PlaySoundEffect();
        vehicle.GetAnimator().SetTrigger("StartDash");
      
        dashUsed = true;
        movementSpeedBeforeDash = vehicle.GetCurrentMoveSpeed();

        // Replaces the value read in Start with the vehicle animator's speed; at the end of the
        // dash this one value is written back to both this animator and the driver's.
        originalAnimationSpeed = vehicle.GetAnimator().speed;
 
        vehicle.DisableAcceleration();
    }

    public override string SkillName()
    {
 	    return "Dash";
    }
}
