/*
 * Runs the boss's trap turn between chasing moves and detects the end of phase 1 of the fight. On
 * entry, when the LifeLost budget has run out, the budget is refilled, LerpVelocity rises, the
 * trap pool shifts and NbHitPhase1 counts the hit. Tetrominos in their shield reaction are then
 * sent back, and Update waits for them before returning to chasing. Otherwise one trap is picked
 * from the pool and held for TRAP_DURATION, and the re-entry that follows returns to chasing. A
 * third hit sends the boss to the waiting state instead.
 */
using System;
using FlatRedBall.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall;

namespace IxnoVik.Entities.AI
{
	internal class QuanticPreparing : State
	{
		#region Constants
		private const float DEFAULT_DURATION = 0.5f;
		private const float TRAP_DURATION = 2.5f;
		private const int MIN_TRAP = 1;
		private const int MAX_TRAP = 2;
		private const int MAX_TRAP_PHASE = 2;
		private const int NB_HIT_TO_CHANGE_PHASE = 3;
		#endregion

		#region Fields
		private QuanticBossAgent _current_agent;
		/// <summary>
		/// Number of tetrominos ordered back on the last hit; _nb_tetro_back counts those that have
		/// since arrived, and phase 0 ends when the two match.
		/// </summary>
		int _nb_tetro;
		int _nb_tetro_back;
		/// <summary>
		/// Traps prepared in the current visit; phase 4 resets it before going back to chasing.
		/// </summary>
		int _nb_trap;
		int _phase;
		int _trap_type;
		/// <summary>
		/// Bounds for Random.Next on the trap type, with the upper bound excluded. The range 0 to 3
		/// gives types 0 to 2, and each hit shifts both bounds by 2, giving types 2 to 4 and then 4
		/// to 6.
		/// </summary>
		int _min_trap_index;
		int _max_trap_index;
		/// <summary>
		/// Pending king-trap stages: Enter sets them for trap 6, and Update clears them one at a
		/// time.
		/// </summary>
		bool _trap6;
		bool _trap7;
		bool _trap8;
		#endregion

		#region Properties
		public override string GetName()
		{
			return "QuanticPreparing";
		}
		#endregion

		#region Methods
		public QuanticPreparing(FiniteStateMachine agent)
			:
			base(agent, QuanticBossAgent.STATE_PREPARING)
		{
			_current_agent = State.Agent as QuanticBossAgent;
			_nb_tetro = 0;
			_phase = 0;
			_nb_tetro_back = 0;
			_trap6 = true;
			_trap7 = true;
			_trap8 = true;
			_min_trap_index = 0;
			_max_trap_index = 3;
		}

		public override void Enter()
		{
			// If the boss lost enough health, comeback in base position
			if (_phase == 0)
			{
				if(_current_agent.AI.Boss.LifeLost <= 0f)
				{
					// The budget is refilled to 300, so the next hit is counted after the boss
					// loses that much again; each hit also adds 2 to LerpVelocity.
					_current_agent.AI.Boss.LifeLost = 300f;
					_current_agent.AI.LerpVelocity += 2f;
					_min_trap_index += 2;
					_max_trap_index += 2;
					_current_agent.AI.NbHitPhase1++;
					if (_current_agent.AI.NbHitPhase1 >= NB_HIT_TO_CHANGE_PHASE)
						return;
					_nb_tetro = 0;

					// Check number of tetromino
					for (int i = 0; i < 4; ++i)
					{
						if (_current_agent.AI.TetroAgent[i].CurrentState == Enemies.TetrominoAgent.STATE_SHIELD_REACTION)
						{
							_nb_tetro++;
							_current_agent.AI.TetroAgent[i].OrderGoBack = true;
						}
					}

					// No tetro in activation, no need to wait
					if (_nb_tetro == 0)
					{
						// With no tetromino to wait for, the phase 1 block below runs in this same
						// Enter call, so a trap follows the hit at once.
						_phase = 1;
					}
					else
					{
						// Launch sound
						_current_agent.AI.Boss.PlayBackWallFx();
					}
				}
				else
				{
					_phase = 1;
				}
			}
			
			// Prepare the trap
			if (_phase == 1 && _current_agent.AI.NbHitPhase1 < NB_HIT_TO_CHANGE_PHASE)
			{
				// Random.Next(1, 2) always returns 1, so one trap is prepared per visit. The first
				// Enter in phase 1 finds _nb_trap at 0 and goes on; the re-entry after the trap
				// finds 1 and goes to phase 4.
				if(_nb_trap >= FlatRedBallServices.Random.Next(MIN_TRAP, MAX_TRAP))
				{
					_phase = 4;
					return;
				}

				++_nb_trap;

				_trap_type = FlatRedBallServices.Random.Next(_min_trap_index, _max_trap_index);

				if (_trap_type == 0)
				{
					SP_Game.AudioManager.PlaySound("Boss06_Ground_Shake_01");
					_current_agent.AI.BossGM.PrepareRookTrap();
				}
				else if (_trap_type == 1)
				{
					SP_Game.AudioManager.PlaySound("Boss06_Ground_Shake_01");
					_current_agent.AI.BossGM.PrepareQueenTrap();
				}
				else if (_trap_type == 2)
				{
					SP_Game.AudioManager.PlaySound("Boss06_Ground_Shake_01");
					_current_agent.AI.BossGM.PrepareCheckerboardTrap();
				}
				else if (_trap_type == 3)
				{
					_current_agent.AI.BossGM.PrepareSmallSquareTrap();
					SP_Game.AudioManager.PlaySound("Boss06_Ground_Shake_01");
				}
				else if (_trap_type == 4)
				{
					SP_Game.AudioManager.PlaySound("Boss06_Ground_Shake_01");
					_current_agent.AI.BossGM.PrepareBigSquareTrap();
				}
				else if (_trap_type == 5)
				{
					SP_Game.AudioManager.PlaySound("Boss06_Ground_Shake_01");
					_current_agent.AI.BossGM.PrepareTetroTrap();
				}
				else if (_trap_type == 6)
				{
					// _trap8 holds what PrepareKingTrap returns, so the fourth stage runs only
					// when that call reports true.
					_trap6 = true;
					_trap7 = true;
					_trap8 = _current_agent.AI.BossGM.PrepareKingTrap();
				}

				_current_agent.AI.BossGM.CameraShake = 2f;
				_current_agent.AI.BossGM.CameraShakePower = 0.1f;
			}
		}

		public override void Update()
		{
			// This check runs before any phase, so the third hit takes priority over a pending
			// trap; the count is reset and LifeLost set to 800 before the switch.
			if(_current_agent.AI.NbHitPhase1 >= NB_HIT_TO_CHANGE_PHASE)
			{
				_current_agent.AI.NbHitPhase1 = 0;
				_current_agent.AI.Boss.LifeLost = 800f;
				_current_agent.SetState(QuanticBossAgent.STATE_WAITING);
				return;
			}

			if (_phase == 0)
			{
				// Waiting for all tetros back
				for (int i = 0; i < 4; ++i)
				{
					// OrderGoBack is cleared once a tetromino has been counted, so it is not
					// counted again on later frames.
					if (_current_agent.AI.TetroAgent[i].IsBack && _current_agent.AI.TetroAgent[i].OrderGoBack)
					{
						_current_agent.AI.TetroAgent[i].OrderGoBack = false;
						_nb_tetro_back++;
					}
				}

				// All tetros back
				if (_nb_tetro_back == _nb_tetro)
				{
					// Reached only after a hit that sent tetrominos back; no trap is prepared for
					// that hit, and the boss goes straight back to chasing.
					_phase = 0;
					_trap6 = false;
					_trap7 = false;
					_trap8 = false;
					_nb_tetro_back = 0;
					_nb_tetro = 0;

					// Pause sound
					_current_agent.AI.Boss.PauseBackWallFx();
					_current_agent.SetState(QuanticBossAgent.STATE_CHASING);
				}
			}
			else if (_phase == 1)
			{
				if (_trap_type == 6)
				{
					// King-trap stages come 1.5 s apart, and each one resets the timer and returns
					// so only one stage runs per frame. Stages 2, 3 and, when _trap8 is set, 4 are
					// followed by TRAP_DURATION before the restore: 7 s in all with four stages,
					// or 5.5 s with three.
					if (_trap6 && _current_agent.GetTimeElapsedInCurState() >= 1.5f)
					{
						_trap6 = false;
						_current_agent.ResetTimeElapsedInCurState(0f);
						_current_agent.AI.BossGM.PrepareKingTrap2();
						return;
					}
							
					if (_trap7 && _current_agent.GetTimeElapsedInCurState() >= 1.5f)
					{
						_trap7 = false;
						_current_agent.ResetTimeElapsedInCurState(0f);
						_current_agent.AI.BossGM.PrepareKingTrap3();
						return;
					}

					if (_trap8 && _current_agent.GetTimeElapsedInCurState() >= 1.5f)
					{
						_trap8 = false;
						_current_agent.ResetTimeElapsedInCurState(0f);
						_current_agent.AI.BossGM.PrepareKingTrap4();
						return;
					}

					if (_current_agent.GetTimeElapsedInCurState() >= TRAP_DURATION)
					{
						// _phase is kept at 1, so the re-entry runs the trap-count check, which
						// leads to phase 4.
						_phase = 1;
						_current_agent.AI.RestoreBigTetro();
						_current_agent.ForceSetState(QuanticBossAgent.STATE_PREPARING);
					}
				}
				else
				{
					if (_current_agent.GetTimeElapsedInCurState() >= TRAP_DURATION)
					{
						_phase = 1;
						_current_agent.AI.RestoreBigTetro();
						_current_agent.ForceSetState(QuanticBossAgent.STATE_PREPARING);
					}
				}
			}
			else if (_phase == 4)
			{
				// The counters and king-trap flags are cleared, so the next visit starts with
				// phase 0's hit check and a fresh trap count.
				_nb_trap = 0;
				_phase = 0;
				_trap6 = false;
				_trap7 = false;
				_trap8 = false;
				_current_agent.SetState(QuanticBossAgent.STATE_CHASING);
			}
		}

		public override void Exit()
		{
		}
		#endregion
	}
}
