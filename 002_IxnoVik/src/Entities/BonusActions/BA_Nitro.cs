#region Using Statements
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using FlatRedBall.Graphics.Animation;
using FlatRedBall.Graphics.Particle;
using FlatRedBall.Graphics.Model;
using FlatRedBall.Graphics.Skeleton;
using FlatRedBall.Math;
using Microsoft.Xna.Framework;
using IxnoVik.Screens;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall.Graphics.Texture;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
#endregion

namespace IxnoVik.Entities.BonusActions
{
	public class BA_Nitro : GenericBonusAction, FlatRedBall.Graphics.IDestroyable
	{
		/// <summary>
		/// Static, so every instance shares one distance and start point. Both are cleared when an
		/// instance is added to the managers and after each award.
		/// </summary>
		public static float NitroDist = 0f;
		public static Vector3 NitroStart = Vector3.Zero;
		public float MinDist = 20f;

		void CustomInitialize()
		{
			NitroDist = 0f;
			NitroStart = Vector3.Zero;
		}

		void CustomActivity()
		{
			GameplayScreen gamescreen = (IxnoVik.Screens.GameplayScreen)IxnoVik.Screens.ScreenManager.CurrentScreen;
			// Once the exit is available, nothing is awarded and the distance is left unchanged.
			if (gamescreen.IsExitAvailable)
				return;

			// The check is inclusive. With MinDist at 20, a distance of exactly 20 awards the
			// bonus. Resetting below means each further award needs another full 20.
			if (NitroDist >= MinDist)
			{
				GlobalDataClasses.GlobalDatas.Instance.ArcadeDatas.BonusActions[(int)GlobalDataClasses.BonusActionsType.BA_Highway] = true;

				// Affichage du message de validation 
				DisplayBonusActionValidation();

				NitroDist = 0f;
				NitroStart = Vector3.Zero;
			}
		}

		void CustomDestroy()
		{


		}

		static void CustomLoadStaticContent(string contentManagerName)
		{


		}
		public override string GetName(bool score_screen)
		{
			// On the score screen the action count is appended, e.g. "x3".
			if (score_screen)
				return Locales.Strings.BA_Nitro + " x" + _nb_actions;
			else
				return Locales.Strings.BA_Nitro;
		}

		public static string ContentManagerName
		{
			get { return GenericBonusAction.ContentManagerName; }
			set
			{
				GenericBonusAction.ContentManagerName = value;
			}
		}


		public BA_Nitro(string contentManagerName)
			: this(contentManagerName, true)
		{

		}

		// This constructor is the real one.  It is the one used by Glue, which guarantees
		// that Initialize is called.  Another constructor is not used because it would result
		// in Initialize being called twice through the constructor chain.
		public BA_Nitro(string contentManagerName, bool addToManagers)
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
			// We do this first so that any call to SetVelocity or any adjustment to Acceleration can be overwritten by custom code.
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
			BonusPoints = 250;
			// Repeatable, so the 250 points can be earned more than once.
			Repetable = true;
			MinDist = 20;
		 
		}

		public override void AddToManagersBottomUp(Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);
			
			// Position and rotation are saved, zeroed and restored, so each setter runs again
			// after the base call.
			float rotationX = RotationX;
			float rotationY = RotationY;
			float rotationZ = RotationZ;
			float x = X;
			float y = Y;
			float z = Z;

			this.X = 0;
			this.Y = 0;
			this.Z = 0;
			this.RotationX = 0;
			this.RotationY = 0;
			this.RotationZ = 0;
			
			this.X = x;
			this.Y = y;
			this.Z = z;
			this.RotationX = rotationX;
			this.RotationY = rotationY;
			this.RotationZ = rotationZ;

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


			// The flag is set before loading. The unload hook is registered at most once per load
			// and never for the global content manager. UnloadStaticContent clears both flags, so
			// the next load registers again.
			if (!IsStaticContentLoaded)
			{
				IsStaticContentLoaded = true;

				lock (mLockObject)
				{
					if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
					{
						FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("BA_NitroStaticUnload", UnloadStaticContent);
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

		#region Methods

		private object GetMember(string memberName)
		{
			return null;
		}

		#endregion

		private static object mLockObject = new object();
		private static bool mHasRegisteredUnload = false;
		private static bool IsStaticContentLoaded = false;

	}
}
