/*
 * Keeps the gameplay tips that the loading screen shows, one a line in Resources/Tips. SetNewTip
 * moves on to the next tip of the list, wrapping round at its end.
 */
using UnityEngine;

public class TipSystem : MonoBehaviour
{
    private string[] tips;
    private int currentTip;

    void Awake()
    {
        TextAsset tipFile = Resources.Load("Tips") as TextAsset;
        tips = tipFile.text.Replace("\r", string.Empty).Split(new char[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
    }

    public void SetNewTip()
    {
        currentTip = (currentTip + 1) % tips.Length;
    }

    public string GetCurrentTip()
    {
        return tips[currentTip];
    }
}
