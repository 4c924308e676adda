/*
 * One area of the world map, on the same object as its LevelManager, with its Level markers as
 * children. Selecting it zooms the ZoomableCamera (tagged MainMenu) onto it and shows its levels,
 * with or without the cursor on its open level. StartFaydeAnimation leaves it: the camera goes
 * back to the full view, the area fades (the Animator's Fade trigger if it has one), and after
 * fadeTime its levels are hidden and the object is put away until AreaManager selects it again.
 */
using UnityEngine;

public class Area : MonoBehaviour
{
    public int id;
    public string idText;

    /// <summary>
    /// The camera's field of view when zoomed onto this area (ZoomableCamera's minFov).
    /// </summary>
    public float zoomFov = 30f;
    public float fadeTime = 0.5f;

    private LevelManager levelManager;
    private ZoomableCamera zoomCam;
    private bool fading;
    private float fadeTimer;

    public void OnSelect()
    {
        Select();
        levelManager.SetCursorToPointOpenLevel();
    }

    public void OnSelectDontSetCursor()
    {
        Select();
        levelManager.InitLevels();
    }

    private void Select()
    {
        if (levelManager == null)
        {
            levelManager = GetComponent<LevelManager>();
        }
        fading = false;
        GetZoomCam().SetTargetLevel(gameObject, zoomFov);
    }

    private ZoomableCamera GetZoomCam()
    {
        if (zoomCam == null)
        {
            zoomCam = GameObject.FindGameObjectWithTag("MainMenu").GetComponent<ZoomableCamera>();
        }
        return zoomCam;
    }

    public void StartFaydeAnimation()
    {
        GetZoomCam().ShowFullView();
        Animator animator = GetComponent<Animator>();
        if (animator != null)
        {
            animator.SetTrigger("Fade");
        }
        fading = true;
        fadeTimer = fadeTime;
    }

    void Update()
    {
        if (fading)
        {
            fadeTimer -= Time.deltaTime;
            if (fadeTimer <= 0f)
            {
                fading = false;
                GetComponent<LevelManager>().HideAreaLevels();
            }
        }
    }
}
