/*
 * A debug text on screen that GameManager.Log replaces.
 */
using UnityEngine;
using UnityEngine.UI;

public class Logger : MonoBehaviour
{
    public Text logText;

    public void UpdateText(string text)
    {
        logText.text = text;
    }
}
