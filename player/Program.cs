// The start: a console host that does the engine's part for the game's scripts: settings, prefabs, the two scenes,
// the frames, and the player's taps, drags and keys read as commands from standard input, one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace GamePlayer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // An empty variable counts as unset, and the data then goes under .gekkorace in the
            // user's home folder.
            string data = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
            if (string.IsNullOrEmpty(data))
                data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".gekkorace");
            Game.Setup(Game.FindDataPath(), data);
            Game.Start();
            string line;
            // Commands are read until standard input ends or a command returns false. Host.Quit
            // runs either way, and Main returns 0 in both cases.
            while ((line = Console.In.ReadLine()) != null)
                if (!Commands.Execute(line, Console.Out)) break;
            Host.Quit();
            return 0;
        }
    }

    public static class Game
    {
        // Application.dataPath is the game's src/ folder (it holds Resources/ and the template DB): looked for above
        // the program's folder, then above the working directory.
        public static string FindDataPath()
        {
            // Each start folder is climbed up to its root. In each folder a
            // src/Assembly-CSharp.csproj beneath it is checked first, then the project file in the
            // folder itself. For a program in /g/bin/Debug with /g/src/Assembly-CSharp.csproj
            // present, the search returns /g/src.
            foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    if (File.Exists(Path.Combine(d.FullName, "src", "Assembly-CSharp.csproj"))) return Path.Combine(d.FullName, "src");
                    if (File.Exists(Path.Combine(d.FullName, "Assembly-CSharp.csproj"))) return d.FullName;
                }
            // The fallback is returned whether or not that folder exists.
            return Path.Combine(Directory.GetCurrentDirectory(), "src");
        }

        public static void Setup(string dataPath, string persistentPath)
        {
            // Both paths are set, and the persistent folder created, before Prefabs.Register
            // builds anything.
            Application.dataPath = dataPath;
            Application.persistentDataPath = persistentPath;
            Directory.CreateDirectory(persistentPath);
            Host.SceneBuilder = Scenes.Build;
            // Held is static, so clearing it drops any touch left over, and the next drag searches
            // for its area afresh.
            DragArea.Held = null;
            Prefabs.Register();
        }

        // Loads scene 0 and runs its first frame.
        public static void Start()
        {
            Host.LoadFirstScene(0);
            Host.Step();
        }
    }

    public static class Commands
    {
        /// <summary>
        /// Numbers in commands are parsed, and numbers in output written, with a '.' decimal point
        /// whatever the machine's locale.
        /// </summary>
        static readonly CultureInfo inv = CultureInfo.InvariantCulture;

        // Runs one command line; false when it was quit. Every command that changes something runs frames after.
        public static bool Execute(string line, TextWriter o)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped without being echoed and keep the
            // loop going.
            if (line.Length == 0 || line.StartsWith("#")) return true;
            o.WriteLine("> " + line);
            // The trimmed line is not empty, so w[0] always exists. rest keeps the inner spaces,
            // so a tap name such as "Back to map" arrives whole.
            string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            string rest = line.Substring(w[0].Length).Trim();
            float a, b;
            switch (w[0])
            {
                case "quit":
                    return false;
                case "screen":
                    Screen(o);
                    return true;
                case "wait":
                    // A bad argument breaks out of the switch into the usage message, so "wait
                    // abc" is reported just like an unknown word.
                    if (w.Length != 2 || !Num(w[1], out a)) break;
                    Host.Run(a);
                    return true;
                case "tap":
                    if (rest.Length == 0) break;
                    Tap(rest, o);
                    return true;
                case "key":
                    if (w.Length != 3 || !Num(w[2], out a)) break;
                    // The key is held for the given seconds of frames, then released, and one more
                    // frame shows the release.
                    try { Input.SetKey(w[1], true); }
                    catch (ArgumentException) { o.WriteLine("unknown key: " + w[1]); return true; }
                    Host.Run(a);
                    Input.SetKey(w[1], false);
                    Host.Step();
                    return true;
                case "drag":
                    if (w.Length != 3 || !Num(w[1], out a) || !Num(w[2], out b)) break;
                    Drag(new Vector2(a, b), o);
                    return true;
                case "release":
                    Input.ReleaseTouch();
                    Host.Step();
                    return true;
            }
            o.WriteLine("unknown command: " + line + "  (commands: tap <name> [value], drag <x> <y>, release, key <name> <seconds>, wait <seconds>, screen, quit)");
            return true;
        }

        /// <summary>
        /// NumberStyles.Float accepts a sign, a decimal point and an exponent, but not thousands
        /// separators.
        /// </summary>
        static bool Num(string s, out float v) { return float.TryParse(s, NumberStyles.Float, inv, out v); }

        /// <summary>
        /// Strips the seven characters of "(Clone)" that instantiated copies carry, so
        /// "Start(Clone)" is matched and printed as "Start".
        /// </summary>
        static string Clean(string name) { return name.EndsWith("(Clone)") ? name.Substring(0, name.Length - 7) : name; }

        // The active objects of the live scene, parents first, in creation order.
        static List<GameObject> Active()
        {
            List<GameObject> r = new List<GameObject>();
            foreach (GameObject root in Host.Roots()) Collect(root, r);
            return r;
        }

        static void Collect(GameObject go, List<GameObject> r)
        {
            // An inactive object drops its whole subtree, even children that are active
            // themselves.
            if (!go.activeSelf) return;
            r.Add(go);
            for (int i = 0; i < go.transform.childCount; i++) Collect(go.transform.GetChild(i).gameObject, r);
        }

        static List<string> Texts(GameObject go)
        {
            List<string> r = new List<string>();
            // With the default arguments, GetComponentsInChildren skips inactive children, and
            // empty or disabled texts are left out.
            foreach (Text t in go.GetComponentsInChildren<Text>())
                if (t.enabled && t.text.Length > 0) r.Add(t.text);
            return r;
        }

        // tap <name>: the active button named so (or showing that text) is clicked, unless its picture is off (then
        // it takes no taps, as in Unity); a toggle is flipped;
        // tap <slider> <value>: the slider is set. The button drawn last wins.
        static void Tap(string name, TextWriter o)
        {
            List<GameObject> all = Active();
            Button byName = null, byText = null;
            foreach (GameObject go in all)
            {
                Button b = go.GetComponent<Button>();
                Image face = go.GetComponent<Image>();
                // A button is skipped if it is disabled, not interactable, or has a disabled Image
                // on the same object.
                if (b == null || !b.enabled || !b.interactable || (face != null && !face.enabled)) continue;
                // Later matches overwrite earlier ones in each of the two slots. A match by name
                // then beats a match by text wherever either was found.
                if (string.Equals(Clean(go.name), name, StringComparison.OrdinalIgnoreCase)) byName = b;
                else if (Texts(go).Exists(t => string.Equals(t, name, StringComparison.OrdinalIgnoreCase))) byText = b;
            }
            Button hit = byName ?? byText;
            if (hit != null)
            {
                Run(() => hit.onClick.Invoke());
                Host.Step();
                return;
            }
            // The value is taken after the last space. "Volume 0.5" gives cut 6, the value 0.5 and
            // the slider name "Volume". A space at index 0 cannot occur after the trim, and cut >
            // 0 also rules out the no-space case of -1.
            int cut = name.LastIndexOf(' ');
            float value = 0;
            bool hasValue = cut > 0 && Num(name.Substring(cut + 1), out value);
            foreach (GameObject go in all)
            {
                // Toggles are matched on the whole name, uncleaned. The first toggle or slider in
                // Active order that matches wins, with the toggle test run first on each object.
                if (go.GetComponent<Toggle>() != null && string.Equals(go.name, name, StringComparison.OrdinalIgnoreCase))
                {
                    Toggle t = go.GetComponent<Toggle>();
                    Run(() => t.isOn = !t.isOn);
                    Host.Step();
                    return;
                }
                if (hasValue && go.GetComponent<Slider>() != null && string.Equals(go.name, name.Substring(0, cut), StringComparison.OrdinalIgnoreCase))
                {
                    Slider sl = go.GetComponent<Slider>();
                    Run(() => sl.value = value);
                    Host.Step();
                    return;
                }
            }
            o.WriteLine("no active button, toggle or slider named \"" + name + "\"");
        }

        // An exception in a handler is logged and the game goes on, as Unity's event system does.
        static void Run(Action handler)
        {
            try { handler(); }
            catch (Exception e)
            {
                // Exceptions from handlers invoked by reflection arrive wrapped, so the inner
                // exception is the one recorded in Host.Errors and logged.
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Host.Errors.Add(e);
                Debug.LogException(e);
            }
        }

        // drag <x> <y>: a touch held at (x, y) from the centre of the drag area on screen (the joystick in the race,
        // the vehicle strip in the vehicle selection); a new drag touches the centre first. Held until release.
        static void Drag(Vector2 offset, TextWriter o)
        {
            // A held area is kept for the whole drag. Otherwise the last enabled DragArea in
            // Active order is used.
            DragArea area = DragArea.Held;
            if (area == null)
                foreach (GameObject go in Active())
                {
                    DragArea d = go.GetComponent<DragArea>();
                    if (d != null && d.enabled) area = d;
                }
            if (area == null)
            {
                o.WriteLine("nothing to drag here");
                return;
            }
            // The offset is measured from the centre each time rather than added up. After "drag
            // 50 0", a "drag 0 50" touches centre + (0, 50), not (50, 50).
            Vector2 centre = area.transform.position;
            if (DragArea.Held == null)
            {
                // The first drag gives one frame touching the centre and then one at the offset.
                // Later drags give only the offset frame.
                DragArea.Held = area;
                Input.SetTouch(centre);
                Host.Step();
            }
            Input.SetTouch(centre + offset);
            Host.Step();
        }

        // screen: what a player would see: the active panels, buttons, texts, toggles, sliders and pictures, and
        // the world map's camera or the race's vehicle, timer and skill count.
        public static void Screen(TextWriter o)
        {
            // The joystick side is read only in scene 1 while a GameManager exists, from the sign
            // of the container's anchored x.
            GameMenu menu = Application.loadedLevel == 1 && GameManager.manager != null ? GameManager.manager.gameMenu : null;
            o.WriteLine(string.Format(inv, "--- scene {0}, {1:0.00} s, screen {2}{3} ---", Application.loadedLevel, Time.unscaledTime, UnityEngine.Screen.orientation,
                menu != null ? (menu.joystickContainer.anchoredPosition.x < 0 ? ", joystick left" : ", joystick right") : ""));
            foreach (GameObject root in Host.Roots()) Print(root, 0, o);
            List<string> sounds = new List<string>();
            foreach (GameObject go in Active())
                foreach (AudioSource a in go.GetComponents<AudioSource>())
                    if (a.enabled && a.isPlaying) sounds.Add(Clean(go.name));
            if (sounds.Count > 0) o.WriteLine("sounds: " + string.Join(", ", sounds));
            GameManager gm = GameManager.manager;
            if (gm == null) return;
            if (Application.loadedLevel == 0 && Camera.main != null)
            {
                int area = gm.GetCurrentAreaID();
                Vector3 p = Camera.main.transform.position;
                // An area number outside 0 to 3, for example -1, prints "none (full view)".
                o.WriteLine(string.Format(inv, "map: area {0}, camera ({1:0.00}, {2:0.00}) fov {3:0.0}",
                    area >= 0 && area < Prefabs.AreaIDs.Length ? Prefabs.AreaIDs[area] : "none (full view)", p.x, p.y, Camera.main.fieldOfView));
            }
            Vehicle v = gm.vehicleInstance;
            if (Application.loadedLevel == 1 && v != null)
            {
                Vector3 p = v.transform.position;
                Rigidbody2D body = v.GetComponent<Rigidbody2D>();
                SpecialSkill skill = v.GetComponent<SpecialSkill>();
                Vector3 c = Camera.main != null ? Camera.main.transform.position : Vector3.zero;
                // Scale is shown only when the x scale is not 1. For the skill, a full cooldown is
                // reported before a running one. Time shows as stopped only when the time scale is
                // exactly 0.
                o.WriteLine(string.Format(inv, "race: {0} at ({1:0.00}, {2:0.00}) heading {3:0} speed {4}{5} | timer {6} | skill uses {7} | countdown {8}{9} | camera ({10:0.00}, {11:0.00}, {12:0.00})",
                    v.vehicleName, p.x, p.y, v.transform.eulerAngles.z, (body != null ? body.velocity.magnitude : 0f).ToString("0.00", inv)
                    + (v.transform.localScale.x != 1f ? string.Format(inv, " scale {0:0.00}", v.transform.localScale.x) : ""),
                    v.gameObject.activeInHierarchy ? "" : " (hidden)", gm.hudManager != null ? gm.hudManager.timer.text : "",
                    skill != null ? skill.skillUsesLeft + (skill.showFullCooldown ? " (cooldown full)" : skill.cooldownRunning ? string.Format(inv, " (cooldown {0:0.0} s)", skill.skillCoolDownTimer) : "") : "0", gm.countDown != null && gm.countDown.gameObject.activeInHierarchy ? "running" : "off",
                    Time.timeScale == 0f ? " | time stopped" : "", c.x, c.y, c.z));
                DeathShell shell = v.GetComponentInChildren<DeathShell>();
                if (shell != null) o.WriteLine("death scenario: " + Clean(shell.name));
                // The map's secret walls and triggered objects as seen: a wall's last animation, an object's size.
                foreach (GameObject go in Active())
                {
                    Vector3 q = go.transform.position;
                    Animator an = go.GetComponent<Animator>();
                    // A wall with no Animator, or a disabled one, prints "still". Otherwise it
                    // prints the last trigger, or "shown" when that is null.
                    if (go.GetComponent<SecretWall>() != null)
                        o.WriteLine(string.Format(inv, "secret wall ({0:0}, {1:0}): {2}", q.x, q.y, an == null || !an.enabled ? "still" : an.LastTrigger ?? "shown"));
                    if (go.GetComponent<TriggeredObject>() != null)
                        o.WriteLine(string.Format(inv, "triggered object ({0:0}, {1:0}) scale {2:0.00}", q.x, q.y, go.transform.localScale.x));
                }
            }
        }

        // A dashed path on the world map, named after its level: the marker its last dash reaches.
        static string DashedLine(GameObject go)
        {
            // An empty mesh returns null, so Print writes nothing for it.
            Mesh mesh = go.GetComponent<MeshFilter>().mesh;
            if (mesh == null || mesh.vertices.Length == 0) return null;
            Vector3[] v = mesh.vertices;
            // The local midpoint of the last two vertices is moved by the object's position. Only
            // a Level marker closer than 0.5 is named; otherwise the target is "?".
            Vector3 end = go.transform.position + (v[v.Length - 2] + v[v.Length - 1]) / 2f;
            string to = "?";
            float best = 0.5f;
            foreach (GameObject m in Active())
                if (m.GetComponent<Level>() != null && Vector2.Distance(m.transform.position, end) < best)
                {
                    best = Vector2.Distance(m.transform.position, end);
                    to = m.name;
                }
            return go.name + " -> " + to;
        }

        static void Print(GameObject go, int depth, TextWriter o)
        {
            if (!go.activeSelf) return;
            string line = null;
            bool leaf = false;
            Button button = go.GetComponent<Button>();
            Image image = go.GetComponent<Image>();
            Text text = go.GetComponent<Text>();
            // A button whose own Image is disabled prints nothing and hides its children, which
            // matches Tap refusing it.
            if (button != null && image != null && !image.enabled) leaf = true;
            else if (button != null)
            {
                StringBuilder sb = new StringBuilder("[" + Clean(go.name) + "]");
                // Texts equal to the button's name are left out, and so are the plain "button" and
                // "panel" sprites. A tappable Start button with the sprite "start" prints [Start]
                // (start).
                foreach (string t in Texts(go)) if (t != Clean(go.name)) sb.Append(" \"" + t + "\"");
                List<string> pics = new List<string>();
                foreach (Image i in go.GetComponentsInChildren<Image>())
                    if (i.enabled && i.sprite != null && i.sprite.name != "button" && i.sprite.name != "panel") pics.Add(i.sprite.name);
                if (pics.Count > 0) sb.Append(" (" + string.Join(", ", pics) + ")");
                if (!button.enabled || !button.interactable) sb.Append(" off");
                line = sb.ToString();
                leaf = true;
            }
            else if (go.GetComponent<Toggle>() != null) { line = go.name + ": " + (go.GetComponent<Toggle>().isOn ? "on" : "off"); leaf = true; }
            else if (go.GetComponent<Slider>() != null) { line = go.name + ": " + go.GetComponent<Slider>().value.ToString(inv); leaf = true; }
            else if (text != null)
            {
                Color k = text.color;
                if (text.enabled && text.text.Length > 0) line = Clean(go.name) + ": \"" + text.text + "\"" + (k.Equals(Color.white) ? ""
                    : string.Format(inv, " (colour {0:0.##} {1:0.##} {2:0.##} {3:0.##})", k.r, k.g, k.b, k.a));
            }
            else if (go.GetComponent<DashedMeshLine>() != null) line = DashedLine(go);
            else if (image != null && go.transform.childCount > 0) line = "<" + Clean(go.name) + ">";
            else if (image != null && image.enabled && image.sprite != null)
            {
                Color k = image.color;
                // An opaque white image prints only its sprite name. Any other colour adds its
                // four channels with up to two decimals.
                line = Clean(go.name) + " (" + image.sprite.name + (k.r == 1f && k.g == 1f && k.b == 1f && k.a == 1f ? ")"
                    : string.Format(inv, ", colour {0:0.##} {1:0.##} {2:0.##} {3:0.##})", k.r, k.g, k.b, k.a));
            }
            if (line != null) o.WriteLine(new string(' ', 2 * depth) + line);
            if (leaf) return;
            // Only an image holding children, printed as <name>, indents its children. Any object
            // that prints nothing passes its children on at its own depth.
            for (int i = 0; i < go.transform.childCount; i++) Print(go.transform.GetChild(i).gameObject, line != null && line.StartsWith("<") ? depth + 1 : depth, o);
        }
    }
}
