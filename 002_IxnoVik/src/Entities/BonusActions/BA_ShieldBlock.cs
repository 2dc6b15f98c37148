/*
 * Tracks a repeatable bonus action worth 750 points, validated once a shared static count of
 * bullets still to block reaches zero or below. Adding an instance to managers copies its
 * per-instance target NbBulletsToBlock into the static NbBulletsNeededToBlock. Each Activity frame
 * then checks that counter until the action is validated. On success it sets entry 16 of the
 * arcade bonus-action flags, shows the validation and refills the counter so the action can be
 * earned again. Static load and unload only toggle flags and register an unload callback with the
 * content manager, since the class loads no assets itself.
 */
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using Microsoft.Xna.Framework.Graphics;
using Color = Microsoft.Xna.Framework.Color;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using FlatRedBall.Math;

using IxnoVik.Screens;
using IxnoVik.GlobalDataClasses;
using IxnoVik.Locales;
using IxnoVik.Entities;


namespace IxnoVik.Entities.BonusActions
{
    public class BA_ShieldBlock : GenericBonusAction, FlatRedBall.Graphics.IDestroyable
	{
		/// <summary>
		/// Forwards to the static name on GenericBonusAction, so setting it here changes the
		/// content manager name seen by every class that reads that base property.
		/// </summary>
		public static string ContentManagerName
        { 
            get
            {
                return GenericBonusAction.ContentManagerName;
            }
            set
            {
                GenericBonusAction.ContentManagerName = value; 
            }
        } 
				
		/// <summary>
		/// Per-instance target; CustomInitialize copies it into the shared counter, and
		/// CustomActivity uses it again to refill the counter after each validation.
		/// </summary>
		public int NbBulletsToBlock = 10;

        public BA_ShieldBlock(string contentManagerName) : 
            this(contentManagerName, true)
        {
        }

        public BA_ShieldBlock(string contentManagerName, bool addToManagers) : 
            base(contentManagerName, addToManagers)
        {
            // Reassigns the shared static name after the base constructor has already run with the
            // same value.
            ContentManagerName = contentManagerName;
        }
		
		protected override void InitializeEntity (bool addToManagers)
		{
			LoadStaticContent(ContentManagerName);
            base.InitializeEntity(addToManagers);
		}
        #region Public Methods
        public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			// Stored before base registration so the layer is already set when CustomInitialize
			// runs at the end of this method.
			LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers (layerToAddTo);
            // Runs after base.AddToManagers, so every time an instance is added the shared counter
            // is refilled from NbBulletsToBlock.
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
        
		public override void PostInitialize ()
		{
			base.PostInitialize();
			// Fixed reward and settings applied after base post-initialization, overriding
			// whatever the base assigned; the block target is reset to 10 here as well.
			BonusPoints = 750;
			NbBulletsToBlock = 10;
			Repetable = true;
        }
        public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);
            // We move the instance to (0,0,0) so that the shape will be in the correct position 
            // and we save the position to restore it after we attach it and add it to the manager.
            float oldRotationX = RotationX;
            float oldRotationY = RotationY;
            float oldRotationZ = RotationZ;
            float oldX = X;
            float oldY = Y;
            float oldZ = Z;

            // The coordinates are zeroed and then restored with nothing attached in between, so
            // the instance ends exactly where it started.
            X = 0;
            Y = 0;
            Z = 0;
            RotationX = 0;
            RotationY = 0;
            RotationZ = 0;
			

            // Restore the Shape's position now that everything is attached and managed.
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
            // Dependencies are brought up to date before the sprite manager stops updating this
            // object, so its final transform is computed first.
            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
			
		}
		
        public static void LoadStaticContent (string contentManagerName)
		{
			// The name is stored on every call, even when static content is already flagged as
			// loaded.
			ContentManagerName = contentManagerName;
			// Guarded by a static flag so the body runs once per load cycle, until
			// UnloadStaticContent clears it.
			if (!IsStaticContentLoaded)
			{
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // The global content manager is skipped; a named manager gets the unload
                    // callback once per load cycle, tracked by mHasRegisteredUnload.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("BA_ShieldBlockStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
				
				bool shapeCollectionExists = false;
				if (shapeCollectionExists && ContentManagerName != FlatRedBallServices.GlobalContentManager)
				{
					lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("BA_ShieldBlockStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
				}
				CustomLoadStaticContent(contentManagerName);
			}
		}
		
        public static void UnloadStaticContent ()
        {
            // Clearing both flags lets the next LoadStaticContent run its body and register the
            // unload callback again.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
				        }
		
		object GetMember (string memberName)
		{
			switch(memberName)
			{
			}
			// No members are exposed by name, so every name returns null.
			return null;
		}
        #endregion
        
        
        static object mLockObject = new object();
        /// <summary>
        /// Set once the unload callback is registered, so the content manager is not given it twice
        /// in one load cycle.
        /// </summary>
        static bool mHasRegisteredUnload = false;
        protected FlatRedBall.Graphics.Layer LayerProvidedByContainer = null;
        static bool IsStaticContentLoaded = false;

        // Place here vars modifier from edition
        public static int NbBulletsNeededToBlock = 10;

        private void CustomInitialize()
        {
            // The counter is static and shared by every instance, so adding a new instance
            // discards any progress already counted.
            NbBulletsNeededToBlock = NbBulletsToBlock;
        }

        private void CustomActivity()
        {
            // Once validated, this instance stops checking and refilling the counter.
            if (_is_validated)
            {
                return;
            }

            // Uses <= 0 so an overshoot still validates: with the counter at 0 or -1 it fires, at
            // 1 it does not.
            if (NbBulletsNeededToBlock <= 0)
            {
                GlobalDatas.Instance.ArcadeDatas.BonusActions[16] = true;
                DisplayBonusActionValidation();
                // Refilling makes the action repeatable; with the default target the next 10
                // blocks earn it again.
                NbBulletsNeededToBlock = NbBulletsToBlock;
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
            if (score_screen)
            {
                // For example, with _nb_actions at 3 the score screen shows the localized name
                // followed by " x3".
                return Strings.BA_ShieldBlock + " x" + _nb_actions;
            }

            return Strings.BA_ShieldBlock;
        }
    }
}
