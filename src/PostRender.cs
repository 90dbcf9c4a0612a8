/*
 * Empty behaviour component with no fields or methods.
 */
using UnityEngine;

public class PostRender : MonoBehaviour {
}
