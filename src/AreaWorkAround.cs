/*
 * Controls one map area's Animator and the dashed paths of the Level children under the linked
 * Area. ShowAreaAnimation and StartIdleAnimation set or clear thisIsCurrentArea and show or hide
 * those paths. Disable and Hide set the flags that DetermineNextAnimationState reads later to pick
 * one outcome: deactivate the object, start it, or hold it.
 */
using UnityEngine;
using UnityEngine.UI;

public class AreaWorkAround : MonoBehaviour
{
	public Area area;
	Animator animator;

	Image areaImage;
	public int areaId;

	[HideInInspector]
	public bool thisIsCurrentArea;

	[HideInInspector]
	public bool thisAreaIsUnder;

	bool disabled;

	void Start()
	{
		animator = GetComponent<Animator>();
		thisIsCurrentArea = false;
	}

	void SetAlphaColor(float value)
	{
		if (areaImage == null)
			areaImage = GetComponent<Image>();

		var color = areaImage.color;
		color.a = value;
		areaImage.color = color;
	}

	public void Disable()
	{
		thisIsCurrentArea = false;
		thisAreaIsUnder = false;

		// Disable can run before Start, so the Animator is fetched here if it is still missing.
		if (animator == null)
			animator = GetComponent<Animator>();

		disabled = true;
		animator.SetTrigger("Stop");
	}

	public void DisableAndInactive()
	{
		// Does nothing unless Disable has run since the last Hide or deactivation.
		if (disabled)
		{

			disabled = false;
			gameObject.SetActive(false);
		}
	}

	public void Hide()
	{
		thisIsCurrentArea = true;
		thisAreaIsUnder = true;
		disabled = false;
	}

	public void ShowAreaAnimation()
	{
		thisIsCurrentArea = true;

		for (int i = 0; i < area.transform.childCount; i++)
		{
			var level = area.transform.GetChild(i).gameObject.GetComponent<Level>();
			if (level != null)
				level.ShowDashedLine();
		}

		animator.SetTrigger("Show");
	}

	public void DetermineNextAnimationState()
	{
		// A pending Disable is used up here. It clears its flag and deactivates the object.
		if (disabled)
		{
			disabled = false;
			gameObject.SetActive(false);
		}
		else
		{
			if (!thisIsCurrentArea && !thisAreaIsUnder)
			{
				animator.SetBool("Start", true);
			}
			else
			{
				// The under flag is cleared after one read, so a later call with the area no
				// longer current sets Start to true.
				thisAreaIsUnder = false;
				animator.SetBool("Start", false);
			}
		}
	}

	public void StartIdleAnimation()
	{
		thisIsCurrentArea = false;
		for (int i = 0; i < area.transform.childCount; i++)
		{
			var level = area.transform.GetChild(i).gameObject.GetComponent<Level>();
			if (level != null)
				level.HideDashedLine();
		}

		animator.SetTrigger("Idle");
	}

}
