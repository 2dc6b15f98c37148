/*
 * Sets up one room with five ScoreLevel children and one object to defend, along with camera
 * bounds and exit timing. InitializeEntity creates the lists, fills ScoreLevels, and puts Fred
 * into ObjectToDefendList. AddToManagersBottomUp adds and attaches the levels and Fred, and
 * PostInitialize writes the room constants. Activity, Destroy and ConvertToManuallyUpdated then
 * run over the child lists. A class-wide flag makes static content load once, and an unload
 * callback clears that flag again.
 */
namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage4Screen
{
	public class Junk_D_1 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
private ScoreLevel Level1;
private ScoreLevel Level2;
private ScoreLevel Level3;
private ScoreLevel Level4;
private ScoreLevel Level5;
/// <summary>
/// Fred is kept in this field and is also a member of ObjectToDefendList, so list loops reach it as
/// well.
/// </summary>
private DestructibleObjectPointer Fred;
		/// <summary>
		/// Reads and writes the static value on BaseRoomWaves, so every room class shares one value
		/// and the last writer wins.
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
		/// <summary>
		/// Passing true means the room adds itself to the managers as soon as it is built.
		/// </summary>
		public Junk_D_1(string contentManagerName) : 
				this(contentManagerName, true)
		{
		}
		public Junk_D_1(string contentManagerName, bool addToManagers) : 
				base(contentManagerName, addToManagers)
		{
			
			ContentManagerName = contentManagerName;
		}
		/// <summary>
		/// Each list must exist before anything is added to it, and base.InitializeEntity runs last
		/// so it sees the filled lists.
		/// </summary>
		protected override void InitializeEntity(bool addToManagers)
		{
			LoadStaticContent(ContentManagerName);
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
			mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
			// Passing false keeps Fred out of the managers until AddToManagersBottomUp adds it
			// with the layer.
			Fred = new DestructibleObjectPointer(ContentManagerName, false);
			Fred.Name = "Fred";
			
			ScoreLevels.Add(Level1);
			ScoreLevels.Add(Level2);
			ScoreLevels.Add(Level3);
			ScoreLevels.Add(Level4);
			ScoreLevels.Add(Level5);
			// Fred is the only item placed in ObjectToDefendList here, and nothing is placed in
			// ObjectToDestroyList.
			ObjectToDefendList.Add(Fred);
			base.InitializeEntity(addToManagers);
		}
		public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
		{
			// The layer is stored before base.AddToManagers runs, so that call can already read
			// it.
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers(layerToAddTo);
			CustomInitialize();
		}
		public override void Activity()
		{
			base.Activity();
			
			// Walking from the end means removing the current item does not shift the items still
			// to visit. The bounds check skips an index when several items vanish in one step.
			for (int i = ScoreLevels.Count - 1; i > -1; i--)
			{
				if (i < ScoreLevels.Count)
				{
					// Protect this loop from objects being destroyed during the loop
					ScoreLevels[i].Activity();
				}
			}
			for (int i = ObjectToDestroyList.Count - 1; i > -1; i--)
			{
				if (i < ObjectToDestroyList.Count)
				{
					// Protect this loop from objects being destroyed during the loop
					ObjectToDestroyList[i].Activity();
				}
			}
			// On each frame Fred updates after the score levels and after any objects to destroy.
			for (int i = ObjectToDefendList.Count - 1; i > -1; i--)
			{
				if (i < ObjectToDefendList.Count)
				{
					// Protect this loop from objects being destroyed during the loop
					ObjectToDefendList[i].Activity();
				}
			}
			CustomActivity();
		}
		public override void Destroy()
		{
			// The base teardown runs first, and then each owned child is destroyed, Fred included
			// through ObjectToDefendList.
			base.Destroy();
			
			for (int i = Waves.Count - 1; i > -1; i--)
			{
				Waves[i].Destroy();
			}
			for (int i = ScoreLevels.Count - 1; i > -1; i--)
			{
				ScoreLevels[i].Destroy();
			}
			for (int i = ObjectToDestroyList.Count - 1; i > -1; i--)
			{
				ObjectToDestroyList[i].Destroy();
			}
			for (int i = ObjectToDefendList.Count - 1; i > -1; i--)
			{
				ObjectToDefendList[i].Destroy();
			}
			CustomDestroy();
		
		
		
		}
		public override void PostInitialize()
		{
			base.PostInitialize();
			RoomName = "Junk_D_1";
			BackgroundName = "Junk_Big_Saw";
			CameraMinimumX = -22f;
			CameraMinimumY = -33f;
			CameraMaximumX = 18f;
			CameraMaximumY = -16f;
			TimeBeforeExitAvailable = 190f;
			CountDown = 0f;
			UnlockedItem = "";
			HasLight = false;
			// These rewards and score values repeat the ones in AddToManagersBottomUp, so a change
			// here must be made there too. As Level1 to Level5, the score values climb 0, 6000,
			// 8500, 11000, 13000 while the rewards fall 50, 20, 15, 10, 5.
			Level1.MoneyReward = 50;
			Level1.ScoreValue = 0;
			Level2.MoneyReward = 20;
			Level2.ScoreValue = 6000;
			Level3.MoneyReward = 15;
			Level3.ScoreValue = 8500;
			Level4.MoneyReward = 10;
			Level4.ScoreValue = 11000;
			Level5.MoneyReward = 5;
			Level5.ScoreValue = 13000;
		}
		public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);
			// The variables named oldScale, oldscaleY and oldScaleZ hold rotations, not scales.
			float oldScale = base.RotationX;
			float oldscaleY = base.RotationY;
			float oldScaleZ = base.RotationZ;
			float oldPositionX = base.X;
			float oldPositionY = base.Y;
			float oldPositionZ = base.Z;
			// The room is moved to the origin with no rotation, so attaching with true keeps each
			// child's current coordinates as its offset.
			base.X = 0;
			base.Y = 0;
			base.Z = 0;
			base.RotationX = 0;
			base.RotationY = 0;
			base.RotationZ = 0;
			Level1.AddToManagers(layerToAddTo);
			Level1.MoneyReward = 50;
			Level1.ScoreValue = 0;
			// Only a level with no parent is attached, so one that is already attached elsewhere
			// keeps its parent.
			if (Level1.Parent == null)
			{
				Level1.AttachTo(this, true);
			}
			Level2.AddToManagers(layerToAddTo);
			Level2.MoneyReward = 20;
			Level2.ScoreValue = 6000;
			if (Level2.Parent == null)
			{
				Level2.AttachTo(this, true);
			}
			Level3.AddToManagers(layerToAddTo);
			Level3.MoneyReward = 15;
			Level3.ScoreValue = 8500;
			if (Level3.Parent == null)
			{
				Level3.AttachTo(this, true);
			}
			Level4.AddToManagers(layerToAddTo);
			Level4.MoneyReward = 10;
			Level4.ScoreValue = 11000;
			if (Level4.Parent == null)
			{
				Level4.AttachTo(this, true);
			}
			Level5.AddToManagers(layerToAddTo);
			Level5.MoneyReward = 5;
			Level5.ScoreValue = 13000;
			if (Level5.Parent == null)
			{
				Level5.AttachTo(this, true);
			}
			// Fred gets no reward or score values, only registration and attachment, in the same
			// way as the levels.
			Fred.AddToManagers(layerToAddTo);
			if (Fred.Parent == null)
			{
				Fred.AttachTo(this, true);
			}
			// The saved position and rotation are put back, and every attached child now moves
			// with the room.
			base.X = oldPositionX;
			base.Y = oldPositionY;
			base.Z = oldPositionZ;
			base.RotationX = oldScale;
			base.RotationY = oldscaleY;
			base.RotationZ = oldScaleZ;
		}
		public override void ConvertToManuallyUpdated()
		{
			base.ConvertToManuallyUpdated();
			// Absolute positions are brought up to date before automatic updating stops, so the
			// frozen values are current.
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
public static void LoadStaticContent (string contentManagerName)
{
// The name is written on every call, even when loading is skipped.
ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                // The flag is set before the lock, so a second call returns early even while
                // registration is still running.
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // The global content manager never gets an unload callback, so content loaded
                    // into it counts as loaded for the life of the program.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Junk_D_1StaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }

                    // Any extra static loading belongs in CustomLoadStaticContent, which runs once
                    // per load cycle.
                    CustomLoadStaticContent(contentManagerName);

            }
        }
        public static void UnloadStaticContent () 
        { 
                // Clearing both flags lets the next LoadStaticContent load again and register a
                // new callback.
                IsStaticContentLoaded = false;
                mHasRegisteredUnload = false;
        }
private object GetMember(string memberName)
{
// No case exists, so any name returns null.
switch(memberName)
{
}
return null;
}
private void CustomInitialize ()
{
}
private void CustomActivity ()
{
}
private void CustomDestroy ()
{
}
		/// <summary>
		/// These static flags belong to this class, so all its instances share them.
		/// </summary>
		private static object mLockObject = new object();
		private static bool mHasRegisteredUnload = false;
		private static bool IsStaticContentLoaded = false;
		private static void CustomLoadStaticContent (string contentManagerName)
		{
		}
	}
}
