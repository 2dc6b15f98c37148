using System.Collections.Generic;
#if FRB_XNA || SILVERLIGHT
using Keys = Microsoft.Xna.Framework.Input.Keys;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Matrix = Microsoft.Xna.Framework.Matrix;
#endif
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using IxnoVik;
using IxnoVik.Entities.Enemies;
using IxnoVik.Entities.Decor;
using FlatRedBall.Utilities;
using FlatRedBall.Graphics;

using Microsoft.Xna.Framework.Audio;
using IxnoVik.GraphicEngine;
using IxnoVik.Entities.BonusActions;
using Microsoft.Xna.Framework.Graphics;
using IxnoVik.Factories;
using Microsoft.Xna.Framework;
using IxnoVik.Performance;
using IxnoVik.Screens;
using NorroLor;

namespace IxnoVik.Entities.ItemManagement.Droppables
{
    public class SlowArea : GenericZone, IDestroyable, IPoolable
    {
        private static ShapeCollection CollisionFile;
        private GameplayScreen _gm;

        static float EffectAreaXReset;
        static float EffectAreaYReset;
        static float EffectAreaZReset;
        static float EffectAreaXVelocityReset;
        static float EffectAreaYVelocityReset;
        static float EffectAreaZVelocityReset;
        static float EffectAreaRotationXReset;
        static float EffectAreaRotationYReset;
        static float EffectAreaRotationZReset;
        static float EffectAreaRotationXVelocityReset;
        static float EffectAreaRotationYVelocityReset;
        static float EffectAreaRotationZVelocityReset;

        static float CollisionXReset;
        static float CollisionYReset;
        static float CollisionZReset;
        static float CollisionXVelocityReset;
        static float CollisionYVelocityReset;
        static float CollisionZVelocityReset;
        static float CollisionRotationXReset;
        static float CollisionRotationYReset;
        static float CollisionRotationZReset;
        static float CollisionRotationXVelocityReset;
        static float CollisionRotationYVelocityReset;
        static float CollisionRotationZVelocityReset;

        protected SPG_ModelDrawableBatch _pylon;
        protected SPG_ModelDrawableBatch _zone;
        protected SPG_ParticleHandler _particles;

        public static new string ContentManagerName
        {
            get { return GenericZone.ContentManagerName; }
            set { GenericZone.ContentManagerName = value; }
        }

        private int _nb_enemies_slowed;
        private bool _ba_valid;

        public int Index { get; set; }
        public bool Used { get; set; }

        private Cue _sound_effect;
        public bool Ineffective;

        public SlowArea(string contentManagerName) :
            this(contentManagerName, true)
        {
        }

        public SlowArea(string contentManagerName, bool addToManagers) :
            base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }

        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            mEffectArea = CollisionFile.Circles.FindByName("Effect").Clone();
            mCollision = CollisionFile.Circles.FindByName("Circle2").Clone();
            EffectAreaXReset = this.EffectArea.X;
            EffectAreaYReset = this.EffectArea.Y;
            EffectAreaZReset = this.EffectArea.Z;
            EffectAreaXVelocityReset = this.EffectArea.XVelocity;
            EffectAreaYVelocityReset = this.EffectArea.YVelocity;
            EffectAreaZVelocityReset = this.EffectArea.ZVelocity;
            EffectAreaRotationXReset = this.EffectArea.RotationX;
            EffectAreaRotationYReset = this.EffectArea.RotationY;
            EffectAreaRotationZReset = this.EffectArea.RotationZ;
            EffectAreaRotationXVelocityReset = this.EffectArea.RotationXVelocity;
            EffectAreaRotationYVelocityReset = this.EffectArea.RotationYVelocity;
            EffectAreaRotationZVelocityReset = this.EffectArea.RotationZVelocity;
            CollisionXReset = Collision.X;
            CollisionYReset = Collision.Y;
            CollisionZReset = Collision.Z;
            CollisionXVelocityReset = Collision.XVelocity;
            CollisionYVelocityReset = Collision.YVelocity;
            CollisionZVelocityReset = Collision.ZVelocity;
            CollisionRotationXReset = Collision.RotationX;
            CollisionRotationYReset = Collision.RotationY;
            CollisionRotationZReset = Collision.RotationZ;
            CollisionRotationXVelocityReset = Collision.RotationXVelocity;
            CollisionRotationYVelocityReset = Collision.RotationYVelocity;
            CollisionRotationZVelocityReset = Collision.RotationZVelocity;
            base.InitializeEntity(addToManagers);
        }

        public override void AddToManagers(Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            base.AddToManagers(layerToAddTo);

            CustomInitialize();
        }

        public override void Activity()
        {
            // This is called before components
            // activity and before the custom activity.
            base.Activity();

            CustomActivity();
        }

        public override void Destroy()
        {
            base.Destroy();
            if (Used)
                SlowAreaFactory.MakeUnused(this, false);

            if (this.EffectArea != null)
            {
                ShapeManager.Remove(EffectArea);
            }

            if (this.Collision != null)
            {
                ShapeManager.Remove(Collision);
            }
            CustomDestroy();
        }

        public override void PostInitialize()
        {
            base.PostInitialize();

            X = 0;
            Y = 0;

            LifeTime = 10.0f; //Decay time
        }

        public override void AddToManagersBottomUp(Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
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
            ShapeManager.AddToLayer(mEffectArea, layerToAddTo);
            this.EffectArea.X = EffectAreaXReset;
            this.EffectArea.Y = EffectAreaYReset;
            this.EffectArea.Z = EffectAreaZReset;
            this.EffectArea.XVelocity = EffectAreaXVelocityReset;
            this.EffectArea.YVelocity = EffectAreaYVelocityReset;
            this.EffectArea.ZVelocity = EffectAreaZVelocityReset;
            this.EffectArea.RotationX = EffectAreaRotationXReset;
            this.EffectArea.RotationY = EffectAreaRotationYReset;
            this.EffectArea.RotationZ = EffectAreaRotationZReset;
            this.EffectArea.RotationXVelocity = EffectAreaRotationXVelocityReset;
            this.EffectArea.RotationYVelocity = EffectAreaRotationYVelocityReset;
            this.EffectArea.RotationZVelocity = EffectAreaRotationZVelocityReset;
            if (mEffectArea.Parent == null)
            {
                mEffectArea.AttachTo(this, true);
            }
            ShapeManager.AddToLayer(mCollision, layerToAddTo);
            this.Collision.X = CollisionXReset;
            this.Collision.Y = CollisionYReset;
            this.Collision.Z = CollisionZReset;
            this.Collision.XVelocity = CollisionXVelocityReset;
            this.Collision.YVelocity = CollisionYVelocityReset;
            this.Collision.ZVelocity = CollisionZVelocityReset;
            this.Collision.RotationX = CollisionRotationXReset;
            this.Collision.RotationY = CollisionRotationYReset;
            this.Collision.RotationZ = CollisionRotationZReset;
            this.Collision.RotationXVelocity = CollisionRotationXVelocityReset;
            this.Collision.RotationYVelocity = CollisionRotationYVelocityReset;
            this.Collision.RotationZVelocity = CollisionRotationZVelocityReset;
            if (mCollision.Parent == null)
            {
                mCollision.AttachTo(this, true);
            }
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

            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
        }

        public static void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            if (IsStaticContentLoaded == false)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("SlowAreaStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                {
                    bool fileExists = FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/itemmanagement/droppables/slowarea/collisionfile.shcx", ContentManagerName);
                    CollisionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/itemmanagement/droppables/slowarea/collisionfile.shcx", ContentManagerName);
                    if (!fileExists && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        lock (mLockObject)
                        {
                            if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                            {
                                FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("SlowAreaStaticUnload", UnloadStaticContent);
                                mHasRegisteredUnload = true;
                            }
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
                CollisionFile.RemoveFromManagers(ContentManagerName != "Global");
                CollisionFile = null;
            }
        }

        public static object GetStaticMember(string memberName)
        {
            switch(memberName)
            {
                case  "CollisionFile":
                    return CollisionFile;
            }
            return null;
        }
        private object GetMember(string memberName)
        {
            switch(memberName)
            {
            }
            return null;
        }
        private void CustomInitialize()
        {
            this.Collision.Visible = false;
            this.EffectArea.Visible = false;
            _pylon = RenderManager.Instance.AddModel("Models/Decors/Laser_Pylon", RenderManager.MaterialType.Lambert, new Vector3(0, 0, 0), new Vector3(0,0,0), new Vector3(1.0f));
            _particles = RenderManager.Instance.AddParticlesSystem("Slow_Zone", Vector3.Zero);
            _zone = RenderManager.Instance.AddModel("Models/Weapons/Slow_Zone", RenderManager.MaterialType.Default, new Vector3(0, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f));
            _zone.SetAlpha(1.0f, BlendState.Additive, RenderManager.ModelAlphaSortValue.Slow_Zone);
            _nb_enemies_slowed = 0;
            _ba_valid = false;
            Ineffective = false;
            if (_sound_effect == null)
            {
                SP_Game.AudioManager.EmitterPosition = new Vector3(this.X, 0.0f, this.Y);
                _sound_effect = SP_Game.AudioManager.Play3DSound("Weapon_Timeturret_OS_01");
            }
        }

        private void CustomActivity()
        {
            if(_gm == null)
            {
                _gm = (GameplayScreen)ScreenManager.CurrentScreen;
            }
            if(_pylon != null)
                _pylon.Position = this.Position;
            if (_particles != null)
            {
                _particles.SetPosition(this.Position);
                if (!_particles.ParticleBatchList[0].IsPlaying)
                {
                    _particles.Play();
                }
            }
            if (_sound_effect != null && _sound_effect.IsPlaying)
            {
                SP_Game.AudioManager.EmitterPosition = new Vector3(this.X, 0.0f, this.Y);
                _sound_effect.Apply3D(SP_Game.AudioManager.Listener, SP_Game.AudioManager.Emitter);
            }
            if(_zone != null)
            {
                _zone.Position = this.Position;
                _zone.Z += 0.6f; //Z-offset for alpha rendering fix
            }
            _nb_enemies_slowed = 0;
        }

        private void CustomDestroy()
        {
            _gm = null;
            if (_pylon != null)
            {
                RenderManager.Instance.RemoveModel(_pylon);
                _pylon = null;
            }
            if (_particles != null)
            {
                RenderManager.Instance.RemoveParticle(_particles);
                _particles = null;
            }
            if (_zone != null)
            {
                RenderManager.Instance.RemoveModel(_zone);
                _zone = null;
            }

            if (_sound_effect != null)
            {
                _sound_effect.Stop(AudioStopOptions.AsAuthored);
                _sound_effect = null;
            }

            SP_Game.AudioManager.EmitterPosition = new Vector3(this.X, 0.0f, this.Y);
            SP_Game.AudioManager.Play3DSound("Weapon_Turret_Off_01");
        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }

        public void ApplyZoneSpecialEffect(BaseEnemy enemyReference)
        {
            if (Ineffective)
                return;

            if (enemyReference != null && enemyReference.IsActive && !enemyReference.IsGhost)
            {
                if (enemyReference is IceBossEnemy)
                {
                    ((IceBossEnemy)enemyReference).SlowZonePower = 0.6f;
                }
                else
                    enemyReference.Velocity *= 0.6f;

                if (!_ba_valid)
                {
                    if (GenericBonusAction.PONDERATION_SYSTEM)
                    {
                        _nb_enemies_slowed += enemyReference.Loot.XPReward;
                    }
                    else _nb_enemies_slowed++;
                    if (_nb_enemies_slowed >= BA_Glue.MinEnemies)
                    {
                        BA_Glue.SlowedEnemies = true;
                        _ba_valid = true;
                    }
                }
            }
        }

        public override void ApplyZoneEffect(BaseEnemy enemyReference, Player playerReference, DestructibleObject destr_object)
        {
            if (Ineffective)
                return;

            if (enemyReference != null && enemyReference.IsActive && !enemyReference.IsGhost)
            {
                enemyReference.Velocity *= 0.25f;
                if (!_ba_valid)
                {
                    if (GenericBonusAction.PONDERATION_SYSTEM)
                    {
                        _nb_enemies_slowed += enemyReference.Loot.XPReward;
                    }
                    else _nb_enemies_slowed++;
                    if (_nb_enemies_slowed >= BA_Glue.MinEnemies)
                    {
                        BA_Glue.SlowedEnemies = true;
                        _ba_valid = true;
                    }
                }
            }
        }

        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;
    }
}
