/*
 * Base class for a room's set of waves. It is a positioned object that owns lists of waves, score
 * levels and destructible-object pointers, plus room settings (camera bounds, timers, background)
 * that subclasses fill in. Construction runs LoadStaticContent, then the virtual PostInitialize,
 * then, if asked, AddToManagers, which registers the object with SpriteManager and runs
 * AddToManagersBottomUp before CustomInitialize. Each frame, Activity advances every wave, and
 * Destroy unregisters the object and empties the two destructible lists. The two Generate methods
 * write score thresholds and money rewards into the first five ScoreLevels entries: one uses fixed
 * per-boss tables, the other uses the room's waves and the enemies alive on the gameplay screen.
 */
using FlatRedBall;
using FlatRedBall.Math;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using IxnoVik.Entities.Decor;
using IxnoVik.Entities.Enemies;
using IxnoVik.Screens;

namespace IxnoVik.Entities.WaveManagement.RoomWaves
{
	public class BaseRoomWaves : FlatRedBall.PositionedObject, FlatRedBall.Graphics.IDestroyable
	{
		#region Fields

		/// <summary>
		/// Starts with a capacity of 10. CustomDestroy clears this list and sets it to null, so
		/// ObjectToDestroy returns null after Destroy.
		/// </summary>
		protected PositionedObjectList<IxnoVik.Entities.Decor.DestructibleObject> _objects_to_destroy = new PositionedObjectList<IxnoVik.Entities.Decor.DestructibleObject>(10);

		protected PositionedObjectList<IxnoVik.Entities.Decor.DestructibleObject> _objects_to_defend = new PositionedObjectList<IxnoVik.Entities.Decor.DestructibleObject>(10);

		/// <summary>
		/// Not created here. Subclasses assign this list and the three below in their
		/// InitializeEntity before the base steps run, because Activity, ConvertToManuallyUpdated
		/// and the Generate methods index them with no null checks.
		/// </summary>
		protected PositionedObjectList<Wave> mWaves;

		protected PositionedObjectList<ScoreLevel> mScoreLevels;

		protected PositionedObjectList<DestructibleObjectPointer> mObjectToDestroyList;

		protected PositionedObjectList<DestructibleObjectPointer> mObjectToDefendList;

		protected Layer LayerProvidedByContainer = null;

		/// <summary>
		/// PostInitialize sets this back to 1.5 on every initialization.
		/// </summary>
		public float TimeToExitRoom = 1.5f;

		#endregion

		#region Properties

		public PositionedObjectList<IxnoVik.Entities.Decor.DestructibleObject> ObjectToDestroy 
		{ 
		
			get
			{
				return _objects_to_destroy;
			}
			set
			{
				_objects_to_destroy = value;
			}
		}
		
		public PositionedObjectList<IxnoVik.Entities.Decor.DestructibleObject> ObjectToDefend 
		{ 
		
			get
			{
				return _objects_to_defend;
			}
			set
			{
				_objects_to_defend = value;
			}
		}
		
		/// <summary>
		/// Static, so one value is shared by every room instance. Each constructor and each
		/// LoadStaticContent call overwrites it with the latest name passed in.
		/// </summary>
		public static string ContentManagerName
		{
			get;
			set;
		}

        public PositionedObjectList<Wave> Waves
        {
            get { return mWaves; }
            protected set { mWaves = value; }
        }

        public PositionedObjectList<ScoreLevel> ScoreLevels
        {
            get { return mScoreLevels; }
            protected set { mScoreLevels = value; }
        }

        public PositionedObjectList<DestructibleObjectPointer> ObjectToDestroyList
        {
            get { return mObjectToDestroyList; }
            protected set { mObjectToDestroyList = value; }
        }

        public PositionedObjectList<DestructibleObjectPointer> ObjectToDefendList
        {
            get { return mObjectToDefendList; }
            protected set { mObjectToDefendList = value; }
        }

        public virtual string RoomName { get; set; }

        public virtual string BackgroundName { get; set; }

        public virtual float CameraMinimumX { get; set; }

        public virtual float CameraMinimumY { get; set; }

        public virtual float CameraMaximumX { get; set; }

        public virtual float CameraMaximumY { get; set; }

        public virtual float TimeBeforeExitAvailable { get; set; }

        public virtual float CountDown { get; set; }

        public virtual string UnlockedItem { get; set; }

        public virtual bool HasLight { get; set; }


		#endregion

		#region Event Handlers

        private void CustomInitialize()
		{
		}

        /// <summary>
        /// Advances the waves in index order. This runs from Activity.
        /// </summary>
        private void CustomActivity()
        {
            for (int i = 0; i < Waves.Count; i++)
                Waves[i].Activity();
        }

        /// <summary>
        /// Only the two DestructibleObject lists are emptied here. The pointer, wave and
        /// score-level lists are left for subclasses to destroy.
        /// </summary>
        private void CustomDestroy()
		{
			if(_objects_to_destroy != null)
			{
				_objects_to_destroy.Clear();
				_objects_to_destroy = null;
			}
			
			if(_objects_to_defend != null)
			{
				_objects_to_defend.Clear();
				_objects_to_defend = null;
			}
			
		}
		
		private static void CustomLoadStaticContent(string contentManagerName)
		{
		}



        #endregion

        #region Other methods

        /// <summary>
        /// Requires at least five ScoreLevels entries, since indexes 0 to 4 are written directly.
        /// For BossId 2 to 6 it sets entries 1 to 4 from a fixed ascending table; for example,
        /// BossId 4 gives 18000, 20000, 22000, 25000. Any other id leaves entries 1 to 4 at their
        /// previous thresholds, while entry 0 and all five money rewards are still set.
        /// </summary>
        public void GenerateBossScoreLevel(int BossId)
        {
            ScoreLevels[0].ScoreValue = 0;
            if (BossId == 2)
            {
                ScoreLevels[1].ScoreValue = 9000;
                ScoreLevels[2].ScoreValue = 11000;
                ScoreLevels[3].ScoreValue = 13000;
                ScoreLevels[4].ScoreValue = 15000;
            }
            else if (BossId == 3)
            {
                ScoreLevels[1].ScoreValue = 12000;
                ScoreLevels[2].ScoreValue = 14000;
                ScoreLevels[3].ScoreValue = 16000;
                ScoreLevels[4].ScoreValue = 18000;
            }
            else if (BossId == 4)
            {
                ScoreLevels[1].ScoreValue = 18000;
                ScoreLevels[2].ScoreValue = 20000;
                ScoreLevels[3].ScoreValue = 22000;
                ScoreLevels[4].ScoreValue = 25000;
            }
            else if (BossId == 5)
            {
                ScoreLevels[1].ScoreValue = 14000;
                ScoreLevels[2].ScoreValue = 16000;
                ScoreLevels[3].ScoreValue = 18000;
                ScoreLevels[4].ScoreValue = 20000;
            }
            else if (BossId == 6)
            {
                ScoreLevels[1].ScoreValue = 20000;
                ScoreLevels[2].ScoreValue = 40000;
                ScoreLevels[3].ScoreValue = 60000;
                ScoreLevels[4].ScoreValue = 80000;
            }
            // Money rewards fall as the threshold rises, from 50 for entry 0 down to 5 for entry
            // 4. GenerateScoreLevels uses the same table.
            ScoreLevels[0].MoneyReward = 50;
            ScoreLevels[1].MoneyReward = 20;
            ScoreLevels[2].MoneyReward = 15;
            ScoreLevels[3].MoneyReward = 10;
            ScoreLevels[4].MoneyReward = 5;
        }

        /// <summary>
        /// Derives thresholds from the room's content. Score is each enemy type's static
        /// ScorePoints times how many of it the waves spawn, plus the ScorePoints of enemies
        /// already on the gameplay screen. Energy comes from the same wave counts and from the live
        /// enemies' loot.
        /// </summary>
        public void GenerateScoreLevels()
        {
            int TotalEnemyScore = 0;
            int TotalEnergy = 0;

            for (int i = 0; i < Waves.Count; i++)
            {
                // Energy is added for every wave, including wave types the switch below does not
                // list; those types add no score.
                TotalEnergy = TotalEnergy + ScoreManager.EnergyValue * Waves[i].NbEnemiesSpawned * BaseEnemy.GetEnergyValueFromName(Waves[i].EnemyType);
                // Types are matched by exact, case-sensitive string. A type name with no case here
                // adds nothing to TotalEnemyScore.
                switch (Waves[i].EnemyType)
                {
                    case "ArmoredChase":
                        TotalEnemyScore = TotalEnemyScore + ArmoredChaseEnemy.ScorePoints * Waves[i].NbEnemiesSpawned;
                        break;
                    case "Butterfly":
                        TotalEnemyScore = TotalEnemyScore + ButterflyEnemy.ScorePoints * Waves[i].NbEnemiesSpawned;
                        break;
                    case "Chase":
                        TotalEnemyScore = TotalEnemyScore + ChaseEnemy.ScorePoints * Waves[i].NbEnemiesSpawned;
                        break;
                    case "Crawler":
                        TotalEnemyScore = TotalEnemyScore + CrawlerEnemy.ScorePoints * Waves[i].NbEnemiesSpawned;
                        break;
                    case "Disloker":
                        TotalEnemyScore = TotalEnemyScore + DislokEnemy.ScorePoints * Waves[i].NbEnemiesSpawned;
                        break;
                    case "Dodge":
                        TotalEnemyScore = TotalEnemyScore + DodgeEnemy.ScorePoints * Waves[i].NbEnemiesSpawned;
                        break;
                    case "EliteChase":
                        TotalEnemyScore = TotalEnemyScore + EliteChaseEnemy.ScorePoints * Waves[i].NbEnemiesSpawned;
                        break;
                    case "EMP_Disloker":
                        TotalEnemyScore = TotalEnemyScore + EMPDislokEnemy.ScorePoints * Waves[i].NbEnemiesSpawned;
                        break;
                    case "EMP_Shield":
                        TotalEnemyScore = TotalEnemyScore + EMPShootEnemy.ScorePoints * Waves[i].NbEnemiesSpawned;
                        break;
                    case "Kamikaze":
                        TotalEnemyScore = TotalEnemyScore + KamikazeEnemy.ScorePoints * Waves[i].NbEnemiesSpawned;
                        break;
                    case "MissileLauncher":
                        TotalEnemyScore = TotalEnemyScore + MissileLauncherEnemy.ScorePoints * Waves[i].NbEnemiesSpawned;
                        break;
                    case "Pounder":
                        TotalEnemyScore = TotalEnemyScore + PounderEnemy.ScorePoints * Waves[i].NbEnemiesSpawned;
                        break;
                    case "Quadra":
                        TotalEnemyScore = TotalEnemyScore + QuadraEnemy.ScorePoints * Waves[i].NbEnemiesSpawned;
                        break;
                    case "Shield":
                        TotalEnemyScore = TotalEnemyScore + ShieldedEnemy.ScorePoints * Waves[i].NbEnemiesSpawned;
                        break;
                    case "Shoot":
                        TotalEnemyScore = TotalEnemyScore + ShooterEnemy.ScorePoints * Waves[i].NbEnemiesSpawned;
                        break;
                    case "ShootTriple":
                        TotalEnemyScore = TotalEnemyScore + ShooterTripleEnemy.ScorePoints * Waves[i].NbEnemiesSpawned;
                        break;
                    case "Snake":
                        TotalEnemyScore = TotalEnemyScore + SnakeEnemy.ScorePoints * Waves[i].NbEnemiesSpawned;
                        break;
                    case "Tanker":
                        TotalEnemyScore = TotalEnemyScore + TankerEnemy.ScorePoints * Waves[i].NbEnemiesSpawned;
                        break;
                    case "Tanker_Shoot":
                        TotalEnemyScore = TotalEnemyScore + TankerShootEnemy.ScorePoints * Waves[i].NbEnemiesSpawned;
                        break;
                    case "Triangle":
                        TotalEnemyScore = TotalEnemyScore + TriangleEnemy.ScorePoints * Waves[i].NbEnemiesSpawned;
                        break;
                    case "Turret":
                        TotalEnemyScore = TotalEnemyScore + TurretEnemy.ScorePoints * Waves[i].NbEnemiesSpawned;
                        break;
                    case "Twin":
                        TotalEnemyScore = TotalEnemyScore + TwinEnemy.ScorePoints * Waves[i].NbEnemiesSpawned;
                        break;
                }
            }
            // The explicit cast throws InvalidCastException if the current screen is not a
            // GameplayScreen, so this method only works during gameplay.
            GameplayScreen gameplayScreen = (GameplayScreen)(object)ScreenManager.CurrentScreen;
            for (int i = 0; i < gameplayScreen.Enemies.Count; i++)
            {
                TotalEnemyScore += gameplayScreen.Enemies[i].ScorePoints;
                // Each live enemy adds (XPReward * 2 - 1) * 50 energy; for example, an XPReward of
                // 3 adds 250.
                TotalEnergy += (gameplayScreen.Enemies[i].Loot.XPReward * 2 - 1) * 50;
            }
            // Integer division rounds both totals down to a multiple of 100 (toward zero): a score
            // of 12345 becomes 12300, and energy of 4050 becomes 4000.
            TotalEnemyScore = (TotalEnemyScore / 100) * 100;
            TotalEnergy = (TotalEnergy / 100) * 100;
            // Each threshold is half the energy above the one before. With score 12300 and energy
            // 4000 the thresholds are 0, 12300, 14300, 16300, 18300. Needs at least five
            // ScoreLevels entries.
            ScoreLevels[0].ScoreValue = 0;
            ScoreLevels[1].ScoreValue =    TotalEnemyScore;
            ScoreLevels[2].ScoreValue =    TotalEnemyScore + TotalEnergy / 2;
            ScoreLevels[3].ScoreValue =    TotalEnemyScore + TotalEnergy;
            ScoreLevels[4].ScoreValue =    TotalEnemyScore + (TotalEnergy * 3) / 2;

            ScoreLevels[0].MoneyReward = 50;
            ScoreLevels[1].MoneyReward = 20;
            ScoreLevels[2].MoneyReward = 15;
            ScoreLevels[3].MoneyReward = 10;
            ScoreLevels[4].MoneyReward = 5;
        }

		

		/// <summary>
		/// Same as the two-argument constructor with addToManagers true.
		/// </summary>
		public BaseRoomWaves(string contentManagerName) :
			this(contentManagerName, true)
		{
		}

		/// <summary>
		/// InitializeEntity is virtual and is called from here, so a subclass override runs before
		/// the subclass constructor body. Anything the override needs must be set inside the
		/// override, not in the constructor.
		/// </summary>
		public BaseRoomWaves(string contentManagerName, bool addToManagers) 
			: base()
		{
			ContentManagerName = contentManagerName;
			
			InitializeEntity(addToManagers);
		}

		/// <summary>
		/// Order matters: PostInitialize sets field defaults before AddToManagers registers the
		/// object and lets subclasses attach children. With addToManagers false the object is built
		/// but not registered, and AddToManagers must be called later.
		/// </summary>
		protected virtual void InitializeEntity(bool addToManagers)
		{
			LoadStaticContent(ContentManagerName);
			PostInitialize();
			
			if (addToManagers)
			{
				// Passes no layer, so LayerProvidedByContainer stays null.
				AddToManagers(null);
			}
			
		}

        /// <summary>
        /// Records the layer for children added later, registers this object with SpriteManager,
        /// then runs the bottom-up step and CustomInitialize, in that order.
        /// </summary>
        public virtual void AddToManagers(Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            SpriteManager.AddPositionedObject(this);
            AddToManagersBottomUp(layerToAddTo);
            CustomInitialize();
        }


        public virtual void Activity()
        {			
            CustomActivity();
		}
		
		/// <summary>
		/// Removes this object from SpriteManager before clearing the destructible lists. Overrides
		/// call this first and then destroy their children.
		/// </summary>
		public virtual void Destroy()
		{
			SpriteManager.RemovePositionedObject(this);
			
			CustomDestroy();
		}

        public virtual void PostInitialize()
        {
            TimeToExitRoom = 1.5f;
        }
		
		/// <summary>
		/// Saves rotation and position, sets them to zero, then restores them. In this class no
		/// children are added in between, so the object ends where it began; overrides use the same
		/// save, zero and restore steps around attaching children.
		/// </summary>
		public virtual void AddToManagersBottomUp(Layer layerToAddTo)
		{
			float oldRotationX = RotationX;
			float oldRotationY = RotationY;
			float oldRotationZ = RotationZ;
			float oldX = X;
			float oldY = Y;
			float oldZ = Z;
			
			
			
			RotationX = 0;
			RotationY = 0;
			RotationZ = 0;
            X = 0;
            Y = 0;
            Z = 0;
			X = oldX;
			Y = oldY;
			Z = oldZ;
			RotationX = oldRotationX;
			RotationY = oldRotationY;
			RotationZ = oldRotationZ;
		}
        /// <summary>
        /// Forces world positions to update once, then passes this object and every child in the
        /// four lists to SpriteManager's manual-update mode. None of them is then updated
        /// automatically each frame.
        /// </summary>
        public virtual void ConvertToManuallyUpdated()
        {
            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
            for (int i = 0; i < this.Waves.Count; i++)
            {
                this.Waves[i].ConvertToManuallyUpdated();
            }
            for (int i = 0; i < this.ScoreLevels.Count; i++)
            {
                this.ScoreLevels[i].ConvertToManuallyUpdated();
            }
            for (int i = 0; i < this.ObjectToDestroyList.Count; i++)
            {
                this.ObjectToDestroyList[i].ConvertToManuallyUpdated();
            }
            for (int i = 0; i < this.ObjectToDefendList.Count; i++)
            {
                this.ObjectToDefendList[i].ConvertToManuallyUpdated();
            }
        }
		/// <summary>
		/// The body runs only once, until UnloadStaticContent clears the flag; later calls just
		/// update ContentManagerName. It registers UnloadStaticContent with the named content
		/// manager, unless that is the global one, at most once and under the lock. Unloading that
		/// manager then resets the flags so the next call loads again.
		/// </summary>
		public static void LoadStaticContent(string contentManagerName)
		{
			ContentManagerName = contentManagerName;
			if (!IsStaticContentLoaded)
			{
				IsStaticContentLoaded = true;
				lock (mLockObject)
				{
					if (ContentManagerName != FlatRedBallServices.GlobalContentManager &&
						mHasRegisteredUnload == false)
					{
						FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("BaseRoomWavesStaticUnload", UnloadStaticContent);
						mHasRegisteredUnload = true;
					}
				}
				bool ItemNotFoundInContent = false;
				

				if (ItemNotFoundInContent && ContentManagerName != FlatRedBallServices.GlobalContentManager)
				{
					lock (mLockObject)
					{
						if (ContentManagerName != FlatRedBallServices.GlobalContentManager &&
							mHasRegisteredUnload == false)
						{
							FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("BaseRoomWavesStaticUnload", UnloadStaticContent);
							mHasRegisteredUnload = true;
						}
					}
				}
				CustomLoadStaticContent(contentManagerName);
			}
		}

        

		/// <summary>
		/// Called when the content manager unloads. Clearing both flags lets the next
		/// LoadStaticContent register again.
		/// </summary>
		public static void UnloadStaticContent()
		{
			IsStaticContentLoaded = false;
			mHasRegisteredUnload = false;
		}
		
		private object GetMember(string memberName)
		{
			return null;
		}

        /// <summary>
        /// Static, so these flags are shared by every BaseRoomWaves instance and track the class as
        /// a whole, not each object.
        /// </summary>
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;
        #endregion
    }
}
