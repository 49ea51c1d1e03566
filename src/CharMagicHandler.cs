/*
 * Relays a magic-finished signal to the subscribers of OnMagicDone, and does nothing when none are
 * registered.
 */
using UnityEngine;

public class CharMagicHandler : MonoBehaviour
{
    public event System.Action OnMagicDone;

    public void MagicDone()
    {
        if (OnMagicDone != null)
        {
            OnMagicDone();
        }
    }
}
