/*
 * Removes the GameObject it sits on timeTillDestroy seconds after Start, using a coroutine that
 * waits for that time and then calls Destroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class match_DestroyObjInTime : MonoBehaviour {

    public float timeTillDestroy;
                                 // Use this for initialization
    void Start() {
        StartCoroutine(DestroyRoutine());
    }

    IEnumerator DestroyRoutine() {
        yield return new WaitForSeconds(timeTillDestroy);
        Destroy(gameObject);
    }

}
