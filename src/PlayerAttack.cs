/*
 * Player hitbox. When its trigger touches a collider tagged attackTag whose parent holds another
 * PlayerAttack, that object's Character takes damage from this attack. Force and damage are read
 * from global settings on every access.
 */
using UnityEngine;

public class PlayerAttack : Attack
{
    protected float m_AttackForce => GlobalSettings.SO.playerAttackForce;
    protected float m_Damage => GlobalSettings.SO.playerAttackSodaDamage;
    protected Rigidbody2DRegister m_RbRegister;

    public override float AttackForce => m_AttackForce;
    public override float Damage => m_Damage;

    public string attackTag = "Player";

    protected virtual void OnTriggerEnter2D(Collider2D collider)
    {
        var otherAttack = collider.GetComponentInParent<PlayerAttack>();
        if (collider.CompareTag(attackTag) && otherAttack != null && otherAttack != this)
        {
             // TryGetComponent looks on the other PlayerAttack's own object, not on the
             // collider's.
             if(otherAttack.TryGetComponent<Character>(out var character))
             {
                character.TryTakeDamage(this);
             }
        }
    }

    protected virtual void Awake()
    {
        m_RbRegister = GetComponent<Rigidbody2DRegister>();
    }
}
