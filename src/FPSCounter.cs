/*
 * Shows the frame rate four times a second. Two builders are written in turn. The Text
 * is given the text of whichever builder was just written.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSCounter : MonoBehaviour
{
    int frameCount = 0;
    float dt = 0.0f;
    int fps = 0;
    public Text txtFPS;

    private float updateRate = 4.0f;  // 4 updates per sec.

    /// <summary>
    /// A capacity of 8 fits "FPS: " plus three digits; a rate of 1000 or more makes the builder grow.
    /// </summary>
    private System.Text.StringBuilder string_builder = new System.Text.StringBuilder(8);
    private System.Text.StringBuilder string_builder2 = new System.Text.StringBuilder(8);

    private bool toggleString = false;
    private StrippedDownConcat sdc = new StrippedDownConcat();

    void Update()
    {
        frameCount++;
        dt += Time.deltaTime;
        if (dt > 1.0f / updateRate)
        {
            // The rate is frames divided by elapsed time. For example, 16 frames over 0.26 s gives
            // 61.5, which floors to 61.
            fps = Mathf.FloorToInt(frameCount / dt);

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

            txtFPS.text = (toggleString == true) ? string_builder.ToString() : string_builder2.ToString();
            toggleString = !toggleString; // toggle between format 1 & 2

            frameCount = 0;
            // Subtracting a quarter second instead of zeroing keeps the leftover time, so updates
            // do not drift.
            dt -= 1.0f / updateRate;
        }
    }
}
