/*
 * Holds the map's next and previous area buttons and their labels. Showing or hiding the buttons
 * is ignored while GameManager reports that a next level is loading.
 */
using UnityEngine;
using UnityEngine.UI;

public class AreaButtonController : MonoBehaviour {

    public Button nextArea;
    public Text nextAreaTextObj;

    public Button prevArea;
    public Text prevAreaTextObj;

    public Level areaFirstLevel;
    public Level areaLastLevel;

    void Start () {
	
	}
	
	void Update () {
	
	}

    public void SetNextAreaText(string text)
    {
        nextAreaTextObj.text = text;
    }

    public void SetPrevAreaText(string text)
    {
        prevAreaTextObj.text = text;
    }

    public void HideButtons()
    {
        EnableNextButton(false);
        EnablePrevButton(false);
    }


    public void EnablePrevButton(bool value)
    {
        // During loading the call is dropped, not deferred, so the button keeps its old state;
        // HideButtons is dropped too.
        if (!GameManager.manager.IsLoadingNextLevel())
            prevArea.gameObject.SetActive(value);
    }

    public void EnableNextButton(bool value)
    {
        if (!GameManager.manager.IsLoadingNextLevel())
            nextArea.gameObject.SetActive(value);
    }

   
}
