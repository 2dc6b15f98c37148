/*
 * Sets up the bonus room, which has no score levels, generators or waves of its own. Its own work
 * is giving the inherited lists empty instances and writing its name, background, camera bounds
 * and timers. Construction, static-content loading and the list walks follow the same path as
 * Quantic_A_3, with this class keeping its own class-wide flags for static content.
 */
using System;
using System.Linq;
using FlatRedBall.Graphics;
namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage6Screen
{
	public class Stage6ScreenBonus : BaseRoomWaves, IDestroyable 
	{
		/// <summary>
		/// These statics belong to this class alone, and UnloadStaticContent resets both flags; the
		/// lock guards registration of the unload callback.
		/// </summary>
		private static object mLockObject = new object();
		private static bool mHasRegisteredUnload = false;
		private static bool IsStaticContentLoaded = false;

        #region Methods

        private void CustomInitialize()
        {
        }

        private void CustomActivity()
        {
        }

        private void CustomDestroy()
        {
        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }

        public static void LoadStaticContent(string contentManagerName)
        {

            // This runs on every call and writes the name held on BaseRoomWaves, which is shared
            // with every class that reads through that property.
            ContentManagerName = contentManagerName;

            // Set the content manager for Glue

            if (Stage6ScreenBonus.IsStaticContentLoaded == false)
            {
                // The flag is set before the lock is taken, so any later call skips the whole
                // block.
                Stage6ScreenBonus.IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // The global content manager gets no callback; any other manager gets one,
                    // keyed Stage6ScreenBonusStaticUnload, that runs UnloadStaticContent when that
                    // manager unloads.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Stage6ScreenBonusStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }

                CustomLoadStaticContent(ContentManagerName);

            }

        }

        // This is used to refer to the global content manager or the game's "Content" content manager
        public static string ContentManagerName
        {
            get
            {
                return BaseRoomWaves.ContentManagerName;
            }
            set
            {
                BaseRoomWaves.ContentManagerName = value;
            }
        }
        
        
        public Stage6ScreenBonus(string contentManagerName) : 
            this(contentManagerName, true)
        {
            
        }

        public Stage6ScreenBonus(string contentManagerName, bool addToManagers) : 
			base(contentManagerName, addToManagers)
        {
            // The shared static name is written again once the base constructor has returned.
            ContentManagerName = contentManagerName;
        }
		protected override void InitializeEntity(bool addToManagers = true)
        {
            LoadStaticContent(ContentManagerName);
			
            // All four lists are created empty and nothing is added here, so the list walks in
            // Activity, Destroy and ConvertToManuallyUpdated find only items added elsewhere.
            mWaves = new FlatRedBall.Math.PositionedObjectList<Wave>();
			mScoreLevels = new FlatRedBall.Math.PositionedObjectList<ScoreLevel>();
			mObjectToDestroyList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
			mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();



			base.InitializeEntity(addToManagers);
		}

        // Initialize is called after this object's variables are set,
        // but before this object is attached to any Screens or Entities.
        public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
 			base.AddToManagers(layerToAddTo);
			CustomInitialize();

        }

        public override void Activity()
        {
			base.Activity();

			// Walking backwards with a recheck of Count means that if an item's Activity shrinks
			// the list, the stale index is skipped instead of read past the end.
			for(int i = ScoreLevels.Count - 1; i > -1; i--)
			{
				if (i < ScoreLevels.Count)
				{
					ScoreLevels[i].Activity();
				}
			}
			for(int i = ObjectToDestroyList.Count - 1; i > -1; i--)
			{
				if (i < ObjectToDestroyList.Count)
				{
					ObjectToDestroyList[i].Activity();
				}
			}
			for(int i = ObjectToDefendList.Count - 1; i > -1; i--)
			{
				if (i < ObjectToDefendList.Count)
				{
					ObjectToDefendList[i].Activity();
				}
			}


            CustomActivity();

        }

        public override void Destroy()
        {
            // The base is destroyed first, then each list from last to first without rechecking
            // the count.
            base.Destroy();


			for(int i = Waves.Count - 1; i > -1; i--)
			{
				Waves[i].Destroy();
			}
			for(int i = ScoreLevels.Count - 1; i > -1; i--)
			{
				ScoreLevels[i].Destroy();
			}
			for(int i = ObjectToDestroyList.Count - 1; i > -1; i--)
			{
				ObjectToDestroyList[i].Destroy();
			}
			for(int i = ObjectToDefendList.Count - 1; i > -1; i--)
			{
				ObjectToDefendList[i].Destroy();
			}



            CustomDestroy();


        }
        public override void PostInitialize()
        {
			 base.PostInitialize();
			RoomName = "BonusRoom";
			BackgroundName = "Quantic_Bonus";
			// The camera bounds span 50 units across (-25 to 25) but only 7 units vertically (-28
			// to -21).
			CameraMinimumX = -25f;
			CameraMinimumY = -28f;
			CameraMaximumX = 25f;
			CameraMaximumY = -21f;
			TimeBeforeExitAvailable = 190f;
			CountDown = 150f;
			UnlockedItem = "";
			HasLight = false;


        }
        public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
			// There are no children to attach, so the transform is zeroed and then put straight
			// back, and the room ends where it started.
			float oldRotationX = RotationX;
			float oldRotationY = RotationY;
			float oldRotationZ = RotationZ;
			float oldPositionX = X;
			float oldPositionY = Y;
			float oldPositionZ = Z;
			X = 0;
			Y = 0;
			Z = 0;
			RotationX = 0;
			RotationY = 0;
			RotationZ = 0;
			X = oldPositionX;
			Y = oldPositionY;
			Z = oldPositionZ;
			RotationX = oldRotationX;
			RotationY = oldRotationY;
			RotationZ = oldRotationZ;
        }
        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
			// Dependencies are brought up to date before automatic updating stops, and then each
			// list is converted from front to back.
			this.ForceUpdateDependenciesDeep();
			FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
			for (int i = 0; i < Waves.Count; i++)
			{
				Waves[i].ConvertToManuallyUpdated();
			}
			for (int i = 0; i < ScoreLevels.Count; i++)
			{
				ScoreLevels[i].ConvertToManuallyUpdated();
			}
			for (int i = 0; i < ObjectToDestroyList.Count; i++)
			{
				ObjectToDestroyList[i].ConvertToManuallyUpdated();
			}
			for (int i = 0; i < ObjectToDefendList.Count; i++)
			{
				ObjectToDefendList[i].ConvertToManuallyUpdated();
			}
        }
        /// <summary>
        /// This only clears the two flags, so the next LoadStaticContent call loads again and
        /// registers a new callback.
        /// </summary>
        public static void UnloadStaticContent ()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;

        }

		/// <summary>
		/// Returns null for every member name.
		/// </summary>
		private object GetMember(string memberName)
		{
			return null;
		}

		#endregion


	}
}
