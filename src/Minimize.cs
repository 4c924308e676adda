/*
 * Shrinks the vehicle for a real-time period. SkillMechanics freezes game time, plays the first
 * sound, moves the camera and starts the "Minimize" animation on unscaled time. MinimizeFinished
 * then resumes time and motion. Update counts minimizedTimer down in real time. When it expires,
 * Update freezes time again, restores the movement speed and camera, plays the second sound and
 * triggers "Stabilize". StabilizeFinished resumes time and rotation and only then starts the
 * cooldown.
 */
using UnityEngine;

public class Minimize : SpecialSkill 
{
    Animator animator;
    bool minimized = false;
    bool animFinished = false;
    public float minimizedTimer;

    float orMinimizedTimer;

    public MinimizerCameraMovement minimizerCam;

    public float minimizedMovementSpeed;

    AudioSource[] minimizerSounds;

    float originalMs;

    float animatorOriginalSpeed;
    bool animating = false;
	protected override void Start () 
    {
        base.Start();
        originalMs = vehicle.movementSpeed;
        animator = GetComponent<Animator>();
        orMinimizedTimer = minimizedTimer;
        minimizerCam = GetComponent<MinimizerCameraMovement>();

        // Unscaled time lets the animations play while Time.timeScale is 0.
        animator.updateMode = AnimatorUpdateMode.UnscaledTime;

        // The order of the AudioSource components matters: index 0 plays when the skill starts and
        // index 1 when it stabilizes, so at least two are needed.
        minimizerSounds = GetComponents<AudioSource>();
	}

	protected override void Update () 
    {      
        base.Update();
        vehicle.SyncShadow();
        if (minimized)
        {
   
            // Real time is used, so the countdown keeps running during the frozen-time animation
            // as well.
            minimizedTimer -= Time.unscaledDeltaTime;
            // Set on every frame because base.Update clears this flag when uses remain; keeping it
            // set stops the base cooldown from ticking while minimized.
            showFullCooldown = true;

            if(minimizedTimer < 0)
            {
                Time.timeScale = 0.0f;

                vehicle.SetOriginalMovementSpeed(originalMs);
                vehicle.movementSpeed = vehicle.GetOriginalMovementSpeed();

                minimizerCam.SetNormalPosition();
                
                minimizedTimer = orMinimizedTimer;
                minimized = false;

                animator.SetTrigger("Stabilize");
                animating = true;
                animatorOriginalSpeed = animator.speed;
                animator.speed = 1.0f;

      

                GameManager.manager.GetVehicle().effectSoundManager.PlayIfNotPlaying(minimizerSounds[1]);

            }
         
        }

        // Until a finish method clears this flag, rotation stays denied and the animator speed
        // stays at 1.
        if(animating)
        {
            vehicle.DenyRotating();
            animator.speed = 1.0f;
        }
	}

    public override void SkillMechanics()
    {
        ShowFullCooldown();

        GameManager.manager.GetVehicle().effectSoundManager.PlayIfNotPlaying(minimizerSounds[0]);
        
        animating = true;
        animator.updateMode = AnimatorUpdateMode.UnscaledTime;
        animatorOriginalSpeed = animator.speed;
        animator.speed = 1.0f;

     

     
        minimized = true;
 
        Time.timeScale = 0;
   
        animator.SetTrigger("Minimize");

        minimizerCam.SetMinimizedPosition();
    }

    public void MinimizeFinished()
    {

        animating = false;
        animator.speed = animatorOriginalSpeed;
        Time.timeScale = 1;

        animator.SetTrigger("WalkMinimized");
        vehicle.GetDriverScript().GetAnimator().SetTrigger("Refresh");
        vehicle.GetDriverScript().GetAnimator().SetTrigger("EndRefresh");
        EnableMotion();

    }

    public void StabilizeFinished()
    {
        animator.speed = animatorOriginalSpeed;
        Time.timeScale = 1;
        animator.SetTrigger("Continue");
        vehicle.GetDriverScript().GetAnimator().SetTrigger("Refresh");
        vehicle.GetDriverScript().GetAnimator().SetTrigger("EndRefresh");
        minimized = false;
        animating = false;

        vehicle.EnableRotating();

        StartCooldown();
     
    }
}
