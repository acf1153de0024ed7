/*
 * Destroys its own GameObject once TimeToLiveInSeconds have passed after Start, using a coroutine
 * that waits and then destroys.
 */
using UnityEngine;
using System.Collections;


public class C_GenericSelfDestroyer : MonoBehaviour
{
    public float TimeToLiveInSeconds = 5;

    void Start()
    {
        StartCoroutine(DestroyAfterTime(TimeToLiveInSeconds));
    }

    IEnumerator DestroyAfterTime(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        Destroy(gameObject);
    }
}
