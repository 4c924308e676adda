/*
 * Once its reload countdown runs out, this spawner stops counting and turns its parent toward the
 * player's vehicle. It fires only after the turn is within tolerance, and the end of the shot
 * starts the countdown again.
 */
using UnityEngine;

public class AimBeforeShootSpawner : AmmoSpawner
{
    bool rotating;

    // Use this for initialization
    void Start()
    {
        Init();
    }

    // Update is called once per frame
    void Update()
    {
        UpdateLogic();
        if (rotating)
        {
            RotateTowardsPlayer(Time.deltaTime * 8f);
            if (HasFinishedRotation())
            {
                rotating = false;
                Reload();
                base.StartShootingAnimation();
            }
        }
    }

    /// <summary>
    /// Replaces the base trigger. It locks the aim on the player now and pauses logic so
    /// UpdateLogic stops calling this every frame. Update then handles the turning.
    /// </summary>
    public override void StartShootingAnimation()
    {
        SetPlayerAsShootingTarget();
        DisableLogic();
        UpdatePlayerQuaternion();
        rotating = true;
    }

    public override void AfterShootLogic()
    {
        EnableLogic();
    }
}
