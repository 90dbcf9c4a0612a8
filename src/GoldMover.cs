/*
 * Flies a coin toward the on-screen gold counter. Awake finds the counter by tag and fixes the
 * target at its position plus 0.8 on X. After a 0.4 s delay, Update moves the coin 200 units per
 * second toward that point and shrinks it. On the first moving frame it starts DestroyAfter, which
 * broadcasts the plus-one animation and changes the candy's render layers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class GoldMover : MonoBehaviour
{

	public GameObject TrackingPoint;
	private RectTransform CanvasRect;
	private Vector3 worldPos;
	private Vector2 screenPos;
	private Vector2 canvasPos;
	GameObject goldImage;
	Vector3 goldImagePosition;
	private float waitingTime = 0.4f;
	public CandyObject candyObject;
	bool issuedDestroy;
	void Awake ()
	{
		CanvasRect = Setup.canvas.GetComponent<RectTransform> ();
		goldImage = GameObject.FindGameObjectWithTag ("InternalGoldImage");
		// The target is captured once, so it does not follow the counter if the counter moves
		// later.
		goldImagePosition = goldImage.GetComponent<RectTransform> ().position + new Vector3 (0.8f, 0f, 0f);

	}
	public void SetInitialPosition (Vector3 positionItem)
	{
		float halfCanvasWidth = Screen.width * 0.5f;
		float halfCanvasHeight = Screen.height * 0.5f;
		screenPos = RectTransformUtility.WorldToScreenPoint (Camera.main, positionItem);
		Vector2 viewportPoint = Camera.main.WorldToViewportPoint (positionItem);
	}

	// Update is called once per frame
	void Update ()
	{
		if (waitingTime > 0) {
			waitingTime -= Time.deltaTime;
		} else {
			if (goldImage != null ) {
				float newSpeed = 200 * Time.deltaTime;
				transform.position = Vector3.MoveTowards (transform.position, goldImagePosition, newSpeed);

				float newSize = 0.5f * Time.deltaTime;
				// Shrinking stops once X scale is at or below 0.5; at 0.5 per second a coin of
				// scale 1 gets there in about one second, about 0.0083 per frame at 60 fps.
				if (transform.localScale.x > 0.5f) {
					transform.localScale = new Vector3 (transform.localScale.x - newSize, transform.localScale.y - newSize, 1);
				}
				// The flag makes DestroyAfter start only once, not on every frame after the delay.
				if (!issuedDestroy) {
					issuedDestroy = true;
					StartCoroutine (DestroyAfter ());	
				}
			}
		}


	}
	IEnumerator DestroyAfter ()
	{
		GlobalEventManager.Broadcast (GlobalEvent.PLAY_PLUS_ONE_ANIMATION);
		candyObject.ChangeRenderLayers ();
		// The coin keeps flying for 2 seconds before the candy is force-removed and this mover
		// removed from the candy's half, which the pooled candy keeps.
		yield return new WaitForSeconds (2f);
		candyObject.ForceRemove ();
		Destroy (this);
	}
}
