/*
 * Rolling boulder ammo that kills the player on contact and is recycled when it hits any wall. A
 * drill hit is only flagged from trigger callbacks and is handled in the next Update. When falling
 * into a ravine, it is recycled once the tween has shrunk it to 0.1 or less on both axes.
 */
using UnityEngine;

public class RollingStone : AmmoBase {

    bool hitByDrill = false;
    public int numChuteCollisions = 0; // Devriye rollingstoneları (volcano'daki) için
    public int originalLayerOrder;

    Vector3 fallTo;

    // Use this for initialization
    void Start () {
        // Keeps the sorting order that StoneChute restores when the stone leaves its last chute.
        if (spriteRenderer)
            originalLayerOrder = spriteRenderer.sortingOrder;
        else
            spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        if (hitByDrill)
        {
            moving = false;
            // Example: velocity (5,0) becomes (-1,0). Clearing moving first stops FixedUpdate from
            // overwriting it.
            rbody.velocity = rbody.velocity * -0.2f;
            GetComponent<Animator>().SetTrigger("hitByDrill");
            GetComponent<CircleCollider2D>().enabled = false;
            hitByDrill = false;
        }

        if (falling)
        {
            if (transform.localScale.x <= 0.1f)
            {
                if (transform.localScale.y <= 0.1f)
                {
                    OnWallHit();
                    falling = false;
                }
            }
        }
    }

    void FixedUpdate()
    {
        if (moving)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed step. With a step of 0.02 and
            // speed 100, velocity is 2 times targetDir.
            rbody.velocity = targetDir * speed * Time.deltaTime;
        }
    }

    public void HitByDrill()
    {
        hitByDrill = true;
    }

    public void Die()
    {
        OnWallHit();
    }

    public override void OnWallHit()
    {
        DeActivate();
    }

    public override void PlayerCollisionEnter()
    {
        GameManager.manager.ShowDyingMenu(DeathManager.DeathScenario.EnemyAmmo);
    }

    public bool IsMoving()
    {
        return moving;
    }

	public override void UnknownTriggerEnter (Collider2D collider)
	{
        TriggerEnter2D(collider);
        if (collider.gameObject.tag == "Drill")
        {
            hitByDrill = true;
        }
	}
}
