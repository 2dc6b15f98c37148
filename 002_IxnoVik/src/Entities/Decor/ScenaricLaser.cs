using System.Collections.Generic;
using FlatRedBall;
using FlatRedBall.Math;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Audio;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;
using FlatRedBall.Themes;
using FlatRedBall.AI.Pathfinding;
using FlatRedBall.IO;
using FlatRedBall.Gui;
using SpriteManager = FlatRedBall.SpriteManager;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Vector4 = Microsoft.Xna.Framework.Vector4;
using Color = Microsoft.Xna.Framework.Color;

using IxnoVik.GlobalDataClasses;
using IxnoVik.Entities.ItemManagement.Upgrades;
using IxnoVik.HUD;
using IxnoVik.Entities.Enemies;
using IxnoVik.Entities.Decor;
using NorroLor;
using IxnoVik.GraphicEngine;

// Generated Usings
using FlatRedBall.Content.AI.Pathfinding;
using NorroLor;
using FlatRedBall.Math.Splines;
using IxnoVik.Screens;
namespace IxnoVik.Entities.Decor
{
	/// <summary>
	/// Laser obstacle between two pylons. Load builds the beam, the player hit polygon and two
	/// pylon circles from Start and End. LoadSplines can then move either pylon, and CustomActivity
	/// runs the on/off cycle.
	/// </summary>
	public class ScenaricLaser : GenericDecor, IDestroyable
	{
        private SPG_LaserBeam _laser;                   //the laser beam itself

        private Polygon _laser_collision;               //colliion of the laser. (For player only. This is because of the game design, if the player enters the laser he gets hit, but its also a decor an he might hit it when rolling for example)
        private SPG_ModelDrawableBatch _first_pylon_model;      //3D Model of the pylon 1
        private Circle _first_pylon_collision;          //collision of the pylon 1
        private Spline _first_pylon_spline;             //spline of the pylon 1
      
        private SPG_ModelDrawableBatch _second_pylon_model;     //3D Model of the pylon 2
        private Circle _second_pylon_collision;         //collision of the pylon 2
        private Spline _second_pylon_spline;            //spline of the pylon 2

        private float _first_spline_timer;              //timmer of the spline 1
        private float _second_spline_timer;             //timmer of the spline 2

        private Point[] _pointArray;                    //array of point for the laser collision

        private bool _is_active;                        //whether the laser is currently active or not
        private float _active_timer;                    //timer used both to display the laser or hide it.
        private bool _preview;                          //to check whether the laser is currently previewing its activation

        /// <summary>
        /// Any value of 0 or below keeps the beam on for good. Only a positive value starts the
        /// on/off cycle.
        /// </summary>
        private float _time_active;                     //time the laser is active (managed by the level editor) (if 0, laser is always active)
        private float _time_off;                        //time the laser is inactive (managed by the level editor)
    
        public Color Color1;                            //Color 1 of the laser (set by level editor)
        public Color Color2;                            //Color 2 of the laser (set by level editor)
        public Vector3 Start;                           //Position start of the laser (set by level editor)
        public Vector3 End;                             //Position end of the laser (set by level editor)

        /// <summary>
        /// Added only to the first off period, and only when the laser cycles.
        /// </summary>
        public float Delay;                             //delay added before the first activation of the laser

        /// <summary>
        /// CustomInitialize resets this to false during AddToManagers, so it has to be set after
        /// that and before Load to take effect. When true, Load creates no laser polygon.
        /// </summary>
        public bool DangerZoneLaser;                        //is it a laser that ALWAYS act lthal when touched (without having to pressure the reset button)

        private static object mLockObject = new object();
        private static bool mHasRegisteredUnload = false;
        private static bool IsStaticContentLoaded = false;

        public static new string ContentManagerName
        {
            get
            {
                return GenericDecor.ContentManagerName;
            }
            set
            {
                GenericDecor.ContentManagerName = value;
            }
        }

        public ScenaricLaser(string contentManagerName)
            : this(contentManagerName, true)
        {
        }

        public ScenaricLaser(string contentManagerName, bool addToManagers)
            : base(contentManagerName, addToManagers)
        {
            ContentManagerName = contentManagerName;
        }

        protected override void InitializeEntity(bool addToManagers)
        {
            LoadStaticContent(ContentManagerName);
            base.InitializeEntity(addToManagers);
        }

        /// <summary>
        /// CustomInitialize runs after the base add, so its defaults overwrite any earlier values
        /// of DangerZoneLaser and _preview.
        /// </summary>
        public override void AddToManagers(Layer layerToAddTo)
        {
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
            base.Destroy();
            CustomDestroy();
        }

        public override void PostInitialize()
        {
            base.PostInitialize();
        }

        public override void AddToManagersBottomUp(Layer layerToAddTo)
        {
            base.AddToManagersBottomUp(layerToAddTo);

            // Position and rotation are zeroed, then restored from the saved copies, so the entity
            // leaves this method with the values it had after the base call.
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

        public override void ConvertToManuallyUpdated()
        {
            base.ConvertToManuallyUpdated();
            ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
        }

        /// <summary>
        /// The loaded flag is set before the lock, so a second call returns at once. The unload
        /// callback is registered at most once per load cycle and never for the global content
        /// manager.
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
                        FlatRedBallServices.GetContentManagerByName(ContentManagerName).AddUnloadMethod("ScenaricLaserStaticUnload", new FlatRedBall.Content.UnloadMethod(UnloadStaticContent));
                        mHasRegisteredUnload = true;
                    }
                }

                CustomLoadStaticContent(contentManagerName);
            }
        }

        /// <summary>
        /// Clearing both flags lets the next LoadStaticContent run again and register the unload
        /// callback anew.
        /// </summary>
        public static void UnloadStaticContent()
        {
            IsStaticContentLoaded = false;
            mHasRegisteredUnload = false;
        }

        /// collision of the laser (null for a danger zone laser)
        public Polygon LaserCollision
        {
            get
            {
                return _laser_collision;
            }
        }

        /// whether the laser is currently active or not
        public bool IsActive
        {
            get
            {
                return _is_active;
            }
        }

        /// time the laser is active (set by level editor)
        public float TimeActive
        {
            set
            {
                _time_active = value;
            }
        }

        /// time the laser is inactive (set by level editor)
        public float TimeOff
        {
            set
            {
                _time_off = value;
            }
        }

        /// Initialization logic which is execute only one time for this Entity (unless the Entity is pooled).
        /// This method is called when the Entity is added to managers. Entities which are instantiated but not
        /// added to managers will not have this method called.
        private void CustomInitialize()
        {
            _preview = false;                   // the laser won't preview its activation
            DangerZoneLaser = false;            //by default, the laser dependes on timmer etc
        }
        /// Activity logic. Called every frame. When overriding this method, make sure to call base.CustomActivity().
        /// To position Sprites, unless they are determinied in the CustomActivity method (but not added to layers with relative specified), make sure to override
        /// the AddToLayer method. Forgetting to do this will cause the bug where the Entity is added to the SpriteEditor layer.
		private void CustomActivity()
        {
            if(_first_pylon_spline != null)                                         //if the spline is set updatre the model and spline position and timers
            {
                // The spline loops. Once the timer passes Duration it restarts at 0 and the
                // overshoot is dropped: with Duration 4 and a timer reaching 4.02, the pylon jumps
                // back to the spline start.
                _first_spline_timer += TimeManager.SecondDifference;                //update timer

                if (_first_spline_timer > _first_pylon_spline.Duration)
                {
                    _first_spline_timer = 0;
                }

                // Only X and Y follow the spline. Z stays 0, the plane the pylon model was created
                // on in Load.
                var position = _first_pylon_spline.GetPositionAtTime(_first_spline_timer);  //manage model and laser position according to the spline
                _first_pylon_model.X = position.X;
                _first_pylon_model.Y = position.Y;
                _first_pylon_model.Z = 0;

                // The beam start follows pylon 1 every frame, so the beam stays attached while the
                // pylon moves.
                _laser.UpdateStart(new Vector2(position.X, position.Y));

                _first_pylon_collision.Position = position;                         //set the collision pf the pylon 1
            }

            if (_second_pylon_spline != null)                                       //if the spline is set updatre the model and spline position and timers
            {
                _second_spline_timer += TimeManager.SecondDifference;               //update timer

                if (_second_spline_timer > _second_pylon_spline.Duration)
                {
                    _second_spline_timer = 0;
                }

                var position = _second_pylon_spline.GetPositionAtTime(_second_spline_timer);    //manage model and laser position according to the spline
                _second_pylon_model.X = position.X;
                _second_pylon_model.Y = position.Y;
                _second_pylon_model.Z = 0;

                _laser.UpdateEnd(new Vector2(position.X, position.Y));

                _second_pylon_collision.Position = position;                        //set the collision pf the pylon 2
            }

            // The polygon is rebuilt only while a pylon moves. Both ends come from the pylon
            // models, so a pylon without a spline keeps its Load position.
            if (_first_pylon_spline != null || _second_pylon_spline != null)        // if one of the two spline is defined
            {
                if (_laser_collision != null)                                       //if there is a collision
                {
                    // Same corner layout as in Load, reusing _pointArray instead of allocating
                    // each frame.
                    var first_position = _first_pylon_model.Position;
                    var second_position = _second_pylon_model.Position;

                    //manage point of the collision according to new position of the end of the laser
                    _pointArray[0].X = first_position.X - 0.25f;
                    _pointArray[0].Y = first_position.Y - 0.25f;

                    _pointArray[1].X = first_position.X + 0.25f;
                    _pointArray[1].Y = first_position.Y + 0.25f;

                    _pointArray[2].X = second_position.X + 0.25f;
                    _pointArray[2].Y = second_position.Y + 0.25f;

                    _pointArray[3].X = second_position.X - 0.25f;
                    _pointArray[3].Y = second_position.Y - 0.25f;

                    // The fifth point repeats the first to close the outline.
                    _pointArray[4] = _pointArray[0];

                    // Reassigned every frame so the polygon picks up the moved points.
                    _laser_collision.Points = _pointArray;
                }
            }

            // An always-on laser has the timer at 0. It is never decremented and never goes
            // negative, so the state never flips.
            if (_active_timer > 0)          //update timer of the laser visible display according to whether its display or not
            {
                _active_timer -= TimeManager.SecondDifference;
            }

            // When a phase ends, the timer is reloaded with the length of the next phase and the
            // overshoot below zero is dropped. With _time_active 2, _time_off 3 and Delay 1, the
            // beam is off 4 s, on 2 s, off 3 s, on 2 s, and so on.
            if (_active_timer < 0)          //decision on what to do in this timer situation
            {
                if (_is_active)             //if currently active, next time is deactivated : set timer to _time_off time
                {
                    _active_timer = _time_off;
                }
                else                        //if currently deactivated, next time is activated : set timer to _time_active + remove the mark on the ground
                {
                    _active_timer = _time_active;
                    // The warning mark is cleared at the moment the beam turns on.
                    _laser.HideMark();
                }

                // Passing !_is_active before the flip shows the new state, so these two lines must
                // stay in this order.
                _laser.SetVisibility(!_is_active);      //manage visibility
                _is_active = !_is_active;               //manage boolean logic
                // Cleared so the next off phase shows the warning mark again.
                _preview = false;
            }
            else                            //if the timer isn't negative yet : manage the preview of the laser (ie display maqrk on the ground before beginning to load visibility)
            {
                // The mark is shown once, in the last second of the off phase, and _preview stops
                // it being redisplayed every frame. With _time_off under 1, it appears as soon as
                // the beam turns off.
                if (!_is_active && !_preview)                   //laser is unactive, we preview it is going to be active in 1 second
                {
                    if (_active_timer < 1)
                    {
                        _laser.DisplayMark(0.05f);
                        _preview = true;
                    }
                }
            }      
        }
        /// Destroy logic which is not covered by FRB Entity Destroy logic. Code placed here will be executed
        /// when the Entity is destroyed, which can happen manually or via clearing a Screen or Layer.
        private void CustomDestroy()
        {
            // Every resource is null-checked and then nulled, so a second call does nothing, and a
            // danger zone laser with no polygon passes through.
            if (_first_pylon_model != null)                 //destroys the pylon1 model (properly)
            {                
                RenderManager.Instance.RemoveModel(_first_pylon_model);
                _first_pylon_model = null;
            }

            if (_second_pylon_model != null)                //destroys the pylon2 model (properly)
            {
                RenderManager.Instance.RemoveModel(_second_pylon_model);
                _second_pylon_model = null;
            }
			
			if(_laser != null)                              //destroys the laser object
            {
                _laser.Remove();
                _laser = null;
            }

            if(_laser_collision != null)                    //destroys the laser collision (with ShapeManager, used for player ONLY)
            {
                ShapeManager.Remove(_laser_collision);
                _laser_collision = null;
            }

            if(_first_pylon_collision != null)              //destroys the collision of the first pylon
            {
                ShapeManager.Remove(_first_pylon_collision);
                _first_pylon_collision = null;
            }

            if (_second_pylon_collision != null)            //destroys the collision of the second pylon
            {
                ShapeManager.Remove(_second_pylon_collision);
                _second_pylon_collision = null;
            }
        }
        /// Load static content. This method is called only once for this Entity as well as its dervied types.
		private static void CustomLoadStaticContent(string contentManagerName)
        {
        }
        /// public sealed function of the entity Load method
		public sealed override void Load()
        {
            //instantiate laser beam
            _laser = new SPG_LaserBeam(Start, End, 0.5f, Color1, Color2);
            _laser.SetHeight(1);      //set the laser height

            // Only non danger zone lasers get a polygon for the player. It is added to
            // ShapeManager, so CustomDestroy removes it there.
            if(!DangerZoneLaser)
            {
                //instantiate laser collision
                _laser_collision = ShapeManager.AddPolygon();


                // Four corners plus a closing copy of the first, each corner offset 0.25 on both
                // axes. With Start (0, 0) and End (10, 0): (-0.25, -0.25), (0.25, 0.25), (10.25,
                // 0.25), (9.75, -0.25), then (-0.25, -0.25) again.
                _pointArray = new Point[5];

                //Manage position of the laser along its starting point and ending point, according to game agreements
                _pointArray[0].X = Start.X - 0.25f;
                _pointArray[0].Y = Start.Y - 0.25f;

                _pointArray[1].X = Start.X + 0.25f;
                _pointArray[1].Y = Start.Y + 0.25f;

                _pointArray[2].X = End.X + 0.25f;
                _pointArray[2].Y = End.Y + 0.25f;

                _pointArray[3].X = End.X - 0.25f;
                _pointArray[3].Y = End.Y - 0.25f;

                _pointArray[4] = _pointArray[0];

                _laser_collision.Points = _pointArray;          //set the points of the collision

                _laser_collision.Z = 0.7f;
                _laser_collision.Visible = false;               //set visibility to false, for display
            }
            else
            {
                // LaserCollision then returns null, and CustomDestroy skips the removal.
                _laser_collision = null;
            }
            //create model ofthe pylon 1
            _first_pylon_model = RenderManager.Instance.AddModel("Models/Decors/Laser_Pylon", RenderManager.MaterialType.Lambert,         //create model
                                                        new Vector3(Start.X, Start.Y, 0), new Vector3(0, 0, 0), new Vector3(1f));
            // Both pylon circles are made for every laser, danger zone or not. They sit at Start
            // and End until a spline moves them.
            _first_pylon_collision = ShapeManager.AddCircle();                                                                              //create circle collision
            _first_pylon_collision.Radius = 1;                                                                                              //set circle radius
            _first_pylon_collision.X = Start.X;                                                                                             //set circle position
            _first_pylon_collision.Y = Start.Y;
            _first_pylon_collision.Visible = false;                                                                                         //set visibility to false for display

            //create model ofthe pylon 2
            _second_pylon_model = RenderManager.Instance.AddModel("Models/Decors/Laser_Pylon", RenderManager.MaterialType.Lambert,        //create model
                                                        new Vector3(End.X, End.Y, 0), new Vector3(0, 0, 0), new Vector3(1f));
            _second_pylon_collision = ShapeManager.AddCircle();                                                                             //create circle collision
            _second_pylon_collision.Radius = 1;                                                                                             //set circle radius
            _second_pylon_collision.X = End.X;                                                                                              //set circle position
            _second_pylon_collision.Y = End.Y;
            _second_pylon_collision.Visible = false;                                                                                        //set visibility to false for display
			
            //update timers of the laser and visibility according to time parameters set in level editor

            if (_time_active > 0)
            {
                // The first off period is lengthened by Delay: _time_off 3 and Delay 1.5 give the
                // first activation after 4.5 s.
                _active_timer = _time_off + Delay;
                _is_active = false;
            }
            else
            {
                // A timer of 0 means CustomActivity never switches the beam.
                _is_active = true;                                                                                                          //if the laser is always active set it active forever
                _active_timer = 0;
            }

            // The beam starts hidden when cycling and visible when always on.
            _laser.SetVisibility(_is_active);
        }
        /// Spline loading function. Called by level editor after load each spline according to name string set by level editor
        /// <param name="spline_name1"> Spline name of the first spline (the one attached to pylon 1)</param>
        /// <param name="spline_name2"> Spline name of the second spline (the one attached to pylon 2)</param>
        public void LoadSplines(string spline_name1, string spline_name2)
        {
            // Must run after Load, since CustomActivity moves _first_pylon_model and the beam once
            // a spline is set. A null name leaves the pylon still, and the cast requires the
            // current screen to be a GameplayScreen.
            if(spline_name1 != null)            //set spline 1 if defined
            {
                var current_screen = (GameplayScreen)ScreenManager.CurrentScreen;
                // If the lookup yields null, the pylon stays at Start.
                _first_pylon_spline = current_screen.SplineList.FindByName(spline_name1);     //search in the current screen, according to spline naming system,

                if (_first_pylon_spline != null)                                                              //if the spline exists in the screen
                {
                    //prepare the spline
                    _first_pylon_spline.CalculateVelocities();
                    // Velocities and accelerations are computed before GetPositionAtTime is used.
                    // Resetting the timer makes movement begin at the spline start.
                    _first_pylon_spline.CalculateAccelerations();
                    _first_spline_timer = 0;
                }
            }            

            if (spline_name2 != null)           //set spline 2 if defined
            {
                var current_screen = (GameplayScreen)ScreenManager.CurrentScreen;
                 // Same rules as spline 1: a null result leaves pylon 2 at End.
                 _second_pylon_spline = current_screen.SplineList.FindByName(spline_name2);  //search in the current screen, according to spline naming system,

                if (_second_pylon_spline != null)                                                              //if the spline exists in the screen
                {
                    //prepare the spline
                    _second_pylon_spline.CalculateVelocities();
                    _second_pylon_spline.CalculateAccelerations();
                    _second_spline_timer = 0;
                }
            }
        }
        /// Public sealed function to collide against the player entity
        public sealed override void CollideAgainstPlayer(Player playerRef)
        {
            // Pylons block the player whether the beam is on or off. Blocking uses
            // PlayerCollision, while damage below uses HitCollision.
            _first_pylon_collision.CollideAgainstMove(playerRef.PlayerCollision, 1, 0);     //manage collision of the player and pylon 1

            _second_pylon_collision.CollideAgainstMove(playerRef.PlayerCollision, 1, 0);    //manage collision of the player and pylon 2

            // Damage applies only while the beam is on and the player is active.
            if (_is_active)                                                                //if the laser is activated
            {
                if (playerRef.IsActive)                                                     //if player is active
                {
                    if (_laser_collision.CollideAgainst(playerRef.HitCollision))            //if the player enters the laser
                    {
                        playerRef.GotHit();                                                 //the player gets hit
                    }
                }
            }
        }
        /// Public sealed function to desir el collision and attack zone againt an enemy entity.
        /// The firsr collision desired is laser VS enemy : if there is a collision damage are inflcted to the enemy by the laser
        /// The second and third collisions are collisions between enemyl and the pylons
        /// <param name="enemy"> the enemy concerned by the collision.</param>
        public sealed override void CollideAgainstEnemy(BaseEnemy enemy)
        {
            // Inactive enemies are neither damaged by the beam nor blocked by the pylons.
            if (enemy.IsActive)
            {
                if (_is_active)
                {
                    if (enemy.Collision.CollideAgainst(_laser_collision))
                    {
                        // Applied again on every call while the enemy stays in the active beam.
                        enemy.HitByPlayer(20); 
                    }
                }

                _first_pylon_collision.CollideAgainstMove(enemy.Collision, 1, 0);
                _second_pylon_collision.CollideAgainstMove(enemy.Collision, 1, 0);
            }
        }
    }
}
