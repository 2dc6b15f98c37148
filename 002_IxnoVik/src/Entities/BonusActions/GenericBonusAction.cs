/*
 * Tracks whether an in-game bonus action has been achieved and how often, and reports its points
 * through the shared static ScoreManagerInstance. Construction loads the static content once, runs
 * PostInitialize and, unless told otherwise, AddToManagers, which registers the entity and resets
 * its counters through CustomInitialize. A subclass calls DisplayBonusActionValidation each time
 * its action happens. IsValid and GetScore then read the resulting counter and flag.
 */
using System;
using FlatRedBall;
using Microsoft.Xna.Framework;
using FlatRedBall.Graphics;


namespace IxnoVik.Entities.BonusActions
{
	public class GenericBonusAction : FlatRedBall.PositionedObject, IDestroyable
	{

        /// <summary>
        /// Set only by DisplayBonusActionValidation, and only for non-repeatable actions;
        /// CustomInitialize clears it.
        /// </summary>
        protected bool _is_validated;

		/// <summary>
		/// Number of validations since the last CustomInitialize; GetScore multiplies by it for
		/// repeatable actions.
		/// </summary>
		protected int _nb_actions;

        /// <summary>
        /// Must be assigned before any validation, because DisplayBonusActionValidation
        /// dereferences it without a check.
        /// </summary>
        public static ScoreManager ScoreManagerInstance;

        public static bool PONDERATION_SYSTEM = true;

		public static string ContentManagerName{get;set;}
        public virtual int BonusPoints { get; set; }
        public virtual bool Repetable { get; set; }

        public bool ImmediateScore = true;
		
        protected FlatRedBall.Graphics.Layer LayerProvidedByContainer = null;

        public GenericBonusAction (string contentManagerName) : this(contentManagerName, true)
        {}

        public GenericBonusAction (string contentManagerName, bool addToManagers)
        {
            // The name is static, so constructing any instance changes it for every instance of
            // this type.
            ContentManagerName = contentManagerName;
            InitializeEntity(addToManagers);
		}

        /// <summary>
        /// Order matters: static content first, then PostInitialize, then registration, which is
        /// what resets the counters.
        /// </summary>
        protected virtual void InitializeEntity(bool addToManagers)
        {
			LoadStaticContent(ContentManagerName);
			
            PostInitialize ();
			if (addToManagers)
			{
	            AddToManagers (null);
			}
		}

        /// <summary>
        /// CustomInitialize runs on every call, so adding the same instance again clears its
        /// validation state.
        /// </summary>
        public virtual void AddToManagers (Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            FlatRedBall.SpriteManager.AddPositionedObject(this);
            AddToManagersBottomUp(layerToAddTo);
			CustomInitialize();
		}

        public virtual void Activity ()
        {
			
			
			CustomActivity();
        }

        public virtual void Destroy ()
        {
            FlatRedBall.SpriteManager.RemovePositionedObject(this);
			
			
			CustomDestroy();
		}

        public virtual void PostInitialize ()
        {
        }

        /// <summary>
        /// Position and rotation are saved, zeroed and restored, so the entity ends where it
        /// started.
        /// </summary>
        public virtual void AddToManagersBottomUp (Layer layerToAddTo)
        {
            float oldRotationX = RotationX;
            float oldRotationY = RotationY;
            float oldRotationZ = RotationZ;
            float oldX = X;
            float oldY = Y;
            float oldZ = Z;


            X = 0;
            Y = 0;
            Z = 0;
            RotationX = 0;
            RotationY = 0;
            RotationZ = 0;

            
            
            X = oldX;
            Y = oldY;
            Z = oldZ;
            RotationX = oldRotationX;
            RotationY = oldRotationY;
            RotationZ = oldRotationZ;
        }

        public virtual void ConvertToManuallyUpdated()
        {
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
        }
		
        public static void LoadStaticContent (string contentManagerName)
        {
			ContentManagerName = contentManagerName;
			
			
            // The flag is set before the lock, so a second call returns at once until
            // UnloadStaticContent clears it.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // The global content manager never gets an unload callback, so content loaded
                    // there stays marked as loaded.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("GenericBonusActionStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }

                bool performedLoad = false;

                

                if (performedLoad && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("GenericBonusActionStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }

                CustomLoadStaticContent(contentManagerName);
            }
        }
		
		public static void UnloadStaticContent ()
		{
			// Clearing both flags lets the next LoadStaticContent register the unload callback
			// again.
			IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
			
			
		}
		
        private Object GetMember (string memberName)
        {
            switch(memberName)
            {
            }
            return null;
        }

        #region Partial Methods



        private void CustomInitialize () 
        {
            _is_validated = false;
            _nb_actions = 0;
        }

        private void CustomActivity () 
        {
        }

        private void CustomDestroy () 
        {
        }

        private static void CustomLoadStaticContent (string contentManagerName)
        {}
        #endregion

        public virtual bool IsValid()
        {
            // True after at least one validation, or once a non-repeatable action has been
            // flagged.
            return _nb_actions > 0 || _is_validated;
        }

        /// <summary>
        /// Scores right away only when ImmediateScore is set; otherwise the points come only from
        /// GetScore later. The counter always increments, even for non-repeatable actions.
        /// </summary>
        protected void DisplayBonusActionValidation()
        {
            if (ImmediateScore)
                ScoreManagerInstance.AddScore(BonusPoints, ScoreManager.ScoreType.BonusActions);

            ScoreManagerInstance.DisplayBonusActionValidation(GetName(false));
            _nb_actions++;

            if (!Repetable)
                _is_validated = true;
        }

        public virtual int GetScore()
        {
            // With BonusPoints 50, a repeatable action validated 3 times gives 150, and one never
            // validated gives 0. A non-repeatable action gives 50 whatever the count, including 0.
            return Repetable ? BonusPoints * _nb_actions : BonusPoints;
        }

        public virtual string GetName(bool score_screen)
        {
            return "Unnamed";
        }

        /// <summary>
        /// These statics belong to this type alone; each derived entity declares its own set.
        /// </summary>
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;
	}
}
