/*
 * Fills a popup's text and image for an unlocked vehicle, fires the animator's "Hide" trigger, and
 * deactivates its game object on request.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockedVehiclePopup : MonoBehaviour
{
    public Text txtVehicleName;
    public Image imgVehicleImage;

    public Animator animator;

    public UnlockedVehiclePopup()
    {
    }

    public void Init(string vehicleName, Sprite vehicleSprite)
    {
        // For example, "Truck" becomes "Truck unlocked!".
        txtVehicleName.text = vehicleName + " unlocked!";
        imgVehicleImage.sprite = vehicleSprite;
    }

    public void AnimateHide()
    {
        animator.SetTrigger("Hide");
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }
}
