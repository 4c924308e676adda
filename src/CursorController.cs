/*
 * Places this UI element under a new parent at a stored horizontal offset.
 */
using UnityEngine;

public class CursorController : MonoBehaviour {

    float distance;

    RectTransform pos;
     
    void Start()
    {
        pos = GetComponent<RectTransform>();
    }
     

	void Update () {
     
    }

    public void SetCursorParent(Transform newParent)
    {
        transform.SetParent(newParent);
        // SetCursorParent may run before Start, so the RectTransform is fetched here if it is
        // missing.
        if (!pos)
        {
            pos = GetComponent<RectTransform>();
        }
        pos.anchoredPosition = new Vector2(distance, 0);
    }

    /// <summary>
    /// Only stores the offset, which takes effect at the next SetCursorParent.
    /// </summary>
    public void SetCursorDistanceAndRotation(float distance = 0)
    {
        this.distance = distance;
    }
} 
