/*
 * Runs one pooled air strike: it picks a free spot from a static list of strike positions shared
 * by every instance, shows a spinning, shrinking floor marker there for one second, then drops an
 * object of the chosen kind from high above and resolves the landing. Initialize must come first;
 * it claims a position and sets IsUsed, and Update then drives the countdown, the launch and the
 * landing check each frame. On landing, OnImpact damages nearby enemies, and for the rock-like
 * kinds OnObjectImpact may also hit the player. Reset then hides the marker so the instance can be
 * reused. The marker model and particle system are created once per instance in the constructor
 * and freed only by Destroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using FlatRedBall;

using IxnoVik.Entities.Enemies;
using IxnoVik.Factories;
using IxnoVik.GraphicEngine;
using IxnoVik.Screens;
using NorroLor;
using IxnoVik.Entities.Decor;

using FlatRedBall.Math;
using FlatRedBall.Math.Splines;

namespace IxnoVik.Entities.Events
{
    public class AirStrike
    {
        #region AirStrikePositions

        /// <summary>
        /// Per-spot state shared by all strikes: a Timer above zero marks the spot as recently
        /// claimed, and ObjectLock marks that an object-dropping strike has taken it.
        /// </summary>
        public class AS_Position_State
        {
            public Vector3 Position;
            public float Timer;
            public bool ObjectLock;

            public AS_Position_State(Vector3 pos)
            {
                Timer = 0;
                Position = pos;
                ObjectLock = false;
            }
        }

        /// <summary>
        /// ChooseTarget indexes straight into this list, so it must hold at least one position
        /// before any Initialize call; 20 is only the starting capacity.
        /// </summary>
        public static List<AS_Position_State> AirStrikePositions = new List<AS_Position_State>(20);

        #endregion

        /// <summary>
        /// The drop starts at Z 30 and falls at 60 units per second, so reaching a final Z of 0
        /// takes 0.5 s; the marker phase before it lasts TARGET_TIMER seconds.
        /// </summary>
        static float INITIAL_Z = 30;
        static float INITIAL_FALL_SPEED = -60;
        static float TARGET_TIMER = 1f;

        #region Attributes

        public enum AS_Type
        {
            Stalactite,
            Trap,
            Napalm,
            Slow,
            EMP,
            Rock,
            Meteor,
            /// <summary>
            /// Nb is a count entry, not a strike kind; LaunchObject and OnImpact have no case for
            /// it.
            /// </summary>
            Nb
        }

        /// <summary>
        /// Pool flag: false means the instance is free; only a successful Initialize sets it, and
        /// Reset or Destroy clear it.
        /// </summary>
        public bool IsUsed;
        
        AS_Type _type;

        SPG_ModelDrawableBatch _floor_target;
        PositionedObject _falling_object;

        /// <summary>
        /// _timer counts down the marker phase; _final_z is the height at which the fall counts as
        /// landed, set per kind in LaunchObject.
        /// </summary>
        float _timer;
        float _final_z;

        GameplayScreen _gm;
        SPG_ParticleHandler _particle_effect;
        /// <summary>
        /// Impact radius used for both the enemy and the player checks; _position_id indexes
        /// AirStrikePositions for the claimed spot.
        /// </summary>
        float _dist_to_hit;
        int _position_id;

        #endregion

        #region Constructor
        
        public AirStrike(GameplayScreen gm)
        {
            IsUsed = false;
            _falling_object = null;
            _floor_target = null;

            // The marker is created once, hidden, and reused for every strike; its constant spin
            // comes from RotationZVelocity.
            _floor_target = RenderManager.Instance.AddModel("Enemies/FredWeapons/NukePlane",
                RenderManager.MaterialType.Default, Vector3.Zero, new Vector3(0, 0, 0), new Vector3(0.2f), GameplayScreen.EnemiesContent);
            _floor_target.SetAlpha(0.5f, BlendState.Additive, RenderManager.ModelAlphaSortValue.AutoTurret_Zone);
            _floor_target.Visible = false;
            _floor_target.RotationZVelocity = 1f;

            _gm = gm;

            _particle_effect = RenderManager.Instance.AddParticlesSystem("Fall", Vector3.Zero);
            // KeepAlive lets the same particle system be replayed at each landing instead of being
            // recreated.
            _particle_effect.KeepAlive = true;
        }
        
        #endregion

        public void Initialize(AS_Type type)
        {
            _type = type;
            // If no free spot is found, IsUsed stays false and the call has no visible effect, so
            // callers can read IsUsed to see whether the strike started.
            if (!ChooseTarget())
                return;
            IsUsed = true;

            // Raised 0.1 above the spot so the marker sits just over the floor.
            _floor_target.Position = AirStrikePositions[_position_id].Position + new Vector3(0, 0, 0.1f);
            _floor_target.Visible = true;
            _timer = TARGET_TIMER;

            // Audio space maps the game plane's X and Y onto X and Z with height 0; every sound in
            // this class uses the same mapping.
            SP_Game.AudioManager.EmitterPosition = new Vector3(_floor_target.X, 0, _floor_target.Y);
            SP_Game.AudioManager.Play3DSound("Airstrike_LockOn_01");
        }

        public void Update(float delta_time)
        {
            if (!IsUsed)
                return;
            // Phase one: while _timer is positive the marker shrinks. Once it drops below zero,
            // the object is spawned and given its fall speed, and _timer is pinned at 0 so this
            // branch does not run again.
            if (_timer > 0)
            {
                _timer -= delta_time;
                if (_timer < 0)
                {
                    LaunchObject();
                    _falling_object.ZVelocity = INITIAL_FALL_SPEED;
                    _timer = 0;
                }
                else
                {
                    // Scale runs from 0.3 at the start down to 0.2 at the end. For example, with
                    // _timer 0.5: (1 - 0.5) / 1 = 0.5, and 1 - 0.5 = 0.5, so scale = 0.2 + 0.1 *
                    // 0.5 = 0.25.
                    float scale = .2f + .1f * (1 - ((TARGET_TIMER - _timer) / TARGET_TIMER));
                    _floor_target.Scale_X = scale;
                    _floor_target.Scale_Y = scale;
                }
            }

            // Phase two: once the object reaches or passes its landing height, it is snapped to
            // exactly _final_z so a large frame step cannot leave it below that height. Damage and
            // reset follow.
            if (_falling_object != null && _falling_object.Z <= _final_z)
            {
                _falling_object.ZVelocity = 0;
                _falling_object.Z = _final_z;
                _gm.CameraShake = 0.1f;
                OnImpact();
                Reset();
            }
        }

        /// <summary>
        /// Returns the instance to the pool, hiding the marker and restoring its scale for the next
        /// strike. The landed object is only dereferenced, so it stays in the world, and the
        /// claimed position's Timer and ObjectLock are left as they are.
        /// </summary>
        public void Reset()
        {
            IsUsed = false;

            _falling_object = null;

            _floor_target.Visible = false;
            _floor_target.Scale_X = 0.2f;
            _floor_target.Scale_Y = 0.2f;
        }

        /// <summary>
        /// Releases the render resources for good; after this the marker and particles are null, so
        /// the instance must not be initialized or updated again.
        /// </summary>
        public void Destroy()
        {
            IsUsed = false;

            if (_floor_target != null)
            {
                RenderManager.Instance.RemoveModel(_floor_target);
                _floor_target = null;
            }

            if (_particle_effect != null)
            {
                RenderManager.Instance.RemoveParticle(_particle_effect);
                _particle_effect = null;
            }
        }

        /// <summary>
        /// Spawns the falling object at the claimed spot at INITIAL_Z, calls its Activity once, and
        /// records its landing height and impact reach. Rock, Meteor and Stalactite differ only in
        /// model, life and landing height. The barrel kinds also get an InitialVelocity equal to
        /// the fall speed that Update assigns.
        /// </summary>
        void LaunchObject()
        {
            switch (_type)
            {
                #region Rock

                case AS_Type.Rock:
                    DestructibleObject rock = DestructibleObjectFactory.CreateNew();
                    rock.Position = AirStrikePositions[_position_id].Position;
                    rock.Z = INITIAL_Z;
                    rock.ModelName = "Rock1";
                    rock.Life = 50f;
                    rock.MaxLife = 50f;
                    rock.Load("");
                    rock.Activity();
                    _falling_object = rock;
                    _final_z = 0;//Target
                    _dist_to_hit = 2f;
                    break;

                #endregion

                #region Meteor

                case AS_Type.Meteor:
                    DestructibleObject rock2 = DestructibleObjectFactory.CreateNew();
                    rock2.Position = AirStrikePositions[_position_id].Position;
                    rock2.Z = INITIAL_Z;
                    rock2.ModelName = "Rock2";
                    rock2.Life = 30f;
                    rock2.MaxLife = 30f;
                    rock2.Load("");
                    rock2.Activity();
                    _falling_object = rock2;
                    _final_z = 0.3f;//Target
                    _dist_to_hit = 2f;
                    break;

                #endregion

                #region Stalactite

                case AS_Type.Stalactite:
                    DestructibleObject stalactite = DestructibleObjectFactory.CreateNew();
                    stalactite.Position = AirStrikePositions[_position_id].Position;
                    stalactite.Z = INITIAL_Z;
                    stalactite.ModelName = "Stalactite";
                    stalactite.Life = 50f;
                    stalactite.MaxLife = 50f;
                    stalactite.Load("");
                    stalactite.Activity();
                    _falling_object = stalactite;
                    _final_z = 0;//Target
                    _dist_to_hit = 2f;
                    break;

                #endregion

                #region Trap

                case AS_Type.Trap:
                    TrapEnemy trap = TrapEnemyFactory.CreateNew();
                    trap.Position = AirStrikePositions[_position_id].Position;
                    trap.Z = INITIAL_Z;
                    trap.Activity();
                    _falling_object = trap;                    
                    _final_z = 0.7f;//Target
                    _dist_to_hit = 2f;
                    break;

                #endregion

                #region Napalm

                case AS_Type.Napalm:
                    ExplosiveBarrel napalm_barrel = ExplosiveBarrelFactory.CreateNew();
                    napalm_barrel.Position = AirStrikePositions[_position_id].Position;
                    napalm_barrel.Z = INITIAL_Z;
                    // Self-illumination is switched on for the three barrel kinds only.
                    napalm_barrel.Model.CurrentSPGModel.EnableSelfIllumeMap(true);
                    napalm_barrel.Activity();
                    napalm_barrel.InitialVelocity = new Vector3(0, 0, INITIAL_FALL_SPEED);
                    _falling_object = napalm_barrel;
                    _final_z = 1;//Target
                    _dist_to_hit = 2f;
                    break;

                #endregion

                #region Slow

                case AS_Type.Slow:
                    SlowBarrel slow_barrel = SlowBarrelFactory.CreateNew();
                    slow_barrel.Position = AirStrikePositions[_position_id].Position;
                    slow_barrel.Z = INITIAL_Z;
                    slow_barrel.Model.CurrentSPGModel.EnableSelfIllumeMap(true);
                    slow_barrel.Activity();
                    slow_barrel.InitialVelocity = new Vector3(0, 0, INITIAL_FALL_SPEED);
                    _falling_object = slow_barrel;
                    _final_z = 1;//Target
                    _dist_to_hit = 2f;
                    break;

                #endregion

                #region EMP
                    
                case AS_Type.EMP:
                    EMPBarrel emp_barrel = EMPBarrelFactory.CreateNew();
                    emp_barrel.Position = AirStrikePositions[_position_id].Position;
                    emp_barrel.Z = INITIAL_Z;
                    emp_barrel.Model.CurrentSPGModel.EnableSelfIllumeMap(true);
                    emp_barrel.Activity();
                    emp_barrel.InitialVelocity = new Vector3(0, 0, INITIAL_FALL_SPEED);
                    _falling_object = emp_barrel;
                    _final_z = 1;//Target
                    _dist_to_hit = 2f;
                    break;

                #endregion
            }

            SP_Game.AudioManager.EmitterPosition = new Vector3(_floor_target.X, 0, _floor_target.Y);
            SP_Game.AudioManager.Play3DSound("Airstrike_Fall_01");

        }

        /// <summary>
        /// Any active, non-ghost enemy within _dist_to_hit (2) of the spot takes 20 damage,
        /// measured as a 3D distance; the falling object itself is excluded. Type-specific effects
        /// follow: the rock kinds play particles and may hit the player, the barrels explode, and
        /// Trap only plays particles and sound.
        /// </summary>
        void OnImpact()
        {
            for (int i = 0; i < _gm.Enemies.Count; i++)
            {
                if (_gm.Enemies[i].IsActive && !_gm.Enemies[i].IsGhost && _gm.Enemies[i] != _falling_object &&
                    Vector3.Distance(_gm.Enemies[i].Position, AirStrikePositions[_position_id].Position) < _dist_to_hit)
                    _gm.Enemies[i].Hit(20);
            }

            SP_Game.AudioManager.EmitterPosition = new Vector3(_floor_target.X, 0, _floor_target.Y);
            switch (_type)
            {
                #region Rock

                case AS_Type.Rock:
                    // The particle burst is placed at the spot's X and Y but at floor height 0,
                    // whatever the landing height.
                    _particle_effect.Play(new Vector3(AirStrikePositions[_position_id].Position.X, AirStrikePositions[_position_id].Position.Y, 0));
                    OnObjectImpact();
                    SP_Game.AudioManager.Play3DSound("Airstrike_Asteroid_Land_01");
                    break;

                #endregion

                #region Meteor

                case AS_Type.Meteor:
                    _particle_effect.Play(new Vector3(AirStrikePositions[_position_id].Position.X, AirStrikePositions[_position_id].Position.Y, 0));

                    OnObjectImpact();
                    // Create explosion
                    ExplosionZoneEnemy explosion = ExplosionZoneEnemyFactory.CreateNew();
                    // On top of the rock impact, Meteor adds an explosion zone at the spot, 0.5
                    // above the floor.
                    explosion.Position = AirStrikePositions[_position_id].Position;
                    explosion.Z = 0.5f;
                    explosion.Activate();
                    explosion.Activity();
                    SP_Game.AudioManager.Play3DSound("Airstrike_Asteroid_Land_01");
                    break;

                #endregion

                #region Stalactite

                case AS_Type.Stalactite:
                    OnObjectImpact();
                    _particle_effect.Play(new Vector3(AirStrikePositions[_position_id].Position.X, AirStrikePositions[_position_id].Position.Y, 0));
                    SP_Game.AudioManager.Play3DSound("Airstrike_Asteroid_Land_01");
                    break;

                #endregion

                #region Napalm

                // The barrel kinds hand their area effect to the barrel's own Explode, and no
                // particle burst is played for them here.
                case AS_Type.Napalm:
                    ((ExplosiveBarrel)_falling_object).Explode(false);
                    SP_Game.AudioManager.Play3DSound("Airstrike_Fire_Land_01");
                    break;

                #endregion

                #region Posion

                case AS_Type.Slow:
                    ((SlowBarrel)_falling_object).Explode(false);
                    SP_Game.AudioManager.Play3DSound("Airstrike_Poison_Land_01");
                    break;

                #endregion

                #region EMP

                case AS_Type.EMP:
                    ((EMPBarrel)_falling_object).Explode(false);
                    SP_Game.AudioManager.Play3DSound("Airstrike_Electric_Land_01");
                    break;


                #endregion

                #region Trap

                // Trap skips OnObjectImpact, so its landing never hurts the player through this
                // path.
                case AS_Type.Trap:
                    _particle_effect.Play(new Vector3(AirStrikePositions[_position_id].Position.X, AirStrikePositions[_position_id].Position.Y, 0));
                    SP_Game.AudioManager.Play3DSound("Airstrike_Asteroid_Land_01");
                    break;

                #endregion
            }
        }

        /// <summary>
        /// Hurts the player only within _dist_to_hit of the spot. The life count is compared before
        /// and after GotHit, so the dropped object is destroyed only when the hit actually cost a
        /// life, and only if it is a DestructibleObject.
        /// </summary>
        void OnObjectImpact()
        {
            if (Vector3.Distance(_gm.PlayerInstance.Position, AirStrikePositions[_position_id].Position) < _dist_to_hit)
            {
                int last_life = _gm.PlayerInstance.NbLifes;
                _gm.PlayerInstance.GotHit();
                if (_gm.PlayerInstance.NbLifes < last_life && _falling_object is DestructibleObject)
                    ((DestructibleObject)_falling_object).Destroy();
            }
        }

        /// <summary>
        /// Claims a spot in two stages: up to two random picks, then a scan from index 0, returning
        /// false if no spot qualifies. A spot is free when its Timer is at or below zero;
        /// object-dropping kinds also need ObjectLock clear, and they set it. Every claim sets the
        /// Timer to 5, and this class never lowers it or clears ObjectLock.
        /// </summary>
        bool ChooseTarget()
        {
            // Trap, Stalactite, Rock and Meteor leave a physical object on the spot, so they take
            // the exclusive lock; the barrel kinds only need the timer.
            bool object_lock = _type == AS_Type.Trap ||
                               _type == AS_Type.Stalactite ||
                               _type == AS_Type.Rock       ||
                               _type == AS_Type.Meteor;

            // On cherche une place pour max 2 essaie avec des objets
            for (int i = 0; i < 2; i++)
            {
                // Next's upper bound is exclusive, so this is a valid index whenever the list is
                // non-empty; both tries may land on the same spot.
                int random = FlatRedBallServices.Random.Next(0, AirStrikePositions.Count);
                if (!object_lock)
                {
                    if (AirStrikePositions[random].Timer <= 0)
                    {
                        AirStrikePositions[random].Timer = 5;
                        _position_id = random;
                        return true;
                    }
                }
                else
                {
                    if (AirStrikePositions[random].Timer <= 0 && !AirStrikePositions[random].ObjectLock)
                    {
                        AirStrikePositions[random].ObjectLock = true;
                        AirStrikePositions[random].Timer = 5;
                        _position_id = random;
                        return true;
                    }
                }
            }

            // On cherche partout d'une autre essaie avec des objets
            for (int i = 0; i < AirStrikePositions.Count; i++)
            {
                // The fallback scan is deterministic: the lowest free index wins. For example,
                // with spots 0 and 1 busy and spot 2 free, index 2 is claimed.
                if (!object_lock)
                {
                    if (AirStrikePositions[i].Timer <= 0)
                    {
                        AirStrikePositions[i].Timer = 5;
                        _position_id = i;
                        return true;
                    }
                }
                else
                {
                    if (AirStrikePositions[i].Timer <= 0 && !AirStrikePositions[i].ObjectLock)
                    {
                        AirStrikePositions[i].ObjectLock = true;
                        AirStrikePositions[i].Timer = 5;
                        _position_id = i;
                        return true;
                    }
                }
            }

            // No spot is free, so Initialize returns without setting IsUsed.
            return false;
        }
    }
}
