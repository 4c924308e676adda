/*
 * Each frame, sets the cooldown curtain image from the player's special skill. It checks full
 * cooldown first, then a running cooldown, then whether any uses are left.
 */
using UnityEngine;
using UnityEngine.UI;

public class HudCooldownIcon : MonoBehaviour {

    private Image cooldownCurtain;

    private SpecialSkill vehicleSkill;

	// Use this for initialization
	void Start ()
    {
        cooldownCurtain = GetComponent<Image>();

        vehicleSkill = GameManager.manager.GetPlayer().GetComponent<SpecialSkill>();
	}
	
	// Update is called once per frame
	void Update () {

        if (vehicleSkill.showFullCooldown)
        {
            cooldownCurtain.enabled = true;
            cooldownCurtain.fillAmount = 1.0f;
        }
        else if (vehicleSkill.cooldownRunning)
        {
            cooldownCurtain.enabled = true;

            // The fill follows the time left, so 2.5 of 5 gives 0.5; near zero it snaps back to
            // full.
            float scale = vehicleSkill.skillCoolDownTimer / vehicleSkill.originalSkillCoolDownTimer;
            cooldownCurtain.fillAmount = 1.0f * scale;
            if (cooldownCurtain.fillAmount <= 0.01)
            {
                cooldownCurtain.fillAmount = 1.0f;
            }
        }
        else if (vehicleSkill.skillUsesLeft == 0)
        {
            // With no uses left, the curtain stays shown at whatever fill it last had.
            cooldownCurtain.enabled = true;
        }
        else
        {
            cooldownCurtain.enabled = false;
        }
        
	}
}
