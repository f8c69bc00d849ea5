/*
 * Handles a player being hit. TryTakeDamage drains soda through PlayerController, pushes the body
 * away from the attacker in the planet-relative frame, marks it flying and opens a timed
 * invulnerability window. Setting IsFlying to true starts a coroutine: it waits a grace period,
 * then waits until the body is close to ground and not charging, locks rotation, and clears the
 * flag on touchdown. FixedUpdate counts the invulnerability timer down. The charge cancel, hurt
 * animation and hit effect are skipped when their components are absent.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class Character : MonoBehaviour
{
    Rigidbody2D rb;
    PhysicsCheck physicsCheck;
    Rigidbody2DRegister rbRegister;
    new Collider2D collider;
    PlayerCharge playerCharge;
    PlayerAnim playerAnim;

    [Header("状态")]
    [SerializeField]
    bool m_Invulnerable;
    [SerializeField]
    float m_InvulnerableCounter;
    bool m_IsFlying;

    [Tooltip("受伤无敌")]
    public float invulnerableDuration = 1;

    [Tooltip("飞行后等待多久检测地面")]
    public float groundCheckTimeAfterFly = 0.5f;

    Coroutine m_WaitingToFall;
    PlayerController m_PlayerController;

    public float m_SodaStability_K;

    public float m_SodaStability_B;

    public UnityEvent<Transform> OnTakeDamage;

    public bool Invulnerable => m_Invulnerable;
    public bool IsFlying
    {
        get => m_IsFlying;
        set
        {
            if (value == true)
            {
                // A new flight restarts the fall coroutine, so the grace delay counts from the
                // latest launch.
                WaitToFall();
            }
            m_IsFlying = value;
        }
    }

    private void Awake()
    {
        m_PlayerController = GetComponent<PlayerController>();
        rb = GetComponent<Rigidbody2D>();
        physicsCheck = GetComponentInChildren<PhysicsCheck>();
        rbRegister = GetComponent<Rigidbody2DRegister>();
        collider = GetComponent<Collider2D>();
        playerCharge = GetComponent<PlayerCharge>();
        playerAnim = GetComponent<PlayerAnim>();
    }

    private void FixedUpdate()
    {
        if (m_Invulnerable == true)
        {
            m_InvulnerableCounter -= Time.fixedDeltaTime;
            if (m_InvulnerableCounter <= 0)
            {
                m_Invulnerable = false;
            }
        }
    }

    public void TryTakeDamage(Attack source)
    {
        if (m_Invulnerable)
        {
            return;
        }
        // Sign is +1 when the victim lies on the Right side of the attacker along the planet
        // tangent and -1 otherwise, so knockback points away from the source. Mathf.Sign returns 1
        // for zero, so an exact overlap pushes right.
        int sign = (int)Mathf.Sign(Vector2.Dot(transform.position - source.transform.position, rbRegister.Right));

        // 施加反作用力，消耗汽水
        m_PlayerController.TryReduceSodaValue(source.Damage);
        // Knockback grows linearly with soda consumption: with K 2, B 1 and SodaConsumption 0.5,
        // the factor is 0.5*2+1 = 2, doubling the impulse.
        rb.AddForce(source.GetAttackForceVector(rbRegister.Angle, sign) * (m_PlayerController.SodaConsumption * m_SodaStability_K + m_SodaStability_B), ForceMode2D.Impulse);
        IsFlying = true;

        // 无敌时间
        TriggerInvulnerable();

        // 回调
        OnTakeDamage?.Invoke(source.transform);

        // 受击时停止蓄力
        if (playerCharge != null && playerCharge.IsCharging) 
        {
            playerCharge.StopCharge();
        }

        // 触发受击动画
        if(playerAnim != null) 
        {
            playerAnim.TriggerGetHurt();
        }

        // 触发受击特效
        if (EffectControl.Instance != null)
        {
            EffectControl.Instance.TriggerEffect(
                "GetHurt",
                collider.ClosestPoint(source.transform.position));
        }
    }

    public void WaitToFall()
    {
        if (m_WaitingToFall != null)
        {
            StopCoroutine(m_WaitingToFall);
        }

        m_WaitingToFall = StartCoroutine(WaitToFall_Internal());
    }

    IEnumerator WaitToFall_Internal()
    {
        // 飞行 groundCheckTimeAfterFly 后才检测落地
        yield return new WaitForSeconds(groundCheckTimeAfterFly);

        // 空中状态 或者 玩家在蓄力，不检测落地
        while (!physicsCheck.IsCloseToGround || (playerCharge != null && playerCharge.IsCharging))
        {
            yield return null;
        }

        rbRegister.rotationLock = true;

        // 检测落地逻辑
        while (!physicsCheck.IsGround)
        {
            yield return null;
        }

        // The field is cleared directly rather than through the setter, so no new coroutine is
        // started.
        m_IsFlying = false;
        m_WaitingToFall = null;
    }

    public void TriggerInvulnerable()
    {
        m_Invulnerable = true;
        m_InvulnerableCounter = invulnerableDuration;
    }
}
