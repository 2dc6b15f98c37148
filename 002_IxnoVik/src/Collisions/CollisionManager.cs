/*
 * Splits a 40 by 40 area centred on the origin into a 6 by 6 grid of collision cells and resolves
 * collisions among the enemies and bullets each cell holds. The constructor builds every cell with
 * its bounds, the gameplay screen and that screen's player; this class only reads each cell's
 * enemy and bullet lists. UpdateEnemiesCollisions walks the cells one at a time, letting every
 * bullet handle every enemy of the same cell and settling each enemy pair once per cell. Destroy
 * tears the cells down and leaves the grid empty.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FlatRedBall;
using FlatRedBall.Math.Geometry;
using IxnoVik.Entities.Enemies;
using IxnoVik.Entities.Bullets;
using IxnoVik.Screens;

namespace IxnoVik.Collisions
{
	public class CollisionManager
	{
		#region Fields

		/// <summary>
		/// The grid spans MAX_ROOM_WIDTH by MAX_ROOM_HEIGHT units around the origin, split
		/// WIDTH_SUBDIVISION by HEIGHT_SUBDIVISION ways, giving 36 cells of about 6.67 by 6.67
		/// units.
		/// </summary>
		private static float		MAX_ROOM_WIDTH			= 40.0f;
		private static float		MAX_ROOM_HEIGHT			= 40.0f;
		private static int			WIDTH_SUBDIVISION		= 6;
		private static int			HEIGHT_SUBDIVISION		= 6;
		
		private GameplayScreen		Gm;

		/// <summary>
		/// Filled column by column, so the cell at column i and row j sits at index i *
		/// HEIGHT_SUBDIVISION + j.
		/// </summary>
		private List<CollisionCell> _collision_cells;

		#endregion

		/* ------------------------------------------------------------------------------ */
		#region Constructor

		public CollisionManager(GameplayScreen gm)
		{
			Gm					= gm;
			// Subdivision of the space into n cell
			_collision_cells	= new List<CollisionCell>(HEIGHT_SUBDIVISION * WIDTH_SUBDIVISION);
			for (int i = 0; i < WIDTH_SUBDIVISION; ++i)
			{
				for (int j = 0; j < HEIGHT_SUBDIVISION; ++j)
				{
					CollisionCell cell	= new CollisionCell();

					cell.Bounds			= new AxisAlignedRectangle(MAX_ROOM_WIDTH / WIDTH_SUBDIVISION, MAX_ROOM_HEIGHT / HEIGHT_SUBDIVISION);
					// Centres the cell on its column: with width 40 and 6 columns, i = 0 gives
					// 6.67 * (0.5 - 3) = -16.67 and i = 5 gives 16.67, so the outer edges land at
					// -20 and 20.
					cell.Bounds.X		= (MAX_ROOM_WIDTH / WIDTH_SUBDIVISION) * (i + 0.5f - (WIDTH_SUBDIVISION / 2.0f));
					cell.Bounds.Y		= (MAX_ROOM_HEIGHT / HEIGHT_SUBDIVISION) * (j + 0.5f - (HEIGHT_SUBDIVISION / 2.0f));
					cell.Bounds.Z		= 1.0f;
					cell.Bounds.Visible	= true;
					cell.Gm				= Gm;
					// The player reference is read once here, so PlayerInstance must already be
					// set on the screen when the manager is built.
					cell.Player			= Gm.PlayerInstance;

					_collision_cells.Add(cell);
				}
			}
		}


		/// <summary>
		/// Destroys each cell before clearing the list; afterwards UpdateEnemiesCollisions finds no
		/// cells and does nothing.
		/// </summary>
		public void Destroy()
		{
			for (int i = 0; i < _collision_cells.Count; ++i)
				_collision_cells[i].Destroy();
			_collision_cells.Clear();
		}
		#endregion

		/* ------------------------------------------------------------------------------ */
		#region Methods
	
		public void UpdateEnemiesCollisions()
		{
			BaseEnemy		enemy1	= null;
			BaseEnemy		enemy2	= null;
			GenericBullet	bullet  = null;

			for (int i = 0; i < _collision_cells.Count; ++i)
			{
				List<BaseEnemy>			enemies = _collision_cells[i].ContainedEnemies;
				List<GenericBullet>		bullets = _collision_cells[i].ContainedBullets;

				for(int cpt = 0; cpt < enemies.Count; ++cpt)
				{
					enemy1	= enemies[cpt];
					// Enemies VS Bullets
					for(int j = 0; j < bullets.Count; ++j)
					{
						bullet		= bullets[j];
						// Every bullet in the cell is offered this enemy, with the player passed
						// along; what a hit does is left to the bullet.
						bullet.ManageCollision(enemy1, Gm.PlayerInstance);
					}

					// Starting at cpt + 1 visits each unordered pair in the cell once and never
					// pairs an enemy with itself.
					for(int j = cpt + 1; j < enemies.Count; ++j)
					{
						enemy2		= enemies[j];
						// enemy2 is checked for IsActive; enemy1 only where it is the missile.
						if(enemy2.IsActive)
						{
							// Guided Missile
							if(enemy2 is GuidedMissileEnemy)
							{
								// A missile second in the pair deals its FirePower to the other
								// enemy and explodes on contact; the next branch covers a missile
								// listed first.
								if(enemy1.Collision.CollideAgainst(enemy2.Collision))
								{
									enemy1.Hit(enemy2.FirePower);
									((GuidedMissileEnemy)enemy2).Explode(true);
								}
							}
							else if(enemy1 is GuidedMissileEnemy && enemy1.IsActive)
							{
								if(enemy2.Collision.CollideAgainst(enemy1.Collision))
								{
									enemy2.Hit(enemy1.FirePower);
									((GuidedMissileEnemy)enemy1).Explode(true);
								}
							}
							// Turret VS
							else if(enemy1 is TurretEnemy)
							{
								// Turret VS Turret
								if(enemy1.Collision.CollideAgainst(enemy2.Collision))
								{
									if(enemy2 is TurretEnemy)
									{
										// Of two touching turrets only the one with the smaller
										// SplineTime is flagged Colliding: times 2.0 and 3.5 flag
										// the 2.0 turret, and equal times flag enemy2. A turret
										// listed first that meets a non-turret is left unchanged.
										if(((TurretEnemy)enemy2).AI.SplineTime > ((TurretEnemy)enemy1).AI.SplineTime)
											 ((TurretEnemy)enemy1).AI.Colliding = true;
										else ((TurretEnemy)enemy2).AI.Colliding = true;
									}
								}
							}
							// Other Enemies
							else
							{
								// Other pairs push each other apart, the two weights setting how
								// the separation is shared between them.
								enemy1.Collision.CollideAgainstMove(enemy2.Collision, enemy1.Weight, enemy2.Weight);
							}
						}
					}
				}
			}
		}
		#endregion
	}
}
