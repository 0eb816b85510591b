/*
 * Plays pooled particle effects from the GamePSPool pool. Both PlayParticle overloads spawn an
 * effect by name, parent it if a parent is given, place it at pos with unit scale and start its
 * ParticleSystem. The second overload also turns the effect to face forwardDir. When recycleTime
 * is zero or more, the effect is returned to the pool after that many seconds. A negative
 * recycleTime leaves the return to the caller through Recycle, which moves the effect back under
 * this controller before despawning it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

public class SceneParticleController : MonoSingletonBase<SceneParticleController>
{
    private SpawnPool particlePool;
    /// <summary>
    /// Holds only the most recently spawned effect. Each call overwrites it, and the recycle
    /// coroutine gets its own reference.
    /// </summary>
    private Transform particleTrans;
    public override void Init()
    {
        particlePool = PoolManager.Pools["GamePSPool"];
    }

    public Transform PlayParticle(string name, Vector3 pos, float recycleTime, Transform parent = null)
    {
        particleTrans = particlePool.Spawn(name);
        if (particleTrans == null)
        {
            return null;
        }
        if (parent != null)
        {
            particleTrans.SetParent(parent);
        }
        particleTrans.position = pos;
        particleTrans.localScale = Vector3.one;
        particleTrans.GetComponent<ParticleSystem>().Play();
        if (recycleTime >= 0)
        {
            StartCoroutine(Recycle(particleTrans, recycleTime));
        }
        return particleTrans;
    }

    public Transform PlayParticle(string name, Vector3 pos, Vector3 forwardDir, float recycleTime, Transform parent = null)
    {
        particleTrans = particlePool.Spawn(name);
        if (particleTrans == null)
        {
            return null;
        }
        if (parent != null)
        {
            particleTrans.SetParent(parent);
        }
        particleTrans.position = pos;
        particleTrans.localScale = Vector3.one;
        particleTrans.forward = forwardDir;
        particleTrans.GetComponent<ParticleSystem>().Play();
        if (recycleTime >= 0)
        {
            StartCoroutine(Recycle(particleTrans, recycleTime));
        }
        return particleTrans;
    }

    private IEnumerator Recycle(Transform trans, float time)
    {
        yield return new WaitForSeconds(time);
        Recycle(trans);
    }

    /// <summary>
    /// 收回特效
    /// </summary>
    /// <param name="trans"></param>
    public void Recycle(Transform trans)
    {
        if (trans == null)
        {
            return;
        }
        // Reparenting first takes the effect out of whatever object it was following before it
        // goes back to the pool.
        trans.SetParent(this.transform);
        particlePool.Despawn(trans);
    }
}
