/*
 * Works like the lava area but takes the fall point from the entering object's own hitCollider. A
 * RollingStone or the player starts a coroutine that polls every frame until that field is set,
 * then aims the fall at that box's lower-left corner. For the player it starts the fall, and
 * Update stops it once the vehicle is more than reqDistance from that point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RavineContainer : MonoBehaviour {

    private Vehicle vehicle;
    private Vector3 heading;
    private bool hitPlayer;
    private AmmoBase ammo;


    private List<string> tagsThatFall = new List<string> { "RollingStone" };

    public float reqDistance = 1f;

    void Start () {

	}
	
	void Update ()
    {
        if (hitPlayer)
        {
            if (Vector3.Distance(heading, vehicle.transform.position) > reqDistance)
            {
                vehicle.StopFalling();
                hitPlayer = false;
            }
        }
	}

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (tagsThatFall.Contains(collider.tag))
        {
            ammo = collider.GetComponent<AmmoBase>();
            // Stopping by name first keeps a single polling loop; a second stone entering replaces
            // the shared ammo field and restarts the wait.
            StopCoroutine("WaitForAmmoHit");
            StartCoroutine("WaitForAmmoHit");
        }
        else if (collider.tag == "Player")
        {
            // The Vehicle is cached from the first player entry and reused afterwards.
            if (vehicle == null)
            {
                vehicle = collider.GetComponent<Vehicle>();
            }
            StopCoroutine("WaitForVehicleHit");
            StartCoroutine("WaitForVehicleHit");
        }
    }

    IEnumerator WaitForAmmoHit()
    {
        while(ammo.hitCollider == null)
        {
            // Yielding a plain value waits one frame before checking again.
            yield return 5;
        }

        BoxCollider2D bx2d = ammo.hitCollider;
        // Offset minus half the size gives the box's minimum corner; for example, size (4,2) at
        // offset zero gives (-2,-1).
        Vector3 offset = bx2d.offset - (bx2d.size / 2);

        ammo.FallIntoRavine(bx2d.transform.position + offset);   
    }

    IEnumerator WaitForVehicleHit()
    {
        while (vehicle.hitCollider == null)
        {
            yield return 5;
        }

        BoxCollider2D bx2d = vehicle.hitCollider;
        Vector3 offset = bx2d.offset - (bx2d.size / 2);
        heading = bx2d.transform.position + offset;
        hitPlayer = true;
        vehicle.StartFallingTo(heading);
    }
}
