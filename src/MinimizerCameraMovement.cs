/*
 * On the Minimizer vehicle: while the vehicle is minimized the race camera (tagged MainCamera)
 * moves closer to the track, and back to its own distance afterwards. The move runs in unscaled
 * time because Minimize stops time while it shrinks and grows the vehicle. CameraMovement keeps
 * the camera's z, so only z is changed here.
 */
using UnityEngine;

public class MinimizerCameraMovement : MonoBehaviour
{
    public float minimizedCameraZ = -6f;
    public float cameraSpeed = 10f;

    private Transform cam;
    private float normalCameraZ;
    private float targetZ;

    void Start()
    {
        cam = GameObject.FindGameObjectWithTag("MainCamera").transform;
        normalCameraZ = cam.position.z;
        targetZ = normalCameraZ;
    }

    public void SetMinimizedPosition()
    {
        targetZ = minimizedCameraZ;
    }

    public void SetNormalPosition()
    {
        targetZ = normalCameraZ;
    }

    void LateUpdate()
    {
        Vector3 position = cam.position;
        if (position.z != targetZ)
        {
            cam.position = Vector3.MoveTowards(position, new Vector3(position.x, position.y, targetZ), cameraSpeed * Time.unscaledDeltaTime);
        }
    }
}
