using UnityEngine;

public class all_DestroyFinishedParticles : MonoBehaviour
{
    public ObjectType ParticleInPool = ObjectType.None;

    void OnEnable()
    {
        if (ParticleInPool == ObjectType.None)
            Destroy(this.gameObject, this.GetComponent<ParticleSystem>().duration);
        else
            Invoke("ReturnToPool", this.GetComponent<ParticleSystem>().duration);
    }

    void ReturnToPool()
    {
        ObjPoolManager.Manager.ReturnObject(this.gameObject, ParticleInPool, false);
    }
}
