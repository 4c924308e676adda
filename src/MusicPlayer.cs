/*
 * Plays the current area's music playlist, plus separate victory and dying songs. SetCurrentSong
 * loads a prefab from Resources under Music/, named by the parsed area ID, parents it here and
 * uses its AudioSources as the playlist. Update moves to the next song in a cycle whenever the
 * current one stops, unless music is off or paused. musicOff is true when OPTIONS_MusicOff equals
 * 1 and is read at Start and again in UpdateState.
 */
using UnityEngine;

public class MusicPlayer : MonoBehaviour
{

    public AudioSource dyingMenu;
    public AudioSource victorySong;

    private AudioSource[] areaSongs;
    private AudioSource currentSong;

    private int currentIndex = 0;
    private bool paused;

    private bool inVictoryScreen = false;

    private DBManager db;

    private bool musicOff;

    private string optionsMusic = "OPTIONS_MusicOff";
    void Start()
    {
        db = GameManager.manager.db;
        if (db.GetInt(optionsMusic) == 1) {
            musicOff = true;
        }
        if (!musicOff) {
            SetCurrentSong();
        }
    }

    private void Update()
    {
        // isPlaying is also false while a source is paused, so the paused flag is what stops a
        // paused song from being skipped.
        if (!musicOff && currentSong && !paused) {
            if (!currentSong.isPlaying) {
                NextSong();
                currentSong.Play();
            }
        }
    }

    private void SetCurrentSong() {
        string id = GameManager.manager.ParseCurrentAreaID();
        GameObject music = Instantiate(Resources.Load("Music/"+ id)) as GameObject;
        music.transform.SetParent(transform);
        // The prefab must carry at least one AudioSource, because index 0 is read right after.
        areaSongs = music.GetComponents<AudioSource>();

        currentSong = areaSongs[0];
    }

    public void UpdateState() {
        // Turning music off here does not stop a song that is already playing; it only stops
        // Update from advancing and blocks the play methods.
        if (db.GetInt(optionsMusic) == 1) {
            musicOff = true;
        } else {
            musicOff = false;
            // The playlist is loaded only once; turning music back on reuses it.
            if (currentSong == null) {
                SetCurrentSong();
            }
        }
    }

    private void NextSong() {
        // With three songs and currentIndex starting at 0, successive calls pick index 1, 2, 0, 1
        // and so on.
        currentIndex++;
        if (currentIndex >= areaSongs.Length) {
            currentIndex = 0;
        }
        currentSong = areaSongs[currentIndex];
    }

    public void PauseCurrentSong() {
        if (currentSong != null) {
            paused = true;
            currentSong.Pause();
        }
    }

    public void ContinueCurrentSong() {
        if (!musicOff) {
            // Once PlayVictoryMusic has run, continuing replays the victory song instead of
            // resuming the area song.
            if (inVictoryScreen) {
            victorySong.gameObject.SetActive(true);
            victorySong.Play();
            } else {
                paused = false;
                currentSong.Play();
            }
        }
        
    }

    public void SetVolumeOfCurrentSong(float volume) {
        if (!musicOff) {
            currentSong.volume = volume;
        }
    }

    public void PlayVictoryMusic() {
        inVictoryScreen = true;
        if (!musicOff) {
            victorySong.gameObject.SetActive(true);
            victorySong.Play();
        }
        
    }

    public void PlayDyingMusic() {
        if (!musicOff) {
            dyingMenu.gameObject.SetActive(true);
            dyingMenu.Play();
        }
    }
}
