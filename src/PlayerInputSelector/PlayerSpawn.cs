/*
 * In Awake, instantiates each player prefab as a PlayerInput paired with the device and scheme
 * saved at the same index; nothing spawns if no choices were saved.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

namespace PlayerInputSelector
{
    public class PlayerSpawn : MonoBehaviour
    {
        public GameObject[] playerPrefabs;
        private List<InputInstance> m_Instances => PlayerInputController.SelectedInputInstances;

        void Awake()
        {
            SpawnPlayers();
        }

        public void SpawnPlayers()
        {
            if (m_Instances == null)
            {
                return;
            }

            // Exactly two players are spawned, so playerPrefabs and the saved list each need at
            // least two entries.
            for (int index = 0; index < 2; index++)
            {
                PlayerInput.Instantiate(playerPrefabs[index],
                    -1, m_Instances[index].inputScheme, -1, m_Instances[index].inputDevice);
            }
        }
    }
}
