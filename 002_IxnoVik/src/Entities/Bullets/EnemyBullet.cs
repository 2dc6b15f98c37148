using System;
using System.Linq;
using FlatRedBall;
using FlatRedBall.Math;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using SpriteManager = FlatRedBall.SpriteManager;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Vector4 = Microsoft.Xna.Framework.Vector4;
using Color = Microsoft.Xna.Framework.Color;

using IxnoVik.GlobalDataClasses;
using IxnoVik.Entities.ItemManagement.Upgrades;

// Generated Usings
using Microsoft.Xna.Framework;
using FlatRedBall.Utilities;
using MathHelp = FlatRedBall.Math.MathFunctions;
using IxnoVik.GraphicEngine;
using IxnoVik.Factories;
using IxnoVik.Entities.ItemManagement.Items;
using IxnoVik.Entities.Enemies;
using IxnoVik.Performance;
using IxnoVik.Screens;
using IxnoVik.Entities.Decor;
using FlatRedBall.Math.Geometry;

namespace IxnoVik.Entities.Bullets
{
    /// <summary>
    /// Enemy bullet entity. Each bullet of an enemy instantiate this class
    /// </summary>
    public class EnemyBullet : GenericBullet, IDestroyable, IPoolable
    {
        /// <summary>
        /// Shared by every bullet and loaded once by Preload from RenderManager static content, so
        /// UnloadStaticContent does not clear them.
        /// </summary>
        protected static Microsoft.Xna.Framework.Graphics.Texture2D _texture;               //texture of the bullet
        protected static Microsoft.Xna.Framework.Graphics.Texture2D _impact_texture;        //texture of the animated impact

        protected static Microsoft.Xna.Framework.Graphics.Effect _effect;                   //effect of the bullet

        /// <summary>
        /// enemy impact texture (represent the animated texture displayed when bullet impacts)
        /// </summary>
        public static Microsoft.Xna.Framework.Graphics.Texture2D EnemyBulletImpactTexture
        {
            get
            {
                return _impact_texture;
            }
        }

        /// <summary>
        /// Added to Velocity each frame, scaled by SecondDifference, so it acts as an acceleration.
        /// With (2, 0), Velocity.X rises by 2 per second.
        /// </summary>
        public Vector3 BulletVelocity;                                                      //velocity at which the bullet is moving
        /// <summary>
        /// While set, Position is pulled back by half of Velocity times the frame time on every
        /// frame.
        /// </summary>
        public bool Slowed;                                                                 //did the bullet was absorbed by the player's bullet catch skill (to prevent calling the function more than once)

        private static ShapeCollection CollisionFile;
        protected Circle mCollision;

        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        /// Initialization logic which is execute only one time for this Entity (unless the Entity is pooled).
        /// This method is called when the Entity is added to managers. Entities which are instantiated but not
        /// added to managers will not have this method called.
        private void CustomInitialize()
        {
            IsEnemy = true;                         //inform superclasses that its an enemy bullet
            // CustomInitialize runs on every AddToManagers, and Destroy can hand an instance back
            // to EnemyBulletFactory, so impact state and acceleration are reset here.
            _impact_mode = false;

            BulletVelocity = Vector3.Zero;

            // Outside the bonus room a bullet gets one mirror bounce. In the bonus room
            // _nb_bounces is left unchanged.
            if(GlobalDatas.GetCurrentGameMode() != GameMode.BonusRoom)
            {
               _nb_bounces = 1;
            }

            // Repeat calls cost only the null checks.
            Preload();
        }
        /// <summary>
        /// Static function to preload the static texture, shared among all entities instances
        /// </summary>
        public static void Preload()
        {

            // Each asset loads once, on the first call, and stays for the life of the process.
            if (_effect == null)
            {
                _effect = RenderManager.Instance.StaticContent.Load<Microsoft.Xna.Framework.Graphics.Effect>("Effects/SpriteGlow");
            }        

            if (_texture == null)
            {
                _texture = RenderManager.Instance.StaticContent.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Entities/Bullets/EnemyBullet/Enemy_shoot_ball");
            }

            if (_impact_texture == null)
            {
                _impact_texture = RenderManager.Instance.StaticContent.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Entities/Bullets/EnemyBullet/impact_enemy");
            }
        }

        /// Activity logic. Called every frame. When overriding this method, make sure to call base.CustomActivity().
        /// To position Sprites, unless they are determinied in the CustomActivity method (but not added to layers with relative specified), make sure to override
        /// the AddToLayer method. Forgetting to do this will cause the bug where the Entity is added to the SpriteEditor layer.
        private void CustomActivity()
        {
            // No sprite exists until a Shoot overload calls AddSprite, so nothing is accelerated
            // or drawn before that.
            if (_shoot_sprite != null)
            {
                Velocity.X += BulletVelocity.X * TimeManager.SecondDifference;
                Velocity.Y += BulletVelocity.Y * TimeManager.SecondDifference;

                if(Slowed)
                {
                    // With Velocity (10, 0) at 60 frames per second, Position moves back about
                    // 0.083 each frame.
                    Position -= Velocity * 0.5f * TimeManager.SecondDifference;
                }

                // The sprite copies the entity's state each frame and holds no motion of its own.
                _shoot_sprite.Velocity = Velocity;                      //position the bullet according to its velocity
                _shoot_sprite.Position = Position;
                _shoot_sprite.RotationZ = RotationZ;                    //set the bullet rotation according to the enemy rotation

                // In impact mode the sprite is the animated impact, and the bullet is destroyed
                // once that sprite is no longer visible.
                if (_impact_mode && !_shoot_sprite.Visible)             //if the bullet is in impact mode
                {
                    Destroy();                                          //destroy the bullet at the end of the display
                }
            }
        }
        /// Destroy logic which is not covered by FRB Entity Destroy logic. Code placed here will be executed
        /// when the Entity is destroyed, which can happen manually or via clearing a Screen or Layer.
        private void CustomDestroy()
        {
            // Runs after base.Destroy and after the bullet has been handed back to the factory.
            if (_shoot_sprite != null)                           //destroys the sprite properly
            {
                RenderManager.Instance.RemoveSprite(_shoot_sprite);
                _shoot_sprite = null;
            }
        }
        /// Load static content. This method is called only once for this Entity as well as its dervied types.
        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }
        /// Function to shoot the bullet and play its shoot sound
        /// <param name="position"> position from which the bullet is shot </param>
        /// <param name="initial_velocity"> velocity of the bullet after it has been shot. This vector represent the acceleration. Despite its name, the velocity is not constant. (legacy name) </param>
        public virtual void Shoot(Vector3 position, Vector3 initial_velocity)
        {
            // This overload sets Velocity directly and leaves BulletVelocity as it was (zero after
            // CustomInitialize), so it adds no acceleration.
            Velocity = initial_velocity;
            Position = position;

            // Must come after Velocity and Position are set, because AddSprite copies Velocity and
            // runs Activity, which places the sprite.
            AddSprite();

            // The audio plane maps game X and Y to X and Z: a bullet at (5, 3) plays from (5, 0,
            // 3).
            SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
            SP_Game.AudioManager.Play3DSound("EnemyShoot");
        }
        /// Function to shoot the bullet without playing sounds
        /// <param name="position"> position from which the bullet is shot </param>
        /// <param name="initial_velocity"> velocity of the bullet after it has been shot. This vector represent the acceleration. Despite its name, the velocity is not constant. (legacy name) </param>
        public virtual void ShootNoSound(Vector3 position, Vector3 initial_velocity)
        {
            Velocity = initial_velocity;
            Position = position;

            AddSprite();
        }
        /// Function to shoot the bullet and play its shoot sound. Overload adding a variable to manage velocity
        /// <param name="position"> position from which the bullet is shot </param>
        /// <param name="direction"> velocity direction of the bullet after it has been shot. This vector represent the acceleration. Despite its name, the velocity is not constant. (legacy name) </param>
        public virtual void Shoot(Vector3 position, Vector3 direction, Vector3 velocity)
        {
            // direction becomes the starting velocity and velocity is added each second, so a zero
            // velocity argument behaves like the two-argument overload.
            Velocity = direction;
            BulletVelocity = velocity;
            Position = position;
            
            AddSprite();

            SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
            SP_Game.AudioManager.Play3DSound("EnemyShoot");
        }
        /// Function to shoot the bullet without playing sound. Overload adding a variable to manage velocity
        /// <param name="position"> position from which the bullet is shot </param>
        /// <param name="direction"> velocity direction of the bullet after it has been shot. This vector represent the acceleration. Despite its name, the velocity is not constant. (legacy name) </param>
        public virtual void ShootNoSound(Vector3 position, Vector3 direction, Vector3 velocity)
        {
            Velocity = direction;
            BulletVelocity = velocity;
            Position = position;
            
            AddSprite();
        }
        /// A virtual function to allow the add of the sprite of the bullet. This allow to reuse parts of the bullet code and replace the graphical sprite. (for the bullets that are composed of several and animated sprites)
        public override void AddSprite()
        {
            // A new sprite per shot. ImpactAgainstWall swaps it for the impact animation.
            _shoot_sprite = RenderManager.Instance.AddSprite(_texture, 0.5f, true, 0, _effect, false);
            _shoot_sprite.Velocity = Velocity;

            // Runs Activity at once so the sprite takes the bullet position and rotation before
            // its first frame.
            Activity();
        }
        /// Manage collision against collection. Called in custom activity of levels
        public sealed override void ManageCollision(ShapeCollection collision)
        {
            // The _impact_mode guard turns every collision handler into a no-op once the bullet is
            // impacting, so ImpactAgainstWall runs once per shot.
            if(!_impact_mode && Collision.CollideAgainstMove(collision, 0, 1))          //if the bullet collide with the shape collision
            {
                ImpactAgainstWall();                                                    //launch bullet impact
            }
        }
        /// Manage collision against polygon. Called in custom activity of levels
        public sealed override bool ManageCollision(Polygon collision)
        {
            if (!_impact_mode && Collision.CollideAgainstMove(collision, 0, 1))          //if the bullet collide with the shape collision
            {
                ImpactAgainstWall();                                                    //launch bullet impact
            }

            // Returns false even when the bullet hits.
            return false;
        }
        /// Manage collision against player's shield. Called in custom activity of levels
        public sealed override bool ManageCollision(Shield player_shield)
        {
            if (!_impact_mode && Collision.CollideAgainstMove(player_shield.ShieldCollision, 0, 1))
            {
                var current_screen = (GameplayScreen) ScreenManager.CurrentScreen;
                // Points from the player to the bullet, so reflected shots fly away from the
                // player.
                var direction = Position - current_screen.PlayerInstance.Position;
                direction.Normalize();

                // Mirror shield: three player bullets fan out at the base angle and 0.3 rad either
                // side. For direction (0, 1) the angles are about 1.571, 1.271 and 1.871. The
                // enemy bullet is then destroyed without an impact animation.
                if(Shield.MirrorShield)
                {
                    var bullet_manager = ((GameplayScreen)ScreenManager.CurrentScreen).PlayerInstance.BulletManager;
                    var bullet = MultiShootBulletFactory.CreateNew();
                    bullet.Shoot(Position, (float) Math.Atan2(direction.Y, direction.X), 20, MirrorShieldUpgrade.BulletTexture, bullet_manager.BaseBulletImpactTexture, bullet_manager.BaseBulletEffect);
                    bullet.Reflected = true;

                    bullet = MultiShootBulletFactory.CreateNew();
                    bullet.Shoot(Position, (float)Math.Atan2(direction.Y, direction.X) - 0.3f, 20, MirrorShieldUpgrade.BulletTexture, bullet_manager.BaseBulletImpactTexture, bullet_manager.BaseBulletEffect);
                    bullet.Reflected = true;

                    bullet = MultiShootBulletFactory.CreateNew();
                    bullet.Shoot(Position, (float)Math.Atan2(direction.Y, direction.X) + 0.3f, 20, MirrorShieldUpgrade.BulletTexture, bullet_manager.BaseBulletImpactTexture, bullet_manager.BaseBulletEffect);
                    bullet.Reflected = true;

                    Destroy();
                }
                else
                {
                    ImpactAgainstWall();                                                //launch bullet impact
                }


                // True for any shield contact, whether the bullet was reflected or absorbed.
                return true;
            }

            return false;
        }
        /// Manage collision against circle. Called in custom activity of levels
        public void ManageCollision(Circle attack_zone)
        {
            // CollideAgainst only tests overlap, so the bullet is not pushed out of the attack
            // zone.
            if (!_impact_mode && Collision.CollideAgainst(attack_zone))
            {
                ImpactAgainstWall();                                                                //launch bullet impact

                // Played as a 2D sound, unlike the positioned shoot and rebound sounds.
                SP_Game.AudioManager.PlaySound("Weapon_RotatingBlade_Upgraded_ShotDestroy");
            }
        }
        /// Manage collision against enemy. Called in custom activity of levels
        public sealed override void ManageCollision(BaseEnemy enemy, Player playerRef)
        {

        }
        /// Manage collision against mirror. Called in custom activity of levels
        public sealed override void ManageCollision(Mirror mirror)
        {
            if (!_impact_mode)
            {
                // Tested first, so a bullet touching both the non-reflecting part and the mirror
                // is stopped, not bounced.
                if (Collision.CollideAgainstMove(mirror.NonReflectCol, 0, 1))                    //cancel the bullet
                {
                    ImpactAgainstWall();
                    return;
                }
                else if (Collision.CollideAgainstBounce(mirror.Collision, 0, 1, 1))              //produce the rebound
                {
                    // With _nb_bounces 1, the first bounce leaves 0 and the bullet flies on. The
                    // second gives -1 and the bullet impacts.
                    _nb_bounces--;

                    if (_nb_bounces < 0)
                    {
                        ImpactAgainstWall();
                        return;
                    }
                    else
                    {
                        SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                        SP_Game.AudioManager.Play3DSound("Room_Shot_rebound");
                    }
                }
            }
        }
        /// Display/hide collision and bullet model
        /// <param name="v"> whether the model and collision are visible or not</param>
        public override void ShowCollision(bool v)
        {
            // The sprite and the collision shape are always shown opposite to each other.
            Collision.Visible = v;
            _shoot_sprite.Visible = !v;
        }
        /// Manage collision against player. Called in custom activity of levels
        public override bool ManageCollision(Player playerRef)
        {
            var touched = false;

            if (!_impact_mode)                                                              //if the bullet dosen't impact something
            {
                // Short-circuiting means a barrel-rolling or inactive player is neither pushed nor
                // hit, and the bullet flies on.
                touched = playerRef.IsActive && !playerRef.BarrelRolling && Collision.CollideAgainstMove(playerRef.HitCollision, 0, 1);  //check collisionVS player and boleans to see if the player is "touchable" (active etc)

                if (touched)                                                                //if there is a collision
                {
                    // The bullet impacts on contact even if GotHit returns false, and the method
                    // then reports false.
                    touched &= playerRef.GotHit();                                              //player gets hit
                    ImpactAgainstWall();                                                    //bullet impacs against wall
                }
            }

            return touched;
        }
        /// Manage collision against wall. Called in custom activity of levels
        public sealed override void ManageCollision(Wall wall)
        {
            if (!_impact_mode && Collision.CollideAgainstMove(wall.Collision, 0, 1))       //if the bullet collide with the wall
            {
                ImpactAgainstWall();                                                        //launch bullet impact
            }
        }
        /// Manage collision against destructible obstacle. Called in custom activity of levels
        public override bool ManageCollision(DestructibleObject obstacle)
        {
            if (!_impact_mode)                                                                  //if the bullet dosen't impact something 
            {
                if (Collision.CollideAgainstMove(obstacle.Collision, 0, 1))                     //check collision VS obstacle
                {
                    ImpactAgainstWall();                                                        //bullet impacs against wall
                    // True only for the obstacle body. A hit on its shield returns false.
                    return true;
                }
                else if(obstacle.ShieldActive && Collision.CollideAgainstMove(obstacle.Shield, 0, 1))
                {
                    ImpactAgainstWall();
                }
            }

            return false;
        }
        /// Function send when the bullet imapcts agaisnt any type of collision that comes in game. Replace the bullet model with an animation that conclude with despawn of the bullet
        public void ImpactAgainstWall()
        {
            // The angle is read before the velocity is zeroed, so the impact animation faces the
            // direction of travel.
            var angle = (float)Math.Atan2(YVelocity, XVelocity);

            RenderManager.Instance.RemoveSprite(_shoot_sprite);
            _shoot_sprite = RenderManager.Instance.AddAnimatedSprite(_impact_texture, 0.7f, true, 0, _effect, 7, false, 0.15f, false);

            RotationZVelocity = 0;
            RotationZ = angle;

            XVelocity = 0;
            YVelocity = 0;

            // From here on every collision handler ignores the bullet.
            _impact_mode = true;

            // Places the new impact sprite at the bullet right away.
            Activity();
        }

        public static new string ContentManagerName
        {
            get
            {
                return GenericBullet.ContentManagerName;
            }
            set
            {
                GenericBullet.ContentManagerName = value;
            }
        }

        public Circle Collision
        {
            get
            {
                return mCollision;
            }
            protected set
            {
                mCollision = value;
            }
        }

        public int Index
        {
            get;
            set;
        }

        public bool Used
        {
            get;
            set;
        }

        public EnemyBullet(string contentManagerName)
            : this(contentManagerName, true)
        {
        }

        public EnemyBullet(string contentManagerName, bool addToManagers)
            : base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }

        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            base.InitializeEntity(addToManagers);
        }

        /// <summary>
        /// CustomInitialize runs after the base add, so state is reset on every add, including for
        /// reused instances.
        /// </summary>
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

            // Only instances flagged Used are handed back to EnemyBulletFactory. This happens
            // before CustomDestroy removes the sprite.
            if (Used)
            {
                EnemyBulletFactory.MakeUnused(this, false);
            }

            CustomDestroy();
        }

        public override void PostInitialize()
        {
            base.PostInitialize();
            SoundEffect = "photon_shoot";
            FirePower = 5;
        }

        public override void AddToManagersBottomUp(Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);

            // Position and rotation are zeroed, then restored from the saved copies, so the entity
            // leaves this method with the values it had after the base call.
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
            ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
        }

        public static void LoadStaticContent(string contentManagerName)
        {
            // The loaded flag is set before the lock, so a second call returns at once. The unload
            // callback is never registered for the global content manager.
            ContentManagerName = contentManagerName;

            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;

                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("EnemyBulletStaticUnload", new FlatRedBall.Content.UnloadMethod(UnloadStaticContent));
                        mHasRegisteredUnload = true;
                    }
                }

                // Checked before Load: true only when this call loads the collision file itself.
                bool registerUnload = !FlatRedBallServices.IsLoaded<ShapeCollection>("content/entities/bullets/enemybullet/collisionfile.shcx", ContentManagerName);

                CollisionFile = FlatRedBallServices.Load<ShapeCollection>("content/entities/bullets/enemybullet/collisionfile.shcx", ContentManagerName);

                // Guarded by mHasRegisteredUnload, so the callback registered above is not added a
                // second time.
                if (registerUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("EnemyBulletStaticUnload", new FlatRedBall.Content.UnloadMethod(UnloadStaticContent));
                            mHasRegisteredUnload = true;
                        }
                    }
                }

                CustomLoadStaticContent(contentManagerName);
            }
        }

        public static void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;

            if (CollisionFile != null)
            {
                // The flag passed is true unless the content manager is named "Global".
                CollisionFile.RemoveFromManagers(ContentManagerName != "Global");
                CollisionFile = null;
            }
        }

        /// <summary>
        /// Only "CollisionFile" is known. Any other name returns null.
        /// </summary>
        public static object GetStaticMember(string memberName)
        {
            switch (memberName)
            {
                case "CollisionFile":
                    return CollisionFile;
            }

            return null;
        }
    }
}
