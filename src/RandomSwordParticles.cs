/*
 * Spawns a burst of 30 copies of a sprite prefab at a point as spinning, drifting physics bodies.
 * It fades them out together over about a second, then destroys them and passes this object's
 * parent to Recycle.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class RandomSwordParticles : MonoBehaviour 
{
	public GameObject toCreateFrom;
	bool Created = false; //variable to track state
	List<GameObject> CreatedItems = new List<GameObject>();
	List<SpriteRenderer> spriteRenderers = new List<SpriteRenderer> ();
	float currentAlpha = 1f;

	public void GenerateItems(Vector3 position) {
		Created = true;//set the state true

		// Each copy gets a near-massless, gravity-free Rigidbody2D, so only the random velocity of
		// up to 10 units and the fixed torque move it, with drag 1 slowing it.
		for (int i = 0; i < 30; i ++) {
			GameObject created = Instantiate(toCreateFrom) as GameObject;
			CreatedItems.Add (created); 
			created.AddComponent<BoxCollider2D> ();
			Rigidbody2D rBody = created.AddComponent<Rigidbody2D> () as Rigidbody2D;

			created.transform.position = Vector3.zero;

			rBody.mass = 0.0001f;
			rBody.gravityScale = 0;

			// The renderer list lets LateUpdate fade each copy without a component lookup per
			// frame.
			spriteRenderers.Add (created.GetComponent<SpriteRenderer>());

			float scale = UnityEngine.Random.Range (0.2f, 1.2f); 
			created.transform.localScale = new Vector3 (scale, scale, 1.0f);
			created.transform.position = position; 
			created.transform.parent = this.transform;

			created.GetComponent<SpriteRenderer> ().sortingLayerName = "foreground";
			created.GetComponent<SpriteRenderer> ().sortingOrder = 10;

			rBody.AddTorque (40);
			rBody.drag = 1; 
			Vector2 initialVelocity = UnityEngine.Random.insideUnitCircle * 10;
			rBody.velocity = new Vector3 (initialVelocity.x, initialVelocity.y, 0f);
		}
	}

	void LateUpdate()
	{
		if (Created) 
		{
			SpriteRenderer sr = null;

			currentAlpha -= Time.deltaTime;

			// When alpha reaches zero, the copies are destroyed and the flag and alpha are reset,
			// so GenerateItems can run again on the recycled object.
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

			for (int i = 0; i < spriteRenderers.Count; i ++) {
				sr = spriteRenderers [i];
				sr.color = new Color (sr.color.r, sr.color.g, sr.color.b, currentAlpha);
			}
		}
	}
}
