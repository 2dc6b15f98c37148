using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using IxnoVik.Entities.Enemies;
using NorroLor;

namespace IxnoVik.Entities.AI
{
    /// <summary>
    /// Drives the junk boss's pair of hands through a JunkHandBossAgent state machine; the hand
    /// states read and write the shared data kept here (the hands, the junk screen, clap and crush
    /// counters, touchability). Each time the head has lost another third of its life the hands are
    /// allowed to change phase: they finish their attack, go back to their attack positions, and
    /// report themselves available so the head can move the fight to its next phase.
    /// </summary>
    public class JunkBossHandAI : BaseAI, FlatRedBall.Graphics.IDestroyable
    {
        /// <summary>
        /// The fight has three phases; the hands may change phase each time the head drops below the
        /// next third of its life.
        /// </summary>
        private const int NB_PHASES = 3;

        public JunkBossHandEnemy Boss;
        public IxnoVik.Screens.JunkScreen BossGM;
        /// <summary>
        /// Whether the player's bullets hurt the hands (and through them the head).
        /// </summary>
        public bool CanBeTouch;
        public bool AllowChangePhase;
        /// <summary>
        /// Whether the head may throw barrels; the hands allow it once they leave their attack cycle.
        /// </summary>
        public bool AllowBarrel;
        public int NbClap;
        public int NbCrush;

        private JunkHandBossAgent _agent;

        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        public static new string ContentManagerName
        {
            get { return BaseAI.ContentManagerName; }
            set { BaseAI.ContentManagerName = value; }
        }

        public JunkBossHandAI(string contentManagerName) :
            this(contentManagerName, true)
        {
        }

        public JunkBossHandAI(string contentManagerName, bool addToManagers) :
            base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }

        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            base.InitializeEntity(addToManagers);
        }

        public override void AddToManagers(Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            CustomInitialize();
        }

        public override void Activity()
        {
            base.Activity();
            CustomActivity();
        }

        public override void Destroy()
        {
            base.Destroy();
        }

        /// <summary>
        /// Tuning values; they overwrite the field initializers.
        /// </summary>
        public override void PostInitialize()
        {
            base.PostInitialize();
            MaxSpeed = 20f;
            MaxTurnSpeed = 0.1f;
            CircleDistance = 20f;
            CircleRadius = 3f;
            WanderTimeOut = 2f;
            WanderingTurnSpeedCoeff = 0f;
            WanderingTurnSpeedCoeffLim = 0f;
            EMPDuration = 3f;
        }

        public override void AddToManagersBottomUp(Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
        }

        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
        }

        public static new void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("JunkBossHandAIStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
            }
        }

        public static new void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }

        private void CustomInitialize()
        {
            CanBeTouch = false;
            AllowChangePhase = false;
            AllowBarrel = false;
            NbClap = 0;
            NbCrush = 0;
            _agent = new JunkHandBossAgent(this);
            _agent.Init();
        }

        private void CustomActivity()
        {
            if (!((BaseEnemy)Parent).IsActive)
            {
                return;
            }
            UpdatePhaseChange();
            _agent.Update();
            // Cached after the update so ActivateEMP sees the state the agent is really in.
            _current_state = (EnnemyState)_agent.CurrentState;
            Position = Parent.Position;
        }

        /// <summary>
        /// Allows a phase change once the head's life is at or below the share left for the next phase,
        /// e.g. two thirds of its maximum during phase 1. The head clears it again (through
        /// JunkScreen.AllowChangeHandPhase) when it moves to that phase.
        /// </summary>
        private void UpdatePhaseChange()
        {
            if (AllowChangePhase || BossGM == null || Boss.Head == null || BossGM.Phase >= NB_PHASES)
            {
                return;
            }
            if (Boss.Head.FloatLife <= Boss.Head.MaxLife * (NB_PHASES - BossGM.Phase) / NB_PHASES)
            {
                AllowChangePhase = true;
            }
        }

        /// <summary>
        /// True once the hands, allowed to change phase, are back waiting at their attack positions.
        /// </summary>
        public bool Available()
        {
            return AllowChangePhase && _agent.CurrentState == (int)EnnemyState.JunkHandWait;
        }

        /// <summary>
        /// Locks the hands in their dead state; JunkScreen calls it when the head dies.
        /// </summary>
        public void SetDead()
        {
            CanBeTouch = false;
            _agent.SetStateAndLock((int)EnnemyState.JunkHandDead, true);
            _current_state = EnnemyState.JunkHandDead;
        }

        /// <summary>
        /// As for the head, an EMP only stuns the hands while they can be touched and are alive; the EMP
        /// state returns to the interrupted state when it is over.
        /// </summary>
        public override void ActivateEMP()
        {
            if (CanBeTouch && _current_state != EnnemyState.JunkHandDead)
            {
                _agent.SetStateAndLock((int)EnnemyState.JunkHandEMP, true);
                _current_state = EnnemyState.JunkHandEMP;
            }
        }

        public override void ActivateSlow()
        {
            if (CanBeTouch)
            {
                // As on the head, a slow lasts only a quarter of SlowTime on the hands.
                _slow_timer = SlowTime * 0.25f;
                _slow_power = SlowMultiplier;
            }
        }
    }
}
