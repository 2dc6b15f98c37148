/*
 * Moves the boss from spot to spot on a timed cycle and hands over to the trap state once NbMoves
 * reaches MaxMoves. Enter acts on the current _phase. In phase 0 it picks a destination, or it
 * switches to phase 2 when CheckWall reports a wall and to phase 3 when the move limit is reached.
 * In phase 1 it prepares the lerp. Update waits 0.75 s, lerps, refreshes textures and re-enters
 * for the next move.
 */
using System;
using FlatRedBall.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall;

namespace IxnoVik.Entities.AI
{
	internal class QuanticChasing : State
	{
		#region Constants
		private const float DEFAULT_DURATION = 0.75f;
		#endregion

		#region Fields
		private QuanticBossAgent _current_agent;
		int _phase;
		#endregion

		#region Properties
		public override string GetName()
		{
			return "QuanticChasing";
		}
		#endregion

		#region Methods
		public QuanticChasing(FiniteStateMachine agent)
			:
			base(agent, QuanticBossAgent.STATE_CHASING)
		{
			_current_agent = State.Agent as QuanticBossAgent;
			_phase = 0;
		}

		public override void Enter()
		{
			if (_phase == 0)
			{
				if (_current_agent.AI.CheckWall())
				{
					_phase = 2;
					return;
				}

				if(_current_agent.AI.NbMoves >= _current_agent.AI.MaxMoves)
				{
					_phase = 3;

					// Random.Next excludes its upper bound, so MaxMoves becomes 3 to 6 with no
					// hits, 2 to 4 after one hit and 1 to 2 after two; any other NbHitPhase1 keeps
					// the old value.
					if(_current_agent.AI.NbHitPhase1 == 0)
						_current_agent.AI.MaxMoves = FlatRedBallServices.Random.Next(3, 7);
					else if (_current_agent.AI.NbHitPhase1 == 1)
						_current_agent.AI.MaxMoves = FlatRedBallServices.Random.Next(2, 5);

					if (_current_agent.AI.NbHitPhase1 == 2)
						_current_agent.AI.MaxMoves = FlatRedBallServices.Random.Next(1, 3);
				}
				else
				{
					_current_agent.AI.ChooseDestination();
				}
			}
			else if (_phase == 1)
			{
				_current_agent.AI.PrepareLerp();
			}
		}

		public override void Update()
		{
			if (_phase == 0)
			{
				if (_current_agent.GetTimeElapsedInCurState() >= DEFAULT_DURATION)
				{
					_phase = 1;
					_current_agent.ForceSetState(QuanticBossAgent.STATE_CHASING);
				}
			}
			else if (_phase == 1)
			{
				if (_current_agent.AI.LerpPosition())
				{
					_phase = 0;
					_current_agent.AI.UpdateTextures();
					_current_agent.ForceSetState(QuanticBossAgent.STATE_CHASING);
				}
			}
			else if (_phase == 2)
			{
				// Phase 2 only waits for the boss to be back inside the boundary, then re-enters
				// so a new move is chosen.
				if (_current_agent.AI.IsInBoundary())
				{
					_phase = 0;
					_current_agent.ForceSetState(QuanticBossAgent.STATE_CHASING);
				}
			}
			else if (_phase == 3)
			{
				// _phase is reset before leaving, so the next entry into chasing starts with a
				// fresh move choice.
				_phase = 0;
				_current_agent.AI.NbMoves = 0;
				_current_agent.SetState(QuanticBossAgent.STATE_PREPARING);
			}
		}

		public override void Exit()
		{
		}
		#endregion
	}
}
