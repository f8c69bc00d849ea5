/*
 * On entering the land state, plays the effect named Land plus the one-based player index, at the
 * animator's position and Z rotation. The name is built once and cached.
 */
using UnityEngine;

public class PlayerOnLandCallback : StateMachineBehaviour
{
    private string m_LandEffectName;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (m_LandEffectName == null) 
        {
            m_LandEffectName = "Land" + (animator.GetComponentInParent<UnityEngine.InputSystem.PlayerInput>().playerIndex + 1);
        }

        EffectControl.Instance.TriggerEffect(
            m_LandEffectName,
            animator.transform.position,
            animator.transform.eulerAngles.z);
    }
}
