/*
 * Base component holding a display name and a level, with empty virtual hover and click hooks for
 * subclasses.
 */
using UnityEngine;
using Talsaren;

public class AcademyObject : MonoBehaviour {
    public string Name;
    public int Level = 1;

    protected virtual void OnHoverIn() {

    }

    protected virtual void OnHoverOut() {

    }

    protected virtual void Onclick() {

    }
}
