/*
 * Loops the music AudioSources attached to this object. At Start, unless MenuMusicOff is set,
 * StartLooping gathers the sources once and plays every source whose GameObject is active, marking
 * each as looping. Playback goes through EffectSoundManager.PlayAudio, so the sound-off setting
 * also silences this music. currentSong holds the last active source and is what Pause and
 * Continue act on.
 */
using UnityEngine;

public class MusicLooper : MonoBehaviour
{
    AudioSource[] musicLoop;
    AudioSource currentSong;

    private bool soundsOff;

    private string dontPlayOnStartParam = "OPTIONS_MusicOff";

    private void Start()
    {
        if (GameManager.manager.db.GetInt("MenuMusicOff") == 0) {
            StartLooping();
        }
    }

    public void StartLooping() {
        // When sound is off, nothing is collected and currentSong stays null, so a later Continue
        // retries StartLooping.
        soundsOff = GameManager.manager.db.GetInt("OPTIONS_SoundOff") == 0 ? false : true;
        if (soundsOff) {
            return;
        }
        if (musicLoop == null) {
            musicLoop = GetComponents<AudioSource>();
            // The empty array is still stored, so later calls skip the lookup and the loop below
            // plays nothing.
            if (musicLoop.Length == 0) {
                return;
            }
        }
        if (GameManager.manager.db.GetInt(dontPlayOnStartParam) != 1) {
            for (int i=0;i<musicLoop.Length;i++) {
                AudioSource song = musicLoop[i];
                if (song.gameObject.activeSelf) {
                    currentSong = song;
                    GameManager.manager.effectSoundManager.PlayAudio(currentSong);
                    song.loop = true;
                }
            }
        }
    }

    public void Pause() {
        if (currentSong != null) {
            currentSong.Pause();
        }
    }

    public void Continue() {
        if (currentSong != null) {
            if (!currentSong.isPlaying) {
                GameManager.manager.effectSoundManager.PlayAudio(currentSong);
            }
        } else {
            StartLooping();
        }
    }

}
