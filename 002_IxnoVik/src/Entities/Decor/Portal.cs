/*
 * Implements a teleporter decor with four collision circles cloned from a shared shape file: a
 * teleport zone, a spawn zone and two pillars. Load needs GM set first; it starts a particle
 * system, adds a 3D model and finds the partner portal among the gameplay screen's decor whose
 * Name matches LinkedPortal. Each collision call pushes players and enemies out of the pillars and
 * moves anything touching the teleport zone to the partner's SpawnZone position. Bullets are
 * handled by concrete type: they lose a bounce on entering the zone and then either teleport or
 * impact, and the pillars make them impact. CustomDestroy releases the model and particles, and
 * Destroy releases the shapes.
 */
using System;
using Microsoft.Xna.Framework;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using IxnoVik.Entities.Bullets;
using IxnoVik.Entities.Enemies;
using IxnoVik.GraphicEngine;
using IxnoVik.GlobalDataClasses;
using IxnoVik.Entities.BonusActions;
using Camera = FlatRedBall.Camera;
using Color = Microsoft.Xna.Framework.Color;


using FlatRedBall.Math.Geometry;

namespace IxnoVik.Entities.Decor
{
	/// <summary>
	/// Portals link only by name, so two portals whose LinkedPortal values name each other form a
	/// two-way pair, while one with an empty or unmatched name teleports nothing.
	/// </summary>
	public class Portal : GenericDecor, FlatRedBall.Graphics.IDestroyable
	{
        // This is made global so that static lazy-loaded content can access it.
        private static FlatRedBall.Math.Geometry.ShapeCollection CollisionFile;

		////Attachments
		//Circle
		private FlatRedBall.Math.Geometry.Circle TpZone;
        /// <summary>
        /// Exposed read-only through SpawnZone because partner portals read its position as the
        /// arrival point.
        /// </summary>
        private FlatRedBall.Math.Geometry.Circle mSpawnZone;
		/// <summary>
		/// Solid circles: players and enemies are pushed out of them, and bullets impact on them.
		/// </summary>
		private FlatRedBall.Math.Geometry.Circle Pillar1;
        private FlatRedBall.Math.Geometry.Circle Pillar2;

        /// <summary>
        /// Shared by all portals; guards the unload registration so it happens at most once until
        /// UnloadStaticContent clears mHasRegisteredUnload, and IsStaticContentLoaded makes the
        /// file load once per load/unload cycle.
        /// </summary>
        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;



        /// <summary>
        /// Forwards to GenericDecor's static, so setting it for a portal changes the name
        /// GenericDecor uses as well.
        /// </summary>
        public static string ContentManagerName
        {
            get { return GenericDecor.ContentManagerName; }
            set { GenericDecor.ContentManagerName = value; }
        }


        public FlatRedBall.Math.Geometry.Circle SpawnZone
        {
            get { return mSpawnZone; }
        }


		public Portal (string contentManagerName) : 
			this(contentManagerName, true)
		{
		}
        /// <summary>
        /// Name of the partner portal; PostInitialize resets it to empty, so it has to be assigned
        /// after initialization and before Load runs its lookup.
        /// </summary>
        public string LinkedPortal = "";


        /// <summary>
        /// Set through the GM property; Load reads its DecorInstances, so GM must be assigned
        /// before Load.
        /// </summary>
        private Screens.GameplayScreen _gm;
        /// <summary>
        /// Resolved once in Load; it stays null when no other portal carries the LinkedPortal name,
        /// and the teleport branches then do nothing.
        /// </summary>
        private Portal _linked_portal;
        /// <summary>
        /// Created in Load, then released and nulled in CustomDestroy, as is _particle.
        /// </summary>
        private NorroLor.SPG_ModelDrawableBatch _model;
        private GraphicEngine.SPG_ParticleHandler _particle;

		public Portal(string contentManagerName, bool addToManagers) : 
			base(contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;
		}



		protected override void InitializeEntity (bool addToManagers)
		{
            LoadStaticContent(ContentManagerName);



			// Each named circle is cloned so every portal owns its own shapes; a name missing from
			// the file throws a null reference here.
			TpZone = CollisionFile.Circles.FindByName("TeleportZone").Clone();
            mSpawnZone = CollisionFile.Circles.FindByName("SpawnZone").Clone();
			Pillar1 = CollisionFile.Circles.FindByName("Pillar1").Clone();
            Pillar2 = CollisionFile.Circles.FindByName("Pillar2").Clone();

			base.InitializeEntity(addToManagers);
		}

		public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers(layerToAddTo);
			// CustomInitialize hides the four circles once they are in the managers.
			CustomInitialize();
		}


		public override void Activity ()
		{
			base.Activity();
			CustomActivity();
		}

		/// <summary>
		/// After base teardown, every cloned circle is removed from the ShapeManager, then
		/// CustomDestroy releases the model and particles.
		/// </summary>
		public override void Destroy ()
		{
			base.Destroy();
            if(TpZone != null)
            {
                FlatRedBall.Math.Geometry.ShapeManager.Remove(TpZone);
            }
            if (SpawnZone != null)
            {
                FlatRedBall.Math.Geometry.ShapeManager.Remove(SpawnZone);
            }
            if (Pillar1 != null)
            {
                FlatRedBall.Math.Geometry.ShapeManager.Remove(Pillar1);
            }
            if (Pillar2 != null)
            {
                FlatRedBall.Math.Geometry.ShapeManager.Remove(Pillar2);
            }



            CustomDestroy();
		}

        public override void PostInitialize()
        {
            base.PostInitialize();


            // Reset to empty after base initialization, so any earlier link name is dropped.
            LinkedPortal = "";
        }

        /// <summary>
        /// The portal is placed at the origin, so AttachTo with relative change turns each circle's
        /// file position into its offset from the portal; restoring the portal's transform moves
        /// all four circles into place.
        /// </summary>
        public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);
			
			
			float oldRotationX = RotationX;
			RotationX = 0;
			float oldRotationY = RotationY;
			RotationY = 0;
			float oldRotationZ = RotationZ;
			RotationZ = 0;
			float oldX = X;
			X = 0;
			float oldY = Y;
			Y = 0;
			float oldZ = Z;
			Z = 0;
			

			FlatRedBall.Math.Geometry.ShapeManager.AddToLayer(TpZone, layerToAddTo);
			// Attached only when unattached, so adding the portal to the managers again does not
			// re-parent the circle.
			if (TpZone.Parent == null)
			{
				TpZone.AttachTo(this, true);
			}
            FlatRedBall.Math.Geometry.ShapeManager.AddToLayer(SpawnZone, layerToAddTo);
            if (SpawnZone.Parent == null)
            {
                SpawnZone.AttachTo(this, true);
            }
            FlatRedBall.Math.Geometry.ShapeManager.AddToLayer(Pillar1, layerToAddTo);
            if (Pillar1.Parent == null)
            {
                Pillar1.AttachTo(this, true);
            }
            FlatRedBall.Math.Geometry.ShapeManager.AddToLayer(Pillar2, layerToAddTo);
            if (Pillar2.Parent == null)
            {
                Pillar2.AttachTo(this, true);
            }

			X = oldX;
			Y = oldY;
			Z = oldZ;
			RotationX = oldRotationX;
			RotationY = oldRotationY;
			RotationZ = oldRotationZ;
		}

		
		/// <summary>
		/// Dependencies are updated before the switch to manual updates, so the attached circles
		/// keep their current positions.
		/// </summary>
		public override void ConvertToManuallyUpdated ()
		{
			base.ConvertToManuallyUpdated();
			this.ForceUpdateDependenciesDeep();
			FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);
		}

        /// <summary>
        /// Loads the portal shape file once until UnloadStaticContent runs. It registers
        /// "PortalStaticUnload" with any content manager other than the global one, so the static
        /// file is dropped when that manager unloads.
        /// </summary>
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
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("PortalStaticUnload", UnloadStaticContent);
                        mHasRegisteredUnload = true;
                    }
                }
                // shouldLoad records whether the file was absent before Load, the only case in
                // which the second registration check runs.
                bool shouldLoad = false;
                if (!FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/decor/portal/collisionfile.shcx", ContentManagerName))
                {
                    shouldLoad = true;
                }
                CollisionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/decor/portal/collisionfile.shcx", ContentManagerName);
                if (shouldLoad && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                {
                    lock (mLockObject)
                    {
                        if (!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
                        {
                            FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("PortalStaticUnload", UnloadStaticContent);
                            mHasRegisteredUnload = true;
                        }
                    }
                }


                CustomLoadStaticContent(contentManagerName);
            }


        }
        /// <summary>
        /// Clears both flags so the next LoadStaticContent reloads and registers again, then
        /// removes the collision file from the managers and drops the reference.
        /// </summary>
        public static void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
            if (CollisionFile != null)
            {
                // Passes whether the current content manager name differs from "Global".
                CollisionFile.RemoveFromManagers(ContentManagerName != "Global");
                CollisionFile = null;
            }


        }
        /// <summary>
        /// Only "CollisionFile" resolves; other names yield null.
        /// </summary>
        public static object GetStaticMember(string memberName)
        {
            switch(memberName)
            {
                case  "CollisionFile":
                    return CollisionFile;
            }
            return null;
        }


        /// <summary>
        /// No cases exist, so every name returns null.
        /// </summary>
        object GetMember(string memberName)
        {
            switch(memberName)
            {
            }
            return null;
        }

        public Screens.GameplayScreen GM
        {
            set
            {
                _gm = value;
            }
        }



        /// <summary>
        /// All four collision circles are hidden, since they only serve for collision tests.
        /// </summary>
        private void CustomInitialize()
        {
            Pillar1.Visible = false;
            Pillar2.Visible = false;
            TpZone.Visible = false;

            SpawnZone.Visible = false;
        }

		
		private void CustomActivity ()
		{
		}
		
		/// <summary>
		/// Nulls each field after release, so a second call skips what is already gone.
		/// </summary>
		private void CustomDestroy ()
		{
            if(_model != null)
            {
                RenderManager.Instance.RemoveModel(_model);
                _model = null;
            }

            if (_particle != null)
            {
                RenderManager.Instance.RemoveParticle(_particle);
                _particle = null;
            }
		}

        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }

        /// <summary>
        /// Particles sit half a unit above the portal at Z + 0.5, and the model takes the portal's
        /// position and Z rotation at unit scale. The partner search scans GM's decor list in order
        /// and keeps the first other Portal whose Name equals LinkedPortal, so with duplicate names
        /// the earliest entry wins.
        /// </summary>
        public override sealed void Load()
        {
            // A null result from AddParticlesSystem skips Play, and CustomDestroy then has no
            // particles to remove.
            _particle = RenderManager.Instance.AddParticlesSystem("Portal", new Vector3(X, Y, Z + 0.5f));
            if (_particle != null)
            {
                _particle.Play();
            }


            _model = RenderManager.Instance.AddModel("Models/Decors/Portal", RenderManager.MaterialType.NormalMap, Position, new Vector3(0, 0, RotationZ), new Vector3(1));

            for (int i = 0; i < _gm.DecorInstances.Count; ++i)
            {
                if (_gm.DecorInstances[i] is Portal && _gm.DecorInstances[i] != this && _gm.DecorInstances[i].Name == LinkedPortal)
                {
                    _linked_portal = ((Portal)_gm.DecorInstances[i]);
                    break;
                }
            }
        }

        /// <summary>
        /// Pillars push the player out first. An overlap with the teleport zone then moves the
        /// player to the partner's spawn zone, sets Z to 0.7 and plays the teleport sound.
        /// </summary>
        public override sealed void CollideAgainstPlayer(Player playerRef)
        {
            playerRef.PlayerCollision.CollideAgainstMove(Pillar1, 0, 1);
            playerRef.PlayerCollision.CollideAgainstMove(Pillar2, 0, 1);

            if (playerRef.PlayerCollision.CollideAgainst(TpZone))
            {
                if(_linked_portal != null)
                {
                    playerRef.Position = _linked_portal.SpawnZone.Position;
                    playerRef.Z = 0.7f;
                    SP_Game.AudioManager.PlaySound("Object_Teleporter_01");


                    // When BA_Nitro.NitroStart has a non-zero Z, it is moved to the arrival point;
                    // because Position now carries Z 0.7, the new value keeps a non-zero Z.
                    if(BA_Nitro.NitroStart.Z != 0)
                    {
                        BA_Nitro.NitroStart = playerRef.Position;
                    }
                }
            }
        }

        /// <summary>
        /// Enemies get the same pillar push and teleport as the player, with no sound and no nitro
        /// update.
        /// </summary>
        public override sealed void CollideAgainstEnemy(BaseEnemy enemy)
        {
            enemy.Collision.CollideAgainstMove(Pillar1, 0, 1);
            enemy.Collision.CollideAgainstMove(Pillar2, 0, 1);

            if (enemy.Collision.CollideAgainst(TpZone))
            {
                if(_linked_portal != null)
                {
                    enemy.Position = _linked_portal.SpawnZone.Position;
                    enemy.Z = 0.7f;
                }
            }
        }

        /// <summary>
        /// Handles bullets by concrete type in a fixed order: EnemyBullet, BaseBullet, BigBullet,
        /// SlowBullet, then BouncingBullet; any other bullet type passes through untouched. Every
        /// branch follows the same rule, and NbShootsInWall grows only for impacts of BaseBullet,
        /// BigBullet and BouncingBullet.
        /// </summary>
        public override sealed void CollideAgainstBullet(GenericBullet bullet)
        {
            if (bullet is EnemyBullet)
            {
                EnemyBullet b = bullet as EnemyBullet;

                if (b.Collision.CollideAgainst(TpZone))
                {
                    // A false result from DecrementBounce sends the bullet to the partner's spawn
                    // zone when a partner exists; a true result makes it impact unless it is
                    // already impacting.
                    if (!b.DecrementBounce())
                    {
                        if (_linked_portal != null)
                        {
                            b.Position = _linked_portal.SpawnZone.Position;
                        }
                    }
                    else if (!b.Impacting)
                    {
                        b.ImpactAgainstWall();
                    }
                }

                // Each pillar test is skipped for a bullet whose Impacting is already true, so
                // ImpactAgainstWall is not called on it again.
                if (!b.Impacting && b.Collision.CollideAgainst(Pillar1))
                {
                    b.ImpactAgainstWall();
                }

                if (!b.Impacting && b.Collision.CollideAgainst(Pillar2))
                {
                    b.ImpactAgainstWall();
                }
            }
            else
            {
                // BaseBullet and BigBullet expose their circle as BulletCollision, while the other
                // bullet types use Collision.
                BaseBullet b = bullet as BaseBullet;

                if (b != null)
                {
                    // Same teleport-or-impact rule as for EnemyBullet, but an impact here also
                    // counts as a shot into a wall.
                    if (b.BulletCollision.CollideAgainst(TpZone))
                    {
                        if (!b.DecrementBounce())
                        {
                            if (_linked_portal != null)
                            {
                                b.Position = _linked_portal.SpawnZone.Position;
                            }
                        }
                        else if (!b.Impacting)
                        {
                            b.ImpactAgainstWall();
                            GlobalDatas.Instance.NbShootsInWall++;
                        }
                    }

                    // The wall-shot counter rises only when a pillar actually triggers the impact.
                    if (!b.Impacting && b.BulletCollision.CollideAgainst(Pillar1))
                    {
                        b.ImpactAgainstWall();
                        GlobalDatas.Instance.NbShootsInWall++;
                    }

                    if (!b.Impacting && b.BulletCollision.CollideAgainst(Pillar2))
                    {
                        b.ImpactAgainstWall();
                        GlobalDatas.Instance.NbShootsInWall++;
                    }
                }
                else
                {
                    // BigBullet follows exactly the BaseBullet rules, including the wall-shot
                    // count.
                    BigBullet b2 = bullet as BigBullet;

                    if (b2 != null)
                    {
                        if (b2.BulletCollision.CollideAgainst(TpZone))
                        {
                            if (!b2.DecrementBounce())
                            {
                                if (_linked_portal != null)
                                {
                                    b2.Position = _linked_portal.SpawnZone.Position;
                                }
                            }
                            else if (!b2.Impacting)
                            {
                                b2.ImpactAgainstWall();
                                GlobalDatas.Instance.NbShootsInWall++;
                            }
                        }

                        if (!b2.Impacting && b2.BulletCollision.CollideAgainst(Pillar1))
                        {
                            b2.ImpactAgainstWall();
                            GlobalDatas.Instance.NbShootsInWall++;
                        }

                        if (!b2.Impacting && b2.BulletCollision.CollideAgainst(Pillar2))
                        {
                            b2.ImpactAgainstWall();
                            GlobalDatas.Instance.NbShootsInWall++;
                        }
                    }
                    else
                    {
                        // SlowBullet follows the EnemyBullet rules, with no wall-shot count.
                        SlowBullet b3 = bullet as SlowBullet;

                        if (b3 != null)
                        {
                            if (b3.Collision.CollideAgainst(TpZone))
                            {
                                if (!b3.DecrementBounce())
                                {
                                    if (_linked_portal != null)
                                    {
                                        b3.Position = _linked_portal.SpawnZone.Position;
                                    }
                                }
                                else if (!b3.Impacting)
                                {
                                    b3.ImpactAgainstWall();
                                }
                            }

                            if (!b3.Impacting && b3.Collision.CollideAgainst(Pillar1))
                            {
                                b3.ImpactAgainstWall();
                            }

                            if (!b3.Impacting && b3.Collision.CollideAgainst(Pillar2))
                            {
                                b3.ImpactAgainstWall();
                            }
                        }
                        else
                        {
                            // BouncingBullet is counted like BaseBullet; at the pillars the
                            // counter is raised before ImpactAgainstWall, which gives the same
                            // total.
                            BouncingBullet b4 = bullet as BouncingBullet;

                            if (b4 != null)
                            {
                                if (b4.Collision.CollideAgainst(TpZone))
                                {
                                    if (!b4.DecrementBounce())
                                    {
                                        if (_linked_portal != null)
                                        {
                                            b4.Position = _linked_portal.SpawnZone.Position;
                                        }
                                    }
                                    else if (!b4.Impacting)
                                    {
                                        b4.ImpactAgainstWall();
                                        GlobalDatas.Instance.NbShootsInWall++;
                                    }
                                }

                                if (!b4.Impacting && b4.Collision.CollideAgainst(Pillar1))
                                {
                                    GlobalDatas.Instance.NbShootsInWall++;
                                    b4.ImpactAgainstWall();
                                }

                                if (!b4.Impacting && b4.Collision.CollideAgainst(Pillar2))
                                {
                                    GlobalDatas.Instance.NbShootsInWall++;
                                    b4.ImpactAgainstWall();
                                }
                            }
                        }
                    }
                }
            }
        }
	
	

	}
}
