/*
 * In Awake, copies mass, gravity scale, invulnerability time and the soda stability coefficients
 * from GlobalSettings.SO onto the sibling Rigidbody2D and Character. The shared settings asset
 * therefore overrides any per-object values.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class PlayerSettingsLoader : MonoBehaviour
{
    private Rigidbody2D m_Rigidbody;
    private Character m_Character;

    private void Awake()
    {
        m_Rigidbody = GetComponent<Rigidbody2D>();
        m_Character = GetComponent<Character>();
        m_Rigidbody.mass = GlobalSettings.SO.playerMass;
        m_Rigidbody.gravityScale = GlobalSettings.SO.playerGrivatyScale;
        m_Character.invulnerableDuration = GlobalSettings.SO.playerInvulnerableDuration;
        m_Character.m_SodaStability_B = GlobalSettings.SO.playerSodaStability_B;
        m_Character.m_SodaStability_K = GlobalSettings.SO.playerSodaStability_K;
    }
}
