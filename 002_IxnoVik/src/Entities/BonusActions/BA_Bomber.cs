using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics.Animation;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Splines;

using FlatRedBall.Graphics.Particle;
using FlatRedBall.Math.Geometry;
using FlatRedBall.AI.Pathfinding;
using FlatRedBall.Math;

using IxnoVik.Screens;
using IxnoVik.GlobalDataClasses;
using IxnoVik.Entities.Bullets;
using IxnoVik.GraphicEngine;
using IxnoVik.Locales;

namespace IxnoVik.Entities.BonusActions
{
	/// <summary>
	/// Bonus action granted each time BombKills reaches MinKills. BombKills is static, so all
	/// instances share one count.
	/// </summary>
	public class BA_Bomber : GenericBonusAction, IDestroyable
	{

        public static int MinKills = 10;

        public static int BombKills = 0;

        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        public static new string ContentManagerName
        {
            get { return GenericBonusAction.ContentManagerName; }
            set { GenericBonusAction.ContentManagerName = value; }
        }

        public BA_Bomber(string contentManagerName)
            : this(contentManagerName, true)
        {
        }

        public BA_Bomber(string contentManagerName, bool addToManagers)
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
            // Each award is worth 750 points and can repeat within a run.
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
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("BA_BomberStaticUnload", UnloadStaticContent);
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
            // Every instance added to managers clears the shared count, including kills made
            // before it was added.
            BombKills = 0;
		}

		private void CustomActivity()
		{
            // At most one award per frame. Kills left under MinKills after the award are dropped:
            // 13 gives one award and then 0. 23 keeps 13, gives a second award next frame, then
            // drops the rest.
            if (BombKills >= BA_Bomber.MinKills)
            {
                GlobalDatas.Instance.ArcadeDatas.BonusActions[(int)BonusActionsType.BA_Bomber] = true;
                DisplayBonusActionValidation();
                BombKills -= MinKills;
                if (BombKills < MinKills)
                    BombKills = 0;
            }
		}

		private void CustomDestroy()
		{
		}

        private static void CustomLoadStaticContent(string contentManagerName)
		{

		}

        public override string GetName(bool score_screen)
        {
            // On the score screen the award count is appended, for example " x3".
            if (score_screen)
                return Strings.BA_Bomber + " x" + _nb_actions;
            return Strings.BA_Bomber;
        }
	}
}
