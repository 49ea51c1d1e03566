/*
 * Runs a set of SimpleState entries keyed by integer id. Callers add states, set NextStateId, call
 * UpdateState to run the current state's update callback, and call LateUpdateState to apply a
 * switch. A switch runs the old state's leave callback and then the new state's enter callback.
 * AddState needs Awake to have created the list first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Talsaren.State
{
	public class SimpleStateMachine : MonoBehaviour
	{
		#region Delegate
		public delegate void EnterStateDelegate();
		public delegate void LeaveStateDelegate();
		public delegate void UpdateDelegate();
		#endregion

		#region Public Member
		public int NextStateId { get; set; }
		#endregion

		#region Public Property
		public int CurStateId { get { return(_curStateId); } }
		public int PrevStateId { get { return(_prevStateId); } }
		#endregion

		void Awake()
		{
				_stateList = new List<SimpleState>();
		}

		/// <summary>
		/// An unchanged id does nothing. An id with no registered state leaves _curState null, so
		/// no callbacks run until a known id is chosen.
		/// </summary>
		void ChangeState(int newStateId)
		{
				if (newStateId != _curStateId)
				{
						LeaveState();
						_prevStateId = _curStateId;
						_curStateId = newStateId;
						_curState = _stateList.Find(state => state.StateId == _curStateId);
						EnterState();
				}
		}

		void EnterState()
		{
				if (_curState != null)
				{
						if (_curState.OnEnterState != null)
						{
								_curState.OnEnterState();
						}
				}
		}

		void LeaveState()
		{
				if (_curState != null)
				{
						if (_curState.OnLeaveState != null)
						{
								_curState.OnLeaveState();
						}
				}
		}

		public bool AddState(SimpleState newState)
		{
				// A duplicate id logs a warning and leaves the list unchanged.
				if (_stateList.FindIndex(state => state.StateId == newState.StateId) >= 0)
				{
						Debug.LogWarning("State already registered.");
						return(false);
				}
				_stateList.Add(newState);
				return(true);
		}

		public bool AddState(int stateId, SimpleStateMachine.UpdateDelegate onUpdateState = null, SimpleStateMachine.EnterStateDelegate onEnterState = null, SimpleStateMachine.LeaveStateDelegate onLeaveState = null)
		{
				// Each state gets its own hidden child GameObject. If the id is a duplicate, that
				// object is destroyed again.
				GameObject newStateObj = new GameObject("state " + stateId);
				newStateObj.hideFlags = HideFlags.HideInHierarchy;
				SimpleState newState = newStateObj.AddComponent<SimpleState>();
				newState.Init(stateId, onUpdateState, onEnterState, onLeaveState);
				newStateObj.transform.parent = this.gameObject.transform;

				bool isSuccess = AddState(newState);
				if (isSuccess == false)
				{
						Destroy(newStateObj);	
						return(false);
				}
				return(true);
		}

		public void UpdateState()
		{
            if (_curState != null)					
            {
                		 if(_curState.OnUpdateState !=null	)_curState.OnUpdateState();
            }
		}

		public void LateUpdateState()
		{
            	ChangeState(NextStateId);
		}

		public void CleanUp()
		{
				foreach (SimpleState state in _stateList)
				{
						state.CleanUp();
				}

				_stateList.Clear();
				// After this, AddState or a switch to a new id throws a NullReferenceException.
				_stateList = null;
		}

		public bool IsCurrentState(int checkedState)
		{
				return(checkedState == _curStateId);
		}

		/// <summary>
		/// Starts at int.MinValue, so the first LateUpdateState with the default NextStateId of 0
		/// counts as a change and enters state 0.
		/// </summary>
		private int						_curStateId = int.MinValue;
		private int						_prevStateId;
		private SimpleState				_curState;
		private List<SimpleState>		_stateList;
	}
}
