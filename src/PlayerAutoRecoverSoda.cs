/*
 * Refills soda each physics step at the configured rate per second, but not while charging; with
 * speed 4 and a 0.02-second step, each tick adds 0.08.
 */
using UnityEngine;

public class PlayerAutoRecoverSoda : MonoBehaviour
{
    float m_RecoverSpeed => GlobalSettings.SO.playerSodaAutoRecoverSpeed;

    PlayerCharge playerCharge;
    PlayerController m_PlayerController;

    private void Awake()
    {
        m_PlayerController = GetComponent<PlayerController>();
        playerCharge = GetComponent<PlayerCharge>();
    }

    private void FixedUpdate()
    {
        Recover(Time.fixedDeltaTime);
    }

    private void Recover(float deltaTime)
    {
        if (!playerCharge.IsCharging)
        {
            m_PlayerController.TryAddSodaValue(deltaTime * m_RecoverSpeed);
        }
    }
}
