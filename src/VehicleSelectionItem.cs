/*
 * One entry in a horizontal vehicle picker. Init places it by id, loads its animated image and
 * optional lock plate, and records its horizontal borders. A first click selects the item and asks
 * the menu to center it; a click on the already selected item starts the level, with the start
 * call chosen by scene index.
 */
using UnityEngine;
using UnityEngine.UI;

public class VehicleSelectionItem : MonoBehaviour {

	private int id;
	public Image selectedImage;

	public RectTransform rectTransform;
	public float horizontal_margin;

	private VehicleSelectionMenu menu;
	private bool selected;

	Transform objTrans;
	public float doubleClickTimer = 0.5f;
	private float posY;
	private float orDoubleClickTimer;

	private GrayImage grayImage;
	public bool isLocked;
	private GameObject lockObj;
	private float leftBorder,rightBorder;
	
	
	void Start () {
		orDoubleClickTimer = doubleClickTimer;
		rectTransform = GetComponent<RectTransform>();
	}

	public void Init(int id, string name,VehicleSelectionMenu menu){
		// Aspect is rounded to one decimal before the height is chosen: 16:9 (1.777) becomes 1.8
		// and gives y 88, 3:2 gives 53, and 4:3 becomes 1.3 and gives 30.
		float aspectRatio = Mathf.Round(Camera.main.aspect * 10) / 10;

		if(aspectRatio >= 1.7f){
			posY = 88f;
		}else if(aspectRatio >= 1.5f){
			posY = 53f;
		}else{
			posY = 30f;
		}

		this.id = id;
		// rectTransform must already be assigned when Init is called.
		Rect r = rectTransform.rect;		
		this.menu = menu;
		rectTransform.localScale = new Vector3(1,1,1);
		rectTransform.anchoredPosition = new Vector2(id * r.width * horizontal_margin, posY);
		InitAnimationPrefab(name);

		// With width 200, horizontal_margin 1.2 and id 3, x is 720 and this gap term is 40, so the
		// borders are 620 and 860.
		float margin = Mathf.Abs((1 -horizontal_margin)*r.width);

		leftBorder = rectTransform.anchoredPosition.x - r.width/2;
		rightBorder = rectTransform.anchoredPosition.x + r.width/2 + margin;
		selected = false;
	}


	public void OnClick(){
		menu.userPriority = true;
		menu.CenterizeVehicle(id);
		Select();	
	}

	public void Select(){
		if(!selected){
			selected = true;
			menu.SelectVehicle(id);
			grayImage.fill = 1f;
		}else{
			if(Application.loadedLevel == 0)menu.StartSelectedLevel();
			else menu.StartLevelGameScene();
		}
	}
	
	public void Deselect(){
		if(selected){
			selected = false;
			// Restores the double-click time saved in Start.
			doubleClickTimer = orDoubleClickTimer;
			grayImage.fill = 0f;
		}
	}

	public bool IsSelected(){
		return selected;
	}

	private void InitAnimationPrefab(string name){
		Object prefab = Resources.Load("VehicleSelection/" + name);
		GameObject imgObj = Instantiate(prefab) as GameObject;
		imgObj.transform.SetParent(transform);
		imgObj.transform.localScale = new Vector3(1,1,1);
		grayImage = imgObj.GetComponent<GrayImage>();
		imgObj.GetComponent<RectTransform>().anchoredPosition = new Vector3(0,0,0);
		// isLocked must be set before Init for the lock plate to be created.
		if(isLocked){
			Object lockprefab = Resources.Load("VehicleSelection/Locked Plate");
			lockObj = Instantiate(lockprefab) as GameObject;
			lockObj.transform.SetParent(imgObj.transform);
			lockObj.transform.localScale = new Vector3(1,1,1);
			lockObj.GetComponent<RectTransform>().anchoredPosition = new Vector3(6,-1,0);
		}
	}

	public bool IsLocked(){
		return isLocked;
	}

	public void RemoveLocks(){
		Destroy(lockObj);
	}
	public float GetRightBorder(){
		return rightBorder;
	}
	public float GetLeftBorder(){
		return leftBorder;
	}

	public RectTransform GetRectTransform(){
		return rectTransform;
	}
}
