/*
 * Runs a horizontally sliding vehicle picker: it builds one selection item per configured vehicle
 * prefab, keeps the chosen index in the game manager's currentlySelectedGekko, and launches or
 * restarts a level with that vehicle. Each frame Update clamps the container between its x limits
 * and reselects the item under the container unless the user is dragging. It then either coasts
 * after a quick flick or lets the centerizer pull the selected item into place. Locked vehicles
 * deactivate the start button and make every launch method return early.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class VehicleSelectionMenu : MonoBehaviour {
    /// <summary>
    /// Right-hand limit for the container's anchored x; the left limit, minSliderXPos, is minus the
    /// last item's anchored x and is computed once at initialization.
    /// </summary>
    public float maxSliderXPos;
    private float minSliderXPos;

    Vehicle[] vehicles;
    Sprite[] vehicleSprites;
    /// <summary>
    /// Each entry must be a GameObject carrying a Vehicle component; its position in this array is
    /// the vehicle's index everywhere else in the menu.
    /// </summary>
    public Object[] vehicles_temp;

    public VehicleSelectionItem selectionPrefab;

    public StartButton startButton;

    VehicleSelectionItem[] selectionItems;

    public GameObject vehicleContainer;
    private RectTransform vehicleSliderRect;
    VehicleCenterizer vehicleCenterizer;

    public GameObject infoPlate;
    public Text vehicleSpecial;
    public Text vehicleName;
    public float horizontalScrollSpeed = 5f;
    string specialText = "SPECIAL: ";

    public ZoomableCamera zoomableCam;

    bool travelingLeft;
    Vector2 touchDeltaPosition;
    public bool userPriority;

    public float dragVelocitySlowDownMultiplier;
    float dragStartedTime;
    Vector2 dragStartedTouchPos = Vector2.zero;
    Vector2 dragStartedMousePos = Vector2.zero;
    float dragStartedPosX;
    bool dragAccelerationOn;
    float dragVelocity;

    /// <summary>
    /// Container x offset per item index, used to place a restored selection: index 3 gives 3 *
    /// -430 = -1290.
    /// </summary>
    float stepToMoveOneGekkoForward = -430;
    /// <summary>
    /// Fixed step used for coasting deceleration, so the slowdown per frame does not depend on the
    /// real frame time.
    /// </summary>
    float myDeltaTime = 1 / 30f;
    DBManager db;

    bool alreadyInitialized;
    bool restartLevel;

    public Image previewTrackImage;

    AudioSource onSelectAudio;
    bool soundsOff;

    /// <summary>
    /// In build index 1 the menu starts hidden.
    /// </summary>
    void Awake() {
        db = GameManager.manager.db;
        if (Application.loadedLevel == 1) {
            gameObject.SetActive(false);
        } 
    }

    // Use this for initialization
    void Start() {
        vehicleSliderRect = vehicleContainer.GetComponent<RectTransform>();
        vehicleCenterizer = vehicleContainer.GetComponent<VehicleCenterizer>();
        vehicleCenterizer.Init(this);
       
    }

    public void SetPreviewTrackSlug(string trackSlug) {
        previewTrackImage.sprite = Resources.Load<Sprite>("Images/MapPreviews/"+trackSlug);
    }

    /// <summary>
    /// The body runs once per instance, guarded by alreadyInitialized, so reopening the menu reuses
    /// the items built the first time.
    /// </summary>
    public void InitializeVehicleSelectionMenu() {
        if (!alreadyInitialized) {
            onSelectAudio = GetComponent<AudioSource>();
            soundsOff = GameManager.manager.db.GetInt("OPTIONS_SoundOff") == 0 ? false : true;
            vehicleSliderRect = vehicleContainer.GetComponent<RectTransform>();
            vehicleCenterizer = vehicleContainer.GetComponent<VehicleCenterizer>();


            vehicles = new Vehicle[vehicles_temp.Length];
            selectionItems = new VehicleSelectionItem[vehicles_temp.Length];
            for (int i = 0; i < vehicles_temp.Length; i++) {
                vehicles[i] = ((GameObject)vehicles_temp[i]).GetComponent<Vehicle>();

                VehicleSelectionItem selectionItem = Instantiate(selectionPrefab) as VehicleSelectionItem;
                selectionItem.transform.SetParent(vehicleContainer.transform);
                // The first vehicle is never locked; the others stay locked while the int stored
                // under their vehicleName is 0.
                if (i == 0) {
                    selectionItem.isLocked = false;
                } else {
                    selectionItem.isLocked = db.GetInt(vehicles[i].vehicleName) == 0 ? true : false;
                }

                selectionItem.Init(i, vehicles[i].name, this);
               
                selectionItems[i] = selectionItem;

            }

            minSliderXPos = -selectionItems[selectionItems.Length - 1].rectTransform.anchoredPosition.x;

            // Restores the stored selection by selecting its item and jumping the container
            // straight to its offset, with no animation.
            selectionItems[GameManager.manager.currentlySelectedGekko].Select();
            vehicleSliderRect.anchoredPosition = new Vector3(GameManager.manager.currentlySelectedGekko * stepToMoveOneGekkoForward,
                                                              vehicleSliderRect.anchoredPosition.y);

            alreadyInitialized = true;
        }


    }

    /// <summary>
    /// Only the selected index becomes currentlySelectedGekko and every other item is deselected;
    /// then the game manager's vehicle and the name and special labels follow the chosen entry.
    /// </summary>
    public void SelectVehicle(int selected) {
        if (!onSelectAudio) {
            onSelectAudio = GetComponent<AudioSource>();
        }
        for (int i = 0; i < selectionItems.Length; i++) {
            if (selected == i) {
                GameManager.manager.currentlySelectedGekko = i;
                if (!soundsOff) {
                    // The click goes through the menu's effect sound manager in build index 0 and
                    // through the current vehicle's manager elsewhere.
                    if (Application.loadedLevel == 0) {
                        GameManager.manager.effectSoundManager.PlayAudio(onSelectAudio);
                    } else {
                        GameManager.manager.GetVehicle().effectSoundManager.PlayAudio(onSelectAudio);
                    }
                   
                }
            } else {
                selectionItems[i].Deselect();
            }
        }
        GameManager.manager.SetVehicle(vehicles[selected]);
        vehicleSpecial.text = specialText + vehicles[selected].special;
        vehicleName.text = vehicles[selected].vehicleName;
    }

    public void CenterizeVehicle(int id) {
        vehicleCenterizer.Centerize(selectionItems[id].GetRectTransform());
    }

    // Update is called once per frame
    void Update() {
        // Time scale is forced back to 1 every frame while the menu is active, so sliding and the
        // drag timing in EndDrag keep running even if time was slowed elsewhere.
        Time.timeScale = 1f;
        // Clamping runs first, so AutomaticSelect and the centerizer see an in-range position.
        DontLetContainerToTravelInSpace();
        if (!userPriority) {
            AutomaticSelect();
        }
        // Coasting takes precedence over centering; the centerizer runs only after the velocity
        // has died out and while no drag is active.
        if (dragAccelerationOn) {
            vehicleCenterizer.PauseCentering();

            HandleContainerDragMovement();
        } else if (!dragAccelerationOn && !userPriority) {
            vehicleCenterizer.Centerize(selectionItems[GameManager.manager.currentlySelectedGekko].GetRectTransform());
        }

        HandleStartButtonImage(startButton);
    }
    /// <summary>
    /// Tarkastele onko valittu gekko lukossa. Jos on niin deaktivoi start-nappi
    /// </summary>
    void HandleStartButtonImage(StartButton startButton) {
        if (selectionItems[GameManager.manager.currentlySelectedGekko].isLocked) {
            startButton.DeActivateStartButton();
        } else {
            startButton.ActivateStartButton();
        }
    }

    /// <summary>
    /// Moves the container by dragVelocity each frame and shrinks its magnitude by myDeltaTime
    /// times the multiplier: with velocity 20 and multiplier 30 it loses 1 per frame and stops
    /// after about 20 frames, once its magnitude falls below 1.
    /// </summary>
    private void HandleContainerDragMovement() {
        vehicleSliderRect.anchoredPosition = new Vector2(vehicleSliderRect.anchoredPosition.x + dragVelocity, vehicleSliderRect.anchoredPosition.y);
        if (dragVelocity > 0) {
            dragVelocity -= myDeltaTime * dragVelocitySlowDownMultiplier;
        } else {
            dragVelocity += myDeltaTime * dragVelocitySlowDownMultiplier;
        }

        float absVel = Mathf.Abs(dragVelocity);
        if (absVel < 1f) {
            dragVelocity = 0f;
            dragAccelerationOn = false;
        }

    }
    
    /// <summary>
    /// Snaps the container back inside its x limits and cancels any coasting, so a flick into an
    /// edge stops there.
    /// </summary>
    void DontLetContainerToTravelInSpace() {
        if (vehicleSliderRect.anchoredPosition.x > maxSliderXPos) {
            vehicleSliderRect.anchoredPosition = new Vector2(maxSliderXPos, vehicleSliderRect.anchoredPosition.y);
            dragVelocity = 0f;
            dragAccelerationOn = false;
        } else if (vehicleSliderRect.anchoredPosition.x < minSliderXPos) {
            vehicleSliderRect.anchoredPosition = new Vector2(minSliderXPos, vehicleSliderRect.anchoredPosition.y);
            dragVelocity = 0f;
            dragAccelerationOn = false;
        }
    }
    /// <summary>
    /// Select the adjacent vehicle when the container has moved past the borders of the selected one
    /// </summary>
    void AutomaticSelect() {

        float absSliderXPos = Mathf.Abs(vehicleSliderRect.anchoredPosition.x);
        if (absSliderXPos > selectionItems[GameManager.manager.currentlySelectedGekko].GetLeftBorder()
            && absSliderXPos < selectionItems[GameManager.manager.currentlySelectedGekko].GetRightBorder()) {
            return;
        } else {
            if (absSliderXPos < selectionItems[GameManager.manager.currentlySelectedGekko].GetLeftBorder()) {
                if (GameManager.manager.currentlySelectedGekko > 0) {
                    GameManager.manager.currentlySelectedGekko -= 1;
                }
            } else {
                GameManager.manager.currentlySelectedGekko += 1;

                if (GameManager.manager.currentlySelectedGekko >= selectionItems.Length) {
                    GameManager.manager.currentlySelectedGekko = selectionItems.Length - 1;
                }
            }

            if (!selectionItems[GameManager.manager.currentlySelectedGekko].IsSelected()) {
                selectionItems[GameManager.manager.currentlySelectedGekko].Select();
            }
        }
    }

    public void SetCurrentlySelectedVehicle(int id) {
        GameManager.manager.currentlySelectedGekko = id;
    }

    /// <summary>
    /// Only a single moving touch translates the container; mouse drags reach AutomaticSelect but
    /// move nothing here. A touch delta of 4 pixels with speed 5 shifts it by 20 units.
    /// </summary>
    public void OnDrag() {
        vehicleCenterizer.PauseCentering();
        userPriority = true;
        AutomaticSelect();
        if (Input.touchCount == 1) {
            if (Input.GetTouch(0).phase == TouchPhase.Moved) {
                touchDeltaPosition = Input.GetTouch(0).deltaPosition;
                vehicleSliderRect.Translate(touchDeltaPosition.x * horizontalScrollSpeed, 0f, 0f);
            }
        }
    }

    /// <summary>
    /// Editor runs record the mouse position and device builds the first touch; EndDrag treats a
    /// zero start position as not recorded.
    /// </summary>
    public void BeginDrag() {
        if (Application.isEditor) {
            dragStartedMousePos = Input.mousePosition;
        } else {
            dragStartedTouchPos = Input.GetTouch(0).position;
        }
        dragStartedTime = Time.time;
        dragVelocity = 0f;
    }

    /// <summary>
    /// Only drags shorter than half a second become flicks: velocity is distance over elapsed time
    /// times 20 for the mouse, or times 80 for touch, which overrides the mouse value. The
    /// magnitude is then clamped to between 15 and 50, and zero stays zero. For example, 300 touch
    /// pixels in 0.25 s give 15, and 400 mouse pixels in 0.2 s give 100, clamped to 50. Slower
    /// drags leave coasting off, so Update centres the selection instead.
    /// </summary>
    public void EndDrag() {
        userPriority = false;

        float currentTime = Time.time;
        float elapsedTime = currentTime - dragStartedTime;
        if (elapsedTime < 0.5) {
            float draggedDistance = 0f;

            if (dragStartedMousePos != Vector2.zero) {
                draggedDistance = CountMoveDistance(Input.mousePosition, dragStartedMousePos);
                dragVelocity = draggedDistance / (elapsedTime * 20);
            }

            if (dragStartedTouchPos != Vector2.zero && Input.touchCount > 0) {
                draggedDistance = CountMoveDistance(Input.GetTouch(0).position, dragStartedTouchPos);
                dragVelocity = draggedDistance / (elapsedTime * 80);
            }

            float maxDragVelocity = 50f;
            float minDragVelocity = 15f;
            float absDragVelocity = Mathf.Abs(dragVelocity);

            if (absDragVelocity > maxDragVelocity) {
                dragVelocity = dragVelocity > 0 ? maxDragVelocity : -maxDragVelocity;
            } else if (absDragVelocity < minDragVelocity) {
                dragVelocity = dragVelocity > 0 ? minDragVelocity : dragVelocity < 0 ? -minDragVelocity : 0f;
            }
            dragAccelerationOn = true;
        }
    }

    /// <summary>
    /// Returns the full straight-line length, negative when x decreased: from (100,0) to (40,80)
    /// the vector is (-60,80), giving -100.
    /// </summary>
    float CountMoveDistance(Vector2 currentPos, Vector2 startPos) {
        float moveDistance = 0f;
        Vector2 moveVector = currentPos - startPos;
        if (currentPos.x > startPos.x) {
            moveDistance = moveVector.magnitude;
        } else {
            moveDistance = -moveVector.magnitude;
        }
        return moveDistance;
    }

    void DetermineMapPreviewSprite() {
        if(restartLevel) {
            SetPreviewTrackSlug(GameManager.manager.levelToOpenSlug);
        }else{
            SetPreviewTrackSlug(GameManager.manager.GetNextLevelSlug());
        }
    }

    public void ActivateVehicleselection() {
        DetermineMapPreviewSprite();
        if (Application.loadedLevel == 1) {
            GetComponent<GameObjectSwitch>().SwitchOff();
        }

        InitializeVehicleSelectionMenu();
    }

    /// <summary>
    /// Clears restart mode and hands control back to the zoom camera if one is set. It then shows
    /// the area selection in build index 0, or the victory screen found through the MenuManager tag
    /// in build index 1.
    /// </summary>
    public void Hide() {
        restartLevel = false;
        if (zoomableCam) {
            zoomableCam.StartScript();
            zoomableCam.ShowMenus();
        }
        if(Application.loadedLevel == 0) {
            GameManager.manager.SelectCurrentArea();
        }else if(Application.loadedLevel == 1) {
            GameMenu menu = GameObject.FindGameObjectWithTag("MenuManager").GetComponent<GameMenu>();
            menu.victoryScreen.gameObject.SetActive(true);
        }

        gameObject.SetActive(false);
    }

    /// <summary>
    /// The selected vehicle is assigned right before the restart, so the level restarts with it.
    /// </summary>
    public void RestartLevel() {
        if (selectionItems[GameManager.manager.currentlySelectedGekko].isLocked) {
            return;
        }

        GameManager.manager.SetVehicle(vehicles[GameManager.manager.currentlySelectedGekko]);
        GameManager.manager.RestartLevel();
    }

    public void StartSelectedLevel() {
        if (selectionItems[GameManager.manager.currentlySelectedGekko].isLocked) {
            return;
        }

        GameManager.manager.OpenSelectedLevel();
        GameManager.manager.GetLoadingScreen().SetNewTip();
        GameManager.manager.GetLoadingScreen().ShowLoadingScreenImage();
    }

    /// <summary>
    /// Restart mode reloads the current level with the chosen vehicle. Otherwise it turns menu
    /// music off, stores the vehicle name under "Next Vehicle" and opens the next level. Both paths
    /// then mute and start the loading screen.
    /// </summary>
    public void StartLevelGameScene() {
        if (selectionItems[GameManager.manager.currentlySelectedGekko].isLocked) {
            return;
        }


        if (restartLevel) {
            GameManager.manager.GetLoadingScreen().SetNewTip();
            GameManager.manager.SetVehicle(vehicles[GameManager.manager.currentlySelectedGekko]);
            GameManager.manager.RestartLevel();
        } else {
            GameManager.manager.db.SetInt("MenuMusicOff", 1);
            if (vehicles[GameManager.manager.currentlySelectedGekko].vehicleName == "Deja Vu") {
                db.SetString("Next Vehicle", "Dejavu");
            } else {
                db.SetString("Next Vehicle", vehicles[GameManager.manager.currentlySelectedGekko].vehicleName);
            }
            GameManager.manager.OpenNextLevel();
        }

        GameManager.manager.GetLoadingScreen().TurnSoundOff();
        GameManager.manager.GetLoadingScreen().StartLoad();
    }

    public void SetRestartFunctionalityToStartButton() {
        restartLevel = true;
        DetermineMapPreviewSprite();
    }
}
