/*
 * Drives one player. In Awake it joins the Cinemachine target group and picks its UI soda slider
 * by player index. It passes the charge fill images to PlayerCharge, subscribes to every
 * PlayerInput action and moves to the PlayerStart. OnInput dispatches by action name: movement
 * sign, grounded jumping, soda-paid attacks, charge start and stop, aiming and pause. Soda is held
 * in a ValueWithDelegate whose callback copies each new value onto the slider. The add and reduce
 * methods keep soda between 0 and the maximum. FixedUpdate walks only when the player is grounded,
 * not flying and not charging.
 */
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(Rigidbody2D))]
public class PlayerController : MonoBehaviour
{
    CinemachineTargetGroup m_CinemachineTargetGroup;
    private Character m_Character;
    private PhysicsCheck m_PhysicsCheck;
    private Rigidbody2D m_Rigidbody;
    private PlayerInput m_PlayerInput;
    private Attack m_Attack;
    private Rigidbody2DRegister m_RbRegister;
    private PlayerCharge m_PlayerCharge;
    private PlayerAnim m_PlayerAnim;
    private PlayerStart m_PlayerStart;
    private Slider m_SodaValueSlider;

    private UIControl m_UIControl;
    public AudioClip m_attackSound;

    /// <summary>
    /// 是否可移动
    /// </summary>
    [SerializeField] private bool m_Moveable = true;

    #region 当前属性

    private float m_AttackSodaConsumption => GlobalSettings.SO.playerAttackSodaConsumption;
    private float m_MoveSpeed => GlobalSettings.SO.playerMoveSpeed;
    private float m_JumpForce => GlobalSettings.SO.playerJumpForce;
    [SerializeField]
    private int m_InputDirection;
    /// <summary>
    /// True when the body's up vector points downward in world y.
    /// </summary>
    public bool UpsideDown => m_RbRegister.Up.y < 0f;
    private float m_OriginalScaleX;

    private float m_MaxSodaValue => GlobalSettings.SO.playerSodaValueMax;
    private float m_InitSodaValue => GlobalSettings.SO.playerSodaValueInit;
    public float MaxSodaValue => m_MaxSodaValue;
    public float SodaValue => m_SodaValue.Value;

    [SerializeField]
    private ValueWithDelegate<float> m_SodaValue;
    /// <summary>
    /// 当前已消耗的汽水量
    /// </summary>
    public float SodaConsumption => m_MaxSodaValue - m_SodaValue.Value;

    #endregion

    private void Awake()
    {
        m_CinemachineTargetGroup = GameObject.FindAnyObjectByType<CinemachineTargetGroup>();
        
        // Adds this player to the camera group with weight 0.5 and radius 10.
        m_CinemachineTargetGroup.AddMember(transform, 0.5f, 10f);
        m_Character = GetComponent<Character>();
        m_PhysicsCheck = GetComponentInChildren<PhysicsCheck>();
        m_Rigidbody = GetComponent<Rigidbody2D>();
        m_PlayerInput = GetComponent<PlayerInput>();
        m_Attack = GetComponent<Attack>();
        m_RbRegister = GetComponent<Rigidbody2DRegister>();
        m_PlayerCharge = GetComponent<PlayerCharge>();
        m_PlayerAnim = GetComponent<PlayerAnim>();
        m_UIControl = GameObject.FindAnyObjectByType<UIControl>();
        m_PlayerStart = GameObject.FindAnyObjectByType<PlayerStart>();
        
        // The slider slot is chosen by PlayerInput.playerIndex, so sodaSliders needs an entry for
        // every player index that joins.
        var sodaSlider = m_UIControl.sodaSliders[m_PlayerInput.playerIndex];
        m_SodaValueSlider = sodaSlider.slider;
        
        // Without this hand-off, PlayerCharge's fill images stay unset and its UpdateHint returns
        // early.
        m_PlayerCharge.fillImageFg = sodaSlider.fgImage;
        m_PlayerCharge.fillImageBg = sodaSlider.bgImage;
        
        m_SodaValueSlider.minValue = 0f;
        m_SodaValueSlider.maxValue = m_MaxSodaValue;

        m_OriginalScaleX = transform.localScale.x;

        // Every action of this PlayerInput, in any phase, is routed to OnInput.
        m_PlayerInput.onActionTriggered += OnInput;
        
        // init pos
        transform.position = m_PlayerStart.transform.position;

        // Created after the slider is fetched, so the callback has a target. InitValues runs after
        // this, so the starting soda already appears on the slider.
        m_SodaValue = new(0f, (newValue) => { m_SodaValueSlider.value = newValue; });

        // For example, player index 0 gives the effect name "Jump1".
        m_JumpEffectName = "Jump" + (m_PlayerInput.playerIndex + 1);

        InitValues();
    }

    /// <summary>
    /// 输入事件
    /// </summary>
    /// <param name="context">上下文</param>
    private void OnInput(InputAction.CallbackContext context)
    {
        switch (context.action.name)
        {
            case "Move":
                float value = context.ReadValue<float>();
                // Only the sign is kept, so any non-zero axis value walks at full speed. For
                // example, 0.3 gives 1 and -0.7 gives -1.
                m_InputDirection = value == 0 ? 0 : (int)Mathf.Sign(value);
                break;
            case "Jump":
                // Only the performed phase jumps, so one press gives one impulse.
                if (context.performed && m_Moveable)
                {
                    if (m_PhysicsCheck.IsGround)
                    {
                        if (!m_PlayerCharge.IsCharging)
                        {
                            // The impulse goes along m_RbRegister.Up, which is not necessarily
                            // world up.
                            m_Rigidbody.AddForce(m_RbRegister.Up * m_JumpForce, ForceMode2D.Impulse);
                            
                            EffectControl.Instance.TriggerEffect(m_JumpEffectName, transform.position, transform.eulerAngles.z);

                        }
                    }
                }

                break;
            case "Attack":
                if (context.performed)
                {
                    // An attack needs the full cost in soda; with less, nothing plays and nothing
                    // is spent.
                    if (m_SodaValue.Value >= m_AttackSodaConsumption)
                    {
                        SoundManager.InstanceSoundManager.SoundPlay(m_attackSound);
                        m_PlayerAnim.TriggerAttack();
                        TryReduceSodaValue(m_AttackSodaConsumption);
                    }

                }

                break;
            case "Charge":
                // Pressing begins a charge and releasing ends it. Other phases of this action do
                // nothing.
                if (context.started)
                {
                    m_PlayerCharge.StartCharge();
                }
                else if (context.canceled)
                {
                    m_PlayerCharge.StopCharge();
                }

                break;
            case "PoopDirection":

                if (m_PlayerCharge.IsCharging)
                {
                    Vector2 v = context.ReadValue<Vector2>();
                    // A zero vector is skipped because Atan2(0,0) returns 0, which would aim to
                    // the right. Letting go of the stick keeps the last aim.
                    if (v != Vector2.zero)
                    {
                        // Gives degrees counterclockwise from +x. For example, the vector (0,1)
                        // gives 90.
                        m_PlayerCharge.UpdatePoopDirection(Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg);
                    }
                }

                break;
            case "pause":
                if (context.performed)
                {
                    PauseManager.m_Instance.stopGame();
                }
                break;
           default:
                break;
        }
    }

    /// <summary>
    /// 尝试减小汽水值，若sodaValue足够则减，否则减为0
    /// </summary>
    /// <param name="decrement">差值</param>
    public void TryReduceSodaValue(float decrement)
    {
        // Spending more than is left empties the soda instead of going negative. For example, soda
        // 5 minus 8 becomes 0.
        if (m_SodaValue.Value - decrement >= 0)
        {
            m_SodaValue.Value -= decrement;
        }
        else
        {
            m_SodaValue.Value = 0;
        }
    }

    /// <summary>
    /// 尝试增加汽水值，若超过最大值则变成最大值
    /// </summary>
    /// <param name="increment">差值</param>
    public void TryAddSodaValue(float increment)
    {
        // For example, with a maximum of 100, soda at 95 plus 10 becomes 100.
        if (m_SodaValue.Value + increment <= m_MaxSodaValue)
        {
            m_SodaValue.Value += increment;
        }
        else
        {
            m_SodaValue.Value = m_MaxSodaValue;
        }
    }

    void FixedUpdate()
    {
        // Walking is skipped while airborne, launched or charging, so those motions keep their
        // velocity.
        if (m_Moveable && m_PhysicsCheck.IsGround && !m_Character.IsFlying && !m_PlayerCharge.IsCharging)
        {
            Move(Time.fixedDeltaTime);
        }
    }

    /// <summary>
    /// 物理移动
    /// </summary>
    /// <param name="deltaTime">帧时间</param>
    void Move(float deltaTime)
    {
        // The configured speed is multiplied by the step time. For example, a speed of 300 with a
        // step of 0.02 sets VelocityX to 6.
        m_RbRegister.VelocityX = m_InputDirection * m_MoveSpeed * deltaTime;

        if (m_InputDirection != 0)
        {
            // The sprite is flipped using the original scale magnitude. Facing is kept when the
            // input returns to 0.
            transform.localScale = new Vector3(m_InputDirection * m_OriginalScaleX, transform.localScale.y,
                transform.localScale.z);
        }
    }

    /// <summary>
    /// 初始化成员变量，应当act之前调用，至于act需不需要写依据参数和异常情况而定
    /// </summary>
    public void InitValues()
    {
        // Assigning through the wrapper also refreshes the slider.
        m_SodaValue.Value = m_InitSodaValue;
    }

    /// <summary>
    /// 场景重启时调用
    /// </summary>
    public void Restart()
    {
        // Moves the player back to spawn and stops all motion, then refills soda to its starting
        // amount.
        transform.position = m_PlayerStart.transform.position;
        m_Rigidbody.linearVelocity = Vector2.zero;
        m_Rigidbody.angularVelocity = 0;
        
        InitValues();
    }

    #region 杂项石山
    private string m_JumpEffectName;
    #endregion
}
