/*
 * Every timeBetweenEffects seconds, picks a random AudioSource on this object and plays it through
 * the vehicle's EffectSoundManager. It skips that round if the previously picked sound is still
 * playing.
 */
using UnityEngine;

public class RandomEffectPlayer : MonoBehaviour
{
    private AudioSource[] sounds;
    private AudioSource current;

    public float timeBetweenEffects;
    private float originalTime;
    void Awake()
    {
        sounds = GetComponents<AudioSource>();
        // At least one AudioSource must be present; the integer Random.Range excludes the upper
        // bound.
        current = sounds[Random.Range(0, sounds.Length)];
        originalTime = timeBetweenEffects;
    }

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        timeBetweenEffects -= Time.deltaTime;
        if (timeBetweenEffects < 0) {
            timeBetweenEffects = originalTime;
            if (!current.isPlaying) {
                current = sounds[Random.Range(0, sounds.Length)];
                GameManager.manager.GetVehicle().effectSoundManager.PlayAudio(current);
            }
        }
        
    }
}
