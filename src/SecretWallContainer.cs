/*
 * Groups the walls of one secret area so they fade and come back together. Activate fades every
 * wall once and starts a timer. Each Stay report from a wall resets the timer to zero. Once 0.25
 * seconds pass without a report, all walls are shown again.
 */
using System.Collections.Generic;
using UnityEngine;

public class SecretWallContainer : MonoBehaviour
{
    private float deactivateInterval = 0.25f;

    bool active = false;

    List<SecretWall> walls = new List<SecretWall>();

    private CircleCollider2D vehicleCollider;

    float deactivateTimer = 0;

    private void Update()
    {
        if (active)
        {
            deactivateTimer += Time.deltaTime;
            // Example: at 60 fps, the walls reappear about 16 frames after the last Stay call.
            if (deactivateTimer > deactivateInterval)
            {
                for (int i = 0; i < walls.Count; i++)
                {
                    walls[i].Deactivate();
                }
                active = false;
                deactivateTimer = 0f;
            }
        }
    }

    public void AddWall(SecretWall sw)
    {
        walls.Add(sw);
    }

    public void Stay()
    {
        deactivateTimer = 0f;
    }

    public void Activate()
    {
        if (vehicleCollider == null)
        {
            vehicleCollider = GameManager.manager.vehicleInstance.GetComponent<CircleCollider2D>();
        }

        // Entries while already active are ignored, so Fade is not triggered again.
        if (!active)
        {
            for (int i = 0; i < walls.Count; i++)
            {
                walls[i].Activate();
            }
            active = true;
            deactivateTimer = 0f;
        }
    }
}
