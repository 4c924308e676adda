/*
 * Fires projectiles from a reusable pool. SkillMechanics takes an AmmoMovement from the queue, or
 * loads the "WallShooterAmmo" resource and creates a new one if the queue is empty. It then starts
 * it from this object's position and angles. It passes itself along so the ammo can be given back
 * with AddAmmoToQueue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class WallShooter : SpecialSkill
{
    Queue ammos;

	protected override void Start () 
    {
        base.Start();
        ammos = new Queue();
	}
	protected override void Update () 
    {
        base.Update();
		
	}

    public override void SkillMechanics()
    {
       AmmoMovement am = FindAmmoToShoot();

       am.StartMoving(transform.position, transform.localEulerAngles, this);

       PlaySoundEffect();
    }

    AmmoMovement FindAmmoToShoot()
    {
        AmmoMovement am;
        // A pooled ammo was deactivated when returned, so it is activated again before reuse.
        if (ammos.Count > 0)
        {
            am = (AmmoMovement)ammos.Dequeue();
            am.gameObject.SetActive(true);
        }
        else
        {
            GameObject asset = Resources.Load("WallShooterAmmo") as GameObject;
            am = Instantiate(asset).GetComponent<AmmoMovement>();
        }

        return am;
    }

    public void AddAmmoToQueue(AmmoMovement ammo)
    {
        // The ammo stays in the queue until the next shot dequeues it.
        ammos.Enqueue(ammo);
    }
    public override string SkillName()
    {
 	     return "Gun";
    }

}
