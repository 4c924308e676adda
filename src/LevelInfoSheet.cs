/*
 * Fills a level info panel from a LevelInfo and relays track-count updates. UpdateTrackCount first
 * grows the map total, then passes that new total to the gold-times display, so both counters stay
 * in step.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelInfoSheet : MonoBehaviour {
	public Text goldTime;
	public Text silverTime;
	public Text bronzeTime;
	public Text playerTime;
	public Image timeImage;
	public Text levelName;
	public Image playerVehicle;
	public Text vehicleName;
	public Text areaName;
	public MapsFound mapsFound;
	public GoldTimesPlayed goldTimesPlayed;


	public void UpdateInfoSheet(LevelInfo levelInfo){
		// formattedTrophyTimes is read as bronze at 0, silver at 1 and gold at 2, so it needs at
		// least three entries.
		goldTime.text 	= levelInfo.formattedTrophyTimes[2];
		silverTime.text = levelInfo.formattedTrophyTimes[1];
		bronzeTime.text = levelInfo.formattedTrophyTimes[0];
		levelName.text 	= levelInfo.name;
		ShowPlayerPersonalInfo(levelInfo.playerHasRecord);
		playerTime.text = levelInfo.playerTime;
		vehicleName.text = levelInfo.vehicleName;
		playerVehicle.sprite = levelInfo.vehicleIcon;
	}

	void ShowPlayerPersonalInfo(bool value){
		playerTime.enabled = value;
		timeImage.enabled = value;
		vehicleName.enabled = value;
		playerVehicle.enabled = value;
	}

	public void UpdateTrackCount(){
		mapsFound.UpdateMapCount();
		goldTimesPlayed.UpdateTrackCount(mapsFound.GetMapCount());
	}
}
