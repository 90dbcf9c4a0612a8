/*
 * Unity component that holds one private flag and defines no behaviour.
 */
using UnityEngine;

public class SliceScript : MonoBehaviour {

	private bool activeGameObject;
	
}
