/*
 * Turns drags with mouse button 0 into a short trail of world-space points and passes it to a
 * ResolverRadialChaikin, which fills the simplified list. The trail holds at most 10 points and
 * loses its oldest point about every 0.01 s. It is cleared when the player dies or a bomb is hit.
 * No input is read while PlayerManager.CAN_PLAY is false.
 */
using UnityEngine;
using System.Collections.Generic;

public class input : MonoBehaviour 
{
	
	bool mouseDown = false;
	Vector2 lastPoint = new Vector2 ();
	List<Vector2> inputPoints = new List<Vector2> ();
	List<Vector2> simplified = new List<Vector2> ();

	public int initialDistance = 10;
	public float minDistance = 20f;
	float timeToDecay = 0.01f;

	ResolverRadialChaikin simplifier = new ResolverRadialChaikin ();

	void Awake() 
	{
		GlobalEventManager.AddListener (GlobalEvent.PLAYER_DIED, ClearInputValues);
		GlobalEventManager.AddListener<BombScript> (GlobalEvent.BOMB_HIT, BombVanished);
	}

	void OnDestroy()
	{
		GlobalEventManager.RemoveListener (GlobalEvent.PLAYER_DIED, ClearInputValues);
		GlobalEventManager.RemoveListener<BombScript> (GlobalEvent.BOMB_HIT, BombVanished);
	}

	void Update()
	{
		if (!PlayerManager.CAN_PLAY) {
			return;
		}

		if (Input.GetMouseButtonDown (0) && !mouseDown) {
			mouseDown = true;
			inputPoints.Clear ();

			Vector3 point = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			point.z = 0;

			lastPoint = new Vector2 (point.x, point.y);
			inputPoints.Add (lastPoint);

			// resolve runs after every change made here, so simplified follows inputPoints.
			resolve ();
		}
		if (mouseDown) {

			Vector3 point = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			point.z = 0;

			Vector2 newPoint = new Vector2 (point.x, point.y);
			float dsX = newPoint.x - lastPoint.x;
			float dsY = newPoint.y - lastPoint.y;

			float ds = Mathf.Sqrt (dsX * dsX + dsY * dsY);

			// A point is stored only after the pointer moves minDistance units. While the trail
			// has at most one point, a move of initialDistance is enough, so the first segment can
			// start sooner.
			if (ds >= minDistance || (inputPoints.Count <= 1 && ds >= initialDistance)) {

				inputPoints.Add (newPoint);

				// Dropping the oldest point keeps the trail to the pointer's 10 most recent stored
				// positions.
				if (inputPoints.Count > 10) {
					inputPoints.RemoveAt (0);
				}

				lastPoint = newPoint;

				resolve ();
			}
		}
		if (Input.GetMouseButtonUp (0)) {
			mouseDown = false;
		}
		
		// Decay runs even while the button is held, so a pointer that stops moving loses its
		// trail, at most one point per frame.
		if (timeToDecay <= 0) 
		{
			timeToDecay = 0.01f;
			if (inputPoints.Count > 0)
			{
				inputPoints.RemoveAt (0);
				resolve ();
			}
		} 
		else
		{
			timeToDecay -= Time.deltaTime;
		}

	}

	public void ClearInputValues()
	{
		inputPoints.Clear ();
		resolve ();
	}

	void BombVanished(BombScript script)
	{
		ClearInputValues ();
	}

	public void resolve(){
		
		simplifier.resolve (inputPoints, simplified);
		
	}

}
