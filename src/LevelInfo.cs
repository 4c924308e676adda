/*
 * Builds the menu data for one level. It stores the trophy times in bronze, silver, gold order
 * with their formatted text. If the database holds a nonzero time under the level path, it also
 * loads the player's best time and vehicle.
 */
using UnityEngine;

public class LevelInfo
{
    public string name;
    public string filePath;

	public bool playerHasRecord;

	public string vehicleName;
	public Sprite vehicleIcon;
	public string playerTime;

	public int[] trophyTimes = new int[3];
	public string[] formattedTrophyTimes = new string[3];

    public LevelInfo(string title, int gold, int silver, int bronze, string path)
    {
		DBManager db = GameManager.manager.db;

		//format trophytimes
		trophyTimes [0] = bronze;
		trophyTimes [1] = silver;
		trophyTimes [2] = gold;

		formattedTrophyTimes [0] = HudManager.FormatTrackTime(bronze);
		formattedTrophyTimes [1] = HudManager.FormatTrackTime(silver);
		formattedTrophyTimes [2] = HudManager.FormatTrackTime(gold);

		//check if user has a saved record
		if (db.GetInt (path + "TIME") != 0) {
			playerHasRecord = true;

			playerTime = HudManager.FormatTrackTime ((db.GetInt (path + "TIME")));
			vehicleName = db.GetString (path + "VEHICLENAME");

			// Matches the saved name against the parallel name and icon arrays. With no match,
			// vehicleIcon stays null.
			for (int i = 0; i < GameManager.manager.vehicleNames.Length; i++) {
				if (vehicleName == GameManager.manager.vehicleNames [i]) {
					vehicleIcon = GameManager.manager.vehicleIcons [i];
					break;
				}
			}
		}

        name = title;
        filePath = path;
    }
}
