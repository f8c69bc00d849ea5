/*
 * Each physics step, shows a player's sub-camera when alwaysOn is set, when the player is outside
 * the main camera's view or when the player is UpsideDown, and hides it otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SubCamera
{
    public class SubCameraController : MonoBehaviour
    {
        [SerializeField]
        List<SubCameraInfo> m_SubCameras;

        public bool alwaysOn;

        Camera m_MainCamera => Camera.main;

        public Rect m_MainCameraRect
        {
            get
            {
                // Gives the world-space view of an orthographic main camera: size 5 and aspect 1.6
                // at (0,0) give a 16 by 10 rect starting at (-8,-5).
                float height = 2f * m_MainCamera.orthographicSize;
                float width = height * m_MainCamera.aspect;
                Vector3 pos = m_MainCamera.transform.position;
                return new Rect(pos.x - width / 2, pos.y - height / 2, width, height);
            }
        }

        public void RegisterPlayer(PlayerController player, int index)
        {
            // index is the player's PlayerInput index, so the list needs a slot for every player
            // index.
            m_SubCameras[index].player = player;
        }

        void FixedUpdate()
        {
            CheckPlayer();
        }

        void CheckPlayer()
        {
            foreach (SubCameraInfo info in m_SubCameras)
            {
                if (info.player == null)
                {
                    continue;
                }

                if (alwaysOn || !m_MainCameraRect.Contains(info.player.transform.position) || info.player.UpsideDown)
                {
                    // Runs on every qualifying step, so the camera is re-aimed at the player each
                    // time.
                    info.Enable();
                }
                else if (info.Enabled)
                {
                    info.Disable();
                }
            }
        }
    }
}
