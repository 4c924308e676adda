/*
 * Drives one level marker on an area map. It reads the level's stored progress value, where 0 is
 * locked, 1 is plain and 2 shows a trophy, then sets the marker and layout sprites. It draws
 * dashed lines to the next level in the same area and, at value 2, to each side area's first
 * level. Initialize must run first, since it caches the RectTransform, builds levelFilePath and
 * fetches the database that the other methods use. Selection moves a shared cursor between
 * markers, and hiding or showing lines spreads through side-area levels and their nextLevel
 * chains.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using Slugify;

public class Level : MonoBehaviour {
	public string areaID;
	public string fileName;
	public string levelFilePath;
	public Level nextLevel;
	public Button startButton;
	public CursorController cursor;
	public float cursorDistance = 5.0f;
	public float cursorRotation;
	public string levelName = string.Empty;
	private Image levelImage;
	public Image playerTrophy;
	public Sprite locked;
	SlugHelper sh;
	public Sprite [] trophies;
	public Sprite [] levelLayout;
	/// <summary>
	/// The enum order gives the index into levelLayout: Casual 0, Mediocre 1, Hardcore 2.
	/// </summary>
	public enum LevelType {Casual,Mediocre,Hardcore};
	public LevelType type;
	[HideInInspector]
	public Level [] sideAreaFirstLevels;
	private int levelValue;
	private Image layoutImg;
	public LevelInfoSheet infoSheet;
	private bool selected;
	private DBManager db;
	private bool showThis;
	
	/// <summary>
	/// Live lines are keyed by the target level's fileName, so each target gets at most one line.
	/// </summary>
	Dictionary<string,DashedMeshLine> dashedLines = new Dictionary<string, DashedMeshLine>();
	public void Initialize(){
		rt = GetComponent<RectTransform>();
		originalSize = rt.sizeDelta;
		// A marker with no display name uses its raw fileName, taken before slugifying, and adds
		// one to the track count on the info sheet.
		if(levelName == string.Empty){
			levelName = fileName;
			infoSheet.UpdateTrackCount();
		}
		sh = new SlugHelper();
		fileName = sh.GenerateSlug(fileName);
		InitImages();
		// The key joins area and slug, so areaID "2" with slug s gives "2/s". The same key reads
		// progress and map info.
		levelFilePath = areaID + "/" + fileName;
		db = GameManager.manager.db;
		levelValue = db.GetInt(levelFilePath);

		// Value 2 gets no sprite here; ShowLevel picks its trophy sprite.
		if(levelValue == 0){
			SetMarkerSprite(locked);
		}else if (levelValue == 1){
			SetMarkerSprite(null);
		}
		else if (levelValue == 2){

		}
		SetLayoutSprite();
	}

	public void ShowLevel(bool value){
		showThis = value;
		if(levelValue == 2){
			// Trophy values are mirrored into the sprite array: 3 gives index 1 and 1 gives 3.
			// Both 0 and 8 give 4, which is skipped and keeps the current marker.
			int index =  Mathf.Abs( (int)db.GetTrackTrophy(levelFilePath) - 4 );
			if( index != 4){
				Sprite sprite = trophies[index];
				SetMarkerSprite(sprite);
			}
		}
		// The trophy image is toggled only when it has a sprite, so a plain level never shows an
		// empty image.
		if(playerTrophy.sprite)	playerTrophy.enabled = value;
		if(!levelImage) levelImage = GetComponent<Image>();
		levelImage.enabled = value;
		InitDashedLines();
	}

	public void InitDashedLines(){
		// All existing lines are destroyed first, so repeated calls never stack duplicates.
		foreach(KeyValuePair<string, DashedMeshLine> entry in dashedLines){
			Destroy(entry.Value.gameObject);
		}
		dashedLines.Clear();
		if(showThis && nextLevel != null){
			if(!dashedLines.ContainsKey(nextLevel.fileName) && nextLevel.areaID == areaID){
				// The next level gets a line if its stored value is above 0 or it is Casual. A
				// level in another area never gets one.
				if( db.GetInt(nextLevel.levelFilePath ) > 0 || 
				   nextLevel.type == Level.LevelType.Casual ){
					GameObject newLine = Instantiate(Resources.Load("DashedMeshLine"),transform.position,Quaternion.identity) as GameObject;
					dashedLines[nextLevel.fileName] = newLine.GetComponent<DashedMeshLine>();
					dashedLines[nextLevel.fileName].Init(transform,nextLevel.transform.position,fileName,areaID);
				}
			}
		}
		// This reads the stored value rather than levelValue, so in-memory changes from
		// OpenSideArea or SetLevelValue do not affect these lines.
		if(db.GetInt(levelFilePath) == 2){
			for(int i = 0; i < sideAreaFirstLevels.Length;i++){
				Level lv = sideAreaFirstLevels[i];
				if(!dashedLines.ContainsKey(lv.fileName)){
					GameObject newLine = Instantiate(Resources.Load("DashedMeshLine"),transform.position,Quaternion.identity) as GameObject;
					dashedLines[lv.fileName] = newLine.GetComponent<DashedMeshLine>();
					dashedLines[lv.fileName].Init(transform,lv.transform.position,fileName,areaID);
				}
			}
		}
	}

	public void HideSideDashedLine(){
		HideDashedLine();
		if(nextLevel != null && nextLevel.areaID == areaID){
			nextLevel.HideDashedLine();
		}
	}

	/// <summary>
	/// Destroys this marker's lines, then has each side area's first level hide its own lines and
	/// those of its same-area successors, so hiding spreads recursively.
	/// </summary>
	public void HideDashedLine(){
		foreach(KeyValuePair<string, DashedMeshLine> entry in dashedLines){
			if(entry.Value.gameObject != null){
				Destroy(entry.Value.gameObject);
			}
		}
		for(int i = 0; i < sideAreaFirstLevels.Length;i++){
			sideAreaFirstLevels[i].HideSideDashedLine();
		}
		dashedLines.Clear();
	}

	/// <summary>
	/// If there are no lines yet they are built; existing lines are only redrawn. The recursion
	/// follows nextLevel while it stays in the same area.
	/// </summary>
	public void ShowSideDashedLine(){
		if(dashedLines.Count == 0){
			InitDashedLines();
		}else{
			foreach(KeyValuePair<string, DashedMeshLine> entry in dashedLines){
				entry.Value.StartDrawing();
			}
		}
		if(nextLevel != null){
			if(nextLevel.areaID == areaID)nextLevel.ShowSideDashedLine();
		}
	}

	public void ShowDashedLine(){
		if(dashedLines.Count == 0){
			InitDashedLines();
		}else{
			foreach(KeyValuePair<string, DashedMeshLine> entry in dashedLines){
				entry.Value.StartDrawing();
			}
		}
		// Unlike ShowSideDashedLine, this also wakes the lines of every side area linked from this
		// marker.
		for(int i = 0; i < sideAreaFirstLevels.Length;i++){
			sideAreaFirstLevels[i].ShowSideDashedLine();
		}
	}

	private void SetMarkerSprite(Sprite sprite){
		playerTrophy.sprite = sprite;
	}
	
	/// <summary>
	/// layoutImg is this object's own Image, the same one levelImage holds, so the layout sprite
	/// replaces the marker's main image.
	/// </summary>
	private void SetLayoutSprite(){
		layoutImg.sprite = levelLayout[(int)type];
	}

	private void InitImages(){
		levelImage = GetComponent<Image>();
		layoutImg= GetComponent<Image>();
	}
	
	public void UnInitialize(){
		levelImage.enabled = false;
		playerTrophy.enabled = false;
	}
	
	public void SetMarkerHere(){
		infoSheet.gameObject.SetActive(true);
		infoSheet.UpdateInfoSheet(GameManager.manager.LoadMapInfo(levelFilePath));
		// StartCoroutine needs an active object, hence the check. The marker grows to 1.5 times
		// the size cached in Initialize over 0.3 seconds.
		if(gameObject.activeSelf)StartCoroutine(Enlargen(new Vector2(originalSize.x * 1.5f,originalSize.y * 1.5f),0.3f));
		SetCursorToPointMe();
	}
	
	public void OnSelect(){
		// Locked markers ignore taps. The first tap selects the marker and shows the start button;
		// a second tap opens the level.
		if(levelValue == 0)return;
		infoSheet.gameObject.SetActive(true);
		infoSheet.UpdateInfoSheet(GameManager.manager.LoadMapInfo(levelFilePath));
		if(!selected){
			InitializeManagerLevelData();
			startButton.gameObject.SetActive(true);
			SetCursorToPointMe();
		}else{
			GameObject.FindGameObjectWithTag("StartLevel").GetComponent<StartLevel>().OpenLevel();
		}
	}
	
	private IEnumerator Enlargen(Vector2 targetSize, float time) {
		float elapsed = 0.0f;
		while (elapsed < time){
			// Each step lerps from the current size, not the original, with a fraction rising
			// toward 1, so the size closes in faster and faster.
			rt.sizeDelta = Vector2.Lerp(rt.sizeDelta,targetSize,elapsed/time);
			elapsed += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
	}
	
	public void InitializeManagerLevelData(){
		GameManager.manager.SetCurrentLevel(this);
		List<string> sideLevelPaths = new List<string>();
		List<string> sideLevelNames = new List<string>();
		if(sideAreaFirstLevels.Length > 0){
			for(int i = 0; i < sideAreaFirstLevels.Length;i++){
				Level tmp = sideAreaFirstLevels[i];
				// The side level's path is rebuilt from its areaID and fileName, so it is set
				// whether or not that level's Initialize has run.
				tmp.levelFilePath = tmp.areaID + "/" + tmp.fileName; 
				sideLevelPaths.Add(tmp.levelFilePath);
				sideLevelNames.Add(sh.GenerateSlug(tmp.fileName)); 
			}
		}
		GameManager.manager.SetSideLevels(sideLevelPaths,sideLevelNames);
	}

	public void SetCursorToPointMe(){
		// The cursor's current parent must carry a Level; that marker loses its selection before
		// the cursor moves here.
		cursor.transform.parent.GetComponent<Level>().DeSelect();
		selected = true;
		cursor.SetCursorDistanceAndRotation(cursorDistance);
		cursor.SetCursorParent(this.transform);
		infoSheet.UpdateInfoSheet(GameManager.manager.LoadMapInfo(levelFilePath));
	}

	public void DeSelect(){
		selected = false;
	}

	public void OpenSideArea(int index){
		// Only the in-memory value changes; nothing is written to the database, and an empty slot
		// is skipped.
		if(sideAreaFirstLevels[index]){
			sideAreaFirstLevels[index].levelValue = 1;
		}
	}

	public int GetLevelValue(){
		return levelValue;
	}

	public void SetLevelValue(int value){
		levelValue = value;
	}

	RectTransform rt;
	Vector2 originalSize;
	private DashedMeshLine myDashedLine;

	public bool HasSideAreas(){
		return sideAreaFirstLevels.Length > 0;
	}
	
}
