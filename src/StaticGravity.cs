/*
 * Pulls registered Rigidbody2Ds toward this object with an inverse-square force on every fixed
 * step. Bodies join and leave through RegisterRigidbody and UnregisterRigidbody. The set holds
 * each body at most once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;


public class StaticGravity : MonoBehaviour
{
    private HashSet<Rigidbody2D> m_Rigidbodies;

    #region 当前参数

    private float m_Mass => GlobalSettings.SO.planetMass;
    private float m_GravitationalConstant => GlobalSettings.SO.gravitationalConstant;

    private float m_DistanceScale_K => GlobalSettings.SO.distanceScale_K;
    private float m_DistanceScale_B => GlobalSettings.SO.distanceScale_B;

    #endregion

    /// <summary>
    /// 注册对某一刚体施加重力。
    /// 静态获取，需要由当前物体的ColliderTrigger注册添加
    /// </summary>
    /// <param name="targetRigidbody">目标刚体</param>
    public void RegisterRigidbody(Rigidbody2D targetRigidbody)
    {
        // Created on first registration, so no setup step is needed before registering.
        m_Rigidbodies ??= new HashSet<Rigidbody2D>();
        
        m_Rigidbodies.Add(targetRigidbody);
    }

    /// <summary>
    /// 注销对某一刚体施加重力。
    /// 静态获取，需要由当前物体的ColliderTrigger注册添加
    /// </summary>
    /// <param name="targetRigidbody">目标刚体</param>
    public void UnregisterRigidbody(Rigidbody2D targetRigidbody)
    {
        // Removing before any registration, or removing an unknown body, does nothing.
        m_Rigidbodies?.Remove(targetRigidbody);
    }

    /// <summary>
    /// 刚体更新操作， 用于显示悬浮板在刚体更新时的重力场影响
    /// </summary>
    private void FixedUpdate()
    {
        AddGravity(Time.fixedDeltaTime);
    }
    
    /// <summary>
    /// 对注册的刚体施加重力
    /// </summary>
    private void AddGravity(float deltaTime)
    {
        // Shared by all bodies in this step: step time times G times the planet mass.
        var forceConstant = deltaTime * m_GravitationalConstant * m_Mass;
        
        if (m_Rigidbodies == null)
        {
            return;
        }
        foreach (var rb in m_Rigidbodies)
        {
            // Skips destroyed bodies and kinematic or static ones.
            if (rb != null && rb.bodyType == RigidbodyType2D.Dynamic)
            {
                // 施加重力公式 Gm1m2/r^2

                Vector2 direction = (Vector2)transform.position - rb.position;
                direction = direction.normalized;

                // Scaled linearly; a positive B keeps the divisor away from zero at the centre.
                // For example, a raw distance of 2 with K=1 and B=0.5 gives 2.5.
                float distance = (rb.position - (Vector2)transform.position).magnitude * m_DistanceScale_K + m_DistanceScale_B;
                
                // For example, dt 0.02, G 10, planet mass 100, gravityScale 1, body mass 1 and
                // distance 2 give 20*1/4 = 5 toward the centre.
                Vector2 force = forceConstant * rb.gravityScale * rb.mass / distance / distance * direction;

                rb.AddForce(force);
            }
        }
    }
}
