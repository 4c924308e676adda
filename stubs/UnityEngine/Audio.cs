// Stand-in for the Unity engine: AudioSource, which keeps its play state and values and plays nothing.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        public bool loop;
        public float volume = 1f;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }
    }
}
