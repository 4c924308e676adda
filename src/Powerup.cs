/*
 * A collectible that, when collected, sends an icon animation across the HUD toward the power-up
 * counter. It then tells the game manager, plays a sound and removes itself.
 */
using UnityEngine;

public class Powerup : MonoBehaviour {

    private Animator animator;
    private HudManager HUD;

    public PowerupAnim powerUpAnimPrefab;

	// Use this for initialization
	private void Start () 
    {
        HUD = GameObject.FindGameObjectWithTag("HudManager").GetComponent<HudManager>();
	}

    public void Collect()
    {
        PowerupAnim anim = Instantiate(powerUpAnimPrefab);
        anim.transform.SetParent(HUD.powerupCountIcon.transform.parent);
        anim.targetPos = HUD.powerupCountIcon.GetComponent<RectTransform>().anchoredPosition;
        // The flying icon starts at a fixed anchored point in the counter's parent space and
        // travels to targetPos.
        anim.GetComponent<RectTransform>().anchoredPosition = new Vector2(630,-500);
        GameManager.manager.PowerupCollected();
        GameManager.manager.GetVehicle().effectSoundManager.PlayPowerUpCollecSound();
        Destroy(gameObject);

    }

    public void Destroy()
    {
        Destroy(gameObject);
    }


}
