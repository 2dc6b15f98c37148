using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using Microsoft.Xna.Framework;
using NorroLor;
using IxnoVik.Entities.Loots;
using IxnoVik.Entities.Decor;
using IxnoVik.Entities.BonusActions;
using IxnoVik.GraphicEngine;
using IxnoVik.GlobalDataClasses;

namespace IxnoVik.Entities.Enemies
{
    /// <summary>
    /// Base of every enemy. It holds the tuning set by the derived PostInitialize (life, fire power,
    /// weight, score...), the loot carried by the enemy, its collision shapes and its model.
    ///
    /// Damage and death rules:
    /// - Hit, HitByPlayer, HitByPlayerCollision and HitByPoison take the damage off FloatLife and
    ///   flash the model. They return true on the hit that kills, and false for an enemy that is
    ///   not active (dead, exploded or carrying its loot).
    /// - A kill by Hit goes through Killed(true): explosion, no score, no loot.
    /// - A kill by the player goes through KilledByPlayer: explosion, then the loot is dropped with
    ///   the probability Loot.DropRate, and GlobalDatas.NbEnemiesDestroyed counts it. The derived
    ///   KilledByPlayer adds the score.
    /// - An enemy that dropped its loot stays in EnemyMode.Loot, invisible and inactive, as the
    ///   carrier of the loot until the loot is picked up or times out. Any other exploded enemy is
    ///   destroyed at the end of the frame (TimedActivity).
    /// </summary>
    public abstract class BaseEnemy : PositionedObject, IDestroyable
    {
        #region Enums

        /// <summary>
        /// Walking is the living enemy. Loot is the dead enemy that only carries its loot.
        /// </summary>
        public enum EnemyMode
        {
            Walking,
            Loot
        }

        #endregion

        #region Fields

        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        protected Layer LayerProvidedByContainer = null;

        protected ShapeCollection mCollision;
        protected GenericLoot mLoot;

        protected SPG_ModelDrawableBatch _drawable_batch;
        protected string model_name = "";
        /// <summary>
        /// Number of models drawn for this enemy, 1 for the model named by model_name. Derived
        /// enemies with extra models raise it.
        /// </summary>
        protected int _nb_models;

        protected SPG_ParticleHandler _explosion;
        protected bool _exploded;
        protected EnemyMode currentMode = EnemyMode.Walking;
        protected bool _slowed;

        /// <summary>
        /// The gameplay screen running this enemy, or null on any other screen (no score then).
        /// </summary>
        protected Screens.GameplayScreen _gm;

        /// <summary>
        /// Set by flame zones, cleared by slow bullets: tells which bonus action a poison kill
        /// counts for.
        /// </summary>
        public bool FT_Slowed;

        #endregion

        #region Properties

        public static string ContentManagerName { get; set; }

        public ShapeCollection Collision
        {
            get { return mCollision; }
            set { mCollision = value; }
        }

        public GenericLoot Loot
        {
            get { return mLoot; }
        }

        public SPG_ModelDrawableBatch Model
        {
            get { return _drawable_batch; }
            set { _drawable_batch = value; }
        }

        public int NbModels
        {
            get { return _nb_models; }
        }

        public int Life { get; set; }
        public float FloatLife { get; set; }
        /// <summary>
        /// FloatLife as set by PostInitialize, taken each time the enemy is added to the managers.
        /// </summary>
        public float MaxLife { get; set; }
        public float HitRecoveryTime { get; set; }
        public int FirePower { get; set; }
        public float Weight { get; set; }
        public float DodgeDistance { get; set; }
        public int ScorePoints { get; set; }
        public bool IsElite { get; set; }
        public bool IsKamikaze { get; set; }
        public bool IsGhost { get; set; }
        public bool IsMovable { get; set; }
        public int ArcadeWeight { get; set; }

        public virtual EnemyMode CurrentMode
        {
            get { return currentMode; }
            set { currentMode = value; }
        }

        /// <summary>
        /// A living enemy: walking and not exploded.
        /// </summary>
        public virtual bool IsActive
        {
            get { return currentMode == EnemyMode.Walking && !_exploded; }
        }

        public bool Exploded
        {
            get { return _exploded; }
        }

        public virtual bool IsEmp
        {
            get { return _drawable_batch != null && _drawable_batch.CurrentSPGModel.IsEmp; }
        }

        public virtual bool Slowed
        {
            get { return _slowed; }
        }

        #endregion

        #region Initialize

        protected BaseEnemy(string contentManagerName) :
            this(contentManagerName, true)
        {
        }

        protected BaseEnemy(string contentManagerName, bool addToManagers)
        {
            ContentManagerName = contentManagerName;
            // Virtual call: the derived InitializeEntity creates the collision and the loot, then
            // comes back here through base.InitializeEntity.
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
        /// Also runs for a pooled enemy taken again from its factory: the tuning of PostInitialize
        /// is applied again and the enemy comes back alive, walking, with its model.
        /// </summary>
        public virtual void AddToManagers(Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            SpriteManager.AddPositionedObject(this);

            PostInitialize();
            MaxLife = FloatLife;
            currentMode = EnemyMode.Walking;
            _exploded = false;
            _slowed = false;
            FT_Slowed = false;
            _gm = Screens.ScreenManager.CurrentScreen as Screens.GameplayScreen;

            LoadEnemyModel();

            AddToManagersBottomUp(layerToAddTo);
        }

        /// <summary>
        /// Transform is saved, zeroed and restored, so this leaves position and rotation as they
        /// were.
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
            // The model follows the entity.
            if (_drawable_batch != null)
            {
                _drawable_batch.Position = Position;
                _drawable_batch.RotationZ = RotationZ;
            }
        }

        /// <summary>
        /// A dead enemy that carries no loot leaves the screen here, in the engine's update after
        /// the screen's: no screen list is being walked and no derived Activity (run after
        /// base.Activity) meets the removed enemy.
        /// </summary>
        public override void TimedActivity(float secondDifference)
        {
            base.TimedActivity(secondDifference);
            if (_exploded && currentMode != EnemyMode.Loot)
            {
                Destroy();
            }
        }

        public virtual void Destroy()
        {
            SpriteManager.RemovePositionedObject(this);
            UnloadEnemyModel();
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
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("BaseEnemyStaticUnload", UnloadStaticContent);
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

        #endregion

        #region Model

        /// <summary>
        /// Loads the model named by model_name from the enemies content, at the entity's place.
        /// An empty name loads nothing.
        /// </summary>
        protected void LoadEnemyModel()
        {
            if (_drawable_batch == null && !string.IsNullOrEmpty(model_name))
            {
                _drawable_batch = RenderManager.Instance.AddModel("Enemies/" + model_name, RenderManager.MaterialType.EnnemyLambert,
                    Position, new Vector3(0f, 0f, RotationZ), new Vector3(1f), Screens.GameplayScreen.EnemiesContent);
            }
            if (_drawable_batch != null)
            {
                _drawable_batch.Visible = true;
                _nb_models = 1;
            }
            else
            {
                _nb_models = 0;
            }
        }

        /// <summary>
        /// Gives the model back to the render manager, e.g. for an enemy used only as a loot
        /// carrier.
        /// </summary>
        public void UnloadEnemyModel()
        {
            if (_drawable_batch != null)
            {
                RenderManager.Instance.RemoveModel(_drawable_batch);
                _drawable_batch = null;
            }
            _nb_models = 0;
        }

        #endregion

        #region Damage and death

        /// <summary>
        /// Damage from anything but the player. A kill awards no score and drops no loot.
        /// </summary>
        public virtual bool Hit(float life_lost)
        {
            if (!IsActive)
                return false;

            FloatLife -= life_lost;
            if (_drawable_batch != null)
                _drawable_batch.CurrentSPGModel.Hit();

            if (FloatLife <= 0f)
            {
                Killed(true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Damage from the player's weapons. A kill goes through KilledByPlayer.
        /// </summary>
        public virtual bool HitByPlayer(float life_lost)
        {
            if (!IsActive)
                return false;

            FloatLife -= life_lost;
            if (_drawable_batch != null)
                _drawable_batch.CurrentSPGModel.Hit();

            if (FloatLife <= 0f)
            {
                KilledByPlayer();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Damage from the player's ship running into the enemy. A kill goes through
        /// KilledByPlayer.
        /// </summary>
        public virtual bool HitByPlayerCollision(float life_lost)
        {
            if (!IsActive)
                return false;

            FloatLife -= life_lost;
            if (_drawable_batch != null)
                _drawable_batch.CurrentSPGModel.Hit();

            if (FloatLife <= 0f)
            {
                KilledByPlayer();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Damage over time from the player's zones. A kill counts for BA_BBQ when a flame zone
        /// slowed the enemy, otherwise for BA_Slow, by the loot's XP reward under the ponderation
        /// system or by one.
        /// </summary>
        public virtual bool HitByPoison(float fire_power)
        {
            if (!IsActive)
                return false;

            FloatLife -= fire_power;
            if (_drawable_batch != null)
                _drawable_batch.CurrentSPGModel.Hit();

            if (FloatLife <= 0f)
            {
                int count = GenericBonusAction.PONDERATION_SYSTEM && mLoot != null ? mLoot.XPReward : 1;
                if (FT_Slowed)
                    BA_BBQ.NbFlameKills += count;
                else
                    BA_Slow.NbEnemiesDeadByPoison += count;

                KilledByPlayer();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Death without the player's credit. The enemy leaves the screen at the end of the frame.
        /// </summary>
        public virtual void Killed(bool explode)
        {
            if (explode && !_exploded)
                Explode(true);
            _exploded = true;
        }

        /// <summary>
        /// Death by the player: explosion, then the loot drop, counted in the game's destroyed
        /// enemies. The derived enemies add the score.
        /// </summary>
        public virtual void KilledByPlayer()
        {
            if (!_exploded)
                Explode(true);
            DropLoot();
            GlobalDatas.Instance.NbEnemiesDestroyed++;
        }

        /// <summary>
        /// Same as a kill by the player, with a silent explosion and the score given here, for
        /// enemies caught in a chain of explosions.
        /// </summary>
        public void KilledByPlayerWithoutSound()
        {
            if (!IsActive)
                return;

            Explode(false);
            DropLoot();
            GlobalDatas.Instance.NbEnemiesDestroyed++;

            if (_gm != null)
                _gm.ScoreManager.KillEnemy(ScorePoints, IsEmp, Position);
        }

        /// <summary>
        /// The loot is dropped with the probability Loot.DropRate. The enemy then stops where it
        /// is and stays, in Loot mode, as the carrier of the loot.
        /// </summary>
        protected void DropLoot()
        {
            if (mLoot == null)
                return;

            if (FlatRedBallServices.Random.NextDouble() < mLoot.DropRate)
            {
                currentMode = EnemyMode.Loot;
                Velocity = Vector3.Zero;
                Acceleration = Vector3.Zero;
                RotationZVelocity = 0f;
                mLoot.Activate();
            }
        }

        /// <summary>
        /// Explosion sound (when asked), particles, model hidden. The enemy counts as dead from
        /// here on.
        /// </summary>
        public virtual void Explode(bool play_sound)
        {
            if (play_sound)
            {
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0f, Y);
                SP_Game.AudioManager.Play3DSound("Explosion");
            }
            _explosion = RenderManager.Instance.GetParticleInstance(RenderManager.ParticleType.Explosion);
            if (_explosion != null)
                _explosion.Play(Position + new Vector3(0f, 0f, 0.5f));
            if (_drawable_batch != null)
                _drawable_batch.Visible = false;
            _exploded = true;
        }

        /// <summary>
        /// Marks the end of a death sequence run elsewhere (bosses): the enemy leaves the screen at
        /// the end of the frame.
        /// </summary>
        public void SetExploded()
        {
            _exploded = true;
        }

        /// <summary>
        /// Contact with a destructible object. A kamikaze hits it with its fire power and explodes;
        /// any other enemy deals its fire power per second and is pushed back.
        /// </summary>
        public virtual void ManageCollision(DestructibleObject destructible)
        {
            if (!IsActive || mCollision == null)
                return;

            ShapeCollection other = destructible.ShieldActive ? destructible.Shield : destructible.Collision;
            if (!mCollision.CollideAgainst(other))
                return;

            if (IsKamikaze)
            {
                destructible.Hit(FirePower);
                Explode(true);
            }
            else
            {
                destructible.Hit(FirePower * TimeManager.SecondDifference);
                mCollision.CollideAgainstMove(other, 0, 1);
            }
        }

        #endregion

        #region EMP and slow

        public virtual void ActivateEMP()
        {
            EnableEmpOnModel(true);
        }

        public virtual void DesactivateEMP()
        {
            EnableEmpOnModel(false);
        }

        public virtual void EnableEmpOnModel(bool val)
        {
            if (_drawable_batch != null)
                _drawable_batch.CurrentSPGModel.EnableEmp(val);
        }

        public virtual void ActivateSlow()
        {
            _slowed = true;
            if (_drawable_batch != null)
                _drawable_batch.CurrentSPGModel.EnableSlow(true);
        }

        public virtual void DesactivateSlow()
        {
            _slowed = false;
            if (_drawable_batch != null)
                _drawable_batch.CurrentSPGModel.EnableSlow(false);
        }

        #endregion

        #region Actions

        /// <summary>
        /// Enemies that shoot override this; the others have no shot.
        /// </summary>
        public virtual void Shoot()
        {
        }

        public virtual int GetArcadeWeight()
        {
            return ArcadeWeight;
        }

        #endregion

        #region Enemy descriptions

        private const int ICON_SIZE = 64;
        private const int ICONS_PER_ROW = 8;

        /// <summary>
        /// Icon of an enemy type (the wave EnemyType names, plus "Unknown" and "Boss") in
        /// Enemies/Enemies_Sheet: square cells of ICON_SIZE pixels, ICONS_PER_ROW to a row, in the
        /// order below. An unknown name gets the "Unknown" icon.
        /// </summary>
        public static void GetEnemiesUV(string enemyName, ref Rectangle uv)
        {
            int index;
            switch (enemyName)
            {
                case "Chase": index = 0; break;
                case "Dodge": index = 1; break;
                case "Shoot": index = 2; break;
                case "Grapin": index = 3; break;
                case "Shield": index = 4; break;
                case "MissileLauncher": index = 5; break;
                case "EliteChase": index = 6; break;
                case "ArmoredChase": index = 7; break;
                case "Butterfly": index = 8; break;
                case "Snake": index = 9; break;
                case "ShootTriple": index = 10; break;
                case "Quadra": index = 11; break;
                case "Crawler": index = 12; break;
                case "EMP_Disloker": index = 13; break;
                case "Disloker": index = 14; break;
                case "Tanker": index = 15; break;
                case "Tanker_Shoot": index = 16; break;
                case "Pounder": index = 17; break;
                case "EMP_Shield": index = 18; break;
                case "Twin": index = 19; break;
                case "Triangle": index = 20; break;
                case "Kamikaze": index = 21; break;
                case "Turret": index = 22; break;
                case "Boss": index = 24; break;
                default: index = 23; break; // "Unknown"
            }
            uv.X = (index % ICONS_PER_ROW) * ICON_SIZE;
            uv.Y = (index / ICONS_PER_ROW) * ICON_SIZE;
            uv.Width = ICON_SIZE;
            uv.Height = ICON_SIZE;
        }

        /// <summary>
        /// Energy (XP) one enemy of the given wave type is worth: the XPReward its loot is given
        /// in the enemy's PostInitialize. Event, pickup and unknown types are worth 0.
        /// </summary>
        public static int GetEnergyValueFromName(string enemyName)
        {
            switch (enemyName)
            {
                case "Chase":
                case "Dodge":
                case "Kamikaze":
                    return 1;
                case "ArmoredChase":
                case "Butterfly":
                case "Crawler":
                case "Disloker":
                case "EMP_Disloker":
                case "EMP_Shield":
                case "Grapin":
                case "Quadra":
                case "Shield":
                case "Shoot":
                case "ShootTriple":
                case "Triangle":
                case "Turret":
                case "Twin":
                    return 2;
                case "EliteChase":
                case "MissileLauncher":
                case "Pounder":
                case "Snake":
                case "Tanker":
                case "Tanker_Shoot":
                case "Energy":
                    return 3;
                default:
                    return 0;
            }
        }

        #endregion
    }
}
