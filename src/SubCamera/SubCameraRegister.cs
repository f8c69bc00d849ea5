/*
 * In Awake, registers this player with the scene's sub-camera controller, using its PlayerInput
 * index as the slot.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace SubCamera
{
    public class SubCameraRegister : MonoBehaviour
    {
        private void Awake()
        {
            FindAnyObjectByType<SubCameraController>().RegisterPlayer(GetComponent<PlayerController>(), GetComponent<PlayerInput>().playerIndex);
        }
    }
}
