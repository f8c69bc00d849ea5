/*
 * Tuning asset read through GlobalSettings. It holds gravity values, player movement and attack
 * values, charge levels and soda limits, plus linear K·x+B coefficients for poop force, soda cost,
 * hit force and damage.
 */
using UnityEngine;

public class GlobalSettingsSO : ScriptableObject
{
    [Header("引力设置")]
    [Tooltip("引力常数")]
    public float gravitationalConstant;

    /// <summary>
    /// Example: with K 0.5 and B 2, a real distance of 10 becomes 7.
    /// </summary>
    [Header("距离 = 真实距离 * K + B")]
    [Tooltip("距离系数 K")]
    public float distanceScale_K;
    [Tooltip("距离常数 B")]
    public float distanceScale_B;

    [Tooltip("星球质量")]
    public float planetMass;

    // 玩家
    [Header("玩家设置基本")]
    [Tooltip("玩家质量")]
    public float playerMass;
    [Tooltip("玩家重力因数")]
    public float playerGrivatyScale;
    [Tooltip("玩家移动速度")]
    public float playerMoveSpeed;
    [Tooltip("玩家跳跃力量")]
    public float playerJumpForce;
    [Tooltip("玩家攻击力")]
    public float playerAttackForce;
    [Tooltip("玩家攻击汽水消耗量")]
    public float playerAttackSodaConsumption;
    [Tooltip("玩家攻击对方汽水消耗")]
    public float playerAttackSodaDamage;
    [Tooltip("玩家无敌时间")]
    public float playerInvulnerableDuration;

    // 蓄力
    [Tooltip("玩家最大充能")]
    public float playerChargeTimeMax;
    [Tooltip("蓄力等级")]
    public float[] playerChargeTimeLevel;

    // 喷射
    [Header("喷射力 = K * 蓄力时间 + B")]
    public float playerPoopForce_K;
    public float playerPoopForce_B;
    [Header("消耗汽水量 = K * 蓄力时间 + B")]
    public float playerPoopSodaConsumption_K;
    public float playerPoopSodaConsumption_B;
    /// <summary>
    /// Example: with K 2 and B 1, a speed difference of 3 gives a hit force of 7.
    /// </summary>
    [Header("冲击力 = K * 撞击速率差 + B")]
    public float playerPoopHitForce_K;
    public float playerPoopHitForce_B;
    [Header("对方消耗汽水量 = K * 撞击速率差 + B")]
    public float playerPoopSodaDamage_K;
    public float playerPoopSodaDamage_B;
    /// <summary>
    /// Same form as Character's m_SodaStability_K and B fields: with K 1 and B 1, a consumption of
    /// 0.5 scales knockback by 1.5.
    /// </summary>
    [Header("冲击力系数 = K * 汽水消耗量 + B")]
    public float playerSodaStability_K;
    public float playerSodaStability_B;

    // 汽水
    [Tooltip("玩家最大汽水量")]
    public float playerSodaValueMax;
    [Tooltip("玩家初始汽水量")]
    public float playerSodaValueInit;
    [Tooltip("玩家自动恢复其水速度")]
    public float playerSodaAutoRecoverSpeed;
}
