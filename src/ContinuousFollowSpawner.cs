/*
 * While its reload counts down, this spawner keeps turning toward the player, then fires along its
 * hand direction. Logic pauses during the shoot animation and resumes once the shot is out.
 */
using UnityEngine;

public class ContinuousFollowSpawner : AmmoSpawner
{
    // Use this for initialization
    void Start()
    {
        Init();
    }

    // Update is called once per frame
    void Update()
    {
        UpdateLogic();
    }

    public override void BeforeShootLogic()
    {
        UpdatePlayerQuaternion();
        RotateTowardsPlayer(Time.deltaTime * 8f);
        base.BeforeShootLogic();
    }

    public override void StartShootingAnimation()
    {
        // Reloading before logic is disabled means the next cycle starts full when AfterShootLogic
        // turns logic back on.
        LockShootingDirection();
        Reload();
        base.StartShootingAnimation();
        DisableLogic();
    }

    public override void AfterShootLogic()
    {
        EnableLogic();
    }
}
