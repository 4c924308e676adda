/*
 * Runs a death sequence for the vehicle: it stops motion, blocks rotation and empties the special
 * skill's uses. It then either opens the dying menu at once or replaces this object's sprite with
 * an animated death shell chosen by scenario. The shell opens the menu later, when its animation
 * ends.
 */
using UnityEngine;

public class DeathManager : MonoBehaviour {

    private bool deathScenarioRunning;

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	    
	}

    public void GenerateDeath(DeathScenario scenario)
    {
        // The flag is never cleared here, so only the first death call on this object has any
        // effect.
        if (deathScenarioRunning == false)
        {
            deathScenarioRunning = true;
            GameManager.manager.GetVehicle().StopMotion();
            GameManager.manager.GetVehicle().DenyRotating();
            GameManager.manager.GetVehicle().GetComponent<SpecialSkill>().skillUsesLeft = 0;
            GameObject deathObject = InstantiateDeathObject(scenario);

            //If a deathobject isn't set the death menu is just being opened.
            if (deathObject == null)
            {
                GameManager.manager.ShowDyingMenu(DeathScenario.Empty);
                return;
            }
            // The shell takes over this object's sprite and sits at its origin, so this object's
            // own renderer is hidden to keep the sprite from showing twice.
            SpriteRenderer dSprite = GetComponent<SpriteRenderer>();
            deathObject.transform.SetParent(gameObject.transform);
            deathObject.GetComponent<DeathShell>().Init(dSprite.sprite);
            dSprite.enabled = false;
        }
    }

    private GameObject InstantiateDeathObject(DeathScenario scenario)
    {
        
        if (scenario == DeathScenario.Empty)
        {
            return null;
        }
        else if (scenario == DeathScenario.Lava)
        {
            return Instantiate(Resources.Load("DyingScenarios/BurnShell")) as GameObject;
        }
        else if (scenario == DeathScenario.EnemyAmmo)
        {
            return Instantiate(Resources.Load("DyingScenarios/EnemyAmmoShell")) as GameObject;
        }
        else if (scenario == DeathScenario.Water)
        {
            GameManager.manager.GetVehicle().shadowSprite.SetActive(false);
            GameManager.manager.GetVehicle().GetDriver().SetActive(false);
            return Instantiate(Resources.Load("DyingScenarios/WaterSplash")) as GameObject;
        }

        // MovingEnemy and any other unlisted value fall through to null, which opens the menu
        // immediately.
        return null;
    }

    public enum DeathScenario
    {
           Empty,
           Lava,
           EnemyAmmo,
           Water,
           MovingEnemy
    }
}
