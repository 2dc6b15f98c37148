/*
 * Sets up one room's waves: five score tiers, one object to defend, camera bounds, timing, an
 * unlocked item and a light flag. The constructor stores the content manager name in a static it
 * shares with BaseRoomWaves. InitializeEntity then loads static content, builds the components
 * without registering them, fills the base lists and calls the base last. AddToManagersBottomUp
 * later registers each component and attaches it to this entity, while Activity, Destroy and
 * ConvertToManuallyUpdated walk the same lists. Static load state is kept per class and cleared by
 * an unload callback registered on the content manager.
 */
using IxnoVik.Entities.WaveManagement;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using FlatRedBall.Math;
namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage4Screen
{
	public class Junk_D_4 : BaseRoomWaves, IDestroyable
	{
		// This is made global so that static lazy methods can access it.
		private static object mLockObject = new object();
		/// <summary>
		/// Set once the unload callback is registered, so later loads do not register it again;
		/// cleared by UnloadStaticContent.
		/// </summary>
		private static bool mHasRegisteredUnload = false;
		/// <summary>
		/// Set at the start of LoadStaticContent, so only the first call in a load cycle runs
		/// registration and CustomLoadStaticContent.
		/// </summary>
		private static bool IsStaticContentLoaded = false;

		/// <summary>
		/// Empty hook run at the end of AddToManagers; CustomActivity and CustomDestroy are
		/// likewise empty hooks run last in Activity and Destroy.
		/// </summary>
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
		/// <summary>
		/// Reads and writes the static value on BaseRoomWaves, so setting it here changes the name
		/// that every class sharing that static sees.
		/// </summary>
		public static new string ContentManagerName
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

		// Declare Components
		ScoreLevel Level1;
		ScoreLevel Level2;
		ScoreLevel Level3;
		ScoreLevel Level4;
		ScoreLevel Level5;
		DestructibleObjectPointer Fred;

		public Junk_D_4(string contentManagerName) : this(contentManagerName, true)
		{
		}
		public Junk_D_4(string contentManagerName, bool addToManagers) : 
			base(contentManagerName, addToManagers)
		{
			// Goes through the shared static, so LoadStaticContent, called from InitializeEntity,
			// receives this constructor's name.
			ContentManagerName = contentManagerName;
		}


		/// <summary>
		/// Components are created with addToManagers false, so none is registered here;
		/// AddToManagersBottomUp registers and attaches them.
		/// </summary>
		protected override void InitializeEntity(bool addToManagers)
		{
			// Not sure if we have to do this, see if we get a crash on loading content.
			LoadStaticContent(ContentManagerName);

			mWaves = new PositionedObjectList<Wave>();
			mScoreLevels = new PositionedObjectList<ScoreLevel>();
			Level1 = new ScoreLevel(ContentManagerName, false);
			Level1.Name = "Level1";
			
			Level2 = new ScoreLevel(ContentManagerName, false);
			Level2.Name = "Level2";
			
			Level3 = new ScoreLevel(ContentManagerName, false);
			Level3.Name = "Level3";
			
			Level4 = new ScoreLevel(ContentManagerName, false);
			Level4.Name = "Level4";
			
			Level5 = new ScoreLevel(ContentManagerName, false);
			Level5.Name = "Level5";
			
			// The destroy list stays empty in this room, so its loops in Activity, Destroy and
			// ConvertToManuallyUpdated run zero times.
			mObjectToDestroyList = new PositionedObjectList<DestructibleObjectPointer>();
			mObjectToDefendList = new PositionedObjectList<DestructibleObjectPointer>();
			Fred = new DestructibleObjectPointer(ContentManagerName, false);
			Fred.Name = "Fred";



			ScoreLevels.Add(Level1);
			ScoreLevels.Add(Level2);
			ScoreLevels.Add(Level3);
			ScoreLevels.Add(Level4);
			ScoreLevels.Add(Level5);
			// Fred is the only object to defend; the loops below reach the Level fields and Fred
			// through these lists.
			ObjectToDefendList.Add(Fred);


			// Runs after the lists and components exist.
			base.InitializeEntity(addToManagers);
		}

		public override void AddToManagers (Layer layerToAddTo)
		{
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers(layerToAddTo);
			// Runs only after the base registration has finished.
			CustomInitialize();
		}

		public override void Activity()
		{
			base.Activity();

			// Walks from the last index down to 0; with five levels, i takes the values 4, 3, 2,
			// 1, 0.
			for (int i = this.ScoreLevels.Count - 1; i > -1; i--)
			{
				if (i < this.ScoreLevels.Count)
				{
					// If a Destroy action changes the length of the list
					// then i might be greater than or equal to the length
					// In that case, do nothing
					this.ScoreLevels[i].Activity();
				}
			}

			for (int i = this.ObjectToDestroyList.Count - 1; i > -1; i--)
			{
				if (i < this.ObjectToDestroyList.Count)
				{
					// If a Destroy action changes the length of the list
					// then i might be greater than or equal to the length
					// In that case, do nothing
					this.ObjectToDestroyList[i].Activity();
				}
			}

			for (int i = this.ObjectToDefendList.Count - 1; i > -1; i--)
			{
				if (i < this.ObjectToDefendList.Count)
				{
					// If a Destroy action changes the length of the list
					// then i might be greater than or equal to the length
					// In that case, do nothing
					this.ObjectToDefendList[i].Activity();
				}
			}


			CustomActivity();
		}

		public override void Destroy()
		{
			// The base is torn down first, then each child list from its last element to its
			// first.
			base.Destroy();
			for (int i = this.Waves.Count - 1; i > -1; i--)
			{
				this.Waves[i].Destroy();
			}
			for (int i = this.ScoreLevels.Count - 1; i > -1; i--)
			{
				this.ScoreLevels[i].Destroy();
			}
			for (int i = this.ObjectToDestroyList.Count - 1; i > -1; i--)
			{
				this.ObjectToDestroyList[i].Destroy();
			}
			for (int i = this.ObjectToDefendList.Count - 1; i > -1; i--)
			{
				this.ObjectToDefendList[i].Destroy();
			}

			CustomDestroy();
		}

		public override void PostInitialize()
		{
			base.PostInitialize();
		    RoomName = "Junk_D_4";
            BackgroundName = "Junk_Citern";
            // The limits span 24 units horizontally (-12 to 12) and 22 units vertically (-37 to
            // -15).
            CameraMinimumX = -12f;
			CameraMinimumY = -37f;
			CameraMaximumX = 12f;
			CameraMaximumY = -15f;
			TimeBeforeExitAvailable = 190f;
			CountDown = 0f;
			UnlockedItem = "Supply_Repair_Kit";
			HasLight = true;
            // The reward falls as ScoreValue rises, from 50 at 0 to 5 at 12000.
            // AddToManagersBottomUp writes the same values again, so a change must be made in both
            // places.
            Level1.MoneyReward = 50;
			Level1.ScoreValue = 0;
			Level2.MoneyReward = 20;
			Level2.ScoreValue = 5500;
			Level3.MoneyReward = 15;
			Level3.ScoreValue = 7500;
			Level4.MoneyReward = 10;
			Level4.ScoreValue = 9500;
			Level5.MoneyReward = 5;
			Level5.ScoreValue = 12000;
		}

		public override void AddToManagersBottomUp (Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);
			// Position and rotation are saved and zeroed, so AttachTo(this, true) measures each
			// child's relative values against an unmoved, unrotated parent; they are restored at
			// the end.
			float oldRotationX = RotationX;
			float oldRotationY = RotationY;
			float oldRotationZ = RotationZ;
			float oldX = X;
			float oldY = Y;
			float oldZ = Z;
			X = 0f;
			Y = 0f;
			Z = 0f;
			RotationX = 0f;
			RotationY = 0f;
			RotationZ = 0f;
			Level1.AddToManagers(layerToAddTo);
			Level1.MoneyReward = 50;
			Level1.ScoreValue = 0;
			// Attaches only a child that has no parent, so a component already attached elsewhere
			// keeps its parent.
			if (Level1.Parent == null)
			{
				Level1.AttachTo(this, true);
			}
			Level2.AddToManagers(layerToAddTo);
			Level2.MoneyReward = 20;
			Level2.ScoreValue = 5500;
			if (Level2.Parent == null)
			{
				Level2.AttachTo(this, true);
			}
			Level3.AddToManagers(layerToAddTo);
			Level3.MoneyReward = 15;
			Level3.ScoreValue = 7500;
			if (Level3.Parent == null)
			{
				Level3.AttachTo(this, true);
			}
			Level4.AddToManagers(layerToAddTo);
			Level4.MoneyReward = 10;
			Level4.ScoreValue = 9500;
			if (Level4.Parent == null)
			{
				Level4.AttachTo(this, true);
			}
			Level5.AddToManagers(layerToAddTo);
			Level5.MoneyReward = 5;
			Level5.ScoreValue = 12000;
			if (Level5.Parent == null)
			{
				Level5.AttachTo(this, true);
			}
			Fred.AddToManagers(layerToAddTo);
			if (Fred.Parent == null)
			{
				Fred.AttachTo(this, true);
			}
			X = oldX;
			Y = oldY;
			Z = oldZ;
			RotationX = oldRotationX;
			RotationY = oldRotationY;
			RotationZ = oldRotationZ;
		}

		public override void ConvertToManuallyUpdated()
		{
			base.ConvertToManuallyUpdated();
			// Dependencies are brought up to date before this entity and its children leave
			// automatic updating, so the positions they keep are current.
			this.ForceUpdateDependenciesDeep();
			FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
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
		public static void LoadStaticContent(string contentManagerName)
		{
			// Written on every call, even when content is already loaded, so the shared name
			// follows the latest caller.
			ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                // Once set, this branch is skipped until UnloadStaticContent clears the flag.
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // This method registers no unload callback for the global content manager.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Junk_D_4StaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }

                CustomLoadStaticContent(contentManagerName);
            }
		}

		public static void UnloadStaticContent()
        {
            // Clearing both flags lets the next LoadStaticContent register the callback again and
            // rerun CustomLoadStaticContent.
            IsStaticContentLoaded = false;
            {
                mHasRegisteredUnload = false;
            }
		}
		/// <summary>
		/// Returns null for every name.
		/// </summary>
		private object GetMember(string memberName)
		{

			return null;
		}
	}
}
