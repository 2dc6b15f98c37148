#if FRB_XNA || SILVERLIGHT
extern alias GlobalExtensions;
#endif
using System;

using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using IxnoVik.Entities.ItemManagement.Droppables;
using IxnoVik.Factories;

namespace IxnoVik.Entities.ItemManagement.Items
{
	public class SlowAreaItem : IxnoVik.Entities.ItemManagement.Items.GenericItem, FlatRedBall.Graphics.IDestroyable
	{
		#region Variables

		private bool _first_boss;
		
		#endregion
		
		#region Enumerations

		#endregion

		#region Properties

		#endregion

		#region Events
		
		// This is made global so that static lazy events can access it.
		private static object mLockObject = new object();
		
		// This is made global so that static lazy events can access it.
		private static bool mHasRegisteredUnload = false;

		private static bool IsStaticContentLoaded = false;

        #endregion
        
		#region Initialize
        
        public static new string ContentManagerName
        {
            get
            {
                return GenericItem.ContentManagerName;
            }
            set
            {
                GenericItem.ContentManagerName = value;
            }
        }
        
        public SlowAreaItem(string contentManagerName) : 
			this(contentManagerName, true)
		{
		}
		
        public SlowAreaItem(SlowAreaItem item, bool addToManagers) :  
            base(item, addToManagers)
		{
        }

        public SlowAreaItem(string contentManagerName, bool addToManagers) : 
            base(contentManagerName, addToManagers)
		{
            ContentManagerName  = contentManagerName;
		}

			
		protected override void InitializeEntity (bool addToManagers)
		{
			LoadStaticContent(ContentManagerName);
			
			base.InitializeEntity(addToManagers);
			
		}
		
		public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers (layerToAddTo);
            CustomInitialize();
		}
		
		public override void Activity()
		{
			// We do this first because the CustomActivity
			// may activate a state which would anihilate it.
			base.Activity();

            CustomActivity();
		}
		
		public override void Destroy()
		{
			base.Destroy();

            CustomDestroy();
        }
        
        public override void PostInitialize ()
		{
			base.PostInitialize();


            NeededXP = 
(int)(15 );
HeatingSpeed = 
0;
FreshingSpeed = 
0;
OverHeatingTime = 
5f;
Cooldown = 
10f;
EquipementModel = 
"equipment1";
Icon = 
"Equipment_SlowArea";
Price = 
500;
New = 
false;


		}
		
		public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);
			// Access shadowed members here so events execute:
			float oldX;
			float oldY;
			float oldZ;
			float oldRotationX;
			float oldRotationY;
			float oldRotationZ;
			oldRotationX = base.RotationX;
			oldRotationY = base.RotationY;
			oldRotationZ = base.RotationZ;
			oldX = base.X;
			oldY = base.Y;
			oldZ = base.Z;
			base.X = 0;
			base.Y = 0;
			base.Z = 0f;
			base.RotationX = 0f;
			base.RotationY = 0f;
			base.RotationZ = 0f;
			base.X = oldX;
			base.Y = oldY;
			base.Z = oldZ;
			base.RotationX = oldRotationX;
			base.RotationY = oldRotationY;
			base.RotationZ = oldRotationZ;
		}		

		public override void ConvertToManuallyUpdated ()
		{
            base.ConvertToManuallyUpdated();
            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
        }

		public static void LoadStaticContent (string contentManagerName)
		{
			ContentManagerName = contentManagerName;


			if (!IsStaticContentLoaded)
			{
				IsStaticContentLoaded = true;
                lock (mLockObject)
                {
				    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager) 
				    {
					    FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("SlowAreaItemStaticUnload", UnloadStaticContent);
					    mHasRegisteredUnload = true;
				    }
                }
                {
                    bool shouldLoad = false;
				    
                    if (shouldLoad && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
				    {
                        lock (mLockObject)
                        {
				            if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager) 
				            {
				            	FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("SlowAreaItemStaticUnload", UnloadStaticContent);
					            mHasRegisteredUnload = true;
				            }
                    	}
				    }
				}
                CustomLoadStaticContent(contentManagerName);
			}


		}

		public static void UnloadStaticContent ()
		{
			IsStaticContentLoaded = false;
			mHasRegisteredUnload = false;

		}

		private object GetMember(string memberName)
		{
			switch(memberName)
			{
				default:
					break;
			}
			return null;
		}

        #endregion

		#region Methods

        #region MethodGroup[Partial: CustomInitialize, CustomActivity, CustomDestroy]

        private void CustomInitialize()
        {
            _first_boss = GlobalDataClasses.GlobalDatas.GetCurrentGameMode() == GlobalDataClasses.GameMode.FPPBoss;
        }

        private void CustomActivity()
		{
		                                
		}
		
		private void CustomDestroy()
		{
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }

        #endregion
        
        #region MethodGroup [Partial]
        public override void UpdateInput()
        {
            if (!IsCooldowning && !_locked)
            {
                isUsed = SP_Game.CustomInputManager.ButtonPushed(SP_Game.CustomInputManager.GetWeaponButton(associatedButton));
            }
            else
            {
                isUsed = false;
            }
        }
        #endregion

        #region MethodGroup UseItem
        
        public override void UseItemPlayerSpecific(Player playerReference)
        {
            if (isUsed)
            {
                SlowArea area = SlowAreaFactory.CreateNew();
                area.Ineffective = _first_boss;
                area.Position = playerReference.Position;
                area.Z = 0.1f;
                float offset_x = -(float)Math.Cos(playerReference.RotationZ);
                float offset_y = -(float)Math.Sin(playerReference.RotationZ);
                area.X += offset_x;
                area.Y += offset_y;
                area.AssociatedItem = this;
                area.Activity();
            }
        }
      
        #endregion

        #region MethodGroup GetBack
        public override void GetBackOneItem()
        {
        }
        #endregion

        #region MethodGroup Display
        public override string GetDebugDisplay()
        {
            return Name + "(" + Cooldown + "s)";
        }
        #endregion

        #endregion
	}
}
