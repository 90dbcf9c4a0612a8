using UnityEngine;

/// <summary>
/// Moves this object to the cursor's world position while the primary button is held.
/// </summary>
public class ObjectInputTracker : MonoBehaviour {

	private bool mouseDown;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown (0) && !mouseDown) {
			mouseDown = true;
		}
		
		if (Input.GetMouseButtonUp (0) && mouseDown) {
			mouseDown = false;
		}

		if (mouseDown) {
			Vector3 tempPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// ScreenToWorldPoint takes the camera's z, so z is reset to keep the object on the
			// gameplay plane.
			tempPos.z = 0f;
			this.transform.position = tempPos;
		}
	}
}
