/*
 * Enemy character with no extra on-hit effect; on death it spawns a death VFX before the base
 * despawn runs.
 */
using UnityEngine;

public class EnemyAI : CharBase
{
    public override void Awake() {
        base.Awake();
    }

    protected override void OnAttackHit() {
    }

    protected override void EnterDead() {
        Talsaren.Singleton<BattleController>.Instance.GenerateVfx(BattleController.VFXType.Die, transform.position);
        base.EnterDead();
    }
}
