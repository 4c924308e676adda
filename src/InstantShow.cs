/*
 * Hides the object by scaling it to zero at Start. When Animate runs, it snaps the object to full
 * scale and stops animating at once.
 */
using UnityEngine;

public class InstantShow : TriggeredObject
{

    private void Start()
    {
        transform.localScale = new Vector3(0f, 0f, 0f);
    }

    public override void Update()
    {
        base.Update();

    }

    public override void Animate()
    {
        transform.localScale = new Vector3(1f, 1f, 1f);
        StopAnimating();
    }
}
