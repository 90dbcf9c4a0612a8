/*
 * In Awake, sets this object's y to half a unit below the top screen edge when direction is 1, or
 * half a unit above the bottom edge otherwise. Its x and z are kept.
 */
using UnityEngine;

public class StickToBorder : MonoBehaviour 
{
	public int direction = 1;

	void Awake() 
	{
		Vector3 targetPosition;
		float offset = -0.5f;
		if (direction == 1) {
			targetPosition = Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width, Screen.height, 0)); 
		} else {
			targetPosition = Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width, 0, 0)); 
			offset = 0.5f;
		}
		transform.position = new Vector3 (transform.position.x, targetPosition.y + offset, transform.position.z);
	}
}
