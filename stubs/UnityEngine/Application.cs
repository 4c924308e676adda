// Stand-in for the Unity engine: Application (paths set by the host, legacy level loading) and WWW (local files only).
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string dataPath { get; set; } = Directory.GetCurrentDirectory();
        public static string persistentDataPath { get; set; } = Directory.GetCurrentDirectory();
        // The stand-in plays the role of the editor's play mode (UNITY_EDITOR is defined for the game's build).
        public static bool isEditor { get { return true; } }
        public static int loadedLevel { get; internal set; }

        // The level is built after the current frame (Host.Step).
        public static void LoadLevel(int index) { Host.pendingLevel = index; }
    }

    public sealed class WWW : System.IDisposable
    {
        public WWW(string url)
        {
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            bytes = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
        }
        public bool isDone { get { return true; } }
        public byte[] bytes { get; private set; }
        public void Dispose() { }
    }
}
