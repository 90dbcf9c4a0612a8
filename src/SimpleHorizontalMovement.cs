/*
 * Moves this object along x at 0.7 units per second in the sign of direction, and wraps it when it
 * passes a fixed edge. Awake also derives border and map extents from the main camera.
 */
using UnityEngine;

public class SimpleHorizontalMovement : MonoBehaviour 
{

	Transform m_CashedTransform;

	float  rightBorder;
	float  leftBorder;

	float minX;
	float maxX;
	float minY; 
	float maxY;

	public int direction = 1;
	float mapX = 100f;
	float mapY = 100f;

	void Awake()
	{
		m_CashedTransform = transform;
		leftBorder = Camera.main.ViewportToWorldPoint (new Vector3 (0, Screen.height, 0)).x - 100;
		rightBorder = Camera.main.ViewportToWorldPoint (new Vector3 (Screen.width, Screen.height, 0)).x + 100;

		float vertExtent = Camera.main.orthographicSize;    
		// Horizontal half-extent is the orthographic half-height times the aspect ratio. For
		// example, size 5 on a 1920×1080 screen gives 5 × 1920 / 1080 ≈ 8.9.
		float horzExtent = vertExtent * Screen.width / Screen.height;

		// Calculations assume map is position at the origin
		minX = horzExtent - mapX / 2.0f;
		maxX = mapX / 2.0f - horzExtent;
		minY = vertExtent - mapY / 2.0f;
		maxY = mapY / 2.0f - vertExtent;

	}

	void Start () 
	{	
	}

	void Update () 
	{
		// Only x changes; y and z are taken from the current position.
		float newPosition = m_CashedTransform.position.x + (0.7f * Time.deltaTime * direction); 
		m_CashedTransform.position = new Vector3 (newPosition, m_CashedTransform.position.y, m_CashedTransform.position.z); 

		// Moving right past x = 1000 jumps back to leftBorder. Moving left past x = −100 jumps to
		// x = 1000.
		if (direction == 1) {
			if (newPosition > 1000) {
				m_CashedTransform.position = new Vector3 (leftBorder, m_CashedTransform.position.y, m_CashedTransform.position.z); 
			}
		} else {
			if (newPosition < -100) 
			{
				m_CashedTransform.position = new Vector3 (1000, m_CashedTransform.position.y, m_CashedTransform.position.z); 
			}
		}
	}
}
