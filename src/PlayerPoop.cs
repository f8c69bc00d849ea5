/*
 * A player attack launched by a charge release. Poop pushes the body opposite the aim with a force
 * that is linear in charge time, marks it as launched, and plays bubbles and a sound. While
 * launched, a collision with another Character tagged attackTag sums the contact impulses. It then
 * calls TryTakeDamage, and the overridden Damage and AttackForce read that sum, so a harder hit
 * hits harder. Landing clears the launched state.
 */
using UnityEngine;
using UnityEngine.Serialization;


public class PlayerPoop : Attack
{
    protected Rigidbody2D m_Rigidbody;
    protected Character m_Character;
    protected PhysicsCheck m_PhysicsCheck;
    public AudioClip m_PoopSound;

    public ParticleSystem m_Bubbles;

    protected float m_SumImpulse;
    protected Vector2 m_SumImpulseVec;

    /// <summary>
    /// 是否拉了
    /// </summary>
    [SerializeField] protected bool m_IsPoop = false;

    #region 当前参数

    protected float m_HitForce_K => GlobalSettings.SO.playerPoopHitForce_K;
    protected float m_HitForce_B => GlobalSettings.SO.playerPoopHitForce_B;
    protected float m_Damage_K => GlobalSettings.SO.playerPoopSodaDamage_K;
    protected float m_Damage_B => GlobalSettings.SO.playerPoopSodaDamage_B;
    protected float m_Force_K => GlobalSettings.SO.playerPoopForce_K;
    protected float m_Force_B => GlobalSettings.SO.playerPoopForce_B;

    /// <summary>
    /// 便便造成的伤害
    /// </summary>
    public override float Damage
    {
        // Linear in the impulse of the last hit. For example, an impulse of 4 with K=2 and B=1
        // gives 9.
        get { return m_SumImpulse * m_Damage_K + m_Damage_B; }
    }

    /// <summary>
    /// 便便的攻击强度
    /// </summary>
    public override float AttackForce
    {
        get { return m_SumImpulse * m_HitForce_K + m_HitForce_B; }
    }
    
    /// <summary>
    /// 返回便便攻击的方向， 事实上， 物理伤害是会受便便角度影响的
    /// 这个角度影响的是非便便攻击产生的方向，即攻击者方向
    /// </summary>
    /// <param name="angle"> 朝向 用角度表示 </param>
    /// <returns></returns>
    public override Vector2 GetAttackForceVector(float angle, int sign)
    {
        return base.GetAttackForceVector(angle, sign);
    }

    /// <summary>
    /// 是否是拉出来的
    /// </summary>
    public bool IsPoop
    {
        get { return m_IsPoop; }
    }

    #endregion

    protected virtual void Awake()
    {
        m_Rigidbody = GetComponent<Rigidbody2D>();
        m_Character = GetComponent<Character>();
        m_PhysicsCheck = GetComponentInChildren<PhysicsCheck>();
    }

    public virtual void Poop(float chargeTime, Vector2 poopDirection)
    {
        m_Character.IsFlying = true;
        // The direction is negated, so the body recoils away from the aim. For example, a charge
        // time of 1 with K=10 and B=5 gives a force of 15.
        m_Rigidbody.AddForce((chargeTime * m_Force_K + m_Force_B) * -poopDirection);
        m_IsPoop = true;

        m_Bubbles.Play();

        SoundManager.InstanceSoundManager.SoundPlay(m_PoopSound);
    }

    public string attackTag = "Player";

    private void FixedUpdate()
    {
        // 着地检测
        if (m_IsPoop && m_PhysicsCheck.IsGround)
        {
            m_IsPoop = false;
        }
    }

    protected virtual void OnCollisionEnter2D(Collision2D collision)
    {
        // Searches parents, so a hit on a child collider of a Character still counts.
        Character other = collision.collider.GetComponentInParent<Character>();

        if (m_IsPoop)
        {
            if (collision.collider.CompareTag(attackTag) && other != null)
            {
                // Hits on the player's own Character are ignored.
                if (other != m_Character)
                {
                    // Cleared first, so only the contacts of this collision count.
                    m_SumImpulseVec = Vector2.zero;
                    for (int i = 0; i < collision.contactCount; i++)
                    {
                        var contact = collision.GetContact(i);
                        // Each contact adds its normal scaled by its impulse. For example, two
                        // contacts of impulse 2 along the same normal sum to a magnitude of 4.
                        m_SumImpulseVec += contact.normal * contact.normalImpulse;
                    }

                    m_SumImpulse = m_SumImpulseVec.magnitude;

                    // m_SumImpulse is set before this call because Damage and AttackForce read it
                    // during damage handling.
                    other.TryTakeDamage(this);
                    // The body stops dead on impact but stays launched until grounded, so it can
                    // still hit again.
                    m_Rigidbody.linearVelocity = Vector2.zero;

                }
            }
        }
    }
}
