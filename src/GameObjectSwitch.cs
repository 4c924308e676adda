/*
 * Turns a set of objects on or off together, either at once or, when doLateDisable is set, after a
 * delay counted in this component's own Update. In delayed mode SwitchOff only arms the timer, and
 * StopLateDisable disarms it.
 */
using UnityEngine;

/// <summary>
/// Can be used to (de)activate an object from the editor with external events.
/// </summary>
public class GameObjectSwitch : MonoBehaviour
{
    public GameObject[] objectsToSwitch;

    public bool doLateDisable;  //if true, object won't disable immediately, but will wait for a while first.
    bool lateDisable;
    /// <summary>
    /// Seconds since SwitchOff. It advances only while lateDisable is set and this component is
    /// active.
    /// </summary>
    float lateDisableTimer;
    const float lateDisableDuration = 3;

    void Start()
    {

    }

    void Update()
    {
        if (lateDisable)
        {
            lateDisableTimer += Time.deltaTime;
            // Fires once the timer is strictly past 3 seconds. The timer is then reset so that the
            // next delay starts from zero.
            if (lateDisableTimer > lateDisableDuration)
            {
                lateDisableTimer = 0;
                lateDisable = false;

                for (int i = 0; i < objectsToSwitch.Length; i++)
                {
                    objectsToSwitch[i].SetActive(false);
                }
            }
        }
    }

    public void StopLateDisable()
    {
        lateDisable = false;
        lateDisableTimer = 0;
    }

    /// <summary>
    /// SwitchOn leaves a pending late disable armed, so the objects still switch off when the timer
    /// runs out unless StopLateDisable is called.
    /// </summary>
    public void SwitchOn()
    {
        for (int i = 0; i < objectsToSwitch.Length; i++)
        {
            objectsToSwitch[i].SetActive(true);
        }
    }

    public void SwitchOff()
    {
        if (doLateDisable)
        {
            lateDisable = true;
        }
        else
        {
            for (int i = 0; i < objectsToSwitch.Length; i++)
            {
                objectsToSwitch[i].SetActive(false);
            }
        }
    }
}
