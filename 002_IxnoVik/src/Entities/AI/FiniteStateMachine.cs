using Microsoft.Xna.Framework;
using FlatRedBall;
using FlatRedBall.Math.Geometry;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Color = Microsoft.Xna.Framework.Color;

using FlatRedBall.Instructions;
using System.Xml.Serialization;

using Microsoft.Xna.Framework.Audio;

using IxnoVik.Screens;
using IxnoVik.Entities;
using FlatRedBall.Math;
namespace IxnoVik.Entities.AI
{
	// message-driven state-machine
	public class FiniteStateMachine
	{
	    private const int FSM_MAX_STACK = 4;
		private const int FSM_MAX_STATE = 40;

		private const int EVENT_Update = 0;
		private const int EVENT_Enter = 1;
		private const int EVENT_Exit = 2;


        private const int SAFETY_COUNT = 10;

		// accessors
		public int CurrentState { get { return _current_state; } }
		public int PreviousState { get { return _previous_state; } }
		public int NextState { get { return _next_state; } }

		public bool WillChangeState() { return _state_change; }

		public float GetTimeElapsedInCurState() { return _time_elapsed_in_current_state; }
		public void ResetTimeElapsedInCurState(float reset_state_time) { _time_elapsed_in_current_state = reset_state_time; }
		
		// variables
		private int _current_state;
		private int _previous_state;
		private int _next_state;
		private bool _state_change;

		private float _time_elapsed_in_current_state;

		private int[] _stack;
		private int _stack_size;
		private bool _lock_state_change;

		public State[] StatesArray;
		
		public FiniteStateMachine()
		{
			_stack = new int[FSM_MAX_STACK];
			StatesArray = new State[FSM_MAX_STATE]; 
			_lock_state_change = false;

			Reset();
		}

		~FiniteStateMachine( )
		{
		}

		// used to reset all states to 0. Usually, called in class constructor
		public void Reset( )
		{
			// The lock and StatesArray are kept.
			_previous_state = 0;
			_current_state = 0;
			_next_state = 0;
			_state_change = false;
			_stack_size = 0;

			_time_elapsed_in_current_state = 0;

		}

		// used to initialize the FSM with a state.
		public void FirstInit(int init_state, float init_state_time  )
		{
			// No Exit runs for the state being replaced.
			_previous_state = _current_state;
			_current_state = init_state;
			_state_change = false;
			_next_state = 0;
			_stack_size = 0;

			_time_elapsed_in_current_state = init_state_time;

			Process(EVENT_Enter);
		}
		
		// used to only call FSM updates
		public void Update( )
		{
            // Time only advances and states only update while a screen exists and is not paused.
            if (ScreenManager.CurrentScreen!=null&&!ScreenManager.CurrentScreen.IsPaused)
			{
                _time_elapsed_in_current_state += TimeManager.SecondDifference;
				Process(EVENT_Update);
			}

		}

		/// <summary>
		/// This ignores the lock and the same-state check, so forcing the current state runs its
		/// Exit and Enter again.
		/// </summary>
		public void ForceSetState(int newState)
		{
            _state_change = true;
            _next_state = newState;
		}
		
		// used to set the next state
		public void SetState(int newState)
		{
			// Ignored while locked or when newState is already current.
			if(false == _lock_state_change && _current_state != newState)
			{
				_state_change = true;
				_next_state = newState;
			}


		}


		// should be called lock_change == true, to lock state changes until this function is
		// recalled with lock_change = false. If FSM is locked and SetState(...) function is called then
		// it will be ignored.
		public void ForceSetStateAndLock(int newState, bool lock_change)
		{
			_lock_state_change = lock_change;

			_state_change = true;
            _next_state = newState;
		}

		public void SetStateAndLock(int newState, bool lock_change)
		{
			// The lock is set before the change, so this call itself is never blocked by an
			// earlier lock.
			_lock_state_change = lock_change;

			if(_current_state != newState)
			{
				_state_change = true;
				_next_state = newState;
			}

		}
		
		// this method will push the current state to the stack.. and
		// will change the state to the new state.
		public void PushState(int newState)
		{
			// The stack holds FSM_MAX_STACK (4) entries; a fifth push without a pop throws
			// IndexOutOfRangeException. The current state is pushed even if the lock makes
			// SetState ignore the change.
			_stack[_stack_size++] = _current_state;
			SetState(newState);
		}

		public void PopState()
		{
			// Needs at least one earlier PushState.
			SetState(_stack[--_stack_size]);
		}
		
		private bool States(int event_state, int state)
		{
		    // Indices must be below FSM_MAX_STATE (40). An empty slot returns false and is
		    // skipped.
		    if (state >= 0)
			{
				if(state == _current_state)  // if the state coming in is the current state
				{
					if (event_state == EVENT_Enter)
					{

						if(null != StatesArray[_current_state])
						{
							StatesArray[_current_state].Enter();               // go set the state
							return true;
						}
						else
                            return false;                         // _NB_ no case found!		

					}
					else if (event_state == EVENT_Update)
					{
						if(null != StatesArray[_current_state])
						{
							StatesArray[_current_state].Update();
							return true;
						}
						else
							return false;   // _NB_ no case found!
					}
					else if (event_state == EVENT_Exit)
					{
						if(null != StatesArray[_current_state])
						{
							StatesArray[_current_state].Exit();
							return true;
						}
						else
							return false;   // _NB_ no case found!			
					}
				} // if current state
				else
					return false;
			}
			else
				return false;

			return false;
		}
	
		private
		void Process(int event_state)
		{
            States(event_state, _current_state);

            int safety_count = SAFETY_COUNT;

            // At most 10 transitions run per call: --safety_count goes 9 down to 0. If Enter keeps
            // requesting changes, the last request stays pending for the next Process.
            while (_state_change && 0 <= --safety_count )
            {
                _state_change = false;

                // Exit runs while CurrentState is still the old state. Enter then sees
                // PreviousState set and the timer at zero.
                States(EVENT_Exit, _current_state);
                _previous_state = _current_state;
                _current_state = _next_state;
                _time_elapsed_in_current_state = 0;
                States(EVENT_Enter, _current_state);
            }

		}

	}

	public abstract class State
	{
	    private int _index;
		/// <summary>
		/// Static, so every State sees the machine passed to the most recently constructed State.
		/// </summary>
		protected static FiniteStateMachine Agent;

        public abstract string GetName();

		public abstract void Enter();
		public abstract void Update();
		public abstract void Exit();
		
		public State(FiniteStateMachine agent, int index)
		{
		    Agent = agent;
	        _index = index;
		}

		~State()
		{
		}

		public int GetIndex()
		{
		    return _index;
		}
	}
}
