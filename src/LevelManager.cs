/*
 * Controls one area's set of level markers. It enables the previous and next area buttons from
 * stored area flags, shows or hides every marker in levelsToShow, and points the cursor at an open
 * level. Start caches the database, and the private button conditions fetch it themselves if Start
 * has not run.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class LevelManager : MonoBehaviour {
	public string areaID;

	public Button areaCollisionButton;
	public List<Level> levelsToShow;
	private AreaButtonController buttonController;
	public string nextAreaText;
	public string prevAreaText;

	private DBManager db;


	void Start () {
		db = GameManager.manager.db;
	}
	
	public void ShowAreaLevels(){
		// This local number shadows the string field. Previous is allowed in area 1, or when the
		// lower area's AREA_ENABLED_ flag is 1 except in area 0. Next needs an area other than 3
		// and the higher area's flag set, so area 2 checks AREA_ENABLED_1 and AREA_ENABLED_3.
		int areaID = GameManager.manager.GetCurrentAreaID();
		if(!buttonController)buttonController = GetComponent<AreaButtonController>();

		if(areaID == 1 || areaID != 0 && db.GetInt("AREA_ENABLED_" + (areaID-1))==1){
			buttonController.EnablePrevButton(true);
			buttonController.SetPrevAreaText(prevAreaText);
		}else{
			buttonController.EnablePrevButton(false);
		}

		if(areaID != 3 && db.GetInt("AREA_ENABLED_" + (areaID+1))==1){
			buttonController.EnableNextButton(true);
			buttonController.SetNextAreaText(nextAreaText);
		}else{
			buttonController.EnableNextButton(false);
		}
	}

	public void HideAreaLevels(){
		for(int i = 0; i < levelsToShow.Count;i++){	
			levelsToShow[i].ShowLevel(false);
		}
		gameObject.SetActive(false);
	}

	public void DeSelectLevels(){
		for(int i = 0; i < levelsToShow.Count;i++){
			levelsToShow[i].DeSelect();
		}
	}

	public void InitLevels(){
		Level firstLevel = levelsToShow[0];
		for(int i = 0; i < levelsToShow.Count;i++){
			Level tmp = levelsToShow[i];
			
			if(tmp.GetLevelValue() == 1){
				if(tmp.type == Level.LevelType.Casual){
					firstLevel = tmp;
				}else if(firstLevel == levelsToShow[0]){
					firstLevel = tmp;
				}
			}
			// Showing each marker also rebuilds its dashed lines.
			tmp.ShowLevel(true);
		}
	}

	public void SetCursorToPointOpenLevel(){
		// Among markers with value 1, a Casual one always replaces the pick, and a non-Casual one
		// does so only while the pick is still the first entry. For [A locked, B Mediocre open, C
		// Hardcore open] the pick is B. If no marker has value 1, the pick stays at the first
		// entry, which gets the cursor unless its value is 0.
		Level firstLevel = levelsToShow[0];
		for(int i = 0; i < levelsToShow.Count;i++){
			Level tmp = levelsToShow[i];
			
			if(tmp.GetLevelValue() == 1){
				if(tmp.type == Level.LevelType.Casual){
					firstLevel = tmp;
				}else if(firstLevel == levelsToShow[0]){
					firstLevel = tmp;
				}
			}
			tmp.ShowLevel(true);
		}
		if(firstLevel.GetLevelValue() != 0){
			firstLevel.SetCursorToPointMe();
			firstLevel.InitializeManagerLevelData();
		}
	}

	private bool ShowPrevButtonCondition(){
		if(db == null) db = GameManager.manager.db;
		// The previous test needs the area's first level to have a stored value of at least 1; the
		// next test below needs the last level's value to equal 2.
		return buttonController.areaFirstLevel && db.GetInt(buttonController.areaFirstLevel.levelFilePath) >= 1;
	}

	private bool ShowNextButtonCondition(){
		if(db == null) db = GameManager.manager.db;
		return buttonController.areaLastLevel && db.GetInt(buttonController.areaLastLevel.levelFilePath) == 2;
	}
}
