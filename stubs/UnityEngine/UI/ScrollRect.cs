// Stand-in for the Unity engine: UnityEngine.UI layout parts (ScrollRect, CanvasScaler) as data.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        public Vector2 normalizedPosition { get; set; }
    }

    public class CanvasScaler : UIBehaviour
    {
    }
}
