#if FRB_XNA || SILVERLIGHT || WINDOWS_PHONE
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
#endif
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using Microsoft.Xna.Framework.Audio;
using IxnoVik.GraphicEngine;

namespace IxnoVik.Entities.ItemManagement.Items
{
	public class TrailItem : GenericItem, IDestroyable
	{
		public static string ContentManagerName
		{
			get { return GenericItem.ContentManagerName; }
			set { GenericItem.ContentManagerName = value; }
		}

        public TrailItem(string contentManagerName) :
            this(contentManagerName, true)
        {


        }

        public TrailItem(string contentManagerName, bool addToManagers)
            : base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }
		#region Initialize

		protected override void InitializeEntity(bool addToManagers)
		{
			LoadStaticContent(ContentManagerName);

			base.InitializeEntity(addToManagers);

		}

		#endregion
		
		public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
		{
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers(layerToAddTo);
			CustomInitialize();
		}
		public override void Activity()
		{
			
			base.Activity();

			CustomActivity();
        }
		
		public override void Destroy()
		{
			
			base.Destroy();

			CustomDestroy();
		}

		public override void PostInitialize()
		{
			base.PostInitialize();
		
			NeededXP = 15;
			HeatingSpeed = 45.0f;
			FreshingSpeed = 45.0f;
			OverHeatingTime = 8.0f;
			Cooldown = 0.0f;

            EquipementModel = "Equipment_Trail";
            Icon = "Equipment_Trail";

			Price = 800;

            New = false;

        }
		
		public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);
            // We want to put this thing at the ground to keep things simple.  We don't want to mess with collision stuff.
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

			this.ForceUpdateDependenciesDeep();
			FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
		}
		
		public static void LoadStaticContent(string contentManagerName)
		{
			ContentManagerName = contentManagerName;
			if (!IsStaticContentLoaded)
			{
				IsStaticContentLoaded = true;
                lock (mLockObject)
                {
					if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("TrailItemStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
				CustomLoadStaticContent(contentManagerName);
			}
		}
		
		public static void UnloadStaticContent()
		{
			IsStaticContentLoaded = false;
			mHasRegisteredUnload = false;
		}
		
		object GetMember(string memberName)
		{
			return null;
		}
        public TrailItem(TrailItem item, bool addToManagers) :
			base(item, addToManagers)
        {

        }

        #region Gameplay

        private GraphicEngine.SPG_ParticleHandler _particle_effect;
        private Screens.GameplayScreen _gm;
        private float _timer;

        private Cue _sound_effect;
		private void CustomInitialize()
		{
            _particle_effect = RenderManager.Instance.AddParticlesSystem("Trail_Weapon", Microsoft.Xna.Framework.Vector3.Zero);
            _particle_effect.Reset();
            _timer = 0.0f;
		}
		private void CustomActivity()
		{
            if (_gm != null)
            {
                _particle_effect.SetPosition(_gm.PlayerInstance.Position);
            }
		}
		private void CustomDestroy()
		{
            if (_particle_effect != null)
            {
                RenderManager.Instance.RemoveParticle(_particle_effect);
                _particle_effect = null;
            }

            if (_sound_effect != null)
            {
                _sound_effect.Stop(AudioStopOptions.Immediate);
                _sound_effect = null;
            }
		}
		private static void CustomLoadStaticContent(string contentManagerName)
		{


		}

        public sealed override void OnPlayerTP()
        {
            if (_sound_effect != null)
            {
                if (!_sound_effect.IsPaused)
                    _sound_effect.Pause();
            }
        }

		public override void UpdateInput()
		{
			if (!_locked)
            {
                if (!_player_ref.ShieldActive)
                    isUsed = SP_Game.CustomInputManager.ButtonDown(SP_Game.CustomInputManager.GetWeaponButton(associatedButton)) && !IsOverHeating;
            }
		}

        public override void UseItemPlayerSpecific(Player playerReference)
        {
            if (_gm == null)
                _gm = Screens.ScreenManager.CurrentScreen as Screens.GameplayScreen;

            if (isUsed)
            {
                if (!playerReference.IsActive || playerReference.ShieldActive)
                    isUsed = false;
            }

            if (isUsed)
            {
                _min_heat_timer = GenericItem.HEATING_MIN_ACTIVE_TIME;
                playerReference.IsShooting = false;
                playerReference.CurrentMovementSpeed *= 0.9f;

                if (_particle_effect.IsSystemPaused(0) || _particle_effect.IsPaused())
                {
                    _particle_effect.RePlay();
                    Entities.BonusActions.BA_Trail.TrailKills = 0;
                }

                if (_timer >= 0.0f)
                    _timer -= TimeManager.SecondDifference;
                else
                {
                    Entities.ItemManagement.Droppables.TrailZone zone = Factories.TrailZoneFactory.CreateNew();
                    zone.Position = playerReference.Position;
                    zone.AssociatedItem = this;
                    zone.Activity();

                    if (Screens.GameplayScreen.IsBossMode)
                        zone.DamagePerSecond *= 0.33f;

                    _timer = 0.1f;
                }

                if (_sound_effect == null)
                    _sound_effect = SP_Game.AudioManager.PlayLoopSound("Weapon_BurningTrail_Loop_01");
                else if (_sound_effect.IsPaused)
                    _sound_effect.Resume();
            }
            else
            {
                if (!_particle_effect.IsPaused())
                    _particle_effect.Pause();

                if (_sound_effect != null)
                    if (!_sound_effect.IsPaused)
                        _sound_effect.Pause();
            }
        }

        #endregion

		private static object mLockObject = new object();
		private static bool mHasRegisteredUnload = false;
		private static bool IsStaticContentLoaded = false;
	}
}
