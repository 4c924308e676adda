/*
 * The picture shown while a scene loads, with a gameplay tip from GameManager's TipSystem. It
 * lives with GameManager (tag LoadingScreen), so it outlives the load it covers and hides itself
 * once the new scene is there. sceneToLoad is set through
 * GameManager.SetSceneToLoadAfterLoadingScreen; until then StartLoad leaves the load to the
 * caller, who has already asked for one.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingScreen : MonoBehaviour
{
    public int sceneToLoad = -1;

    public GameObject loadingImage;
    public Text tipText;

    public void SetNewTip()
    {
        tipText.text = GameManager.manager.SetNewTip();
    }

    public void ShowLoadingScreenImage()
    {
        loadingImage.SetActive(true);
    }

    public void StartLoad()
    {
        ShowLoadingScreenImage();
        if (sceneToLoad >= 0)
        {
            Application.LoadLevel(sceneToLoad);
        }
    }

    public void TurnSoundOff()
    {
        GameManager.manager.PauseMusic();
    }

    void OnLevelWasLoaded(int level)
    {
        loadingImage.SetActive(false);
    }
}
