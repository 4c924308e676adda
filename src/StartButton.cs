/*
 * Swaps the button's Image sprite to startImages index 0 when activated and index 1 when
 * deactivated.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartButton : MonoBehaviour
{
    public Sprite[] startImages;
    Image buttonImage;
    // Start is called before the first frame update
    void Start()
    {
        buttonImage = GetComponent<Image>();
    }

    /// <summary>
    /// Lets both methods work even if they run before Start has cached the Image.
    /// </summary>
    void Init() {
        if (!buttonImage) {
            buttonImage = GetComponent<Image>();
        }
    }

    public void ActivateStartButton()
    {   
        Init();
        buttonImage.sprite = startImages[0];
    }

    public void DeActivateStartButton() {
        Init();
        buttonImage.sprite = startImages[1];
    }
}
