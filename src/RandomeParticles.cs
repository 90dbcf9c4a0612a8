/*
 * Spawns a burst of 30 copies of a sprite prefab at a point as physics bodies and fades them over
 * about a second. It then destroys them and passes this object's parent to Recycle.
 * mainCanvasCreation sets a higher sorting order for the copies.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class RandomeParticles : MonoBehaviour 
{
	public GameObject toCreateFrom; //GameObject prefab reference
	bool Created = false; //variable to track state
	public bool mainCanvasCreation;
	List<GameObject> CreatedItems = new List<GameObject>(); //list to store any created objects
	List<SpriteRenderer> spriteRenderers = new List<SpriteRenderer> ();
	float currentAlpha = 1f;
	/// <summary>
	/// Calling this again before the fade ends adds 30 more copies, which share the remaining fade
	/// time because currentAlpha is not reset.
	/// </summary>
	public void GenerateItems(Vector3 position) {
		Created = true;//set the state true
		for (int i = 0; i < 30; i ++) {
			GameObject created = Instantiate(toCreateFrom) as GameObject;
			CreatedItems.Add (created); 
			created.AddComponent<BoxCollider2D> ();
			Rigidbody2D rBody = created.AddComponent<Rigidbody2D> () as Rigidbody2D;

			created.transform.position = Vector3.zero;

			//Adding force to the particle 
			rBody.mass = 0.0001f;
			rBody.gravityScale = 0;

			spriteRenderers.Add (created.GetComponent<SpriteRenderer>());

			//randomly generating the start parameter
			//creating a random size for the particle
			float scale = UnityEngine.Random.Range (0.2f, 1.2f); 
			created.transform.localScale = new Vector3 (scale, scale, 1.0f);
			created.transform.position = position; 
			created.transform.parent = this.transform;

			created.GetComponent<SpriteRenderer> ().sortingLayerName = "foreground";
			// Order 101 draws the copies in front of sprites with order 10 in the foreground
			// layer.
			if (mainCanvasCreation) {
				created.GetComponent<SpriteRenderer> ().sortingOrder = 101;
			} else {
				created.GetComponent<SpriteRenderer> ().sortingOrder = 10;
			}
		
			//applying additional random velocity
			rBody.AddTorque (40);
			rBody.drag = 1; 
			rBody.velocity = new Vector3 (UnityEngine.Random.Range (-10, 10), UnityEngine.Random.Range (-4, 4), 0);
			// Integer ranges exclude the maximum, so half the copies keep the slow spread (x −10
			// to 9, y −4 to 3). The other half get a fast push of up to ±150 by ±40 with drag 1 to
			// 19.
			int type = UnityEngine.Random.Range (0, 2);
			if (type == 1) {
				rBody.drag = UnityEngine.Random.Range (1, 20);
				rBody.velocity = new Vector3 (UnityEngine.Random.Range (-150, 150), UnityEngine.Random.Range (-40, 40), 0);
			}
		}
	}

	void LateUpdate()
	{
		if (Created) 
		{
			SpriteRenderer sr = null;

			currentAlpha -= Time.deltaTime;

			// Once alpha reaches zero, everything is destroyed and reset, so the same component
			// can emit again after its parent is recycled.
			if (currentAlpha <= 0) {
				for (int i = 0; i < CreatedItems.Count; i ++) {
					Destroy (CreatedItems [i]);
				}
				CreatedItems.Clear ();
				spriteRenderers.Clear ();
				Created = false;
				currentAlpha = 1f;
				gameObject.transform.parent.Recycle ();
				return;
			}

			// Only alpha changes, so each copy keeps its prefab tint while fading.
			for (int i = 0; i < spriteRenderers.Count; i ++) {
				sr = spriteRenderers [i];
				sr.color = new Color (sr.color.r, sr.color.g, sr.color.b, currentAlpha);
			}
		}
	}
}
