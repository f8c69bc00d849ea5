/*
 * Subclasses supply force and damage. With angle 0 and sign -1 the direction is (-1, 0), and
 * GetAttackForceVector scales that by AttackForce to get a knockback impulse.
 */
using UnityEngine;

public abstract class Attack : MonoBehaviour
{
    public abstract float AttackForce { get; }
    public abstract float Damage { get; }

    public virtual Vector2 GetAttackForceDirection(float angle, int sign)
    {
        float arcAngle = angle * Mathf.Deg2Rad;
        return new Vector2(Mathf.Cos(arcAngle), Mathf.Sin(arcAngle)) * sign;
    }

    public virtual Vector2 GetAttackForceVector(float angle, int sign)
    {
        return GetAttackForceDirection(angle, sign) * AttackForce;
    }

}
