/*
 * Jitters its object's position by small random steps until more than fifty shakes have happened,
 * then destroys the object.
 */
using UnityEngine;

public class FaltScript : MonoBehaviour
{
    private float shakesAlreadyDone;

    private Transform m_CashedTransform;

    private float shakeFrequency = 0.01f;

    private float maxShakesNumber = 50f;

    private void Awake()
    {
        m_CashedTransform = transform;
    }

    private void ShakeTransform()
    {
        // Each step moves at most 0.05 units per axis, and z is forced to 0.
        float offsetX = Random.insideUnitSphere.x / 20f;
        float offsetY = Random.insideUnitSphere.x / 20f;
        transform.position = new Vector3(transform.position.x + offsetX, transform.position.y + offsetY, 0f);
    }

    private void Update()
    {
        // The 0.01-second countdown is usually shorter than one frame, so a shake happens at most
        // every second frame.
        if (shakeFrequency <= 0f)
        {
            ShakeTransform();
            shakeFrequency = 0.01f;
            shakesAlreadyDone++;
        }
        else
        {
            shakeFrequency -= Time.deltaTime;
        }

        // The count is checked after the increment, so the object is destroyed after its 51st
        // shake.
        if (shakesAlreadyDone > maxShakesNumber)
        {
            Destroy(gameObject);
        }
    }
}
