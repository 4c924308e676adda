/*
 * Wall tile that fades when the player enters it and comes back afterwards, coordinated by a
 * shared container. Init must run first. It sets the layer, adds an animator with the given
 * controller left disabled, adds distance-based enabling helpers, registers with the container and
 * turns this script off. While the player stays inside, it keeps resetting the container's timer.
 */
using UnityEngine;
using TiledSharp;

public class SecretWall : EntityBase
{
    private SecretWallContainer swc;
    private Animator animator;

    public void Init(SecretWallContainer swc, SpriteRenderer sr, RuntimeAnimatorController rac)
    {
        this.swc = swc;
        gameObject.layer = LayerMask.NameToLayer("SecretWall");

        gameObject.AddComponent<Animator>();
        this.animator = gameObject.GetComponent<Animator>();
        animator.runtimeAnimatorController = rac;
        animator.enabled = false;

        gameObject.AddComponent<EnableBasedOnDistance>().animator = this.animator;
        gameObject.AddComponent<EnableSecretWallBasedOnDistance>().secretWall = this;

        swc.AddWall(this);

        // Trigger callbacks still reach a disabled script, so Stay and PlayerTriggerEnter keep
        // working.
        enabled = false;
    }

    public void Activate()
    {
        animator.SetTrigger("Fade");
    }

    public void Deactivate()
    {
        animator.SetTrigger("Show");
    }

    private void OnTriggerStay2D(Collider2D collider)
    {
        if(collider.tag == "Player")
        {
            swc.Stay();
        }
    }

    public override void PlayerTriggerEnter()
    {
        swc.Activate();
    }
}
