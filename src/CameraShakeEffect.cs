/*
 * Shakes the main camera while the vehicle is within distanceToActivateShaking of this object.
 * Each frame inside calls Shake again, which restarts the shake countdown. With shakeOnce set, the
 * component disables itself once the camera reports shaking.
 */
using UnityEngine;

public class CameraShakeEffect : MonoBehaviour {

    private CameraMovement camMovement;
    public float distanceToActivateShaking;
    public bool shakeOnce;
    public float shakeDuration = 1f;

    // Use this for initialization
    void Start () {

        camMovement = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraMovement>();

    }
	
	// Update is called once per frame
	void Update () {

        FindIsPlayerInsideArea();

        if (camMovement.isShaking == true && shakeOnce == true)
        {
            this.enabled = false;
        }

    }

    private void FindIsPlayerInsideArea()
    {
        Vector3 distance = transform.position - (GameManager.manager.GetVehicle()).transform.position;

        float sqrMag = distance.sqrMagnitude;

        // Comparing squared lengths avoids a square root; for example, a radius of 4 is compared
        // against 16.
        if (sqrMag < distanceToActivateShaking * distanceToActivateShaking)
        {
            camMovement.Shake(shakeDuration);
        }

    }


    public bool IsShaking()
    {
        return camMovement.isShaking;
    }
}
