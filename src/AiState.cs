/// <summary>
/// States of CharBase's state machine; StateType repeats these numbers for the hero's machine.
/// </summary>
public enum AiState
{
    Idle, Chase, Attack, Dead
}
