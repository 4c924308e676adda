/*
 * Base for the vehicle's special skills. It counts uses and a cooldown, collects powerups and
 * fires the skill on a space key release or a UseSpecial call. UseSpecialSkill spends a use,
 * starts the cooldown, updates the game UI, then runs the subclass's SkillMechanics and plays the
 * sound. A skill with a lasting effect can set showFullCooldown to pause the countdown and later
 * call StartCooldown. EnableMotion and DisableMotion switch the vehicle's motion and the game
 * timer together.
 */
using UnityEngine;

public class SpecialSkill : MonoBehaviour
{
    /// <summary>
    /// While set, the cooldown countdown in Update is paused.
    /// </summary>
    public bool showFullCooldown;
    public bool cooldownRunning;

    [HideInInspector]
    public float originalSkillCoolDownTimer = 0.0f;

    public int skillUsesLeft;
    public float skillCoolDownTimer;

    AudioSource audioSource;

    public Vehicle vehicle;

    

    protected virtual void Start () 
    {
        // Keeps the inspector value so every use can reset the countdown to it.
        originalSkillCoolDownTimer = skillCoolDownTimer;
        audioSource = GetComponent<AudioSource>();
        vehicle = GetComponent<Vehicle>();

    }
	protected virtual void Update ()
    {
        if(Input.GetKeyUp("space"))
        {
            UseSpecialSkill();
        } 

        // Example: with a 5 second cooldown the timer counts down and, once below zero, the
        // cooldown ends. If no uses are left, showFullCooldown is set so the empty state stays
        // shown until a powerup is collected.
        if (cooldownRunning && !showFullCooldown)
        {
            
            skillCoolDownTimer -= Time.deltaTime;

            if (skillCoolDownTimer < 0)
            {
                cooldownRunning = false;

                if(skillUsesLeft == 0)
                {
                    showFullCooldown = true;
                }
            }
        }
        else if(skillUsesLeft > 0)
        {
            // This branch also runs while the countdown is paused, so a subclass that needs the
            // pause must set the flag again each frame.
            showFullCooldown = false;
        }
	}

    void OnTriggerEnter2D(Collider2D collider)
    {
        if(collider.gameObject.tag == "Powerup")
        {
            CollectPowerUp(collider);
        }
    }

    public void CollectPowerUp(Collider2D collider)
    {
        skillUsesLeft++;
        GameManager.manager.UpdateSpecialSkillText(skillUsesLeft.ToString());
        collider.gameObject.GetComponent<Powerup>().Collect();
    }
  

    public void UseSpecial()
    {
        UseSpecialSkill();
    }

    protected virtual void UseSpecialSkill()
    {
        //HERE COOLDOWNS AND RESOURCES (POWERUPS AND AMMO) FOR SPECIALS ARE CHECKED        
        if (!cooldownRunning && skillUsesLeft > 0)
        {
            GameManager.manager.PowerupUsed();
            skillUsesLeft--;
            cooldownRunning = true;
            // The timer is refilled before SkillMechanics runs.
            skillCoolDownTimer = originalSkillCoolDownTimer;

            GameManager.manager.ShowCoolDownImage();
            GameManager.manager.UpdateSpecialSkillText(skillUsesLeft.ToString());

            SkillMechanics();
            // The sound plays after the skill's own mechanics have run.
            PlaySoundEffect();
        }
        else
        {
            vehicle.effectSoundManager.PlaySpecialSkillError();
        }
    }

    public void EnableMotion()
    {
        GameManager.manager.ResumeTimer();
 
        vehicle.EnableAcceleration();
        vehicle.StartMotion();
    
        vehicle.EnableRotating();
    }

    public void DisableMotion()
    {
        vehicle.DisableAcceleration();
       
        vehicle.StopMotion();
        vehicle.DenyRotating();

        GameManager.manager.StopTimer();
    }

    public void StartCooldown()
    {
        showFullCooldown = false;
        cooldownRunning = true;
    }

    public void ShowFullCooldown()
    {
        showFullCooldown = true;
    }

    public virtual string SkillName()
    {
        return string.Empty;  
    }

    public virtual void SkillMechanics()
    {

    }

    public virtual void PlaySoundEffect()
    {
        GameManager.manager.GetVehicle().effectSoundManager.PlayIfNotPlaying(audioSource);
    }


    public AudioSource GetAudioSource()
    {
        return audioSource;
    }
}
