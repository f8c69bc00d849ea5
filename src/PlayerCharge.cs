/*
 * Runs the player's charge-and-release move. PlayerController calls StartCharge when the Charge
 * action starts, UpdatePoopDirection while aiming and StopCharge when the action is released.
 * While charging, FixedUpdate advances a timer as long as the soda cost stays affordable, and it
 * turns the body toward the aimed angle. Update redraws the fill bar from a soda value taken when
 * the charge began. On release, a charge above level 0 hands the timer and the current facing to
 * PlayerPoop.Poop and deducts the soda cost. A level-0 release puts the rotation lock back
 * instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerCharge : MonoBehaviour
{
    private PlayerPoop m_PlayerPoop;
    private Rigidbody2D m_Rigidbody;
    private Rigidbody2DRegister m_RbRegister;
    private PlayerController m_PlayerController;

    public AudioClip m_ChargeSound;
    public Image fillImageFg, fillImageBg;
    public Collider2D chargeCircle;
    /// <summary>
    /// 蓄力时，补丁的最大转速
    /// </summary>
    [SerializeField, Range(0, 1f)] public float lerpSpeedRatio = 0.3f;
    [SerializeField, Tooltip("是否正在蓄力")]
    private bool m_IsCharging;
    /// <summary>
    /// 当前蓄力时间
    /// </summary>
    [SerializeField, Tooltip("蓄力计时")]
    private float m_ChargeTimer;

    /// <summary>
    /// Angles are in degrees and sit 90 degrees ahead of the body's z rotation. The current angle
    /// is both how far the body has turned and the release direction. The target angle is where the
    /// body is turning toward.
    /// </summary>
    private float m_CurrentPoopAngle, m_TargetPoopAngle;
    /// <summary>
    /// Soda amount captured in StartCharge, so the fill bar is measured against the value from the
    /// start of the charge, not the live value.
    /// </summary>
    private float m_CurrentSodaValue;
    
    private Transform m_GeometricCenter;

    private static readonly Color m_FgColor = Color.white;
    private static readonly Color m_BgColor = new Color(1f, 1f, 1f, 0.5f);

    #region 当前参数

    public bool IsCharging
    {
        get { return m_IsCharging; }
    }

    /// <summary>
    /// 当前最大蓄力时间
    /// </summary>
    public float MaxChargeTime
    {
        get { return GlobalSettings.SO.playerChargeTimeMax; }
    }
    
    /// <summary>
    /// 当前蓄力计时
    /// </summary>
    public float ChargeTimer => m_ChargeTimer;
    
    /// <summary>
    /// 蓄力时间锁定时间表
    /// </summary>
    private float[] m_ChargeTimeLevel => GlobalSettings.SO.playerChargeTimeLevel;
    
    /// <summary>
    /// 当前蓄力等级
    /// </summary>
    public int ChargeLevel
    {
        get
        {
            // Scans from the last threshold down and returns one plus the highest index whose
            // threshold the timer strictly exceeds. For thresholds {0.5, 1.5} and a timer of 1.0,
            // i=1 fails and i=0 passes, giving level 1. A timer of exactly 0.5 gives level 0.
            for (int i = m_ChargeTimeLevel.Length - 1; i >= 0; i--)
            {
                if (m_ChargeTimer > m_ChargeTimeLevel[i])
                {
                    return i + 1;
                }
            }

            return 0;
        }
    }

    private float m_SodaConsumptionK => GlobalSettings.SO.playerPoopSodaConsumption_K;
    private float m_SodaConsumptionB => GlobalSettings.SO.playerPoopSodaConsumption_B;

    /// <summary>
    /// 当前用来按at的汽水量
    /// </summary>
    public float SodaConsumption
    {
        // The cost is linear in charge time. For example, K=2, B=1 and a timer of 1.5 give 2*1.5+1
        // = 4.
        get { return m_ChargeTimer * m_SodaConsumptionK + m_SodaConsumptionB; }
    }

    #endregion

    void Awake()
    {
        m_PlayerPoop = GetComponent<PlayerPoop>();
        m_Rigidbody = GetComponent<Rigidbody2D>();
        m_RbRegister = GetComponent<Rigidbody2DRegister>();
        m_PlayerController = GetComponent<PlayerController>();
        m_GeometricCenter = transform.GetChild(0);
    }
    
    void Update()
    {
        if (m_IsCharging)
        {
            UpdateHint();
        }
    }

    void FixedUpdate()
    {
        if (m_IsCharging)
        {
            // The timer grows only while the cost at the current timer fits the player's live soda
            // and MaxChargeTime has not been reached. Rotation continues even after the timer
            // stops.
            if (SodaConsumption <= m_PlayerController.SodaValue)
            {
                if (ChargeTimer < MaxChargeTime)
                {
                    m_ChargeTimer += Time.fixedDeltaTime;
                }
            }
            Rotate();
        }
    }

    /// <summary>
    /// 蓄力时调整蓄力条ui
    /// </summary>
    void UpdateHint()
    {
        if (fillImageFg == null) return;
        
        // The bar shows the soda that would remain after release, so it shrinks as the charge
        // grows. For example, a snapshot of 80, a cost of 30 and a max of 100 give a fill of 0.5.
        fillImageFg.fillAmount = (m_CurrentSodaValue - SodaConsumption) / m_PlayerController.MaxSodaValue;
    }
    
    void Rotate()
    {

        // 线性插值逼近转向角度
        float angle = Mathf.LerpAngle(m_CurrentPoopAngle, m_TargetPoopAngle, lerpSpeedRatio);
        // LerpAngle with a fixed ratio only approaches the target: at 0.3, going from 0 to 90
        // moves to 27, then 45.9, and so on. Once the gap is under 1 degree, the angle snaps to
        // the target so the turn finishes.
        if (Mathf.Abs(Mathf.DeltaAngle(angle, m_TargetPoopAngle)) < 1f)
        {
            angle = m_TargetPoopAngle;
        }

        m_CurrentPoopAngle = angle;

        // Removes the +90 offset, so the release direction lines up with the body's local up axis.
        m_Rigidbody.MoveRotation(angle - 90);
    }

        /// <summary>
    /// 开启蓄力状态
    /// </summary>
    public void StartCharge()
    {
        // A repeated start is ignored, so the timer and the soda snapshot are not reset in the
        // middle of a charge.
        if (m_IsCharging)
        {
            return;
        }

        m_RbRegister.rotationLock = false;
        // Both angles start at the current facing, so Rotate makes no turn until
        // UpdatePoopDirection sets a new target.
        m_TargetPoopAngle = transform.localEulerAngles.z + 90;
        m_CurrentPoopAngle = transform.localEulerAngles.z + 90;

        chargeCircle.gameObject.SetActive(true);

        if (m_ChargeSound != null)
        {
            SoundManager.InstanceSoundManager.SoundPlay(m_ChargeSound);
        }

        m_ChargeTimer = 0f;
        m_IsCharging = true;

        m_CurrentSodaValue = m_PlayerController.SodaValue;
        if (fillImageFg != null && fillImageBg != null)
        {
            fillImageFg.color = m_FgColor;
            fillImageBg.color = m_BgColor;
        }
    }

    /// <summary>
    /// 停止蓄力状态并释放
    /// </summary>
    public void StopCharge()
    {
        if (!m_IsCharging)
        {
            return;
        }
        
        // The flag is cleared first, so FixedUpdate stops timing and rotating from the next step
        // on.
        m_IsCharging = false;
        // At level 0 nothing is released and no soda is spent. Only after a real release is the
        // rotation lock left off.
        if (ChargeLevel > 0)
        {
            // Uses the current angle rather than the target, so the launch matches the way the
            // body actually faces. PlayerPoop pushes the body opposite to this vector.
            m_PlayerPoop.Poop(m_ChargeTimer,
                new Vector2(
                    Mathf.Cos(m_CurrentPoopAngle * Mathf.Deg2Rad),
                    Mathf.Sin(m_CurrentPoopAngle * Mathf.Deg2Rad)));
            // The cost comes from the timer at release; TryReduceSodaValue clamps the result at
            // zero.
            m_PlayerController.TryReduceSodaValue(SodaConsumption);
        }
        else
        {
            m_RbRegister.rotationLock = true;
        }

        chargeCircle.gameObject.SetActive(false);

        if (fillImageFg != null && fillImageBg != null)
        {
            fillImageFg.color = Color.clear;
            fillImageBg.color = Color.white;
        }
    }

    /// <summary>
    /// 通过传入的  方向 改变 便便的释放方向， 方向为一个角度
    /// </summary>
    /// <param name="newAngle"></param>
    public void UpdatePoopDirection(float newAngle)
    {
        // Aim input arriving while not charging is ignored, so the next StartCharge begins from
        // the body's own facing.
        if (!m_IsCharging)
        {
            return;
        }

        m_TargetPoopAngle = newAngle;
       
    }
}
