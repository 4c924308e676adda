/*
 * Falling-stone ammo whose danger is switched by animation callbacks. EnableCollider arms it and
 * ShatterFinished disarms it. Touching the player ends the run only while it is armed.
 */
using UnityEngine;

public class DropStone : AmmoBase
{
	Animator animator;
	bool deadly;
	CircleCollider2D circleCollider;
    // Use this for initialization
    void Start()
    {
		animator = GetComponent<Animator> ();
		// Draws above most sprites while falling. DisableCollider lowers it to 601.
		spriteRenderer.sortingOrder = 1500;
		transform.SetParent (GameManager.manager.mapGen.transform);
    }
	public void DisableCollider(){
		if (!circleCollider)
        {
            circleCollider = GetComponent<CircleCollider2D>();
        }
        circleCollider.enabled = false;
		spriteRenderer.sortingOrder = 601;
	}
	public void EnableCollider(){
		// Expects circleCollider to have been cached by an earlier DisableCollider call.
		circleCollider.enabled = true;
		deadly = true;
	}
	public override void PlayerCollisionEnter()
	{
		if (deadly) {
            GameManager.manager.ShowDyingMenu(DeathManager.DeathScenario.Empty);
        }
	}

	public void ShatterStone(){
		animator.SetTrigger ("Shatter");
	}
	public void ShatterFinished(){
		deadly = false;
	}
}
