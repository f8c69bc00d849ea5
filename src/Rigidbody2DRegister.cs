/*
 * Registers the body with every StaticGravity found in Awake, takes the first as main source when
 * none is set, and unregisters on destroy. Up points from that source to the body, and Right is Up
 * turned clockwise. The velocity accessors split the body's velocity into these two components.
 * Angle is Up's heading minus 90 degrees, and while rotationLock is on, FixedUpdate rotates the
 * object to it.
 */
using UnityEngine;

// 自动引用 Rigidbody2D 组件
[RequireComponent(typeof(Rigidbody2D))]
public class Rigidbody2DRegister : MonoBehaviour
{
    Rigidbody2D m_Rigidbody;

    public StaticGravity mainGrivitySource;

    public Vector2 Up => (transform.position - mainGrivitySource.transform.position).normalized;
    /// <summary>
    /// Example: Up (0, 1) gives Right (1, 0).
    /// </summary>
    public Vector2 Right => new Vector2(Up.y, -Up.x);

    public bool rotationLock;

    public Unity.Mathematics.float2x2 TransferMat
    {
        get
        {
            return new Unity.Mathematics.float2x2(
                Mathf.Cos(Angle * Mathf.Deg2Rad), Mathf.Sin(Angle * Mathf.Deg2Rad),
                -Mathf.Sin(Angle * Mathf.Deg2Rad), Mathf.Cos(Angle * Mathf.Deg2Rad));
        }
    }

    // 以角度表示夹角，旋转坐标系不进行防抖动锁定
    public float Angle
    {
        // Example: a body straight above the source has Up (0, 1); Atan2 gives 90, so Angle is 0.
        get => Mathf.Atan2(Up.y, Up.x) * Mathf.Rad2Deg - 90;
    }

    // 以下值都是变换坐标系更改值，防抖动属性锁定
    public float VelocityX
    {
        get => Vector2.Dot(m_Rigidbody.linearVelocity, Right);
        set
        {
            // Keeps the normal component and replaces only the tangent one.
            m_Rigidbody.linearVelocity = Vector2.Dot(m_Rigidbody.linearVelocity, Up) * Up + value * Right;
        }
    }
    
    public float VelocityY
    {
        get => Vector2.Dot(m_Rigidbody.linearVelocity, Up);
        set
        {
            // Keeps the tangent component and replaces only the normal one.
            m_Rigidbody.linearVelocity = Vector2.Dot(m_Rigidbody.linearVelocity, Right) * Right + value * Up;
        }
    }

    // xoy
    public Vector2 Velocity
    {
        // Rotates velocity by -Angle, so x is the Right component and y the Up component; the
        // setter applies the inverse rotation.
        get => Unity.Mathematics.math.mul(TransferMat, m_Rigidbody.linearVelocity);
        set => m_Rigidbody.linearVelocity = Unity.Mathematics.math.mul(value, TransferMat);
    }

    private void FixedUpdate()
    {
        // 解决方向改变时的抖动
        if (rotationLock)
        {
            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, Angle);
        }
    }

    private void Awake()
    {
        m_Rigidbody = GetComponent<Rigidbody2D>();
        // 注册到其他发生器，因为要求同一层的发生器不能互相吸引，只用注册到 main 的重力场
        StaticGravity[] staticGravities = GameObject.FindObjectsByType<StaticGravity>(FindObjectsSortMode.None);

        foreach (var staticGravity in staticGravities)
        {
            staticGravity.RegisterRigidbody(m_Rigidbody);

            if (mainGrivitySource == null)
            {
                mainGrivitySource = staticGravity;
            }
        }

    }

    private void OnDestroy()
    {
        StaticGravity[] staticGravities = GameObject.FindObjectsByType<StaticGravity>(FindObjectsSortMode.None);
        mainGrivitySource = null;

        foreach (var staticGravity in staticGravities)
        {
            // Skips sources already destroyed before this object.
            if (!Unity.VisualScripting.UnityObjectUtility.IsDestroyed(staticGravity))
            {
                staticGravity.UnregisterRigidbody(m_Rigidbody);
            }
        }
    }
}
