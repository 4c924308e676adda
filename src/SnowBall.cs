/*
 * Snowball ammo that moves at a fixed 1/30 step and stuns the vehicle for one second on contact.
 */
using UnityEngine;

public class SnowBall : AmmoBase
{

    float myDeltaTime;

	// Use this for initialization
	void Start ()
    {
        myDeltaTime = 1f / 30f;
    }

    // Update is called once per frame
    void Update ()
    {
        if (moving && Time.timeScale == 1)
        {
            ignoreWallsTimer -= Time.deltaTime;
            rbody.velocity = targetDir * speed * myDeltaTime;
        }
    }

	public override void OnTriggerWallHit()
	{
        // Only a negative timer counts, so wall hits during the grace period right after launch
        // are ignored.
        if (ignoreWallsTimer < 0)
        {
            DeActivate();
        }
	}

	public override void PlayerTriggerEnter()
	{
        DeActivate();
        GameManager.manager.GetVehicle().Stun(1f);
	}
}
