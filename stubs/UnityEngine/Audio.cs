// Stand-in for the Unity engine: AudioSource, which keeps its play state and values and plays nothing. The host may
// give a source the length of its clip: a source that does not loop stops playing after it (0: plays until stopped).
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        public bool loop;
        public float volume = 1f;
        public float length;
        bool playing;
        float started;

        public bool isPlaying { get { return playing && (loop || length <= 0f || Time.unscaledTime - started < length); } }

        public void Play() { playing = true; started = Time.unscaledTime; }
        public void Pause() { playing = false; }
        public void Stop() { playing = false; }
    }
}
