/*
 * Animation-event callbacks for the roach explosion. One trigger starts the wind-up. Explode plays
 * the blast with camera shake and plays the sound through the vehicle's effect manager. The finish
 * event hides the object.
 */
using UnityEngine;

public class LavaRoachAnimationHandler : MonoBehaviour {

    Animator animator;
    CameraShakeEffect camShake;
    AudioSource explosion;

	// Use this for initialization
	void Start () {
        animator = GetComponent<Animator>();
        camShake = GetComponent<CameraShakeEffect>();
        explosion = GetComponent<AudioSource>();
	}
	
    public void StartExplosionAnim()
    {
        animator.SetTrigger("StartExplosionAnim");
    }
    
	public void Explode()
    {
        animator.SetTrigger("Explode");
        camShake.enabled = true;
        GameManager.manager.GetVehicle().effectSoundManager.PlayAudio(explosion);
    }

    public void ScaleToNativeSize()
    {
        transform.localScale = new Vector3(1f, 1f, 1f);
    }

    public void ExplosionFinished()
    {
        // Deactivating instead of destroying leaves the object in the scene.
        gameObject.SetActive(false);
    }
}
