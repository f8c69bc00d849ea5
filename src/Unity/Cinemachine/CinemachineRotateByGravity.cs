using UnityEngine;

namespace Unity.Cinemachine
{
    [AddComponentMenu("Cinemachine/Procedural/Rotation Control/Cinemachine Rotate By Gravity")]
    [SaveDuringPlay]
    [DisallowMultipleComponent]
    [CameraPipeline(CinemachineCore.Stage.Body)]
    [RequiredTarget(RequiredTargetAttribute.RequiredTargets.Tracking)]
    public class CinemachineRotateByGravity : CinemachineComponentBase
    {
        [Tooltip("How much time it takes for the aim to catch up to the target's rotation")]
        public float Damping;

        /// <summary>
        /// Starts at identity, so the first damped frames turn from world up.
        /// </summary>
        Quaternion m_PreviousReferenceOrientation = Quaternion.identity;
        Quaternion m_TargetRotation = Quaternion.identity;

        // 重力体
        StaticGravity m_MainGravity;

        Vector3 m_Direction;

        float m_Angle;

        // https://stackoverflow.com/questions/15448540/rotate-game-object-to-face-another-game-object-about-1-axis

        /// <summary>True if component is enabled and has a FollowTarget defined.</summary>
        public override bool IsValid => enabled && FollowTarget != null;

        /// <summary>Get the Cinemachine Pipeline stage that this component implements.
        /// Always returns the Body stage.</summary>
        public override CinemachineCore.Stage Stage => CinemachineCore.Stage.Body;

        /// <summary>Maximum damping time for one axis, for this component.</summary>
        /// <returns>The maximum damping time for this component, in seconds</returns>
        public override float GetMaxDampTime()
        {
            return Damping;
        }

        /// <summary>Rotates the camera so that its up points away from the target's gravity source.</summary>
        /// <param name="curState">The current camera state</param>
        /// <param name="deltaTime">The current applicable deltaTime.  Must be positive for
        /// any damping to have effect.  0 means force position immediately</param>
        public override void MutateCameraState(ref CameraState curState, float deltaTime)
        {
            if (!IsValid)
                return;
                
            if (FollowTarget == null)
            {
                curState.RawOrientation = Quaternion.identity;
                curState.ReferenceUp = Vector3.up;
                return;
            }

            if (m_MainGravity == null)
            {
                // Cached on first use from the nearest Rigidbody2DRegister in the target's
                // parents. A later change to mainGrivitySource is not picked up.
                m_MainGravity = FollowTarget.gameObject.GetComponentInParent<Rigidbody2DRegister>().mainGrivitySource;
            }

            m_Direction = FollowTarget.position - m_MainGravity.transform.position;
            // Atan2 measures the outward vector from +x. Subtracting 90 turns camera up to point
            // away from the gravity source. Example: a target straight right of the source gives
            // -90 degrees, so up becomes +x.
            m_Angle = Mathf.Atan2(m_Direction.y, m_Direction.x) * Mathf.Rad2Deg - 90f;

            m_TargetRotation = Quaternion.Euler(0f, 0f, m_Angle);

            // Smoothing
            Quaternion newRotation = m_TargetRotation;
            // A negative deltaTime skips damping and snaps to the target rotation.
            if (deltaTime >= 0)
            {
                // Fraction of the remaining turn to cover this frame. Damping 0 gives t = 1, so
                // there is no smoothing.
                float t = VirtualCamera.DetachedFollowTargetDamp(1, Damping, deltaTime);
                newRotation = Quaternion.Slerp(m_PreviousReferenceOrientation, m_TargetRotation, t);
            }

            // Apply the reference orientation and smoothing
            m_PreviousReferenceOrientation = newRotation;
            curState.RawOrientation = newRotation;
            curState.ReferenceUp = newRotation * Vector3.up;
        }
    }
}
