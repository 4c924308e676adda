/*
 * Fires stones along the parent's facing at a fixed interval, with no animation.
 */
using UnityEngine;

public class StoneSpawner : AmmoSpawner
{
    float stoneDirection;
    Vector2 dir;

	// Use this for initialization
	void Start ()
	{
        stoneDirection = transform.parent.localEulerAngles.z;

        Init();

        // Turns the z rotation into a direction vector. 0 degrees gives (0,1) and 90 gives (-1,0),
        // so the stone moves along the parent's local up.
        float radAngle = 2*Mathf.PI - stoneDirection * Mathf.PI / 180;
        dir = new Vector2(Mathf.Sin(radAngle), Mathf.Cos(radAngle));

        SetCustomShootingDirection(dir);
        SetCustomAngle(transform.parent.localEulerAngles.z);
        // Zero makes the first UpdateLogic fire right away.
        reloadTime = 0;
    }

    // Update is called once per frame
    void Update()
    {
        UpdateLogic();
    }

    public override void StartShootingAnimation()
    {
        reloadTime = GetOriginalReloadTime();
        ShootFirstAmmo();
        reloadTime = GetOriginalReloadTime();
    }
}
