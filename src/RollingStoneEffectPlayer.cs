using UnityEngine;

public class RollingStoneEffectPlayer : MonoBehaviour
{
    CameraShakeEffect camShake;
    EffectSoundManager effectSoundManager;
    // Start is called before the first frame update
    void Start()
    {
        camShake = GetComponent<CameraShakeEffect>();
        effectSoundManager = GameObject.FindGameObjectWithTag("MusicEffectPlayer").GetComponent<EffectSoundManager>();
    }

    // Update is called once per frame
    void Update()
    {
        if (camShake.IsShaking()) {
            effectSoundManager.PlayStoneRollingSound();
        }
    }
}
