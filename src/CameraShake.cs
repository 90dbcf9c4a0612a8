/*
 * Jitters the camera's local position whenever GlobalEvent.SHAKE_CAMERA is broadcast. ShakeCamera
 * sets shake to 30. A coroutine then takes 2 off it every 0.1 s while Update also drains it by
 * elapsed time, so the jitter ends in under 1.5 s. Once shake is no longer positive, Update holds
 * the camera at the position captured in OnEnable.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {

	public Transform camTransform;
	public float shake;

	public float shakeAmount = 0.7f;
	public float decreaseFactor = 1.0f;
	float startShakeAmount;

	Vector3 originalPos;

	void Awake() {

		startShakeAmount = shakeAmount;
		if(camTransform == null) {
			camTransform = GetComponent(typeof(Transform)) as Transform;
		}

        GlobalEventManager.AddListener(GlobalEvent.SHAKE_CAMERA, ShakeCamera);
	}

    void ShakeCamera() {
        shake = 30f;
        shakeAmount = startShakeAmount;
        StartCoroutine(stopAfterAWhile());
    }

    System.Collections.IEnumerator stopAfterAWhile(){
        while(shake> 0){
            shake -= 2f;
            // Each shake fades from its starting amount: at 0.7 it ends near -0.05.
            shakeAmount -= 0.05f;
            yield return new WaitForSeconds(0.1f);
        }
    }

	void OnEnable() {

		// This resting position is written back every frame that no shake is running, so the
		// camera cannot be moved by other code while this component is enabled.
		originalPos = camTransform.localPosition;
	}


    void OnDestroy() {
        GlobalEventManager.RemoveListener(GlobalEvent.SHAKE_CAMERA, ShakeCamera);
    }

	void Update() {

		if (shake > 0) {
			camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;

            // Replaces the random y with the resting y, so the jitter moves the camera only along
            // x and z.
            camTransform.localPosition = new Vector3(camTransform.localPosition.x, originalPos.y, camTransform.localPosition.z);


			shake -= Time.deltaTime * decreaseFactor;
		} else {
            shake = 0f;
            camTransform.localPosition = originalPos;
        }
	}
}
