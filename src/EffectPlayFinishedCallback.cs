/*
 * When the effect state exits, snaps the animator's transform back to its parent's origin.
 */
using UnityEngine;

public class EffectPlayFinishedCallback : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.transform.localPosition = Vector3.zero;
    }
}
