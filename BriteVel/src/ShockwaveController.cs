/*
 * Pools instances of a camera prefab that carries a RippleEffect and hands them out to play
 * shockwaves. Start pre-creates objPoolNumber inactive instances. CreateShockwave takes an idle
 * one, growing the pool when none is left, sets it up and lists it as active, and Update ticks
 * every active droplet each frame. The effect reports back through ShockwaveDone with its ID,
 * which deactivates it and returns it to the idle list.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShockwaveController : MonoBehaviour
{

    /// <summary>
    /// Set in Awake by each instance, so the last one to wake is the one other scripts reach.
    /// </summary>
    public static ShockwaveController manager { get; private set; }

    public GameObject shockwaveCamPrefab;
    public int objPoolNumber = 1;

    List<KeyValuePair<GameObject, RippleEffect>> idleShockwaveCams = new List<KeyValuePair<GameObject, RippleEffect>>();
    List<KeyValuePair<GameObject, RippleEffect>> activeShockwaveCams = new List<KeyValuePair<GameObject, RippleEffect>>();


    void Awake()
    {
        manager = this;
    }
    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < objPoolNumber; i++)
        {
            GameObject shockwaveCamObj = Instantiate(shockwaveCamPrefab);
            RippleEffect shockwaveCamScript = shockwaveCamObj.GetComponent<RippleEffect>();
            // The ID is the pool size at creation, so IDs run 0, 1, 2 and so on, and they stay
            // distinct because instances never leave the pool.
            shockwaveCamScript.SetID(idleShockwaveCams.Count + activeShockwaveCams.Count);
            shockwaveCamObj.SetActive(false);

            idleShockwaveCams.Add(new KeyValuePair<GameObject, RippleEffect>(shockwaveCamObj, shockwaveCamScript));
        }
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < activeShockwaveCams.Count; i++ )
        {
            activeShockwaveCams[i].Value.droplet.Update();
        }
    }

    public void CreateShockwave(WaveSize waveSize, Vector3 position, float duration)
    {
        // Defaults: refraction and reflection 0.5, wave speed 1, white.
        CreateShockwave(waveSize, position, duration, 0.5f, 0.5f, 1.0f);
    }
    public void CreateShockwave(WaveSize waveSize, Vector3 position, float duration, float refraction, float reflection, float waveSpeed)
    {
        CreateShockwave(waveSize, position, duration, refraction, reflection, waveSpeed, Color.white);
    }
    public void CreateShockwave(WaveSize waveSize, Vector3 position, float duration, float refraction, float reflection, float waveSpeed, Color waveColor)
    {
        KeyValuePair<GameObject, RippleEffect> shockwaveCam = GetIdleCamera();

        shockwaveCam.Value.Setup(position, refraction, reflection, waveSpeed, waveColor, duration, waveSize);

        activeShockwaveCams.Add(shockwaveCam);
    }

    KeyValuePair<GameObject, RippleEffect> GetIdleCamera()
    {
        if (idleShockwaveCams.Count == 0)
        {
            // Grows the pool by one on demand. The new instance is activated right after, so
            // unlike in Start it is not deactivated here.
            GameObject shockwaveCamObj = Instantiate(shockwaveCamPrefab);
            RippleEffect shockwaveCamScript = shockwaveCamObj.GetComponent<RippleEffect>();
            shockwaveCamScript.SetID(idleShockwaveCams.Count + activeShockwaveCams.Count);

            idleShockwaveCams.Add(new KeyValuePair<GameObject, RippleEffect>(shockwaveCamObj, shockwaveCamScript));
        }
        KeyValuePair<GameObject, RippleEffect> idleCam = idleShockwaveCams[0];
        idleShockwaveCams.Remove(idleCam);
        idleCam.Key.SetActive(true);
        return idleCam;
    }

    //Public since the Shockwave Camera will need to disable itself
    public void ShockwaveDone(int ID)
    {
        // With distinct IDs, at most one entry matches.
        for (int i = 0; i < activeShockwaveCams.Count; i++)
        {
            if (activeShockwaveCams[i].Value.GetID() == ID)
            {
                idleShockwaveCams.Add(activeShockwaveCams[i]);
                activeShockwaveCams[i].Key.SetActive(false);
                activeShockwaveCams.RemoveAt(i);
            }
        }
    }
}
