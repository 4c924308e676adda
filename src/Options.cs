/*
 * Mirrors stored music, sound, orientation and joystick settings into UI controls at start, and
 * writes them back when the controls change. The music and sound flags are inverted: a stored 0
 * means on and 1 means off. Each handler stores the value first and then asks the game manager to
 * apply it, for example by pausing music or refreshing the HUD.
 */
using UnityEngine;
using UnityEngine.UI;

public class Options : MonoBehaviour {
    DBManager db;

    public MusicLooper musicLooper;
    public Toggle toggleMusic;
    public Toggle toggleSound;
    public Slider sliderOrientation;
    public Slider joystickSide;
    public GameObject container;

    string optionsMusic = "OPTIONS_MusicOff";
    string optionsSound = "OPTIONS_SoundOff";
    string optionsOrientation = "OPTIONS_Orientation";
    string optionsJoystick = "OPTIONS_Joystick";

    // Use this for initialization
    void Start () {
	    db = GameManager.manager.db;
        toggleMusic.isOn = (db.GetInt(optionsMusic) == 0) ? true : false;
        toggleSound.isOn = (db.GetInt(optionsSound) == 0) ? true : false;
        // The stored ints come back as whole slider values, for example 2 for the right-hand
        // landscape lock.
        sliderOrientation.value = db.GetInt(optionsOrientation);
        joystickSide.value = db.GetInt(optionsJoystick);
    }

    public void Toggle() {
        container.SetActive(!container.activeSelf);
    }

    public void ToggleSound(bool soundOn) {
        if(soundOn) {
            db.SetInt(optionsSound, 0);
        } else {
            db.SetInt(optionsSound, 1);
        }
        GameManager.manager.UpdateSoundState();
        // The per-area sound refresh runs only in build index 0 and only once an area manager
        // exists.
        if (Application.loadedLevel == 0 && GameManager.manager != null && GameManager.manager.GetAreaManager() != null) {
            GameManager.manager.effectSoundManager.RefreshSoundOffParam();
            GameManager.manager.GetAreaManager().RefreshSound();
        }

    }

    public void ToggleMusic(bool musicOn) {
        if(musicOn) {
            db.SetInt(optionsMusic, 0);
            GameManager.manager.ContinueMusic();
        } else {
            db.SetInt(optionsMusic, 1);
            GameManager.manager.PauseMusic();
        }
    }

    public void ToggleOrientation(float orientation) {
        // The slider value is truncated, so 1.0 becomes 1, which selects auto-rotation.
        int rot = (int)orientation;
        db.SetInt(optionsOrientation, rot);
        SetOrientation(rot);
    }

    /// <summary>
    /// Maps 0 to a fixed left landscape, 1 to auto-rotation between the two landscape sides, and
    /// any other value to a fixed right landscape; both portrait orientations are switched off in
    /// every case.
    /// </summary>
    void SetOrientation(int orientation) {

        if(orientation == 0) {
            Screen.autorotateToLandscapeLeft = false;
            Screen.autorotateToLandscapeRight = false;
            Screen.orientation = ScreenOrientation.LandscapeLeft;
        }else if(orientation == 1) {
            Screen.autorotateToLandscapeLeft = true;
            Screen.autorotateToLandscapeRight = true;
            Screen.orientation = ScreenOrientation.AutoRotation;
        } else {
            Screen.autorotateToLandscapeRight = true;
            Screen.autorotateToLandscapeLeft = false;
            Screen.orientation = ScreenOrientation.LandscapeRight;
        }
        Screen.autorotateToPortraitUpsideDown = false;
        Screen.autorotateToPortrait = false;
    }

    public void ToggleJoystickSide(float joystickSide) {

        int side = (int)joystickSide;
        db.SetInt(optionsJoystick, side);
        GameManager.manager.UpdateHudOptions();
    
    }

}
