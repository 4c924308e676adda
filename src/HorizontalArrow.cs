/*
 * Shows or hides an arrow image on demand; each arrow starts hidden, and Code marks which of six
 * arrows it is.
 */
using UnityEngine;

/// <summary>
/// Control the horizontal arrows on the slider; Piloting and Control.
/// </summary>
public class HorizontalArrow : MonoBehaviour
{
    public enum Code
    {
        L1,
        L2,
        L3,
        R1,
        R2,
        R3
    }

    public Code code;

    private UnityEngine.UI.Image arrowImage;

    // Use this for initialization
    void Start()
    {
        arrowImage = GetComponent<UnityEngine.UI.Image>();
        // The arrow stays hidden from the start until TurnOn is called.
        TurnOff();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void TurnOn()
    {
        arrowImage.enabled = true;
    }

    public void TurnOff()
    {
        arrowImage.enabled = false;
    }
}
