using System;
using System.Linq;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics.Animation;
using FlatRedBall.AI;
using FlatRedBall.AI.Pathfinding;
using FlatRedBall.Graphics.Particle;
using FlatRedBall.Math;
using FlatRedBall.Math.Collision;
using FlatRedBall.Audio;
using FlatRedBall.Graphics;
using FlatRedBall.Performance.Measurement;
using FlatRedBall.Content.Particle;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Color = Microsoft.Xna.Framework.Color;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Vector4 = Microsoft.Xna.Framework.Vector4;
using Cursor = FlatRedBall.Gui.Cursor;
using GuiManager = FlatRedBall.Gui.GuiManager;
using IxnoVik.Entities;
using IxnoVik.Entities.WaveManagement.RoomWaves;

namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage6Screen
{
	/// <summary>
	/// One room of stage 6 with five score tiers and three generators in the destroy list. The wave
	/// and defend lists stay empty here, so their loops run zero times.
	/// </summary>
	public class Quantic_A_4 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
        // This is made global so that static lazy-loaded content can access it.
        public new static string ContentManagerName
        {
            get
            {
                // This is backed by the base class's static, so all rooms share one value and
                // whichever sets it last wins.
                return BaseRoomWaves.ContentManagerName;
            }
            set
            {
                BaseRoomWaves.ContentManagerName = value;
            }
        }

        private ScoreLevel Level1;
        private ScoreLevel Level2;
        private ScoreLevel Level3;
        private ScoreLevel Level4;
        private ScoreLevel Level5;

        private DestructibleObjectPointer Generator1;
        private DestructibleObjectPointer Generator2;
        private DestructibleObjectPointer Generator3;


        static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;

        // This is used to prevent lazy-loaded references to this content from reloading it after the screen is destroyed.
        static bool IsStaticContentLoaded = false;

        public Quantic_A_4(string contentManagerName) : 
            this(contentManagerName, true)
        {

        }

        public Quantic_A_4(string contentManagerName, bool addToManagers) : 
            base(contentManagerName, addToManagers)
        {
             // This is stored only after the base constructor returns, so anything the base
             // constructor reads from ContentManagerName sees the value set before.
             ContentManagerName = contentManagerName;
        }

        protected override void InitializeEntity (bool addToManagers)
        {
            // Load the static content first so that Initialize Layout can use the values 
            // if it needs to.
            Quantic_A_4.LoadStaticContent(ContentManagerName);
            // Every list is created before any child is added to it, and base.InitializeEntity is
            // called last.
            mWaves = new FlatRedBall.Math.PositionedObjectList<Wave>();
            mScoreLevels = new FlatRedBall.Math.PositionedObjectList<ScoreLevel>();
            // Children are built with addToManagers false. They enter the managers only in
            // AddToManagersBottomUp.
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
            mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
            ScoreLevels.Add(Level1);
            ScoreLevels.Add(Level2);
            ScoreLevels.Add(Level3);
            ScoreLevels.Add(Level4);
            ScoreLevels.Add(Level5);
            // The order of adding sets each generator's index. The update and destroy loops walk
            // from the last index down.
            ObjectToDestroyList.Add(Generator1);
            ObjectToDestroyList.Add(Generator2);
            ObjectToDestroyList.Add(Generator3);
            base.InitializeEntity(addToManagers);
        }

		public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			// The layer is stored before the base call, so it is already known while the base adds
			// the entity.
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers(layerToAddTo);
            
            
            // This runs after the base call, so custom setup sees the entity already added to the
            // managers.
            CustomInitialize();
		}

		public override void Activity ()
		{
			base.Activity ();
            
            // Walking from the end means that if an element removes itself during Activity, the
            // elements not yet visited keep their indexes.
            for (int i = ScoreLevels.Count - 1; i > -1; i--)
            {
                if (i < ScoreLevels.Count)
                {
                    // Clamp the value in case elements above this index were removed (assuming only one)
                    ScoreLevels[i].Activity();

                }
            }
            
            
            for (int i = ObjectToDestroyList.Count - 1; i > -1; i--)
            {
                if (i < ObjectToDestroyList.Count)
                {
                    // Clamp the value in case elements above this index were removed (assuming only one)
                    ObjectToDestroyList[i].Activity();

                }
            }
			
            for (int i = ObjectToDefendList.Count - 1; i > -1; i--)
            {
                if (i < ObjectToDefendList.Count)
                {
                    // Clamp the value in case elements above this index were removed (assuming only one)
                    ObjectToDefendList[i].Activity();

                }
            }
			
            
            CustomActivity();
		}

		public override void Destroy ()
		{
			// The base is torn down first, then each child list, then the custom step.
			base.Destroy();
            
            
            // Reverse order keeps the remaining indexes valid if Destroy takes an element out of
            // its list.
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

        public override void PostInitialize ()
        {
            base.PostInitialize();
            
            RoomName = "Quantic_A_4";
            
            BackgroundName = "Quantic_Holes";
            
            // Camera bounds: X spans -25 to 30 (55 units) and Y spans -42 to -5 (37 units). Keep
            // each minimum below its maximum.
            CameraMinimumX = -25f;
            CameraMinimumY = -42f;
            CameraMaximumX = 30f;
            CameraMaximumY = -5f;
            TimeBeforeExitAvailable = 130f;
            CountDown = 160f;
            UnlockedItem = "";
            HasLight = false;
            
            
            // Thresholds rise by tier (0, 10000, 15000, 18500, 22000) while rewards fall from 50
            // to 5. The gaps between tiers are 10000, 5000, 3500 and 3500.
            this.Level1.MoneyReward = 50;
            this.Level1.ScoreValue = 0;
            this.Level2.MoneyReward = 20;
            this.Level2.ScoreValue = 10000;
            this.Level3.MoneyReward = 15;
            this.Level3.ScoreValue = 15000;
            this.Level4.MoneyReward = 10;
            this.Level4.ScoreValue = 18500;
            this.Level5.MoneyReward = 5;
            this.Level5.ScoreValue = 22000;
        }

        public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            // The room is moved to the origin with no rotation while the children attach. AttachTo
            // with true keeps each child where it is in the world, so each child's relative offset
            // becomes its current position rather than one shifted or turned by this room.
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
            
            Level1.AddToManagers(layerToAddTo);
            // These are the same pairs that PostInitialize writes, and whichever of the two runs
            // later decides the values. Change both places together.
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            // Attach only if the child has no parent yet, so a child that is already attached
            // elsewhere stays there.
            if (Level1.Parent == null)
            {
                Level1.AttachTo(this, true);
            }
            
            Level2.AddToManagers(layerToAddTo);
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 10000;
            if (Level2.Parent == null)
            {
                Level2.AttachTo(this, true);
            }
            
            Level3.AddToManagers(layerToAddTo);
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 15000;
            if (Level3.Parent == null)
            {
                Level3.AttachTo(this, true);
            }
            
            Level4.AddToManagers(layerToAddTo);
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 18500;
            if (Level4.Parent == null)
            {
                Level4.AttachTo(this, true);
            }
            
            Level5.AddToManagers(layerToAddTo);
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 22000;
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
            // Restore the saved transform. The children are now attached, so they keep their
            // offsets from the room and move with it.
            X = oldX;
            Y = oldY;
            Z = oldZ;
            RotationX = oldRotationX;
            RotationY = oldRotationY;
            RotationZ = oldRotationZ;
        }

        public override void ConvertToManuallyUpdated ()
        {
            base.ConvertToManuallyUpdated();
            
            
            // Not sure if important, but might as well do the parenting first:
            this.ForceUpdateDependenciesDeep();
            // Positions were refreshed just above, so the values frozen here include the parent's
            // transform.
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
            
            // Each child list is converted after this entity, in list order.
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
		
        public static new void LoadStaticContent (string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            // The flag is set before the work, so a repeat call while loaded only updates the
            // shared name.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // The unload is registered at most once per load cycle, and never on the
                    // global content manager.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Quantic_A_4StaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }

        public new static void UnloadStaticContent ()
        {
            // Clearing both flags lets the next load run the custom step again and register with
            // the content manager again.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }

        object GetMember (string memberName)
        {
            // This always returns null, whatever the name.
            return null;
        }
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
    }
}
