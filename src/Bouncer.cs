/*
 * Turns the vehicle into a ball that is launched forward, bounces off walls for a limited time,
 * then turns to a new heading and gives control back. SkillMechanics starts the bounce: it swaps
 * colliders, starts the roll animation, removes controls and sets the body's velocity. While
 * bouncing, Update counts bouncingTime down, and OnCollisionEnter2D counts wall hits and can cut
 * the remaining time to 0.2 seconds. In the last 0.1 seconds a target rotation is computed once
 * and slerped toward under slowed time. When the time runs out, ResetBounceVariables restores the
 * colliders, tag, animators and controls and starts the cooldown.
 */
using UnityEngine;
using System.Collections;

public class Bouncer : SpecialSkill 
{
    Rigidbody2D rbody;
    public float bounceMs;

    int bounceCounter = 0;
    public int maxBounces;
    public int endingBounces;

    bool isBouncing = false;
    public float bouncingTime;
    /// <summary>
    /// Holds the inspector value of bouncingTime, which is counted down during a bounce and put
    /// back from this copy on reset.
    /// </summary>
    float originalBouncingTime;

    /// <summary>
    /// Saved by SkillMechanics before the animator is forced to speed 1, and written back by
    /// ResetBounceVariables.
    /// </summary>
    float animatorOriginalSpeed;
    
    Quaternion finalRot;
    bool rotating = false;

    /// <summary>
    /// Grows by 2 per real second and is capped at 1 as the slerp factor, so it reaches full
    /// strength after half a real second; reset to 0 when the bounce ends.
    /// </summary>
    float _rawLerp;


    CameraMovement camMovement;
    /// <summary>
    /// Makes CountNewAngleToVehicle compute finalRot only once per bounce phase; a qualifying wall
    /// hit clears it so the heading is taken again from the new velocity.
    /// </summary>
    bool lastAngleCounted = false;
    public CircleCollider2D bouncingCollider;

    CircleCollider2D myCollider;
    



	protected override void Start () 
    {
        base.Start();
        myCollider = GetComponent<CircleCollider2D>();
        rbody = vehicle.GetComponent<Rigidbody2D>();
        originalBouncingTime = bouncingTime;
        camMovement = vehicle.camMovement;
	}
	protected override void Update () 
    {
        base.Update();

        if(isBouncing)
        {
            myCollider.enabled = true;
            bouncingTime -= Time.deltaTime;

            if(bouncingTime < 0.0f)
            {
                ResetBounceVariables();
             
            }
            else if(bouncingTime < 0.1f)
            {
                // This branch runs on every frame of the last 0.1 seconds, but the angle is
                // computed only on the first of them.
                CountNewAngleToVehicle();
                camMovement.SetLerpTime(3.0f);
                rotating = true;
            }
        }

        //rotate to opposite direction
        if(rotating)
        {
            // Time is slowed to a tenth on each frame of the turn, which is why the lerp uses
            // unscaled time. Scale 1 returns only when the remaining angle to finalRot is within
            // 0.05 of 90 degrees.
            Time.timeScale = 0.1f;
            _rawLerp += Time.unscaledDeltaTime * 2.0f;


            float lerp = Mathf.Min(_rawLerp, 1.0f);
            transform.rotation = Quaternion.Slerp(transform.rotation, finalRot, lerp);

            float rotationAngleBetweenNowAndFinal = Quaternion.Angle(transform.rotation, finalRot);

            if(Mathf.Abs(rotationAngleBetweenNowAndFinal - 90) < 0.05f)
            {
                Time.timeScale = 1;
                rotating = false;
            }
        }
       
    }

    void OnCollisionEnter2D(Collision2D collision)
    {              
        if(collision.gameObject.tag == "Wall" ||collision.gameObject.tag == "Drillable")
        {
            if (isBouncing)
            {
                vehicle.effectSoundManager.PlayAudio(GetAudioSource());
                bounceCounter++;
                // Only hits strictly between maxBounces and maxBounces + endingBounces shorten the
                // time. Example: with maxBounces 3 and endingBounces 3, the 4th and 5th hits set
                // the remaining time to 0.2 s, while the 3rd and 6th do not.
                if (bounceCounter > maxBounces && bounceCounter < maxBounces + endingBounces && bouncingTime > 0.2f)
                {
                    bouncingTime = 0.2f;
                    lastAngleCounted = false;

                }
            }          
        }    
    }

    void ResetBounceVariables()
    {
        bouncingCollider.enabled = false;
        gameObject.tag = "Player";
        isBouncing = false;
        bounceCounter = 0;
        bouncingTime = originalBouncingTime;
        StartCooldown();
        vehicle.RestoreControls();
        vehicle.GetDriver().SetActive(true);
        vehicle.GetDriverScript().GetAnimator().SetTrigger("Refresh");
        vehicle.GetDriverScript().GetAnimator().SetTrigger("EndRefresh");
        vehicle.GetAnimator().SetTrigger("EndRoll");
        vehicle.GetAnimator().speed = animatorOriginalSpeed;
        _rawLerp = 0;
        lastAngleCounted = false;

    }

    void CountNewAngleToVehicle()
    {
        if(!lastAngleCounted)
        {
            Vector2 direction = rbody.velocity.normalized;

            Vector2 targetPoint = direction + (Vector2)transform.position;

            // The look direction is the reversed, normalized velocity, with world z as up. After
            // this only the z and w components of the quaternion remain.
            finalRot = Quaternion.LookRotation((Vector2)transform.position - targetPoint, Vector3.forward);
            finalRot.x = 0;
            finalRot.y = 0;
            lastAngleCounted = true;
        }
  

    }

    IEnumerator AfterPhysicsUpdate()
    {
        rotating = false;
        
        yield return new WaitForFixedUpdate();

        CountNewAngleToVehicle();

        
    }

    public override void SkillMechanics()
    {
        myCollider.enabled = false;
        bouncingCollider.enabled = true;

        animatorOriginalSpeed = vehicle.GetAnimator().speed;
    
        vehicle.GetDriver().SetActive(false);
        vehicle.GetAnimator().speed = 1f;
        vehicle.GetAnimator().SetTrigger("StartRoll");

        isBouncing = true;

        // Launches along the object's local up axis at bounceMs units per second.
        rbody.velocity = transform.up * bounceMs;

        vehicle.RemoveControls();

     
        ShowFullCooldown();

    }
}
