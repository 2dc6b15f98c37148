/*
 * Drives one straight-flying projectile from firing through collision to removal, with pooling
 * through a factory. A Shoot overload computes the velocity and start position, stores the
 * textures, creates the render sprite and runs Activity once. From then on, Activity keeps the
 * sprite and collision circle aligned with the flight direction. A ManageCollision overload or a
 * boss-specific method finds the first relevant hit, applies damage and kill credit, and calls
 * ImpactAgainstWall. That call swaps in an animated impact sprite and sets _impact_mode, which
 * blocks further collisions until the sprite is hidden and the bullet destroys itself. The static
 * collision file is loaded once per content manager and cloned per instance.
 */
using System;
using System.Collections.Generic;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;

using Microsoft.Xna.Framework.Graphics;
using Effect = Microsoft.Xna.Framework.Graphics.Effect;
using IxnoVik.Entities.ItemManagement.Droppables;
using IxnoVik.Entities.Enemies;
using IxnoVik.Entities.Decor;
using Microsoft.Xna.Framework;
using System.Timers;
using IxnoVik.GraphicEngine;
using IxnoVik.Factories;
using IxnoVik.Performance;
using IxnoVik.GlobalDataClasses;
using IxnoVik.Entities.BonusActions;
using IxnoVik.Screens;

namespace IxnoVik.Entities.Bullets
{
    public class BaseBullet : GenericBullet, IDestroyable, IPoolable
    {
        /// <summary>
        /// Owning turret, or null when the shot belongs to the player. Several methods branch on
        /// it: a null value plays the shooting sound and sends kill credit to bonus counters, while
        /// a set value counts kills on the turret instead.
        /// </summary>
        protected AutoTurret _turret = null;

        public AutoTurret Turret { get { return _turret; } set { _turret = value; } }

        /// <summary>
        /// Runs after base registration in AddToManagers and clears impact mode, so a bullet added
        /// to the managers starts in flight and collision checks are not skipped.
        /// </summary>
        private void CustomInitialize()
        {
            _impact_mode = false;
        }

        private void CustomActivity()
        {
            // Only a moving bullet is re-aimed. After impact both velocities are zero, and
            // Atan2(0, 0) would give 0, snapping the sprite to face the positive X axis.
            if (XVelocity != 0 || YVelocity != 0)
            {
                //Rotation on the trajectory
                RotationZ = (float)Math.Atan2(YVelocity, XVelocity);
                // The collision circle is turned to the same angle as the entity. For example,
                // XVelocity -10 and YVelocity 0 give Atan2(0, -10) = π, so both face the negative
                // X axis.
                BulletCollision.RotationZ = (float)Math.Atan2(YVelocity, XVelocity);
            }

            if (_shoot_sprite != null)
            {
                // The sprite belongs to the render manager, not to the entity, so its position and
                // rotation are copied here every frame to follow the bullet.
                _shoot_sprite.Position = Position;
                _shoot_sprite.RotationZ = RotationZ;
                // Self-destruction requires both conditions. The impact sprite must have been
                // created and the render manager must have hidden it; a bullet still in flight is
                // never removed here.
                if (_shoot_sprite.Visible == false && _impact_mode == true)
                {
                    Destroy();
                }
            }
        }

        private void CustomDestroy()
        {
            // Removes the render sprite and drops the turret reference so that a pooled bullet
            // carries no stale owner into its next use.
            if (_shoot_sprite != null)
            {
                RenderManager.Instance.RemoveSprite(_shoot_sprite);
                _shoot_sprite = null;
            }
            _turret = null;
        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }

        #region Shoot type

        ///<summary>Shooting method used by players, enemies or drones. Bullet receives the texture and effect for sprite attachment.</summary>
        public override sealed void Shoot(Player playerRef, Texture2D texture, Effect effect)
        {
            // Bullets are fired in a straight line
            float X_factor = -((float)Math.Cos(playerRef.TurretRotation));
            float Y_factor = -((float)Math.Sin(playerRef.TurretRotation));

            XVelocity = X_factor * playerRef.CurrentShootingSpeed;
            YVelocity = Y_factor * playerRef.CurrentShootingSpeed;

            // The bullet starts at the ship model's position and is then pushed one unit along its
            // direction, since the factors form a unit vector. Z is fixed at 1.
            Position = playerRef.ShipModel.Position;
            X += X_factor; Y += Y_factor; Z = 1;

            shoot_texture = texture;
            shoot_effect = effect;

            // AddSprite needs shoot_texture and shoot_effect to be set before it is called. Only
            // turret-less shots play the player shooting sound, while every shot increments the
            // global bullet count.
            AddSprite();
            if (Turret == null) SP_Game.AudioManager.PlaySound("PlayerShoot");
            GlobalDatas.Instance.NbBulletsShot++;
        }

        ///<summary>Shooting method used by players, enemies or drones. Bullet receives the texture and effect for sprite attachment, but also the impact texture used when the bullet has to use the impact sprite.</summary>
        public override sealed void Shoot(Player playerRef, Texture2D texture, Texture2D impact_texture, Effect effect)
        {
            // Bullets are fired in a straight line
            float X_factor = -((float)Math.Cos(playerRef.TurretRotation));
            float Y_factor = -((float)Math.Sin(playerRef.TurretRotation));

            XVelocity = X_factor * playerRef.CurrentShootingSpeed;
            YVelocity = Y_factor * playerRef.CurrentShootingSpeed;

            Position = playerRef.ShipModel.Position;
            X += X_factor; Y += Y_factor; Z = 1;

            shoot_texture = texture;
            shoot_effect = effect;
            shoot_impact_texture = impact_texture;

            AddSprite();
            if (Turret == null) SP_Game.AudioManager.PlaySound("PlayerShoot");
            GlobalDatas.Instance.NbBulletsShot++;
        }

        ///<summary>Shooting method used by drones in VFX.</summary>
        public override sealed void Shoot(Vector3 position, float rotationZ, float speed, Texture2D texture, Effect effect)
        {
            // Bullets are fired in a straight line
            float X_factor = (float)Math.Cos(rotationZ);
            float Y_factor = (float)Math.Sin(rotationZ);

            XVelocity = X_factor * speed;
            YVelocity = Y_factor * speed;

            Position = position;
            X += X_factor; Y += Y_factor; Z = 1;

            // No impact texture is stored in this overload, so a later ImpactAgainstWall builds
            // its animated sprite from whatever shoot_impact_texture already holds.
            shoot_texture = texture;
            shoot_effect = effect;

            AddSprite();
            if (Turret == null) SP_Game.AudioManager.PlaySound("PlayerShoot");
            GlobalDatas.Instance.NbBulletsShot++;
        }

        ///<summary>Shooting method used by players, enemies or drones. Bullet receives the texture and effect for sprite attachment, but also the impact texture used when the bullet has to use the impact sprite.</summary>
        public override sealed void Shoot(Vector3 position, float rotationZ, float speed, Texture2D texture, Texture2D impact_texture, Effect effect)
        {
            // Bullets are fired in a straight line
            float X_factor = (float)Math.Cos(rotationZ);
            float Y_factor = (float)Math.Sin(rotationZ);

            XVelocity = X_factor * speed;
            YVelocity = Y_factor * speed;

            Position = position;
            X += X_factor; Y += Y_factor; Z = 1;

            shoot_texture = texture;
            shoot_effect = effect;
            shoot_impact_texture = impact_texture;

            AddSprite();
            if (Turret == null) SP_Game.AudioManager.PlaySound("PlayerShoot");
            GlobalDatas.Instance.NbBulletsShot++;
        }

        #endregion

        public override void AddSprite()
        {
            // The new sprite replaces any earlier reference in _shoot_sprite. The collision circle
            // is placed on the bullet right away, and Activity then aligns the sprite's position
            // and rotation before the first frame draws.
            _shoot_sprite = RenderManager.Instance.AddSprite(shoot_texture, 0.5f, true, 0f, shoot_effect, false);
            BulletCollision.Position = Position;
            Activity();
        }

        public override void ShowCollision(bool v)
        {
            // Toggles drawing of the collision circle. PostInitialize and AddToManagersBottomUp
            // hide it by default.
            BulletCollision.Visible = v;
        }

        #region Manage collisions

        public override sealed void ManageCollision(FlatRedBall.Math.Geometry.ShapeCollection collision)
        {
            // Bullets already in impact mode are ignored. A hit against any shape in the
            // collection starts the impact and counts the shot as one that hit a wall.
            if (!_impact_mode && BulletCollision.CollideAgainstMove(collision, 0f, 1f))
            {
                ImpactAgainstWall();
                GlobalDatas.Instance.NbShootsInWall++;
            }
        }

        public override sealed bool ManageCollision(FlatRedBall.Math.Geometry.Polygon collision)
        {
            // Returns true only when this call started an impact, so callers can stop checking
            // further polygons for this bullet.
            if (!_impact_mode && BulletCollision.CollideAgainstMove(collision, 0f, 1f))
            {
                ImpactAgainstWall();
                GlobalDatas.Instance.NbShootsInWall++;
                return true;
            }
            return false;
        }

        #region IceBoss
        /// <summary>
        /// We do a custom collision since we'r against a huge collision list
        /// </summary>
        /// <param name="enemy"></param>
        public void ManageIceCollision(IceBossEnemy enemy)
        {
            // Circle 0 is the boss body. The body takes damage only when the AI allows it and the
            // bullet has bounced fewer than three times. Otherwise the bullet just impacts with
            // the generic hit sound.
            if (!_impact_mode && enemy.Collision.Circles[0] != null && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[0], 0f, 1f))
            {
                // _nb_bounces counts down from its starting value in the mirror handler, so this
                // test is on the remaining count. With 3 or more bounces left, the body hit is
                // treated as blocked.
                bool condition = _nb_bounces < 3;

                // allow the player to kill the ennemy only when the shield is down
                if (enemy.AI.CanBeTouch && condition)
                {
                    // HitByPlayer returns true on a kill. On a non-lethal hit the bullet impacts
                    // with the hit sound. On a kill this branch only records credit and does not
                    // call ImpactAgainstWall.
                    if (!enemy.HitByPlayer(FirePower))
                    {
                        ImpactAgainstWall();
                        SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                        SP_Game.AudioManager.Play3DSound("Boss_Generic_Hit_01");
                    }
                    else
                    {
                        // Kill credit goes to the owning turret when there is one. Otherwise the
                        // company bonus counter gains the enemy's XP reward, or 1 when
                        // PONDERATION_SYSTEM is off, and the heat bonus hit count rises when that
                        // bonus is active.
                        if (_turret != null)
                            _turret.NbEnemiesKilled += 1;
                        else
                        {
                            if (GenericBonusAction.PONDERATION_SYSTEM) { BA_Company.NbDronesKills += enemy.Loot.XPReward; }
                            else { BA_Company.NbDronesKills++; }
                            if (BA_HeatLove.Active) BA_HeatLove.RapidShootHits++;
                        }
                    }
                }
                else
                {
                    // VFX
                    ImpactAgainstWall();
                    SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                    SP_Game.AudioManager.Play3DSound("Boss_Generic_Hit_01");
                }
            }
            else if (enemy.Collision.Circles[1] != null && !_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[1], 0f, 1f))
            {
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
            }
            else if (enemy.Collision.Circles[2] != null && !_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[2], 0f, 1f))
            {
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
            }
            else if (enemy.Collision.Polygons[0] != null && !_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Polygons[0], 0f, 1f))
            {
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
            }
        }
        #endregion

        #region Quantic Boss
        /// <summary>
        /// We do a custom collision since we'r against a huge collision list
        /// </summary>
        /// <param name="enemy"></param>
        public void ManageQuanticCollision(QuanticBossEnemy enemy)
        {
            // Rectangles 0 to 3 are checked first and report a damaging hit to the AI on the east,
            // west, north and south walls respectively. In every one of these cases the bullet is
            // stopped.
            if (!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.AxisAlignedRectangles[0], 0f, 1f))
            {
                enemy.AI.HitEastWall(FirePower);
                ImpactAgainstWall();
            }
            else if (!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.AxisAlignedRectangles[1], 0f, 1f))
            {
                enemy.AI.HitWestWall(FirePower);
                ImpactAgainstWall();
            }
            else if (!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.AxisAlignedRectangles[2], 0f, 1f))
            {
                enemy.AI.HitNorthWall(FirePower);
                ImpactAgainstWall();
            }
            else if (!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.AxisAlignedRectangles[3], 0f, 1f))
            {
                enemy.AI.HitSouthWall(FirePower);
                ImpactAgainstWall();
            }

            else if (!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[1], 0f, 1f))
            {
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
            }
            else if (!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[2], 0f, 1f))
            {
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
            }
            else if (!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[3], 0f, 1f))
            {
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
            }
            else if (!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[4], 0f, 1f))
            {
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
            }
            else if (!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[5], 0f, 1f))
            {
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
            }
            else if (!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[6], 0f, 1f))
            {
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
            }
            else if (!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[7], 0f, 1f))
            {
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
            }
            else if (!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[8], 0f, 1f))
            {
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
            }
            
            else if (!_impact_mode && BulletCollision.CollideAgainstMove(enemy.Collision.Circles[0], 0f, 1f))
            {
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                SP_Game.AudioManager.Play3DSound("Boss_Generic_Hit_01");
                if (enemy.HitByPlayer(FirePower))
                {
                    if (_turret != null)
                        _turret.NbEnemiesKilled += 1;
                    else
                    {
                        if (GenericBonusAction.PONDERATION_SYSTEM) { BA_Company.NbDronesKills += enemy.Loot.XPReward; }
                        else { BA_Company.NbDronesKills++; }
                        if (BA_HeatLove.Active) BA_HeatLove.RapidShootHits++;
                    }
                }
                ImpactAgainstWall();
            }
        }
        #endregion

        public override sealed void ManageCollision(BaseEnemy enemy, Player playerRef)
        {
            // A bullet already impacting deals no damage. Ghost enemies are ignored except in the
            // Quantic boss game mode.
            if (_impact_mode) return;
            if (enemy.IsGhost && GlobalDatas.GetCurrentGameMode() != GameMode.QuanticBoss) return;

            VolcanoBossEnemy volc = enemy as VolcanoBossEnemy;
            // Each boss type is tested by cast. While its AI reports it cannot be touched,
            // overlapping its collision counts as a shield hit and returns before any damage code
            // runs.
            if (volc != null && !volc.AI.CanBeTouch && BulletCollision.CollideAgainst(volc.Collision))
            {
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
                return;
            }

            JunkBossEnemy junk = enemy as JunkBossEnemy;
            if (junk != null && !junk.AI.CanBeTouch && BulletCollision.CollideAgainst(junk.Collision))
            {
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
                return;
            }

            JunkBossHandEnemy jHand = enemy as JunkBossHandEnemy;
            if (jHand != null && !jHand.AI.CanBeTouch && BulletCollision.CollideAgainst(jHand.Collision))
            {
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
                return;
            }

            FredBossEnemy fred = enemy as FredBossEnemy;
            if (fred != null)
            {
                // Fred blocks bullets in two cases: with its whole collision while berserk, or
                // with its separate shield collision when the shield check is enabled.
                if ((fred.Berserk && BulletCollision.CollideAgainst(fred.Collision)) ||
                    (fred.CanCheckShieldCollision && BulletCollision.CollideAgainstMove(fred.ShieldCollision, 0f, 1f)))
                {
                    ImpactAgainstWall();
                    SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                    SP_Game.AudioManager.Play3DSound("ShieldImpact");
                    return;
                }
            }

            ShieldedEnemy shield = enemy as ShieldedEnemy;
            // Shielded enemies and shielded EMP shooters stop bullets only while their shield flag
            // is set. When unshielded they fall through to the normal damage paths further down.
            if (shield != null && shield.IsShieldActive && BulletCollision.CollideAgainstMove(shield.Shield, 0f, 1f))
            {
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
                return;
            }

            EMPShootEnemy shootEnemy = enemy as EMPShootEnemy;
            if (shootEnemy != null && shootEnemy.IsShielded && BulletCollision.CollideAgainstMove(enemy.Collision, 0f, 1f) && enemy.IsActive)
            {
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
                return;
            }

            // Triangle ennemy
            TriangleEnemy triEnemy = enemy as TriangleEnemy;
            // Triangle enemies end the method in every case: shielded ones block with their full
            // collision, unshielded ones take damage only through the separate HitCollision.
            if (triEnemy != null)
            {
                if (triEnemy.IsShielded)
                {
                    if (BulletCollision.CollideAgainstMove(triEnemy.Collision, 0f, 1f) && triEnemy.IsActive)
                    {
                        ImpactAgainstWall();
                        SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                        SP_Game.AudioManager.Play3DSound("ShieldImpact");
                    }
                }
                else if (BulletCollision.CollideAgainstMove(triEnemy.HitCollision, 0f, 1f) && triEnemy.IsActive)
                {
                    // Damage is FirePower scaled by the player's damage multiplier. On a kill,
                    // credit is recorded and the bullet is destroyed outright with no impact
                    // animation. On a survived hit, the impact animation and hit sound play.
                    if (enemy.HitByPlayer(FirePower * Player.DamageMultiplier))
                    {
                        if (_turret != null)
                            _turret.NbEnemiesKilled += 1;
                        else
                        {
                            if (GenericBonusAction.PONDERATION_SYSTEM) { BA_Company.NbDronesKills += triEnemy.Loot.XPReward; }
                            else { BA_Company.NbDronesKills++; }
                            if (BA_HeatLove.Active) BA_HeatLove.RapidShootHits++;
                        }
                        Destroy();
                    }
                    else
                    {
                        // The non-lethal branch also adds to the turret's kill counter when a
                        // turret owns the bullet. Otherwise it adds only to the heat bonus hits.
                        if (_turret != null)
                            _turret.NbEnemiesKilled += 1;
                        else if (BA_HeatLove.Active) BA_HeatLove.RapidShootHits++;
                        ImpactAgainstWall();
                        SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                        SP_Game.AudioManager.Play3DSound("Ennemy_Hit");
                    }
                }
                return;
            }

            #region HandleAWOFLBossCollisions
            //Manage case of the snake boss body & jungle boss body
            SnakeEnemy snake = enemy as SnakeEnemy;
            // Snake and jungle bosses each decide body overlap in their own CollisionWithBody. A
            // body hit is treated as a shield hit and returns.
            if (snake != null && snake.CollisionWithBody(this.BulletCollision))
            {
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
                return;
            }

            JungleBossEnemy jungle = enemy as JungleBossEnemy;
            if (jungle != null && jungle.CollisionWithBody(this.BulletCollision))
            {
                ImpactAgainstWall();
                SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                SP_Game.AudioManager.Play3DSound("ShieldImpact");
                return;
            }
            #endregion

            // Turret enemies use the same hit rules as the general branch below, but without the
            // triple-shot check or the boss-mode hit sound.
            TurretEnemy turret = enemy as TurretEnemy;
            if (turret != null)
            {
                if (BulletCollision.CollideAgainstMove(enemy.Collision, 0f, 1f) && enemy.IsActive)
                {
                    if (enemy.HitByPlayer(FirePower * Player.DamageMultiplier))
                    {
                        if (_turret != null)
                            _turret.NbEnemiesKilled += 1;
                        else
                        {
                            if (GenericBonusAction.PONDERATION_SYSTEM) { BA_Company.NbDronesKills += enemy.Loot.XPReward; }
                            else { BA_Company.NbDronesKills++; }
                            if (BA_HeatLove.Active) BA_HeatLove.RapidShootHits++;
                        }
                        Destroy();
                    }
                    else
                    {
                        if (_turret != null)
                            _turret.NbEnemiesKilled += 1;
                        else if (BA_HeatLove.Active) BA_HeatLove.RapidShootHits++;
                        ImpactAgainstWall();
                        SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                        SP_Game.AudioManager.Play3DSound("Ennemy_Hit");
                    }
                }
            }
            else if(BulletCollision.CollideAgainstMove(enemy.Collision, 0f, 1f) && enemy.IsActive)
            {
                if (enemy.HitByPlayer(FirePower * Player.DamageMultiplier))
                {
                    if (_turret != null)
                        _turret.NbEnemiesKilled += 1;
                    else
                    {
                        // For a kill worth XP made while the player uses triple shots, the shotgun
                        // bonus flag records whether the bullet was within twice the enemy's dodge
                        // distance from the player. For example, a dodge distance of 5 sets the
                        // flag for kills within 10 units.
                        if (enemy.Loot.XPReward > 0 && playerRef.BulletManager.CurrentBulletType == BulletManager.BulletType.Triple)
                            BA_Shotgun.EnemyTripleKilled = Vector3.Distance(Position, playerRef.Position) <= enemy.DodgeDistance * 2;
                        if (GenericBonusAction.PONDERATION_SYSTEM) { BA_Company.NbDronesKills += enemy.Loot.XPReward; }
                        else { BA_Company.NbDronesKills++; }
                        if (BA_HeatLove.Active) BA_HeatLove.RapidShootHits++;
                    }
                    Destroy();
                }
                else
                {
                    if (_turret != null)
                        _turret.NbEnemiesKilled += 1;
                    else if (BA_HeatLove.Active) BA_HeatLove.RapidShootHits++;
                    ImpactAgainstWall();
                    SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                    // In boss mode a non-lethal hit plays the generic boss hit sound instead of
                    // the regular enemy hit sound.
                    if (GameplayScreen.IsBossMode)
                    {
                        SP_Game.AudioManager.Play3DSound("Boss_Generic_Hit_01");
                    }
                    else
                    {
                        SP_Game.AudioManager.Play3DSound("Ennemy_Hit");
                    }
                }
            }
        }

        public override sealed void ManageCollision(Mirror mirror)
        {
            if (!_impact_mode)
            {
                // The non-reflecting part of the mirror is tested first, so a bullet touching it
                // stops even if it also touches the reflecting part.
                if (BulletCollision.CollideAgainstMove(mirror.NonReflectCol, 0f, 1f))
                {
                    ImpactAgainstWall();
                }
                else if (BulletCollision.CollideAgainstBounce(mirror.Collision, 0f, 1f, 1f))
                {
                    // A bounce reflects the velocity and spends one bounce. With _nb_bounces at 2,
                    // the third bounce takes it to -1 and the bullet stops as a wall shot. The
                    // first two bounces play the rebound sound.
                    _nb_bounces -= 1;
                    if (_nb_bounces < 0)
                    {
                        ImpactAgainstWall();
                        GlobalDatas.Instance.NbShootsInWall++;
                    }
                    else
                    {
                        SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                        SP_Game.AudioManager.Play3DSound("Room_Shot_rebound");
                    }
                }
            }
        }

        public override sealed void ManageCollision(Wall wall)
        {
            if (!_impact_mode && BulletCollision.CollideAgainstMove(wall.Collision, 0f, 1f))
            {
                ImpactAgainstWall();
            }
        }

        public override sealed bool ManageCollision(DestructibleObject obstacle)
        {
            if (!_impact_mode)
            {
                // A hit on the obstacle body stops the bullet, takes one off the global shot count
                // and returns true. A hit on an active shield also stops the bullet but returns
                // false.
                if (BulletCollision.CollideAgainstMove(obstacle.Collision, 0f, 1f))
                {
                    ImpactAgainstWall();
                    GlobalDatas.Instance.NbBulletsShot -= 1;
                    return true;
                }
                else if (obstacle.ShieldActive && BulletCollision.CollideAgainstMove(obstacle.Shield, 0f, 1f))
                {
                    ImpactAgainstWall();
                    SP_Game.AudioManager.EmitterPosition = new Vector3(X, 0, Y);
                    SP_Game.AudioManager.Play3DSound("ShieldImpact");
                }
            }

            return false;
        }
        #endregion

        public void ImpactAgainstWall()
        {
            // The flight sprite is replaced by an animated sprite built from the impact texture.
            // Stopping the bullet and setting impact mode makes every collision handler ignore it
            // and lets CustomActivity destroy it once the sprite is hidden.
            RenderManager.Instance.RemoveSprite(_shoot_sprite);
            _shoot_sprite = RenderManager.Instance.AddAnimatedSprite(shoot_impact_texture, 0.7f, true, 0f, shoot_effect, 7, false, 0.15f, false);
            XVelocity = 0f; YVelocity = 0f;
            _impact_mode = true;
            // Activity runs at once so that the new impact sprite is placed and rotated before it
            // is drawn.
            Activity();
        }

        #region Entity plumbing

        /// <summary>
        /// Loaded once per content manager by LoadStaticContent and shared by all bullets. Each
        /// instance clones its named circle into mBulletCollision.
        /// </summary>
        private static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile;
        private FlatRedBall.Math.Geometry.Circle mBulletCollision;

        /// <summary>
        /// These fields are static and shared by all instances. Each InitializeEntity rewrites them
        /// from a fresh clone of the same file circle, and AddToManagersBottomUp uses them to reset
        /// the circle before it is attached.
        /// </summary>
        private static float BulletCollisionXReset;
        private static float BulletCollisionYReset;
        private static float BulletCollisionZReset;
        private static float BulletCollisionXVelocityReset;
        private static float BulletCollisionYVelocityReset;
        private static float BulletCollisionZVelocityReset;
        private static float BulletCollisionRotationXReset;
        private static float BulletCollisionRotationYReset;
        private static float BulletCollisionRotationZReset;
        private static float BulletCollisionRotationXVelocityReset;
        private static float BulletCollisionRotationYVelocityReset;
        private static float BulletCollisionRotationZVelocityReset;

        /// <summary>
        /// Guards the registration of the unload callback on the content manager against concurrent
        /// loads.
        /// </summary>
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        /// <summary>
        /// Forwards to the base class's static value, so setting it here or in GenericBullet
        /// changes the same setting.
        /// </summary>
        public static new string ContentManagerName
        {
            get { return GenericBullet.ContentManagerName; }
            set { GenericBullet.ContentManagerName = value; }
        }

        public FlatRedBall.Math.Geometry.Circle BulletCollision
        {
            get { return mBulletCollision; }
        }

        /// <summary>
        /// Pool slot data for the factory. Destroy uses Used to decide whether the bullet must be
        /// handed back with MakeUnused.
        /// </summary>
        public int Index { get; set; }

        public bool Used { get; set; }

        public BaseBullet(string contentManagerName)
            : this(contentManagerName, true)
        {
        }

        public BaseBullet(string contentManagerName, bool addToManagers)
            : base(contentManagerName, addToManagers)
        {
            // Rewrites the shared static content manager name after the base constructor has run,
            // so later static loads and unloads use this bullet's manager.
            ContentManagerName = contentManagerName;
        }

        protected override void InitializeEntity(bool addToManagers)
        {
            // Static content must be loaded before the clone. Otherwise CollisionFile is null and
            // FindByName cannot run.
            LoadStaticContent(ContentManagerName);
            // Each bullet gets its own copy of the file's circle, so moving or attaching it does
            // not change the shared collection.
            mBulletCollision = CollisionFile.Circles.FindByName("CircleCollision").Clone();
            BulletCollisionXReset = BulletCollision.X;
            BulletCollisionYReset = BulletCollision.Y;
            BulletCollisionZReset = BulletCollision.Z;
            BulletCollisionXVelocityReset = BulletCollision.XVelocity;
            BulletCollisionYVelocityReset = BulletCollision.YVelocity;
            BulletCollisionZVelocityReset = BulletCollision.ZVelocity;
            BulletCollisionRotationXReset = BulletCollision.RotationX;
            BulletCollisionRotationYReset = BulletCollision.RotationY;
            BulletCollisionRotationZReset = BulletCollision.RotationZ;
            BulletCollisionRotationXVelocityReset = BulletCollision.RotationXVelocity;
            BulletCollisionRotationYVelocityReset = BulletCollision.RotationYVelocity;
            BulletCollisionRotationZVelocityReset = BulletCollision.RotationZVelocity;

            base.InitializeEntity(addToManagers);
        }

        public override void AddToManagers(Layer layerToAddTo)
        {
            // The layer is stored before base registration, and CustomInitialize runs only after
            // registration is complete.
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
            // Handing back to the factory happens only for pooled bullets. Removing the circle
            // from the shape manager and CustomDestroy then free the sprite and turret reference
            // in that order.
            base.Destroy();
            if (Used)
            {
                BaseBulletFactory.MakeUnused(this, false);
            }

            if (BulletCollision != null)
            {
                FlatRedBall.Math.Geometry.ShapeManager.Remove(BulletCollision);
            }

            CustomDestroy();
        }

        public override void PostInitialize()
        {
            base.PostInitialize();
            X = 0f;
            Y = 0f;
            SoundEffect = "photon_shoot";
            FirePower = 5;
            BulletCollision.Visible = false;
        }

        public override void AddToManagersBottomUp(Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);
            // The entity's position and rotation are saved and zeroed while the circle is
            // attached. AttachTo with true derives the relative offset from the current absolute
            // values, so with the parent at the origin the reset coordinates become the circle's
            // offset.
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

            FlatRedBall.Math.Geometry.ShapeManager.AddToLayer(mBulletCollision, layerToAddTo);
            mBulletCollision.Visible = false;
            BulletCollision.X = BulletCollisionXReset;
            BulletCollision.Y = BulletCollisionYReset;
            BulletCollision.Z = BulletCollisionZReset;
            BulletCollision.XVelocity = BulletCollisionXVelocityReset;
            BulletCollision.YVelocity = BulletCollisionYVelocityReset;
            BulletCollision.ZVelocity = BulletCollisionZVelocityReset;
            BulletCollision.RotationX = BulletCollisionRotationXReset;
            BulletCollision.RotationY = BulletCollisionRotationYReset;
            BulletCollision.RotationZ = BulletCollisionRotationZReset;
            BulletCollision.RotationXVelocity = BulletCollisionRotationXVelocityReset;
            BulletCollision.RotationYVelocity = BulletCollisionRotationYVelocityReset;
            BulletCollision.RotationZVelocity = BulletCollisionRotationZVelocityReset;
            // The circle is attached only when it has no parent yet, which keeps a repeated
            // bottom-up add from attaching it a second time.
            if (mBulletCollision.Parent == null)
            {
                mBulletCollision.AttachTo(this, true);
            }

            // The saved transform is restored after attachment, so the bullet keeps the place it
            // had before being added.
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
            // Dependencies are refreshed deeply before the switch, so the attached circle holds a
            // current position when automatic updates stop.
            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
        }

        public static new void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            // The loaded flag is set before loading, so later calls skip the body until
            // UnloadStaticContent clears it. The unload callback is registered only for managers
            // other than the global one.
            if (!IsStaticContentLoaded)
            {
                IsStaticContentLoaded = true;
                lock (mLockObject)
                {
                    if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                    {
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("BaseBulletStaticUnload", new FlatRedBall.Content.UnloadMethod(UnloadStaticContent));
                        mHasRegisteredUnload = true;
                    }
                }

                // Unload registration is tried again after loading when the file was not yet
                // loaded in this manager. The recheck inside the lock keeps the callback from
                // being registered twice.
                bool registerUnload = false;
                if (!FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>("content/entities/bullets/basebullet/collisionfile.shcx", ContentManagerName))
                {
                    registerUnload = true;
                }
                CollisionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>("content/entities/bullets/basebullet/collisionfile.shcx", ContentManagerName);

                if (registerUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("BaseBulletStaticUnload", new FlatRedBall.Content.UnloadMethod(UnloadStaticContent));
                            mHasRegisteredUnload = true;
                        }
                    }
                }

                CustomLoadStaticContent(contentManagerName);
            }
        }

        public static new void UnloadStaticContent()
        {
            // Clearing both flags lets the next LoadStaticContent reload the file and register the
            // callback again. The shape collection is removed from the managers and dropped.
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
            if (CollisionFile != null)
            {
                CollisionFile.RemoveFromManagers(ContentManagerName != "Global");
                CollisionFile = null;
            }
        }

        public static new object GetStaticMember(string memberName)
        {
            // Name-based access to static content. Only the collision file is known, and any other
            // name yields null.
            switch (memberName)
            {
                case "CollisionFile":
                    return CollisionFile;
            }
            return null;
        }

        /// <summary>
        /// Returns null for every member name.
        /// </summary>
        private object GetMember(string memberName)
        {
            return null;
        }

        #endregion
    }
}
