/*
 * Every frame, maps the state playing on layer 0 of the first Animator in this object or its
 * children to a label, then logs the label, the run of consecutive frames it has lasted, and the
 * state's normalized time.
 */
using UnityEngine;

/// <summary>
/// attached ini ke object
/// </summary>
/// 
public class AnimDebugLog : MonoBehaviour
{
    int _counter;
    Animator _anim;
    string cur = string.Empty;
    string last = string.Empty;

    void Awake()
    {
        _anim = GetComponentInChildren<Animator>();

    }

   void Update()
    {
        DebugAnim();
    }

    void DebugAnim()
    {
        var animationInfo = _anim.GetCurrentAnimatorStateInfo(0);

        // States not named here share the catch-all label, so moving between two of them keeps the
        // count running.
        if (animationInfo.IsName("Idle Down")) cur = "== idle down";
        else if (animationInfo.IsName("Idle Right")) cur = "== idle right";
        else if (animationInfo.IsName("Idle Up")) cur = "== idle up";
        else if (animationInfo.IsName("Idle Left")) cur = "== idle left";
        else if (animationInfo.IsName("Attack Down 1")) cur = "== slash down 1";
        else if (animationInfo.IsName("Attack Right 1")) cur = "== slash right 1";
        else if (animationInfo.IsName("Attack Up 1")) cur = "== slash up 1";
        else if (animationInfo.IsName("Attack Left 1")) cur = "== slash left 1";
        else if (animationInfo.IsName("Attack Down 2")) cur = "== slash down 2";
        else if (animationInfo.IsName("Attack Right 2")) cur = "== slash right 2";
        else if (animationInfo.IsName("Attack Up 2")) cur = "== slash up 2";
        else if (animationInfo.IsName("Attack Left 2")) cur = "== slash left 2";
        else if (animationInfo.IsName("Decide Attack")) cur = "== decide attack";
        else if (animationInfo.IsName("Walk Down")) cur = "== walk down";
        else if (animationInfo.IsName("Walk Right")) cur = "== walk right";
        else if (animationInfo.IsName("Walk Up")) cur = "== walk up";
        else if (animationInfo.IsName("Walk Left")) cur = "== walk left";
        else cur = "== lalala";

        // Incrementing before the comparison makes a new label log 0, then 1, 2 and so on; on the
        // first frame last is empty, so the count also starts at 0.
        _counter++;

        if(cur != last) _counter = 0;


        Debug.Log(cur + " " + _counter + " " + animationInfo.normalizedTime);

        last = cur;
        
    }
    
}
