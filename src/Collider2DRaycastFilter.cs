/*
 * Makes UI clicks count only where they fall inside this object's 2D collider, not anywhere in its
 * rectangle.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform), typeof(Collider2D))]
public class Collider2DRaycastFilter : MonoBehaviour, ICanvasRaycastFilter
{
    private Collider2D myCollider;
    private RectTransform rectTransform;

    private void Awake()
    {
        myCollider = GetComponent<Collider2D>();
        rectTransform = GetComponent<RectTransform>();
    }


    public bool IsRaycastLocationValid(Vector2 screenPos, Camera eventCamera)
    {
        Vector3 worldPoint = Vector3.zero;
        // Projects the screen point onto the rect's plane through the event camera. If that
        // projection fails, the click is rejected before the collider is tested.
        bool valid = RectTransformUtility.ScreenPointToWorldPointInRectangle(rectTransform, screenPos, eventCamera, out worldPoint);
        if (valid)
        {
            // The world point becomes a Vector2 here, so only its x and y are tested.
            valid = myCollider.OverlapPoint(worldPoint);
        }
        return valid;
    }
}
