/*
 * Shows the main menu panel only when the stored ShowMainMenu value is 0, then writes -1 so later
 * loads skip it; NewGame hides the panel and arms a delayed zoom to the current area.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {

    public GameObject mainMenuPanel;
    public float waitBeforeZoom;

    bool startZoom;
	// Use this for initialization
	void Start () {
	    if(GameManager.manager.db.GetInt("ShowMainMenu") == 0) {
            mainMenuPanel.SetActive(true);
            GameManager.manager.db.SetInt("ShowMainMenu", -1);
        }else{
            mainMenuPanel.SetActive(false);
        }
	}
	
	// Update is called once per frame
	void Update () {
	    if(startZoom) {
            waitBeforeZoom -= Time.deltaTime;
            // The countdown consumes the inspector delay itself, so a second NewGame on this
            // instance zooms on the next frame.
            if(waitBeforeZoom < 0) {
                GameManager.manager.AutomaticZoomToCurrentArea();
                startZoom = false;
            }
        }
	}

    public void NewGame() {
        mainMenuPanel.SetActive(false);
        startZoom = true;

    }

}
