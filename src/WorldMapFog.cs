/*
 * Shows a fog image whose sprite is picked by index from the configured fogSprites array.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldMapFog : MonoBehaviour {
    public Sprite[] fogSprites;
    public Image imgFog;

    // Use this for initialization
    void Start() {
        imgFog.enabled = true;

    }

    public void ChangeSprite(int sprite) {

        imgFog.sprite = fogSprites[sprite];
    }
}
