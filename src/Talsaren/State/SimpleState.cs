/*
 * Holds one state's integer id and its optional enter, leave and update callbacks, which
 * SimpleStateMachine invokes after matching the state by StateId.
 */
using UnityEngine;

namespace Talsaren.State
{
	public class SimpleState : MonoBehaviour
	{
		protected SimpleStateMachine.EnterStateDelegate _onEnterState = null;
		protected SimpleStateMachine.LeaveStateDelegate _onLeaveState = null;
		protected SimpleStateMachine.UpdateDelegate	_onUpdateState = null;

		protected int _stateId;

		public SimpleStateMachine.EnterStateDelegate OnEnterState { get { return(_onEnterState); } }
		public SimpleStateMachine.LeaveStateDelegate OnLeaveState { get { return(_onLeaveState); } }
		public SimpleStateMachine.UpdateDelegate OnUpdateState { get { return(_onUpdateState); } }
		public int StateId { get { return(_stateId); } }

		
		/// <summary>
		/// Sets all four fields at once; any callback left out stays null, and the machine skips
		/// null callbacks.
		/// </summary>
		public void Init(int stateId, SimpleStateMachine.UpdateDelegate onUpdateState = null, SimpleStateMachine.EnterStateDelegate onEnterState = null, SimpleStateMachine.LeaveStateDelegate onLeaveState = null)
		
		{
				_stateId = stateId;
		
				_onUpdateState = onUpdateState;
				_onEnterState = onEnterState;
				_onLeaveState = onLeaveState;
		}

		/// <summary>
		/// Empty hook that SimpleStateMachine.CleanUp calls on each registered state; subclasses
		/// can override it.
		/// </summary>
		public virtual void CleanUp()
		{
		}
	}
}
