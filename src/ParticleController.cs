using System.Collections;
using UnityEngine;

/// <summary>
/// A pooled effect: it plays its particles, then gives itself back to its pool.
/// </summary>
public class ParticleController : MonoBehaviour
{
    public float duration = 2;

    public void Reset(SmartPool pool)
    {
        foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>())
        {
            particles.Play();
        }
        StartCoroutine(Return(pool));
    }

    private IEnumerator Return(SmartPool pool)
    {
        yield return new WaitForSeconds(duration);
        pool.DespawnItem(gameObject);
    }
}
