/*
 * Colours an arrow image from a joystick value: Brake and Accelerate both give the active colour,
 * and every other value restores the original colour. Start must run before ChangeColor, which
 * needs the cached image.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controls the color of the arrows on the joystick
/// </summary>
public class JoystickArrowcolorVertical : MonoBehaviour {

    public Color activeColor;
    public Color originalColor;

    private Image arrowImage;

    // Use this for initialization
    void Start () {
        arrowImage = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update () {
	    
	}

    public void ChangeColor(JoystickColorHandler.JoystickValue value)
    {
        if (value == JoystickColorHandler.JoystickValue.Brake)
        {
            arrowImage.color = activeColor;
        }
        else if (value == JoystickColorHandler.JoystickValue.Accelerate)
        {
            arrowImage.color = activeColor;
        }
        else
        {
            arrowImage.color = originalColor;
        }
    }
}
