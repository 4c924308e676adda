/*
 * The world map's start button (tag StartLevel). OpenLevel opens the vehicle selection for the
 * level GameManager holds as selected, with that level's preview.
 */
using UnityEngine;

public class StartLevel : MonoBehaviour
{
    public void OpenLevel()
    {
        ZoomableCamera zoomCam = GameObject.FindGameObjectWithTag("MainMenu").GetComponent<ZoomableCamera>();
        zoomCam.OpenVehicleSelectScreen(GameManager.manager.levelToOpenSlug);
    }
}
