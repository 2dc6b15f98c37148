using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using IxnoVik.Entities.Decor;
using IxnoVik.Entities.Enemies;
using IxnoVik.Entities.ItemManagement.Items;
using IxnoVik.Factories;
using IxnoVik.GraphicEngine;
using IxnoVik.GraphicEngine.DrawableBatches;

namespace IxnoVik.Entities.Bullets
{
    /// <summary>
    /// Base of every bullet. Shoot gives the bullet its heading, speed and textures and shows the
    /// flight sprite (_shoot_sprite). On its first impact a bullet goes into impact mode
    /// (_impact_mode); _nb_bounces counts the bounces it has left. The ManageCollision overloads
    /// are the collision rules of each bullet type; a plain bullet has no collision shape and
    /// collides with nothing.
    /// </summary>
    public class GenericBullet : PositionedObject, IDestroyable, IxnoVik.Performance.IPoolable
    {
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        protected Layer LayerProvidedByContainer = null;

        protected SPG_SpriteDrawableBatch _shoot_sprite;
        protected bool _impact_mode;
        protected int _nb_bounces;

        // Textures and effect given to Shoot, kept for AddSprite and for the impact sprite. Each
        // bullet type keeps them under its own names.
        protected Texture2D shoot_texture;
        protected Texture2D shoot_impact_texture;
        protected Effect shoot_effect;
        protected Texture2D sprite_texture;
        protected Texture2D sprite_impact_texture;
        protected Effect sprite_effect;
        protected Texture2D _shoot_texture;
        protected Effect _shoot_effect;
        protected Texture2D _bullet_texture;
        protected Texture2D _impact_texture;
        protected Effect _effect;
        protected Texture2D _shoot_impact_sprite;

        public static string ContentManagerName { get; set; }

        public int Index { get; set; }
        public bool Used { get; set; }

        public float FirePower;
        /// <summary>
        /// Sound played when the bullet is fired.
        /// </summary>
        public string SoundEffect;
        /// <summary>
        /// True for bullets shot by enemies.
        /// </summary>
        public bool IsEnemy;

        public Texture2D TextureFrame { get; set; }
        public Effect Effect { get; set; }

        /// <summary>
        /// The flight (or impact) sprite of the bullet.
        /// </summary>
        public SPG_SpriteDrawableBatch Sprite
        {
            get { return _shoot_sprite; }
        }

        public bool Impacting
        {
            get { return _impact_mode; }
        }

        public GenericBullet(string contentManagerName) :
            this(contentManagerName, true)
        {
        }

        public GenericBullet(string contentManagerName, bool addToManagers)
        {
            ContentManagerName = contentManagerName;
            InitializeEntity(addToManagers);
        }

        protected virtual void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);

            PostInitialize();
            if (addToManagers)
            {
                AddToManagers(null);
            }
        }

        /// <summary>
        /// Also runs for a pooled bullet taken again: tuning from PostInitialize, in flight.
        /// </summary>
        public virtual void AddToManagers(Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            SpriteManager.AddPositionedObject(this);

            PostInitialize();
            _impact_mode = false;

            AddToManagersBottomUp(layerToAddTo);
        }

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

        /// <summary>
        /// The sprite follows the bullet.
        /// </summary>
        public virtual void Activity()
        {
            if (_shoot_sprite != null)
            {
                _shoot_sprite.Position = Position;
                _shoot_sprite.RotationZ = RotationZ;
            }
        }

        public virtual void Destroy()
        {
            SpriteManager.RemovePositionedObject(this);
            if (Used)
            {
                GenericBulletFactory.MakeUnused(this, false);
            }
        }

        public virtual void ConvertToManuallyUpdated()
        {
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
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("GenericBulletStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
            }
        }

        public static void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }

        public static object GetStaticMember(string memberName)
        {
            return null;
        }

        #region Shoot

        /// <summary>
        /// Fired by the player, along the turret, from one unit ahead of the ship.
        /// </summary>
        public virtual void Shoot(Player playerRef, Texture2D texture, Effect effect)
        {
            Shoot(playerRef, texture, null, effect);
        }

        public virtual void Shoot(Player playerRef, Texture2D texture, Texture2D impact_texture, Effect effect)
        {
            float x_factor = -(float)Math.Cos(playerRef.TurretRotation);
            float y_factor = -(float)Math.Sin(playerRef.TurretRotation);

            XVelocity = x_factor * playerRef.CurrentShootingSpeed;
            YVelocity = y_factor * playerRef.CurrentShootingSpeed;
            Position = playerRef.ShipModel.Position;
            X += x_factor; Y += y_factor; Z = 1;

            TextureFrame = texture;
            _impact_texture = impact_texture;
            Effect = effect;
            AddSprite();
        }

        /// <summary>
        /// Fired from a position, along rotationZ (radians), at the given speed.
        /// </summary>
        public virtual void Shoot(Vector3 position, float rotationZ, float speed, Texture2D texture, Effect effect)
        {
            Shoot(position, rotationZ, speed, texture, null, effect);
        }

        public virtual void Shoot(Vector3 position, float rotationZ, float speed, Texture2D texture, Texture2D impact_texture, Effect effect)
        {
            float x_factor = (float)Math.Cos(rotationZ);
            float y_factor = (float)Math.Sin(rotationZ);

            XVelocity = x_factor * speed;
            YVelocity = y_factor * speed;
            Position = position;
            X += x_factor; Y += y_factor; Z = 1;

            TextureFrame = texture;
            _impact_texture = impact_texture;
            Effect = effect;
            AddSprite();
        }

        /// <summary>
        /// Shows the flight sprite at the bullet's place.
        /// </summary>
        public virtual void AddSprite()
        {
            if (TextureFrame != null)
            {
                _shoot_sprite = RenderManager.Instance.AddSprite(TextureFrame, 0.5f, true, 0f, Effect, false);
            }
            Activity();
        }

        public virtual void ShowCollision(bool v)
        {
        }

        /// <summary>
        /// One bounce used. True when none was left, i.e. the bullet has to impact.
        /// </summary>
        public bool DecrementBounce()
        {
            _nb_bounces--;
            return _nb_bounces < 0;
        }

        #endregion

        #region Collisions

        public virtual void ManageCollision(ShapeCollection collision)
        {
        }

        public virtual bool ManageCollision(Polygon collision)
        {
            return false;
        }

        public virtual void ManageCollision(BaseEnemy enemy, Player playerRef)
        {
        }

        public virtual void ManageCollision(Mirror mirror)
        {
        }

        public virtual void ManageCollision(Wall wall)
        {
        }

        public virtual bool ManageCollision(DestructibleObject obstacle)
        {
            return false;
        }

        public virtual bool ManageCollision(Player playerRef)
        {
            return false;
        }

        public virtual bool ManageCollision(Shield player_shield)
        {
            return false;
        }

        #endregion
    }
}
