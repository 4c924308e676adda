/*
 * Greys out a vehicle picture in the selection menu: fill 1 shows the Image in full colour (the
 * selected vehicle), fill 0 in grey, values between blend the two. A picture starts grey.
 */
using UnityEngine;
using UnityEngine.UI;

public class GrayImage : MonoBehaviour
{
    public Color grayColor = new Color(0.5f, 0.5f, 0.5f, 1f);

    private float _fill;

    public float fill
    {
        get { return _fill; }
        set
        {
            _fill = value;
            Apply();
        }
    }

    void Awake()
    {
        Apply();
    }

    private void Apply()
    {
        GetComponent<Image>().color = Color.Lerp(grayColor, new Color(1f, 1f, 1f, 1f), _fill);
    }
}
