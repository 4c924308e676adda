/*
 * A debug log on screen that GameManager.AddLogText adds lines to; it shows the last maxLines.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LogMessager : MonoBehaviour
{
    public Text logText;
    public int maxLines = 10;

    private Queue<string> lines = new Queue<string>();

    public void AddLogText(string txt)
    {
        lines.Enqueue(txt);
        while (lines.Count > maxLines)
        {
            lines.Dequeue();
        }
        logText.text = string.Join("\n", lines.ToArray());
    }
}
