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
	/// One room of stage 6 with five score tiers and two generators in the destroy list. The wave
	/// and defend lists are left empty, so their loops do nothing.
	/// </summary>
	public class Quantic_A_5 : BaseRoomWaves, FlatRedBall.Graphics.IDestroyable
	{
        // This is made global so that static lazy-loaded content can access it.
        public new static string ContentManagerName
        {
            get
            {
                // This reads and writes the base class's static, so all rooms share one name and
                // the last one set wins.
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


        static object mLockObject = new object();
        static bool mHasRegisteredUnload = false;

        // This is used to prevent lazy-loaded references to this content from reloading it after the screen is destroyed.
        static bool IsStaticContentLoaded = false;

        public Quantic_A_5(string contentManagerName) : 
            this(contentManagerName, true)
        {

        }

        public Quantic_A_5(string contentManagerName, bool addToManagers) : 
            base(contentManagerName, addToManagers)
        {
             // This is assigned after the base constructor has run, so code in that constructor
             // that reads ContentManagerName sees the earlier value.
             ContentManagerName = contentManagerName;
        }

        protected override void InitializeEntity (bool addToManagers)
        {
            // Load the static content first so that Initialize Layout can use the values 
            // if it needs to.
            Quantic_A_5.LoadStaticContent(ContentManagerName);
            // Each list exists before children are added to it, and base.InitializeEntity comes
            // last.
            mWaves = new FlatRedBall.Math.PositionedObjectList<Wave>();
            mScoreLevels = new FlatRedBall.Math.PositionedObjectList<ScoreLevel>();
            // Children are created with addToManagers false and are added to the managers only in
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
            mObjectToDefendList = new FlatRedBall.Math.PositionedObjectList<DestructibleObjectPointer>();
            ScoreLevels.Add(Level1);
            ScoreLevels.Add(Level2);
            ScoreLevels.Add(Level3);
            ScoreLevels.Add(Level4);
            ScoreLevels.Add(Level5);
            // Adding order fixes each generator's index. The update and destroy loops go from the
            // highest index down.
            ObjectToDestroyList.Add(Generator1);
            ObjectToDestroyList.Add(Generator2);
            base.InitializeEntity(addToManagers);
        }

		public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			// The layer is set before the base call, so the base already knows it while adding the
			// entity.
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers(layerToAddTo);
            
            
            // This runs after the base has added the entity to the managers.
            CustomInitialize();
		}

		public override void Activity ()
		{
			base.Activity ();
            
            // Going from the end keeps the unvisited elements at their indexes if one removes
            // itself during Activity.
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
			// The base goes first, then each child list, then the custom step.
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
            
            RoomName = "Quantic_A_5";
            
            BackgroundName = "Quantic_Hexa";
            
            // Camera bounds: X runs -18 to 18 (36 units, centred on 0) and Y runs -42 to -8 (34
            // units). Each minimum must stay below its maximum.
            CameraMinimumX = -18f;
            CameraMinimumY = -42f;
            CameraMaximumX = 18f;
            CameraMaximumY = -8f;
            TimeBeforeExitAvailable = 190f;
            CountDown = 140f;
            UnlockedItem = "";
            HasLight = true;
            
            
            // Thresholds climb by tier (0, 5000, 8000, 12500, 16000) while rewards drop from 50 to
            // 5. The gaps between tiers are 5000, 3000, 4500 and 3500.
            this.Level1.MoneyReward = 50;
            this.Level1.ScoreValue = 0;
            this.Level2.MoneyReward = 20;
            this.Level2.ScoreValue = 5000;
            this.Level3.MoneyReward = 15;
            this.Level3.ScoreValue = 8000;
            this.Level4.MoneyReward = 10;
            this.Level4.ScoreValue = 12500;
            this.Level5.MoneyReward = 5;
            this.Level5.ScoreValue = 16000;
        }

        public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            // The room is moved to the origin with no rotation while the children attach. AttachTo
            // with true keeps each child in place in the world, so each child's relative offset
            // equals its current position rather than one shifted or turned by this room.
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
            // These repeat the pairs set in PostInitialize, and whichever runs later decides the
            // values. Edit both places together.
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            // Attach only when no parent is set yet, so a child already attached elsewhere is left
            // there.
            if (Level1.Parent == null)
            {
                Level1.AttachTo(this, true);
            }
            
            Level2.AddToManagers(layerToAddTo);
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 5000;
            if (Level2.Parent == null)
            {
                Level2.AttachTo(this, true);
            }
            
            Level3.AddToManagers(layerToAddTo);
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 8000;
            if (Level3.Parent == null)
            {
                Level3.AttachTo(this, true);
            }
            
            Level4.AddToManagers(layerToAddTo);
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 12500;
            if (Level4.Parent == null)
            {
                Level4.AttachTo(this, true);
            }
            
            Level5.AddToManagers(layerToAddTo);
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 16000;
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
            // Restore the saved transform. The attached children keep their offsets and follow the
            // room from here on.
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
            // Dependencies were forced just above, so the frozen values include the parent's
            // transform.
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
            
            // The children are converted after this entity, one list at a time.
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
            // The flag is set first, so a repeat call while loaded only updates the shared name.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // The unload is registered at most once per load cycle, and never on the
                    // global content manager.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Quantic_A_5StaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }

        public new static void UnloadStaticContent ()
        {
            // Clearing both flags makes the next load run the custom step again and register with
            // the content manager again.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }

        object GetMember (string memberName)
        {
            // This always returns null for any name.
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
