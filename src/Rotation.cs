/*
 * Spins this object about the z axis at 10 degrees per second, using the transform cached in
 * Start. Each frame it also advances a separate childAngle value.
 */
using UnityEngine;

public class Rotation : MonoBehaviour 
{

	Transform M_CashedTransform;
	Transform M_CashedTransform1;

	float angle; 
	float childAngle;

	float maxChildAngle = 20;
	float minChildAngle = -20;
	int direction = -1;

	void Start () 
	{
		M_CashedTransform = transform;
	}
	
	void Update () 
	{
		angle += 10 * Time.deltaTime;
		M_CashedTransform.rotation = Quaternion.Euler (new Vector3 (0, 0, angle)); 

		childAngle += direction * 50 * Time.deltaTime;

		if (childAngle < maxChildAngle) {
			direction *= -1;
		}

		if (childAngle > minChildAngle) {
			direction *= -1;
		}

	}
}
