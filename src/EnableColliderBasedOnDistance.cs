/*
 * Enables one collider while this object's renderer is visible to a camera and disables it when it
 * is not: the box collider if isBox is set, otherwise the polygon collider.
 */
using UnityEngine;

public class EnableColliderBasedOnDistance : MonoBehaviour
{

    public PolygonCollider2D pgCollider;
    public BoxCollider2D bxCollider;
    public bool isBox;

    void OnBecameVisible()
    {

        if (isBox)
        {
            bxCollider.enabled = true;
        }
        else
        {
            pgCollider.enabled = true;
        }

    }

    void OnBecameInvisible()
    {

        if (isBox)
        {
            bxCollider.enabled = false;
        }
        else
        {
            pgCollider.enabled = false;
        }
    }
}
