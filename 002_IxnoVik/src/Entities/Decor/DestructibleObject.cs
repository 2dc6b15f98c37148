/*
 * Models a poolable piece of destructible scenery with life points, a collision shape collection,
 * an optional shield and an optional looping path along a spline. The constructor loads static
 * content and runs PostInitialize. When asked, it also runs AddToManagers, which registers the
 * object with the SpriteManager and resets its hit and XP state. The caller then sets ModelName
 * and calls Load to create the render models, shapes and explosion particle. Each frame, Activity
 * moves the object along its spline and keeps the render models on its position, while Hit lowers
 * life, may spawn XP loot and calls Destroy at zero life. Destroy removes the object from the
 * SpriteManager, returns it to the factory pool when Used is set, and releases its shapes and
 * models.
 */
using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;
using Microsoft.Xna.Framework.Graphics;
using IxnoVik.GraphicEngine;
using IxnoVik.Factories;
using IxnoVik.Collisions;
using IxnoVik.Screens;
using IxnoVik.Entities.Enemies;
using NorroLor;
using FlatRedBall.Math.Splines;

namespace IxnoVik.Entities.Decor
{
    public class DestructibleObject : PositionedObject, FlatRedBall.Graphics.IDestroyable, IxnoVik.Performance.IPoolable
    {
        protected Layer LayerProvidedByContainer = null;
        private SPG_ModelDrawableBatch _drawable_batch;
        protected SPG_ParticleHandler _particle;

        public ShapeCollection Collision;
        public ShapeCollection Shield;
        private SPG_ModelDrawableBatch _shield_model;
        private float _shield_anim_timer;
        private bool _is_shield_active;
        private string _model_name;

        private float _life;
        private float _max_life;
        private bool _to_be_defended;
        private float _sound_timer;

        private Spline _spline;
        private float _spline_timer;

        /// <summary>
        /// When true, Hit turns accumulated damage into XP loot.
        /// </summary>
        public bool AllowPopXp;
        /// <summary>
        /// Cleared while a shield is active; Hit ignores every hit while it is false.
        /// </summary>
        public bool CanBeTouch;
        /// <summary>
        /// Damage accumulated toward the next XP pop; reset to 0 after each pop.
        /// </summary>
        private float _xp_damage_done;
        /// <summary>
        /// LootHorizontal and LootVertical are (min, max) ranges; PopXP picks a random point in
        /// each and multiplies it by 10, so the defaults give loot velocities between -10 and 10 on
        /// X and Y.
        /// </summary>
        public Vector2 LootHorizontal = new Vector2(-1, 1);
        public Vector2 LootVertical = new Vector2(-1, 1);
        /// <summary>
        /// Damage needed for each XP pop.
        /// </summary>
        const int DEFAULT_DAMAGE = 5;
        /// <summary>
        /// Seconds the shield model takes to grow to full size or shrink back.
        /// </summary>
        const float SHIELD_ANIM_TIME = 0.5f;
        /// <summary>
        /// Minimum seconds between two hit sounds.
        /// </summary>
        const float SOUND_MIN_PAUSE = 0.15f;
        const float SHIELD_SCALE = 2f;

        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        public static string ContentManagerName
        {
            get;
            set;
        }

        // Variable pour le pooling
        public int Index { get; set; }
        /// <summary>
        /// Pool flag; Destroy hands the object back to DestructibleObjectFactory only when it is
        /// set.
        /// </summary>
        public bool Used { get; set; }

        public DestructibleObject(string contentManagerName) : 
            this(contentManagerName, true)
        {
        }
        public DestructibleObject(string contentManagerName, bool addToManagers)
        {
            ContentManagerName = contentManagerName;

            InitializeEntity(addToManagers);
        }

        protected virtual void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            PostInitialize();

            // When addToManagers is false, the caller must call AddToManagers later so that
            // CustomInitialize resets the hit and XP state.
            if (addToManagers)
            {
                AddToManagers(null);
            }
        }

        public virtual void AddToManagers(Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            // Registers the object with the SpriteManager; Destroy removes it again.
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
            FlatRedBall.SpriteManager.RemovePositionedObject(this);

            if (Used)
                DestructibleObjectFactory.MakeUnused(this, false);

            CustomDestroy();
        }

        public virtual void PostInitialize()
        {
        }

        /// <summary>
        /// Position and rotation are saved, set to zero and restored, so they hold the same values
        /// when the method returns.
        /// </summary>
        public virtual void AddToManagersBottomUp(Layer layerToAddTo)
        {

            float oldXForCollision = this.RotationX;
            float oldYForCollision = this.RotationY;
            float oldZForCollision = this.RotationZ;
            float oldX = this.X;
            float oldY = this.Y;
            float oldZ = this.Z;

            this.X = 0;
            this.Y = 0;
            this.Z = 0;
            this.RotationX = 0;
            this.RotationY = 0;
            this.RotationZ = 0;

            this.X = oldX;
            this.Y = oldY;
            this.Z = oldZ;
            this.RotationX = oldXForCollision;
            this.RotationY = oldYForCollision;
            this.RotationZ = oldZForCollision;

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
                    // Registration happens once per loaded state and never for the global content
                    // manager.
                    if (!mHasRegisteredUnload && ContentManagerName !=
                        FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod
                            ("DestructibleObjectStaticUnload", UnloadStaticContent);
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


        private object GetMember(string memberName)
        {
            return null;
        }


        #region Properties
        public float Life
        {
            get { return _life; }
            set { _life = value; }
        }

        public float MaxLife
        {
            get { return _max_life; }
            set { _max_life = value; }
        }

        public string ModelName
        {
            get { return _model_name; }
            set { _model_name = value; }
        }

        public bool ShieldActive
        {
            // Reports false whenever no shield shapes were loaded, and the setter ignores writes
            // in that case.
            get { return Shield != null && _is_shield_active; }
            set { if (Shield != null)_is_shield_active = value; }
        }

        public bool ToBeDefended
        {
            get { return _to_be_defended; }
            set { _to_be_defended = value; }
        }

        public SPG_ModelDrawableBatch DrawableBatch
        {
            get { return _drawable_batch; }
            set { _drawable_batch = value; }
        }
        #endregion

        private void CustomInitialize()
        {
            _to_be_defended = false;
            AllowPopXp = false;
            CanBeTouch = true;
            _xp_damage_done = 0;
            _sound_timer = SOUND_MIN_PAUSE;
        }

        /// <summary>
        /// Requires ModelName to be set first; the render model path omits the "Content/" prefix
        /// and the extension that the shape file path includes.
        /// </summary>
        public void Load(string spline_name)
        {
            // On ajoute le modèle à la render manageur
            _drawable_batch = RenderManager.Instance.AddModel("Models/DestructibleObjects/" + _model_name,
                                                              RenderManager.MaterialType.EnnemyLambert,
                                                              Position, Vector3.Zero, Vector3.One);

            //On load la Sheape collection
            ShapeCollection sc = FlatRedBallServices.Load<ShapeCollection>("Content/Models/DestructibleObjects/" + _model_name + ".shcx", ContentManagerName);
            // Works on a clone of the loaded collection, shifted by the current position, attached
            // to this object and hidden.
            Collision = sc.Clone();
            Collision.Shift(Position);
            Collision.AttachTo(this, false);
            Collision.Visible = false;

            //Defense
            try
            {
                // Any exception from loading the "_Shield.shcx" file or creating the shield model
                // falls to the catch, which leaves the object without a shield.
                ShapeCollection bd = FlatRedBallServices.Load<ShapeCollection>("Content/Models/DestructibleObjects/" + _model_name + "_Shield.shcx", ContentManagerName);
                Shield = bd.Clone();
                Shield.AttachTo(this, false);
                Shield.Visible = false;

                //Add shield model
                _shield_model = RenderManager.Instance.AddModel("Models/DestructibleObjects/Shield_Generator",
                                                                  RenderManager.MaterialType.Lambert,
                                                                  new Vector3(0, 0, 0), new Vector3(0, 0, 0),
                                                                  new Vector3(SHIELD_SCALE));
                // The shield model starts at a near-invisible scale until ActiveShield starts the
                // grow animation.
                _shield_model.Scale = new Vector3(0.05f);
            }
            catch
            {
                Shield = null;
            }
            // The shield always starts inactive, even when its shapes loaded.
            _is_shield_active = false;

            //Ajout de la particule
            _particle = RenderManager.Instance.AddParticlesSystem("Explosion_mine", new Vector3(0, 0, 2));

            //Ajout de la spline
            if (spline_name != null)
            {
                // Requires the current screen to be a GameplayScreen, since the cast throws
                // otherwise; if no spline has that name, the object does not move.
                GameplayScreen current_level = (GameplayScreen)IxnoVik.Screens.ScreenManager.CurrentScreen;
                _spline = current_level.SplineList.FindByName(spline_name);
                if (_spline != null)
                {
                    // Velocities and accelerations are computed once here, before
                    // GetPositionAtTime samples the spline each frame.
                    _spline.CalculateVelocities();
                    _spline.CalculateAccelerations();

                    _spline_timer = 0.0f;
                }
            }
        }

        private void CustomActivity()
        {
            if (_spline != null)
            {
                _spline_timer += FlatRedBall.TimeManager.SecondDifference;

                // The path loops: once the timer passes the spline duration it restarts at 0, so
                // the object jumps back to the start of the spline.
                if (_spline_timer > _spline.Duration)
                {
                    _spline_timer = 0.0f; // Reset
                }

                Vector3 pos_spline = _spline.GetPositionAtTime((double)_spline_timer);
                // Only X and Y follow the spline; Z keeps its value.
                X = pos_spline.X;
                Y = pos_spline.Y;
            }

            if (_drawable_batch != null)
            {
                // The render models get this object's position and Z rotation copied in here each
                // frame.
                _drawable_batch.Position = Position;
                _drawable_batch.RotationZ = RotationZ;
            }
            if (_shield_model != null)
            {
                _shield_model.Position = Position;
                _shield_model.RotationZ = RotationZ;

                if (_shield_anim_timer > 0)
                {
                    _shield_anim_timer -= FlatRedBall.TimeManager.SecondDifference;
                    if (ShieldActive)
                    {
                        // Grows linearly from 0 to SHIELD_SCALE over SHIELD_ANIM_TIME; with 0.25 s
                        // left, the scale is 2 × (0.5 − 0.25) / 0.5 = 1.
                        _shield_model.Scale = new Vector3((SHIELD_SCALE * (SHIELD_ANIM_TIME - _shield_anim_timer))/ SHIELD_ANIM_TIME);
                    }
                    else
                    {
                        // Shrinks linearly from SHIELD_SCALE to 0; with 0.1 s left, the scale is 2
                        // × (1 − 0.4 / 0.5) = 0.4.
                        _shield_model.Scale = new Vector3((SHIELD_SCALE * (1 - (SHIELD_ANIM_TIME - _shield_anim_timer)/SHIELD_ANIM_TIME)));
                    }
                }
            }

            if (_sound_timer > 0)
            {
                _sound_timer -= FlatRedBall.TimeManager.SecondDifference; // Permet de ne pas jouer un son d'explosion trop de fois
            }
        }

        private void CustomDestroy()
        {
            // Shapes and models are removed and then nulled, so a later destroy skips them.
            if (Collision != null)
            {
                Collision.RemoveFromManagers(true);
                Collision = null;
            }

            if (Shield != null)
            {
                Shield.RemoveFromManagers(true);
                Shield = null;
            }


            if (_drawable_batch != null)
            {
                RenderManager.Instance.RemoveModel(_drawable_batch);
                _drawable_batch = null;
            }
            if (_shield_model != null)
            {
                RenderManager.Instance.RemoveModel(_shield_model);
                _shield_model = null;
            }
        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {
            

        }

        public void Hit(float life_lost)
        {
            // Untouchable objects, such as shielded ones, take no damage, play no sound and pop no
            // XP.
            if (!CanBeTouch)
                return;

            //Son
            if (_sound_timer <= 0.0f)
            {
                // The emitter uses (X, 0, Y), mapping the play plane's Y onto the audio Z axis;
                // after one sound plays, the timer blocks another for SOUND_MIN_PAUSE seconds.
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                SP_Game.AudioManager.Play3DSound("Ennemy_Hit");
                _sound_timer = SOUND_MIN_PAUSE;
            }


            _life -= life_lost;


            //XP
            if (AllowPopXp)
            {
                _xp_damage_done += life_lost;
                // XP pops only when at least DEFAULT_DAMAGE has accumulated and the total does not
                // exceed the life left after this hit. For example, life 20 hit for 3 and then 4
                // leaves 13 life and 7 accumulated, so one XP pops and the reset drops the
                // leftover 2.
                if (_xp_damage_done >= DEFAULT_DAMAGE && _xp_damage_done <= _life)
                {
                    int nb_xp = (int)(_xp_damage_done / DEFAULT_DAMAGE);
                    for (int i = 0; i < nb_xp; i++)
                    {
                        PopXP();
                    }
                    _xp_damage_done = 0;
                }
            }

            if (_drawable_batch != null)
            {
                // Triggers the current model's hit response.
                _drawable_batch.CurrentSPGModel.Hit();
            }

            //Voix de Fred
            if (_model_name.Equals("Fred"))
            {
                // This extra hit sound plays only for that one model name.
                SP_Game.AudioManager.EmitterPosition = new Vector3(X,0,Y);
                SP_Game.AudioManager.Play3DSound("FredHit");
            }


            if (_life <= 0)
            {
                //Particules
                if (_particle != null)
                {
                    SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                    // The explosion plays slightly above the object, 0.5 higher on Z, before
                    // Destroy removes its models.
                    _particle.Play(Position + new Vector3(0, 0, 0.5f));
                    SP_Game.AudioManager.Play3DSound("Explosion");
                }
                Destroy();
            }
        }

        public void PopXP()
        {

            // Each XP unit is a ChaseEnemy from the factory switched to Loot mode, with its enemy
            // model hidden and unloaded so only the loot shows.
            ChaseEnemy enn = Factories.ChaseEnemyFactory.CreateNew();
            enn.Model.Visible = false;
            enn.UnloadEnemyModel();
            enn.CurrentMode = Entities.Enemies.BaseEnemy.EnemyMode.Loot;
            enn.Position = this.Position;
            enn.RotationZ = 0;
            enn.Z = 0.8f;
            // One Activity call applies the loot mode and position before the loot is activated
            // and placed at this object's X and Y.
            enn.Activity();

            enn.Loot.Activate();
            enn.Loot.X = X;
            enn.Loot.Y = Y;
            enn.Loot.Z = 0.8f;
            // The loot is launched upward with ZVelocity 10 against a ZAcceleration of -30, plus
            // random X and Y velocities; e.g. LootHorizontal (0, 1) with a random 0.5 gives
            // XVelocity 5.
            enn.ZAcceleration = -30;
            enn.XVelocity = 10 * MathHelper.Lerp(LootHorizontal.X,LootHorizontal.Y,(float)FlatRedBallServices.Random.NextDouble()); 
            enn.YVelocity= 10 * MathHelper.Lerp(LootVertical.X, LootVertical.Y, (float)FlatRedBallServices.Random.NextDouble()); 
            enn.ZVelocity = 10;

            enn.Loot.Activity();
            
        }

        public void ActiveShield(bool active)
        {
            ShieldActive = active;
            // CanBeTouch follows the argument even without a shield, so activating makes the
            // object untouchable while ShieldActive stays false.
            CanBeTouch = !active;
            // Restarting the timer makes Activity play the grow or shrink animation, depending on
            // ShieldActive.
            _shield_anim_timer = SHIELD_ANIM_TIME;
        }
    }
}
