/*
 * Sets up one room of the wave system: it builds five score levels and four destructible
 * generators, puts them in the inherited lists, and writes the room's name, background, camera
 * bounds, timers and per-level rewards. Construction leads to InitializeEntity, which loads this
 * class's static content and fills the lists before handing over to the base class; PostInitialize
 * then writes the room settings. AddToManagersBottomUp registers each child and attaches it to the
 * room, while Activity, Destroy and ConvertToManuallyUpdated walk the lists. Static content state
 * is a pair of class-wide flags that UnloadStaticContent clears.
 */
using System;
using System.Linq;
using FlatRedBall.Graphics;
namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage6Screen
{
	public class Quantic_A_3 : BaseRoomWaves, IDestroyable 
	{
		/// <summary>
		/// The five score levels are created in InitializeEntity and stored in ScoreLevels in order
		/// Level1 to Level5; their rewards are written both in PostInitialize and in
		/// AddToManagersBottomUp.
		/// </summary>
		private ScoreLevel Level1;
		private ScoreLevel Level2;
		private ScoreLevel Level3;
		private ScoreLevel Level4;
		private ScoreLevel Level5;
		/// <summary>
		/// These four pointers fill ObjectToDestroyList; nothing is put in ObjectToDefendList in
		/// this room.
		/// </summary>
		private DestructibleObjectPointer Generator1;
		private DestructibleObjectPointer Generator2;
		private DestructibleObjectPointer Generator3;
		private DestructibleObjectPointer Generator4;

		/// <summary>
		/// The lock guards registration of the unload callback, and UnloadStaticContent resets both
		/// flags so the next load registers again; these statics belong to this class alone, unlike
		/// ContentManagerName.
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

            // This runs on every call, even when content is already loaded, and it writes the name
            // held on BaseRoomWaves, which every class reading through that property shares.
            ContentManagerName = contentManagerName;

            // Set the content manager for Glue

            if (Quantic_A_3.IsStaticContentLoaded == false)
            {
                // The flag is set before the lock is taken, so any later call skips the whole
                // block.
                Quantic_A_3.IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // The global content manager gets no callback, so content loaded under it
                    // keeps the flag true; any other manager gets one callback, keyed
                    // Quantic_A_3StaticUnload, that runs UnloadStaticContent when that manager
                    // unloads.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Quantic_A_3StaticUnload", UnloadStaticContent);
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
        
        
        public Quantic_A_3(string contentManagerName) : 
            this(contentManagerName, true)
        {
            
        }

        public Quantic_A_3(string contentManagerName, bool addToManagers) : 
			base(contentManagerName, addToManagers)
        {
            // The shared static name is written again once the base constructor has returned.
            ContentManagerName = contentManagerName;
        }
		protected override void InitializeEntity(bool addToManagers = true)
        {
            LoadStaticContent(ContentManagerName);
			
            // The lists must exist before the children are added to them below and before
            // base.InitializeEntity runs; the children are built with addToManagers false and only
            // join the managers in AddToManagersBottomUp.
            mWaves = new FlatRedBall.Math.PositionedObjectList<Wave>();
			mScoreLevels = new FlatRedBall.Math.PositionedObjectList<ScoreLevel>();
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
			mObjectToDestroyList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
				Generator1 = new DestructibleObjectPointer(ContentManagerName, false);
				Generator1.Name = "Generator1";
				Generator2 = new DestructibleObjectPointer(ContentManagerName, false);
				Generator2.Name = "Generator2";
				Generator3 = new DestructibleObjectPointer(ContentManagerName, false);
				Generator3.Name = "Generator3";
				Generator4 = new DestructibleObjectPointer(ContentManagerName, false);
				Generator4.Name = "Generator4";
			// The defend list is created but left empty.
			mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();


			// The add order sets the list order, so ScoreLevels[0] is Level1 and ScoreLevels[4] is
			// Level5.
			ScoreLevels.Add(Level1);
			ScoreLevels.Add(Level2);
			ScoreLevels.Add(Level3);
			ScoreLevels.Add(Level4);
			ScoreLevels.Add(Level5);
			ObjectToDestroyList.Add(Generator1);
			ObjectToDestroyList.Add(Generator2);
			ObjectToDestroyList.Add(Generator3);
			ObjectToDestroyList.Add(Generator4);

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
            // The base is destroyed first, then each list from last to first; unlike Activity,
            // these loops do not recheck the count.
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
			RoomName = "Quantic_A_3";
			BackgroundName = "Quantic_4Star";
			// The camera bounds span 44 units across (-22 to 22) and 52 units vertically (-50 to
			// 2).
			CameraMinimumX = -22f;
			CameraMinimumY = -50f;
			CameraMaximumX = 22f;
			CameraMaximumY = 2f;
			TimeBeforeExitAvailable = 190f;
			CountDown = 160f;
			UnlockedItem = "";
			HasLight = false;
			// Money falls from 50 to 5 across the levels while ScoreValue rises from 0 to 20000;
			// AddToManagersBottomUp writes the same numbers again, so any change has to be made in
			// both places.
			Level1.MoneyReward = 50;
			Level1.ScoreValue = 0;
			Level2.MoneyReward = 20;
			Level2.ScoreValue = 9000;
			Level3.MoneyReward = 15;
			Level3.ScoreValue = 13000;
			Level4.MoneyReward = 10;
			Level4.ScoreValue = 17000;
			Level5.MoneyReward = 5;
			Level5.ScoreValue = 20000;
		}
        public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
			// The room's transform is saved and zeroed so that each AttachTo below, called with
			// true, takes the child's current coordinates as offsets from an unmoved, unrotated
			// room.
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

			// Each child joins the managers on the given layer and is attached only if it has no
			// parent yet, so a child already attached elsewhere keeps that parent.
			Level1.AddToManagers(layerToAddTo);
			Level1.MoneyReward = 50;
			Level1.ScoreValue = 0;
            if (Level1.Parent == null)
            {
				Level1.AttachTo(this, true);
			}
			Level2.AddToManagers(layerToAddTo);
			Level2.MoneyReward = 20;
			Level2.ScoreValue = 9000;
            if (Level2.Parent == null)
            {
				Level2.AttachTo(this, true);
			}
			Level3.AddToManagers(layerToAddTo);
			Level3.MoneyReward = 15;
			Level3.ScoreValue = 13000;
            if (Level3.Parent == null)
            {
				Level3.AttachTo(this, true);
			}
			Level4.AddToManagers(layerToAddTo);
			Level4.MoneyReward = 10;
			Level4.ScoreValue = 17000;
            if (Level4.Parent == null)
            {
				Level4.AttachTo(this, true);
			}
			Level5.AddToManagers(layerToAddTo);
			Level5.MoneyReward = 5;
			Level5.ScoreValue = 20000;
            if (Level5.Parent == null)
            {
				Level5.AttachTo(this, true);
			}
			Generator1.AddToManagers(layerToAddTo);
            if (Generator1.Parent == null)
            {
				Generator1.AttachTo(this, true);
			}
			Generator2.AddToManagers(layerToAddTo);
            if (Generator2.Parent == null)
            {
				Generator2.AttachTo(this, true);
			}
			Generator3.AddToManagers(layerToAddTo);
            if (Generator3.Parent == null)
            {
				Generator3.AttachTo(this, true);
			}
			Generator4.AddToManagers(layerToAddTo);
            if (Generator4.Parent == null)
            {
				Generator4.AttachTo(this, true);
			}
			// The transform is restored only after all nine attachments, so every offset was
			// measured against the zeroed room.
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
			// Dependencies are brought up to date first, so the room and its attached children
			// hold current positions when automatic updating stops; the lists are then converted
			// from front to back.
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
