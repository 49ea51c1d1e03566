/*
 * When its animator state exits, finds the CharMagicHandler on the animator's object or a parent
 * and raises its magic-done event.
 */
using UnityEngine;

public class MagicAnim : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        CharMagicHandler charMagic = animator.GetComponentInParent<CharMagicHandler>();
        if(charMagic != null) {
            charMagic.MagicDone();
        }
    }
}
