/*
 * Slides a vehicle list container so a chosen item sits at the container's origin, easing with
 * SmoothDamp each frame until within centeringAccuracy. Init must run first to cache the
 * RectTransform, the fixed y and the menu. Finishing or pausing clears the menu's userPriority
 * flag.
 */
using UnityEngine;

public class VehicleCenterizer : MonoBehaviour {

	public float centeringAccuracy;
	private bool centering;
	RectTransform containerPos;
	private float smoothTime = 0.15F;
	/// <summary>
	/// SmoothDamp's velocity, kept across frames so the easing stays continuous.
	/// </summary>
	private Vector2 cur = new Vector2 (0.0F, 0.0F);
	private float travelingX;
	private float containerYPos;
	private Vector2 targetPosition;
	
	private VehicleSelectionMenu menu;

	// Update is called once per frame
	void Update () {
		if(centering){
			containerPos.anchoredPosition = Vector2.SmoothDamp(containerPos.anchoredPosition, targetPosition, ref cur, smoothTime);
			if(Vector2.Distance(containerPos.anchoredPosition,targetPosition) < centeringAccuracy){
				centering = false;
				menu.userPriority = false;
			}
		}
	}

	public void PauseCentering(){
		menu.userPriority = false;
		centering = false;
	}
	
	public void ContinueCentering(){
		centering = true;
	}
	
	
	public void Centerize(RectTransform travelPos){
		// Negating the item's x centers it, so an item at x 300 gives a container target of -300.
		travelingX = -travelPos.anchoredPosition.x;
		targetPosition = new Vector2(travelingX,containerYPos);
		centering = true;
	}

	public void Init(VehicleSelectionMenu menu){
		this.menu = menu;
		centering = false;
		containerPos = GetComponent<RectTransform>();
		containerYPos = containerPos.anchoredPosition.y;
	}

}
