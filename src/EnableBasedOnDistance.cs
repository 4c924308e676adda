/*
 * Runs the animator only while this object's renderer is visible to some camera.
 */
using UnityEngine;

public class EnableBasedOnDistance : MonoBehaviour
{

    public Animator animator;

    void OnBecameVisible()
    {

        animator.enabled = true;
    
    }

    void OnBecameInvisible()
    {
        animator.enabled = false;
    }
}
