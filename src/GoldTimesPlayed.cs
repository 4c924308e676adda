/*
 * Shows the stored "GoldTimes" count over a track total passed in, and re-reads that count from
 * the database on every update.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoldTimesPlayed : MonoBehaviour {
	public Text txtGoldTimesPlayed;

	private int goldTimesPlayed;

	void Start () {
		 goldTimesPlayed = GameManager.manager.db.GetInt ("GoldTimes");
	}

	public void UpdateTrackCount(int tracks){
		goldTimesPlayed = GameManager.manager.db.GetInt ("GoldTimes");
		txtGoldTimesPlayed.text = goldTimesPlayed + "/" + tracks;
	}
}
