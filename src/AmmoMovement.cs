/*
 * Moves a projectile that StartMoving places and aims. It flies along its local up axis until it
 * enters a wall that is not on the Water layer. After about one more second it hands itself back
 * through the shooter's AddAmmoToQueue and deactivates. Touching a Powerup passes that collider to
 * the vehicle's SpecialSkill.
 */
using UnityEngine;

public class AmmoMovement : MonoBehaviour {

    private bool startMoving;
    public float movementSpeed;
    private Rigidbody2D rbody;
    private WallShooter wallShooter;

    private float timeInsideWall;
    private bool wentInsideWall;


    void Awake()
    {
        rbody = GetComponent<Rigidbody2D>();
    }
	
	void FixedUpdate ()
    {
        if (startMoving)
        {

            rbody.velocity = transform.up * movementSpeed;

            if (wentInsideWall)
            {
                timeInsideWall += Time.deltaTime;

                // Time.deltaTime inside FixedUpdate is the fixed step, so this counts physics
                // seconds since the wall entry.
                if(timeInsideWall > 1)
                {
                    Reset();
                }
            }

        }
	}

    public void StartMoving(Vector3 startPos, Vector3 direction, WallShooter wallShooter)
    {
        startMoving = true;
        // The direction argument is used as Euler angles, and the resulting transform.up becomes
        // the flight direction.
        transform.localEulerAngles = direction;
        transform.position = startPos;
        this.wallShooter = wallShooter;
    }



    void OnTriggerEnter2D(Collider2D collider)
    {

        if(collider.gameObject.tag == "Powerup")
        {
            GameManager.manager.GetVehicle().GetComponent<SpecialSkill>().CollectPowerUp(collider);
        }

        if(collider.gameObject.tag == "Wall" && collider.gameObject.layer != LayerMask.NameToLayer("Water"))
        {
            wentInsideWall = true;
        }
    }


    private void Reset()
    {
        wallShooter.AddAmmoToQueue(this);
        gameObject.SetActive(false);
        timeInsideWall = 0;
        wentInsideWall = false;
    }
}
