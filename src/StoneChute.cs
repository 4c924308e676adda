/*
 * Trigger zone that puts rolling stones on the Wall layer and draws them above the chute while
 * they are inside. Each stone keeps a count of how many chutes it overlaps, so overlapping chutes
 * do not restore it too early.
 */
using UnityEngine;

public class StoneChute : MonoBehaviour {

    SpriteRenderer sr;

    private void OnTriggerEnter2D(Collider2D collider) //yukarıdan ilk defa boşluğa düşüyorlar
    {
        if(collider.gameObject.tag == "RollingStone")
        {
            // The layer changes for any object tagged RollingStone, even one without the
            // component.
            collider.gameObject.layer = LayerMask.NameToLayer("Wall");
            RollingStone r = collider.gameObject.GetComponent<RollingStone>();

            if (r != null)
            {
                if (sr == null)
                {
                    sr = GetComponent<SpriteRenderer>();
                }
                // One above the chute's own order, so the stone draws over it.
                collider.GetComponent<SpriteRenderer>().sortingOrder = sr.sortingOrder + 1;
                r.numChuteCollisions++;
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "RollingStone")
        {
            RollingStone r = collider.gameObject.GetComponent<RollingStone>();
            
            if (r != null)
            {
                r.numChuteCollisions--;
                // The stone goes back to the Default layer and its saved order only when it leaves
                // its last chute. Example: entering two chutes gives 2, and leaving one gives 1,
                // so nothing is restored yet.
                if(r.numChuteCollisions == 0)
                {
                    collider.gameObject.layer = LayerMask.NameToLayer("Default");
                    r.gameObject.GetComponent<SpriteRenderer>().sortingOrder = r.originalLayerOrder;
                }
            }
        }
    }
}
