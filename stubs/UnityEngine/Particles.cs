// Stand-in for the Unity engine: ParticleSystem. No particle is drawn; the system holds its
// settings.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        /// <summary>Seconds one cycle of the system lasts (Unity's default is 5).</summary>
        public float duration = 5f;

        public void Play()
        {
        }
    }
}
