/*
 * Hides or disables AreaWorkAround objects around area changes, based on GameManager's current
 * area ID.
 */
using UnityEngine;
using DG.Tweening;

public class AreaZoomManager : MonoBehaviour {

    public AreaWorkAround[] Areas;

    public void SwitchOff()
    {
        int curr = GameManager.manager.GetCurrentAreaID();

        for (int i = 0; i < Areas.Length; i++)
        {
            // Only an active entry whose areaId equals the current ID is hidden.
            if (Areas[i].gameObject.activeSelf && curr == Areas[i].areaId)
            {
                Areas[i].Hide();
            }
                
        }
    }

    public void TurnOthersOff(int id)
    {
        for (int i = 0; i < Areas.Length; i++)
        {
            // The kept entry is chosen by array position, not by areaId.
            if (i == id)
                continue;

            if (Areas[i].gameObject.activeSelf)
            {
                Areas[i].Disable();
            }
        }
    }

    public void Restart()
    {
    }
}
