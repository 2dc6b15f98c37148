namespace IxnoVik.Entities.WaveManagement.RoomWaves.Stage3Screen
{
	using System;
	using System.Linq;
	using FlatRedBall;
	using FlatRedBall.Input;
	using FlatRedBall.Instructions;
	using FlatRedBall.Graphics.Animation;
	using FlatRedBall.Graphics.Particle;
	using FlatRedBall.Graphics.Model;
	using FlatRedBall.Math.Geometry;
	using FlatRedBall.Math.Splines;
	using FlatRedBall.Math.Collision;
	using InstructionManager = FlatRedBall.Instructions.InstructionManager;
	using IDestroyable = FlatRedBall.Graphics.IDestroyable;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Media;
    using FlatRedBall.Graphics;
    using FlatRedBall.Math;
    using FlatRedBall.Audio;


	public class Volcano_D_1 : BaseRoomWaves, IDestroyable
	{
		#region Enums

		#endregion
		
		#region Static Fields and Methods
		
		private static object mLockObject = new object();
		
		/// <summary>
		/// This forwards to the static on BaseRoomWaves, so setting it from any room changes the
		/// value every room type reads.
		/// </summary>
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
		
		private static bool mHasRegisteredUnload = false;
        private ScoreLevel Level1;
        private ScoreLevel Level2;
        private ScoreLevel Level3;
        private ScoreLevel Level4;
        private ScoreLevel Level5;
        private DestructibleObjectPointer Fred;
		
		private static bool IsStaticContentLoaded = false;
		
		#endregion

		public Volcano_D_1(string contentManagerName) : 
			this(contentManagerName, true)
		{
		}

		public Volcano_D_1(string contentManagerName, bool addToManagers) : 
			base(contentManagerName, addToManagers)
		{
            // This writes the shared static, so the latest constructed room's content manager name
            // wins.
            ContentManagerName = contentManagerName;
		}
		
		
		
		protected override void InitializeEntity(bool addToManagers)
		{
			LoadStaticContent(ContentManagerName);

			// First create any lists for base type inheritance
            mWaves = new FlatRedBall.Math.PositionedObjectList<Wave>();
            mScoreLevels = new FlatRedBall.Math.PositionedObjectList<ScoreLevel>();
			
			// Instantiate all objects here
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

            // Fred is the only object to defend. ObjectToDestroyList is created empty and stays
            // empty here.
            Fred = new DestructibleObjectPointer(ContentManagerName, false);
            Fred.Name = "Fred";
			
			// Attach all objects here


            ((FlatRedBall.Math.AttachableList<ScoreLevel>)ScoreLevels).Add(Level1);
            ((FlatRedBall.Math.AttachableList<ScoreLevel>)ScoreLevels).Add(Level2);
            ((FlatRedBall.Math.AttachableList<ScoreLevel>)ScoreLevels).Add(Level3);
            ((FlatRedBall.Math.AttachableList<ScoreLevel>)ScoreLevels).Add(Level4);
            ((FlatRedBall.Math.AttachableList<ScoreLevel>)ScoreLevels).Add(Level5);
			
			// Attach attached entities

            ((FlatRedBall.Math.AttachableList<DestructibleObjectPointer>)ObjectToDefendList).Add(Fred);
			
			// The base set-up runs last so the lists and children created above already exist when
			// it uses them.
			base.InitializeEntity(addToManagers);
		}

 		public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
		{
            LayerProvidedByContainer = layerToAddTo;
			
			// You must call base.AddToManagers because that call will 
			// add this object to the Sprite/MaskingManagers.  This must happen
			// before adding objects (so if we set the "mWhateverWasAdded" member 
			// variable it doesn't get erased).
			base.AddToManagers(layerToAddTo);
			
			CustomInitialize();
		}
		
		
		public override void Activity()
		{
			
			base.Activity();
			
			// Update reusable entity activity
            for (int i = ((FlatRedBall.Math.AttachableList<ScoreLevel>)ScoreLevels).Count - 1; i > -1; i--)
            {
                // Iterating backwards keeps indices valid when an entry removes itself. This check
                // also skips indices left past the end if one Activity call removes more than one
                // entry.
                if (i < ((FlatRedBall.Math.AttachableList<ScoreLevel>)ScoreLevels).Count)
                {
                    ((FlatRedBall.Math.AttachableList<ScoreLevel>)ScoreLevels)[i].Activity();
                }
            }
            // Update reusable entity activity
            
            for (int i = ((FlatRedBall.Math.AttachableList<DestructibleObjectPointer>)ObjectToDestroyList).Count - 1; i > -1; i--)
            {
                if (i < ((FlatRedBall.Math.AttachableList<DestructibleObjectPointer>)ObjectToDestroyList).Count)
                {
                    ((FlatRedBall.Math.AttachableList<DestructibleObjectPointer>)ObjectToDestroyList)[i].Activity();
                }
            }
            // Update reusable entity activity
            
            for (int i = ((FlatRedBall.Math.AttachableList<DestructibleObjectPointer>)ObjectToDefendList).Count - 1; i > -1; i--)
            {
                if (i < ((FlatRedBall.Math.AttachableList<DestructibleObjectPointer>)ObjectToDefendList).Count)
                {
                    ((FlatRedBall.Math.AttachableList<DestructibleObjectPointer>)ObjectToDefendList)[i].Activity();
                }
            }
			
			
			CustomActivity();
		}

		
		public override void Destroy()
		{
			base.Destroy();
			
            // Backwards iteration keeps the remaining indices valid if a Destroy call removes its
            // entry from the list.
            for (int i = ((FlatRedBall.Math.AttachableList<Wave>)Waves).Count - 1; i > -1; i--)
            {
                ((FlatRedBall.Math.AttachableList<Wave>)Waves)[i].Destroy();
            }
            
            // Destroy reusable entities
            for (int i = ((FlatRedBall.Math.AttachableList<ScoreLevel>)ScoreLevels).Count - 1; i > -1; i--)
            {
                ((FlatRedBall.Math.AttachableList<ScoreLevel>)ScoreLevels)[i].Destroy();
            }
            
            // Destroy reusable entities
            for (int i = ((FlatRedBall.Math.AttachableList<DestructibleObjectPointer>)ObjectToDestroyList).Count - 1; i > -1; i--)
            {
                ((FlatRedBall.Math.AttachableList<DestructibleObjectPointer>)ObjectToDestroyList)[i].Destroy();
            }
            // Destroy reusable entities
            
            for (int i = ((FlatRedBall.Math.AttachableList<DestructibleObjectPointer>)ObjectToDefendList).Count - 1; i > -1; i--)
            {
                ((FlatRedBall.Math.AttachableList<DestructibleObjectPointer>)ObjectToDefendList)[i].Destroy();
            }
            
			CustomDestroy();
		}

		public override void PostInitialize()
		{
			base.PostInitialize();
            // RoomName matches the class name and the unload key prefix.
            RoomName = "Volcano_D_1";
            BackgroundName = "Volcano_River";
            // Camera bounds span 44 units across (-22 to 22) and 38 units up (-43 to -5), all
            // below the origin in Y.
            CameraMinimumX = -22f;
            CameraMinimumY = -43f;
            CameraMaximumX = 22f;
            CameraMaximumY = -5f;
            TimeBeforeExitAvailable = 145f;
            CountDown = 0f;
            UnlockedItem = "";
            HasLight = false;
            // Tiers run from Level1 to Level5 as ScoreValue rises from 0 to 18000 while
            // MoneyReward falls from 50 to 5. AddToManagersBottomUp sets the same values again, so
            // change both places together.
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            Level2.MoneyReward = 20;
            Level2.ScoreValue = 10000;
            Level3.MoneyReward = 15;
            Level3.ScoreValue = 13000;
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 16500;
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 18000;
		}

		public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);
            // move to the origin so the child objects are assigned the correct absolute position
            float x = RotationX;
            float y = RotationY;
            float z = RotationZ;
            
            float tempPositionX = this.X;
            float tempPositionY = this.Y;
            float tempPositionZ = this.Z;

            
            this.X = 0;
            this.Y = 0;
            this.Z = 0;
            this.RotationX = 0;
            this.RotationY = 0;
            this.RotationZ = 0;
            // End MoveToOrigin

            Level1.AddToManagers(layerToAddTo);
            // These repeat the PostInitialize values after the child joins the managers. Keep the
            // two sets identical.
            Level1.MoneyReward = 50;
            Level1.ScoreValue = 0;
            // A child that already has a parent keeps it. Only unparented children are attached to
            // this room.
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
            Level3.ScoreValue = 13000;
            if (Level3.Parent == null)
            {
                Level3.AttachTo(this, true);
            }
            Level4.AddToManagers(layerToAddTo);
            Level4.MoneyReward = 10;
            Level4.ScoreValue = 16500;
            if (Level4.Parent == null)
            {
                Level4.AttachTo(this, true);
            }
            Level5.AddToManagers(layerToAddTo);
            Level5.MoneyReward = 5;
            Level5.ScoreValue = 18000;
            if (Level5.Parent == null)
            {
                Level5.AttachTo(this, true);
            }
            Fred.AddToManagers(layerToAddTo);
            if (Fred.Parent == null)
            {
                Fred.AttachTo(this, true);
            }
            
            // Restores the saved transform, so the children now follow the room from the relative
            // offsets recorded at the origin.
            this.X = tempPositionX;
            this.Y = tempPositionY;
            this.Z = tempPositionZ;
            this.RotationX = x;
            this.RotationY = y;
            this.RotationZ = z;
            // End MoveFromOrigin

		}

        public override void ConvertToManuallyUpdated()
		{
            base.ConvertToManuallyUpdated();
			// Dependencies are forced once so absolute positions are current before the object
			// stops being updated each frame.
			this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);

            // Convert reusable entities

            for (int i = 0; i < ((FlatRedBall.Math.AttachableList<Wave>)Waves).Count; i++)
            {
                ((FlatRedBall.Math.AttachableList<Wave>)Waves)[i].ConvertToManuallyUpdated();
            }
            // Convert reusable entities
            for (int i = 0; i < ((FlatRedBall.Math.AttachableList<ScoreLevel>)ScoreLevels).Count; i++)
            {
                ((FlatRedBall.Math.AttachableList<ScoreLevel>)ScoreLevels)[i].ConvertToManuallyUpdated();
            }
            for (int i = 0; i < ((FlatRedBall.Math.AttachableList<DestructibleObjectPointer>)ObjectToDestroyList).Count; i++)
            {
                ((FlatRedBall.Math.AttachableList<DestructibleObjectPointer>)ObjectToDestroyList)[i].ConvertToManuallyUpdated();
            }
            // Convert reusable entities
            for (int i = 0; i < ((FlatRedBall.Math.AttachableList<DestructibleObjectPointer>)ObjectToDefendList).Count; i++)
            {
                ((FlatRedBall.Math.AttachableList<DestructibleObjectPointer>)ObjectToDefendList)[i].ConvertToManuallyUpdated();
            }
		}
		
		
		
		
		
		
		
		
		
		#region Methods


        /// <summary>
        /// The flag is set before registering, so repeated calls only update ContentManagerName.
        /// The global content manager never gets an unload hook, so its flags stay set for the life
        /// of the program.
        /// </summary>
        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            if (IsStaticContentLoaded == false)
            {
                IsStaticContentLoaded = true;

				lock (mLockObject)
				{
					if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
					{
						// The key names this type, so each room type registers its own unload
						// hook.
						FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("Volcano_D_1StaticUnload", UnloadStaticContent);
						mHasRegisteredUnload = true;
					}
				}



                CustomLoadStaticContent(contentManagerName);

            }
        }

        /// <summary>
        /// Clearing both flags lets the next LoadStaticContent call load again and register a new
        /// unload hook.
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
        
		#endregion
		#region Virtual Methods
		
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
		
		#endregion
	}
}
