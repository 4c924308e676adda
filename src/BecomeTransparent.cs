/*
 * Fades scenery when a Player-tagged collider enters its trigger. It also registers itself with
 * that player's SecondChance so the scenery can be made opaque later. Any exit makes it opaque
 * again.
 */
using UnityEngine;

public class BecomeTransparent : MonoBehaviour
{
	public Animator animator;

	void OnTriggerEnter2D(Collider2D coll)
	{
		if(coll.tag == "Player")
		{
			animator.SetTrigger("becomeTransparent");

			var secondChance = coll.gameObject.GetComponent<SecondChance>();
			if(secondChance != null)
			{
				secondChance.resetThisTreeAfterSkillUse = this;
			}
		}
	}

	public void BecomeOpaque()
	{
		animator.SetTrigger("becomeOpaque");
	}

	void OnTriggerExit2D(Collider2D coll)
	{
		animator.SetTrigger("becomeOpaque");
	}
}
