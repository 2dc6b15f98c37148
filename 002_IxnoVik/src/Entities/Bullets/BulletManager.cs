/*
 * Spawns the player's bullets using the current bullet type and the textures this object holds.
 * The object must be parented to a Player, because each shot casts Parent to Player and passes it
 * to the bullet's Shoot. The textures and the glow effect are filled only by LoadContent, which
 * must be called separately before shooting. When Player.DamageMultiplier is above 1, a Base type
 * fires as Big, and Big shots use the power texture with the enemy impact texture.
 * PlayerSpecialShoot follows the same selection as PlayerShoot but shrinks every spawned sprite to
 * a quarter scale. Adding the manager to managers resets both its own type and the static triple
 * mode to Base.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;

using IxnoVik.Factories;
using IxnoVik.GraphicEngine;

namespace IxnoVik.Entities.Bullets
{
	public class BulletManager : PositionedObject, IDestroyable
	{

        /// <summary>
        /// NbBulletTypes counts the real values. Neither shoot switch has a case for it, so a shot
        /// with that type creates nothing.
        /// </summary>
        public enum BulletType
        {
            Base,
            Big,
            Triple,
            AntiShield,
            Bouncing,
            Slow,
            NbBulletTypes,
        };

        /// <summary>
        /// Holds the layer passed to AddToManagers, which may be null when the entity is added
        /// without a layer.
        /// </summary>
        protected Layer LayerProvidedByContainer;
        private BulletType bulletType;
        /// <summary>
        /// All textures and the effect stay null until LoadContent runs, and each shot passes them
        /// straight to Shoot.
        /// </summary>
        private Texture2D _power_bullet_texture;
        private Texture2D _base_bullet_impact_texture;
        private Texture2D _base_bullet_texture;
        private Texture2D _big_bullet_texture;
        private Texture2D _bouncing_bullet_texture;
        private Texture2D _slow_bullet_texture;
        private Effect _base_bullet_effect;

        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        /// <summary>
        /// Static, so every constructor call overwrites the name for all instances.
        /// </summary>
        public static string ContentManagerName { get; set; }

		public BulletType CurrentBulletType
        {
            get { return bulletType; }
            set { bulletType = value; }
        }

        public Texture2D PowerUpBulletTexture
        {
            get { return _power_bullet_texture; }
        }

        public Texture2D SlowBulletTexture
        {
            get { return _slow_bullet_texture; }
        }

        public Texture2D BouncingBulletTexture
        {
            get { return _bouncing_bullet_texture; }
        }

        public Texture2D BaseBulletTexture
        {
            get { return _base_bullet_texture; }
        }

        public Texture2D BaseBulletImpactTexture
        {
            get { return _base_bullet_impact_texture; }
        }

        public Effect BaseBulletEffect
        {
            get { return _base_bullet_effect; }
        }

        public BulletManager(string contentManagerName)
            : this(contentManagerName, true)
        {
        }

        /// <summary>
        /// InitializeEntity is virtual, so an override in a subclass runs from this constructor
        /// before that subclass's own constructor body.
        /// </summary>
        public BulletManager(string contentManagerName, bool addToManagers)
        {
            ContentManagerName = contentManagerName;
            InitializeEntity(addToManagers);
        }

        /// <summary>
        /// The order is static content, then PostInitialize, then registration only if requested. A
        /// manager built with addToManagers false keeps its default bullet type until AddToManagers
        /// is called.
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

        /// <summary>
        /// Registering with SpriteManager makes the engine update this object. CustomInitialize
        /// runs last, so each add resets the bullet type.
        /// </summary>
        public virtual void AddToManagers(Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            SpriteManager.AddPositionedObject(this);
            AddToManagersBottomUp(layerToAddTo);
            CustomInitialize();
        }

        public virtual void Activity()
        {
            CustomActivity();
        }

        public virtual void Destroy()
        {
            // Only the manager's registration is removed; the loaded textures are left in place.
            SpriteManager.RemovePositionedObject(this);
            CustomDestroy();
        }

        public virtual void PostInitialize()
        {
        }

        /// <summary>
        /// The transform is saved, zeroed and restored. Attachments made in between would be placed
        /// against the origin. With none, the position and rotation end unchanged.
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

        public virtual void ConvertToManuallyUpdated()
        {
            // Dependencies are updated before the engine stops updating the object, so its last
            // computed position is current.
            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
        }

        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            // Same load-once pattern as other entities: the flag is set first, and unload
            // registration happens once and only for a non-global content manager.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("BulletManagerStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }

        public static void UnloadStaticContent()
        {
            // Clearing both flags lets the next load register again.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }

        private object GetMember(string memberName)
        {
            return null;
        }

		private void CustomInitialize()
		{
            CurrentBulletType = BulletType.Base;
            // TripleType is static on TripleBullet, so this reset affects every triple shot, not
            // just this manager's.
            TripleBullet.TripleType = TripleBullet.TripleBulletType.Base;
		}

        /// <summary>
        /// Loads through RenderManager's content manager rather than ContentManagerName.
        /// LoadStaticContent does not call this, so it must be invoked explicitly before the first
        /// shot.
        /// </summary>
        public void LoadContent()
        {
            _power_bullet_texture = RenderManager.Instance.Content.Load<Texture2D>("Entities/Bullets/BigBullet/Shootx2");
            _base_bullet_texture = RenderManager.Instance.Content.Load<Texture2D>("Entities/Bullets/BaseBullet/shoot");
            _big_bullet_texture = RenderManager.Instance.Content.Load<Texture2D>("Entities/Bullets/BigBullet/Fat_shoot");
            _bouncing_bullet_texture = RenderManager.Instance.Content.Load<Texture2D>("Entities/Bullets/BouncingBullet/Disk");
            _slow_bullet_texture = RenderManager.Instance.Content.Load<Texture2D>("Entities/Bullets/SlowBullet/Slow_Wave");
            _base_bullet_impact_texture = RenderManager.Instance.Content.Load<Texture2D>("Entities/Bullets/BaseBullet/impact_test2");
            _base_bullet_effect = RenderManager.Instance.Content.Load<Effect>("Effects/SpriteGlow");
        }

		private void CustomActivity()
		{
		}

		private void CustomDestroy()
		{
		}

        private static void CustomLoadStaticContent(string contentManagerName)
		{

		}

        /// <summary>
        /// Each case creates a bullet through its factory and calls Shoot with the owning Player,
        /// texture, impact texture and effect. Parent must be a Player, or the cast throws
        /// InvalidCastException.
        /// </summary>
        public void PlayerShoot()
        {
            // A local copy is used so the damage upgrade changes only this shot, not the stored
            // CurrentBulletType.
            var bullettype = bulletType;

            // Example: with DamageMultiplier 1.5 and type Base, this shot fires as Big. Other
            // types keep their own kind and only swap textures where they support Big.
            if (Player.DamageMultiplier > 1.0f && bulletType == BulletType.Base)
                bullettype = BulletType.Big;

            switch (bullettype)
            {
                case BulletType.Base:
                    var baseb = BaseBulletFactory.CreateNew();
                    baseb.Shoot((Player)this.Parent, _base_bullet_texture, _base_bullet_impact_texture, _base_bullet_effect);
                    break;
                case BulletType.Big:
                    var bigb = BigBulletFactory.CreateNew();
                    // A multiplier above 1 selects the power texture with the enemy impact
                    // texture; otherwise the plain big texture and base impact are used.
                    if (Player.DamageMultiplier > 1.0f)
                        bigb.Shoot((Player)this.Parent, _power_bullet_texture, EnemyBullet.EnemyBulletImpactTexture, _base_bullet_effect);
                    else
                        bigb.Shoot((Player)this.Parent, _big_bullet_texture, _base_bullet_impact_texture, _base_bullet_effect);
                    break;
                case BulletType.Triple:
                    var tripleb = TripleBulletFactory.CreateNew();

                    // The triple shot's look comes from the static TripleBullet.TripleType, not
                    // from this manager's type.
                    switch (TripleBullet.TripleType)
                    {
                        case TripleBullet.TripleBulletType.Base:
                            tripleb.Shoot((Player)this.Parent, _base_bullet_texture, _base_bullet_impact_texture, _base_bullet_effect);
                            break;
                        case TripleBullet.TripleBulletType.Big:
                            if (Player.DamageMultiplier > 1.0f)
                                tripleb.Shoot((Player)this.Parent, _power_bullet_texture, EnemyBullet.EnemyBulletImpactTexture, _base_bullet_effect);
                            else
                                tripleb.Shoot((Player)this.Parent, _big_bullet_texture, _base_bullet_impact_texture, _base_bullet_effect);
                            break;
                    }
                    break;
                case BulletType.Bouncing:
                    var bouncingb = BouncingBulletFactory.CreateNew();
                    bouncingb.Shoot((Player)this.Parent, _bouncing_bullet_texture, _base_bullet_impact_texture, _base_bullet_effect);
                    break;
                case BulletType.Slow:
                    var slowb = SlowBulletFactory.CreateNew();
                    slowb.Shoot((Player)this.Parent, _slow_bullet_texture, _base_bullet_impact_texture, _base_bullet_effect);
                    break;
                case BulletType.AntiShield:
                    var antishieldb = AntiShieldBulletFactory.CreateNew();
                    antishieldb.Shoot((Player)this.Parent, _base_bullet_texture, _base_bullet_impact_texture, _base_bullet_effect);
                    break;
            }
        }

        /// <summary>
        /// Chooses and fires exactly as PlayerShoot does, then sets each sprite's Scale to 0.25.
        /// This runs after Shoot, so it replaces any scale Shoot assigned.
        /// </summary>
        public void PlayerSpecialShoot()
        {
            var bullettype = bulletType;

            if (Player.DamageMultiplier > 1.0f && bulletType == BulletType.Base)
                bullettype = BulletType.Big;
            switch (bullettype)
            {
                case BulletType.Base:
                    var baseb = BaseBulletFactory.CreateNew();
                    baseb.Shoot((Player)this.Parent, _base_bullet_texture, _base_bullet_impact_texture, _base_bullet_effect);
                    baseb.Sprite.Scale = new Vector2(0.25f);
                    break;
                case BulletType.Big:
                    var bigb = BigBulletFactory.CreateNew();
                    if (Player.DamageMultiplier > 1.0f)
                        bigb.Shoot((Player)this.Parent, _power_bullet_texture, EnemyBullet.EnemyBulletImpactTexture, _base_bullet_effect);
                    else
                        bigb.Shoot((Player)this.Parent, _big_bullet_texture, _base_bullet_impact_texture, _base_bullet_effect);
                    bigb.Sprite.Scale = new Vector2(0.25f);
                    break;
                case BulletType.Triple:
                    var tripleb = TripleBulletFactory.CreateNew();

                    switch (TripleBullet.TripleType)
                    {
                        case TripleBullet.TripleBulletType.Base:
                            tripleb.Shoot((Player)this.Parent, _base_bullet_texture, _base_bullet_impact_texture, _base_bullet_effect);
                            // A triple shot has three sprites, and each is scaled separately.
                            tripleb.RightBullet.Sprite.Scale = new Vector2(0.25f);
                            tripleb.StraightBullet.Sprite.Scale = new Vector2(0.25f);
                            tripleb.LeftBullet.Sprite.Scale = new Vector2(0.25f);
                            break;
                        case TripleBullet.TripleBulletType.Big:
                            if (Player.DamageMultiplier > 1.0f)
                                tripleb.Shoot((Player)this.Parent, _power_bullet_texture, EnemyBullet.EnemyBulletImpactTexture, _base_bullet_effect);
                            else
                                tripleb.Shoot((Player)this.Parent, _big_bullet_texture, _base_bullet_impact_texture, _base_bullet_effect);
                            tripleb.RightBullet.Sprite.Scale = new Vector2(0.25f);
                            tripleb.StraightBullet.Sprite.Scale = new Vector2(0.25f);
                            tripleb.LeftBullet.Sprite.Scale = new Vector2(0.25f);
                            break;
                    }
                    break;
                    
                case BulletType.Bouncing:
                    var bouncingb = BouncingBulletFactory.CreateNew();
                    bouncingb.Shoot((Player)this.Parent, _bouncing_bullet_texture, _base_bullet_impact_texture, _base_bullet_effect);
                    bouncingb.Sprite.Scale = new Vector2(0.25f);
                    break;
                case BulletType.Slow:
                    var slowb = SlowBulletFactory.CreateNew();
                    slowb.Shoot((Player)this.Parent, _slow_bullet_texture, _base_bullet_impact_texture, _base_bullet_effect);
                    slowb.Sprite.Scale = new Vector2(0.25f);
                    break;
                case BulletType.AntiShield:
                    var antishieldb = AntiShieldBulletFactory.CreateNew();
                    antishieldb.Shoot((Player)this.Parent, _base_bullet_texture, _base_bullet_impact_texture, _base_bullet_effect);
                    antishieldb.Sprite.Scale = new Vector2(0.25f);
                    break;
            }
        }
	}
}
