// Stand-in for the Unity engine: ParticleSystem. No particle is drawn; the system holds its
// settings and whether it was started.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        /// <summary>Seconds one cycle of the system lasts (Unity's default is 5).</summary>
        public float duration = 5f;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }
    }
}
