/*
 * Drives a multi-weapon boss enemy. LoadStaticContent loads three collision shape sets once, and
 * each instance clones them in InitializeEntity. AddToManagers then calls CustomInitialize, which
 * builds the laser, blades, shield, berserk trail, nukes, saws and explosion particles. Each
 * frame, Activity runs the base entity, the loot and the AI, then CustomActivity, which ticks
 * whichever weapons their flags have switched on. Outside code switches weapons with the public
 * Activate, Update and Desactivate methods. The Hit methods drain FloatLife and mark the AI dead,
 * and PlayExplosion then plays a chain of explosions that ends by hiding the model.
 */
using System;

namespace IxnoVik.Entities.Enemies
{
    /// <summary>
    /// Implements IDestroyable through the Destroy override, which tears down the cloned shapes,
    /// the loot, the AI and the weapon visuals.
    /// </summary>
    public class FredBossEnemy : BaseEnemy, FlatRedBall.Graphics.IDestroyable
    {
        // Constants ========================
        #region Constants
        private const float TIME_BETWEEN_EXPLOSION = 0.15f;
        /// <summary>
        /// Sets both how many particle systems InitExplosion creates and how many explosions one
        /// PlayExplosion sequence plays before the model is hidden.
        /// </summary>
        private const int MAX_EXPLOSION = 5;

        private const float MAX_LASER_SCALE = 3f;
        private const float MIN_LASER_SCALE = 0.15f;
        /// <summary>
        /// Distance along the model's Up axis from the boss to the far end of the beam in
        /// UpdateLaser; the near end sits 2.5 units out, so a unit-length Up gives a 77.5-unit
        /// beam.
        /// </summary>
        private const float MAX_LASER_SIZE = 80f;
        private const float LASER_SIZE_DURATION = 1.5f;
        /// <summary>
        /// Passed to the beam's constructor and to ForceHideMark when the aiming phase ends in
        /// EndPrepareLaser.
        /// </summary>
        private const float LASER_DURATION = 3f;
        private const float LASER_PREPARE_DURATION = 1f;

        private const float TURRET_FADE_SPEED = 0.25f;
        private const float TURRET_DURATION = 20f;
        private const float TURRET_SHOOT_TIME = 0.25f;
        private const float TURRET_SHOOT_SPEED = 15f;

        /// <summary>
        /// Assigned once to the blades model's RotationZVelocity in CustomInitialize.
        /// </summary>
        private const float BLADES_ROTATION_SPEED = 14f;

        /// <summary>
        /// Base distance from the target for each nuke; ActivateBomb adds a random offset between
        /// the next two constants, so the factor ranges from 4.5 to 8.
        /// </summary>
        private const float BOMB_DISTANCE = 6f;
        private const float BOMB_DISTANCE_RND_MIN = -1.5f;
        private const float BOMB_DISTANCE_RND_MAX = 2f;

        /// <summary>
        /// Seconds the shield stays up after ActivateShield before UpdateShield turns it off by
        /// itself.
        /// </summary>
        private const float SHIELD_DURATION = 10f;

        /// <summary>
        /// Fraction of a rotation transition completed per second, so a full transition from 0 to 1
        /// takes about 0.67 seconds.
        /// </summary>
        private const float LERP_ROTATION_VELOCITY = 1.5f;

        /// <summary>
        /// Seconds between the model Hit calls that UpdateBerserk makes while berserk is on.
        /// </summary>
        private const float BERSERK_HIT_DURATION = 0.5f;

        /// <summary>
        /// Multiplier applied to the saws' launch direction vectors in LaunchSaw.
        /// </summary>
        private const float SAW_VELOCITY = 20f;

        /// <summary>
        /// Damage that must pile up in _xp_damage_done before one ScorePoints award is made.
        /// </summary>
        private const int DEFAULT_DAMAGE = 5;

        private const float ShootAngle = .5f;
        #endregion

        // Fields ===========================
        #region Fields

        // Static
        private static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile;
        /// <summary>
        /// Shared shape templates, filled by LoadStaticContent and cleared by UnloadStaticContent;
        /// each instance works on its own Clone of them rather than on these objects.
        /// </summary>
        public static FlatRedBall.Math.Geometry.ShapeCollection LaserCollisionFile;
        public static FlatRedBall.Math.Geometry.ShapeCollection ShieldCollisionFile;

        /// <summary>
        /// Loot transform and velocity values captured in InitializeEntity and written back to the
        /// loot in AddToManagersBottomUp, so the loot starts from its freshly created state each
        /// time it is added.
        /// </summary>
        private static float LootXReset;
        private static float LootYReset;
        private static float LootZReset;
        private static float LootXVelocityReset;
        private static float LootYVelocityReset;
        private static float LootZVelocityReset;
        private static float LootRotationXReset;
        private static float LootRotationYReset;
        private static float LootRotationZReset;
        private static float LootRotationXVelocityReset;
        private static float LootRotationYVelocityReset;
        private static float LootRotationZVelocityReset;

        /// <summary>
        /// Serialises the check-and-register of the static unload callback so it is registered at
        /// most once per load.
        /// </summary>
        private static object mLockObject = new object();
        /// <summary>
        /// Set when UnloadStaticContent has been registered with a non-global content manager;
        /// reset by UnloadStaticContent itself.
        /// </summary>
        private static bool mHasRegisteredUnload = false;
        /// <summary>
        /// Guards LoadStaticContent so the shape files and child static content are loaded only
        /// once until UnloadStaticContent runs.
        /// </summary>
        private static bool IsStaticContentLoaded = false;

        /// <summary>
        /// Created in InitializeEntity, attached to the boss in AddToManagersBottomUp, and given a
        /// reference back to the boss and the screen in CustomInitialize.
        /// </summary>
        private IxnoVik.Entities.AI.FredBossAI mAI;
		private FlatRedBall.Math.Geometry.ShapeCollection mShieldCollision;
		private FlatRedBall.Math.Geometry.ShapeCollection mLaserCollision;

        // Private Fields
        private bool Activation;
        public bool Ready;
        /// <summary>
        /// Damage carried over between hits that has not yet reached DEFAULT_DAMAGE; it always
        /// stays below 5 after a Hit or HitByPlayer call.
        /// </summary>
        private float _xp_damage_done;

        // Laser
        private NorroLor.SPG_LaserBeam _laser;
        private Boolean _activate_laser;
        /// <summary>
        /// Read by outside code; true only between EndPrepareLaser and the next ActivateLaser,
        /// RemoveLaser or DisableAllWeapons call.
        /// </summary>
        public Boolean CanCheckLaserCollision;

        // Bades
        private NorroLor.SPG_ModelDrawableBatch _blades;
        private Boolean _activate_blades;
        /// <summary>
        /// Null whenever no blade loop is playing; ActivateBlades starts a loop only while it is
        /// null, so repeated activations never stack loops.
        /// </summary>
        private Microsoft.Xna.Framework.Audio.Cue _blades_sound;

        // Turret
        private NorroLor.SPG_ModelDrawableBatch _turret;
        private NorroLor.SPG_ModelDrawableBatch _turret_zone;
        private float _turret_alpha;
        private float _turret_orientation;
        private float _turret_shoot_timer;
        private Boolean _activate_turret;
        private float _restore_turret_timer;
        private Microsoft.Xna.Framework.Matrix _original_turret_transform;

        // Berserk
        public Boolean Berserk { get { return _activate_berserk; } }
        /// <summary>
        /// When true, CustomActivity calls UpdateBerserk every frame.
        /// </summary>
        private Boolean _activate_berserk;
        /// <summary>
        /// Time since the last berserk model Hit, compared against BERSERK_HIT_DURATION.
        /// </summary>
        private float _berserk_timer;
        private IxnoVik.GraphicEngine.SPG_ParticleHandler _berserk_particle;

        // Roatation
        private float _lerp_rotation_amount;
        private float _lerp_rotation_start_X;
        private float _lerp_rotation_end_X;
        private float _lerp_rotation_start_Y;
        private float _lerp_rotation_end_Y;
        /// <summary>
        /// Current tilt amount produced by LerpRotation; PrepareLerpRotation starts the next
        /// transition from it, so transitions chain without jumping.
        /// </summary>
        private float _rotation_angle;

        // Explosion
        private Boolean _activate_bomb;
        /// <summary>
        /// Three nukes launched together by ActivateBomb and ticked together by UpdateBomb until
        /// all report Available.
        /// </summary>
        private FredNuke _bomb1;
        private FredNuke _bomb2;
        private FredNuke _bomb3;

        // Shield
        private NorroLor.SPG_ModelDrawableBatch _shield;
        private float _shield_timer;
        /// <summary>
        /// Public flag that also serves as the shield's on switch: CustomActivity runs UpdateShield
        /// only while it is true.
        /// </summary>
        public Boolean CanCheckShieldCollision;

        // Saw
        private IxnoVik.Entities.Enemies.SawEnemy _circular_saw_left;
        private IxnoVik.Entities.Enemies.SawEnemy _circular_saw_right;
        private Boolean _activate_saw;
        /// <summary>
        /// Lets a saw launch happen once per ActivateSaw call; CustomActivity clears it when it
        /// launches both saws.
        /// </summary>
        private Boolean _can_launch_saw;

        // Quantic Boss GM
        private IxnoVik.Screens.QuanticBossScreen _current_GM;

        // Explosions
        private float _explosion_timer;
        /// <summary>
        /// While true, CustomActivity calls LaunchExplosion every frame until the sequence of
        /// MAX_EXPLOSION plays finishes.
        /// </summary>
        private Boolean _launch_explosion;
        /// <summary>
        /// Index of the next particle system to play; it runs one past MAX_EXPLOSION on the final
        /// tick, which is the tick that stops the sequence.
        /// </summary>
        private int _explosion_index;
        private Microsoft.Xna.Framework.Vector3 _explosion_position;
        /// <summary>
        /// Holds MAX_EXPLOSION particle handlers created up front in InitExplosion and reused by
        /// each sequence.
        /// </summary>
        private System.Collections.Generic.List<IxnoVik.GraphicEngine.SPG_ParticleHandler> _boss_explosion_list;

        // Public Fields
        public static new string ContentManagerName
        {
            // Forwards to the static BaseEnemy.ContentManagerName, so setting it here also changes
            // the value that BaseEnemy and every other reader of that static see.
            get { return BaseEnemy.ContentManagerName; }
            set { BaseEnemy.ContentManagerName = value; }
        }
        public IxnoVik.Entities.AI.FredBossAI AI
        {
            get
            {
                return mAI;
            }
        }
        /// <summary>
        /// Progress of the intro scale-up, advanced by Release at 0.25 per second from 0.
        /// </summary>
        private float _release_amount;

		public FlatRedBall.Math.Geometry.ShapeCollection ShieldCollision{ get { return mShieldCollision; } }
		public FlatRedBall.Math.Geometry.ShapeCollection LaserCollision{ get { return mLaserCollision; } }
        #endregion

        // Initialisation ===================
        #region Initialization
        public FredBossEnemy(string contentManagerName)
            : this(contentManagerName, true)
        {

        }

        /// <summary>
        /// Stores the content manager name in the shared static after the base constructor has run.
        /// </summary>
        public FredBossEnemy(string contentManagerName, bool addToManagers)
            : base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }

        /// <summary>
        /// Loads shared content first, because the Clone calls below read the static templates that
        /// LoadStaticContent fills.
        /// </summary>
        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);

			// Each instance gets its own copies of the three shape sets, which it attaches to
			// itself and removes from the managers in Destroy.
			mCollision = CollisionFile.Clone();
			mShieldCollision = ShieldCollisionFile.Clone();
			mLaserCollision = LaserCollisionFile.Clone();

			mLoot = new IxnoVik.Entities.Loots.NoLoot(ContentManagerName, false);
			mLoot.Name = "mLoot";

			mAI = new IxnoVik.Entities.AI.FredBossAI(ContentManagerName, false);
			mAI.Name = "mAI";

			// Captures the new loot's initial transform in the shared statics for
			// AddToManagersBottomUp to restore later.
			LootXReset = mLoot.X;
			LootYReset = mLoot.Y;
			LootZReset = mLoot.Z;
			LootXVelocityReset = mLoot.XVelocity;
			LootYVelocityReset = mLoot.YVelocity;
			LootZVelocityReset = mLoot.ZVelocity;
			LootRotationXReset = mLoot.RotationX;
			LootRotationYReset = mLoot.RotationY;
			LootRotationZReset = mLoot.RotationZ;
			LootRotationXVelocityReset = mLoot.RotationXVelocity;
			LootRotationYVelocityReset = mLoot.RotationYVelocity;
			LootRotationZVelocityReset = mLoot.RotationZVelocity;

            // Runs after the clones, loot and AI exist, so the base initialization can rely on all
            // of them.
            base.InitializeEntity(addToManagers);

        }

        /// <summary>
        /// Records the layer, registers with the managers, and only then runs CustomInitialize,
        /// which creates the weapon models, particles and child enemies.
        /// </summary>
        public override void AddToManagers(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);
            CustomInitialize();
        }
        #endregion

        // Activation & Destruction =========
        #region Activation & Destruction
        public override void Activity()
        {
            // Runs the base entity first, then the loot and AI, then the boss's own weapon logic,
            // so CustomActivity sees the AI's decisions from the same frame.
            base.Activity();

            this.mLoot.Activity();
            this.mAI.Activity();

            CustomActivity();
        }

        /// <summary>
        /// Removes owned children and shapes after the base teardown; the flag passed to each
        /// RemoveFromManagers call is true for any content manager other than the one named Global.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();

            if (Loot != null)
                Loot.Destroy();

            if (this.mCollision != null)
                this.mCollision.RemoveFromManagers(ContentManagerName != "Global");

			if (this.mAI != null)
				this.mAI.Destroy();

			if (this.mShieldCollision != null)
				this.mShieldCollision.RemoveFromManagers(ContentManagerName != "Global");

			if (this.mLaserCollision != null)
				this.mLaserCollision.RemoveFromManagers(ContentManagerName != "Global");

            CustomDestroy();
        }
        #endregion

        // Managers =========================
        #region Managers
        public override void PostInitialize()
        {
            // Resets the boss to the origin and sets its stats; FloatLife is the value that the
            // Hit methods drain, and the boss dies when it reaches 0.
            base.PostInitialize();

            this.X = 0.0f;
            this.Y = 0.0f;

			model_name = "Mecha_Fred";
			Life = 10;
			HitRecoveryTime = 0.5f;
			FirePower = 5;
			Weight = 1;
			DodgeDistance = 2.0f;
			ScorePoints = 0;
			FloatLife = 3000.0f;

			IsElite = false;
			IsKamikaze = false;
			IsGhost = false;
			IsMovable = true;

            //Arcad& Mode
            ArcadeWeight = 2;
        }

        /// <summary>
        /// Temporarily moves the boss to the origin with zero rotation, attaches the loot, shapes
        /// and AI, then restores the saved transform.
        /// </summary>
        public override void AddToManagersBottomUp(FlatRedBall.Graphics.Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);

            float childRotationX = this.RotationX;
			float childRotationY = this.RotationY;
			float childRotationZ = this.RotationZ;

			float childX = this.X;
			float childY = this.Y;
            float childZ = this.Z;

			// Clearing the parent's transform means that attaching with the second argument true
			// takes the children's current values as offsets from an unrotated parent at the
			// origin.
			this.X = 0.0f;
			this.Y = 0.0f;
            this.Z = 0.0f;

			this.RotationX = 0.0f;
			this.RotationY = 0.0f;
            this.RotationZ = 0.0f;

			this.mLoot.AddToManagers(layerToAddTo);

            // Restores the loot to the values captured in InitializeEntity before it is attached.
            this.mLoot.X = LootXReset;
            this.mLoot.Y = LootYReset;
            this.mLoot.Z = LootZReset;
            this.mLoot.XVelocity = LootXVelocityReset;
            this.mLoot.YVelocity = LootYVelocityReset;
            this.mLoot.ZVelocity = LootZVelocityReset;
            this.mLoot.RotationX = LootRotationXReset;
            this.mLoot.RotationY = LootRotationYReset;
            this.mLoot.RotationZ = LootRotationZReset;
            this.mLoot.RotationXVelocity = LootRotationXVelocityReset;
            this.mLoot.RotationYVelocity = LootRotationYVelocityReset;
            this.mLoot.RotationZVelocity = LootRotationZVelocityReset;

			// Attaches only unparented children, so calling this a second time does not re-parent
			// the loot or the AI.
			if (this.mLoot.Parent == null)
			{
				mLoot.AttachTo(this, true);
			}

			mCollision.AddToManagers(layerToAddTo);
			mCollision.AttachAllDetachedTo(this, true);

			this.mAI.AddToManagers(layerToAddTo);
			if (this.mAI.Parent == null)
			{
				this.mAI.AttachTo(this, true);
			}

			mShieldCollision.AddToManagers(layerToAddTo);
			mShieldCollision.AttachAllDetachedTo(this, true);

			mLaserCollision.AddToManagers(layerToAddTo);
			mLaserCollision.AttachAllDetachedTo(this, true);


			// Puts back the position and rotation saved above, which moves the now-attached
			// children along with the boss.
			this.X = childX;
			this.Y = childY;
            this.Z = childZ;

			this.RotationX = childRotationX;
			this.RotationY = childRotationY;
			this.RotationZ = childRotationZ;
        }

        /// <summary>
        /// Forces dependencies to update once before switching to manual updates, so the boss and
        /// its children are frozen at their current world positions.
        /// </summary>
        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            this.ForceUpdateDependenciesDeep();
            FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
            this.Loot.ConvertToManuallyUpdated();
            this.mAI.ConvertToManuallyUpdated();

        }

        /// <summary>
        /// Records the content manager name and, only on the first call since the last unload,
        /// loads the three shape files, loads the static content of the loot and AI types, and
        /// registers UnloadStaticContent.
        /// </summary>
        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // Protect this bit of code because it must only run once per game load, and it
                    // can be called across multiple threads. foreach(var file content, see http://flatredball.com/glue/customcode/loadstaticcontent/

                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("FredBossEnemyStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                // Becomes true if any of the three files was not yet loaded in this content
                // manager, meaning this call is the one that brought it in.
                bool registerUnload = false;

                if (!FlatRedBall.FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/fredbossenemy/collisionfile.shcx", ContentManagerName))
                {
                    registerUnload = true;
                }
				CollisionFile = FlatRedBall.FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/fredbossenemy/collisionfile.shcx", ContentManagerName);
                if (!FlatRedBall.FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/fredbossenemy/lasercollisionfile.shcx", ContentManagerName))
                {
                    registerUnload = true;
                }
                LaserCollisionFile = FlatRedBall.FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/fredbossenemy/lasercollisionfile.shcx", ContentManagerName);
                if (!FlatRedBall.FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/fredbossenemy/shieldcollisionfile.shcx", ContentManagerName))
                {
                    registerUnload = true;
                }
                ShieldCollisionFile = FlatRedBall.FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/enemies/fredbossenemy/shieldcollisionfile.shcx", ContentManagerName);

				IxnoVik.Entities.Loots.NoLoot.LoadStaticContent(contentManagerName);
				IxnoVik.Entities.AI.FredBossAI.LoadStaticContent(contentManagerName);

				// Registers the unload only for a non-global content manager, rechecking the flag
				// inside the lock in case another caller has already registered it.
				if (registerUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
				{
					lock (mLockObject)
					{
						if (!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
						{
							FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("FredBossEnemyStaticUnload", UnloadStaticContent);
							mHasRegisteredUnload = true;
						}
					}
				}


                // Runs the hook last, after all shape files and child content are in place; here
                // it does nothing.
                CustomLoadStaticContent(ContentManagerName);
            }
        }

        /// <summary>
        /// Clears both flags so the next LoadStaticContent reloads everything, then removes and
        /// nulls each shape template that is still set.
        /// </summary>
        public static void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
            if (CollisionFile != null)
            {
                CollisionFile.RemoveFromManagers(ContentManagerName != "Global");
                CollisionFile = null;
            }
            if (LaserCollisionFile != null)
            {
                LaserCollisionFile.RemoveFromManagers(ContentManagerName != "Global");
                LaserCollisionFile = null;
            }
            if (ShieldCollisionFile != null)
            {
                ShieldCollisionFile.RemoveFromManagers(ContentManagerName != "Global");
                ShieldCollisionFile = null;
            }


        }

        /// <summary>
        /// Returns the named static template, or null for any other name.
        /// </summary>
        public static object GetStaticMember(string memberName)
        {
            switch (memberName)
            {
                case "CollisionFile":
                    return CollisionFile;
                case "LaserCollisionFile":
                    return LaserCollisionFile;
                case "ShieldCollisionFile":
                    return ShieldCollisionFile;
            }
            return null;
        }
        /// <summary>
        /// Has no cases, so every name returns null.
        /// </summary>
        private object GetMember(string memberName)
        {
            switch (memberName)
            {

            }
            return null;
        }
        #endregion

        // Update/Logic/IA===================
        #region Check Viability


        private void CustomInitialize()
        {


            // Quantic Boss GM (To enable pause)
            this.AI.Boss = this;
            // Casts the current screen to the boss screen type; any other screen type throws
            // InvalidCastException here. The AI receives the same screen.
            _current_GM = (IxnoVik.Screens.QuanticBossScreen)IxnoVik.Screens.ScreenManager.CurrentScreen;
            this.AI.BossGM = _current_GM;

            // Laser -------------------------------------------------

            // Loading laser
            _laser = new NorroLor.SPG_LaserBeam(1.5f * Microsoft.Xna.Framework.Vector3.UnitZ, 1.5f * Microsoft.Xna.Framework.Vector3.UnitZ, LASER_DURATION, Microsoft.Xna.Framework.Color.Red, Microsoft.Xna.Framework.Color.GhostWhite, Microsoft.Xna.Framework.Color.NavajoWhite);
            // The beam starts hidden and with collision checks off; ActivateLaser is what shows
            // it.
            _laser.SetVisibility(false);
            _activate_laser = false;
            CanCheckLaserCollision = false;
            LaserCollision.Visible = false;

            // Blades -------------------------------------------------

            _blades = IxnoVik.GraphicEngine.RenderManager.Instance.AddModel("Enemies/FredWeapons/Blades", IxnoVik.GraphicEngine.RenderManager.MaterialType.Default, new Microsoft.Xna.Framework.Vector3(0f, 0f, 0f), new Microsoft.Xna.Framework.Vector3(0f, 0f, 0f), new Microsoft.Xna.Framework.Vector3(2f, 2f, 2f), IxnoVik.Screens.GameplayScreen.EnemiesContent);
            // Blades start hidden but already spinning, so ActivateBlades only needs to make them
            // visible.
            _blades.Visible = false;
            _blades.RotationZVelocity = BLADES_ROTATION_SPEED;
            _activate_blades = false;


            // Berserk -------------------------------------------------
            _activate_berserk = false;

            // KeepAlive keeps the trail around between Pause and Play calls, so berserk can be
            // toggled repeatedly without creating a new system.
            _berserk_particle = IxnoVik.GraphicEngine.RenderManager.Instance.AddParticlesSystem("Trail_Berserk", Microsoft.Xna.Framework.Vector3.Zero);
            _berserk_particle.KeepAlive = true;
            _berserk_timer = 0f;

            // Position transition -------------------------------------------------
            _lerp_rotation_amount = 0f;
            _lerp_rotation_start_X = 0f;
            _lerp_rotation_end_X = 0f;
            _lerp_rotation_start_Y = 0f;
            _lerp_rotation_end_Y = 0f;
            _rotation_angle = 0f;

            // Bomb -------------------------------------------------

            // Loading nukes
            _activate_bomb = false;
            // All three nukes are built up front and reused on every ActivateBomb.
            _bomb1 = new FredNuke();
            _bomb1.Initialize();
            _bomb2 = new FredNuke();
            _bomb2.Initialize();
            _bomb3 = new FredNuke();
            _bomb3.Initialize();

            // Shield -------------------------------------------------

            // Loading Shield
            _shield = IxnoVik.GraphicEngine.RenderManager.Instance.AddModel("Enemies/FredWeapons/Shield", IxnoVik.GraphicEngine.RenderManager.MaterialType.Default, Microsoft.Xna.Framework.Vector3.Zero, Microsoft.Xna.Framework.Vector3.Zero, new Microsoft.Xna.Framework.Vector3(3.5f, 3.5f, 3.5f), IxnoVik.Screens.GameplayScreen.EnemiesContent);
            // The shield draws additively at 60 percent alpha under its own sort value, so it
            // renders as a see-through glow over the boss.
            _shield.SetAlpha(0.6f, Microsoft.Xna.Framework.Graphics.BlendState.Additive, IxnoVik.GraphicEngine.RenderManager.ModelAlphaSortValue.Shield);
            _shield.Visible = false;
            _shield_timer = 0f;
            CanCheckShieldCollision = false;
            ShieldCollision.Visible = false;

            // Circular Saw -------------------------------------------------

            _activate_saw = false;
            _can_launch_saw = false;

            // Each saw is a separate enemy from the factory with its own saw model at half scale,
            // hidden until SetSawVisible.
            _circular_saw_left = IxnoVik.Factories.SawEnemyFactory.CreateNew();
            _circular_saw_left.Model = IxnoVik.GraphicEngine.RenderManager.Instance.AddModel("Enemies/FredWeapons/Saw", IxnoVik.GraphicEngine.RenderManager.MaterialType.Default, Microsoft.Xna.Framework.Vector3.Zero, Microsoft.Xna.Framework.Vector3.Zero, new Microsoft.Xna.Framework.Vector3(0.5f, 0.5f, 0.5f), IxnoVik.Screens.GameplayScreen.EnemiesContent);
            _circular_saw_left.Model.SetAlpha(0.6f, Microsoft.Xna.Framework.Graphics.BlendState.Additive, IxnoVik.GraphicEngine.RenderManager.ModelAlphaSortValue.Saw);
            _circular_saw_left.RotationZVelocity = SHIELD_DURATION;
            _circular_saw_left.Model.Visible = false;

            _circular_saw_right = IxnoVik.Factories.SawEnemyFactory.CreateNew();
            _circular_saw_right.Model = IxnoVik.GraphicEngine.RenderManager.Instance.AddModel("Enemies/FredWeapons/Saw", IxnoVik.GraphicEngine.RenderManager.MaterialType.Default, Microsoft.Xna.Framework.Vector3.Zero, Microsoft.Xna.Framework.Vector3.Zero, new Microsoft.Xna.Framework.Vector3(0.5f, 0.5f, 0.5f), IxnoVik.Screens.GameplayScreen.EnemiesContent);
            _circular_saw_right.Model.SetAlpha(0.6f, Microsoft.Xna.Framework.Graphics.BlendState.Additive, IxnoVik.GraphicEngine.RenderManager.ModelAlphaSortValue.Saw);
            _circular_saw_right.RotationZVelocity = SHIELD_DURATION;
            _circular_saw_right.Model.Visible = false;

            // Intro / Outro -------------------------------------------------
            Activation = false;
            // Intro state: Release scales the model up from _release_amount 0, and Ready starts
            // false.
            _release_amount = 0f;
            Ready = false;

            // Score -------------------------------------------------
            _xp_damage_done = 0f;

            // Runs last so the explosion particle systems are created along with the other
            // visuals.
            InitExplosion();
        }


        /// <summary>
        /// Shows both saws and starts their scale-in through InitializeScale.
        /// </summary>
        public void SetSawVisible()
        {
            _circular_saw_left.Model.Visible = true;
            _circular_saw_left.InitializeScale();
            _circular_saw_right.Model.Visible = true;
            _circular_saw_right.InitializeScale();
        }

        /// <summary>
        /// Advances the intro scale-up by 0.25 per elapsed second and returns true once it is
        /// complete; for example, after 2 seconds the amount is 0.5 and each axis scale is 0.01 +
        /// 0.5 * 0.99 = 0.505, and after 4 seconds it returns true.
        /// </summary>
        public Boolean Release()
        {
            Model.Visible = true;
            _release_amount += 0.25f * FlatRedBall.TimeManager.SecondDifference;
            Model.Scale_X = Microsoft.Xna.Framework.MathHelper.Lerp(0.01f, 1f, _release_amount);
            Model.Scale_Y = Microsoft.Xna.Framework.MathHelper.Lerp(0.01f, 1f, _release_amount);
            Model.Scale_Z = Microsoft.Xna.Framework.MathHelper.Lerp(0.01f, 1f, _release_amount);
            return (_release_amount >= 1f);
        }


        private void CustomActivity()
        {
            // Skips all weapon logic while the boss is inactive, while the screen is paused, or
            // before a drawable batch exists.
            if (!IsActive || IxnoVik.Screens.ScreenManager.CurrentScreen.IsPaused || _drawable_batch == null)
            {
                return;
            }

            // While saws are not in attack mode, each ready saw scales up and rides 2 units along
            // the model's Up plus 2 units to its side, so it stays at the boss's shoulders as the
            // boss turns.
            if (!_activate_saw)
            {
                if (_circular_saw_left.IsReady())
                {
                    _circular_saw_left.ComputeUpScale();
                    Microsoft.Xna.Framework.Vector3 circularSawPositionLeft = this.Position + 2f * Model.CurrentSPGModel.Transform.Up + 2f * Model.CurrentSPGModel.Transform.Left;
                    // Lifts the saw 0.1 above the boss's Z, so it draws in front of the boss.
                    circularSawPositionLeft.Z = this.Position.Z + 1f / 10f;
                    _circular_saw_left.Position = circularSawPositionLeft;
                }
                if (_circular_saw_right.IsReady())
                {
                    _circular_saw_right.ComputeUpScale();
                    Microsoft.Xna.Framework.Vector3 circularSawPositionRight = this.Position + 2f * Model.CurrentSPGModel.Transform.Up + 2f * Model.CurrentSPGModel.Transform.Right;
                    circularSawPositionRight.Z = this.Position.Z + 1f / 10f;
                    _circular_saw_right.Position = circularSawPositionRight;
                }
            }
            else
            {
                // Launches only when both saws are ready and no launch has yet happened for this
                // ActivateSaw call, so each activation produces a single launch.
                if (_circular_saw_left.IsReady() && _circular_saw_right.IsReady() && _can_launch_saw)
                {
                    _can_launch_saw = false;
                    LaunchSaw();
                }

            }

            // UpdateLaser runs every frame and checks its own flag; the other weapons run only
            // while their flag is on, and CanCheckShieldCollision acts as the shield's flag.
            UpdateLaser();
            if (_activate_blades)
                UpdateBlades();
            if (_activate_bomb)
                UpdateBomb();
            if (this.CanCheckShieldCollision)
                UpdateShield();
            if (_activate_berserk)
                UpdateBerserk();

            if (_launch_explosion)
                LaunchExplosion();
        }

        /// <summary>
        /// Stops the blades' loop and releases the blades, shield, berserk trail and laser made in
        /// CustomInitialize. The saws are in the screen's enemy list, which destroys them; the
        /// explosion systems free themselves once played, or go with the screen's render manager.
        /// </summary>
        private void CustomDestroy()
        {
            RemoveBlades();
            IxnoVik.GraphicEngine.RenderManager.Instance.RemoveModel(_blades);
            IxnoVik.GraphicEngine.RenderManager.Instance.RemoveModel(_shield);
            IxnoVik.GraphicEngine.RenderManager.Instance.RemoveParticle(_berserk_particle);
            _laser.Remove();
        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }


        /// <summary>
        /// Clears every weapon flag, runs each weapon's own off routine, hides the beam, and calls
        /// Killed(false) on both saws.
        /// </summary>
        public void DisableAllWeapons()
        {
            _activate_laser = false;
            _activate_turret = false;
            _activate_blades = false;
            _activate_bomb = false;
            _activate_berserk = false;
            DesactivateBomb();
            DesactivateShield();
            DesactivateSaw();
            DesactivateBerserk();
            RemoveLaser();
            RemoveBlades();
            this.CanCheckShieldCollision = false;
            _laser.SetVisibility(false);
            _circular_saw_left.Killed(false);
            _circular_saw_right.Killed(false);

        }

        /// <summary>
        /// Reports the kill to the gameplay screen's score manager, passing the model's IsEmp flag
        /// when Model is set and false otherwise, counts it globally, and stops all motion and
        /// rotation.
        /// </summary>
        public void Kill()
        {
            // Kill the enemy if on player scope to give him points
            if (Model != null)
                ((IxnoVik.Screens.GameplayScreen)IxnoVik.Screens.ScreenManager.CurrentScreen).ScoreManager.KillEnemy(ScorePoints, _drawable_batch.CurrentSPGModel.IsEmp, Position);
            else
                ((IxnoVik.Screens.GameplayScreen)IxnoVik.Screens.ScreenManager.CurrentScreen).ScoreManager.KillEnemy(ScorePoints, false, Position);

            // Global kill counter shared across the game and incremented on each Kill call.
            IxnoVik.GlobalDataClasses.GlobalDatas.Instance.NbEnemiesDestroyed++;

            // Stop the enemy
            XVelocity = 0f;
            YVelocity = 0f;
            base.RotationX = 0f;
            base.RotationY = 0f;
            base.RotationZ = 0f;
        }


        // Saw
        #region Saw

        public void ActivateSaw()
        {
            // Puts the saws in attack mode and allows one launch, which CustomActivity performs
            // once both saws report ready.
            _activate_saw = true;
            _can_launch_saw = true;
        }

        public void LaunchSaw()
        {
            // The audio emitter takes the boss's X and Y as its X and Z with a height of 0, and
            // every positional sound in this class uses the same mapping.
            SP_Game.AudioManager.EmitterPosition = new Microsoft.Xna.Framework.Vector3(X, 0f, Y);
            SP_Game.AudioManager.Play3DSound("Boss_07_BoucingDisk_Shoot_01");

            Microsoft.Xna.Framework.Vector3 up;
            Microsoft.Xna.Framework.Vector3 down;
            Microsoft.Xna.Framework.Vector3 right;

            up = Model.CurrentSPGModel.Transform.Up;
            // Normalises only a non-zero vector, since normalising a zero vector would produce NaN
            // components.
            if (up.Length() != 0f)
                up.Normalize();

            down = Model.CurrentSPGModel.Transform.Left;
            if (down.Length() != 0f)
                down.Normalize();

            right = Model.CurrentSPGModel.Transform.Right;
            if (right.Length() != 0f)
                right.Normalize();

            // Sends each saw mostly forward with a quarter of its side vector, so the two diverge;
            // with unit, perpendicular axes each speed is 20 * sqrt(1 + 0.0625), about 20.6.
            _circular_saw_right.Velocity = SAW_VELOCITY * (up + (.25f * right));
            _circular_saw_left.Velocity = SAW_VELOCITY * (up + (.25f * down));


        }

        /// <summary>
        /// Stops both saws where they are and starts their scale-in through ComputeInScale; this
        /// also ends attack mode, so the saws resume following the boss once they report ready.
        /// </summary>
        public void DesactivateSaw()
        {
            _activate_saw = false;
            _circular_saw_right.Velocity = Microsoft.Xna.Framework.Vector3.Zero;
            _circular_saw_left.Velocity = Microsoft.Xna.Framework.Vector3.Zero;
            _circular_saw_left.ComputeInScale();
            _circular_saw_right.ComputeInScale();
        }
        #endregion


        // Shield
        #region Shield
        public void ActivateShield()
        {
            // Shows the shield and restarts its 10-second timer, so calling this again extends the
            // shield.
            CanCheckShieldCollision = true;
            _shield.Visible = true;
            _shield_timer = 0f;
        }

        public void UpdateShield()
        {
            // Counts up in frame seconds while the shield rides on the boss's position; at 10
            // seconds the shield turns itself off.
            _shield_timer += FlatRedBall.TimeManager.SecondDifference;

            _shield.Position = Position;

            if (_shield_timer >= SHIELD_DURATION)
            {
                DesactivateShield();
            }
        }

        public void DesactivateShield()
        {
            // Resets the timer and hides the shield; ActivateLaser calls this, so the shield never
            // stays up while the beam fires.
            _shield_timer = 0f;
            CanCheckShieldCollision = false;
            _shield.Visible = false;
        }

        #endregion



        // Bomb
        #region Bomb

        public void ActivateBomb()
        {
            // Reads the model's Up, Left and Right axes, normalised, and fires three nukes from
            // the boss toward points around the AI's target.
            Microsoft.Xna.Framework.Vector3 dirUp, dirLeft, dirRight;
            float randomOffset;

            // Retrieving the model direction
            dirUp = Model.CurrentSPGModel.Transform.Up;
            dirUp.Normalize();

            dirLeft = Model.CurrentSPGModel.Transform.Left;
            dirLeft.Normalize();

            dirRight = Model.CurrentSPGModel.Transform.Right;
            dirRight.Normalize();

            _activate_bomb = true;

            // Front bomb
            randomOffset = Microsoft.Xna.Framework.MathHelper.Lerp(BOMB_DISTANCE_RND_MIN, BOMB_DISTANCE_RND_MAX, (float)FlatRedBall.FlatRedBallServices.Random.NextDouble());
            // Front nuke: lands (6 + r) units along Up from the target, with r random in [-1.5,
            // 2]; for example, r = 0.5 gives 6.5 units.
            _bomb1.ActivateNuke(Position, this.AI.TargetPosition + (BOMB_DISTANCE + randomOffset) * dirUp, .21f);

            // Left bomb
            randomOffset = Microsoft.Xna.Framework.MathHelper.Lerp(BOMB_DISTANCE_RND_MIN, BOMB_DISTANCE_RND_MAX, (float)FlatRedBall.FlatRedBallServices.Random.NextDouble());
            // The sum Up plus Left is not normalised, so with perpendicular unit axes the offset
            // is about 1.41 times the distance, and it points against Up and Left; for example, 6
            // units gives about 8.49.
            _bomb2.ActivateNuke(Position, this.AI.TargetPosition - (BOMB_DISTANCE + randomOffset) * (dirUp + dirLeft), .22f);

            // Right bomb
            randomOffset = Microsoft.Xna.Framework.MathHelper.Lerp(BOMB_DISTANCE_RND_MIN, BOMB_DISTANCE_RND_MAX, (float)FlatRedBall.FlatRedBallServices.Random.NextDouble());
            // Mirrors the left nuke using Right, so the two side nukes land symmetrically about
            // the target; each nuke gets its own final argument.
            _bomb3.ActivateNuke(Position, this.AI.TargetPosition - (BOMB_DISTANCE + randomOffset) * (dirUp + dirRight), .23f);
        }

        public void UpdateBomb()
        {
            // Ticks all three nukes every frame; bomb mode ends only when all three report
            // Available.
            _bomb1.UpdateNuke();
            _bomb2.UpdateNuke();
            _bomb3.UpdateNuke();

            if (_bomb1.Available && _bomb2.Available && _bomb3.Available)
            {
                this.DesactivateBomb();
            }
        }

        public void DesactivateBomb()
        {
            // Clears only the flag; UpdateBomb stops being called, so any nuke still in flight is
            // no longer ticked from here.
            _activate_bomb = false;
        }
        #endregion


        // Berserk
        #region Berserk

        public void ActivateBerserk()
        {
            // Starts the trail and restarts the hit timer, so the first berserk hit comes 0.5
            // seconds after activation.
            _activate_berserk = true;
            _berserk_particle.Play();
            _berserk_timer = 0f;
        }

        public void UpdateBerserk()
        {
            // Damage every BERSERK_HIT_DURATION sec
            if (_berserk_timer >= BERSERK_HIT_DURATION)
            {
                // On the frame that crosses the threshold the timer resets without adding that
                // frame's time, so hits come slightly more than 0.5 seconds apart.
                _berserk_timer = 0f;
                Model.CurrentSPGModel.Hit();
            }
            else
                _berserk_timer += FlatRedBall.TimeManager.SecondDifference;

            // Set position
            Microsoft.Xna.Framework.Vector3 trailPosition = Position - 2f * Model.CurrentSPGModel.Transform.Up;
            // The trail sits 2 units behind the boss, against the model's Up axis.
            _berserk_particle.SetPosition(trailPosition);
        }

        public void DesactivateBerserk()
        {
            // Pauses the trail rather than removing it, and KeepAlive keeps it available for the
            // next ActivateBerserk.
            _activate_berserk = false;
            _berserk_particle.Pause();
        }
        #endregion

        // Blades
        #region Blades

        public void ActivateBlades()
        {
            // Makes the spinning blades visible and starts the looping sound once, placed at the
            // boss.
            _blades.Visible = true;
            _activate_blades = true;
            if (_blades_sound == null)
            {
                SP_Game.AudioManager.EmitterPosition = new Microsoft.Xna.Framework.Vector3(X, 0f, Y);
                _blades_sound = SP_Game.AudioManager.Play3DLoopSound("Boss_07_RotatingBlade_Loop_01");
            }
        }

        public void RemoveBlades()
        {
            // Hides the blades and stops and clears the loop, so the next ActivateBlades starts a
            // fresh sound.
            _blades.Visible = false;
            _activate_blades = false;
            if (_blades_sound != null)
            {
                _blades_sound.Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.AsAuthored);
                _blades_sound = null;
            }
        }

        public void UpdateBlades()
        {
            // Keeps the blades on the boss, refreshes the loop's 3D position, and hurts the player
            // when the target is close.
            _blades.Position = Position;

            if (_blades_sound != null)
            {
                SP_Game.AudioManager.EmitterPosition = new Microsoft.Xna.Framework.Vector3(X, 0f, Y);
                // Applying 3D each frame keeps the loop's panning and volume following the moving
                // boss.
                _blades_sound.Apply3D(SP_Game.AudioManager.Listener, SP_Game.AudioManager.Emitter);
            }


            // If the player is on the blades, he's dead
            if (NorroLor.SPG_MathUtils.IsInCircle(this.AI.TargetPosition, Position, 5f))
            {
                // When AI.TargetPosition lies within radius 5 of the boss and the player is
                // active, the player takes a hit every frame it stays there; if GotHit returns
                // true, the screen's game over is triggered.
                if (_current_GM.PlayerInstance.IsActiv)
                {
                    bool killed = _current_GM.PlayerInstance.GotHit();
                    if (killed)
                        _current_GM.GameOver();
                }
            }
        }

        #endregion


        // Laser
        #region Laser

        public void ActivateLaser()
        {
            // Starts the aiming phase: shows the beam from a point 2 units up the model at height
            // 1.5 back to the boss, drops the shield, and shows the mark with collision off until
            // EndPrepareLaser.
            _laser.SetVisibility(true);
            // Position between eyes
            Microsoft.Xna.Framework.Vector3 newLaserStartPosition = this.Position + 2.0f * this._drawable_batch.CurrentSPGModel.Transform.Up;
            // Fixes the start height at 1.5, matching the height the beam was created at in
            // CustomInitialize.
            newLaserStartPosition.Z = 1.5f;
            _laser.UpdatePositionV3(newLaserStartPosition, this.Position);

            DesactivateShield();
            _laser.DisplayMark(0.15f);
            _activate_laser = true;
            // Collision stays off during aiming, so the player is only hurt after EndPrepareLaser.
            CanCheckLaserCollision = false;
        }

        public void SetLaserVisiblity(Boolean visible)
        {
            // Shows or hides the beam without touching the laser or collision flags.
            _laser.SetVisibility(visible);
        }

        public void SetLaserColors(float coeff)
        {
            // Set Laser color
            _laser.ChangeColors(coeff);
        }

        public void EndPrepareLaser()
        {
            // Ends the aiming phase: turns collision checks on and hides the mark with the beam
            // duration.
            CanCheckLaserCollision = true;
            _laser.ForceHideMark(LASER_DURATION);
        }

        public void UpdateLaser()
        {
            // While the laser is active, the beam is re-placed every frame along the model's
            // current Up, so it sweeps as the boss rotates.
            if (_activate_laser)
            {
                // Update Position
                Microsoft.Xna.Framework.Vector3 laserSegmentStartPosition = this.Position + 2.5f * Model.CurrentSPGModel.Transform.Up;
                // Up is not normalised here, so the 2.5 and 80 offsets are world units only if the
                // model transform's Up has unit length.
                Microsoft.Xna.Framework.Vector3 laserSegmentEndPosition = this.Position + MAX_LASER_SIZE * Model.CurrentSPGModel.Transform.Up;
                _laser.UpdatePositionV3(laserSegmentStartPosition, laserSegmentEndPosition);
            }
        }

        public void RemoveLaser()
        {
            // Turns the laser off, disables collision checks and hides the beam.
            _activate_laser = false;
            CanCheckLaserCollision = false;
            _laser.SetVisibility(false);
        }

        #endregion

        // Position Transition 
        #region Position Transition

        public void PrepareLerpRotation(Boolean reset)
        {
            // Starts a transition from the current angle to 0 when reset is true, or to PiOver4 /
            // 10 (about 0.0785 radians) otherwise, and rewinds the progress so LerpRotation runs
            // again.
            _lerp_rotation_start_X = _rotation_angle;
            _lerp_rotation_start_Y = _rotation_angle;
            _lerp_rotation_end_X = reset ? 0f : Microsoft.Xna.Framework.MathHelper.PiOver4 / 10f;
            _lerp_rotation_end_Y = reset ? 0f : Microsoft.Xna.Framework.MathHelper.PiOver4 / 10f;
            _lerp_rotation_amount = 0f;
        }

        public Boolean LerpRotation()
        {
            // Returns false while it advances the transition, and true once progress has passed 1;
            // it keeps returning true until PrepareLerpRotation rewinds it.
            if (_lerp_rotation_amount <= 1f)
            {
                // The last advancing step can push progress past 1, for example to 1.02, and Lerp
                // does not clamp, so the angle can overshoot the end value slightly.
                _lerp_rotation_amount += LERP_ROTATION_VELOCITY * FlatRedBall.TimeManager.SecondDifference;

                // Computing rotation angle
                _rotation_angle = Microsoft.Xna.Framework.MathHelper.Lerp(_lerp_rotation_start_X, _lerp_rotation_end_X, _lerp_rotation_amount);
                // PrepareLerpRotation gives both pairs the same values, so this line produces the
                // same angle as the X pair.
                _rotation_angle = Microsoft.Xna.Framework.MathHelper.Lerp(_lerp_rotation_start_Y, _lerp_rotation_end_Y, _lerp_rotation_amount);
                return false;
            }
            else
            {
                // Setting end position XD
                Model.RotationX = _rotation_angle * (float)System.Math.Cos((Microsoft.Xna.Framework.MathHelper.PiOver2) + RotationZ);
                Model.RotationY = _rotation_angle * (float)System.Math.Sin((Microsoft.Xna.Framework.MathHelper.PiOver2) + RotationZ);
                return true;
            }
        }



        #endregion

        // Turret
        #region Turret

        public void TurretShoot()
        {
            // Compute left and right vector
            Microsoft.Xna.Framework.Vector3 forwardVector = _turret.CurrentSPGModel.ModelTransforms[2].Backward;
            // Takes the axes of the turret model's third transform; Backward is used as the firing
            // direction.
            forwardVector.Normalize();
            Microsoft.Xna.Framework.Vector3 leftVector = _turret.CurrentSPGModel.ModelTransforms[2].Left;
            leftVector.Normalize();
            Microsoft.Xna.Framework.Vector3 rightVector = _turret.CurrentSPGModel.ModelTransforms[2].Right;
            rightVector.Normalize();

            // Compute bullet position
            Microsoft.Xna.Framework.Vector3 bulletPosition = _turret.Position + .2f * forwardVector;

            // Left bullet
            IxnoVik.Entities.Bullets.QuadrupleEnemyBullet leftBullet = IxnoVik.Factories.QuadrupleEnemyBulletFactory.CreateNew();
            // Fires two bullets from 0.2 units ahead of the turret, each turned off forward by a
            // fifth of a side vector, so they spread symmetrically at TURRET_SHOOT_SPEED.
            leftBullet.Shoot(bulletPosition, (forwardVector + (.2f * leftVector)) * TURRET_SHOOT_SPEED);

            // Right bullet
            IxnoVik.Entities.Bullets.QuadrupleEnemyBullet rightBullet = IxnoVik.Factories.QuadrupleEnemyBulletFactory.CreateNew();
            rightBullet.Shoot(bulletPosition, (forwardVector + (.2f * rightVector)) * TURRET_SHOOT_SPEED);


            SP_Game.AudioManager.EmitterPosition = new Microsoft.Xna.Framework.Vector3(_turret.X, 0f, _turret.Y);
            SP_Game.AudioManager.Play3DSound("Boss_07_Turret_Shoot_01");
        }

        #endregion




        // SHOOT
        #region Shoot

        public void ShootLaser(float speed)
        {
            // Fires five bullets in a fan at RotationZ offsets of -1, -0.5, 0, 0.5 and 1 radian,
            // each starting 3 units out along its own direction and moving along it at the given
            // speed, then plays one shot sound at the boss.
            IxnoVik.Entities.Bullets.QuadrupleEnemyBullet bullet = null;
            Microsoft.Xna.Framework.Vector3 newPosition = Microsoft.Xna.Framework.Vector3.Zero;
            float x = 0;
            float y = 0;


            // Spawn for creating a cross like shape
            x = (float)System.Math.Cos(RotationZ - 1);
            y = (float)System.Math.Sin(RotationZ - 1);
            newPosition = Position + 3f * new Microsoft.Xna.Framework.Vector3(x, y, 0);
            // Every fan bullet spawns at height 0.7 whatever the boss's own Z is.
            newPosition.Z = .7f;
            bullet = IxnoVik.Factories.QuadrupleEnemyBulletFactory.CreateNew();
            bullet.ShootNoSound(newPosition, new Microsoft.Xna.Framework.Vector3(x * speed, y * speed, 0f));

            x = (float)System.Math.Cos(RotationZ - .5);
            y = (float)System.Math.Sin(RotationZ - .5);
            newPosition = Position + 3f * new Microsoft.Xna.Framework.Vector3(x, y, 0);
            newPosition.Z = .7f;
            bullet = IxnoVik.Factories.QuadrupleEnemyBulletFactory.CreateNew();
            bullet.ShootNoSound(newPosition, new Microsoft.Xna.Framework.Vector3(x * speed, y * speed, 0f));

            x = (float)System.Math.Cos(RotationZ);
            y = (float)System.Math.Sin(RotationZ);
            newPosition = Position + 3f * new Microsoft.Xna.Framework.Vector3(x, y, 0);
            newPosition.Z = .7f;
            bullet = IxnoVik.Factories.QuadrupleEnemyBulletFactory.CreateNew();
            bullet.ShootNoSound(newPosition, new Microsoft.Xna.Framework.Vector3(x * speed, y * speed, 0f));

            x = (float)System.Math.Cos(RotationZ + .5);
            y = (float)System.Math.Sin(RotationZ + .5);
            newPosition = Position + 3f * new Microsoft.Xna.Framework.Vector3(x, y, 0);
            newPosition.Z = .7f;
            bullet = IxnoVik.Factories.QuadrupleEnemyBulletFactory.CreateNew();
            bullet.ShootNoSound(newPosition, new Microsoft.Xna.Framework.Vector3(x * speed, y * speed, 0f));

            x = (float)System.Math.Cos(RotationZ + 1);
            y = (float)System.Math.Sin(RotationZ + 1);
            newPosition = Position + 3f * new Microsoft.Xna.Framework.Vector3(x, y, 0);
            newPosition.Z = .7f;
            bullet = IxnoVik.Factories.QuadrupleEnemyBulletFactory.CreateNew();
            bullet.ShootNoSound(newPosition, new Microsoft.Xna.Framework.Vector3(x * speed, y * speed, 0f));



            // One sound covers the whole volley, because every bullet above goes through
            // ShootNoSound.
            SP_Game.AudioManager.EmitterPosition = new Microsoft.Xna.Framework.Vector3(X, 0f, Y);
            SP_Game.AudioManager.Play3DSound("Boss_Generic_Shot_01");
        }

        public void ShootTriple(float speed)
        {
            // Fires three bullets from 2.5 units ahead of the model, straight and a quarter side
            // vector to each side; the side bullets move about 1.03 times faster than the middle
            // one when the axes are perpendicular unit vectors.
            IxnoVik.Entities.Bullets.QuadrupleEnemyBullet bullet = null;

            Microsoft.Xna.Framework.Vector3 forward;
            Microsoft.Xna.Framework.Vector3 left;
            Microsoft.Xna.Framework.Vector3 right;
            Microsoft.Xna.Framework.Vector3 spawn;

            forward = this.Model.CurrentSPGModel.Transform.Up;
            forward.Normalize();

            left = this.Model.CurrentSPGModel.Transform.Left;
            left.Normalize();

            right = this.Model.CurrentSPGModel.Transform.Right;
            right.Normalize();

            // Spawn for creating a triple shoot
            spawn = new Microsoft.Xna.Framework.Vector3(this.Position.X, this.Position.Y, .7f) + 2.5f * forward;
            // Overrides the 0.7 height set just above, so the bullets start at 1.25.
            spawn.Z = 1.25f;

            bullet = IxnoVik.Factories.QuadrupleEnemyBulletFactory.CreateNew();
            bullet.ShootNoSound(spawn, (forward + (.25f * left)) * speed);

            bullet = IxnoVik.Factories.QuadrupleEnemyBulletFactory.CreateNew();
            bullet.ShootNoSound(spawn, forward * speed);

            bullet = IxnoVik.Factories.QuadrupleEnemyBulletFactory.CreateNew();
            bullet.ShootNoSound(spawn, (forward + (.25f * right)) * speed);



            SP_Game.AudioManager.EmitterPosition = new Microsoft.Xna.Framework.Vector3(X, 0f, Y);
            SP_Game.AudioManager.Play3DSound("Boss_Generic_Shot_01");
        }

        public void ShootFront(float speed)
        {
            // Fires one bullet along the model's normalised Up from 2.5 units ahead at height
            // 1.25, then plays the shot sound at the boss.
            Microsoft.Xna.Framework.Vector3 dir = this.Model.CurrentSPGModel.Transform.Up;
            dir.Normalize();

            Microsoft.Xna.Framework.Vector3 position = new Microsoft.Xna.Framework.Vector3(Position.X, Position.Y, .7f) + 2.5f * dir;
            position.Z = 1.25f;

            IxnoVik.Entities.Bullets.QuadrupleEnemyBullet bullet = IxnoVik.Factories.QuadrupleEnemyBulletFactory.CreateNew();
            bullet.ShootNoSound(position, dir * speed);


            SP_Game.AudioManager.EmitterPosition = new Microsoft.Xna.Framework.Vector3(X, 0f, Y);
            SP_Game.AudioManager.Play3DSound("Boss_Generic_Shot_01");
        }

        /// <summary>
        /// Spreads nb_bullet laser bullets evenly around the boss, starting at RotationZ, all from
        /// the boss's position and with the given duration; a count of 0 or less fires nothing.
        /// </summary>
        public void ShootAiming(int nb_bullet, Microsoft.Xna.Framework.Vector2 speed, float duration)
        {
            IxnoVik.Entities.Bullets.LaserBullet bullet = null;
            float x = 0;
            float y = 0;

            // For example, nb_bullet = 4 with RotationZ = 0 gives angles 0, PiOver2, Pi and
            // 3PiOver2; velocity scales cos by speed.X and sin by speed.Y, so unequal components
            // stretch the ring into an ellipse.
            for (int i = 0; i < nb_bullet; i++)
            {
                x = (float)System.Math.Cos((Microsoft.Xna.Framework.MathHelper.TwoPi * i / nb_bullet) + RotationZ);
                y = (float)System.Math.Sin((Microsoft.Xna.Framework.MathHelper.TwoPi * i / nb_bullet) + RotationZ);

                bullet = IxnoVik.Factories.LaserBulletFactory.CreateNew();
                // Only the first bullet of the ring uses Shoot; every other bullet uses
                // ShootNoSound.
                if (i == 0)
                {
                    bullet.Shoot(Position, new Microsoft.Xna.Framework.Vector3(x * speed.X, y * speed.Y, 0f), duration);
                }
                else
                {
                    bullet.ShootNoSound(Position, new Microsoft.Xna.Framework.Vector3(x * speed.X, y * speed.Y, 0f), duration);
                }
            }
        }

        /// <summary>
        /// Like ShootAiming but with quad bullets and no duration: nb_bullet directions evenly
        /// spaced from RotationZ, each bullet moving at cos times speed.X and sin times speed.Y.
        /// </summary>
        public void ShootInAllDirection(int nb_bullet, Microsoft.Xna.Framework.Vector2 speed)
        {
            IxnoVik.Entities.Bullets.QuadrupleEnemyBullet bullet = null;
            float x = 0;
            float y = 0;

            for (int i = 0; i < nb_bullet; i++)
            {
                x = (float)System.Math.Cos((Microsoft.Xna.Framework.MathHelper.TwoPi * i / nb_bullet) + RotationZ);
                y = (float)System.Math.Sin((Microsoft.Xna.Framework.MathHelper.TwoPi * i / nb_bullet) + RotationZ);

                bullet = IxnoVik.Factories.QuadrupleEnemyBulletFactory.CreateNew();

                // Each bullet starts one unit out from the boss along its own direction at height
                // 0.7; for example, with 8 bullets and RotationZ 0 the second starts at about
                // (+0.71, +0.71) from the boss.
                Microsoft.Xna.Framework.Vector3 start = Position;
                start.Z = 0.7f;
                start.X += x;
                start.Y += y;

                if (i == 0)
                {
                    bullet.Shoot(start, new Microsoft.Xna.Framework.Vector3(x * speed.X, y * speed.Y, 0f));
                }
                else
                {
                    bullet.ShootNoSound(start, new Microsoft.Xna.Framework.Vector3(x * speed.X, y * speed.Y, 0f));
                }
            }
        }

        /// <summary>
        /// Same ring pattern and start points as ShootInAllDirection, using EMP bullets instead.
        /// </summary>
        public void ShootEMPInAllDirection(int nb_bullet, Microsoft.Xna.Framework.Vector2 speed)
        {
            IxnoVik.Entities.Bullets.EMPEnemyBullet bullet = null;
            float x = 0;
            float y = 0;

            for (int i = 0; i < nb_bullet; i++)
            {
                x = (float)System.Math.Cos((Microsoft.Xna.Framework.MathHelper.TwoPi * i / nb_bullet) + RotationZ);
                y = (float)System.Math.Sin((Microsoft.Xna.Framework.MathHelper.TwoPi * i / nb_bullet) + RotationZ);

                bullet = IxnoVik.Factories.EMPEnemyBulletFactory.CreateNew();

                Microsoft.Xna.Framework.Vector3 start = Position;
                start.Z = 0.7f;
                start.X += x;
                start.Y += y;

                if (i == 0)
                {
                    bullet.Shoot(start, new Microsoft.Xna.Framework.Vector3(x * speed.X, y * speed.Y, 0f));
                }
                else
                {
                    bullet.ShootNoSound(start, new Microsoft.Xna.Framework.Vector3(x * speed.X, y * speed.Y, 0f));
                }
            }
        }
        #endregion

        // Hit
        #region Hit

        public sealed override Boolean HitByPlayerCollision(float fire_power)
        {
            // Collision damage lowers FloatLife without any score award; reaching 0 or below marks
            // the AI dead and returns true, otherwise it returns false.
            FloatLife -= fire_power;

            if (_drawable_batch != null)
            {
                _drawable_batch.CurrentSPGModel.Hit();
            }
            if (FloatLife <= 0f)
            {
                AI.IsDead = true;
                return true;
            }

            return false;
        }

        public override Boolean HitByPlayer(float fire_power)
        {
            // Adds the damage to the carry-over and makes one ScorePoints award per full
            // DEFAULT_DAMAGE; for example, carry 3 plus 12 gives 15, which makes three awards and
            // leaves 0.
            _xp_damage_done += fire_power;
            // Score for damaging the enemy
            while (_xp_damage_done >= (float)DEFAULT_DAMAGE)
            {
                // Subtracting instead of clearing keeps the remainder, so partial damage counts
                // toward the next award.
                _xp_damage_done -= (float)DEFAULT_DAMAGE;
                ((IxnoVik.Screens.GameplayScreen)IxnoVik.Screens.ScreenManager.CurrentScreen).ScoreManager.AddScore(ScorePoints, ScoreManager.ScoreType.Enemies);
            }

            FloatLife -= fire_power;

            if (_drawable_batch != null)
                _drawable_batch.CurrentSPGModel.Hit();
            if (FloatLife <= 0f)
            {
                AI.IsDead = true;
                return true;
            }

            return false;
        }

        public override Boolean Hit(float fire_power)
        {
            // Follows the same scoring and life rules as HitByPlayer: awards per 5 damage, lowers
            // FloatLife, flashes the model, and marks the AI dead at 0 or below.
            _xp_damage_done += fire_power;
            // Score for damaging the enemy
            while (_xp_damage_done >= (float)DEFAULT_DAMAGE)
            {
                _xp_damage_done -= (float)DEFAULT_DAMAGE;
                ((IxnoVik.Screens.GameplayScreen)IxnoVik.Screens.ScreenManager.CurrentScreen).ScoreManager.AddScore(ScorePoints, ScoreManager.ScoreType.Enemies);
            }

            FloatLife -= fire_power;

            if (_drawable_batch != null)
                _drawable_batch.CurrentSPGModel.Hit();

            if (FloatLife <= 0f)
            {
                AI.IsDead = true;
                return true;
            }

            return false;
        }


        /// <summary>
        /// Ignores poison entirely: FloatLife is untouched and it always returns false.
        /// </summary>
        public sealed override Boolean HitByPoison(float fire_power)
        {
            return false;
        }


        /// <summary>
        /// After the base handling, reports the kill through the screen reference _gm when it is
        /// set, passing the model's IsEmp flag when a drawable batch exists and false otherwise.
        /// </summary>
        public sealed override void KilledByPlayer()
        {
            base.KilledByPlayer();

            // Kill the enemy if on player scope to give him points
            if (_gm != null)
            {
                if (_drawable_batch != null)
                    _gm.ScoreManager.KillEnemy(ScorePoints, _drawable_batch.CurrentSPGModel.IsEmp, Position);
                else
                    _gm.ScoreManager.KillEnemy(ScorePoints, false, Position);
            }
        }


        // Explosions
        #region Explosion


        private void InitExplosion()
        {
            // Resets the sequence state and creates MAX_EXPLOSION particle systems at the origin;
            // they are only moved and played later by LaunchExplosion.
            _launch_explosion = false;
            _explosion_timer = 0f;
            _explosion_index = 0;
            _explosion_position = Microsoft.Xna.Framework.Vector3.Zero;

            // Create explosions list
            _boss_explosion_list = new System.Collections.Generic.List<IxnoVik.GraphicEngine.SPG_ParticleHandler>(MAX_EXPLOSION);

            // Creates one handler per explosion step, so a sequence never plays the same system
            // twice.
            for (int i = 0; i < MAX_EXPLOSION; i++)
                _boss_explosion_list.Add(IxnoVik.GraphicEngine.RenderManager.Instance.AddParticlesSystem("Explosion_Boss", Microsoft.Xna.Framework.Vector3.Zero));
        }

        /// <summary>
        /// Shakes the camera, which requires the current screen to be the boss screen, and starts
        /// the sequence at the boss's current position.
        /// </summary>
        public void PlayExplosion()
        {
            ((IxnoVik.Screens.QuanticBossScreen)IxnoVik.Screens.ScreenManager.CurrentScreen).CameraShake = 1.5f;
            _launch_explosion = true;
            // Starting the timer at the threshold makes the first explosion play on the very next
            // LaunchExplosion call instead of 0.2 seconds later.
            _explosion_timer = TIME_BETWEEN_EXPLOSION + .05f;
            _explosion_index = 0;
            _explosion_position = Position;
        }

        /// <summary>
        /// Plays one explosion per 0.2 seconds of elapsed time, for example at 0, 0.2, 0.4, 0.6 and
        /// 0.8 seconds, and on the next tick, around 1.0 seconds, ends the sequence and hides the
        /// model.
        /// </summary>
        public void LaunchExplosion()
        {
            _explosion_timer += FlatRedBall.TimeManager.SecondDifference;

            // Time is counted across frames, so on a slow frame the step happens late and the
            // interval is not carried over.
            if (_explosion_timer >= TIME_BETWEEN_EXPLOSION + .05f)
            {
                _explosion_timer = 0f;
                if (_explosion_index < MAX_EXPLOSION)
                {
                    if (_boss_explosion_list[_explosion_index] != null)
                    {
                        // Each explosion drifts from the last one by a random offset drawn between
                        // the two corner vectors, so the blasts wander around the boss's last
                        // position.
                        _explosion_position += NorroLor.SPG_MathUtils.Instance.RandomVec3(new Microsoft.Xna.Framework.Vector3(-.5f, -.5f, .5f), new Microsoft.Xna.Framework.Vector3(.5f, .5f, .5f));
                        SP_Game.AudioManager.EmitterPosition = new Microsoft.Xna.Framework.Vector3(_explosion_position.X, 0f, _explosion_position.Y);
                        SP_Game.AudioManager.Play3DSound("Explosion");

                        _boss_explosion_list[_explosion_index].Play(_explosion_position);
                    }
                }
                else
                {
                    // Once all handlers have played, stops the sequence and hides the boss model
                    // if one exists.
                    _launch_explosion = false;
                    if (_drawable_batch != null)
                        _drawable_batch.Visible = false;
                }
                // Advances on every tick that passes the threshold, including the stopping tick;
                // PlayExplosion resets it to 0 for the next sequence.
                _explosion_index++;
            }
        }


        #endregion

        #endregion

        #endregion

    }
}
