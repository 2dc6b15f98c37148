#if ANDROID || IOS
#define REQUIRES_PRIMARY_THREAD_LOADING
#endif
using System;
using System.Collections.Generic;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using FlatRedBall.Content;
using IxnoVik.Entities.AI;
using IxnoVik.Entities.Bullets;
using IxnoVik.Entities.Loots;
using IxnoVik.Factories;
using IxnoVik.GraphicEngine;
using NorroLor;

using Microsoft.Xna.Framework;
using Math = System.Math;

namespace IxnoVik.Entities.Decor
{
	public class ProgressiveDoorSwitch : GenericDecor, IDestroyable
	{
		// This is made global so that static lazy-loaded content can access it.
		public static new string ContentManagerName
		{
			get { return GenericDecor.ContentManagerName; }
			set { GenericDecor.ContentManagerName = value; }
		}
		static object mLockObject = new object();
		static bool mHasRegisteredUnload = false;
		static bool IsStaticContentLoaded = false;
        private static ShapeCollection CollisionFile;

        //Colliison
        private Polygon SwitchCol;
        private Polygon Collision;

        //Model
        private SPG_ModelDrawableBatch _model;

        //Ref
        private ProgressiveDoor _door_ref;
        private Screens.GameplayScreen _gm;

        // si il a été touché, false si il ne l'a pas été
        private float _blink_timer;
        public bool IsHit;
        public bool Activ;

		private void CustomInitialize()
		{
            _blink_timer = 0f;
            Activ = true;
            IsHit = false;
		}
		private void CustomActivity()
		{
            if (_blink_timer > 0f)
            {
                _blink_timer -= TimeManager.SecondDifference;
                if (_blink_timer < 0f)
                {
                    _model.CurrentSPGModel.EnableSelfIllumeMap(false);
                    _blink_timer = 0f;
                }
            }
		}
		
		private void CustomDestroy()
		{
            if (_model != null)
            {
                RenderManager.Instance.RemoveModel(_model);
                _model = null;
            }
		}
        private static void CustomLoadStaticContent(string contentManagerName)
        {

        }
	
        #region Variables
        // Variables introduced in Glue
        public string LinkedGate = "Gate";
        #endregion

        #region Propriété
        public SPG_ModelDrawableBatch Model
        {
            get { return _model; }
            set { _model = value;}
        }
        public IxnoVik.Screens.GameplayScreen GM
        {
            set { _gm = value; }
        }
        #endregion

        #region Méthodes
        public sealed override void Load()
        {
            _model = RenderManager.Instance.AddModel("Models/Decors/Switch", RenderManager.MaterialType.EnnemyLambert, this.Position, new Vector3(0f, 0f, this.RotationZ), new Vector3(0.5f));
            _model.CurrentSPGModel.EnableSelfIllumeMap(false);

            for (int i = 0; i < _gm.DecorInstances.Count; i++)
            {
                if (_gm.DecorInstances[i] is ProgressiveDoor)
                {
                    if (_gm.DecorInstances[i].Name == LinkedGate)
                    {
                        _door_ref = (ProgressiveDoor)_gm.DecorInstances[i];
                        break;
                    }
                }
            }
        }
        public sealed override void CollideAgainstPlayer(Player playerRef)
        {
            SwitchCol.CollideAgainstMove(playerRef.PlayerCollision, 1.0f, 0.0f);
            this.Collision.CollideAgainstMove(playerRef.PlayerCollision, 1.0f, 0.0f);

        }
        public sealed override void CollideAgainstBullet(GenericBullet bullet)
        {
            if (bullet.ManageCollision(SwitchCol))
            {
                this.ActiveSwitch();
                _model.CurrentSPGModel.EnableSelfIllumeMap(true);
                _blink_timer = 0.1f;
            }
            bullet.ManageCollision(this.Collision);
        }
        public sealed override void CollideAgainstEnemy(Entities.Enemies.BaseEnemy enemy)
        {
            SwitchCol.CollideAgainstMove(enemy.Collision, 1.0f, 0.0f);
            Collision.CollideAgainstMove(enemy.Collision, 1.0f, 0.0f);
        }

        public void ActiveSwitch()
        {
            if (Activ)
            {
                IsHit = true;
                if (_door_ref != null)
                {
                    _door_ref.SwitchHit();
                    _model.CurrentSPGModel.EnableSelfIllumeMap(true);
                    _blink_timer = 0.1f;
                }
            }
        }

        public bool CanBeActivated(IxnoVik.Entities.Player playerRef)
        {
            Vector3 between = this.Position - playerRef.Position;

            if (between.Length() > 2.5f)
                return false; 
            
            between.Normalize();

            return Math.Acos(Vector3.Dot(between, playerRef.TransformationMatrix.Up)) < MathHelper.PiOver4;
        }
        #endregion

		/// <summary>
		/// Creates a new ProgressiveDoorSwitch object and places it in the CurrentScreen's managers.
		/// </summary>
		public ProgressiveDoorSwitch(string contentManagerName) : 
			this(contentManagerName, true)
		{

		}

		public ProgressiveDoorSwitch(string contentManagerName, bool addToManagers) : 
			base(contentManagerName, addToManagers)
		{
			ContentManagerName = contentManagerName;
		}

		protected override void InitializeEntity(bool addToManagers)
		{
			LoadStaticContent(ContentManagerName);
            SwitchCol = CollisionFile.Polygons.FindByName("SwitchCol").Clone();
            Collision = CollisionFile.Polygons.FindByName("Collision").Clone();

			base.InitializeEntity(addToManagers);
		}
		
		public override void AddToManagers (FlatRedBall.Graphics.Layer layerToAddTo)
		{
            LayerProvidedByContainer = layerToAddTo;
			base.AddToManagers(layerToAddTo);
			CustomInitialize();
		}
		
		
		
		
		
		
		
		
		
		
		public override void Activity()
		{
			// We do this first because some of the other
			// activity functions rely on the collision
			// information.
			base.Activity();


			CustomActivity();


		}

		public override void Destroy()
		{
			base.Destroy();


            if (this.SwitchCol != null)
            {
                ShapeManager.Remove(this.SwitchCol);
            }
            if (this.Collision != null)
            {
                ShapeManager.Remove(this.Collision);
               
            }
			CustomDestroy();
		}

        public override void PostInitialize ()
        {
            base.PostInitialize();
            LinkedGate = "Gate";
            this.SwitchCol.Visible = false;
            this.Collision.Visible = false;
        }

		public override void AddToManagersBottomUp (FlatRedBall.Graphics.Layer layerToAddTo)
		{
			base.AddToManagersBottomUp(layerToAddTo);
			// Forces us to ignore the Z position of the entity.
			// AddToManagers will automatically take the Z position
			// set in Glue/CreateAndAdd and apply it to the entity so
			// that things in front/behind the entity can appear above/below it.
			// You can disable this functionality under Screens (expand Gameplay)/
			// Entities, select the entity, change UsesLayerZ to False, and save
			// changes.
			float storeZ = RotationX;
			float storeRy = RotationY;
			float storeRz = RotationZ;
            float storeX = X;
            float storeY = Y;
            float storeZ1 = Z;

            X = 0;
            Y = 0;
            Z = 0;

            RotationX = 0;
            RotationY = 0;
            RotationZ = 0;
            ShapeManager.AddToLayer(this.SwitchCol, layerToAddTo);
			this.SwitchCol.Visible = false;
			if (this.SwitchCol.Parent == null)
			{
				this.SwitchCol.AttachTo(this, true);
			}
            ShapeManager.AddToLayer(this.Collision, layerToAddTo);
			this.Collision.Visible = false;
			if (this.Collision.Parent == null)
			{
				this.Collision.AttachTo(this, true);
			}
            this.X = storeX;
            this.Y = storeY;
            this.Z = storeZ1;
			this.RotationX = storeZ;
			this.RotationY = storeRy;
			this.RotationZ = storeRz;
		}
		
		public override void ConvertToManuallyUpdated()
		{ 
			base.ConvertToManuallyUpdated();
			this.ForceUpdateDependenciesDeep();
			FlatRedBall.SpriteManager.ConvertToManuallyUpdated(this);

		}
		
		public static void LoadStaticContent(string contentManagerName)
		{
			ContentManagerName = contentManagerName;
			if (IsStaticContentLoaded == false)
			{
				IsStaticContentLoaded = true;
                lock (mLockObject)
                {
				    if(!mHasRegisteredUnload && ContentManagerName != FlatRedBall.FlatRedBallServices.GlobalContentManager)
				    {
					    FlatRedBall.FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("ProgressiveDoorSwitchStaticUnload", UnloadStaticContent);
					    mHasRegisteredUnload = true;
				    }
                }
				{
					bool registerUnload = false;
					if (!FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/decor/progressivedoorswitch/collisionfile.shcx", ContentManagerName))
					{
						registerUnload = true;
					}
					CollisionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"content/entities/decor/progressivedoorswitch/collisionfile.shcx", ContentManagerName);
					if (registerUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
					{
						lock (mLockObject)
						{
							if(!mHasRegisteredUnload && ContentManagerName != FlatRedBallServices.GlobalContentManager)
							{
								FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("ProgressiveDoorSwitchStaticUnload", UnloadStaticContent);
								mHasRegisteredUnload = true;
							}
						}
					}
				}
				CustomLoadStaticContent(contentManagerName);
			}
		}

		public static new void UnloadStaticContent()
		{
			IsStaticContentLoaded = false;
			mHasRegisteredUnload = false;
            if (CollisionFile != null)
            {

                CollisionFile.RemoveFromManagers(clearAssociatedContent: ContentManagerName != "Global");
                CollisionFile = null;
            }

		}

        public static new object GetStaticMember(string memberName)
        {
            switch(memberName)
            {
                case "CollisionFile":
                    return CollisionFile;
            }
            return null;
        }
        object GetMember(string memberName)
        {
            switch(memberName)
            {
            }
            return null;
        }
	}
}
