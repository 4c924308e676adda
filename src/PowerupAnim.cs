/*
 * Flies a UI powerup icon toward targetPos and destroys it on arrival. At Start it spawns a score
 * popup at the icon's starting anchored position under the same parent.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PowerupAnim : MonoBehaviour {

    public Vector2 targetPos;
    public float speed = 0.2f;
    public float distanceToKill = 0.2f;

    private float progress = 0;
    private RectTransform rt;
    public GameObject scorePopup;

    void Start () {
        rt = GetComponent<RectTransform>();
        GameObject popupObj = Instantiate(scorePopup, Vector3.zero, Quaternion.identity);
        popupObj.transform.SetParent(transform.parent, false);
        popupObj.GetComponent<RectTransform>().anchoredPosition = rt.anchoredPosition;
    }
	
	void Update () {

        if ((rt.anchoredPosition - targetPos).magnitude > distanceToKill)
        {
            // Progress keeps growing and Lerp starts from the already moved position, so the
            // approach speeds up; at speed 0.2 and 60 fps, about 0.0033 is added per frame.
            progress += Time.deltaTime * speed;
            rt.anchoredPosition = Vector2.Lerp(rt.anchoredPosition, targetPos, progress);
        }
        else
        {
            Destroy(gameObject);
        }
        
    }
}
