/*
 * Fades a splash sprite from its current alpha to below zero after startProcess gives it a random
 * rotation. The object then goes to Recycle with alpha restored to 1 and rotation cleared, ready
 * for reuse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FadeOut : MonoBehaviour
{
    private Transform cashedTransform;

    private SpriteRenderer spriteRenderer;

    private bool inProgress;

    private bool fallingDown;

    private void Awake()
    {
        cashedTransform = transform;
        spriteRenderer = cashedTransform.GetComponent<SpriteRenderer>();
    }

    public void startProcess()
    {
        // Integer overload, so the rotation is a whole number of degrees from 0 to 359.
        cashedTransform.rotation = Quaternion.Euler(new Vector3(0f, 0f, Random.Range(0, 360)));
        inProgress = true;
        fallingDown = false;
        StartCoroutine(StartAfterWhile());
    }

    private IEnumerator StartAfterWhile()
    {
        yield return new WaitForSeconds(4f);
        inProgress = true;
    }

    private void Update()
    {
        if (!inProgress)
        {
            return;
        }

        Color color = spriteRenderer.color;
        if (color.a >= 0f)
        {
            // Losing a quarter of the alpha per second means a full-opacity sprite fades out in
            // about four seconds.
            color.a -= Time.deltaTime / 4f;
            spriteRenderer.color = color;
            if (color.a < 0.7f)
            {
                fallingDown = true;
            }
        }
        else
        {
            // Alpha and rotation are restored before the object is reused, so the next splash
            // starts fully visible.
            color.a = 1f;
            spriteRenderer.color = color;
            gameObject.Recycle();
            inProgress = false;
            cashedTransform.rotation = Quaternion.identity;
        }
    }
}
