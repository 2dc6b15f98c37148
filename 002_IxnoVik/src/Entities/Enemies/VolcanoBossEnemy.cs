using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using Point = FlatRedBall.Math.Geometry.Point;
using System.Diagnostics;
using IxnoVik.Entities.AI;
using IxnoVik.Entities.BonusActions;
using IxnoVik.Factories;
using IxnoVik.GlobalDataClasses;
using IxnoVik.Screens;
using IxnoVik.GraphicEngine;
using IxnoVik.Entities.Bullets;

#if FRB_XNA || SILVERLIGHT
using Keys = Microsoft.Xna.Framework.Input.Keys;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Texture2D = Microsoft.Xna.Framework.Graphics.Texture2D;
using IxnoVik.Entities.Loots;
using NorroLor;
#endif

namespace IxnoVik.Entities.Enemies
{
	public partial class VolcanoBossEnemy : BaseEnemy, FlatRedBall.Graphics.IDestroyable
	{
		public float LifeLost;
		public float FlameCollisionAngle;
		public int Phase;
		public bool AzotActivated;
		public bool AzotFillTheRoom;
		public bool CanCheckLaserCollision;
		public bool CanCheckFlameCollision;
		
		public SPG_ModelDrawableBatch Batch
		{
			get
			{
				return _drawable_batch;
			}
		}

		List<SPG_LaserBeam> _laser_list;
		List<SPG_ParticleHandler> _flamethrower_list;
		List<SPG_ParticleHandler> _azotgaz_list;
		SPG_ParticleHandler _azot;
		List<Matrix> _original_shell_transforms;
		List<SPG_ParticleHandler> _boss_explosion_list;
		Vector3 _explosion_position;

		const float MIN_LASER_SCALE = 0.075f;
		const float MAX_LASER_SCALE = 1f;
		const float SHELL_ANIM_SPEED = 3f;
		const int MAX_FLAMETHROWER = 4;
		const int MAX_AZOT = 9;
		const int MAX_LASER = 4;
		const int MAX_TORCH = 15;
		const int MAX_PHASE = 3;
		const int MAX_DESTRUCT_OBJECT = 6;
		const int NB_SHELL = 8;
		const int MAX_EXPLOSION = 5;
		const int DEFAULT_DAMAGE = 5;

		bool _activate_laser;
		bool _activate_flammethrower;
		
		float _default_hit_radius;
		float _azot_duration;
		float _shell_anim_angle;
		float _xp_damage_done;
		float _explosion_timer;

		bool _is_slowed;
		bool _launch_explosion;
		int _explosion_index;

		private void CustomInitialize()
		{
			XVelocity = 0f;
			YVelocity = 0f;
			this._flamethrower_list = new List<SPG_ParticleHandler>(MAX_FLAMETHROWER);
			for (int i = 0; i < MAX_FLAMETHROWER; ++i)
			{
				SPG_ParticleHandler handler = RenderManager.Instance.AddParticlesSystem("Flamethrower_Red", Vector3.Zero);
				this._flamethrower_list.Add(handler);
			}
			this._azotgaz_list = new List<SPG_ParticleHandler>(MAX_AZOT);

			SPG_ParticleHandler new_particles = RenderManager.Instance.AddParticlesSystem("AzotGaz", new Vector3(-22, -10, 1));
			this._azotgaz_list.Add(new_particles);
			new_particles = RenderManager.Instance.AddParticlesSystem("AzotGaz", new Vector3(-22, 10, 1));
			this._azotgaz_list.Add(new_particles);
			new_particles = RenderManager.Instance.AddParticlesSystem("AzotGaz", new Vector3(22, 10, 1));
			this._azotgaz_list.Add(new_particles);
			new_particles = RenderManager.Instance.AddParticlesSystem("AzotGaz", new Vector3(22, -10, 1));
			this._azotgaz_list.Add(new_particles);
			new_particles = RenderManager.Instance.AddParticlesSystem("AzotGaz", new Vector3(-10, 17.5f, 1));
			this._azotgaz_list.Add(new_particles);
			new_particles = RenderManager.Instance.AddParticlesSystem("AzotGaz", new Vector3(10, 17.5f, 1));
			this._azotgaz_list.Add(new_particles);

			new_particles = RenderManager.Instance.AddParticlesSystem("AzotGaz", new Vector3(0, 25.5f, 1.5f));
			this._azotgaz_list.Add(new_particles);
			new_particles = RenderManager.Instance.AddParticlesSystem("AzotGaz", new Vector3(-31, 0, 1.5f));
			this._azotgaz_list.Add(new_particles);
			new_particles = RenderManager.Instance.AddParticlesSystem("AzotGaz", new Vector3(31, 0, 1.5f));
			this._azotgaz_list.Add(new_particles);

			this._azot = RenderManager.Instance.AddParticlesSystem("Azot", new Vector3(0, 0, 2));

			this._laser_list = new List<SPG_LaserBeam>(MAX_LASER);
			float scale = 1f;
			if (GlobalDatas.Instance.CurrentStage == "Stage7Screen")
				scale *= 3.5f;
			for (int i = 0; i < MAX_LASER; i++)
			{
				SPG_LaserBeam laser = new SPG_LaserBeam(
					Vector3.UnitZ, Vector3.UnitZ, scale, Color.DarkRed, Color.OrangeRed
				);
				this._laser_list.Add(laser);
			}

			this.FlameCollisionAngle = 0f;
			this.AzotActivated = false;
			this.AzotFillTheRoom = false;
			this.Phase = 1;
			this.CanCheckLaserCollision = false;
			this.CanCheckFlameCollision = false;

			this._default_hit_radius = this.HitCollision.Radius;
			this._activate_laser = false;
			this._activate_flammethrower = false;
			this._azot_duration = 0.0f;
			
			this.FlameThrowerCollision.Visible = false;
			this.LaserCollision.Visible = false;
			this.HitCollision.Visible = false;
			this.Collision.Visible = false;

			this.AI.Boss = this;
			this.AI.BossGM = (VolcanoBossScreen) ScreenManager.CurrentScreen;

			this.FlameThrowerCollision.Polygons[0].Position = new Vector3(500f);
			this.FlameThrowerCollision.Polygons[1].Position = new Vector3(500f);
			this.FlameThrowerCollision.Polygons[2].Position = new Vector3(500f);
			this.FlameThrowerCollision.Polygons[3].Position = new Vector3(500f);

			this._original_shell_transforms = new List<Matrix>(NB_SHELL);

			if (_drawable_batch != null && _drawable_batch.CurrentSPGModel != null && _drawable_batch.CurrentSPGModel.CurrentModel != null)
			{
				this._original_shell_transforms.Add(this._drawable_batch.CurrentSPGModel.CurrentModel.Bones["Boss_Volcano_Shell_0"].Transform);
				this._original_shell_transforms.Add(this._drawable_batch.CurrentSPGModel.CurrentModel.Bones["Boss_Volcano_Shell_1"].Transform);
				this._original_shell_transforms.Add(this._drawable_batch.CurrentSPGModel.CurrentModel.Bones["Boss_Volcano_Shell_2"].Transform);
				this._original_shell_transforms.Add(this._drawable_batch.CurrentSPGModel.CurrentModel.Bones["Boss_Volcano_Shell_3"].Transform);
				this._original_shell_transforms.Add(this._drawable_batch.CurrentSPGModel.CurrentModel.Bones["Boss_Volcano_Shell_4"].Transform);
				this._original_shell_transforms.Add(this._drawable_batch.CurrentSPGModel.CurrentModel.Bones["Boss_Volcano_Shell_5"].Transform);
				this._original_shell_transforms.Add(this._drawable_batch.CurrentSPGModel.CurrentModel.Bones["Boss_Volcano_Shell_6"].Transform);
				this._original_shell_transforms.Add(this._drawable_batch.CurrentSPGModel.CurrentModel.Bones["Boss_Volcano_Shell_7"].Transform);
			}
			this._shell_anim_angle = 0;

			this.Blink(0.5f, 0.8f);

			this._xp_damage_done = 0;

			if (GlobalDatas.Instance.CurrentStage == "Stage7Screen")
			{
				this.FloatLife *= 2f;
				this.MaxLife = this.FloatLife;

				Point[] laser_collision_points = new Point[5];
				laser_collision_points[0].X = 1;
				laser_collision_points[0].Y = 25;
				laser_collision_points[1].X = 1;
				laser_collision_points[1].Y = -1;
				laser_collision_points[2].X = -1;
				laser_collision_points[2].Y = -1;
				laser_collision_points[3].X = -1;
				laser_collision_points[3].Y = 25;
				laser_collision_points[4] = laser_collision_points[0];
				for (int i = 0; i < this.LaserCollision.Polygons.Count; i++)
				{
					this.LaserCollision.Polygons[i].Points = laser_collision_points;
				}
			}
			_is_slowed = false;

			this.LifeLost = this.MaxLife / 6;

			InitExplosion();
		}

		private void CustomActivity()
		{
			if (!IsActive || ScreenManager.CurrentScreen.IsPaused || _drawable_batch == null) return;
			Vector3 pos = this.Position;

			if (_activate_laser)
			{
				pos.Z = 0.1f;
				this._laser_list[0].UpdatePositionV3(
						pos + 3f * (this._drawable_batch.CurrentSPGModel.Transform.Up + this._drawable_batch.CurrentSPGModel.Transform.Right),
						pos + 50f * (this._drawable_batch.CurrentSPGModel.Transform.Up + this._drawable_batch.CurrentSPGModel.Transform.Right)
					);
				this._laser_list[1].UpdatePositionV3(
						pos + 3f * (this._drawable_batch.CurrentSPGModel.Transform.Down + this._drawable_batch.CurrentSPGModel.Transform.Left),
						pos + 50f * (this._drawable_batch.CurrentSPGModel.Transform.Down + this._drawable_batch.CurrentSPGModel.Transform.Left)
					);
				this._laser_list[2].UpdatePositionV3(
						pos + 3f * (this._drawable_batch.CurrentSPGModel.Transform.Left + this._drawable_batch.CurrentSPGModel.Transform.Up),
						pos + 50f * (this._drawable_batch.CurrentSPGModel.Transform.Left + this._drawable_batch.CurrentSPGModel.Transform.Up)
					);
				this._laser_list[3].UpdatePositionV3(
						pos + 3f * (this._drawable_batch.CurrentSPGModel.Transform.Right + this._drawable_batch.CurrentSPGModel.Transform.Down),
						pos + 50f * (this._drawable_batch.CurrentSPGModel.Transform.Right + this._drawable_batch.CurrentSPGModel.Transform.Down)
					);
			}

			if (_activate_flammethrower)
			{
				pos.Z = 0.5f;
				this._flamethrower_list[0].ForceDirection( this._drawable_batch.CurrentSPGModel.Transform.Up );
				this._flamethrower_list[0].AddGlobalPosition(pos + 4.25f * this._drawable_batch.CurrentSPGModel.Transform.Up);
				this._flamethrower_list[1].ForceDirection( -this._drawable_batch.CurrentSPGModel.Transform.Up );
				this._flamethrower_list[1].AddGlobalPosition(pos + 4.25f * this._drawable_batch.CurrentSPGModel.Transform.Down);
				this._flamethrower_list[2].ForceDirection( this._drawable_batch.CurrentSPGModel.Transform.Left );
				this._flamethrower_list[2].AddGlobalPosition(pos + 4.25f * this._drawable_batch.CurrentSPGModel.Transform.Left);
				this._flamethrower_list[3].ForceDirection( this._drawable_batch.CurrentSPGModel.Transform.Right );
				this._flamethrower_list[3].AddGlobalPosition(pos + 4.25f * this._drawable_batch.CurrentSPGModel.Transform.Right);

				if (AI.State == EnnemyState.Chasing)
				{
					this.FlameThrowerCollision.Polygons[0].Position = this.Position + 6.5f * this._drawable_batch.CurrentSPGModel.Transform.Up;
					this.FlameThrowerCollision.Polygons[1].Position = this.Position + 6.5f * this._drawable_batch.CurrentSPGModel.Transform.Down;
					this.FlameThrowerCollision.Polygons[2].Position = this.Position + 6.5f * this._drawable_batch.CurrentSPGModel.Transform.Left;
					this.FlameThrowerCollision.Polygons[3].Position = this.Position + 6.5f * this._drawable_batch.CurrentSPGModel.Transform.Right;

					this.FlameThrowerCollision.Polygons[0].RotationZ = this.RotationZ - MathHelper.PiOver2 + this.FlameCollisionAngle;
					this.FlameThrowerCollision.Polygons[1].RotationZ = this.RotationZ + MathHelper.PiOver2 + this.FlameCollisionAngle;
					this.FlameThrowerCollision.Polygons[2].RotationZ = this.RotationZ + this.FlameCollisionAngle;
					this.FlameThrowerCollision.Polygons[3].RotationZ = this.RotationZ + MathHelper.Pi + this.FlameCollisionAngle;
				}
			}

			if (this.AzotActivated)
			{
				this._azot_duration += TimeManager.SecondDifference;

				if (this._azot_duration > 2 && !this.AzotFillTheRoom)
				{
					AI.ForceState(EnnemyState.Stuck);
					this.AzotFillTheRoom = true;
					this._azot_duration = 0f;
				}
				this._azotgaz_list[0].ForceDirection(Vector3.UnitX);
				this._azotgaz_list[1].ForceDirection(Vector3.UnitX);
				this._azotgaz_list[2].ForceDirection(-Vector3.UnitX);
				this._azotgaz_list[3].ForceDirection(-Vector3.UnitX);
				this._azotgaz_list[4].ForceDirection(-Vector3.UnitY);
				this._azotgaz_list[5].ForceDirection(-Vector3.UnitY);
			}
			if (this._launch_explosion)
			{
				LaunchExplosion();
			}
		}

		public bool IsOpen()
		{
			return this._shell_anim_angle > 0f;
		}

		public bool OpenShell(bool open)
		{
			if (_drawable_batch != null)
			{
				if (open)
				{
					if (this._shell_anim_angle < MathHelper.Pi)
						this._shell_anim_angle += SHELL_ANIM_SPEED * TimeManager.SecondDifference;
					else return true;
				}
				else
				{
					if (this._shell_anim_angle > 0)
						this._shell_anim_angle -= 2 * SHELL_ANIM_SPEED * TimeManager.SecondDifference;
					else return true;
				}
				
				Matrix transform_rotation = Matrix.CreateRotationX(this._shell_anim_angle);

				this._drawable_batch.CurrentSPGModel.ModelTransforms[1] = transform_rotation * this._original_shell_transforms[5];
				this._drawable_batch.CurrentSPGModel.ModelTransforms[2] = transform_rotation * this._original_shell_transforms[1];
				this._drawable_batch.CurrentSPGModel.ModelTransforms[3] = transform_rotation * this._original_shell_transforms[3];
				this._drawable_batch.CurrentSPGModel.ModelTransforms[4] = transform_rotation * this._original_shell_transforms[2];
				this._drawable_batch.CurrentSPGModel.ModelTransforms[5] = transform_rotation * this._original_shell_transforms[4];
				this._drawable_batch.CurrentSPGModel.ModelTransforms[6] = transform_rotation * this._original_shell_transforms[6];
				this._drawable_batch.CurrentSPGModel.ModelTransforms[7] = transform_rotation * this._original_shell_transforms[7];

				this._drawable_batch.CurrentSPGModel.ModelTransforms[9] = transform_rotation * this._original_shell_transforms[0];
				return false;
			}
			return true;
		}

		public void Drop()
		{
			SP_Game.AudioManager.EmitterPosition = Position;
			SP_Game.AudioManager.Play3DSound("Boss_03_Flame_Drop_01");
			TorchEnemy torch = TorchEnemyFactory.CreateNew();
			torch.Position.X = this.Position.X;
			torch.Position.Y = this.Position.Y;
			torch.Position.Z = 0.7f;
			torch.Fire.SetPosition(torch.Position);
			torch.Collision.Visible = false;
		}

		public void ShootFront(int nb_bullet, float speed, float vertical_speed)
		{
			SP_Game.AudioManager.EmitterPosition = new Vector3(base.X, 0, base.Y);
			SP_Game.AudioManager.Play3DSound("Boss_Generic_Shot_01");
			Vector3 normal_forward = this._drawable_batch.CurrentSPGModel.Transform.Up;
			normal_forward.Normalize();
			Vector3 normal_vertical = this._drawable_batch.CurrentSPGModel.Transform.Right;
			normal_vertical.Normalize();
			for (int i = 0; i < nb_bullet; i++)
			{
				QuadrupleEnemyBullet bullet = QuadrupleEnemyBulletFactory.CreateNew();
				bullet.ShootNoSound(new Vector3(this.Position.X, this.Position.Y, 0.7f), normal_forward * speed, (i - nb_bullet / 2) * normal_vertical * vertical_speed);
			}
		}

		public void ShootRight(int nb_bullet, float speed, float vertical_speed)
		{
			Vector3 normal_forward = this._drawable_batch.CurrentSPGModel.Transform.Up;
			normal_forward.Normalize();
			Vector3 normal_vertical = this._drawable_batch.CurrentSPGModel.Transform.Right;
			normal_vertical.Normalize();
			for (int i = 0; i < nb_bullet; i++)
			{
				QuadrupleEnemyBullet bullet = QuadrupleEnemyBulletFactory.CreateNew();
				bullet.ShootNoSound(new Vector3(this.Position.X, this.Position.Y, 0.7f), normal_vertical * speed, (i - nb_bullet / 2) * normal_forward * vertical_speed);
			}
		}

		public void Shoot(int nb_bullet, Vector2 direction, Vector2 velocity)
		{
			SP_Game.AudioManager.EmitterPosition = new Vector3(base.X, 0, base.Y);
			SP_Game.AudioManager.Play3DSound("Boss_Generic_Shot_01");
			for (int i = 0; i < nb_bullet; i++)
			{
				QuadrupleEnemyBullet bullet = QuadrupleEnemyBulletFactory.CreateNew();
				bullet.ShootNoSound(new Vector3(this.Position.X, this.Position.Y, 0.7f), new Vector3(direction.X, direction.Y, 0), (i - nb_bullet / 2) * new Vector3(velocity.X, velocity.Y, 0));
			}
		}

		public void ShootInAllDirection(int nb_bullet, Vector2 speed)
		{
			SP_Game.AudioManager.EmitterPosition = new Vector3(base.X, 0, base.Y);
			SP_Game.AudioManager.Play3DSound("Boss_Generic_Shot_01");
			float x = 0, y = 0;
			for (int i = 0; i < nb_bullet; i++)
			{
				x = (float)Math.Cos(MathHelper.TwoPi * i / nb_bullet + (float)RotationZ);
				y = (float)Math.Sin(MathHelper.TwoPi * i / nb_bullet + (float)RotationZ);
				QuadrupleEnemyBullet bullet = QuadrupleEnemyBulletFactory.CreateNew();
				Vector3 new_pos = this.Position;
				new_pos.Z = 0.7f;
				bullet.ShootNoSound(new_pos, new Vector3(x * speed.X, y * speed.Y, 0));
			}
		}

		public void ChangeHitRadius(float scale)
		{
			this.HitCollision.Radius = this._default_hit_radius * scale;
			this.Collision.Circles[0].Radius = this._default_hit_radius * scale;
		}

		public void Blink(float freq, float min_val)
		{
			this._drawable_batch.CurrentSPGModel.Blink(freq, min_val);
		}

		public void StopAllLaser()
		{
			this._activate_laser = false;
			for (int i = 0; i < MAX_LASER; i++)
			{
				this._laser_list[i].SetVisibility(false);
			}
			this.CanCheckLaserCollision = false;
		}

		public void ActiveAllLaser()
		{
			this.StopAllFlameThrower();
			this._activate_laser = true;
			for (int i = 0; i < MAX_LASER; i++)
			{
				this._laser_list[i].DisplayMark(MIN_LASER_SCALE);
			}
		}

		public void LaserReady()
		{
			for (int i = 0; i < MAX_LASER; i++)
			{
				this._laser_list[i].ForceHideMark(GlobalDatas.Instance.CurrentStage == "Stage7Screen" ? 3.5f : 1f);
			}
		}

		public void StopFlameThrower(int index)
		{
			this._activate_flammethrower = false;
			if (index >= 0 && index < MAX_FLAMETHROWER)
			{
				this._flamethrower_list[index].Pause();
			}
		}

		public void StopAllFlameThrower()
		{
			for (int i = 0; i < MAX_FLAMETHROWER; i++)
			{
				this._flamethrower_list[i].Pause();
				this.FlameThrowerCollision.Polygons[i].Position = new Vector3(400f, 400, 0);
			}
		}

		public void ActiveFlameThrower(int index)
		{
			this._activate_flammethrower = true;
			if (index >= 0 && index < MAX_FLAMETHROWER)
			{
				this._flamethrower_list[index].Play();
			}
		}

		public void ActiveFlameThrowerCollision(int index)
		{
			if (index == 1)
			{
				this.FlameThrowerCollision.Polygons[0].Position = this.Position + 6.5f * this._drawable_batch.CurrentSPGModel.Transform.Up;
				this.FlameThrowerCollision.Polygons[0].RotationZ = this.RotationZ - MathHelper.PiOver2;
			}
			else if (index == 2)
			{
				this.FlameThrowerCollision.Polygons[1].Position = this.Position + 6.5f * this._drawable_batch.CurrentSPGModel.Transform.Down;
				this.FlameThrowerCollision.Polygons[1].RotationZ = this.RotationZ + MathHelper.PiOver2;
			}
			else if (index == 3)
			{
				this.FlameThrowerCollision.Polygons[2].Position = this.Position + 6.5f * this._drawable_batch.CurrentSPGModel.Transform.Left;
				this.FlameThrowerCollision.Polygons[2].RotationZ = this.RotationZ;
			}
			else if (index == 4)
			{
				this.FlameThrowerCollision.Polygons[3].Position = this.Position + 6.5f * this._drawable_batch.CurrentSPGModel.Transform.Right;
				this.FlameThrowerCollision.Polygons[3].RotationZ = this.RotationZ + MathHelper.Pi;
			}
		}

		public void ActiveAzot()
		{
			if (!this.AzotActivated)
			{
				for (int i = 0; i < MAX_DESTRUCT_OBJECT; i++)
				{
					this._azotgaz_list[i].Play();
				}
				this._azot.Play();
				this.AzotActivated = true;
				this._azot_duration = 0f;
				if (this.Phase == 1)
				{
					this._azotgaz_list[MAX_DESTRUCT_OBJECT].ForceDirection(Vector3.UnitZ);
					this._azotgaz_list[MAX_DESTRUCT_OBJECT].Play();
				}
				if (this.Phase == 2)
				{
					this._azotgaz_list[MAX_DESTRUCT_OBJECT + 1].ForceDirection(Vector3.UnitZ);
					this._azotgaz_list[MAX_DESTRUCT_OBJECT + 1].Play();
				}
				if (this.Phase == 3)
				{
					this._azotgaz_list[MAX_DESTRUCT_OBJECT + 2].ForceDirection(Vector3.UnitZ);
					this._azotgaz_list[MAX_DESTRUCT_OBJECT + 2].Play();
				}
				SP_Game.AudioManager.PlaySound("Boss_03_GasRelease_OS_01");
			}
		}

		public void StopAzot()
		{
			for (int i = 0; i < MAX_AZOT - 3; i++)
			{
				this._azotgaz_list[i].Pause();
			}
			this._azot.Pause();
		}

		public void ResetLifeLost()
		{
			this.LifeLost = this.MaxLife / 6f;
		}

		public override sealed bool HitByPlayerCollision(float fire_power)
		{
			if (AI.CanBeTouch)
			{
				((GameplayScreen)ScreenManager.CurrentScreen).ScoreManager.AddScore(this.ScorePoints, ScoreManager.ScoreType.Enemies);
				if (this._drawable_batch != null)
					this._drawable_batch.CurrentSPGModel.Hit();

				if (this.LifeLost >= fire_power)
				{
					this.LifeLost -= fire_power;
					this.FloatLife -= fire_power;
				}
				else
				{
					this.FloatLife -= this.LifeLost;
					this.LifeLost = 0;
				}

				if (this.FloatLife <= 0)
				{
					this.AI.SetDead();
					return true;
				}
			}
			return false;
		}

		public override bool HitByPlayer(float fire_power)
		{
			if (AI.CanBeTouch)
			{
				this._xp_damage_done += fire_power;
				while (this._xp_damage_done >= 5f)
				{
					this._xp_damage_done -= 5f;
					((GameplayScreen)ScreenManager.CurrentScreen).ScoreManager.AddScore(this.ScorePoints, ScoreManager.ScoreType.Enemies);
				}
				if (this._drawable_batch != null)
					this._drawable_batch.CurrentSPGModel.Hit();

				if (this.LifeLost >= fire_power)
				{
					this.LifeLost -= fire_power;
					this.FloatLife -= fire_power;
				}
				else
				{
					this.FloatLife -= this.LifeLost;
					this.LifeLost = 0;
				}

				if (this.FloatLife <= 0)
				{
					this.AI.SetDead();
					return true;
				}
			}
			return false;
		}

		public override sealed bool Hit(float fire_power)
		{
			if (AI.CanBeTouch)
			{
				this._xp_damage_done += fire_power;
				while (this._xp_damage_done >= 5f)
				{
					this._xp_damage_done -= 5f;
					((GameplayScreen)ScreenManager.CurrentScreen).ScoreManager.AddScore(this.ScorePoints, ScoreManager.ScoreType.Enemies);
				}
				if (this._drawable_batch != null)
					this._drawable_batch.CurrentSPGModel.Hit();

				if (this.LifeLost >= fire_power)
				{
					this.LifeLost -= fire_power;
					this.FloatLife -= fire_power;
				}
				else
				{
					this.FloatLife -= this.LifeLost;
					this.LifeLost = 0;
				}

				if (this.FloatLife <= 0)
				{
					this.AI.SetDead();
					return true;
				}
			}
			return false;
		}

		public override sealed bool HitByPoison(float fire_power)
		{
			if (this.FloatLife <= 0)
				return false;

			if (this.LifeLost >= fire_power)
			{
				this.LifeLost -= fire_power;
				this.FloatLife -= fire_power;
			}
			else
			{
				this.FloatLife -= this.LifeLost;
				this.LifeLost = 0;
			}

			if (this.FloatLife <= 0)
			{
				if (FT_Slowed)
				{
					if (BA_BBQ.PONDERATION_SYSTEM)
						BA_BBQ.NbFlameKills += Loot.XPReward;
					else
						BA_BBQ.NbFlameKills += 1;
				}
				else
				{
					if (BA_Slow.PONDERATION_SYSTEM)
						BA_Slow.NbEnemiesDeadByPoison += Loot.XPReward;
					else
						BA_Slow.NbEnemiesDeadByPoison += 1;
				}
				this.AI.SetDead();
				return true;
			}
			return false;
		}

		public void Kill()
		{
			if (this._drawable_batch != null)
				((GameplayScreen)ScreenManager.CurrentScreen).ScoreManager.KillEnemy(ScorePoints, this._drawable_batch.CurrentSPGModel.IsEmp, this.Position);
			else
				((GameplayScreen)ScreenManager.CurrentScreen).ScoreManager.KillEnemy(ScorePoints, false, this.Position);
			GlobalDatas.Instance.NbEnemiesDestroyed += 1;
			XVelocity = 0f;
			YVelocity = 0f;
			RotationZ = 0f;
		}

		private void CustomDestroy()
		{
			this.CanCheckLaserCollision = false;
			this.CanCheckFlameCollision = false;
			for (int i = 0; i < MAX_LASER; i++)
			{
				this._laser_list[i].Remove();
			}
			for (int i = 0; i < MAX_FLAMETHROWER; i++)
			{
				RenderManager.Instance.RemoveParticle(this._flamethrower_list[i]);
			}
			for (int i = 0; i < MAX_AZOT; i++)
			{
				RenderManager.Instance.RemoveParticle(this._azotgaz_list[i]);
			}
			RenderManager.Instance.RemoveParticle(this._azot);
		}

		private static void CustomLoadStaticContent(string contentManagerName)
		{


		}
		public override sealed void ActivateEMP()
		{
			this.AI.ActivateEMP();
		}

		public override sealed void ActivateSlow()
		{
			if (AI.CanBeTouch && !this._is_slowed)
			{
				this._is_slowed = true;
				if (_drawable_batch != null)
					this._drawable_batch.CurrentSPGModel.EnableSlow(true);
				this.AI.ActivateSlow();
				this.AI.ActivateSlowSpecial();
			}
		}

		public override sealed void DesactivateSlow()
		{
			if (this._is_slowed)
			{
				this._is_slowed = false;
				if (_drawable_batch != null)
					this._drawable_batch.CurrentSPGModel.EnableSlow(false);
				this.AI.DesactivateSlowSpecial();
			}
		}

		public void PopXP()
		{
			ChaseEnemy loot_enemy = ChaseEnemyFactory.CreateNew();
			loot_enemy.Model.Visible = false;
			((ChaseEnemy)loot_enemy).UnloadEnemyModel();
			loot_enemy.CurrentMode = EnemyMode.Loot;
			loot_enemy.Position = this.Position;
			loot_enemy.RotationZ = 0;
			loot_enemy.Z = 0.8f;
			loot_enemy.Activity();
			loot_enemy.Loot.Activate();
			loot_enemy.Loot.X = base.X;
			loot_enemy.Loot.Y = base.Y;
			loot_enemy.Loot.Z = 0.8f;
			loot_enemy.ZAcceleration = -30;
			loot_enemy.XVelocity = 5 * (float)(FlatRedBallServices.Random.NextDouble() - 0.5);
			loot_enemy.YVelocity = 5 * (float)(FlatRedBallServices.Random.NextDouble() - 0.5);
			loot_enemy.ZVelocity = 10;
			loot_enemy.Loot.Activity();
		}

		public override sealed void KilledByPlayer()
		{
			base.KilledByPlayer();

			if (this._gm == null)
				return;
			if (this._drawable_batch != null)
				this._gm.ScoreManager.KillEnemy(ScorePoints, this._drawable_batch.CurrentSPGModel.IsEmp, Position);
			else
				this._gm.ScoreManager.KillEnemy(ScorePoints, false, Position);
		}

		private void InitExplosion()
		{
			this._launch_explosion = false;
			this._explosion_timer = 0f;
			this._explosion_index = 0;
			this._explosion_position = Vector3.Zero;
			this._boss_explosion_list = new List<SPG_ParticleHandler>(MAX_EXPLOSION);
			for (int i = 0; i < MAX_EXPLOSION; i++)
			{
				this._boss_explosion_list.Add(RenderManager.Instance.AddParticlesSystem("Explosion_Boss", Vector3.Zero));
			}
		}

		public void PlayExplosion()
		{
			VolcanoBossScreen _vb_gm = (VolcanoBossScreen) ScreenManager.CurrentScreen;
			_vb_gm.CameraShake = 1.5f;
			this._launch_explosion = true;
			this._explosion_timer = 0.2f;
			this._explosion_index = 0;
			this._explosion_position = Position;
		}

		private void LaunchExplosion()
		{
			this._explosion_timer += TimeManager.SecondDifference;
			if (this._explosion_timer >= 0.2f)
			{
				this._explosion_timer = 0f;
				if (this._explosion_index < MAX_EXPLOSION)
				{
					if (this._boss_explosion_list[this._explosion_index] != null)
					{
						this._explosion_position += SPG_MathUtils.Instance.RandomVec3(new Vector3(-0.5f, -0.5f, 0.5f), new Vector3(0.5f, 0.5f, 0.5f));
						SP_Game.AudioManager.EmitterPosition = new Vector3(this._explosion_position.X, 0, this._explosion_position.Y);
						SP_Game.AudioManager.Play3DSound("Explosion");
						this._boss_explosion_list[this._explosion_index].Play(this._explosion_position);
					}
				}
				else
				{
					this._launch_explosion = false;
					if (this._drawable_batch != null)
						this._drawable_batch.Visible = false;
				}
				this._explosion_index++;
			}
		}
	}
}
