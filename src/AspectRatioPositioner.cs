/*
 * Once at start, when the rounded screen aspect equals aspectRatio, moves this RectTransform and
 * resizes it if both sizes are set.
 */
using UnityEngine;

public class AspectRatioPositioner : MonoBehaviour {

    public float newWidth;
    public float newHeight;
    public float newPosX;
    public float newPosY;

    public float aspectRatio;
	
	void Start () {

        RectTransform rt = GetComponent<RectTransform>(); 
        // Rounded to one decimal, so 16:9 (1.777) becomes 1.8; aspectRatio must be written at that
        // precision.
        float currentRatio = Mathf.Round(Camera.main.aspect * 10f) / 10f;
        if (currentRatio == aspectRatio)
        {
           rt.anchoredPosition = new Vector2(newPosX, newPosY);

           if (IsValid(newWidth) && IsValid(newHeight))
           {
               rt.sizeDelta = new Vector2(newWidth, newHeight);
           }
        }
        

	}
	
	void Update () {
	
	}

    //Not the best solution for unset variables, but should do the trick here.
    bool IsValid(float sizeValue)
    {
        // Zero counts as unset, so the size is applied only when both values are nonzero.
        return !(sizeValue == 0);
    }
}
