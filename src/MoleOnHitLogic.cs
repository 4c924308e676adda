/*
 * Enemy projectile that overrides AmmoBase hooks. A wall hit plays its destroy animation. Touching
 * the player stops its Charge and shows the death menu. Entering an Absorb trigger makes it fall
 * toward that trigger.
 */
using UnityEngine;

public class MoleOnHitLogic : AmmoBase
{
    // Use this for initialization
    void Start ()
    {
        rbody = GetComponent<Rigidbody2D>();

    }
	
	// Update is called once per frame
	void Update ()
    {
        if (falling)
        {
            // While falling, it waits until its scale has shrunk to 0.1 on both axes, then plays
            // the destroy animation once.
            if (transform.localScale.x <= 0.1f && transform.localScale.y <= 0.1f)
            {
                OnWallHit();
                falling = false;
            }
        }
		
	}


    public override void OnWallHit()
    {
        GetComponent<Animator>().SetTrigger("DestroyAnim");
    }

    public override void PlayerCollisionEnter()
    {
        GetComponent<Charge>().enabled = false;
        GameManager.manager.ShowDyingMenu(DeathManager.DeathScenario.EnemyAmmo);
    }

    public override void UnknownTriggerEnter(Collider2D collider)
    {
        if (collider.tag == "Absorb")
        {
            FallIntoRavine(collider.transform.position);
        }
    }



}
