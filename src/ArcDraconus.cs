/*
 * Hero that alternates between two attack animations. Each landed hit flips AttackNo between 0 and
 * 1, and entering the attack state resets it to 0.
 */
using UnityEngine;

public class ArcDraconus : HeroController
{
    int _attackNo;
    protected override void OnAttackHit() {
        base.OnAttackHit();
        _attackNo = ++_attackNo % 2;
        _anim.SetInteger("AttackNo", _attackNo);
    }
    
    protected override void EnterAttack() {
        base.EnterAttack();
        _attackNo = 0;
        _anim.SetInteger("AttackNo", _attackNo);
    }
}
