using UnityEngine;

/// <summary>
/// Command record. Each constructor sets only one target, and the other keeps its default: a null
/// TargetChar or Vector3.zero.
/// </summary>
public struct CharAction
{
    /// <summary>
    /// : this() zeroes every field first, which a struct constructor needs before it can set
    /// auto-properties.
    /// </summary>
    public CharAction(CharActionType actionType, CharStatus targetChar) : this()
    {
        ActionType = actionType;
        TargetChar = targetChar;
    }

    public CharAction(CharActionType actionType, Vector3 targetPoint) : this()
    {
        ActionType = actionType;
        TargetPoint = targetPoint;
    }

    /// <summary>
    /// Current action of the character that works as a command
    /// </summary>
    public CharActionType ActionType { get; private set; }

    /// <summary>
    /// Used when the command is one of the target required ones, must be not null
    /// </summary>
    public CharStatus TargetChar { get; private set; }

    /// <summary>
    /// Used when the command is one of the target point required ones
    /// </summary>
    public Vector3 TargetPoint { get; private set; }
}
