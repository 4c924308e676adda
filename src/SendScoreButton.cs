/*
 * Fires a named trigger on this object's Animator when called.
 */
using UnityEngine;

public class SendScoreButton : MonoBehaviour
{
    public void SetTrigger(string trigger) {
        GetComponent<Animator>().SetTrigger(trigger);
    }
}
