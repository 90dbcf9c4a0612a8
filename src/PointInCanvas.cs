/*
 * Places a UI element on the canvas over a world point, then shrinks it and removes it.
 * SetInitialPosition converts the point to viewport coordinates and scales its offset from the
 * screen centre by the canvas size. After a 0.4 s wait, Update shrinks the element and starts
 * DestroyAfter, which destroys the whole object 0.3 s later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class PointInCanvas : MonoBehaviour {
	
	public GameObject TrackingPoint;
	private RectTransform ButtonRect;
	private RectTransform CanvasRect;
	private Vector3 worldPos;
	private Vector2 screenPos;
	private Vector2 canvasPos;
	GameObject goldImage;
	Vector3 goldImagePosition;
	private float waitingTime = 0.4f;
	void Awake(){
		ButtonRect = GetComponent<RectTransform>();
		CanvasRect = Setup.canvas.GetComponent<RectTransform>(); 
		goldImage = GameObject.FindGameObjectWithTag("InternalGoldImage");
		goldImagePosition = goldImage.GetComponent<RectTransform> ().position + new Vector3 (0.8f,0f,0f);

	}
	public void SetInitialPosition(Vector3 positionItem){
		float halfCanvasWidth = Screen.width * 0.5f;
		float halfCanvasHeight = Screen.height * 0.5f;
		screenPos = RectTransformUtility.WorldToScreenPoint (Camera.main, positionItem);
		Vector2 viewportPoint = Camera.main.WorldToViewportPoint (positionItem);
		// The result is an offset from the canvas centre: viewport (0.75, 0.5) on an 800×600
		// canvas gives (200, 0), which lands right only when the element is anchored at the
		// centre.
		ButtonRect.anchoredPosition = new Vector2((viewportPoint.x - 0.5f) *  CanvasRect.sizeDelta.x, (viewportPoint.y - 0.5f) * CanvasRect.sizeDelta.y);
	}

	// Update is called once per frame
	void Update () {
		if (waitingTime > 0) {
			waitingTime -= Time.deltaTime;
		} else {
			if (goldImage != null){
				float newSpeed = 400 * Time.deltaTime;
				float newSize = 4 * Time.deltaTime;
				// At 4 per second, scale 1 reaches 0.1 in about 0.225 s, before the 0.3 s removal.
				if (ButtonRect.localScale.x > 0.1f) {
					ButtonRect.localScale = new Vector3 (ButtonRect.localScale.x - newSize, ButtonRect.localScale.y - newSize,1);
				}
				if (ButtonRect.position.x-100 >= goldImage.GetComponent<RectTransform> ().position.x) {
				}
				StartCoroutine (DestroyAfter ());
			}
		}


	}
	IEnumerator DestroyAfter(){
		yield return new WaitForSeconds (0.3f);
		Destroy (gameObject);
	}
}
