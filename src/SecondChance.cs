/*
 * Lets the vehicle rewind after hitting an enemy. About once a second, Update stores the vehicle's
 * position and rotation in two matching queues of at most queueSize entries. An enemy hit with a
 * use left and no cooldown stops motion and starts a short countdown to the dying menu; any other
 * hit shows the menu at once. Using the skill costs 1000 on the game time counter per stored entry
 * and takes the oldest entry as the target. Update then moves and turns the vehicle there under
 * frozen time and restores normal play on arrival.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SecondChance : SpecialSkill
{
    Vector3 targetTeleportPos;
    float originalPosSavingTimer;

    float positionSavingTimer = 1.0f;
    public int queueSize = 4;

    bool traveling;
    public float travelingSpeed;

    CircleCollider2D circleCollider;

    /// <summary>
    /// These are non-generic queues holding boxed Vector3 values (positions and Euler angles), so
    /// reads must cast; both are always enqueued and dequeued together.
    /// </summary>
    Queue savedPositions;
    Queue savedRotations;

    TimeCurtain timeCurtain;

    float originalTimeBeforeDeathScreen;

    bool hasHitEnemy = false;
    public float timeBeforeDeathScreen = 1.0f;

   [HideInInspector]public BecomeTransparent resetThisTreeAfterSkillUse;

    public float turningRate = 30.0f;
    private Quaternion _targetRotation;
    private float _rawLerp;
    void Awake()
    {
        timeCurtain = GameObject.FindGameObjectWithTag("TimeCurtain").GetComponent<TimeCurtain>();
        _targetRotation = Quaternion.identity;

    }
	protected override void Start () 
    {
        base.Start();
        circleCollider = GetComponent<CircleCollider2D>();
        savedPositions = new Queue();
        savedRotations = new Queue();

        originalPosSavingTimer = positionSavingTimer;

        originalTimeBeforeDeathScreen = timeBeforeDeathScreen;

        vehicle.SetImmortal(true);
	}
	protected override void Update () 
    {
        base.Update();

        if(hasHitEnemy)
        {
            // Once the timer falls below zero, the dying menu is requested on every frame until
            // SkillMechanics clears hasHitEnemy.
            timeBeforeDeathScreen -= Time.deltaTime;
            if(timeBeforeDeathScreen < 0)
            {
                GameManager.manager.ShowDyingMenu(DeathManager.DeathScenario.Empty);
            }
        }
		
        if(traveling)
        {
            Time.timeScale = 0.0f;
            // The cooldown timer is held at full for the whole trip, so it only starts counting
            // after StartCooldown on arrival.
            skillCoolDownTimer = originalSkillCoolDownTimer;


            // With turningRate 30 the slerp factor reaches 1 after 1/30 of a real second.
            _rawLerp += Time.unscaledDeltaTime * turningRate;


            float lerp = Mathf.Min(_rawLerp, 1.0f);
            vehicle.transform.rotation = Quaternion.Slerp(vehicle.transform.rotation, _targetRotation, lerp);

            vehicle.transform.position = Vector2.MoveTowards(vehicle.transform.position, targetTeleportPos, travelingSpeed * Time.unscaledDeltaTime);
            vehicle.SyncShadow();
            // Exact equality is reached because MoveTowards returns the target itself once the
            // target is within a single step.
            if (Vector2.Distance(vehicle.transform.position, targetTeleportPos) == 0)
            {
                GetAudioSource().Stop();
                GetAudioSource().loop = false;

                timeCurtain.HideCurtain();

                

                traveling = false;
                EnableMotion();
                vehicle.EnableRotating();
                circleCollider.enabled = true;
                StartCooldown();

                Time.timeScale = 1;

                _rawLerp = 0;

                if(resetThisTreeAfterSkillUse != null)
                {
                    resetThisTreeAfterSkillUse.BecomeOpaque();
                    resetThisTreeAfterSkillUse = null;
                }

                vehicle.ShowUnder();
            }
        }
        else
        {
            positionSavingTimer -= Time.deltaTime;
            if (positionSavingTimer < 0)
            {
                // This component sits on the Vehicle's own object, so these are the vehicle's
                // position and angles.
                savedPositions.Enqueue(transform.position);
                savedRotations.Enqueue(transform.eulerAngles);
                positionSavingTimer = originalPosSavingTimer;

                // Example with queueSize 4: the fifth save makes the count 5, so the oldest entry
                // is dequeued and the queue is back to 4. The dequeued entry becomes the pending
                // target until SkillMechanics dequeues another.
                if (savedPositions.Count > queueSize)
                {
                    targetTeleportPos = (Vector3)savedPositions.Dequeue();
                    SetBlendedEulerAngles((Vector3)savedRotations.Dequeue());

                }
            }
        }
	}

    void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.gameObject.tag == "Enemy")
        {
            // The grace period applies only when a use is left and no cooldown is running;
            // otherwise the hit ends the run at once.
            if (skillUsesLeft > 0 && !cooldownRunning)
            {     
   
                DisableMotion();
                hasHitEnemy = true;
            }
            else
            {
                GameManager.manager.ShowDyingMenu(DeathManager.DeathScenario.Empty);
            }

        }
    }

    void SetBlendedEulerAngles(Vector3 angles)
    {
        _targetRotation = Quaternion.Euler(angles);
    }

    public override void SkillMechanics()
    {
        // During the first second nothing has been saved yet, so nothing happens.
        if (savedPositions.Count == 0)
            return;

        vehicle.ShowOver();
        GetAudioSource().loop = true;
        PlaySoundEffect();

        timeCurtain.ShowCurtain();

        timeBeforeDeathScreen = originalTimeBeforeDeathScreen;
        hasHitEnemy = false;

        // The penalty is counted before the dequeue; for example, 4 stored entries subtract 4000.
        GameManager.manager.SetTimeCounter(GameManager.manager.GetTimeCounter() - (savedPositions.Count * 1000));

        targetTeleportPos = (Vector3)savedPositions.Dequeue();
        SetBlendedEulerAngles((Vector3)savedRotations.Dequeue());
        traveling = true;
        circleCollider.enabled = false;

        DisableMotion();
        vehicle.DenyRotating();
   
    }
}
