/*
 * Counts animation end events. On the second EndOfAnimation it shows the menu button, continues
 * the countdown, enables the map title and hides both itself and the joystick tutorial.
 */
using UnityEngine;

public class MoveUpAnimation : MonoBehaviour {
    public GameObject joystickTutorialObj;
    private int counter;
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void EndOfAnimation()
    {
        counter++;

        if (counter == 2)
        {
            GameObject.FindGameObjectWithTag("MenuManager").GetComponent<GameMenu>().showMenuButton.SetActive(true);
            GameManager.manager.ContinueCountDown(false);
            GameManager.manager.EnableMapTitle();
            gameObject.SetActive(false);
            joystickTutorialObj.SetActive(false);
        }
    }


}
