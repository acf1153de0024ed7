/*
 * Destroys its game object TimeTilDeath seconds after Start, so that value must be set before
 * Start runs, as DropWithCollider does.
 */
using UnityEngine;
using System.Collections;

public class KillMe: MonoBehaviour {
    public float TimeTilDeath;

    void Start() {
        StartCoroutine(DestroyThis(TimeTilDeath));
    }
    IEnumerator DestroyThis(float waitTime){
        yield return new WaitForSeconds(waitTime);
        Destroy(this.gameObject);
   }
}
