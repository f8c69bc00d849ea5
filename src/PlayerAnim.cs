/*
 * Each frame copies planet-relative velocity, ground state and charge state into Animator
 * parameters, and exposes triggers for the attack and hurt animations. Parameter IDs are hashed
 * once in AnimHash.
 */
using UnityEngine;

public class PlayerAnim : MonoBehaviour
{
    Animator m_Animator;
    Rigidbody2DRegister m_RbRegister;
    Rigidbody2D m_Rigidbody;
    PhysicsCheck m_PhysicsCheck;

    // 蓄力
    PlayerCharge m_PlayerCharge;

    private void Awake()
    {
        m_Animator = GetComponentInChildren<Animator>();
        m_Rigidbody = GetComponent<Rigidbody2D>();
        m_RbRegister = GetComponent<Rigidbody2DRegister>();
        m_PhysicsCheck = GetComponentInChildren<PhysicsCheck>();
        m_PlayerCharge = GetComponent<PlayerCharge>();
    }

    private void Update()
    {
        UpdateAnim();
    }

    void UpdateAnim()
    {
        // Horizontal speed is the tangent component along the planet surface taken as an absolute
        // value, so the direction of movement does not change the parameter.
        m_Animator.SetFloat(AnimHash.velocityXAbs, Mathf.Abs(m_RbRegister.VelocityX));
        // Positive means moving away from the gravity source.
        m_Animator.SetFloat(AnimHash.velocityY, m_RbRegister.VelocityY);
        m_Animator.SetBool(AnimHash.isGround, m_PhysicsCheck.IsGround);
        m_Animator.SetBool(AnimHash.isCharge, m_PlayerCharge.IsCharging);
        m_Animator.SetInteger(AnimHash.chargeLevel, m_PlayerCharge.ChargeLevel);
    }

    public void TriggerAttack()
    {
        m_Animator.SetTrigger(AnimHash.attack);
    }

    public void TriggerGetHurt()
    {
        m_Animator.SetTrigger(AnimHash.getHurt);
    }

    /// <summary>
    /// Hashes are computed once when the class first loads; each string must match an Animator
    /// parameter name exactly.
    /// </summary>
    static class AnimHash
    {
        // 速度
        public readonly static int velocityXAbs = Animator.StringToHash("velocityXAbs");
        public readonly static int velocityY = Animator.StringToHash("velocityY");

        // 落地
        public readonly static int isGround = Animator.StringToHash("isGround");
        // 蓄力
        public readonly static int isCharge = Animator.StringToHash("isCharge");
        public readonly static int chargeLevel = Animator.StringToHash("chargeLevel");

        // 攻击
        public readonly static int attack = Animator.StringToHash("attack");

        // 受击
        public readonly static int getHurt = Animator.StringToHash("getHurt");
    }
}
