/*
 * Moves the main camera between a world-map overview and individual areas. Setting target (an area
 * in SetTargetLevel, originalPosition in ShowFullView) starts a glide in which Update smooth-damps
 * x and y toward the target plus a look-ahead offset, keeps z at originalPosition's depth and
 * eases the field of view toward minFov or maxFov. Once both view and position are close enough,
 * target is cleared, which ends the glide, and the zoom-in or zoom-out completion steps run.
 * Stored AREA_ENABLED flags decide which area buttons are usable and which fog sprite the map
 * shows.
 */
using UnityEngine;
using UnityEngine.UI;

public class ZoomableCamera : MonoBehaviour {
    // The target we are following
    public Transform target;
    public GameObject fullView;

    public GameObject startLevel;
    public GameObject areaNameImage;
    public GameObject levelInfoSheet;
    // The distance in the x-z plane to the target
    private float m_OffsetZ;
    // the target position in the previous frame. Used to work out the delta of the movement.
    private Vector3 m_LastTargetPosition;

    // The current velocity we are moving at.
    private Vector3 m_CurrentVelocity;
    // The position that the camera is looking towards
    private Vector3 m_LookAheadPos;

    // How much time we dampen the SmoothDamp 
    public float damping = 1f;
    // The amount the target must move in the x before the lookahead is updated
    public float lookAheadMoveThreshold = 0.1f;
    // A factor that multiplies how far ahead to position the camera
    public float lookAheadFactor = 3;
    // A factor to return the camera time back to the center of the target
    public float lookAheadReturnSpeed = 0.5f;

    public float cameraScrollScale = 10f;
    public float cameraPanSpeed = 0.2f;

    /// <summary>
    /// SmoothDamp velocity for the field of view, carried across frames and shared by zoom-in and
    /// zoom-out.
    /// </summary>
    float currentVel;
    public float maxFov;
    public float minFov;
    [HideInInspector]
    public bool zoomOut;
    public GameObject frame;
    public GameObject blockEveryClickImage;
    public WorldMapFog worldMapFog;
    
    [HideInInspector]
    public Transform originalPosition;
    Camera mainCam;
    public Text debug;
    
    
    public Button startLevelButton;
    public Button[] colliderButtons;
    public GameObject vehicleSelectionMenu;

    public BGMusicPlayer musicLooper;

    bool frameHandled;
    Area currentArea;

    DBManager db;

    public int currentAreaID;

    void Awake() {
        db = GameManager.manager.db;
        ProcessLockedAreas();
    }

    // Use this for initialization
    void Start() {
        if (target != null) {
            m_LastTargetPosition = target.position;
        }
        mainCam = Camera.main;

        m_OffsetZ = -5f;
        mainCam.transform.parent = null;

    }

    /// <summary>
    /// Starts a zoom-in onto the area with that area's own minimum view, and hides every area
    /// button while the camera travels.
    /// </summary>
    public void SetTargetLevel(GameObject areaObject, float minFov) {
        target = areaObject.transform;
        zoomOut = false;
        this.minFov = minFov;
        areaNameImage.SetActive(true);
        ProcessUnlockedAreas();
    }

    public void BlockEveryClick() {
        blockEveryClickImage.SetActive(true);
    }

    public void ShowFullView() {       
        target = originalPosition;
        zoomOut = true;
        DisableButtons();
        startLevel.SetActive(false);
        areaNameImage.SetActive(false);
        levelInfoSheet.SetActive(false);

    }

    public void DisableButtons() {
        fullView.SetActive(false);
        for (int i = 0; i < colliderButtons.Length; i++) {
            colliderButtons[i].enabled = false;
        }
    }

    public void ShowMenus() {
        fullView.SetActive(true);
    }

    /// <summary>
    /// Position and view change together or not at all: with a view of 50, scale 1 and
    /// cameraScrollScale 10 the next view is 60, so if maxFov is 55 nothing moves.
    /// </summary>
    public void Zoom(float scale, Vector3 newPos) {
        Vector3 zoomPosition = new Vector3(newPos.x, newPos.y, mainCam.transform.position.z);
        float nextFov = mainCam.fieldOfView + cameraScrollScale * scale;
        if (nextFov <= maxFov && nextFov >= minFov) {
            mainCam.transform.position = zoomPosition;
            mainCam.fieldOfView = nextFov;
        }
    }

    /**
     * Use this from the button onclick attribute. Change default start level gameobject
     * **/
    public void OpenVehicleSelectScreen(string trackSlug) {
        vehicleSelectionMenu.SetActive(true);
        DisableButtons();
        this.levelInfoSheet.SetActive(false);
        VehicleSelectionMenu vsm = vehicleSelectionMenu.GetComponent<VehicleSelectionMenu>();
        vsm.InitializeVehicleSelectionMenu();
        vsm.SetPreviewTrackSlug(trackSlug);
    }

    /**
     * Use this from the button onclick attribute. Assume already defined start level gameobject
     * **/
    public void OpenVehicleSelectScreen() {
        vehicleSelectionMenu.SetActive(true);
        DisableButtons();
        this.levelInfoSheet.SetActive(false);
        vehicleSelectionMenu.GetComponent<VehicleSelectionMenu>().InitializeVehicleSelectionMenu();
        enabled = false;
    }

    public void StartScript() {
        enabled = true;
    }

    public float GetMaxFov() {
        return maxFov;
    }

    public void UnselectCurrentArea() {

        GameManager.manager.UnSelectCurrentArea();
        DisableButtons();

    }

    public void SelectArea(int area) {
        currentAreaID = area;
        GameManager.manager.SelectArea(area);
        DisableButtons();
    }

    public void StopNextLevelAnim() {
        blockEveryClickImage.SetActive(false);
        GameManager.manager.LoadNow();
    }

    // Update is called once per frame
    void Update() {
        if (target != null) {
            // only update if x has changed
            float xMoveDelta = (target.position - m_LastTargetPosition).x;

            // With lookAheadFactor 3, a target x change of +0.5 in one frame sets the look-ahead
            // to (3,0,0); below the threshold it eases back toward zero at lookAheadReturnSpeed
            // per second.
            bool updateLookAheadTarget = Mathf.Abs(xMoveDelta) > lookAheadMoveThreshold;

            if (updateLookAheadTarget) {
                m_LookAheadPos = lookAheadFactor * Vector3.right * Mathf.Sign(xMoveDelta);
            } else {
                m_LookAheadPos = Vector3.MoveTowards(m_LookAheadPos, Vector3.zero, Time.deltaTime * lookAheadReturnSpeed);
            }

            Vector3 currentPosition = target.position + m_LookAheadPos + Vector3.forward * m_OffsetZ;
            Vector3 newPosition = Vector3.SmoothDamp(mainCam.transform.position, currentPosition, ref m_CurrentVelocity, damping);
            // Depth is pinned to originalPosition, so only x and y glide.
            newPosition.z = originalPosition.position.z;

            float newFov;
            if (zoomOut) {
                newFov = Mathf.SmoothDamp(mainCam.fieldOfView, maxFov, ref currentVel, damping);
            } else {
                newFov = Mathf.SmoothDamp(mainCam.fieldOfView, minFov, ref currentVel, damping);
            }
            // SmoothDamp values outside the min-to-max range are dropped, so the view holds still
            // rather than overshooting.
            if (newFov <= maxFov && newFov >= minFov) {
                mainCam.fieldOfView = newFov;
            }


            newPosition.z = originalPosition.transform.position.z;
            mainCam.transform.position = newPosition;
            m_LastTargetPosition = target.position;

            float targetFov = minFov;
            if (zoomOut) {
                targetFov = maxFov;
            }

            // Arrival needs the view within 2 of its goal and both x and y within 0.2 of the
            // target; clearing target then stops all motion in Update until a new target is set,
            // and frameHandled is reset for the next glide.
            float fovDistance = Mathf.Abs(mainCam.fieldOfView - targetFov);
            if (fovDistance < 2) {
                if (Mathf.Abs(mainCam.transform.position.x - target.position.x) < .2f) {
                    if (Mathf.Abs(mainCam.transform.position.y - target.position.y) < .2f) {
                        target = null;
                        frameHandled = false;
                        // After a zoom-in the full-view button returns unless a level is loading,
                        // the area's levels appear and the game manager is notified; after a
                        // zoom-out the area buttons are enabled again.
                        if (!zoomOut) {
                            if (!GameManager.manager.IsLoadingNextLevel()) {
                                fullView.SetActive(true);
                            }
                            GameManager.manager.GetAreaManager().GetCurrentlySelectedLevelManager().ShowAreaLevels();
                            GameManager.manager.ZoomInFinishedCallback();
                        } else {
                            ProcessLockedAreas();
                            
                        }


                    }
                }
            }else if (!frameHandled) {
                float frameSwitchFovDistance = 30;

                if (zoomOut) {
                    frameSwitchFovDistance = 4f;                   
                }

                if (!frameHandled && fovDistance < frameSwitchFovDistance && fovDistance > 2) {
                        frame.SetActive(zoomOut);
                        frameHandled = true;
                }

            }
           
        }
    }

    /// <summary>
    /// Area 0 is always enabled, and other areas when their AREA_ENABLED_ flag is nonzero; buttons
    /// that fail the check are left as they are. The fog index is the highest enabled area, so with
    /// areas 0, 1 and 3 enabled it is 3.
    /// </summary>
    private void ProcessLockedAreas() {
        int lastEnabled = 0;
        for (int i = 0; i < colliderButtons.Length; i++) {
            if(i == 0 || db.GetInt("AREA_ENABLED_" + i) != 0) {
                colliderButtons[i].enabled = true;
                colliderButtons[i].gameObject.SetActive(true);
                colliderButtons[i].GetComponent<Animator>().enabled = true;
                lastEnabled = i;
            }
        }
        worldMapFog.ChangeSprite(lastEnabled);
    }

    /// <summary>
    /// Uses the same fog index rule as ProcessLockedAreas but hides every area button, enabled or
    /// not.
    /// </summary>
    private void ProcessUnlockedAreas() {

        int currentFog = 0;
        for (int i = 0; i < colliderButtons.Length; i++) {
            if (i == 0 || db.GetInt("AREA_ENABLED_" + i) != 0) {
                currentFog = i;
            }
            colliderButtons[i].gameObject.SetActive(false);
        }
        worldMapFog.ChangeSprite(currentFog);
    }
}
