/// <summary>
/// Kind of a queued command: a move to a point or a spell on a character.
/// </summary>
public enum CharActionType
{
    Move, Magic
}
