/*
 * When its animator state exits, finds the CharAttackHandler on the animator's object or a parent
 * and raises its attack-done event, which CharBase handles to resolve the hit.
 */
using UnityEngine;

public class AttackAnim : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        CharAttackHandler charAttack = animator.GetComponentInParent<CharAttackHandler>();
        if(charAttack!=null) {
            charAttack.AttackDone();
        }
    }
}
