/*
 * Keeps the camera distance units ahead of the player along the player's up axis and eases its
 * rotation toward the player's at a rate set by SetLerpTime. Shake sets a countdown and a flag.
 * While the flag is set, LateUpdate offsets the target by up to half a unit on x and y and lerps
 * toward it. When the countdown drops below zero, it clears the flag and resets the countdown to
 * the one second stored at Start.
 */
using System.Collections;
using UnityEngine;

public class CameraMovement : MonoBehaviour {


    public float distance = 3f;
    private GameObject target;
    private Hashtable options;

    private Transform myTrans;

    public bool isShaking;

    private float time;
    private float originalTime;
    private float duration = 1f;



    void Start()
    {
        target = GameManager.manager.GetPlayer();
        Vector3 updatedPos = target.transform.position + (target.transform.up * distance);
        transform.position = new Vector3(updatedPos.x, updatedPos.y, transform.position.z);
        myTrans = GetComponent<Transform>();

        time = 1f;
        originalTime = time;
    }



    void LateUpdate()
    {

        Vector3 updatedPos = target.transform.position + (target.transform.up * distance);

        if(isShaking)
        {
            time -= Time.deltaTime;

            if(time < 0)
            {
                isShaking = false;
                time = originalTime;
            }

            float x = Random.Range(-0.5f, 0.5f) + updatedPos.x;
            float y = Random.Range(-0.5f, 0.5f) + updatedPos.y;

            updatedPos.x = x;
            updatedPos.y = y;
            updatedPos.z = transform.position.z;
            // Unscaled time keeps the shake moving even when Time.timeScale is 0.
            myTrans.position = Vector3.Lerp(myTrans.position, updatedPos, (Time.unscaledDeltaTime * 8));
        }
        else
        {
            myTrans.position = new Vector3(updatedPos.x, updatedPos.y, transform.position.z);
        }


        // With duration 1 at 60 fps, each frame covers roughly a sixtieth of the remaining angle.
        transform.rotation = Quaternion.Slerp(transform.rotation, target.transform.rotation, Time.unscaledDeltaTime * duration);

    }


    public void SetLerpTime(float time)
    {
        duration = time;
    }

    public void Shake(float time = 1)
    {
        this.time = time;
        isShaking = true;
    }
}
