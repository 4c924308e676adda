/*
 * Shows finished levels over a total map count. The finished count comes from "FinishedLevels" and
 * is re-read while it is still 0. UpdateMapCount adds one to the total on each call and reports
 * the new total to GameManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapsFound : MonoBehaviour {
	public Text txtMapsFound;

	private int mapsFound;
	private int totalMaps;


	public void SetMapCount(int count){
		totalMaps = count;
		if(mapsFound == 0) mapsFound = GameManager.manager.db.GetInt("FinishedLevels");
		txtMapsFound.text = mapsFound.ToString() + "/" + totalMaps.ToString();
	}

	public void UpdateMapCount(){
		if(mapsFound == 0) mapsFound = GameManager.manager.db.GetInt("FinishedLevels");
		totalMaps++;
		txtMapsFound.text = mapsFound.ToString() + "/" + totalMaps.ToString();
		GameManager.manager.UpdateTrackCount(totalMaps);
	}

	public int GetMapCount(){
		return totalMaps;
	}
}
