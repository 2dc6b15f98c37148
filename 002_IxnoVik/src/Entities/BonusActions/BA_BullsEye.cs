using System.Collections.Generic;
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;

using IxnoVik.Screens;
using IxnoVik.GlobalDataClasses;
using IxnoVik.Locales;
using IxnoVik.Entities.Enemies;

namespace IxnoVik.Entities.BonusActions
{
	/// <summary>
	/// Long shot: an enemy killed while the player is shooting from MIN_DISTANCE or farther. An
	/// enemy that was active last frame and is no longer active or in the list counts, at the
	/// distance it had from the player on that last frame.
	/// </summary>
	public class BA_BullsEye : GenericBonusAction, IDestroyable
	{
        public const float MIN_DISTANCE = 25.0f;

        private List<BaseEnemy> _far_enemies = new List<BaseEnemy>();

        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        public static new string ContentManagerName
        {
            get { return GenericBonusAction.ContentManagerName; }
            set { GenericBonusAction.ContentManagerName = value; }
        }

        public BA_BullsEye(string contentManagerName)
            : this(contentManagerName, true)
        {
        }

        public BA_BullsEye(string contentManagerName, bool addToManagers)
            : base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }

        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            base.InitializeEntity(addToManagers);
        }

        public override void AddToManagers(Layer layerToAddTo)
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
            BonusPoints = 500;
            Repetable = true;
        }

        public override void AddToManagersBottomUp(Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);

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
            SpriteManager.ConvertToManuallyUpdated(this);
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
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("BA_BullsEyeStaticUnload", UnloadStaticContent);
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

        private object GetMember(string memberName)
        {
            return null;
        }

        private void CustomInitialize()
		{
            _far_enemies.Clear();
		}

		private void CustomActivity()
		{
            GameplayScreen gm = ScreenManager.CurrentScreen as GameplayScreen;
            if (gm == null || gm.PlayerInstance == null)
                return;

            Player player = gm.PlayerInstance;

            for (int i = 0; i < _far_enemies.Count; ++i)
            {
                BaseEnemy enemy = _far_enemies[i];
                if ((!enemy.IsActive || !gm.Enemies.Contains(enemy)) && player.IsShooting && player.IsActive)
                {
                    GlobalDatas.Instance.ArcadeDatas.BonusActions[(int)BonusActionsType.BA_Bullseye] = true;
                    DisplayBonusActionValidation();
                    break;
                }
            }

            _far_enemies.Clear();
            for (int i = 0; i < gm.Enemies.Count; ++i)
            {
                BaseEnemy enemy = gm.Enemies[i];
                if (enemy.IsActive && !enemy.IsGhost && Vector3.Distance(enemy.Position, player.Position) >= MIN_DISTANCE)
                    _far_enemies.Add(enemy);
            }
		}

		private void CustomDestroy()
		{
            _far_enemies.Clear();
		}

        private static void CustomLoadStaticContent(string contentManagerName)
		{
		}

        public override string GetName(bool score_screen)
        {
            // On the score screen the award count is appended, for example " x3".
            if (score_screen)
                return Strings.BA_Bullseye + " x" + _nb_actions;
            return Strings.BA_Bullseye;
        }
	}
}
