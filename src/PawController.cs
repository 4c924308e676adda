/*
 * Caches a UI element's RectTransform in Start and moves it by anchored position.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class PawController : MonoBehaviour
{

	RectTransform rect;
	// Use this for initialization
	void Start ()
	{
		rect = GetComponent<RectTransform> ();

	}

	/// <summary>
	/// Needs Start to have run first, or rect is still null.
	/// </summary>
	public void SetPosition(Vector2 pos)
	{
		rect.anchoredPosition = pos;
	}

	public RectTransform GetRect()
	{
		return rect;
	}
	

}
