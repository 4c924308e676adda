/*
 * Drives a clock image through an Animator's start and stop triggers, and turns the big hand one
 * step per MoveBigPointer call.
 */
using UnityEngine;
using UnityEngine.UI;

public class AjaxClock : MonoBehaviour
{
	public Image bigPointer;
	public Image smallPointer;

	Animator animator;

	Vector3 bigPointerAddition;
	public float bigPointerInterval = 10;

	void Start() 
	{
		animator = GetComponent<Animator>();
		// Built once here, so MoveBigPointer turns by zero if called before Start.
		bigPointerAddition = new Vector3(0, 0, bigPointerInterval);
	}

	void Update()
	{

	}

	public void StartClock()
	{
		animator.SetTrigger("startTicking");
	}

	public void MoveBigPointer()
	{
		// Subtracting turns the hand clockwise; with the default interval of 10 degrees, 36 calls
		// make a full turn.
		bigPointer.rectTransform.localEulerAngles -= bigPointerAddition;
	}

	public void StopClock()
	{
		animator.SetTrigger("stopTicking");
	}
}
