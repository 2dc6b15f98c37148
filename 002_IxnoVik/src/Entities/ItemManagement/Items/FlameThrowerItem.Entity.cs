using System;
using System.Collections.Generic;

#if FRB_XNA || SILVERLIGHT
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
#endif
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using Microsoft.Xna.Framework.Input;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;

using FlatRedBall.Math;
using FlatRedBall.Math.Splines;

namespace IxnoVik.Entities.ItemManagement.Items
{
	public class FlameThrowerItem : GenericItem, FlatRedBall.Graphics.IDestroyable
	{
        #region Enums

        #endregion
        public static string ContentManagerName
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
        public FlameThrowerItem (string contentManagerName) : 
            this(contentManagerName, true)
        {
        }

        public float DamagePerSecond = 25;

        private static ShapeCollection CollisionFile;
        private Polygon EffectZone;

        public FlameThrowerItem(string contentManagerName, bool addToManagers) 
			: base(contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;
		}
        protected override void InitializeEntity (bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            this.EffectZone = CollisionFile.Polygons.FindByName("Polygon1").Clone();
            base.InitializeEntity(addToManagers);
		}

        public override void AddToManagers (Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            CustomInitialize();
        }


        public override void Activity ()
        {
            base.Activity();

            CustomActivity();
        }

        public override void Destroy ()
        {
            base.Destroy();
            if(this.EffectZone != null)
            {
                ShapeManager.Remove(this.EffectZone);
            }
            CustomDestroy();
        }

        public override void PostInitialize ()
        {
            base.PostInitialize();
            this.NeededXP = 15;
            this.HeatingSpeed = 32;
            this.FreshingSpeed = 32;
            this.OverHeatingTime = 8;
            this.Cooldown = 0;
            this.EquipementModel = "equipment1";
            this.Icon = "Equipment_Flame_Thrower";
            this.Price = 500;
            this.DamagePerSecond = 25;
            this.New = false;

            this.EffectZone.Visible = false;
        } 
        public override void AddToManagersBottomUp (Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            float oldRotationX = this.RotationX;
            float oldRotationY = this.RotationY;
            float oldRotationZ = this.RotationZ;
            float oldPositionX = this.X;
            float oldPositionY = this.Y;
            float oldPositionZ = this.Z;
            this.X = 0;
            this.Y = 0;
            this.Z = 0;
            this.RotationX = 0;
            this.RotationY = 0;
            this.RotationZ = 0;
            ShapeManager.AddToLayer(this.EffectZone, layerToAddTo);
            this.EffectZone.Visible = false;
            this.X = oldPositionX;
            this.Y = oldPositionY;
            this.Z = oldPositionZ;
            this.RotationX = oldRotationX;
            this.RotationY = oldRotationY;
            this.RotationZ = oldRotationZ;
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
            if (IsStaticContentLoaded == false)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (mHasRegisteredUnload == false && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("FlameThrowerItemStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                bool registerUnload = false;
                if (FlatRedBallServices.IsLoaded<ShapeCollection>(@"content/entities/itemmanagement/items/flamethroweritem/collisionfile.shcx", ContentManagerName) == false)
                {
                    registerUnload = true;
                }
                CollisionFile = FlatRedBallServices.Load<ShapeCollection>(@"content/entities/itemmanagement/items/flamethroweritem/collisionfile.shcx", ContentManagerName);
                if (registerUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (mHasRegisteredUnload == false && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("FlameThrowerItemStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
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
            if (CollisionFile != null)
            {
                CollisionFile.RemoveFromManagers(ContentManagerName != "Global");
                CollisionFile = null;
            }
        }
        public static object GetStaticMember (string memberName)
        {
            switch(memberName)
            {
                case  "CollisionFile":
                    return CollisionFile;
            }
            return null;
        }
        private object GetMember (string memberName)
        {
            switch(memberName)
            {
            }
            return null;
        }
		public FlameThrowerItem (FlameThrowerItem item, bool addToManagers) : 
			base (item, addToManagers)
		{
		}
        private void CustomInitialize()
        {
            _shoot_timer = 0f;
        }
        private void CustomActivity()
        {
            if (_shoot_timer >= 0f) _shoot_timer -= TimeManager.SecondDifference;
        }

        private void CustomDestroy()
        {
            if (_flame_sound != null)
            {
                if (_flame_sound.IsPlaying)
                {
                    _flame_sound.Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.AsAuthored);
                }
                _flame_sound = null;
            }
        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {

        }

        public override void UpdateInput()
        {
            if (!_locked)
            {
                isUsed = SP_Game.CustomInputManager.ButtonDown(SP_Game.CustomInputManager.GetWeaponButton(associatedButton)) && !this.IsOverHeating;
            }
        }

        private float _shoot_timer;
        private Microsoft.Xna.Framework.Audio.Cue _flame_sound = null;

        public override void UseItemPlayerSpecific(Player playerReference)
        {
            isUsed &= playerReference.IsShooting;

            if (isUsed)
            {
                if (!playerReference.IsActive || playerReference.ShieldActive)
                {
                    isUsed = false;
                }
            }

            if (isUsed)
            {
                _min_heat_timer = GenericItem.HEATING_MIN_ACTIVE_TIME;
                if(!IxnoVik.Entities.ItemManagement.Droppables.FlameZone.USED)
                {
                    _flame_sound = SP_Game.AudioManager.PlaySound("Weapon_PlasmaTorch_OS_01");
                    BonusActions.BA_BBQ.NbFlameKills = 0;
                }
                Droppables.FlameZone.USED = true;
                if (_shoot_timer < 0f)
                {
                    
                    Droppables.FlameZone z;
                    z = Factories.FlameZoneFactory.CreateNew();

                    z.Position = playerReference.Position;
                    z.Z = 0.1f;
                    z.Activity();

                    z.XVelocity = (float)(System.Math.Cos(playerReference.TurretRotation - System.Math.PI) * 15);
                    z.YVelocity = (float)(System.Math.Sin(playerReference.TurretRotation - System.Math.PI) * 15);

                    z.Velocity += playerReference.Velocity;

                    _shoot_timer = 0.08f;
                    if (BonusActions.BA_Paradox.ParadoxActive)
                    {
                        _shoot_timer *= 0.5f;

                    }
                }
                playerReference.IsShooting = false;
            }
            else
            {
                Droppables.FlameZone.USED = false;
                if(_flame_sound != null)
                {
                    if (_flame_sound.IsPlaying)
                    {
                        _flame_sound.Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.AsAuthored);
                    }
                    _flame_sound = null;
                }
            }
        }

        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        public static bool UPGRADE_ON = false;

	}
}
