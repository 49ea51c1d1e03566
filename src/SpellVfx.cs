/*
 * Fades this sprite's alpha to 0 over 0.2 seconds, then destroys its parent, taking this object
 * with it.
 */
using UnityEngine;
using Z.Tools.ZTween;

public class SpellVfx : MonoBehaviour {
    public void Delete() {
        ZTweenManager.SpriteRendererAlphaCrossFadeTo(GetComponent<SpriteRenderer>(), 0, 0.2f, true)
            .SetOnFinish(() => {
                Destroy(transform.parent.gameObject);
            });
    }
}
