/*
 * Base for entities that react to the player and to walls. It turns Unity's 2D trigger and
 * collision callbacks into virtual hooks that subclasses override. A trigger entry reaches one
 * hook: first the player hook, then the Wall-tag hook, then the hook for anything else. A
 * collision can fire both OnWallHit and PlayerCollisionEnter. The player's Vehicle comes from
 * GameManager at Start, or from the first Player-tagged contact if it is still null.
 */
using UnityEngine;

public class EntityBase : MonoBehaviour {

    [HideInInspector] public Vehicle playerVehicle;
    [HideInInspector] public Rigidbody2D rbody;

    /// <summary>
    /// Start is private, so a subclass that declares its own Start, such as Charge, runs that one
    /// instead, and playerVehicle is then filled only by CachePlayer.
    /// </summary>
    void Start()
    {

        playerVehicle = GameManager.manager.vehicleInstance;   

    }

    private bool CachePlayer(Collider2D collider)
    {
        // Returns true for any Player-tagged contact, even when the Vehicle was already cached.
        if (collider.gameObject.tag == "Player")
        {
            if (playerVehicle == null)
            {
                playerVehicle = collider.gameObject.GetComponent<Vehicle>();
            }
            return true;
        }
        return false;
    }

    private bool CachePlayer(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            if (playerVehicle == null)
            {
                playerVehicle = collision.gameObject.GetComponent<Vehicle>();
            }
            return true;
        }
        return false;
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (CachePlayer(collider))
        {
            PlayerTriggerEnter();
        }
        else if (collider.gameObject.tag == "Wall")
        {
            OnTriggerWallHit();
        }
        else
        {
            UnknownTriggerEnter(collider);
        }

    }

    void OnTriggerExit2D(Collider2D collider)
    {
        if(CachePlayer(collider))
        {
            PlayerExit();
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // Collisions accept either the Wall tag or the Wall layer, whereas trigger routing checks
        // only the tag.
        if (collision.gameObject.tag == "Wall" || collision.gameObject.layer == LayerMask.NameToLayer("Wall"))
        {
            OnWallHit();
        }


        if (CachePlayer(collision))
        {
            PlayerCollisionEnter();
        }
    }

    /// <summary>
    /// The default hooks do nothing, so a subclass overrides only the ones it needs.
    /// </summary>
    public virtual void UnknownTriggerEnter(Collider2D collider)
    {

    }

    public virtual void PlayerTriggerEnter()
    {

    }

    public virtual void PlayerCollisionEnter()
    {
  
    }

    public virtual void PlayerExit()
    {

    }

    public virtual void OnWallHit()
    {

    }

    public virtual void OnTriggerWallHit()
    {

    }


}
