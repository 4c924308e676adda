/*
 * Every countCycle seconds, checks whether the vehicle is within distanceToActivate of the
 * spawner. It activates and enables the spawner when the vehicle is inside and disables the
 * spawner otherwise. If the spawner reference is gone, this trigger deactivates itself.
 */
using UnityEngine;

public class DistanceTrigger : MonoBehaviour {

    public AmmoSpawner spawner;
    public float countCycle;
    private float orCountCycle;
    public int distanceToActivate;

	// Use this for initialization
	void Start ()
    {
        orCountCycle = countCycle;
    }
	
	// Update is called once per frame
	void Update ()
    {
        countCycle -= Time.deltaTime;
        if (countCycle < 0)
        {
            countCycle = orCountCycle;

            // Unity's bool conversion also treats a destroyed spawner as false here.
            if (!spawner)
            {
                gameObject.SetActive(false);
            }
            else if (PlayerInsideArea())
            {
                spawner.gameObject.SetActive(true);
                spawner.enabled = true;
            }
            else
            {
                spawner.enabled = false;
            }
        }
	}

    private bool PlayerInsideArea()
    {
        Vector3 distance = spawner.transform.position - (GameManager.manager.GetVehicle()).transform.position;

        float sqrMag = distance.sqrMagnitude;

        // The integer radius is squared before comparing; for example, 10 gives 100 square units.
        if (sqrMag < distanceToActivate * distanceToActivate)
        {
            return true;
        }

        return false;
    }
}
