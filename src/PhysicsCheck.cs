/*
 * Each physics step samples two ground flags for the parent body. Close-to-ground comes from a ray
 * cast toward the planet up to closeDistance, and grounded comes from a circle overlap of
 * checkRadius at this transform. Character and PlayerAnim read these flags.
 */
using UnityEngine;

public class PhysicsCheck : MonoBehaviour
{
    Rigidbody2DRegister rbRegister;

    [Header("检测参数")]
    public float checkRadius = 0.5f;
    public LayerMask groundLayer;
    public float closeDistance = 5f;

    [Header("状态")]
    [SerializeField]
    bool m_IsGround;        // 是否落地
    [SerializeField]
    bool m_IsCloseToGround; // 是否接近地面

    public bool IsGround => m_IsGround;
    public bool IsCloseToGround => m_IsCloseToGround;

    private void Awake()
    {
        rbRegister = GetComponentInParent<Rigidbody2DRegister>();
    }

    // 检测落地逻辑
    private void FixedUpdate()
    {
        CheckClose();
        CheckGround();
    }

    private void CheckClose()
    {
        // 内环
        if (Physics2D.Raycast(transform.position, -rbRegister.Up, closeDistance, groundLayer))
        {
            m_IsCloseToGround = true;
        }
        else
        {
            m_IsCloseToGround = false;
        }
    }

    private void CheckGround()
    {
        if (Physics2D.OverlapCircle(transform.position, checkRadius, groundLayer))
        {
            m_IsGround = true;
        }
        else
        {
            m_IsGround = false;
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireSphere(transform.position, checkRadius);
    }

}
