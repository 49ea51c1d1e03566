/*
 * Returns the child transform at the given index, or null when the index is at or past the child
 * count.
 */
using UnityEngine;

public class FollowPoints : MonoBehaviour {
    public Transform GetFollowTarget(int index) {
        Transform returnable = null;

        if(transform.childCount>index) {
            returnable = transform.GetChild(index);
        }

        return returnable;
    }
}
