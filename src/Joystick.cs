/*
 * Turns the first touch, or the mouse in the editor, into a stick offset from this control's
 * screen position. OnDrag stores the raw offset and sends a copy clamped to 100 units to the paw;
 * EndDrag zeroes both. Other scripts read the offset divided by 100, or a direction between the
 * paw and the control in canvas units.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Responsible for getting the relative mouse/touch position
/// </summary>
public class Joystick : MonoBehaviour
{
    RectTransform rect;
    Vector2 vectorFromCenter;

    public PawController pawController;
    public Canvas myCanvas;
    RectTransform canvasRect;
    CanvasScaler scaler;

    public GameObject cooldownCurtain;

    Camera mainCam;

    private float movementRange = 100.0f;
    // Use this for initialization
    void Start()
    {
        rect = GetComponent<RectTransform>();
        scaler = myCanvas.GetComponent<CanvasScaler>();
        mainCam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();

        canvasRect = myCanvas.GetComponent<RectTransform>();
    }

    public void OnDrag()
    {
        Vector2 dragPos;

        //check if running in editor
        if (Application.isEditor == false)
        {
            dragPos = Input.GetTouch(0).position;
        }
        else
        {
            dragPos = Input.mousePosition;
        }

        
        Vector2 joystickPosition = transform.position;
        // vectorFromCenter itself is not clamped, so an offset of 150 reads as 1.5 from the
        // converted getters.
        vectorFromCenter = dragPos - joystickPosition;

        Vector2 clampedPosition = Vector2.ClampMagnitude(vectorFromCenter, movementRange);
        pawController.SetPosition(clampedPosition);
    }

    public void EndDrag()
    {
        vectorFromCenter = Vector2.zero;
        pawController.SetPosition(Vector2.zero);
    }


    public float GetConvertedStickHorizontalValue()
    {
        return vectorFromCenter.x / movementRange;
    }

    public float GetConvertedStickVerticalValue()
    {
        return vectorFromCenter.y / movementRange;
    }
    
    public Vector2 GetJoystickWorldDirection()
    {
        // With no offset, the direction is zero.
        if (vectorFromCenter == Vector2.zero)
        {
            return Vector2.zero;
        }

        Vector2 joystickViewPort = mainCam.WorldToViewportPoint(pawController.transform.position);
        Vector2 buttonPosition = mainCam.WorldToViewportPoint(rect.transform.position);
        print((joystickViewPort - buttonPosition).normalized);

        // Viewport points are scaled by the canvas size; the same sizeDelta is subtracted from
        // both points, so it cancels out in the difference.
        Vector2 joystickPos = new Vector2((joystickViewPort.x*canvasRect.sizeDelta.x) - canvasRect.sizeDelta.x, (joystickViewPort.y*canvasRect.sizeDelta.y) - canvasRect.sizeDelta.y);
        Vector2 buttonPos = new Vector2((buttonPosition.x * canvasRect.sizeDelta.x) - canvasRect.sizeDelta.x, (buttonPosition.y * canvasRect.sizeDelta.y) - canvasRect.sizeDelta.y);
    
        return (joystickPos - buttonPos).normalized;
    }

    public void GenerateTutorialJoystickAnimation()
    {
        GameObject.FindGameObjectWithTag("MenuManager").GetComponent<GameMenu>().showMenuButton.SetActive(false);
        // Loads the tutorial prefab and hides the menu button while it plays.
        GameObject obj = Instantiate(Resources.Load("Tutorial/Joystickarea")) as GameObject;
        // The prefab is parented here first so that a zero anchored position centres it on the
        // joystick. It is then moved to the canvas, with its scale reset to 1, before the
        // StartScale animation is triggered.
        obj.transform.SetParent(transform);
        obj.GetComponent<TutorialJoystickAnim>().joystick = this;
        RectTransform rect = obj.GetComponent<RectTransform>();
        rect.anchoredPosition = new Vector3(0, 0, 0);
        obj.transform.SetParent(myCanvas.transform);
        obj.transform.localScale = new Vector3(1, 1, 1);
        obj.GetComponent<Animator>().SetTrigger("StartScale");
    }
}
