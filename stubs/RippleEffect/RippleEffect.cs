// Stand-in for the ripple (shockwave) camera effect: nothing is drawn; the component keeps the
// wave's settings and its droplet's progress, and reports to ShockwaveController when the wave is done.
using UnityEngine;

public class RippleEffect : MonoBehaviour
{
    /// <summary>One wave: advanced by Update, done once its duration has passed.</summary>
    public class Droplet
    {
        public Vector3 Position { get; private set; }
        public float Duration { get; private set; }
        public float Time { get; private set; }

        public bool Done
        {
            get { return Time >= Duration; }
        }

        /// <summary>0 at the start of the wave, 1 when it is done.</summary>
        public float Progress
        {
            get { return Duration > 0f ? Mathf.Clamp01(Time / Duration) : 1f; }
        }

        public void Update()
        {
            Time += UnityEngine.Time.deltaTime;
        }

        internal void Reset(Vector3 position, float duration)
        {
            Position = position;
            Duration = duration;
            Time = 0f;
        }
    }

    public Droplet droplet = new Droplet();

    private int id;

    public float Refraction { get; private set; }
    public float Reflection { get; private set; }
    public float WaveSpeed { get; private set; }
    public Color WaveColor { get; private set; }
    public WaveSize Size { get; private set; }

    public void SetID(int newID)
    {
        id = newID;
    }

    public int GetID()
    {
        return id;
    }

    public void Setup(Vector3 position, float refraction, float reflection, float waveSpeed, Color waveColor, float duration, WaveSize waveSize)
    {
        Refraction = refraction;
        Reflection = reflection;
        WaveSpeed = waveSpeed;
        WaveColor = waveColor;
        Size = waveSize;
        droplet.Reset(position, duration);
    }

    private void Update()
    {
        // The camera disables itself through the controller once its wave is over.
        if (droplet.Done && ShockwaveController.manager != null)
        {
            ShockwaveController.manager.ShockwaveDone(id);
        }
    }
}
