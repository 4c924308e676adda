/*
 * Copies an incoming scroll position's vertical value onto the linked scroll view, keeping that
 * view's horizontal position.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LeftText : MonoBehaviour  {
    public ScrollRect rightText;

    public void SyncRightTextY(Vector2 normalizedPosition) {
        rightText.normalizedPosition = new Vector2(rightText.normalizedPosition.x,normalizedPosition.y);
    }
}
