/*
 * Keeps monsterToActivate inactive from Start until Animate runs, which activates it and stops
 * animating immediately.
 */
using UnityEngine;

public class MonsterTrigger : TriggeredObject
{

    public GameObject monsterToActivate;

    private void Start()
    {
        monsterToActivate.SetActive(false);
    }

    public override void Update()
    {
        base.Update();

    }

    public override void Animate()
    {
        monsterToActivate.SetActive(true);
        StopAnimating();
    }
}
