/*
 * Once Trigger is called, the object turns off its collider, shrinks to nothing and then destroys
 * itself. Update calls Animate only while the animate flag is set. Subclasses can override Animate
 * for a different effect.
 */
using UnityEngine;

public class TriggeredObject : MonoBehaviour
{
    public int triggerId;
    public bool animate;
    
    Vector3 target = new Vector3(0, 0, 0);
    float progress;
    float speed = 0.2f;

    public bool isIndicatorTarget;

    bool first = true;

    public virtual void Update()
    {
        if (animate)
        {
            Animate();
        }
    }

    public void StopAnimating()
    {
        animate = false;
    }

    public virtual void Animate()
    {
        // Runs once. It disables the first collider found in box, circle, polygon order, so only
        // one is turned off even if several exist.
        if (first)
        {
            BoxCollider2D cBox   = GetComponent<BoxCollider2D>();
            CircleCollider2D cCir = GetComponent<CircleCollider2D>();
            PolygonCollider2D cPol = GetComponent<PolygonCollider2D>();

            if (cBox != null)
            {
                cBox.enabled = false;
            }
            else if (cCir != null)
            {
                cCir.enabled = false;
            }
            else if (cPol != null)
            {
                cPol.enabled = false;
            }

            first = false;
        }
        // Lerping from the current scale with a growing t gives an ease-out. It lands exactly on
        // zero when progress reaches 1, about 5 seconds at speed 0.2.
        progress += Time.deltaTime * speed;
        transform.localScale = Vector3.Lerp(transform.localScale, target, progress);
        if (transform.localScale == target)
        {
            animate = false;
            DestroySelf();
        }
    }

    public void Trigger()
    {
        animate = true;
    }

    public void DestroySelf()
    {
        Destroy(gameObject);
    }
}
