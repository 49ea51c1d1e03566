/*
 * Base spell behaviour whose virtual Apply subclasses override; by default it only logs.
 */
using UnityEngine;

public class SpellBehaviour : MonoBehaviour
{
    public virtual void Apply()
    {
        Debug.Log("apply spell behaviour");
    }
}
