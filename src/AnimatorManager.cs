/*
 * Thin wrapper that fires named Animator triggers. Init must run before any trigger method because
 * it caches the Animator. Init also adds AnimatorEventManager so that animation events on this
 * object reach its ShowEnd handler.
 */
using UnityEngine;

public class AnimatorManager : MonoBehaviour {

    private Animator animator;

    public void Init()
    {
        animator = GetComponent<Animator>();

        gameObject.AddComponent<AnimatorEventManager>();
    }

    public void Slide()
    {
        // Each trigger string must match a trigger parameter in the Animator controller.
        animator.SetTrigger("SlideTrigger");
    }

    public void Idle()
    {
        animator.SetTrigger("IdleTrigger");
    }

    public void Swim()
    {
        animator.SetTrigger("SwimTrigger");
    }

    public void End()
    {
        animator.SetTrigger("EndTrigger");
    }

    public void Fly()
    {
        animator.SetTrigger("FlyTrigger");
    }


    public void Open()
    {
        animator.SetTrigger("OpenTrigger");
    }


    public void Show()
    {
        animator.SetTrigger("ShowTrigger");
    }
}
