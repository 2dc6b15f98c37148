// Stand-in for the FlatRedBall engine: Camera, the positioned object the scene is viewed from.
// It gives the view, projection and frustum the game's drawable batches draw with, and keeps its
// X and Y inside MinimumX..MaximumX and MinimumY..MaximumY on each engine update.
using Microsoft.Xna.Framework;
using FlatRedBall.Graphics;

namespace FlatRedBall
{
    public class Camera : PositionedObject
    {
        #region Fields

        /// <summary>
        /// Up direction of the view matrix. The game sets it to RotationMatrix.Up after turning
        /// the camera; View falls back to RotationMatrix.Up when it is zero or lies along the
        /// view direction.
        /// </summary>
        public Vector3 UpVector = Vector3.Up;

        #endregion

        #region Properties

        /// <summary>Vertical field of view, in radians.</summary>
        public virtual float FieldOfView { get; set; }

        /// <summary>Width over height of the view.</summary>
        public float AspectRatio { get; set; }

        public float NearClipPlane { get; set; }

        public float FarClipPlane { get; set; }

        public float MinimumX { get; set; }
        public float MaximumX { get; set; }
        public float MinimumY { get; set; }
        public float MaximumY { get; set; }

        public CameraCullMode CameraCullMode { get; set; }

        /// <summary>World to view: from Position looking along RotationMatrix.Forward.</summary>
        public Matrix View
        {
            get
            {
                Matrix rotation = RotationMatrix;
                Vector3 forward = rotation.Forward;
                Vector3 up = UpVector;
                if (Vector3.Cross(forward, up).LengthSquared() < 1e-10f)
                {
                    up = rotation.Up;
                }
                return Matrix.CreateLookAt(Position, Position + forward, up);
            }
        }

        /// <summary>Perspective projection from FieldOfView, AspectRatio and the clip planes.</summary>
        public Matrix Projection
        {
            get
            {
                return Matrix.CreatePerspectiveFieldOfView(FieldOfView, AspectRatio, NearClipPlane, FarClipPlane);
            }
        }

        public Matrix ViewProjection
        {
            get { return View * Projection; }
        }

        public BoundingFrustum BoundingFrustum
        {
            get { return new BoundingFrustum(View * Projection); }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// A camera 40 units above the origin looking down the Z axis, with a quarter-turn field
        /// of view, square aspect and clip planes at 1 and 1000; no position limits.
        /// </summary>
        public Camera()
        {
            Z = 40;
            FieldOfView = MathHelper.PiOver4;
            AspectRatio = 1;
            NearClipPlane = 1;
            FarClipPlane = 1000;
            CameraCullMode = CameraCullMode.UnrotatedDownZ;
            ClearMinimumsAndMaximums();
        }

        #endregion

        #region Methods

        /// <summary>Removes the position limits.</summary>
        public void ClearMinimumsAndMaximums()
        {
            MinimumX = float.NegativeInfinity;
            MaximumX = float.PositiveInfinity;
            MinimumY = float.NegativeInfinity;
            MaximumY = float.PositiveInfinity;
        }

        /// <summary>Turns the camera to look at LookAtPoint, with the world Y axis as up.</summary>
        public void SetLookAtRotationMatrix(Vector3 LookAtPoint)
        {
            SetLookAtRotationMatrix(LookAtPoint, Vector3.Up);
        }

        /// <summary>
        /// Turns the camera so that RotationMatrix.Forward points from Position to LookAtPoint
        /// and RotationMatrix.Up is upDirection made perpendicular to it.
        /// </summary>
        public void SetLookAtRotationMatrix(Vector3 LookAtPoint, Vector3 upDirection)
        {
            Vector3 forward = LookAtPoint - Position;
            if (forward.LengthSquared() == 0)
            {
                return;
            }
            forward.Normalize();
            RotationMatrix = Matrix.CreateWorld(Vector3.Zero, forward, upDirection);
        }

        /// <summary>Keeps X and Y inside the minimums and maximums.</summary>
        internal void KeepInsideLimits()
        {
            if (Position.X < MinimumX) Position.X = MinimumX;
            if (Position.X > MaximumX) Position.X = MaximumX;
            if (Position.Y < MinimumY) Position.Y = MinimumY;
            if (Position.Y > MaximumY) Position.Y = MaximumY;
        }

        #endregion
    }
}
