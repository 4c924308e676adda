// Stand-in for the Unity engine: Animator (parameters, and clips given by the host that send their end events).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

    public class RuntimeAnimatorController : Object
    {
    }

    public class Animator : Behaviour
    {
        // What an animation asset does here: entered by its trigger (or played by name; the clip named "" is the
        // default state, entered when the animator is enabled), and after its length sends its end events.
        public class Clip
        {
            public string name;
            public float length;
            public string[] endEvents;
        }

        class Playback
        {
            public Animator animator;
            public Clip clip;
            public float time;
        }

        static List<Playback> playing = new List<Playback>();
        static List<Animator> triggered = new List<Animator>();

        static Animator() { Host.Frame += Tick; }

        public List<Clip> clips = new List<Clip>();
        List<string> triggers = new List<string>();
        Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public float speed = 1f;
        public AnimatorUpdateMode updateMode;
        public RuntimeAnimatorController runtimeAnimatorController;
        public string LastTrigger;

        public void AddClip(string trigger, float length, params string[] endEvents)
        {
            clips.Add(new Clip { name = trigger, length = length, endEvents = endEvents });
        }

        public void SetTrigger(string name)
        {
            LastTrigger = name;
            if (!Running) return;
            if (!triggers.Contains(name)) triggers.Add(name);
            if (!triggered.Contains(this)) triggered.Add(this);
        }

        public void ResetTrigger(string name) { triggers.Remove(name); }

        public void SetBool(string name, bool value) { bools[name] = value; }

        public bool GetBool(string name)
        {
            bool value;
            return bools.TryGetValue(name, out value) && value;
        }

        public void Play(string name)
        {
            Clip clip = FindClip(name);
            if (clip != null) Enter(clip);
        }

        void OnEnable()
        {
            Clip clip = FindClip("");
            if (clip != null) Enter(clip);
        }

        // Unity resets an animator when it is disabled or its object deactivated (and ignores triggers meanwhile).
        void OnDisable()
        {
            triggers.Clear();
            playing.RemoveAll(p => p.animator == this);
        }

        Clip FindClip(string name) { return clips.Find(c => c.name == name); }

        void Enter(Clip clip)
        {
            playing.RemoveAll(p => p.animator == this);
            playing.Add(new Playback { animator = this, clip = clip });
        }

        bool Running { get { return this != null && enabled && gameObject.activeInHierarchy; } }

        // Raised by the host each frame after Update, where Unity evaluates its animators.
        static void Tick()
        {
            foreach (Animator a in triggered.ToArray())
            {
                if (a == null) triggered.Remove(a);
                if (!a.Running) continue;
                string name = a.triggers.Find(t => a.FindClip(t) != null);
                if (name == null)
                {
                    triggered.Remove(a);
                    continue;
                }
                a.triggers.Remove(name);
                a.Enter(a.FindClip(name));
            }
            foreach (Playback p in playing.ToArray())
            {
                if (!p.animator.Running)
                {
                    playing.Remove(p);
                    continue;
                }
                float dt = p.animator.updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
                p.time += dt * p.animator.speed;
                if (p.time < p.clip.length) continue;
                playing.Remove(p);
                foreach (string method in p.clip.endEvents) Host.SendMessage(p.animator.gameObject, method);
            }
        }

        internal static void Reset()
        {
            playing.Clear();
            triggered.Clear();
        }
    }
}
