/*
 * Plays two short scripted 3D scenes on a static background: a build sequence and an idle
 * sequence, each started by a debug key. CustomInitialize loads the renderer defaults and the
 * background, along with the lights, particles and lava read from its map file, then the models
 * and particle handlers kept in fields. Each frame CustomActivity first advances the CineState
 * machine in RefreshCine, which sets the camera, positions, velocities, visibility and arm poses
 * from countdown timers. UpdateFred then adds hovering, arm swing and reactor placement on top.
 * Every arm pose is a rotation multiplied onto bone transforms saved at load, so rotations never
 * accumulate.
 */
#define MinorScreens
using System;
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using IxnoVik.GraphicEngine;
using NorroLor;
using IxnoVik.LevelEditor.Objects;

namespace IxnoVik.Screens
{
	public partial class CinematicScreen
	{
        private SPG_ModelDrawableBatch _background_batch;
        
        private SPG_ModelDrawableBatch _bob_batch;
        /// <summary>
        /// Three scrap models, each shown in turn while the build sequence runs; all start hidden.
        /// </summary>
        private SPG_ModelDrawableBatch _junk_batch_1;
        private SPG_ModelDrawableBatch _junk_batch_2;
        private SPG_ModelDrawableBatch _junk_batch_3;

        private SPG_ModelDrawableBatch _fred_batch;
        /// <summary>
        /// Captured once in AddBobAndFred. ModelTransforms slot 1 is always built on the left one
        /// and slot 2 on the right one.
        /// </summary>
        private Matrix _original_left_arm_transform;
        private Matrix _original_right_arm_transform;

        /// <summary>
        /// The reactor follows _fred_batch every frame through UpdateFred; the building effect
        /// plays from the end of Play until FastForward finishes.
        /// </summary>
        private SPG_ParticleHandler _fred_reactor;
        private SPG_ParticleHandler _building_effect;

        /// <summary>
        /// States form two chains: Init, Play, FastForward, Check, ItsAlive, Done for the build
        /// sequence, and Init2, Idle, FredAppearance, Bong, Done for the idle sequence. Each Init
        /// state resets what its chain changes, so a chain can be restarted from any state.
        /// </summary>
        private enum CineState
        {
            Init,
            Play,
            FastForward,
            Check,
            ItsAlive,
            Init2,
            Idle,
            FredAppearance,
            Bong,
            Done
        }

        private CineState _state;
        /// <summary>
        /// _state_timer counts down seconds within the current state and is reloaded on each
        /// transition; _tp_timer is the separate 0.3 s countdown between position jumps in
        /// FastForward.
        /// </summary>
        private float _state_timer;
        private float _tp_timer;
        /// <summary>
        /// Multiplies the frequency of the hover and arm oscillations; FastForward sets 5 so they
        /// run five times as fast.
        /// </summary>
        private float _speed;
        /// <summary>
        /// When true, UpdateFred swings both arms every frame; states that pose the arms themselves
        /// clear it so UpdateFred doesn't overwrite their poses.
        /// </summary>
        private bool _animated_arms;

        // Custom
        private void CustomInitialize()
        {
            // Starting in Done keeps the scene still until NumPad1 or NumPad2 is pushed. With
            // _speed 0 the oscillations in UpdateFred freeze at time zero: Z = 0.05·1 + 0.4 =
            // 0.45, left arm -1 + 0.5 = -0.5 rad, right arm -1 + 0.5·sin 0 = -1 rad.
            _state = CineState.Done;
            _speed = 0f;

            RenderManager.Instance.Load(false, false); // Load default content
            
            //  Degrees to Radian : x = a * Math.PI/180
            Renderer.Camera.Position = new Vector3(2.7f, -3.1f, 3.2f);
            // The camera is turned toward the origin with Z as up, and its up vector is then read
            // back from that rotation so the two agree.
            Renderer.Camera.SetLookAtRotationMatrix(new Vector3(0, 0, 0), Vector3.UnitZ);
            Renderer.Camera.UpVector = Renderer.Camera.RotationMatrix.Up;
            Renderer.Camera.FieldOfView = 0.8f; // Relative to 45 degres, can be negative.

            // AddBobAndFred must run before any non-Done state, since RefreshCine and UpdateFred
            // use the batches and particle handlers it stores.
            LoadBackgroundAndMap();
            AddBobAndFred();
        }

        private void CustomActivity(bool firstTimeCalled)
        {
            // RefreshCine runs first so that UpdateFred's hover height and arm swing are applied
            // after this frame's state changes.
            RefreshCine();
            UpdateFred();

            // Debug : Used to trigger all animations
            if (FlatRedBall.Input.InputManager.Keyboard.KeyPushed(Microsoft.Xna.Framework.Input.Keys.NumPad1))
            {
                // A key push only sets the state; the matching Init case runs in the next frame's
                // RefreshCine.
                _state = CineState.Init;
            }

            if (FlatRedBall.Input.InputManager.Keyboard.KeyPushed(Microsoft.Xna.Framework.Input.Keys.NumPad2))
            {
                _state = CineState.Init2;
            }
        }

        private void CustomDestroy()
        {

        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {

        }

        // ------ LOADERS ------

        private void LoadBackgroundAndMap()
        {
            // First, we load the background
            _background_batch = RenderManager.Instance.AddModel(
                "Models/Cinematics/Intro_Shot1/Intro_Shot1",
                RenderManager.MaterialType.NormalMap,
                new Vector3(0, 0, 0), Vector3.Zero, new Vector3(1)
            );

            // One catch swallows any exception in this block, such as a missing file, bad XML or a
            // failed cast. Lights and particle systems added before the failure stay in place, and
            // UpdateRender is not called.
            try
            {
                // Then, we load the lights on it
                System.IO.Stream fileStream = TitleContainer.OpenStream("Content/Models/Cinematics/Intro_Shot1/Intro_Shot1.MAP");
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(DraleTor.LE_Map));
                DraleTor.LE_Map Map = (DraleTor.LE_Map) serializer.Deserialize(fileStream);
                fileStream.Close();

                for (int i = 0; i < Map.ObjectList.Count; i++)
                {
                    switch (Map.ObjectList[i].ObjectType)
                    {
                        case DraleTor.LE_Map.MapObject.MapObject_Light:
                            DraleTor.Objects.LE_Light Light = (DraleTor.Objects.LE_Light)Map.ObjectList[i];
                            // Each map light's Z is raised by MazeDatas.MazeCell.HEIGHT_OFFSET
                            // before it is added.
                            RenderManager.Instance.AddLight(new Vector3(Light.PositionX, Light.PositionY, Light.PositionZ + MazeDatas.MazeCell.HEIGHT_OFFSET),
                                    new Color(Light.R, Light.G, Light.B), Light.Attenuation);
                            break;

                        case DraleTor.LE_Map.MapObject.MapObject_Particles:
                            DraleTor.Objects.LE_ParticleSystem Particle = (DraleTor.Objects.LE_ParticleSystem)Map.ObjectList[i];
                            // The returned handler is started but not kept in a field.
                            SPG_ParticleHandler particulator = RenderManager.Instance.AddParticlesSystem(Particle.ParticleName, Particle.Position);
                            particulator.Play();
                            break;

                        case DraleTor.LE_Map.MapObject.MapObject_Lava:
                            // If the element's runtime type isn't
                            // IxnoVik.LevelEditor.Objects.LE_Lava, this cast throws and the catch
                            // ends the loop.
                            IxnoVik.LevelEditor.Objects.LE_Lava Lava = (IxnoVik.LevelEditor.Objects.LE_Lava)(object)Map.ObjectList[i];
                            Lava.Build();
                            break;

                        default:
                            break;
                    }
                }

                // Called once, after every map object has been added, with the whole map.
                RenderManager.Instance.RendererBatch.LightRenderer.UpdateRender(Map);
            }
            catch
            {
                // Just map loading failed, We'll just skip this step
            }
        }

        /// <summary>
        /// Creates the three scrap models hidden, the building particle effect without starting it,
        /// both character models, and the reactor effect, which plays at once and is kept alive.
        /// </summary>
        private void AddBobAndFred()
        {
            // Junk pieces
            _junk_batch_1 = RenderManager.Instance.AddModel(
                "Models/Cinematics/Intro_Shot1/Scrap1",
                RenderManager.MaterialType.NormalMap,
                new Vector3(0, 0, 0), new Vector3(0, 0, 0), new Vector3(1)
            );

            _junk_batch_2 = RenderManager.Instance.AddModel(
                "Models/Cinematics/Intro_Shot1/Scrap2",
                RenderManager.MaterialType.NormalMap,
                new Vector3(0, 0, 0), new Vector3(0, 0, 0), new Vector3(1)
            );

            _junk_batch_3 = RenderManager.Instance.AddModel(
                "Models/Cinematics/Intro_Shot1/Scrap3",
                RenderManager.MaterialType.NormalMap,
                new Vector3(0, 0, 0), new Vector3(0, 0, 0), new Vector3(1)
            );

            _junk_batch_1.Visible = false;
            _junk_batch_2.Visible = false;
            _junk_batch_3.Visible = false;

            // Created at the origin; only played when Play ends.
            _building_effect = RenderManager.Instance.AddParticlesSystem("Fred_Building", new Vector3(0, 0, 0));

            // Bob
            _bob_batch = RenderManager.Instance.AddModel(
                "Models/Hero/Hero_FPP",
                RenderManager.MaterialType.NormalMap,
                new Vector3(0, 0, +0.2f), new Vector3(0, 0, -1.5707964f), new Vector3(1)
            );

            // Fred
            _fred_batch = RenderManager.Instance.AddModel(
                "Models/Fred/Fred",
                RenderManager.MaterialType.NormalMap,
                new Vector3(0, 1.5f, 0.2f), new Vector3(0, 0, 0), new Vector3(1)
            );

            // Save bones, also add the reactor effect
            _original_left_arm_transform = _fred_batch.CurrentSPGModel.CurrentModel.Bones["Left_Arm"].Transform;
            // Both bone transforms are read before any ModelTransforms slot is written, so they
            // hold the unposed arms that every later pose builds on.
            _original_right_arm_transform = _fred_batch.CurrentSPGModel.CurrentModel.Bones["Right_Arm"].Transform;

            _animated_arms = true;

            _fred_reactor = RenderManager.Instance.AddParticlesSystem("Fred_Reactor_Small", new Vector3(0, 0, 0));
            // UpdateFred moves this handler to the model every frame.
            _fred_reactor.KeepAlive = true;
            _fred_reactor.Play();
        }

        private void RefreshCine()
        {
            // Init and Init2 set up their sequence within one frame and hand over to a timed
            // state. Each timed state subtracts the frame time from _state_timer and moves on once
            // it drops below zero.
            switch(_state)
            {
                default:
                    break;

                // ---- Fred & Bob ----

                case CineState.Init:
                    //  Degrees to Radian : x = a * Math.PI/180
                    Renderer.Camera.Position = new Vector3(2.7f, -3.1f, 3.2f);
                    Renderer.Camera.SetLookAtRotationMatrix(new Vector3(0, 0, 0), Vector3.UnitZ);
                    Renderer.Camera.UpVector = Renderer.Camera.RotationMatrix.Up;
                    Renderer.Camera.FieldOfView = 0.8f; // Relative to 45 degres, can be negative.

                    // Resets everything the sequence changes: the camera altered by Init2, the
                    // rotations, velocities, visibility and arm mode. A replay therefore starts
                    // from the same pose.
                    _bob_batch.Visible = false;
                    _fred_batch.X = 1.6f;
                    _fred_batch.Y = 1.8f;
                    _fred_batch.RotationZ = (float)(45f * System.Math.PI / 180f);
                    _fred_batch.RotationX = 0f;
                    _fred_batch.RotationY = 0f;
                    _animated_arms = true;

                    _fred_batch.YVelocity = 0f;
                    _fred_batch.XVelocity = 0f;
                    _fred_batch.RotationZVelocity = 0f;
                    _fred_batch.Visible = true;
                    _fred_reactor.Play();

                    _junk_batch_1.Visible = true;
                    _junk_batch_2.Visible = false;
                    _junk_batch_3.Visible = false;

                    // Play lasts 5 s; for the first 3 s nothing changes and the thresholds below
                    // then pick the motion.
                    _state_timer = 5f;
                    _speed = 1f;
                    _state = CineState.Play;
                    break;

                case CineState.Play:
                    _state_timer -= FlatRedBall.TimeManager.SecondDifference;

                    // The lowest threshold is tested first, so the smallest one the timer is under
                    // wins. Counting down from 5: from 2 to 1.75 the model slides at (-1, -1) per
                    // second and spins at -720° per second with arms still. From 1.75 to 1 the
                    // spin stops. Under 1 all motion stops and the arm swing resumes.
                    if (_state_timer < 1.0f)
                    {
                        _fred_batch.YVelocity = 0f;
                        _fred_batch.XVelocity = 0f;
                        _fred_batch.RotationZVelocity = 0f;

                        _animated_arms = true;
                    }

                    else if (_state_timer < 1.75f)
                    {
                        _fred_batch.RotationZVelocity = 0f;
                    }

                    else if (_state_timer < 2.0f)
                    {
                        _fred_batch.YVelocity = -1f;
                        _fred_batch.XVelocity = -1f;
                        _fred_batch.RotationZVelocity = (float)(-720f * System.Math.PI / 180f);

                        _animated_arms = false;
                    }

                    // Leaving Play starts the building effect and five-times speed; _tp_timer 0.3
                    // puts the first jump 0.3 s in.
                    if (_state_timer < 0f)
                    {
                        _building_effect.Play();

                        _state_timer = 5.0f;
                        _speed = 5.0f;
                        _tp_timer = 0.3f;
                        _state = CineState.FastForward;
                    }

                    break;

                case CineState.FastForward:
                    _state_timer -= FlatRedBall.TimeManager.SecondDifference;
                    _tp_timer -= FlatRedBall.TimeManager.SecondDifference;

                    // Both timers must be below zero. Once _state_timer passes zero, the exit
                    // waits for the current jump interval to run out, so FastForward lasts from 5
                    // s to about 5.3 s.
                    if (_state_timer < 0f && _tp_timer < 0f)
                    {
                        // Buildind done !

                        _junk_batch_1.Visible = false;
                        _junk_batch_2.Visible = false;
                        _junk_batch_3.Visible = false;

                        _building_effect.Pause();

                        _bob_batch.Visible = true;
                        // Self-illumination on the _bob_batch model is off from here until Check
                        // turns it back on.
                        _bob_batch.CurrentSPGModel.EnableSelfIllumeMap(false);
                        _fred_batch.X = 1.2f;
                        _fred_batch.Y   = 0f;
                        _fred_batch.RotationZ = (float)(180f * System.Math.PI / 180f);

                        _state_timer = 3f;
                        _speed = 1.0f;
                        _state = CineState.Check;
                    }

                    else
                    {
                        // Every 0.3 s the model jumps to a point on a circle of radius 1.2 around
                        // the origin, at angle CurrentTime·1000 radians. Z is scaled by 1.2 as
                        // well, but UpdateFred rewrites Z later in the same frame.
                        if (_tp_timer < 0f)
                        {
                            _fred_batch.Position = 1.2f * new Vector3(
                                (float)System.Math.Cos(FlatRedBall.TimeManager.CurrentTime * 1000d), 
                                (float)System.Math.Sin(FlatRedBall.TimeManager.CurrentTime * 1000d),
                                (float)_fred_batch.Z
                                );

                            _tp_timer = 0.3f;
                        }

                        // With the timer counting down from 5: above 3.3000002 only the first
                        // scrap shows. Below that the second replaces it, and below 1.6500001 the
                        // third replaces the second.
                        if (_state_timer < 1.6500001f)
                        {
                            _junk_batch_3.Visible = true;
                            _junk_batch_2.Visible = false;
                        }

                        else if (_state_timer < 3.3000002f)
                        {
                            _junk_batch_1.Visible = false;
                            _junk_batch_2.Visible = true;
                        }

                        // Atan2(-Y, -X) is the heading of the vector from the model to the origin,
                        // so the model faces the centre; at (1.2, 0) it gives π.
                        _fred_batch.RotationZ = (float)System.Math.Atan2(-_fred_batch.Y, -_fred_batch.X);
                    }

                    break;

                case CineState.Check:
                    _state_timer -= FlatRedBall.TimeManager.SecondDifference;

                    // Lowest threshold first again, counting down from 3: nothing happens until
                    // 1.95. From 1.95 to 1.9 the model moves at -6 per second in X and the arm
                    // swing stops. From 1.9 to 1.85 it moves back at +6. From 1.85 to 1.2 it
                    // drifts at 0.5 and _bob_batch self-illumination comes on. Under 1.2 it stops.
                    if (_state_timer < 1.2f)
                    {
                        _fred_batch.XVelocity = 0f;
                    }

                    else if (_state_timer < 1.85f)
                    {
                        _fred_batch.XVelocity = 0.5f;
                        _bob_batch.CurrentSPGModel.EnableSelfIllumeMap(true);
                    }

                    else if (_state_timer < 1.9f)
                    {
                        _fred_batch.XVelocity = 6f;
                    }

                    else if (_state_timer < 1.95f)
                    {
                        _fred_batch.XVelocity = -6f;
                        _animated_arms = false;
                    }

                    // At the end both arms are posed at -1.5 rad about Y and a 360° per second
                    // spin starts, which ItsAlive later stops.
                    if (_state_timer < 0f)
                    {
                        _fred_batch.CurrentSPGModel.ModelTransforms[1] = Matrix.CreateRotationY(-1.5f) * _original_left_arm_transform;
                        _fred_batch.CurrentSPGModel.ModelTransforms[2] = Matrix.CreateRotationY(-1.5f) * _original_right_arm_transform;

                        _fred_batch.RotationZVelocity = (float)(360f * System.Math.PI / 180f);
                        _fred_batch.XVelocity = 0f;

                        _state_timer = 5f;
                        _state = CineState.ItsAlive;
                    }

                    break;

                case CineState.ItsAlive:
                    _state_timer -= FlatRedBall.TimeManager.SecondDifference;

                    // ItsAlive owns Z because UpdateFred skips it in this state. For the first 2
                    // s, while spinning, the height swings between 0.3 and 0.7 at angular
                    // frequency 10·_speed. After that the spin stops and the height follows
                    // UpdateFred's hover, 0.35 to 0.45.
                    if (_state_timer < 3f)
                    {
                        _fred_batch.RotationZVelocity = 0f;
                        _fred_batch.Z = 0.05f * (float)(System.Math.Cos(FlatRedBall.TimeManager.CurrentTime * 5 * _speed)) + 0.4f; ;
                    }

                    else
                    {
                        _fred_batch.Z = 0.2f * (float)(System.Math.Cos(FlatRedBall.TimeManager.CurrentTime * 10 * _speed)) + 0.5f;
                    }

                    if (_state_timer < 0f)
                    {
                        _fred_batch.RotationZVelocity = 0f;
                        _state = CineState.Done;
                    }

                    break;

                // ------ IDLE ------

                case CineState.Init2:
                    //  Degrees to Radian : x = a * Math.PI/180
                    Renderer.Camera.Position = new Vector3(0.7f, 0f, 0.5f);
                    // The camera sits low at (0.7, 0, 0.5) and looks along +X at a point at the
                    // same height.
                    Renderer.Camera.SetLookAtRotationMatrix(new Vector3(5, 0, 0.5f), Vector3.UnitZ);
                    Renderer.Camera.UpVector = Renderer.Camera.RotationMatrix.Up;
                    Renderer.Camera.FieldOfView = 1.5f; // Relative to 45 degres, can be negative.

                    _bob_batch.Visible = false;
                    _fred_batch.Visible = true;

                    _junk_batch_1.Visible = false;
                    _junk_batch_2.Visible = false;
                    _junk_batch_3.Visible = false;

                    // Arm swing is off because this chain poses the arms directly: the right arm
                    // at -1.5 rad and the left at -0.5 rad.
                    _animated_arms = false;
                    _fred_batch.X = 1.3f;
                    _fred_batch.Y = -1.8f;
                    // The heading points toward the camera's X/Y point (0.7, 0). From (1.3, -1.8)
                    // the vector is (-0.6, 1.8), so RotationZ = Atan2(1.8, -0.6) ≈ 1.89 rad.
                    _fred_batch.RotationZ = (float)System.Math.Atan2(-_fred_batch.Y, 0.7f - _fred_batch.X);
                    _fred_batch.RotationX = -0.4f;
                    _fred_batch.RotationY = 0.2f;

                    _fred_batch.YVelocity = 0f;
                    _fred_batch.XVelocity = 0f;
                    _fred_batch.RotationZVelocity = 0f;

                    _fred_batch.CurrentSPGModel.ModelTransforms[2] = Matrix.CreateRotationY(-1.5f) * _original_right_arm_transform;
                    _fred_batch.CurrentSPGModel.ModelTransforms[1] = Matrix.CreateRotationY(-0.5f) * _original_left_arm_transform;

                    _speed = 1f;
                    _state_timer = 3f;
                    _state = CineState.Idle;
                    break;

                case CineState.Idle:
                    _state_timer -= FlatRedBall.TimeManager.SecondDifference;

                    // After a 3 s pause the model moves along +Y at 1.3 per second. Over
                    // FredAppearance's 1 s this carries Y from -1.8 to about -0.5.
                    if (_state_timer < 0f)
                    {
                        _fred_batch.YVelocity = 1.3f;

                        _state_timer = 1f;
                        _state = CineState.FredAppearance;
                    }

                    break;

                case CineState.FredAppearance:
                    _state_timer -= FlatRedBall.TimeManager.SecondDifference;
                    // Recomputed every frame so the model keeps facing the camera's X/Y point
                    // while it moves.
                    _fred_batch.RotationZ = (float)System.Math.Atan2(-_fred_batch.Y, 0.7f - _fred_batch.X);

                    if (_state_timer < 0f)
                    {
                        _fred_batch.YVelocity = 0f;

                        _state_timer = 1.2f;
                        _state = CineState.Bong;
                    }

                    break;

                case CineState.Bong:
                    // Only the right arm is written. It swings between -1.75 and -1.25 rad about Y
                    // at angular frequency 20·_speed, and since _animated_arms is false UpdateFred
                    // leaves it alone.
                    _fred_batch.CurrentSPGModel.ModelTransforms[2] = Matrix.CreateRotationY(-1.5f - 0.25f * (float)System.Math.Sin(FlatRedBall.TimeManager.CurrentTime * 20 * _speed)) * _original_right_arm_transform;

                    _state_timer -= FlatRedBall.TimeManager.SecondDifference;

                    if (_state_timer < 0f)
                    {
                        _state = CineState.Done;
                    }
                    break;

                // ------ DONE ------

                case CineState.Done:
                    break;
            }
        }

        private void UpdateFred()
        {
            // Returns before any model or ModelTransforms access when the batch or its current
            // model is absent.
            if (_fred_batch == null || _fred_batch.CurrentSPGModel == null)
            {
                return;
            }

            // Hover height is 0.4 ± 0.05 at angular frequency 5·_speed; in ItsAlive RefreshCine
            // sets Z instead.
            if (_state != CineState.ItsAlive)
            {
                _fred_batch.Z = 0.05f * (float)(System.Math.Cos(FlatRedBall.TimeManager.CurrentTime * 5 * _speed)) + 0.4f;
            }

            // Both arms swing ±0.5 rad around -1 rad, the left on a cosine and the right on a sine
            // of the same phase, a quarter period apart.
            if (_animated_arms)
            {
                _fred_batch.CurrentSPGModel.ModelTransforms[1] = Matrix.CreateRotationY(-1f + 0.5f * (float)(System.Math.Cos(FlatRedBall.TimeManager.CurrentTime * 10 * _speed))) * _original_left_arm_transform;
                _fred_batch.CurrentSPGModel.ModelTransforms[2] = Matrix.CreateRotationY(-1f + 0.5f * (float)(System.Math.Sin(FlatRedBall.TimeManager.CurrentTime * 10 * _speed))) * _original_right_arm_transform;
            }

            float c, s;
            
            // The reactor sits 0.1 behind the model along its heading; with RotationZ 0 it lands
            // at (X - 0.1, Y, Z).
            c = (float)System.Math.Cos(_fred_batch.RotationZ);
            s = (float)System.Math.Sin(_fred_batch.RotationZ);

            _fred_reactor.SetPosition(
                new Vector3(_fred_batch.X - c * 0.1f, _fred_batch.Y - s * 0.1f, _fred_batch.Z)
                );
        }
	}
}
