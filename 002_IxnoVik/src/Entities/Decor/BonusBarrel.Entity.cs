/*
 * Drives a barrel in the bonus room that the player can pick up and carry. Load picks a model by
 * barrel type, and each frame the model is synced to the entity's position and Z rotation. While
 * the barrel is not carried, it is checked against the room's decor: treadmills and active air
 * throwers push it, while active lasers and saws blow it up and remove it. CanBeTaken and
 * CollideAgainstPlayer define how the player can grab the barrel and bump into it. Both these
 * methods and CheckOtherDecors cast the current screen to BonusRoomScreen, so the barrel only
 * works on that screen.
 */
using System;
using System.Linq;
using FlatRedBall.Input;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using FlatRedBall;
using FlatRedBall.Math.Splines;
using FlatRedBall.Instructions;

using Keys = Microsoft.Xna.Framework.Input.Keys;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Quaternion = Microsoft.Xna.Framework.Quaternion;
using Color = Microsoft.Xna.Framework.Color;

using IxnoVik.Entities;
using IxnoVik.Factories;
using IxnoVik.GraphicEngine;
namespace IxnoVik.Entities.Decor  
{
    public partial class BonusBarrel
    {
        private NorroLor.SPG_ModelDrawableBatch _model;
        BarrelType _type;
        public NorroLor.SPG_ModelDrawableBatch Model
        {
            get
            {
                return _model;
            }
            set { _model = value; }
        }

        public BarrelType Type
        {
            get
            {
                return _type;
            }
            set { _type = value; }
        }
        /// <summary>
        /// Initialization logic which is execution only a single time for this Entity (unless the Entity is pooled).
        /// This method is different from the Initialize method because it is only called on initial creation.
        /// If the Entity is pooled, then new values need to be set within the Activity method.
        /// </summary>
        private void CustomInitialize()
        {
            // Small is the default until SetType changes it. Load reads _type, so SetType has to
            // run before Load for the model to match.
            _type = BarrelType.Small;
        }

        /// <summary>
        /// Called every frame and controls the main logic for the Entity.
        /// </summary>
        private void CustomActivity()
        {
            // _model is used without a null check, so Load must have run before the first Activity
            // frame.
            _model.Position = this.Position;
            _model.RotationZ = this.RotationZ;
            CheckOtherDecors();
        }
        /// <summary>
        /// Called when the Entity is destroyed. Large and complex Entities should use this method for cleanup.
        /// If your Initialize method uses CustomFactory&lt;EntityType&gt;.CreateNew then you can use this method
        /// to make sure that the variable is set back to null.
        /// </summary>
        private void CustomDestroy()
        {
            if (_model != null)
            {
                // Removes the model from the renderer before dropping the reference, so the
                // barrel's mesh stops being drawn.
                RenderManager.Instance.RemoveModel(_model);
                _model = null;
            }
            _explosion = null;
        }
        /// <summary>
        /// Lazy content loading for static content.
        /// </summary>
        /// <param name="contentManagerName">The name of the ContentManager to load from.</param>
        private static void CustomLoadStaticContent(string contentManagerName)
        {
         
        }
        public sealed override void Load()
        {
            // A model is created for each of the three types. Scale is 1 and rotation is zero;
            // CustomActivity keeps the position and Z rotation in sync from then on.
            switch(_type){
                case BarrelType.Small:
                    _model = RenderManager.Instance.AddModel("Models/Decors/Barrel_Small", RenderManager.MaterialType.EnnemyLambert, Position, new Vector3(0, 0, 0), new Vector3(1));
                    break;
                case BarrelType.Medium:
                    _model = RenderManager.Instance.AddModel("Models/Decors/Barrel_Medium", RenderManager.MaterialType.EnnemyLambert, Position, new Vector3(0, 0, 0), new Vector3(1));
                    break;
                case BarrelType.Large:
                    _model = RenderManager.Instance.AddModel("Models/Decors/Barrel_Large", RenderManager.MaterialType.EnnemyLambert, Position, new Vector3(0, 0, 0), new Vector3(1));
                    break;
            }
            Collision.Visible = false;
        }

        public bool CanBeTaken(Player playerRef)
        {
            // Points from the player to the barrel; its length is the pickup distance and its
            // direction is used for the angle test.
            Vector3 t = Position - playerRef.Position;
            float l = 1.0f;

            // The pickup reach scales with size. With TakenDist 1.35, a Small barrel can be
            // reached from 1.35, a Medium one from 1.6875 and a Large one from 2.025.
            switch (_type){
                case BarrelType.Small:
                    l = 1.0f;
                    break;
                case BarrelType.Medium:
                    l = 1.25f;
                    break;
                case BarrelType.Large:
                    l = 1.50f;
                    break;
            }
            if (t.Length() > (TakenDist*l))
            {
                return false;
            }

            // If the barrel sits exactly on the player, normalizing the zero vector gives NaN. The
            // angle comparison is then false, so the method returns false.
            t.Normalize();
            double angle = System.Math.Acos((double)Vector3.Dot(t, playerRef.TransformationMatrix.Up));
            // The barrel must lie within 60 degrees (about 1.047 radians) of the player's Up axis.
            // For example, a direction at 90 degrees from Up is refused even when close enough.
            return angle < (60.0f / 180.0f) * Microsoft.Xna.Framework.MathHelper.Pi;
        }

        public sealed override void CollideAgainstPlayer(Player playerRef)
        {
            // The barrel being carried is skipped, so it does not collide with the player who
            // holds it.
            if (((Screens.BonusRoomScreen)Screens.ScreenManager.CurrentScreen).CarryingBarrel != this)
            {
               this.Collision.CollideAgainstMove(playerRef.PlayerCollision, 1.0f, 0.0f);
            }
        }

        public void SetType(string type)
        {
            // Radius is multiplied rather than assigned. S keeps the loaded radius, M makes it 1.5
            // times larger and L doubles it, and any other string acts as S. A second call
            // multiplies again.
            switch (type)
            {
                case "S":
                    _type = BarrelType.Small;
                    Collision.Radius *= 1.0f;
                    break;

                case "M":
                    _type = BarrelType.Medium;
                    Collision.Radius *= 1.5f;
                    break;

                case "L":
                    _type = BarrelType.Large;
                    Collision.Radius *= 2;
                    break;

                default:
                    _type = BarrelType.Small;
                    Collision.Radius *= 1.0f;
                    break;
            }
        }
        public void CheckOtherDecors()
        {
            // A carried barrel is moved by its carrier, so none of the decor effects below are
            // applied to it.
            if (((Screens.BonusRoomScreen)Screens.ScreenManager.CurrentScreen).CarryingBarrel == this)
            {
                return;
            }
            // Velocity and height are reset every frame, so the barrel stops and drops back to Z 0
            // as soon as nothing pushes it.
            Velocity = Vector3.Zero;
            Z = 0.0f;
            Screens.BonusRoomScreen br = (Screens.BonusRoomScreen)IxnoVik.Screens.ScreenManager.CurrentScreen;
            // Decor is tested in list order and a later treadmill or air thrower overwrites the
            // velocity set by an earlier one. A laser or saw ends the loop at once.
            for (var i = 0; i < br.DecorInstances.Count; i++ )
            {
                Treadmill t = br.DecorInstances[i] as Treadmill;
                if (t != null && Collision.CollideAgainst(t.EffectArea))
                {
                    Z = 0.1f;
                    // For example, a treadmill with Direction (1,0,0) and Power 2 gives the barrel
                    // a velocity of (1.2,0,0). An air thrower uses a factor of 0.5 instead of 0.6.
                    Velocity = t.Direction * t.Power * 0.6f;
                }
                else
                {
                    AirThrower a = br.DecorInstances[i] as AirThrower;
                    if (a != null && a.IsActive && Collision.CollideAgainst(a.Collision))
                    {
                        Z = 0.1f;
                        Velocity = a.Direction * a.Power * 0.5f;
                    }
                    else
                    {
                        ScenaricLaser l = br.DecorInstances[i] as ScenaricLaser;
                        if (l != null && l.IsActive && Collision.CollideAgainst(l.LaserCollision))
                        {
                            // The particle pool may hand back null; in that case the barrel is
                            // destroyed without an explosion.
                            _explosion = RenderManager.Instance.GetParticleInstance(RenderManager.ParticleType.Explosion);
                            if (_explosion != null)
                            {
                                _explosion.Play(Position + new Vector3(0, 0, 0.5f));
                            }

                            // The return after destruction keeps the loop from touching the barrel
                            // once the screen has removed it.
                            br.DestroyBarrel(this);
                            return;
                        }
                        else
                        {
                            CircularSaw cs = br.DecorInstances[i] as CircularSaw;
                            if (cs != null && Collision.CollideAgainst(cs.SawCollision))
                            {
                                _explosion = RenderManager.Instance.GetParticleInstance(RenderManager.ParticleType.Explosion);
                                if (_explosion != null)
                                {
                                    _explosion.Play(Position + new Vector3(0, 0, 0.5f));
                                }

                                br.DestroyBarrel(this);
                                return;
                            }
                        }
                    }
                }
            }
        }
	}
}
