/*
 * Spawns a configured group of enemies, or triggers a one-off room event, one unit at a time on a
 * timer. A caller sets the public fields (EnemyType, NbEnemiesSpawned, TimeBetweenSpawn, Spline)
 * and Location after construction, then calls Spawn once to arm the spawning flag. From then on
 * CustomActivity, run through Activity each frame, adds elapsed seconds to a timer and calls Spawn
 * again whenever the timer reaches TimeBetweenSpawn. Each Spawn that passes the game screen's gate
 * resets the timer and usually lowers NbEnemiesSpawned. Once the count is zero or below, the flag
 * clears and the location's particle effect stops. Static content loading is tracked by shared
 * static flags that the content manager's unload callback resets.
 */
using Microsoft.Xna.Framework;
using FlatRedBall;
using FlatRedBall.Graphics;
using IxnoVik.Entities.Decor;
using IxnoVik.GlobalDataClasses;
using FlatRedBall.Math.Geometry;
namespace IxnoVik.Entities.WaveManagement
{
	/// <summary>
	/// Configured through public fields rather than constructor arguments. PostInitialize
	/// overwrites those fields with defaults during construction, so values must be assigned after
	/// the constructor returns.
	/// </summary>
	public class Wave : PositionedObject, IDestroyable
	{
        #region Fields
        public float SpawnTime;
        public string SpawnLocation = "";
        /// <summary>
        /// Units still to produce, not units already produced. Each enemy spawn decrements it, the
        /// one-shot event types set it straight to 0, and CustomActivity stops spawning once it is
        /// 0 or less. With 0 before the first Spawn, that call creates nothing and the next frame
        /// ends the spawning.
        /// </summary>
        public int NbEnemiesSpawned;
        /// <summary>
        /// Selects the branch in Spawn's switch, matched exactly and case-sensitively. A name that
        /// matches no case creates nothing and leaves NbEnemiesSpawned unchanged, so the wave keeps
        /// calling Spawn every interval without ending.
        /// </summary>
        public string EnemyType = "";
        /// <summary>
        /// Seconds between spawns once spawning is active. Event_Night and Event_Shield also pass
        /// it to the game screen as an argument. With 0, the timer check passes on every frame, so
        /// one unit is produced per frame.
        /// </summary>
        public float TimeBetweenSpawn;
        /// <summary>
        /// Turret loads it into its AI as a spline name, and Event_AirStrike reads it as the
        /// airstrike type name. The other types ignore it.
        /// </summary>
        public string Spline = "Spline";
        public int WaveIndex;
        /// <summary>
        /// Holds the layer given to AddToManagers. It is null when the constructor registers the
        /// object itself.
        /// </summary>
        protected Layer LayerProvidedByContainer;

        /// <summary>
        /// Guards the unload-callback registration in LoadStaticContent and is shared by all Wave
        /// instances.
        /// </summary>
        private static object mLockObject = new object();
        /// <summary>
        /// Set once the unload callback is registered with a non-global content manager, so later
        /// loads don't register it again. UnloadStaticContent clears it.
        /// </summary>
        private static bool mHasRegisteredUnload = false;
        /// <summary>
        /// True once LoadStaticContent has run; while it is true, further calls only update
        /// ContentManagerName. It is set before the lock is taken, not inside it.
        /// </summary>
        private static bool IsStaticContentLoaded = false;

        /// <summary>
        /// True from the first Spawn that passes the screen's gate until the frame on which
        /// CustomActivity finds the count at zero or below. CustomActivity does nothing while it is
        /// false.
        /// </summary>
        private bool _spawning = false;
        /// <summary>
        /// Spawn point supplying three things: the position CustomActivity passes to Spawn, the
        /// rotation copied into each enemy's AI, and the particle effect started and stopped with
        /// spawning. The frame-driven position and particle calls allow null, but most enemy
        /// branches read its RotationZ.
        /// </summary>
        private SpawnLocation _location = null;
        /// <summary>
        /// Seconds since the last Spawn call that passed the screen's gate. It is reset to 0 there,
        /// so time beyond the interval is dropped rather than carried over.
        /// </summary>
        private float _timer = 0;
        /// <summary>
        /// Player and wander zone remembered from the latest Spawn, so the repeated calls from
        /// CustomActivity pass the same target and zone.
        /// </summary>
        private Player _player_ref;
        private Polygon _wander_zone;
        #endregion

        #region Properties
        /// <summary>
        /// Static, so every constructor or LoadStaticContent call overwrites the value for all
        /// waves.
        /// </summary>
        public static string ContentManagerName { get; set; }
        public SpawnLocation Location { get { return _location; } set { _location = value; } }
        public bool Spawning { get { return _spawning; } }
        #endregion

        /// <summary>
        /// Unlike the other constructors, runs no initialization: no content load, no field reset
        /// and no registration with SpriteManager.
        /// </summary>
        public Wave()
        {
        }

        /// <summary>
        /// Same as passing true, so the new wave is registered with the managers immediately.
        /// </summary>
        public Wave(string contentManagerName) : this(contentManagerName, true)
        {
        }

        /// <summary>
        /// The static content manager name is set first because InitializeEntity reads it.
        /// </summary>
        public Wave(string contentManagerName, bool addToManagers)
        {
            ContentManagerName = contentManagerName;
            InitializeEntity(addToManagers);
        }

        /// <summary>
        /// Loads static content, resets the configuration fields, then optionally registers.
        /// Registration comes last, so CustomInitialize runs on a fully reset object.
        /// </summary>
        protected virtual void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            PostInitialize();
            if (addToManagers)
            {
                // Passes no layer, so LayerProvidedByContainer stays null.
                AddToManagers(null);
            }
        }

        public virtual void AddToManagers(Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            // Adds the object to the engine's managed positioned objects; Destroy undoes this.
            SpriteManager.AddPositionedObject(this);
            AddToManagersBottomUp(layerToAddTo);
            CustomInitialize();
        }

        /// <summary>
        /// Must be called every frame for timed spawning to progress; nothing in this class calls
        /// it.
        /// </summary>
        public virtual void Activity()
        {
            CustomActivity();
        }

        /// <summary>
        /// Removes the object from SpriteManager and drops the wander zone reference. The spawning
        /// flag, timer, location and any enemies already created are left as they are.
        /// </summary>
        public virtual void Destroy()
        {
            SpriteManager.RemovePositionedObject(this);
            CustomDestroy();
        }

        /// <summary>
        /// Restores the default configuration. Spline defaults to the name "Spline" rather than to
        /// an empty string.
        /// </summary>
        public virtual void PostInitialize()
        {
            SpawnTime = 0f;
            SpawnLocation = "";
            NbEnemiesSpawned = 0;
            EnemyType = "";
            TimeBetweenSpawn = 0f;
            Spline = "Spline";
            WaveIndex = 0;
        }

        public virtual void AddToManagersBottomUp(Layer layerToAddTo)
        {
            // Each coordinate and rotation is saved, set to zero, then restored, so the object
            // leaves this method with the transform it entered with.
            float oldRotationX = RotationX;
            float oldRotationY = RotationY;
            float oldRotationZ = RotationZ;
            float oldX = X;
            float oldY = Y;
            float oldZ = Z;
            X = 0f;
            Y = 0f;
            Z = 0f;
            RotationX = 0f;
            RotationY = 0f;
            RotationZ = 0f;
            X = oldX;
            Y = oldY;
            Z = oldZ;
            RotationX = oldRotationX;
            RotationY = oldRotationY;
            RotationZ = oldRotationZ;
        }

        public virtual void ConvertToManuallyUpdated()
        {
            // Dependencies are updated before SpriteManager takes the object as manually updated,
            // so its last computed transform is current when automatic updates stop.
            ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
        }

        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            // The first call does the work. Later calls, until UnloadStaticContent runs, only
            // refresh ContentManagerName.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    // No callback is registered when loading through the global content manager.
                    // For any other manager it is registered at most once, until the unload resets
                    // the flag.
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        // When that content manager unloads, UnloadStaticContent resets the flags
                        // so the next load runs in full again.
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("WaveStaticUnload", new FlatRedBall.Content.UnloadMethod(UnloadStaticContent));
                        mHasRegisteredUnload = true;
                    }
                }
                CustomLoadStaticContent(contentManagerName);
            }
        }

        public static void UnloadStaticContent()
        {
            // Clearing both flags makes the next LoadStaticContent repeat the full load and
            // register the callback again.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }
        
        /// <summary>
        /// Initialisation
        /// </summary>
        private void CustomInitialize()
		{

        }

        /// <summary>
        /// Appflow's ticked code
        /// </summary>
        private void CustomActivity()
		{
            // Inactive waves skip both the timer and the end check, so time before the first Spawn
            // doesn't count.
            if (!_spawning)
                return;
            // For example, with TimeBetweenSpawn 2 and frames of 0.5 s, the fourth frame after a
            // Spawn brings the timer to 2.0 and fires the next one.
            _timer += TimeManager.SecondDifference;
            if (_timer >= TimeBetweenSpawn)
            {
                // Without a location the unit appears at the origin. The branches that read the
                // location's rotation still need it set.
                if(_location != null)
                Spawn(_location.Position, _player_ref, _wander_zone);
                else Spawn(Vector3.Zero, _player_ref, _wander_zone);
            }
            // Checked after the possible Spawn, so the frame that uses the last unit also ends
            // spawning. Example with count 3 and a 2 s interval: the first Spawn leaves 2, and
            // spawns near 2 s and 4 s leave 1 and then 0, so the 4 s frame clears the flag. If the
            // gate blocked Spawn, the timer isn't reset and Spawn is retried every frame until it
            // passes.
            if (NbEnemiesSpawned <= 0)
            {
                _spawning = false;
                if(_location != null)
                _location.StopParticleEffect();
            }

        }

        private void CustomDestroy()
		{
            // Only the zone is released; the player reference and the location stay held.
            _wander_zone = null;
		}

        private static void CustomLoadStaticContent(string contentManagerName)
        {

        }
        /// <summary>
        /// Produces one unit of EnemyType at the given position, or fires its event, and starts the
        /// wave if it isn't running. It is called once from outside to begin a wave, then by
        /// CustomActivity for each later unit.
        /// </summary>
        public void Spawn(Vector3 position, Player playerRef, Polygon wanderZone)
        {
            // The cast requires the current screen to be a GameplayScreen; on any other screen it
            // throws InvalidCastException.
            IxnoVik.Screens.GameplayScreen gameScreen = (IxnoVik.Screens.GameplayScreen)(IxnoVik.Screens.ScreenManager.CurrentScreen);
            // Blocks the spawn while the wave manager is paused. It also blocks while the room
            // countdown is running and nothing is left to destroy, unless the player's FredMode is
            // on. A blocked call changes no state, not even the timer.
            if (gameScreen.WaveManager.Pause || (gameScreen.RoomWaves.CountDown > 0 && gameScreen.RoomWaves.ObjectToDestroy.Count <= 0 && !gameScreen.PlayerInstance.FredMode))
                return;
            // Moving the wave itself to the spawn point also places the audio emitter set below.
            Position = position;
            _player_ref = playerRef;
            _wander_zone = wanderZone;
            // Restarts the interval from this call.
            _timer = 0;
            // Only the first call that passes the gate starts the particle effect; later calls
            // while spawning leave it running.
            if(!_spawning)
            {
                _spawning = true;
                if(_location != null)
                _location.PlayParticleEffect();
            }
            // The 2D game position maps onto the audio plane as X and Z, with height 0.
            SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
            // Every enemy branch acts only while the count is positive. It creates the enemy
            // through its factory and copies the position and the location's rotation. It sets the
            // player as target and the wander zone, places the enemy at depth 0.7 and runs its
            // Activity once immediately. It then decrements the count and plays one of three spawn
            // sounds.
            switch (EnemyType)
            {
                case "Chase":
                    if (NbEnemiesSpawned > 0)
                    {
                        Entities.Enemies.ChaseEnemy enn = Factories.ChaseEnemyFactory.CreateNew();
                        enn.Position = position;
                        enn.AI.Rotation = _location.RotationZ;
                        // In the NoobRoom game mode, chase enemies get no target; the other enemy
                        // branches always set one.
                        if(GlobalDatas.GetCurrentGameMode() != GameMode.NoobRoom)
                        enn.AI.Target = playerRef;
                        enn.AI.WanderZone = wanderZone;
                        enn.Z = 0.7f;
                        enn.Activity();
                        NbEnemiesSpawned--;
                        SP_Game.AudioManager.Play3DSound("EnemySpawn");
                    }
                    break;
                case "ArmoredChase":
                    if (NbEnemiesSpawned > 0)
                    {
                        Entities.Enemies.ArmoredChaseEnemy enn = Factories.ArmoredChaseEnemyFactory.CreateNew();
                        enn.Position = position;
                        enn.AI.Rotation = _location.RotationZ;
                        enn.AI.Target = playerRef;
                        enn.AI.WanderZone = wanderZone;
                        enn.Z = 0.7f;
                        enn.Activity();
                        NbEnemiesSpawned--;
                        SP_Game.AudioManager.Play3DSound("EnemySpawn_Mid");
                    }
                    break;
                case "EliteChase":
                    if (NbEnemiesSpawned > 0)
                    {
                        Entities.Enemies.EliteChaseEnemy enn = Factories.EliteChaseEnemyFactory.CreateNew();
                        enn.Position = position;
                        enn.AI.Rotation = _location.RotationZ;
                        enn.AI.Target = playerRef;
                        enn.AI.WanderZone = wanderZone;
                        enn.Z = 0.7f;
                        enn.Activity();
                        NbEnemiesSpawned--;
                        SP_Game.AudioManager.Play3DSound("EnemySpawn_Big");
                    }
                    break;
                case "Dodge":
                    if (NbEnemiesSpawned > 0)
                    {
                        Entities.Enemies.DodgeEnemy enn = Factories.DodgeEnemyFactory.CreateNew();
                        enn.Position = position;
                        enn.AI.Rotation = _location.RotationZ;
                        enn.AI.Target = playerRef;
                        enn.AI.WanderZone = wanderZone;
                        enn.Z = 0.7f;
                        enn.Activity();
                        NbEnemiesSpawned--;
                        SP_Game.AudioManager.Play3DSound("EnemySpawn");
                    }
                    break;
                case "Tanker":
                    if (NbEnemiesSpawned > 0)
                    {
                        Entities.Enemies.TankerEnemy enn = Factories.TankerEnemyFactory.CreateNew();
                        enn.Position = position;
                        enn.AI.Rotation = _location.RotationZ;
                        enn.AI.Target = playerRef;
                        enn.AI.WanderZone = wanderZone;
                        enn.Z = 0.7f;
                        enn.Activity();
                        NbEnemiesSpawned--;
                        SP_Game.AudioManager.Play3DSound("EnemySpawn_Big");
                    }
                    break;
                case "Tanker_Shoot":
                    if (NbEnemiesSpawned > 0)
                    {
                        Entities.Enemies.TankerShootEnemy enn = Factories.TankerShootEnemyFactory.CreateNew();
                        enn.Position = position;
                        enn.AI.Rotation = _location.RotationZ;
                        enn.AI.Target = playerRef;
                        enn.AI.WanderZone = wanderZone;
                        enn.Z = 0.7f;
                        enn.Activity();
                        NbEnemiesSpawned--;
                        SP_Game.AudioManager.Play3DSound("EnemySpawn_Big");
                    }
                    break;
                case "Kamikaze":
                    if (NbEnemiesSpawned > 0)
                    {
                        Entities.Enemies.KamikazeEnemy enn = Factories.KamikazeEnemyFactory.CreateNew();
                        enn.Position = position;
                        enn.AI.Rotation = _location.RotationZ;
                        enn.AI.Target = playerRef;
                        enn.AI.WanderZone = wanderZone;
                        enn.Z = 0.7f;
                        enn.Activity();
                        NbEnemiesSpawned--;
                        SP_Game.AudioManager.Play3DSound("EnemySpawn");
                    }
                    break;
                case "Shoot":
                    if (NbEnemiesSpawned > 0)
                    {
                        Entities.Enemies.ShooterEnemy enn = Factories.ShooterEnemyFactory.CreateNew();
                        enn.Position = position;
                        enn.AI.Rotation = _location.RotationZ;
                        enn.AI.Target = playerRef;
                        enn.AI.WanderZone = wanderZone;
                        enn.Z = 0.7f;
                        enn.Activity();
                        NbEnemiesSpawned--;
                        SP_Game.AudioManager.Play3DSound("EnemySpawn");
                    }
                    break;
                case "Sniper":
                    if (NbEnemiesSpawned > 0)
                    {
                        Entities.Enemies.SniperEnemy enn = Factories.SniperEnemyFactory.CreateNew();
                        enn.Position = position;
                        enn.AI.Rotation = _location.RotationZ;
                        enn.AI.Target = playerRef;
                        enn.AI.WanderZone = wanderZone;
                        enn.Z = 0.7f;
                        enn.Activity();
                        NbEnemiesSpawned--;
                        SP_Game.AudioManager.Play3DSound("EnemySpawn_Mid");
                    }
                    break;
                case "Repair":
                    if (NbEnemiesSpawned > 0)
                    {
                        Entities.Enemies.RepairEnemy enn = Factories.RepairEnemyFactory.CreateNew();
                        enn.Position = position;
                        enn.AI.Rotation = _location.RotationZ;
                        enn.AI.Target = playerRef;
                        enn.AI.WanderZone = wanderZone;
                        enn.Z = 0.7f;
                        enn.Activity();
                        NbEnemiesSpawned--;
                        SP_Game.AudioManager.Play3DSound("EnemySpawn_Mid");
                    }
                    break;
                case "ShootTriple":
                    if (NbEnemiesSpawned > 0)
                    {
                        Entities.Enemies.ShooterTripleEnemy enn = Factories.ShooterTripleEnemyFactory.CreateNew();
                        enn.Position = position;
                        enn.AI.Rotation = _location.RotationZ;
                        enn.AI.Target = playerRef;
                        enn.AI.WanderZone = wanderZone;
                        enn.Z = 0.7f;
                        enn.Activity();
                        NbEnemiesSpawned--;
                        SP_Game.AudioManager.Play3DSound("EnemySpawn_Mid");
                    }
                    break;
                case "Disloker":
                    if (NbEnemiesSpawned > 0)
                    {
                        Entities.Enemies.DislokEnemy enn = Factories.DislokEnemyFactory.CreateNew();
                        enn.Position = position;
                        enn.AI.Rotation = _location.RotationZ;
                        enn.AI.Target = playerRef;
                        enn.AI.WanderZone = wanderZone;
                        enn.Z = 0.7f;
                        enn.Activity();
                        NbEnemiesSpawned--;
                        SP_Game.AudioManager.Play3DSound("EnemySpawn_Mid");
                    }
                    break;
                case "EMP_Disloker":
                    if (NbEnemiesSpawned > 0)
                    {
                        Entities.Enemies.EMPDislokEnemy enn = Factories.EMPDislokEnemyFactory.CreateNew();
                        enn.Position = position;
                        enn.AI.Rotation = _location.RotationZ;
                        enn.AI.Target = playerRef;
                        enn.AI.WanderZone = wanderZone;
                        enn.Z = 0.7f;
                        enn.Activity();
                        NbEnemiesSpawned--;
                        SP_Game.AudioManager.Play3DSound("EnemySpawn_Mid");
                    }
                    break;
                case "Twin":
                    if (NbEnemiesSpawned > 0)
                    {
                        Entities.Enemies.TwinEnemy enn = Factories.TwinEnemyFactory.CreateNew();
                        enn.Position = position;
                        enn.AI.Rotation = _location.RotationZ;
                        enn.AI.Target = playerRef;
                        enn.AI.WanderZone = wanderZone;
                        enn.Z = 0.7f;
                        // Reactors are initialized before the first Activity call.
                        enn.InitReactors();
                        enn.Activity();
                        NbEnemiesSpawned--;
                        SP_Game.AudioManager.Play3DSound("EnemySpawn_Mid");
                    }
                    break;
                case "EMP_Shield":
                    if (NbEnemiesSpawned > 0)
                    {
                        Entities.Enemies.EMPShootEnemy enn = Factories.EMPShootEnemyFactory.CreateNew();
                        enn.Position = position;
                        enn.AI.Rotation = _location.RotationZ;
                        enn.AI.Target = playerRef;
                        enn.AI.WanderZone = wanderZone;
                        enn.Z = 0.7f;
                        enn.Activity();
                        NbEnemiesSpawned--;
                        SP_Game.AudioManager.Play3DSound("EnemySpawn_Mid");
                    }
                    break;
                case "GuidedMissile":
                    if (NbEnemiesSpawned > 0)
                    {
                        Entities.Enemies.GuidedMissileEnemy enn = Factories.GuidedMissileEnemyFactory.CreateNew();
                        enn.Position = position;
                        enn.AI.Rotation = _location.RotationZ;
                        enn.AI.Target = playerRef;
                        enn.AI.WanderZone = wanderZone;
                        enn.Z = 0.7f;
                        enn.Activity();
                        NbEnemiesSpawned--;
                        SP_Game.AudioManager.Play3DSound("EnemySpawn");
                    }
                    break;
                case "MissileLauncher":
                    if (NbEnemiesSpawned > 0)
                    {
                        Entities.Enemies.MissileLauncherEnemy enn = Factories.MissileLauncherEnemyFactory.CreateNew();
                        enn.Position = position;
                        enn.AI.Rotation = _location.RotationZ;
                        enn.AI.Target = playerRef;
                        enn.AI.WanderZone = wanderZone;
                        enn.Z = 0.7f;
                        enn.Activity();
                        NbEnemiesSpawned--;
                        SP_Game.AudioManager.Play3DSound("EnemySpawn_Big");
                    }
                    break;
                case "Grapin":
                    if (NbEnemiesSpawned > 0)
                    {
                        Entities.Enemies.GrapinEnemy enn = Factories.GrapinEnemyFactory.CreateNew();
                        enn.Position = position;
                        enn.AI.Rotation = _location.RotationZ;
                        enn.AI.Target = playerRef;
                        enn.AI.WanderZone = wanderZone;
                        enn.Z = 0.7f;
                        enn.Activity();
                        NbEnemiesSpawned--;
                        SP_Game.AudioManager.Play3DSound("EnemySpawn_Mid");
                    }
                    break;
                case "Turret":
                    if (NbEnemiesSpawned > 0)
                    {
                        Entities.Enemies.TurretEnemy enn = Factories.TurretEnemyFactory.CreateNew();
                        enn.Position = position;
                        enn.AI.Rotation = _location.RotationZ;
                        enn.AI.Target = playerRef;
                        // Turrets are the only enemies that receive the Spline field, which is
                        // loaded into their AI as a named spline.
                        enn.AI.LoadSpline(Spline);
                        enn.AI.WanderZone = wanderZone;
                        enn.Z = 0.7f;
                        enn.Activity();
                        NbEnemiesSpawned--;
                        SP_Game.AudioManager.Play3DSound("EnemySpawn_Mid");
                    }
                    break;
                case "Shield":
                    if (NbEnemiesSpawned > 0)
                    {
                        Entities.Enemies.ShieldedEnemy enn = Factories.ShieldedEnemyFactory.CreateNew();
                        enn.Position = position;
                        enn.AI.Rotation = _location.RotationZ;
                        enn.AI.Target = playerRef;
                        enn.AI.WanderZone = wanderZone;
                        enn.Z = 0.7f;
                        enn.Activity();
                        NbEnemiesSpawned--;
                        SP_Game.AudioManager.Play3DSound("EnemySpawn_Mid");
                    }
                    break;
                case "Butterfly":
                    if (NbEnemiesSpawned > 0)
                    {
                        Entities.Enemies.ButterflyEnemy enn = Factories.ButterflyEnemyFactory.CreateNew();
                        enn.Position = position;
                        enn.AI.Rotation = _location.RotationZ;
                        enn.AI.Target = playerRef;
                        enn.AI.WanderZone = wanderZone;
                        enn.Z = 0.7f;
                        enn.Activity();
                        NbEnemiesSpawned--;
                        SP_Game.AudioManager.Play3DSound("EnemySpawn_Mid");
                    }
                    break;
                case "Quadra":
                    if (NbEnemiesSpawned > 0)
                    {
                        Entities.Enemies.QuadraEnemy enn = Factories.QuadraEnemyFactory.CreateNew();
                        enn.Position = position;
                        enn.AI.Rotation = _location.RotationZ;
                        enn.AI.Target = playerRef;
                        enn.AI.WanderZone = wanderZone;
                        enn.Z = 0.7f;
                        enn.Activity();
                        NbEnemiesSpawned--;
                        SP_Game.AudioManager.Play3DSound("EnemySpawn_Mid");
                    }
                    break;
                case "Pounder":
                    if (NbEnemiesSpawned > 0)
                    {
                        Entities.Enemies.PounderEnemy enn = Factories.PounderEnemyFactory.CreateNew();
                        enn.Position = position;
                        enn.AI.Rotation = _location.RotationZ;
                        enn.AI.Target = playerRef;
                        enn.AI.WanderZone = wanderZone;
                        enn.Z = 0.7f;
                        enn.Activity();
                        NbEnemiesSpawned--;
                        SP_Game.AudioManager.Play3DSound("EnemySpawn_Big");
                    }
                    break;
                case "Crawler":
                    if (NbEnemiesSpawned > 0)
                    {
                        Entities.Enemies.CrawlerEnemy enn = Factories.CrawlerEnemyFactory.CreateNew();
                        enn.Position = position;
                        enn.AI.Rotation = _location.RotationZ;
                        enn.AI.Target = playerRef;
                        enn.AI.WanderZone = wanderZone;
                        enn.Z = 0.7f;
                        enn.Activity();
                        NbEnemiesSpawned--;
                        SP_Game.AudioManager.Play3DSound("EnemySpawn_Mid");
                    }
                    break;
                case "Snake":
                    if (NbEnemiesSpawned > 0)
                    {
                        Entities.Enemies.SnakeEnemy enn = Factories.SnakeEnemyFactory.CreateNew();
                        enn.Position = position;
                        enn.AI.Rotation = _location.RotationZ;
                        enn.AI.Target = playerRef;
                        enn.AI.WanderZone = wanderZone;
                        enn.Z = 0.7f;
                        // The body is placed at the spawn point and refreshed once with the
                        // current frame time before the first Activity call.
                        enn.SetBodyPos(position);
                        enn.RefreshBody(TimeManager.SecondDifference);
                        enn.Activity();
                        NbEnemiesSpawned--;
                        SP_Game.AudioManager.Play3DSound("EnemySpawn_Big");
                    }
                    break;
                case "Triangle":
                    if (NbEnemiesSpawned > 0)
                    {
                        Entities.Enemies.TriangleEnemy enn = Factories.TriangleEnemyFactory.CreateNew();
                        enn.Position = position;
                        enn.AI.Rotation = _location.RotationZ;
                        enn.AI.Target = playerRef;
                        enn.AI.WanderZone = wanderZone;
                        enn.Z = 0.7f;
                        enn.Activity();
                        NbEnemiesSpawned--;
                        SP_Game.AudioManager.Play3DSound("EnemySpawn_Big");
                    }
                    break;
                // The SI_ types skip all AI setup and use the boss room screen's spawn sound
                // instead of the 3D audio manager.
                case "SI_Bloc":
                    if (NbEnemiesSpawned > 0)
                    {
                        Entities.Enemies.SI_BlocEnemy enn = Factories.SI_BlocEnemyFactory.CreateNew();
                        enn.Position = position;
                        enn.Z = 0.7f;
                        enn.Activity();
                        NbEnemiesSpawned--;
                        Screens.FPPBossRoomScreen.PlaySpawnSound();
                    }
                    break;
                case "SI_Turret":
                    if (NbEnemiesSpawned > 0)
                    {
                        Entities.Enemies.SI_TurretEnemy enn = Factories.SI_TurretEnemyFactory.CreateNew();
                        enn.Position = position;
                        enn.Z = 0.7f;
                        enn.Activity();
                        NbEnemiesSpawned--;
                        Screens.FPPBossRoomScreen.PlaySpawnSound();
                    }
                    break;
                case "SI_Bomb":
                    if (NbEnemiesSpawned > 0)
                    {
                        Entities.Enemies.SI_BombEnemy enn = Factories.SI_BombEnemyFactory.CreateNew();
                        enn.Position = position;
                        enn.Z = 0.7f;
                        enn.Activity();
                        NbEnemiesSpawned--;
                        Screens.FPPBossRoomScreen.PlaySpawnSound();
                    }
                    break;
                case "SI_Freeze":
                    if (NbEnemiesSpawned > 0)
                    {
                        Entities.Enemies.SI_FreezeEnemy enn = Factories.SI_FreezeEnemyFactory.CreateNew();
                        enn.Position = position;
                        enn.Z = 0.7f;
                        enn.Activity();
                        NbEnemiesSpawned--;
                        Screens.FPPBossRoomScreen.PlaySpawnSound();
                    }
                    break;
                case "PowerUp":
                    // Nothing is created in this branch. Zeroing the count makes CustomActivity
                    // end the wave in the same frame.
                    if (NbEnemiesSpawned > 0)
                    {
                        NbEnemiesSpawned = 0;//On ne fait spawn qu'un seul power up par wave car il s'agit d'un event qui ne doit pas se produire plusieurs fois a l'initialisation de la salle du power up
                    }
                    break;
                case "Energy":
                    if (NbEnemiesSpawned > 0)
                    {
                        Entities.Enemies.EnergyEnemy enn = Factories.EnergyEnemyFactory.CreateNew();
                        enn.Position = position;
                        enn.AI.Rotation = _location.RotationZ;
                        enn.AI.Target = playerRef;
                        enn.AI.WanderZone = wanderZone;
                        enn.Z = 0.7f;
                        enn.Activity();
                        NbEnemiesSpawned--;
                        SP_Game.AudioManager.Play3DSound("EnemySpawn");
                    }
                    break;
                case "Event_Alert":
                    if (NbEnemiesSpawned > 0)
                    {
                        // One-shot: the alert launches once and the count drops straight to 0,
                        // whatever its value.
                        gameScreen.LaunchAlert();
                        NbEnemiesSpawned = 0;
                    }
                    break;
                case "Event_Night":
                    if (NbEnemiesSpawned > 0)
                    {
                        // If the screen refuses night mode, the timer is set half a second past
                        // the interval and the count is left unchanged. The very next frame then
                        // calls Spawn again, so the wave retries each frame until the launch
                        // succeeds.
                        if (!gameScreen.LaunchNightMode(TimeBetweenSpawn))
                        {
                            _timer = TimeBetweenSpawn + 0.5f;
                            break;
                        }
                        NbEnemiesSpawned = 0;
                    }
                    break;
                case "Event_Shield":
                    if (NbEnemiesSpawned > 0)
                    {
                        // Passes TimeBetweenSpawn to the screen, then ends the wave by zeroing the
                        // count.
                        gameScreen.ActivateGeneratorShields(TimeBetweenSpawn);
                        NbEnemiesSpawned = 0;
                    }
                    break;
                case "Event_AirStrike":
                    if (NbEnemiesSpawned > 0)
                    {
                        // The Spline field names the airstrike type here. A name with no case
                        // launches nothing but still uses up one count. Unlike the other events,
                        // the count drops by only one, so a count of 3 launches three strikes
                        // spaced TimeBetweenSpawn apart.
                        switch (Spline)
                        {
                            case "Stalactite":
                                gameScreen.LaunchAirstrike(IxnoVik.Entities.Events.AirStrike.AS_Type.Stalactite);
                                break;
                            case "Napalm":
                                gameScreen.LaunchAirstrike(IxnoVik.Entities.Events.AirStrike.AS_Type.Napalm);
                                break;
                            case "EMP":
                                gameScreen.LaunchAirstrike(IxnoVik.Entities.Events.AirStrike.AS_Type.EMP);
                                break;
                            case "Slow":
                                gameScreen.LaunchAirstrike(IxnoVik.Entities.Events.AirStrike.AS_Type.Slow);
                                break;
                            case "Trap":
                                gameScreen.LaunchAirstrike(IxnoVik.Entities.Events.AirStrike.AS_Type.Trap);
                                break;
                            case "Rock":
                                gameScreen.LaunchAirstrike(IxnoVik.Entities.Events.AirStrike.AS_Type.Rock);
                                break;
                            case "Meteor":
                                gameScreen.LaunchAirstrike(IxnoVik.Entities.Events.AirStrike.AS_Type.Meteor);
                                break;
                        }
                        NbEnemiesSpawned--;
                    }
                    break;
            }
        }


	}
}
