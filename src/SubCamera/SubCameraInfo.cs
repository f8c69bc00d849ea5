/*
 * Groups one player's sub-camera parts and switches them together: Enable activates the brain, the
 * camera and the UI image and aims the camera at the player, and Disable deactivates all three.
 */
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.UI;

namespace SubCamera
{
    [System.Serializable]
    public class SubCameraInfo
    {
        public PlayerController player;
        public CinemachineBrain brain;
        public CinemachineCamera camera;
        public RawImage ui;
        bool m_Enabled;
        public bool Enabled => m_Enabled;

        public void Enable()
        {
            brain.gameObject.SetActive(true);
            camera.gameObject.SetActive(true);
            ui.gameObject.SetActive(true);
            // Tracking and look-at use the player's first child transform, so the player needs at
            // least one child.
            camera.Target.TrackingTarget = player.transform.GetChild(0);
            camera.Target.LookAtTarget = player.transform.GetChild(0);
            m_Enabled = true;
        }

        public void Disable()
        {
            brain.gameObject.SetActive(false);
            camera.gameObject.SetActive(false);
            ui.gameObject.SetActive(false);
            m_Enabled = false;
        }
    }
}
