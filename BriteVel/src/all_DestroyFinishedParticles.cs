/*
 * Removes a particle object once its ParticleSystem's duration has passed after each enable: it is
 * destroyed outright when ParticleInPool is Invalid, and otherwise handed back to ObjPoolManager.
 */
using UnityEngine;

public class all_DestroyFinishedParticles : MonoBehaviour
{
    public ObjectType ParticleInPool = ObjectType.Invalid;

    void OnEnable()
    {
        if (ParticleInPool == ObjectType.Invalid)
            Destroy(this.gameObject, this.GetComponent<ParticleSystem>().duration);
        else
            Invoke("ReturnToPool", this.GetComponent<ParticleSystem>().duration);
    }

    void ReturnToPool()
    {
        ObjPoolManager.Manager.ReturnObject(this.gameObject, ParticleInPool, false);
    }
}
