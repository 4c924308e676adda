/*
 * Animates a UI Text popup over duration seconds, moving it from its starting anchored position to
 * targetPosition and blending its color to targetColor, then destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerupPopup : MonoBehaviour
{

    public float duration;
    public Vector2 targetPosition;
    public Color targetColor;

    private Vector2 originalPos;
    private Color originalColor;

    private float timer;
    private float rate;

    RectTransform rt;
    Text txt;
    // Start is called before the first frame update
    void Start()
    {
        rt = GetComponent<RectTransform>(); 
        originalPos = rt.anchoredPosition;

        txt = GetComponent<Text>();

        originalColor = txt.color;

        // Only the y of targetPosition is used; x is copied from the start, so the popup moves
        // only vertically.
        targetPosition.x = rt.anchoredPosition.x;

        
    }

    // Update is called once per frame
    void Update()
    {
        if (timer < 1) {
            rt.anchoredPosition = Vector2.Lerp(originalPos, targetPosition, timer);
            txt.color = Color.Lerp(originalColor, targetColor, timer);
            // timer runs from 0 to 1; with duration 0.5 and 0.02 s frames it grows by 0.04 per
            // frame and finishes in about 25 frames.
            timer += (Time.deltaTime / duration);
        } else {
            Destroy(gameObject);
        }
    }
}
