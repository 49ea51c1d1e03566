namespace Talsaren.State
{
	/// <summary>
	/// Hero states: the first four share AiState's numbers, since both drive one state machine.
	/// </summary>
	public enum StateType
	{
		Idle = AiState.Idle,
		Chase = AiState.Chase,
		Attack = AiState.Attack,
		Dead = AiState.Dead,
		Control,
		Follow,
		Magic
	}
}
