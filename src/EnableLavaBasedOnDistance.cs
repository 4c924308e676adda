/*
 * Enables the linked Lava component only while this object is visible to a camera.
 */
using UnityEngine;

public class EnableLavaBasedOnDistance : MonoBehaviour {

    public Lava lava;

    void OnBecameVisible()
    {

        lava.enabled = true;

    }

    void OnBecameInvisible()
    {
        lava.enabled = false;

    }
}
