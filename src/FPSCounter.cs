/*
 * Shows the frame rate four times a second without making a new string each time. Two fixed-size
 * builders are written in turn. The Text is given the string object held inside whichever builder
 * was just written.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSCounter : MonoBehaviour
{
    int frameCount = 0;
    float dt = 0.0f;
    int fps = 0;
    public Text txtFPS;
    private string formatString = null;
    private string formatString2 = null;

    private float updateRate = 4.0f;  // 4 updates per sec.

    /// <summary>
    /// A maximum capacity of 8 fits "FPS: " plus three digits.
    /// </summary>
    private System.Text.StringBuilder string_builder = new System.Text.StringBuilder(8, 8);
    private System.Text.StringBuilder string_builder2 = new System.Text.StringBuilder(8, 8);

    private bool toggleString = false;
    private StrippedDownConcat sdc = new StrippedDownConcat();

    void Start()
    {
        formatString = GCFreeString(string_builder);
        formatString2 = GCFreeString(string_builder2);
    }

    void Update()
    {
        frameCount++;
        dt += Time.deltaTime;
        if (dt > 1.0f / updateRate)
        {
            // The rate is frames divided by elapsed time. For example, 16 frames over 0.26 s gives
            // 61.5, which floors to 61.
            fps = (int)Mathf.FloorToInt(frameCount / dt);

            if (toggleString)
            {
                string_builder.Length = 0;
                sdc.Format(string_builder, "FPS: {0}", fps);
            }
            else
            {
                string_builder2.Length = 0;
                sdc.Format(string_builder2, "FPS: {0}", fps);
            }

            // Alternating builders means each assignment hands the Text a different string object
            // from the one it already holds. The same object would always compare equal to itself.
            txtFPS.text = (toggleString == true) ? formatString : formatString2;
            toggleString = !toggleString; // toggle between format 1 & 2

            frameCount = 0;
            // Subtracting a quarter second instead of zeroing keeps the leftover time, so updates
            // do not drift.
            dt -= 1.0f / updateRate;
        }
    }

    // hack to avoid memory allocation
    private static string GCFreeString(System.Text.StringBuilder sb)
    {
        // Reads the builder's private _str field by reflection instead of calling ToString. The
        // returned object is the one the builder later writes into.
        string result = (string)sb.GetType().GetField("_str", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(sb);
        // because is set '_cached_str' and '_cached_length' field in sb, set empty space.
        for (int i = sb.Length; i < sb.Capacity; i++) sb.Append(" ");
        return result;
    }
}
