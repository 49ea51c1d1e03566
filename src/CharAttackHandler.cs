/*
 * Relays an attack-finished signal to the subscribers of OnAttackDone, and does nothing when none
 * are registered.
 */
using UnityEngine;

public class CharAttackHandler : MonoBehaviour {
    
    public event System.Action OnAttackDone;

    public void AttackDone() {
        if (OnAttackDone != null) {
            OnAttackDone();
        }
    }
}
