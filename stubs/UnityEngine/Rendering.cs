// Stand-in for the Unity engine: renderers, meshes, materials, lights, cameras, canvas and screen, as data (nothing is drawn).
using System;

namespace UnityEngine
{
    public class Material : Object
    {
        internal Renderer owner;

        public Texture mainTexture { get; set; }

        public Material() { }

        public Material(Material source) { mainTexture = source.mainTexture; }
    }

    public class Renderer : Component
    {
        Material m_Material;

        public bool enabled = true;
        public int sortingOrder;

        // As in Unity, reading material gives this renderer its own copy of a shared one.
        public Material material
        {
            get
            {
                if (m_Material != null && m_Material.owner != this)
                    m_Material = new Material(m_Material) { owner = this };
                return m_Material;
            }
            set { m_Material = value; }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; }
        public int[] triangles { get; set; }
        public Vector3[] normals { get; set; }
        public Vector2[] uv { get; set; }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public sealed class Light : Behaviour
    {
        public float intensity = 1f;
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public sealed class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        // The first enabled camera on an active object tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled) return cam;
                }
                return null;
            }
        }

        // Half the view's height at distance depth from the camera.
        float HalfHeight(float depth)
        {
            return orthographic ? orthographicSize : depth * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight(p.z);
            return new Vector3(p.x / (2f * h * aspect) + 0.5f, p.y / (2f * h) + 0.5f, p.z);
        }

        // The ray through a screen point: origin on the camera's plane (orthographic) or at the camera, and its direction.
        internal void ScreenPointToRay(Vector2 screenPoint, out Vector3 origin, out Vector3 direction)
        {
            float h = HalfHeight(1f);
            Vector3 local = new Vector3((screenPoint.x / Screen.width - 0.5f) * 2f * h * aspect, (screenPoint.y / Screen.height - 0.5f) * 2f * h, 1f);
            if (orthographic)
            {
                origin = transform.position + transform.rotation * new Vector3(local.x, local.y, 0f);
                direction = transform.rotation * Vector3.forward;
            }
            else
            {
                origin = transform.position;
                direction = transform.rotation * local;
            }
        }
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
    }

    public static class RectTransformUtility
    {
        // Where the ray through screenPoint (from cam, or straight into an overlay canvas when cam is null)
        // meets the plane of rect; false when it runs parallel to it or points away.
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector2.zero;
            Vector3 origin = new Vector3(screenPoint.x, screenPoint.y, -100f), direction = Vector3.forward;
            if (cam != null) cam.ScreenPointToRay(screenPoint, out origin, out direction);
            Vector3 normal = rect.rotation * -Vector3.forward;
            float d = Vector3.Dot(direction, normal);
            if (Math.Abs(d) < 1E-06f) return false;
            float t = Vector3.Dot(rect.position - origin, normal) / d;
            if (t < 0f) return false;
            worldPoint = origin + direction * t;
            return true;
        }
    }
}
