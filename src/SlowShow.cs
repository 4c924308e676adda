/*
 * A triggered object that starts at zero scale and grows to full size instead of shrinking away.
 * It stops animating but is not destroyed.
 */
using UnityEngine;

public class SlowShow : TriggeredObject
{
    float speed = 0.2f;
    Vector3 target = new Vector3(1, 1, 1);

    // Use this for initialization
    void Start()
    {

        transform.localScale = new Vector3(0, 0, 0);

    }
    float progress;
    public override void Animate()
    {
        progress += Time.deltaTime * speed;
        // Because progress grows every frame, the lerp speeds up. Lerp clamps at 1, so the scale
        // reaches the target by the time progress hits 1, about 5 seconds at speed 0.2.
        transform.localScale = Vector3.Lerp(transform.localScale, target, progress);
        if (transform.localScale == target)
        {
            animate = false;
        }
    }

    public override void Update()
    {
        base.Update();
    }

    
}
