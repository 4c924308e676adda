/*
 * Spawns tutorial prefabs from Resources and connects them to this object. EndOfScaleAnim puts the
 * pointer hand under this object and an up indicator on the joystick's canvas. It points both
 * MoveUpAnimation components back at this GameObject and fires their StartMoving triggers.
 * StartSpecialSkillAnim spawns the special-skill button and passes this component to
 * SpecialSkillAnim.StartAnim.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class TutorialJoystickAnim : MonoBehaviour
{
	private Animator animator;
	public Joystick joystick;
	private GameObject specialSkillTutorialObj;
	// Use this for initialization
	void Start ()
	{
		animator = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void EndOfScaleAnim()
	{
		//Initialization of paw obj
		GameObject pawObj =  Instantiate(Resources.Load("Tutorial/PawTutorial")) as GameObject;
		pawObj.transform.SetParent(transform);
		// A zero anchored position centres the hand on its anchors, and the scale reset undoes the
		// scaling SetParent keeps.
		pawObj.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, 0);
		pawObj.transform.localScale = new Vector3(1f, 1f, 1f);

		//Initialization of up indicator
		GameObject upIndicator =  Instantiate(Resources.Load("Tutorial/UpIndicator")) as GameObject;
		upIndicator.transform.SetParent(joystick.myCanvas.transform);
		upIndicator.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, 0);
		upIndicator.transform.localScale = new Vector3(1f, 1f, 1f);

		// Both spawned objects get a link back to this tutorial object.
		pawObj.GetComponent<MoveUpAnimation> ().joystickTutorialObj = this.gameObject;
		upIndicator.GetComponent<MoveUpAnimation> ().joystickTutorialObj = this.gameObject;
		upIndicator.GetComponent<Animator> ().SetTrigger ("StartMoving");
		pawObj.GetComponent<Animator> ().SetTrigger ("StartMoving");
	}

	public void StartSpecialSkillAnim()
	{
		//Initialization of special skill button 

		this.specialSkillTutorialObj =  Instantiate(Resources.Load("Tutorial/SpecialSkillButton")) as GameObject;
		// Parenting to the cooldown curtain first places the zero position on the curtain, and the
		// later move to the canvas keeps that world position.
		specialSkillTutorialObj.transform.SetParent(joystick.cooldownCurtain.transform);
		specialSkillTutorialObj.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, 0);
		specialSkillTutorialObj.transform.SetParent(joystick.myCanvas.transform);
		specialSkillTutorialObj.transform.localScale = new Vector3(1f, 1f, 1f);
		specialSkillTutorialObj.GetComponent<SpecialSkillAnim> ().StartAnim (this);
	}
}
