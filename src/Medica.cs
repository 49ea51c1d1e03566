/*
 * Healer variant of HeroController whose spell restores health instead of dealing damage. It heals
 * its target by MagicPower at the end of each cast animation until the target is full.
 */
using Talsaren.State;
using UnityEngine;

public class Medica : HeroController
{
    private bool _isHealing;

    public override void Awake()
    {
        base.Awake();

        // new state
        _stateMachine.AddState((int)StateType.Magic, UpdateMagic, EnterMagic, LeaveMagic);
    }

    protected override void OnMagicHit()
    {
        if (_actionQueue.Count > 0)
        {
            DoQueuedAction();
        }
    }

    protected override void UpdateMagic()
    {
        // Turns to face the target only while that target is alive and wounded.
        if (_curTarget == null || _curTarget.IsAlive == false || _curTarget.CurrentHealth >= _curTarget.Health)
        {
        }
        else
        {
            transform.LookAt(_curTarget.transform.position);
        }
    }
    protected override void OnMagicAnimDone()
    {
        if (_curTarget == null || _curTarget.IsAlive == false)
        {
            _stateMachine.NextStateId = (int)StateType.Idle;
        }
        else
        {
            _curTarget.Healed(_stat.MagicPower);

            // Once full, health is restored to the maximum, the target is dropped and the healer
            // goes Idle; otherwise DecideTarget runs.
            if (_curTarget.CurrentHealth >= _curTarget.Health)
            {
                _curTarget.RestoreHealth();
                _curTarget = null;
                _stateMachine.NextStateId = (int)StateType.Idle;
            }
            else
            {
                DecideTarget();
            }
        }
    }
}
