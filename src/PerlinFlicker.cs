/*
 * Tints the sprite between two colours over time by sampling Perlin noise along time at a random
 * offset for each instance, so copies flicker out of step with each other.
 */
using UnityEngine;

public class PerlinFlicker : MonoBehaviour {

    public Color minColor;
    public Color maxColor;

    float random;
    float noise;

    SpriteRenderer sr;

	// Use this for initialization
	void Start ()
    {
        random = Random.Range(0.0f, 65535.0f);
        sr = GetComponent<SpriteRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
        noise = Mathf.PerlinNoise(random, Time.time);

        sr.color = Color.Lerp(minColor,maxColor,noise);
	}
}
