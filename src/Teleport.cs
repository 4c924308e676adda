/*
 * Moves the vehicle teleportDistance along its local up axis while game time is frozen. If the
 * vehicle is not falling, SkillMechanics freezes time, switches the animator to unscaled time,
 * hides the driver, disables the box collider and starts the "StartTeleport" animation.
 * TransformFinished then starts the move. On arrival Update resumes time, re-enables the collider
 * and checks after the next physics step whether a wall overlaps, which shows the dying menu.
 * StartWalk then restores the animator, driver and sound.
 */
using UnityEngine;
using System.Collections;

public class Teleport : SpecialSkill
{
    public float teleportDistance;
    public float teleportSpeed = 0.2f;

    float teleportProgress = 0.0f;

    bool doTeleport = false;
    Animator animator;

    Vector3 targetPosition;

    BoxCollider2D boxCollider;

    int wallLayer;

    float originalAnimationSpeed;

    bool stabilizing = false;
    bool transforming = false;
	protected override void Start () 
    {
        base.Start();
        boxCollider = GetComponent<BoxCollider2D>();
        animator = vehicle.GetAnimator();
        // A layer mask with only bit 8 set, passed to IsTouchingLayers.
        wallLayer = 1 << 8;
	}
	protected override void Update () 
    {
        base.Update();
        if (doTeleport)
        {
            vehicle.GetAnimator().speed = 1;

            // teleportProgress is the largest step allowed this frame and grows by teleportSpeed
            // per real second, so the move speeds up. Example: with teleportSpeed 0.2, each frame
            // after one real second may move 0.2 units.
            vehicle.transform.position = Vector3.MoveTowards(vehicle.transform.position, targetPosition, teleportProgress);
            teleportProgress += (Time.unscaledDeltaTime * teleportSpeed);
           
            // This transform belongs to the same object as the Vehicle, so it has the position
            // that was just moved.
            if (transform.position == targetPosition)
            {
                Time.timeScale = 1;
                showFullCooldown = false;


                vehicle.ShowUnder();

                boxCollider.enabled = true;

                doTeleport = false;

                

                // Waiting for the next fixed update lets physics compute contacts for the
                // re-enabled collider before the wall check.
                StartCoroutine("AfterPhysicsUpdate");

                animator.SetTrigger("StabilizeTeleport");

                stabilizing = true;

                vehicle.EnableRotating();
      
            }
        }

        // These flags keep the animator at speed 1 until StartWalk or TransformFinished clears
        // them.
        if(stabilizing)
        {
            vehicle.GetAnimator().speed = 1;
        }

        if(transforming)
        {
            vehicle.GetAnimator().speed = 1;
        }
	}
    IEnumerator AfterPhysicsUpdate()
    {
        yield return new WaitForFixedUpdate();

        if(boxCollider.IsTouchingLayers(wallLayer))
        {           
            GameManager.manager.ShowDyingMenu(DeathManager.DeathScenario.Empty);        
        }
    }
    
    public override void SkillMechanics()
    {
        if (!vehicle.isFalling)
        {
            animator.updateMode = AnimatorUpdateMode.UnscaledTime;
            teleportProgress = 0.0f;

            transforming = true;

            vehicle.DenyRotating();
            originalAnimationSpeed = vehicle.GetAnimator().speed;
            vehicle.GetAnimator().speed = 1.0f;
            GetAudioSource().loop = true;
            PlaySoundEffect();
            vehicle.GetDriver().SetActive(false);
            showFullCooldown = true;
            Time.timeScale = 0f;

            vehicle.ShowOver();

            animator.SetTrigger("StartTeleport");

            boxCollider.enabled = false;

            // The target is fixed when the skill starts, from the current position and facing.
            targetPosition = transform.up * teleportDistance + transform.position;
        }        
    }

    public override string SkillName()
    {
        return "Teleport";
    }
    public void StartWalk()
    {
        animator.updateMode = AnimatorUpdateMode.Normal;
        vehicle.GetDriver().SetActive(true);
        animator.SetTrigger("Walk");      
        vehicle.GetAnimator().speed = originalAnimationSpeed;
        GetAudioSource().Stop();

        stabilizing = false;
    }
    public void TransformFinished()
    {
        animator.SetTrigger("StayTeleport");
        doTeleport = true;
        transforming = false;
    }
}
