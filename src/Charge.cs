/*
 * Moves an enemy in two phases. While homing, it faces away from the vehicle and steps toward the
 * player's current position at speed. Once it is within distanceToStopHoming, it fixes a straight
 * direction toward that last position and keeps moving that way at chargeSpeed. Start aims the
 * initial direction at the player's position at that moment, so an instance that starts without
 * homing charges straight there.
 */
using UnityEngine;

public class Charge : EntityBase
{

    public bool homing;
    public float speed;
    public float chargeSpeed;
    private Vector3 target;
    public float distanceToStopHoming;
    private Vector2 chargeDirection;
    private Quaternion rotTowardsPlayer;

    void Awake()
    {
        rbody = GetComponent<Rigidbody2D>();
    }

    void Start ()
    {
        target = GameManager.manager.GetPlayer().transform.position;
        UpdateChargeDirection();
    }
	
	void Update ()
    {

        if (homing)
        {
            rotTowardsPlayer = Quaternion.LookRotation(transform.position - GameManager.manager.GetVehicle().transform.position, Vector3.forward);
            // Zeroing x and y keeps only the z and w parts, limiting the turn to the 2D plane.
            rotTowardsPlayer.x = 0;
            rotTowardsPlayer.y = 0;
            transform.rotation = rotTowardsPlayer;
            target = GameManager.manager.GetPlayer().transform.position;
            transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
            float distance = Vector3.Distance(transform.position, target);

            if (distance < distanceToStopHoming)
            {
                // Homing never turns back on, so the charge direction chosen here is final.
                homing = false;
                UpdateChargeDirection();
            }
            
        }
        else
        {
            transform.position = new Vector3(transform.position.x + (chargeDirection.x * chargeSpeed * Time.deltaTime), transform.position.y + (chargeDirection.y * chargeSpeed * Time.deltaTime), transform.position.z);
        }
		
	}

    private void UpdateChargeDirection()
    {
        // Narrowing to Vector2 drops z, and normalizing makes chargeSpeed units per second; for
        // example, a difference of (3,4) becomes (0.6,0.8).
        chargeDirection = target - transform.position;
        chargeDirection = chargeDirection.normalized;
    }


    public bool IsHoming()
    {
        return homing;
    }


}
