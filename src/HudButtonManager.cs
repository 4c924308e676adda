/*
 * Forwards a HUD button press to the player's special skill, which is found once at Start.
 */
using UnityEngine;

public class HudButtonManager : MonoBehaviour {

    SpecialSkill skill;

    // Use this for initialization
    void Start () {
        skill = GameManager.manager.GetPlayer().GetComponent<SpecialSkill>();	
	}

    public void UseSpecial()
    {
        skill.UseSpecial();
    }
}
