using UnityEngine;

public class PlayEffectSound : MonoBehaviour
{
    public AudioSource effectAudio;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void PlayAudio() {
        GameManager.manager.effectSoundManager.PlayAudio(effectAudio);
    }
}
