/*
 * Creates the vehicle selection menu from a prefab under this object at Awake and keeps it hidden.
 * In scene index 0 it also hands the menu to the MainMenu camera. OpenSelectionMenu initializes
 * the menu before activating it.
 */
using UnityEngine;

public class VehicleSelectionInitializer : MonoBehaviour {

	public GameObject selectionPref;
	private ZoomableCamera cam;
	private GameObject menuObj;
	
	void Awake () {
		// The camera is looked up only in scene 0, and InitSelectionMenu uses it only there.
		if(Application.loadedLevel == 0)cam = GameObject.FindGameObjectWithTag("MainMenu").GetComponent<ZoomableCamera>();
		InitSelectionMenu();
	}
		

	public void InitSelectionMenu(){
		menuObj = (GameObject)Instantiate(selectionPref);
		menuObj.transform.parent = transform;
		menuObj.transform.localScale = new Vector3(1,1,1);
		if(Application.loadedLevel == 0)cam.vehicleSelectionMenu = menuObj;
		menuObj.SetActive(false);
	}

	public void OpenSelectionMenu(){
		menuObj.GetComponent<VehicleSelectionMenu>().InitializeVehicleSelectionMenu();
		menuObj.SetActive(true);
	}
	
}
