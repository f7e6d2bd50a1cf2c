// Stand-in for the Unity engine: AudioSource. Nothing is heard: a source holds its clip and
// settings, and counts as playing from Play until Stop, or until the clip's length has passed
// when it does not loop.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private float volumeValue = 1f;
        private bool playing;
        private float playedAt;

        public AudioClip clip;
        public bool loop;

        /// <summary>Kept between 0 and 1, as in Unity.</summary>
        public float volume
        {
            get { return volumeValue; }
            set { volumeValue = Mathf.Clamp01(value); }
        }

        public bool isPlaying
        {
            get { return playing && clip != null && (loop || Time.time <= playedAt + clip.length); }
        }

        public void Play()
        {
            playing = true;
            playedAt = Time.time;
        }

        public void Stop()
        {
            playing = false;
        }
    }
}
