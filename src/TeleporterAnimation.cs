/*
 * Flashes teleporter sparks at random intervals. While the sprite is hidden it counts down, then
 * shows the sprite, fires Sparks and picks the next delay between 1 and the configured value.
 * EndSparks hides the sprite and fires EndSparks, which restarts the countdown.
 */
using UnityEngine;

public class TeleporterAnimation : MonoBehaviour {

    private Animator animator;

    private SpriteRenderer sr;
    public float sparkFlashingFrequency;
    private float originalFlashingFreq;

	void Start () {
		animator = GetComponent<Animator>();
        originalFlashingFreq = sparkFlashingFrequency;

        sr = GetComponent<SpriteRenderer>();
        sr.enabled = false;

    }
	
	void Update () {

        // The countdown runs only while the sprite is hidden, so it pauses until EndSparks hides
        // it again.
        if(sr.enabled == false)
        {
            sparkFlashingFrequency -= Time.deltaTime;
            if(sparkFlashingFrequency < 0)
            {
                sr.enabled = true;
                sparkFlashingFrequency = originalFlashingFreq;
                // The float overload is used, so a configured value of 3 gives a delay of roughly
                // 1 to 3 seconds.
                sparkFlashingFrequency = Random.Range(1, sparkFlashingFrequency);
                animator.SetTrigger("Sparks");
            }
        }
		
	}


    public void EndSparks()
    {
        sr.enabled = false;
        animator.SetTrigger("EndSparks");
    }
}
