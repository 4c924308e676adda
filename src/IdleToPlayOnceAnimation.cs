/*
 * Fires a named Animator trigger on request and lets a caller remove the whole object.
 */
using UnityEngine;

public class IdleToPlayOnceAnimation : MonoBehaviour
{
	private Animator animator;
	public string triggerName;
	// Use this for initialization
	void Start ()
	{
		animator = GetComponent<Animator>();
		
	}

	public void Trigger()
	{
		// Fetches the Animator here too in case Trigger runs before Start.
		if (!animator) {
			animator = GetComponent<Animator> ();
		}
		animator.SetTrigger (triggerName);
	}

	public void Destroy()
	{
		Destroy (this.gameObject);
	}
}
