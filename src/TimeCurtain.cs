/*
 * The overlay (tag TimeCurtain) shown while Deja Vu's SecondChance rewinds time. The object stays
 * active in races with Deja Vu; the curtain itself is its Image, hidden until ShowCurtain.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeCurtain : MonoBehaviour
{
    private Image curtain;

    void Awake()
    {
        curtain = GetComponent<Image>();
        curtain.enabled = false;
    }

    public void ShowCurtain()
    {
        curtain.enabled = true;
    }

    public void HideCurtain()
    {
        curtain.enabled = false;
    }
}
