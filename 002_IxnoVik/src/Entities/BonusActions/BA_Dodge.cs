using System.Collections.Generic;
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;

using IxnoVik.Screens;
using IxnoVik.GlobalDataClasses;
using IxnoVik.Locales;
using IxnoVik.Entities.Bullets;

namespace IxnoVik.Entities.BonusActions
{
	/// <summary>
	/// Near misses: an enemy bullet that comes within DODGE_DISTANCE of the player and leaves that
	/// range still flying counts as one dodge. The action is awarded each time NbDodgeNeeded dodges
	/// are made; a bullet that hits the player is destroyed and never counts.
	/// </summary>
	public class BA_Dodge : GenericBonusAction, IDestroyable
	{
        public static int NbDodgeNeeded = 10;

        public const float DODGE_DISTANCE = 2.0f;

        private int _nb_dodges;
        private List<GenericBullet> _close_bullets = new List<GenericBullet>();

        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        public static new string ContentManagerName
        {
            get { return GenericBonusAction.ContentManagerName; }
            set { GenericBonusAction.ContentManagerName = value; }
        }

        public BA_Dodge(string contentManagerName)
            : this(contentManagerName, true)
        {
        }

        public BA_Dodge(string contentManagerName, bool addToManagers)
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
            BonusPoints = 750;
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
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("BA_DodgeStaticUnload", UnloadStaticContent);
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
            _nb_dodges = 0;
            _close_bullets.Clear();
		}

		private void CustomActivity()
		{
            GameplayScreen gm = ScreenManager.CurrentScreen as GameplayScreen;
            if (gm == null || gm.PlayerInstance == null || gm.Bullets == null)
                return;

            Player player = gm.PlayerInstance;

            // Bullets seen close last frame that are still flying but now out of range were
            // dodged; those gone from the list hit something and are forgotten.
            for (int i = _close_bullets.Count - 1; i >= 0; --i)
            {
                GenericBullet bullet = _close_bullets[i];
                if (!gm.Bullets.Contains(bullet))
                {
                    _close_bullets.RemoveAt(i);
                }
                else if (Vector3.Distance(bullet.Position, player.Position) > DODGE_DISTANCE)
                {
                    _close_bullets.RemoveAt(i);
                    if (player.IsActive)
                        _nb_dodges++;
                }
            }

            for (int i = 0; i < gm.Bullets.Count; ++i)
            {
                EnemyBullet bullet = gm.Bullets[i] as EnemyBullet;
                if (bullet != null && !_close_bullets.Contains(bullet) &&
                    Vector3.Distance(bullet.Position, player.Position) <= DODGE_DISTANCE)
                {
                    _close_bullets.Add(bullet);
                }
            }

            if (_nb_dodges >= NbDodgeNeeded)
            {
                GlobalDatas.Instance.ArcadeDatas.BonusActions[(int)BonusActionsType.BA_Dodge] = true;
                DisplayBonusActionValidation();
                _nb_dodges = 0;
            }
		}

		private void CustomDestroy()
		{
            _close_bullets.Clear();
		}

        private static void CustomLoadStaticContent(string contentManagerName)
		{
		}

        public override string GetName(bool score_screen)
        {
            // On the score screen the award count is appended, for example " x3".
            if (score_screen)
                return Strings.BA_Dodge + " x" + _nb_actions;
            return Strings.BA_Dodge;
        }
	}
}
