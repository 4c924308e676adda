/*
 * Enables the linked SecretWall component only while this object is visible to a camera.
 */
using UnityEngine;

public class EnableSecretWallBasedOnDistance : MonoBehaviour {

    public SecretWall secretWall;

    void OnBecameVisible()
    {

        secretWall.enabled = true;

    }

    void OnBecameInvisible()
    {
        secretWall.enabled = false;

    }
}
