/*
 * NoLoot is a pooled loot whose PostInitialize zeroes its drop rate, experience, destroy delay and
 * model name after the base setup. Its static content is only a loaded flag plus a one-time unload
 * hook on the content manager. Destroy hands a used instance back to NoLootFactory's pool.
 */
using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using IxnoVik.Factories;

namespace IxnoVik.Entities.Loots
{
    /// <summary>
    /// The loot of enemies that leave nothing: it is never dropped (DropRate 0), gives no
    /// experience and has no model.
    /// </summary>
    public class NoLoot : GenericLoot, IDestroyable, IxnoVik.Performance.IPoolable
    {
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        /// <summary>
        /// Forwards to GenericLoot's static, so setting it here changes the name for every user of
        /// that shared value.
        /// </summary>
        public static new string ContentManagerName
        {
            get { return GenericLoot.ContentManagerName; }
            set { GenericLoot.ContentManagerName = value; }
        }

        /// <summary>
        /// Pool bookkeeping of NoLootFactory. Destroy gives the instance back to it only while
        /// Used is true.
        /// </summary>
        public new int Index { get; set; }
        public new bool Used { get; set; }

        public NoLoot(string contentManagerName) :
            this(contentManagerName, true)
        {
        }

        public NoLoot(string contentManagerName, bool addToManagers) :
            base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }

        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            base.InitializeEntity(addToManagers);
        }

        public override void Destroy()
        {
            base.Destroy();
            // Passes false because this Destroy is already running, so the factory is not asked to
            // destroy the instance again.
            if (Used)
            {
                NoLootFactory.MakeUnused(this, false);
            }
        }

        public override void PostInitialize()
        {
            base.PostInitialize();
            // Runs after base.PostInitialize so these values replace whatever the base set.
            DropRate = 0f;
            XPReward = 0;
            TimeBeforeDestroy = 0f;
            model_name = "";
        }

        public static new void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;

            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // No unload hook is added for the global content manager, so there
                    // IsStaticContentLoaded stays set once loaded.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("NoLootStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
            }
        }

        public static new void UnloadStaticContent()
        {
            // Clearing both flags lets the next LoadStaticContent register a hook with its new
            // content manager.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }
    }
}
