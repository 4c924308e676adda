// The start: helpers that build scene and prefab objects, and the two host-side components that stand in for what
// the editor stores in a scene (a button's persistent onClick call, an EventTrigger's drag events).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace GamePlayer
{
    // A button's onClick as the editor stores it: target component and method name. Fields are remapped when the
    // object is cloned, so a prefab's button reaches its own clone's component.
    public class OnClick : MonoBehaviour
    {
        public Component target;
        public string method;

        void Awake()
        {
            Component t = target;
            MethodInfo m = t.GetType().GetMethod(method, Type.EmptyTypes);
            GetComponent<Button>().onClick.AddListener(() => m.Invoke(t, null));
        }
    }

    // An EventTrigger with BeginDrag, Drag and EndDrag entries. The host holds a touch on one area (Held); each
    // frame the area reads that touch and calls the entries as the event system would.
    public class DragArea : MonoBehaviour
    {
        public static DragArea Held;
        public Component target;
        public string beginDrag, drag, endDrag;

        void Update()
        {
            if (Held != this || Input.touchCount == 0) return;
            TouchPhase phase = Input.GetTouch(0).phase;
            if (phase == TouchPhase.Began) Call(beginDrag);
            if (phase == TouchPhase.Ended) { Call(endDrag); Held = null; }
            else Call(drag);
        }

        void Call(string method)
        {
            if (!string.IsNullOrEmpty(method)) target.GetType().GetMethod(method, Type.EmptyTypes).Invoke(target, null);
        }
    }

    // What a fade-out clip animates: at its end the object's picture and texts are off.
    public class FadeOut : MonoBehaviour
    {
        void Faded()
        {
            GetComponent<Image>().enabled = false;
            foreach (Text t in GetComponentsInChildren<Text>()) t.enabled = false;
        }
    }

    // An animation whose events fall at two moments: the first clip's end event "Then" plays the clip named next.
    public class ClipChain : MonoBehaviour
    {
        public string next;

        void Then() { GetComponent<Animator>().Play(next); }
    }

    public static class Ui
    {
        // What the editor's serializer guarantees for the game's components: a serialized string is "" and a
        // serialized array or list is empty, never null.
        public static void Serialized(GameObject go)
        {
            foreach (MonoBehaviour c in go.GetComponents<MonoBehaviour>())
                for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t.Assembly != typeof(MonoBehaviour).Assembly; t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if ((!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || f.GetValue(c) != null) continue;
                        Type ft = f.FieldType;
                        if (ft == typeof(string)) f.SetValue(c, "");
                        else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                        else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
                    }
            for (int i = 0; i < go.transform.childCount; i++) Serialized(go.transform.GetChild(i).gameObject);
        }

        // A prefab built as an asset, its serialized fields filled as the editor would.
        public static GameObject Prefab(string path, Action<GameObject> build)
        {
            GameObject root = Host.Prefab(path, build);
            Serialized(root);
            return root;
        }

        static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

        // Placeholder art: a named sprite with no pixels.
        public static Sprite Sprite(string name)
        {
            Sprite s;
            if (!sprites.TryGetValue(name, out s)) sprites[name] = s = new Sprite { name = name };
            return s;
        }

        public static Sprite[] Sprites(params string[] names)
        {
            Sprite[] r = new Sprite[names.Length];
            for (int i = 0; i < names.Length; i++) r[i] = Sprite(names[i]);
            return r;
        }

        public static GameObject Go(string name, Transform parent, float x = 0, float y = 0)
        {
            GameObject go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        public static GameObject Rect(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 40, bool active = true)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            RectTransform rt = (RectTransform)go.transform;
            if (parent != null) rt.SetParent(parent, false);
            rt.anchoredPosition = new Vector2(x, y);
            rt.sizeDelta = new Vector2(w, h);
            if (!active) go.SetActive(false);
            return go;
        }

        // A panel: a rect with a background image.
        public static GameObject Panel(string name, Transform parent, float x = 0, float y = 0, float w = 400, float h = 300, bool active = true)
        {
            GameObject go = Rect(name, parent, x, y, w, h, active);
            go.AddComponent<Image>().sprite = Sprite("panel");
            return go;
        }

        public static Text Text(string name, Transform parent, string text, float x = 0, float y = 0)
        {
            Text t = Rect(name, parent, x, y, 200, 30).AddComponent<Text>();
            t.text = text;
            return t;
        }

        public static Image Image(string name, Transform parent, string sprite, float x = 0, float y = 0, float w = 64, float h = 64)
        {
            Image i = Rect(name, parent, x, y, w, h).AddComponent<Image>();
            i.sprite = sprite == null ? null : Sprite(sprite);
            return i;
        }

        // A button with an image and a label; the handler is added as the scene's onClick would be.
        public static Button Button(string name, Transform parent, string label, Action onClick, float x = 0, float y = 0, bool active = true)
        {
            GameObject go = Rect(name, parent, x, y, 160, 50, active);
            go.AddComponent<Image>().sprite = Sprite("button");
            Button b = go.AddComponent<Button>();
            if (label != null) Text("Label", go.transform, label);
            if (onClick != null) b.onClick.AddListener(() => onClick());
            return b;
        }

        // A button inside a prefab: its onClick names a component of the prefab (see OnClick).
        public static Button PrefabButton(string name, Transform parent, string label, Component target, string method, float x = 0, float y = 0, bool active = true)
        {
            Button b = Button(name, parent, label, null, x, y, active);
            OnClick c = b.gameObject.AddComponent<OnClick>();
            c.target = target;
            c.method = method;
            return b;
        }

        public static Toggle Toggle(string name, Transform parent, string label, Action<bool> onChange, float x, float y)
        {
            GameObject go = Rect(name, parent, x, y, 160, 40);
            Text("Label", go.transform, label);
            Toggle t = go.AddComponent<Toggle>();
            t.onValueChanged.AddListener(v => onChange(v));
            return t;
        }

        public static Slider Slider(string name, Transform parent, string label, float max, Action<float> onChange, float x, float y)
        {
            GameObject go = Rect(name, parent, x, y, 200, 40);
            Text("Label", go.transform, label);
            Slider s = go.AddComponent<Slider>();
            s.maxValue = max;
            s.onValueChanged.AddListener(v => onChange(v));
            return s;
        }

        public static Animator Animator(GameObject go, string trigger, float length, params string[] endEvents)
        {
            Animator a = go.GetComponent<Animator>() ?? go.AddComponent<Animator>();
            a.AddClip(trigger, length, endEvents);
            return a;
        }

        public static AudioSource Audio(string name, Transform parent)
        {
            return Go(name, parent).AddComponent<AudioSource>();
        }
    }
}
