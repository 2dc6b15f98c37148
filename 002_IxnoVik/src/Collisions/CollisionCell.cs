using System;
using System.Collections.Generic;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using Microsoft.Xna.Framework;
using IxnoVik.Entities;
using IxnoVik.Entities.Bullets;
using IxnoVik.Entities.Enemies;
using IxnoVik.Screens;
namespace IxnoVik.Collisions
{
    public class CollisionCell
    {
        public GameplayScreen Gm;
        // We need to keep a reference track to the player at all times
        public Player Player;

        // A collision cell is defined by an axis aligned rectangle
        public AxisAlignedRectangle Bounds = new AxisAlignedRectangle();
        // Enemies and bullets won't necessarily fall into any cells, but that doesn't matter!
        // We'll use Lists here, just for dynamic storage.

        private List<BaseEnemy> _contained_enemies = new List<BaseEnemy>(50);
        public List<BaseEnemy> ContainedEnemies
        {
            get
            {
                // The list is cleared and refilled on every get, so the returned list is the same
                // instance each time and a caller holding it sees its contents replaced by the
                // next read.
                _contained_enemies.Clear();
                foreach (BaseEnemy enemy in Gm.Enemies)
                {
                    // An enemy counts as inside when its collision shape overlaps the bounds at
                    // all, so one enemy straddling a border is listed by every cell it touches.
                    if (enemy.Collision.CollideAgainst(Bounds))
                    {
                        _contained_enemies.Add(enemy);
                    }
                }
                return _contained_enemies;
            }
        }
        private List<GenericBullet> _contained_bullets = new List<GenericBullet>();
        public  List<GenericBullet> ContainedBullets
        {
            get
            {
                _contained_bullets.Clear();
                foreach (var bullet in Gm.Bullets)
                {
                    var point = bullet.Position;
                    // Bullets are tested by their position point only, so a bullet belongs to at
                    // most one cell unless cells overlap, and one whose centre lies outside every
                    // cell is in none.
                    if (Bounds.IsPointInside(ref point))
                    {
                        _contained_bullets.Add(bullet);
                    }
                }
                return _contained_bullets;
            }
        }

        public bool IsPlayerInCell
        {
            get
            {
                return Player.PlayerCollision.CollideAgainst(Bounds);
            }
        }

        // Removes anything that can possibly be a reference and then lets GC clean up the rest.
        public void Destroy()
        {
            // Clearing the cached lists drops their references to enemies and bullets; any getter
            // read after this throws because Gm and Bounds are null.
            _contained_bullets.Clear();
            _contained_enemies.Clear();
            Player = null;
            Gm = null;
            Bounds = null;
        }
    }
}
