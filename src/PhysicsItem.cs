using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A spilled coin that shrinks once it has come to rest and reports itself as collected when it is
/// nearly gone.
/// </summary>
public class PhysicsItem : MonoBehaviour {

    Transform cashed;
    Rigidbody2D physicsBody;

    bool gettingSmaller = false;
   

    void Start() {
        cashed = transform;
        physicsBody = transform.GetComponent<Rigidbody2D>();
    }

    void LateUpdate() {

        // Check coin for horizontal motion
        if(Mathf.Abs(physicsBody.velocity.x) < .1f) {
            // check For vertiacal motion
            if(Mathf.Abs(physicsBody.velocity.y) < .1f) {
                // stop angular motion
                physicsBody.angularVelocity = 0;

                // Gett smaller after random time
                if(!gettingSmaller) {
                    // gettingSmaller only becomes true after the random delay, so a coin at rest
                    // starts a new coroutine every frame until then; the second check in
                    // WaitForDestroy keeps them harmless.
                    StartCoroutine(WaitForDestroy());
                }
            }
        }

        if (gettingSmaller) {
            // Shrinks by 9 a second whatever the frame rate, so a scale of 1 is gone in about
            // 0.1 s.
            cashed.localScale = new Vector3(cashed.localScale.x - 9 * Time.deltaTime, cashed.localScale.y - 9 * Time.deltaTime, 1f);
        }


        // Scale must start at or above 0.1, or the coin is counted and destroyed on its first
        // frame.
        if(cashed.localScale.x < .1F) {
            GlobalEventManager.Broadcast(GlobalEvent.COIN_COLLECTED);
            Destroy(gameObject);
        }
    }

    IEnumerator WaitForDestroy() {
        yield return new WaitForSeconds(UnityEngine.Random.Range(.1F, 1F));
        
        if(!gettingSmaller) {
            gettingSmaller = true;
        }
    }
}
