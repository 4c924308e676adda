/*
 * The race scene's menus, on the object tagged MenuManager: the map title, the pause menu, the
 * dying menu, the victory screen with its next/restart/map buttons, the secret area and unlocked
 * vehicle popups and the joystick side. SetMapTitle comes with the built level, and on the next
 * frame, once CountDown has registered itself and put itself away, the race is started: through
 * the countdown (which shows the title), or on the tutorial level through the joystick tutorial,
 * whose end runs the countdown. The pause and dying menus stop time; every way out of them either
 * continues through the countdown or loads a scene. The victory buttons open the vehicle
 * selection menu that VehicleSelectionInitializer keeps as its child.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GameMenu : MonoBehaviour
{
    public MusicPlayer musicPlayer;
    public EffectSoundManager effectSoundManager;
    public VictoryScreen victoryScreen;
    public GameObject showMenuButton;

    public GameObject mapTitle;
    public Text mapTitleText;
    public float mapTitleDuration = 3f;

    public GameObject pauseMenu;
    public GameObject dyingMenu;

    public GameObject secretAreaPopup;
    public Text secretAreaText;
    public float secretAreaPopupDuration = 2f;

    public UnlockedVehiclePopup unlockedVehiclePopup;

    public RectTransform joystickContainer;
    public Joystick joystick;
    public VehicleSelectionInitializer vehicleSelectionInitializer;

    /// <summary>
    /// Seconds left before the title or the popup hides itself, counted in unscaled time so that
    /// they also run out while the game is paused.
    /// </summary>
    private float mapTitleTimer;
    private float secretAreaPopupTimer;
    private bool startRace;

    void Start()
    {
        UpdateHudOptions();
    }

    void Update()
    {
        if (startRace)
        {
            startRace = false;
            if (GameManager.manager.mapGen.mapTitle == "Savannalpha")
            {
                joystick.GenerateTutorialJoystickAnimation();
            }
            else
            {
                GameManager.manager.ContinueCountDown(false);
            }
        }
        if (mapTitleTimer > 0f)
        {
            mapTitleTimer -= Time.unscaledDeltaTime;
            if (mapTitleTimer <= 0f)
            {
                DisableMapTitle();
            }
        }
        if (secretAreaPopupTimer > 0f)
        {
            secretAreaPopupTimer -= Time.unscaledDeltaTime;
            if (secretAreaPopupTimer <= 0f)
            {
                secretAreaPopup.SetActive(false);
            }
        }
    }

    public void SetMapTitle(string title)
    {
        mapTitleText.text = title;
        startRace = true;
    }

    public void EnableMapTitle()
    {
        mapTitle.SetActive(true);
        mapTitleTimer = mapTitleDuration;
    }

    public void DisableMapTitle()
    {
        mapTitleTimer = 0f;
        mapTitle.SetActive(false);
    }

    /// <summary>
    /// The menu button's handler.
    /// </summary>
    public void ShowPauseMenu()
    {
        Time.timeScale = 0f;
        GameManager.manager.PauseMusic();
        showMenuButton.SetActive(false);
        pauseMenu.SetActive(true);
    }

    /// <summary>
    /// The race goes on after a countdown in unscaled time; CountDown sets the time scale back
    /// to 1 when it ends.
    /// </summary>
    public void Resume()
    {
        pauseMenu.SetActive(false);
        showMenuButton.SetActive(true);
        GameManager.manager.ContinueMusic();
        GameManager.manager.ContinueCountDown(true);
    }

    public void ShowDyingMenu()
    {
        Time.timeScale = 0f;
        showMenuButton.SetActive(false);
        DisableMapTitle();
        musicPlayer.PauseCurrentSong();
        musicPlayer.PlayDyingMusic();
        dyingMenu.SetActive(true);
    }

    /// <summary>
    /// Restart from the pause or dying menu: the same level with the same vehicle.
    /// </summary>
    public void RestartLevel()
    {
        Time.timeScale = 1f;
        LoadingScreen loadingScreen = GameManager.manager.GetLoadingScreen();
        loadingScreen.SetNewTip();
        loadingScreen.ShowLoadingScreenImage();
        GameManager.manager.RestartLevel();
    }

    /// <summary>
    /// Back to the world map from the pause, dying or victory menu.
    /// </summary>
    public void BackToMap()
    {
        Time.timeScale = 1f;
        GameManager.manager.LoadLevelSelectionScene();
    }

    public void ShowVictoryScreen(string mapTitle, string mapPath, int trackTime, int powerupsCollected, int totalPowerups, string powerupsUsed, string vehicleName)
    {
        showMenuButton.SetActive(false);
        DisableMapTitle();
        musicPlayer.PauseCurrentSong();
        musicPlayer.PlayVictoryMusic();
        victoryScreen.gameObject.SetActive(true);
        victoryScreen.Show(mapTitle, mapPath, trackTime, powerupsCollected, totalPowerups, powerupsUsed, vehicleName);
    }

    /// <summary>
    /// Victory "next" button: pick a vehicle for the next level.
    /// </summary>
    public void NextLevel()
    {
        OpenVehicleSelection(false);
    }

    /// <summary>
    /// Victory "restart" button: pick a vehicle and race this level again.
    /// </summary>
    public void RestartFromVictory()
    {
        OpenVehicleSelection(true);
    }

    /// <summary>
    /// The menu's back button (VehicleSelectionMenu.Hide) shows the victory screen again.
    /// </summary>
    private void OpenVehicleSelection(bool restart)
    {
        VehicleSelectionMenu menu = GetVehicleSelectionMenu();
        victoryScreen.gameObject.SetActive(false);
        menu.gameObject.SetActive(true);
        if (restart)
        {
            menu.SetRestartFunctionalityToStartButton();
        }
        menu.ActivateVehicleselection();
    }

    private VehicleSelectionMenu GetVehicleSelectionMenu()
    {
        Transform container = vehicleSelectionInitializer.transform;
        for (int i = 0; i < container.childCount; i++)
        {
            VehicleSelectionMenu menu = container.GetChild(i).GetComponent<VehicleSelectionMenu>();
            if (menu != null)
            {
                return menu;
            }
        }
        return null;
    }

    public void ShowUnlockedVehiclePopup(string vehicleName)
    {
        int index = Array.IndexOf(GameManager.manager.vehicleNames, vehicleName);
        unlockedVehiclePopup.gameObject.SetActive(true);
        unlockedVehiclePopup.Init(vehicleName, GameManager.manager.vehicleIcons[index]);
    }

    public void ShowSecretAreaPopup(bool firstVisit)
    {
        if (firstVisit)
        {
            secretAreaText.text = "Secret area found!";
            effectSoundManager.PlaySecretAreaSound();
        }
        else
        {
            secretAreaText.text = "Secret area already found";
        }
        secretAreaPopup.SetActive(true);
        secretAreaPopupTimer = secretAreaPopupDuration;
    }

    /// <summary>
    /// OPTIONS_Joystick 0 keeps the joystick on the left, 1 moves it to the right. The container
    /// is anchored at the bottom centre, so the side is the sign of its x position.
    /// </summary>
    public void UpdateHudOptions()
    {
        int side = GameManager.manager.db.GetInt("OPTIONS_Joystick");
        Vector2 position = joystickContainer.anchoredPosition;
        float x = Mathf.Abs(position.x);
        joystickContainer.anchoredPosition = new Vector2(side == 1 ? x : -x, position.y);
    }
}
