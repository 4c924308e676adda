/*
 * Plays a destruction animation and sound once a collider tagged Drill enters this trigger.
 */
using UnityEngine;

public class DrillDestroy : MonoBehaviour
{
	private Animator animator;
	// Use this for initialization
	void Start ()
	{
		animator = GetComponent<Animator>();
	}
	
	public void Destroy()
	{
		Destroy (gameObject);
	}

	void OnTriggerEnter2D(Collider2D collider){
		var other = collider.gameObject;

		if (other.tag == "Drill") {
			OnDrillHit ();
		}

	}

	void OnDrillHit(){
		//Prevent multiple engagement
		CircleCollider2D collider = GetComponent<CircleCollider2D> ();
		// Uses the BoxCollider2D when no CircleCollider2D exists, so one of the two must be
		// present.
		if (collider) {
			collider.enabled = false;
		} else {
			GetComponent<BoxCollider2D> ().enabled = false;
		}
		animator.SetTrigger ("DestroyAnim");
		GameManager.manager.GetVehicle ().effectSoundManager.PlayDrillDestroySound ();
	}

}
