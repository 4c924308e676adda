/*
 * Arrow ammo that flies at a fixed speed and stuns the vehicle for one second on contact. Walls
 * stop it only after its ignore-walls timer has gone below zero.
 */
using UnityEngine;

public class PoisonArrow : AmmoBase {

    float myDeltaTime;

	void Start () {
        myDeltaTime = 1f / 30f;
	}
	
	void Update () {
        if (moving && Time.timeScale == 1)
        {
            ignoreWallsTimer -= Time.deltaTime;
            // Velocity uses a fixed 1/30 factor, not deltaTime. When timeScale is not 1 the timer
            // stops and velocity is not updated.
            rbody.velocity = targetDir * speed * myDeltaTime;
            
        }
	}

	public override void OnTriggerWallHit()
	{
        if (ignoreWallsTimer < 0)
        {
            DeActivate();
        }
	}

	public override void UnknownTriggerEnter(Collider2D collider)
	{
        TriggerEnter2D(collider);
	}

    public override void PlayerTriggerEnter()
    {
        DeActivate();
        GameManager.manager.GetVehicle().Stun(1f);
    }
}
