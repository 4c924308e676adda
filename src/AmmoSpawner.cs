/*
 * Base class for enemy shooters that keep a queue of pooled ammo and run a reload-then-fire cycle.
 * A subclass calls UpdateLogic each frame. It counts reloadTime down, and at zero it calls
 * StartShootingAnimation every frame until something reloads or disables logic. At the end of the
 * shoot animation, ShootingAnimFinished returns to idle, fires one ammo along shootDir and runs
 * AfterShootLogic. Subclasses override these hooks to aim or pause. Ammo comes back through
 * AddAmmo when it deactivates.
 */
using UnityEngine;
using System.Collections;

public class AmmoSpawner : MonoBehaviour
{
    public int poolSize;
    Queue freeAmmos;

    private float rotationAccuracy = 0.1f;
    public GameObject ammoPref;

    public int ammoSpeed;
    public float reloadTime;
    /// <summary>
    /// Keeps the inspector reload time so Reload can restore the countdown after it has been spent.
    /// </summary>
    float orReloadTime;

    Animator animator;

    public string shootAnimationTriggerName;
    public string idleAnimationTriggerName;

    Quaternion playerRot;
    public GameObject handObj;

    Vector2 shootDir;

    float customAmmoAngle = 0;
    bool customAngleSet = false;

    public GameObject mapGenObj;

    public float waitTimeAfterShoot;

    bool logicEnabled = true;



    public void Init()
    {
        mapGenObj = GameObject.FindGameObjectWithTag("MapGenerator");
        orReloadTime = reloadTime;
        freeAmmos = new Queue();
        animator = GetComponent<Animator>();

        // Fills the pool up front. If poolSize is 0 or less the queue starts empty and
        // ShootFirstAmmo grows it on demand.
        for (int i = 0; i < poolSize; ++i)
        {
            freeAmmos.Enqueue(GenerateNewAmmo());
        }
    }

    private AmmoBase GenerateNewAmmo()
    {
        GameObject tempAmmoObj = (GameObject)Instantiate(ammoPref);
        AmmoBase ammoBase = tempAmmoObj.GetComponent<AmmoBase>();

        ammoBase.Init(transform, ammoSpeed, this);
        return ammoBase;
    }

    public void UpdateLogic()
    {
        if (logicEnabled)
        {
            // Example: with reloadTime 2 at 60 fps, the countdown reaches zero after about 120
            // frames. From then on StartShootingAnimation runs every frame until an override
            // reloads or disables logic.
            if (reloadTime > 0)
            {
                BeforeShootLogic();
            }
            else
            {
                StartShootingAnimation();
            }
        }
    }

    public virtual void BeforeShootLogic()
    {
        reloadTime -= Time.deltaTime;
    }

    public virtual void StartShootingAnimation()
    {
        animator.SetTrigger(shootAnimationTriggerName);
    }

    public void Reload()
    {
        reloadTime = orReloadTime;
    }

    public virtual void AfterShootLogic()
    {

    }
    
    public void UpdatePlayerQuaternion()
    {
        // Looks from the vehicle toward the parent with forward as the up axis. Zeroing x and y
        // then leaves only the z turn used in 2D.
        playerRot = Quaternion.LookRotation(transform.parent.position - GameManager.manager.GetVehicle().transform.position, Vector3.forward);
        playerRot.x = 0;
        playerRot.y = 0;
    }

    public void ShootFirstAmmo()
    {

        // An empty pool grows by one instead of skipping the shot.
        if (freeAmmos.Count == 0)
        {
            freeAmmos.Enqueue(GenerateNewAmmo());
        }
        AmmoBase ammo = (AmmoBase)freeAmmos.Dequeue();
        // A custom angle, if one was set, replaces the zero rotation that Activate just applied.
        ammo.Activate(handObj.transform, shootDir);
        if (customAngleSet)
        {
            ammo.SetAngle(customAmmoAngle);
        }
    }

    public void RotateTowardsPlayer(float step)
    {
        transform.parent.rotation = Quaternion.Slerp(transform.parent.rotation, playerRot, step);
    }

    //angle is between 0-360
    public bool HasFinishedRotation()
    {
        // DeltaAngle wraps the difference, so 359 against 1 degree counts as 2, not 358. The turn
        // counts as finished below 0.1 degrees.
        float angle = Mathf.Abs(Mathf.DeltaAngle(transform.parent.localEulerAngles.z, playerRot.eulerAngles.z));

        if (angle < rotationAccuracy)
        {
            return true;
        }
        return false;
    }

    public void SetPlayerAsShootingTarget()
    {
        shootDir = (GameManager.manager.GetVehicle().transform.position - transform.parent.position).normalized;
    }

    public void LockShootingDirection()
    {
        // Aims along the line from this spawner to its hand, which follows whatever rotation the
        // parent has reached.
        shootDir = (handObj.transform.position - transform.position).normalized;
    }

    public void SetCustomShootingDirection(Vector2 direction)
    {
        shootDir = direction;
    }

    public void ShootingAnimFinished()
    {
        animator.SetTrigger(idleAnimationTriggerName);
        ShootFirstAmmo();
        AfterShootLogic();
    }

    public void AddAmmo(AmmoBase ammo)
    {
        // The Contains check stops an ammo from being queued twice if DeActivate runs again before
        // it is reused.
        if (!freeAmmos.Contains(ammo))
        {
            freeAmmos.Enqueue(ammo);
        }
    }

    public void EnableLogic()
    {
        logicEnabled = true;
    }
    public void DisableLogic()
    {
        logicEnabled = false;
    }

    public float GetOriginalReloadTime()
    {
        return orReloadTime;
    }

    public void SetCustomAngle(float angle)
    {
        customAngleSet = true;
        customAmmoAngle = angle;
    }
}
