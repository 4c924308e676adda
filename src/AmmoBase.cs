/*
 * Base class for pooled projectiles. A spawner creates each one hidden with its collider off.
 * Activate places it at a hand transform and sets it moving, and DeActivate hides it again and
 * puts it back in the spawner's free queue. The moving flag also serves as the active state.
 * Subclasses use targetDir and speed to drive the rigidbody and decide when to deactivate.
 */
using UnityEngine;
using DG.Tweening;

public abstract class AmmoBase : EntityBase
{
    public CircleCollider2D circleCollider;
    public bool moving;
    public SpriteRenderer spriteRenderer;
    public Vector2 targetDir;
    public float speed;
    /// <summary>
    /// Subclasses count this down while the ammo moves. DeActivate restores the value captured in
    /// Init, so each reuse starts with the full grace period.
    /// </summary>
    public float ignoreWallsTimer = 0f;
    private float originalIgnoreWallsTimer;

    AmmoSpawner spawner;
    Vector3 originalScale;

    public bool falling = false;
    [HideInInspector] public BoxCollider2D hitCollider;

    public bool IsActive()
    {
        return moving;
    }

    public void DeActivate()
    {
        spriteRenderer.enabled = false;
        moving = false;
        // The lookup covers DeActivate being called before the collider has been cached.
        if (!circleCollider)
        {
            circleCollider = GetComponent<CircleCollider2D>();
        }
        circleCollider.enabled = false;
        ignoreWallsTimer = originalIgnoreWallsTimer;
        ReturnAmmoToPool();
    }

    public void Activate(Transform t, Vector2 direction)
    {
        // Parenting to the hand first makes the zeroed local position and rotation match the
        // hand's world pose. Moving it under the map object afterwards keeps that world pose, so
        // the shot does not follow the shooter.
        transform.parent = t;
        moving = true;
        spriteRenderer.enabled = true;
        circleCollider.enabled = true;
        transform.localPosition = new Vector3(0, 0, 0);
        targetDir = direction;
        transform.localEulerAngles = new Vector3(0, 0, 0);
        transform.parent = spawner.mapGenObj.transform;
        // Restores the scale captured in Init, undoing the zero scale that FallIntoRavine leaves
        // behind.
        transform.localScale = originalScale;
    }

    public void Init(Transform t, float speed, AmmoSpawner spawner)
    {
        circleCollider = GetComponent<CircleCollider2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        rbody = GetComponent<Rigidbody2D>();

        transform.position = t.position;
        transform.localEulerAngles = t.localEulerAngles;
        this.speed = speed;
        circleCollider.enabled = false;
        spriteRenderer.enabled = false;
        this.spawner = spawner;
        // These values are captured from the inspector settings, so Init must run before Activate
        // or DeActivate.
        originalIgnoreWallsTimer = ignoreWallsTimer;
        originalScale = transform.localScale;
        transform.SetParent(spawner.mapGenObj.transform);
    }

    public void FallIntoRavine(Vector3 targetPos)
    {
        falling = true;
        moving = false;
        rbody.velocity = new Vector2(0, 0);
        GetComponent<CircleCollider2D>().enabled = false;
        // Shrinks to zero while moving to the target over the same second.
        transform.DOScale(new Vector3(0, 0, 0), 1f);
        transform.DOMove(targetPos, 1f);
    }

    public void SetAngle(float angle)
    {
        transform.localEulerAngles = new Vector3(0, 0, angle);
    }

    public float GetOriginalIgnoreWallsTimer()
    {
        return originalIgnoreWallsTimer;
    }

    public void ReturnAmmoToPool()
    {
        spawner.AddAmmo(this);
    }

    public void TriggerEnter2D(Collider2D collider)
    {
        // Only ravine colliders are recorded, and the cast expects anything tagged Ravine to carry
        // a BoxCollider2D.
        if (collider.tag == "Ravine")
        {
            hitCollider = (BoxCollider2D)collider;
        }
    }
}
