// Stand-in for Unity's AudioClip and AudioSource (UnityEngine): clips are blank (placeholders), one
// second long; playing prints the clip and volume; a clip counts as playing for its length unless it
// loops.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get { return 1f; } }

        internal AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;
        bool FPlaying;
        double FStart;

        public bool isPlaying
        {
            get { return FPlaying && clip != null && (loop || World.Now - FStart < clip.length - 1e-6); }
        }

        internal override void OnEngineEnable()
        {
            if (playOnAwake && clip != null) Play();
        }

        internal override void OnEngineDisable() { FPlaying = false; }

        public void Play()
        {
            if (clip == null) return;
            FPlaying = true;
            FStart = World.Now;
            Print(clip, volume, loop);
        }

        public void Stop() { FPlaying = false; }

        public void Pause() { FPlaying = false; }

        void Print(AudioClip c, float v, bool looping)
        {
            Player.Out.WriteLine("Audio: " + c.name + (looping ? " (loop)" : "") + " volume " + v.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
