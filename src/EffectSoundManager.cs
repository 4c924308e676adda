/*
 * Plays one-shot sound effects for other components. Each Play method goes through
 * PlayIfNotPlaying or PlayAudio, and both check a cached soundsOff flag read from the
 * OPTIONS_SoundOff setting. The flag is read once at Start, so UpdateState or RefreshSoundOffParam
 * must be called after the setting changes. The hole and stone sounds also set the linked
 * MusicPlayer's current song to half volume.
 */
using UnityEngine;

public class EffectSoundManager : MonoBehaviour
{
    public AudioSource enemyAmmohit;
    public AudioSource stoneRolling;
    public AudioSource holeDropping;
    public AudioSource specialSkillError;


    public MusicPlayer musicPlayer;
    public AudioSource drillDestroy;
    public AudioSource powerUpCollect;
    public AudioSource secretAreaFound;

    private GameObjectSwitch mySwitch;
    private DBManager db;
    private bool soundsOff;

    private string optionsSound = "OPTIONS_SoundOff";
    
    void Start()
    {
        mySwitch = GetComponent<GameObjectSwitch>();
        mySwitch.SwitchOff();

        db = GameManager.manager.db;
        // Any nonzero stored value counts as sound off.
        soundsOff = db.GetInt(optionsSound) == 0 ? false : true;
    }

    public void UpdateState() {
        soundsOff = db.GetInt(optionsSound) == 0 ? false : true;
    }

    public void PlayHoleDroppingSound() {
        // The source's GameObject is activated first, because an AudioSource on an inactive object
        // does not play.
        holeDropping.gameObject.SetActive(true);
        PlayIfNotPlaying(holeDropping);
        // Sets an absolute volume of 0.5, not a reduction relative to the current volume.
        musicPlayer.SetVolumeOfCurrentSong(0.5f);
    }

    public void PlayStoneRollingSound() {
        stoneRolling.gameObject.SetActive(true);
        PlayIfNotPlaying(stoneRolling);
        musicPlayer.SetVolumeOfCurrentSong(0.5f);
    }

    public void PlayEnemyAmmoHitSound() {
        enemyAmmohit.gameObject.SetActive(true);
        PlayIfNotPlaying(enemyAmmohit);
    }

    public void PlaySpecialSkillError() {
        PlayIfNotPlaying(specialSkillError);
    }

    public void PlayPowerUpCollecSound() {
        PlayIfNotPlaying(powerUpCollect);
    }

    public void PlaySecretAreaSound() {
        PlayIfNotPlaying(secretAreaFound);
    }

    public void PlayDrillDestroySound() {
        drillDestroy.gameObject.SetActive(true);
        PlayIfNotPlaying(drillDestroy);
    }

    /// <summary>
    /// A source that is still playing is left alone, so repeated or per-frame calls do not restart
    /// it.
    /// </summary>
    public void PlayIfNotPlaying(AudioSource source) {
        if (!source.isPlaying && !soundsOff) {
            source.Play();
        }
    }

    /// <summary>
    /// Unlike PlayIfNotPlaying, this restarts a source that is already playing.
    /// </summary>
    public void PlayAudio(AudioSource source) {
        if (!soundsOff) {
            source.Play();
        }
    }

    /// <summary>
    /// Does the same as UpdateState, but reads the database through GameManager, so it does not
    /// depend on Start having cached db.
    /// </summary>
    public void RefreshSoundOffParam() {
        soundsOff = GameManager.manager.db.GetInt(optionsSound) == 0 ? false : true;
    }
}
