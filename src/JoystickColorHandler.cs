/*
 * Drives the joystick's arrow indicators and passes lit horizontal arrows on to the
 * SequenceManager on the same object. Horizontal arrows light as a bar: the first arrowCount
 * arrows on one side turn on and the rest turn off. Each lit arrow's code is reported on every
 * call. The vertical arrows switch between brake, accelerate and default colours.
 */
using UnityEngine;
using UnityEngine.UI;

public class JoystickColorHandler : MonoBehaviour 
{
    //This class handles the colors of the joystick's movement index
    //it also starts the sequence checking process

    public JoystickArrowcolorVertical upArrow;
    public JoystickArrowcolorVertical downArrow;

    public HorizontalArrow[] leftArrows;
    public HorizontalArrow[] rightArrows;

    SequenceManager sequenceManager;

    public enum JoystickValue
    {
        None,
        Brake,
        Accelerate
    }

    void Start () 
    {
        sequenceManager = GetComponent<SequenceManager>();
    }
	
	void Update () 
    {

	}
    /// <summary>
    /// Example: with three arrows and arrowCount 2, indices 0 and 1 are reported and lit and index
    /// 2 is turned off. Because every call reports all lit codes again, the same count given twice
    /// reports the same codes twice. A count of 0 turns all the arrows off and reports nothing.
    /// </summary>
    private void TurnOn(int arrowCount, HorizontalArrow[] arrows)
    {
        for (int i = 0; i < arrows.Length; i++)
        {
            if (i < arrowCount)
            {
                sequenceManager.UpdateSequences(arrows[i].code);
                arrows[i].TurnOn();
            }
            else
            {
                arrows[i].TurnOff();
            }
        }
    }

    public void HandleHorizontalColor(bool rotatingLeft, int arrowCount)
    {
        if (rotatingLeft)
        {
            TurnOn(arrowCount, leftArrows);
        }
        else
        {
            TurnOn(arrowCount, rightArrows);
        }
    }

    /// <summary>
    /// Passes 0 to both sides, so nothing is reported to the sequence manager.
    /// </summary>
    public void DeActivateHorizontalArrows()
    {
        TurnOn(0, leftArrows);
        TurnOn(0, rightArrows);
    }

    public void Brake()
    {
        downArrow.ChangeColor(JoystickValue.Brake);
    }
    public void Accelerate()
    {
        upArrow.ChangeColor(JoystickValue.Accelerate);
    }

    /// <summary>
    /// Resets only the arrow that matches the given value; None changes nothing.
    /// </summary>
    public void SetDefaultColorToVerticalArrow(JoystickValue value)
    {
        if (value == JoystickValue.Brake)
        {
            downArrow.ChangeColor(JoystickValue.None);
        }
        else if (value == JoystickValue.Accelerate)
        {
            upArrow.ChangeColor(JoystickValue.None);
        }


    }

    public void SetDefaultColorToVerticalArrows()
    {
        upArrow.ChangeColor(JoystickValue.None);
        downArrow.ChangeColor(JoystickValue.None);
    }
}
