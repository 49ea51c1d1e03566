/*
 * Spell behaviour whose Apply override only writes a log message.
 */
using UnityEngine;

public class FireBallBehaviour : SpellBehaviour
{
    public override void Apply()
    {
        Debug.Log("burn");
    }
}
