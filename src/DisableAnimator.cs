/*
 * Turns off the assigned Animator when OnAnimationFinished is called.
 */
using UnityEngine;

public class DisableAnimator : MonoBehaviour
{
    public Animator anim;

    public void OnAnimationFinished()
    {
        anim.enabled = false;
    }
}
