/*
 * Makes objects fall into a lava area. A RollingStone entering it is sent through FallIntoRavine
 * toward the box collider's lower-left corner, and the player's vehicle starts falling toward the
 * same point. While the player is falling, Update calls StopFalling once the vehicle is more than
 * reqDistance from that point.
 */
using System.Collections.Generic;
using UnityEngine;

public class Lava : MonoBehaviour {


    private List<string> tagsThatFall = new List<string> { "RollingStone"};
    private Vector3 heading;

    private float distance;
    public float reqDistance = 1f;
    private bool hitPlayer;
    private Vehicle playerVehicle;
    


    // Use this for initialization
    void Start () {

        playerVehicle = GameManager.manager.vehicleInstance;

    }
	
    void Update()
    {
        if (hitPlayer)
        {
            if (Vector3.Distance(heading, playerVehicle.transform.position) > reqDistance)
            {
                playerVehicle.StopFalling();
                hitPlayer = false;
            }
        }
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (tagsThatFall.Contains(collider.tag))
        {
            BoxCollider2D bx2d = GetComponent<BoxCollider2D>();
            // Offset minus half the size gives the box's minimum corner; for example, offset (0,0)
            // and size (2,2) give (-1,-1), which is added to the world position without rotation
            // or scale.
            Vector3 offset = bx2d.offset - (bx2d.size / 2);
            collider.GetComponent<AmmoBase>().FallIntoRavine(transform.position + offset);
        }
        else if(collider.tag == "Player")
        {
            BoxCollider2D bx2d = GetComponent<BoxCollider2D>();
            Vector3 offset = bx2d.offset - (bx2d.size / 2);
            heading = transform.position + offset;
            hitPlayer = true;
            playerVehicle.StartFallingTo(heading);
        }
    }
}
