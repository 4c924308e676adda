/*
 * Charging enemy that explodes when its Charge component stops homing, when it hits a wall, or
 * when the player touches it while it is homing. If the player touches it after homing has ended,
 * the player dies instead. Exploding disables the charge and drill components and hands off to the
 * animation handler.
 */
using UnityEngine;

public class LavaRoach : EntityBase {

	Charge charge;
    LavaRoachAnimationHandler animHandler;
    DrillDestroy drillDestroy;

	// Use this for initialization
	void Start () {
		charge = GetComponent<Charge> ();
        animHandler = GetComponent<LavaRoachAnimationHandler>();
        drillDestroy = GetComponent<DrillDestroy>();
		transform.SetParent (GameManager.manager.mapGen.transform);
		
	}
	
	// Update is called once per frame
	void Update () {
		if (!charge.IsHoming()) {
			StopAndExplode ();
		}
	}

	public override void PlayerCollisionEnter()
	{
		if (charge.IsHoming ()) {
			StopAndExplode ();
		} else {
            GameManager.manager.ShowDyingMenu(DeathManager.DeathScenario.EnemyAmmo);
        }
	}

	public override void OnWallHit()
	{
		StopAndExplode ();
	}

	public override void OnTriggerWallHit()
	{
		StopAndExplode ();
	}

	void StopAndExplode()
	{
        drillDestroy.enabled = false;
        animHandler.StartExplosionAnim();
        charge.enabled = false;
	}
}
