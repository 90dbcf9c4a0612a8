/*
 * On start, spawns ten copies of prefabToCreateFrom at x 0 and height Setup.WorldScreenHeight / 2
 * + 1. Each copy that has a Rigidbody2D gets a random impulse, spin, drag and angular drag.
 * COINS_SPREAD is broadcast 0.1 s later.
 */
using UnityEngine;
using System.Collections;

public class PhysicsGenerator : MonoBehaviour {

    public GameObject prefabToCreateFrom;
    float hSpeed = 10;
    float vSpeed = 3;

    void Start() {
        for (int c=0; c< 10; c++) {
            GameObject instantiatedItem = Instantiate(prefabToCreateFrom) as GameObject;
            float value = Setup.WorldScreenHeight / 2 + 1;
            instantiatedItem.transform.position = new Vector3(0, value, 0);

            if (instantiatedItem.GetComponent<Rigidbody2D>() != null) {

                hSpeed = Random.Range(-15, -30);
                vSpeed = Random.Range(-20, 20);

                // The impulse is (vSpeed, hSpeed): vSpeed pushes sideways, and hSpeed, drawn
                // between two negative bounds, pushes downward.
                instantiatedItem.GetComponent<Rigidbody2D>().AddForce(new Vector2(vSpeed, hSpeed), ForceMode2D.Impulse);
                instantiatedItem.GetComponent<Rigidbody2D>().AddTorque(Random.Range(-20, 20));

                instantiatedItem.GetComponent<Rigidbody2D>().drag = Random.Range(2f, 6f);
                instantiatedItem.GetComponent<Rigidbody2D>().angularDrag = Random.Range(0.3f, 1f);
            }

        }

        StartCoroutine(PlayAfterAwhile());
    }

    IEnumerator PlayAfterAwhile() {
        yield return new WaitForSeconds(.1f);
        GlobalEventManager.Broadcast(GlobalEvent.COINS_SPREAD);
    }
}
