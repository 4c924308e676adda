/*
 * The powerup figures on the victory screen. Each collected powerup takes timeLossPerPowerup
 * milliseconds off the track time; VictoryScreen gives the trophy for the time that is left.
 */
using UnityEngine;
using UnityEngine.UI;

public class VictoryScreenStats : MonoBehaviour
{
    public int timeLossPerPowerup = 1000;

    public Text powerupsText;
    public Text timeBonusText;
    public Text finalTimeText;

    public void Init(int powerupsCollected, int totalPowerups, int trackTime)
    {
        int bonus = powerupsCollected * timeLossPerPowerup;
        powerupsText.text = powerupsCollected + " / " + totalPowerups;
        timeBonusText.text = "-" + HudManager.FormatTrackTime(bonus);
        finalTimeText.text = HudManager.FormatTrackTime(trackTime - bonus);
    }
}
