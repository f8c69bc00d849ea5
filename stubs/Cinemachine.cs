// Stand-in for Cinemachine (Unity.Cinemachine): a target group that keeps its members, and a camera that each
// LateUpdate follows its tracking target, runs the components on its object through MutateCameraState and
// turns to the resulting orientation. Nothing is rendered. The game's own CinemachineRotateByGravity is in src/.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Unity.Cinemachine
{
    public class CinemachineBrain : MonoBehaviour
    {
    }

    public class CinemachineTargetGroup : MonoBehaviour
    {
        public readonly List<Transform> Targets = new List<Transform>();

        public void AddMember(Transform target, float weight, float radius)
        {
            Targets.Add(target);
        }
    }

    public struct CameraState
    {
        public Vector3 RawPosition;
        public Quaternion RawOrientation;
        public Vector3 ReferenceUp;
    }

    public class CameraTarget
    {
        public Transform TrackingTarget;
        public Transform LookAtTarget;
    }

    public class CinemachineCamera : MonoBehaviour
    {
        public CameraTarget Target = new CameraTarget();

        /// <summary>
        /// The share of the remaining gap to close in this frame: 1 with no damping, else what leaves 1% after dampTime.
        /// </summary>
        public float DetachedFollowTargetDamp(float initial, float dampTime, float deltaTime)
        {
            return dampTime <= 0 ? initial : initial * (1 - MathF.Exp(MathF.Log(0.01f) * deltaTime / dampTime));
        }

        void LateUpdate()
        {
            var state = new CameraState { RawPosition = transform.position, RawOrientation = transform.rotation, ReferenceUp = Vector3.up };
            if (Target.TrackingTarget != null)
            {
                state.RawPosition = Target.TrackingTarget.position;
            }
            foreach (var component in gameObject.m_Components)
            {
                if (component is CinemachineComponentBase body && body.enabled)
                {
                    body.MutateCameraState(ref state, Time.deltaTime);
                }
            }
            transform.position = state.RawPosition;
            transform.rotation = state.RawOrientation;
        }
    }

    public abstract class CinemachineComponentBase : MonoBehaviour
    {
        public CinemachineCamera VirtualCamera => GetComponent<CinemachineCamera>();

        public Transform FollowTarget => VirtualCamera.Target.TrackingTarget;

        public abstract bool IsValid { get; }

        public abstract CinemachineCore.Stage Stage { get; }

        public abstract float GetMaxDampTime();

        public abstract void MutateCameraState(ref CameraState curState, float deltaTime);
    }

    public static class CinemachineCore
    {
        public enum Stage
        {
            Body
        }
    }

    public class SaveDuringPlayAttribute : Attribute
    {
    }

    public class CameraPipelineAttribute : Attribute
    {
        public CameraPipelineAttribute(CinemachineCore.Stage stage)
        {
        }
    }

    public class RequiredTargetAttribute : Attribute
    {
        public enum RequiredTargets
        {
            Tracking
        }

        public RequiredTargetAttribute(RequiredTargets requiredTargets)
        {
        }
    }
}
