/*
 * Starts this object's background AudioSource at Start unless MenuMusicOff is nonzero. Continue
 * plays it only when OPTIONS_MusicOff is 0 and it is not already playing, and Pause pauses it.
 */
using UnityEngine;

public class BGMusicPlayer : MonoBehaviour
{
    private AudioSource bgMusic;
    
    void Start()
    {
        bgMusic = GetComponent<AudioSource>();
        if (GameManager.manager.db.GetInt("MenuMusicOff") == 0) {
            Continue();
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Continue() {
        if (GameManager.manager.db.GetInt("OPTIONS_MusicOff") == 0 && !bgMusic.isPlaying) {
            bgMusic.Play();
        }
    }

    public void Pause() {
        // Fetched here in case Pause runs before Start has cached the source.
        if (!bgMusic) {
            bgMusic = GetComponent<AudioSource>();
        }
        bgMusic.Pause();
    }
}
