/*
 * Gives every level decor the same entity lifecycle. The constructor records the content manager
 * name. InitializeEntity then loads the static content, runs PostInitialize and, when
 * addToManagers is true, registers the object with the SpriteManager; Destroy removes it again.
 * Subclasses such as Mirror create their own shapes in an InitializeEntity override before calling
 * this one, and do their attaching in an AddToManagersBottomUp override. The static load flags and
 * the content manager name are one set for the whole class, shared by every decor type that
 * forwards to them.
 */
using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using IxnoVik.Entities.Bullets;
using IxnoVik.Entities.Enemies;

namespace IxnoVik.Entities.Decor
{
    /// <summary>
    /// Base of the level decor built from the map (air throwers, saws, portals, doors, mirrors...).
    /// The screen calls Load once the whole level is placed, Activity every frame, and the
    /// CollideAgainst* methods for the player, each enemy and each bullet. A decor reacts only to
    /// what its type overrides.
    /// </summary>
    public class GenericDecor : PositionedObject, IDestroyable
    {
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        protected Layer LayerProvidedByContainer = null;

        public static string ContentManagerName { get; set; }

        public GenericDecor(string contentManagerName) :
            this(contentManagerName, true)
        {
        }

        /// <summary>
        /// ContentManagerName is static, so the last decor constructed sets the name for all of
        /// them.
        /// </summary>
        public GenericDecor(string contentManagerName, bool addToManagers)
        {
            ContentManagerName = contentManagerName;
            InitializeEntity(addToManagers);
        }

        /// <summary>
        /// PostInitialize runs before AddToManagers here, so any defaults it sets are already in
        /// place when the object joins the managers.
        /// </summary>
        protected virtual void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);

            PostInitialize();
            if (addToManagers)
            {
                AddToManagers(null);
            }
        }

        public virtual void AddToManagers(Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            SpriteManager.AddPositionedObject(this);
            AddToManagersBottomUp(layerToAddTo);
        }

        /// <summary>
        /// Here nothing is attached between zeroing and restoring, so position and rotation come
        /// out unchanged. Overrides attach their children inside that zeroed window, so the
        /// children's relative offsets are measured from the origin.
        /// </summary>
        public virtual void AddToManagersBottomUp(Layer layerToAddTo)
        {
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

        public virtual void PostInitialize()
        {
        }

        public virtual void Activity()
        {
        }

        public virtual void Destroy()
        {
            SpriteManager.RemovePositionedObject(this);
        }

        public virtual void ConvertToManuallyUpdated()
        {
            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
        }

        /// <summary>
        /// Called once the level is placed: the decor sets itself up at its final position.
        /// </summary>
        public virtual void Load()
        {
        }

        public virtual void CollideAgainstPlayer(Player playerRef)
        {
        }

        public virtual void CollideAgainstEnemy(BaseEnemy enemy)
        {
        }

        public virtual void CollideAgainstBullet(GenericBullet bullet)
        {
        }

        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;

            // The flag is set before the lock and the name is overwritten on every call. A later
            // call with another name therefore changes ContentManagerName but registers no unload
            // method for that manager.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("GenericDecorStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
            }
        }

        /// <summary>
        /// Clearing both flags lets the next LoadStaticContent set itself up and register the
        /// unload method again.
        /// </summary>
        public static void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }

        public static object GetStaticMember(string memberName)
        {
            return null;
        }
    }
}
