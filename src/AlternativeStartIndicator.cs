/*
 * Shown on the victory screen when the finish reached opens an alternative start of the next
 * level (GameManager.currentStartType is not StartVariation.Regular).
 */
using UnityEngine;
using UnityEngine.UI;

public class AlternativeStartIndicator : MonoBehaviour
{
    public Text indicatorText;

    public void Activate()
    {
        indicatorText.text = "Alternative start opened in the next level!";
    }
}
