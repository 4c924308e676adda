/*
 * A zone the player enters; on first contact it finds every tagged TriggeredObject that shares its
 * id and fires them. If the indicator is shown, Update first glides the indicator toward a target
 * object and fires once it arrives; otherwise the objects fire at once. Firing destroys the
 * trigger, and firstHit stops later contacts from collecting the objects a second time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Trigger : EntityBase
{
    public int triggerId;
    public GameObject indicator;
    private bool showIndicator;
    public BoxCollider2D boxCollider;
    [Range(0.2f, 1.5f)]
    public float indicatorTime;
    private Transform indicatorTarget;
    private bool moveIndicator;
    private Vector3 currentVelocity = new Vector3(0.0f, 0.0f, 0.0f);

    private List<TriggeredObject> triggeredObjects = new List<TriggeredObject>();
    private bool firstHit = true;

    void Update()
    {
        if (moveIndicator)
        {
            indicator.transform.position = Vector3.SmoothDamp(indicator.transform.position, indicatorTarget.position, ref currentVelocity, indicatorTime);

            // The indicator has arrived when it is less than 0.1 from the target; it is then removed
            // and the objects fire.
            if (Vector3.Distance(indicator.transform.position, indicatorTarget.position) < 0.1f)
            {
                moveIndicator = false;
                Destroy(indicator);
                TriggerObjects();
            }
        }
    }

    public void Init(int triggerId)
    {
        this.triggerId = triggerId;
    }

    /// <summary>
    /// Scales the collider and shifts the trigger from its placed point according to that scale.
    /// With scale (4, 1), x moves right by (4-2)/2 = 1, and because 1 &lt; 2, y moves up by 0.5; z
    /// is set to 1.
    /// </summary>
    public void Init(int triggerId, bool showIndicator, Vector3 scale)
    {
        this.triggerId = triggerId;
        this.showIndicator = showIndicator;

        if (showIndicator)
        {
            indicator.gameObject.SetActive(true);
        }

        boxCollider.transform.localScale = scale;

        float x = transform.position.x;
        float y = transform.position.y;

        if (boxCollider.transform.localScale.x >= 2)
        {
            x += (boxCollider.transform.localScale.x - 2) / 2;
        }
        else
        {
            x -= 0.5f;
        }

        if (boxCollider.transform.localScale.y >= 2)
        {
            y -= (boxCollider.transform.localScale.y - 2) / 2;
        }
        else
        {
            y += 0.5f;
        }

        transform.position = new Vector3(x, y, 1);
    }

    public override void PlayerTriggerEnter()
    {
        if (firstHit)
        {
            GameObject[] triggeredObjs = GameObject.FindGameObjectsWithTag("TriggeredObject");

            for (int i = 0; i < triggeredObjs.Length; i++)
            {
                TriggeredObject to = triggeredObjs[i].GetComponent<TriggeredObject>();
                // A tagged object without a TriggeredObject component leaves to null, so reading
                // triggerId throws; the catch logs the object's name and moves on to the next one.
                try
                {
                    if (to.triggerId == triggerId)
                    {
                        // An object flagged as the indicator target only receives the indicator
                        // and is not fired.
                        if (to.isIndicatorTarget)
                        {
                            indicatorTarget = to.transform;
                        }
                        else
                        {
                            triggeredObjects.Add(to);
                        }
                    }
                }
                catch (NullReferenceException)
                {
                    Debug.Log("GameObject \"" + triggeredObjs[i].name + "\" has no component \"TriggeredObject\"");
                }
            }

            //Without an explicit target the indicator goes to the middle object.
            if (showIndicator)
            {
                if (indicatorTarget == null)
                {
                    // Picks a middle object: with 5 objects the index is (5-1)/2 = 2, and with 1
                    // object it is 0.
                    indicatorTarget = triggeredObjects[Mathf.Max(0, (triggeredObjects.Count - 1) / 2)].transform;
                }
                indicator.GetComponent<Animator>().enabled = false;
                moveIndicator = true;
            }
            else
            {
                TriggerObjects();
            }

            firstHit = false;
        }
    }

    public void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag == "Player")
        {
            PlayerTriggerEnter();
        }
    }

    void TriggerObjects()
    {
        for (int i = 0; i < triggeredObjects.Count; i++)
        {
            triggeredObjects[i].Trigger();
        }
        Destroy(this.gameObject);
    }
}
