// Stand-in for the FlatRedBall engine: PositionedObject, an object with a position, a rotation,
// their rates of change, and an optional parent it follows through relative coordinates.
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace FlatRedBall
{
    public class PositionedObject
    {
        #region Fields

        /// <summary>Absolute position. When attached, rewritten from the parent on each dependency update.</summary>
        public Vector3 Position;
        public Vector3 Velocity;
        public Vector3 Acceleration;

        /// <summary>Position in the parent's space (used only while attached).</summary>
        public Vector3 RelativePosition;
        public Vector3 RelativeVelocity;
        public Vector3 RelativeAcceleration;

        protected float mRotationX;
        protected float mRotationY;
        protected float mRotationZ;

        protected float mRelativeRotationX;
        protected float mRelativeRotationY;
        protected float mRelativeRotationZ;

        PositionedObject mParent;
        List<PositionedObject> mChildren = new List<PositionedObject>();

        // The lists (AttachableList<T>) holding this object, so it can leave all of them at once.
        List<FlatRedBall.Math.IAttachableListMembership> mListsBelongingTo = new List<FlatRedBall.Math.IAttachableListMembership>();

        double mLastDependencyUpdate = -1;

        FlatRedBall.Instructions.InstructionList mInstructions = new FlatRedBall.Instructions.InstructionList();

        #endregion

        #region Properties

        public string Name { get; set; }

        /// <summary>Instructions waiting to run on this object; InstructionManager runs them while SpriteManager updates it.</summary>
        public FlatRedBall.Instructions.InstructionList Instructions { get { return mInstructions; } }

        public float X { get { return Position.X; } set { Position.X = value; } }
        public float Y { get { return Position.Y; } set { Position.Y = value; } }
        public float Z { get { return Position.Z; } set { Position.Z = value; } }

        public float XVelocity { get { return Velocity.X; } set { Velocity.X = value; } }
        public float YVelocity { get { return Velocity.Y; } set { Velocity.Y = value; } }
        public float ZVelocity { get { return Velocity.Z; } set { Velocity.Z = value; } }

        public float XAcceleration { get { return Acceleration.X; } set { Acceleration.X = value; } }
        public float YAcceleration { get { return Acceleration.Y; } set { Acceleration.Y = value; } }
        public float ZAcceleration { get { return Acceleration.Z; } set { Acceleration.Z = value; } }

        public float RelativeX { get { return RelativePosition.X; } set { RelativePosition.X = value; } }
        public float RelativeY { get { return RelativePosition.Y; } set { RelativePosition.Y = value; } }
        public float RelativeZ { get { return RelativePosition.Z; } set { RelativePosition.Z = value; } }

        public virtual float RotationX { get { return mRotationX; } set { mRotationX = value; } }
        public virtual float RotationY { get { return mRotationY; } set { mRotationY = value; } }
        public virtual float RotationZ { get { return mRotationZ; } set { mRotationZ = value; } }

        public float RotationXVelocity { get; set; }
        public float RotationYVelocity { get; set; }
        public float RotationZVelocity { get; set; }

        public float RelativeRotationX { get { return mRelativeRotationX; } set { mRelativeRotationX = value; } }
        public float RelativeRotationY { get { return mRelativeRotationY; } set { mRelativeRotationY = value; } }
        public float RelativeRotationZ { get { return mRelativeRotationZ; } set { mRelativeRotationZ = value; } }

        public float RelativeRotationXVelocity { get; set; }
        public float RelativeRotationYVelocity { get; set; }
        public float RelativeRotationZVelocity { get; set; }

        /// <summary>
        /// Fraction of the velocity lost per second: each frame the velocity is reduced by
        /// Velocity * Drag * secondDifference.
        /// </summary>
        public float Drag { get; set; }

        public PositionedObject Parent { get { return mParent; } }

        /// <summary>Objects attached to this one.</summary>
        public IList<PositionedObject> Children { get { return mChildren; } }

        /// <summary>
        /// Absolute rotation as a matrix: rotation about X, then Y, then Z. Setting it sets
        /// RotationX/Y/Z to the matching angles.
        /// </summary>
        public Matrix RotationMatrix
        {
            get { return CreateRotation(mRotationX, mRotationY, mRotationZ); }
            set
            {
                float x, y, z;
                ExtractRotation(ref value, out x, out y, out z);
                RotationX = x;
                RotationY = y;
                RotationZ = z;
            }
        }

        /// <summary>Rotation in the parent's space as a matrix (used only while attached).</summary>
        public Matrix RelativeRotationMatrix
        {
            get { return CreateRotation(mRelativeRotationX, mRelativeRotationY, mRelativeRotationZ); }
            set
            {
                ExtractRotation(ref value, out mRelativeRotationX, out mRelativeRotationY, out mRelativeRotationZ);
            }
        }

        /// <summary>
        /// Rotation followed by translation to Position. Setting it sets Position from the
        /// translation and the rotation from the rest.
        /// </summary>
        public virtual Matrix TransformationMatrix
        {
            get
            {
                Matrix matrix = RotationMatrix;
                matrix.Translation = Position;
                return matrix;
            }
            set
            {
                Position = value.Translation;
                value.Translation = Vector3.Zero;
                RotationMatrix = value;
            }
        }

        #endregion

        #region Constructor / Initialize

        /// <summary>A new object starts at the origin, at rest, unrotated and unattached.</summary>
        public PositionedObject()
        {
        }

        /// <summary>
        /// Resets the object: position, motion, rotation, drag and relative values to zero.
        /// The parent and children are kept.
        /// </summary>
        public virtual void Initialize()
        {
            Position = Vector3.Zero;
            Velocity = Vector3.Zero;
            Acceleration = Vector3.Zero;
            RelativePosition = Vector3.Zero;
            RelativeVelocity = Vector3.Zero;
            RelativeAcceleration = Vector3.Zero;
            mRotationX = mRotationY = mRotationZ = 0;
            mRelativeRotationX = mRelativeRotationY = mRelativeRotationZ = 0;
            RotationXVelocity = RotationYVelocity = RotationZVelocity = 0;
            RelativeRotationXVelocity = RelativeRotationYVelocity = RelativeRotationZVelocity = 0;
            Drag = 0;
        }

        #endregion

        #region Attachment

        /// <summary>
        /// Attaches this object to newParent. With changeRelative true the relative values are
        /// computed from the current absolute ones, so the object stays where it is; with false
        /// the relative values are kept as they are and the object moves to the parent's place
        /// plus those offsets at the next dependency update.
        /// </summary>
        public virtual void AttachTo(PositionedObject newParent, bool changeRelative)
        {
            if (newParent == this || newParent == null)
            {
                return;
            }

            if (mParent != null)
            {
                mParent.mChildren.Remove(this);
            }

            mParent = newParent;
            if (!newParent.mChildren.Contains(this))
            {
                newParent.mChildren.Add(this);
            }

            if (changeRelative)
            {
                newParent.ForceUpdateDependencies();

                Matrix parentRotation = newParent.RotationMatrix;
                Matrix inverseParentRotation = Matrix.Transpose(parentRotation);

                RelativePosition = Vector3.Transform(Position - newParent.Position, inverseParentRotation);
                RelativeRotationMatrix = RotationMatrix * inverseParentRotation;
            }

            mLastDependencyUpdate = -1;
        }

        /// <summary>Detaches this object from its parent. The absolute values stay as they are.</summary>
        public virtual void Detach()
        {
            if (mParent != null)
            {
                mParent.mChildren.Remove(this);
                mParent = null;
            }
        }

        /// <summary>Detaches every child of this object.</summary>
        public void DetachChildren()
        {
            while (mChildren.Count > 0)
            {
                mChildren[mChildren.Count - 1].Detach();
            }
        }

        #endregion

        #region Lists

        internal List<FlatRedBall.Math.IAttachableListMembership> ListsBelongingTo { get { return mListsBelongingTo; } }

        /// <summary>
        /// Removes this object from every AttachableList / PositionedObjectList that holds it.
        /// Called when the object is removed from the engine, so an entity destroyed while a list
        /// is being walked disappears from that list.
        /// </summary>
        public void RemoveSelfFromListsBelongingTo()
        {
            for (int i = mListsBelongingTo.Count - 1; i >= 0; i--)
            {
                if (i < mListsBelongingTo.Count)
                {
                    mListsBelongingTo[i].RemoveMember(this);
                }
            }
            mListsBelongingTo.Clear();
        }

        /// <summary>
        /// A copy of this object with the same position, motion, rotation and relative values,
        /// attached to nothing, with no children and in no list.
        /// </summary>
        protected PositionedObject ClonePositionedObject()
        {
            PositionedObject clone = (PositionedObject)MemberwiseClone();
            clone.mParent = null;
            clone.mChildren = new List<PositionedObject>();
            clone.mListsBelongingTo = new List<FlatRedBall.Math.IAttachableListMembership>();
            clone.mLastDependencyUpdate = -1;
            clone.mInstructions = new FlatRedBall.Instructions.InstructionList();
            return clone;
        }

        #endregion

        #region Per-frame update

        /// <summary>
        /// Moves the object for a frame of secondDifference seconds: drag slows the velocity,
        /// the velocity and acceleration move the position, the acceleration changes the
        /// velocity and the rotation velocities turn the object. While attached the relative
        /// values are moved the same way (the absolute ones are then rewritten by
        /// UpdateDependencies).
        /// </summary>
        public virtual void TimedActivity(float secondDifference)
        {
            float halfSquared = secondDifference * secondDifference / 2.0f;

            if (Drag != 0)
            {
                Velocity -= Velocity * (Drag * secondDifference);
            }

            Position += Velocity * secondDifference + Acceleration * halfSquared;
            Velocity += Acceleration * secondDifference;

            RotationX += RotationXVelocity * secondDifference;
            RotationY += RotationYVelocity * secondDifference;
            RotationZ += RotationZVelocity * secondDifference;

            if (mParent != null)
            {
                if (Drag != 0)
                {
                    RelativeVelocity -= RelativeVelocity * (Drag * secondDifference);
                }
                RelativePosition += RelativeVelocity * secondDifference + RelativeAcceleration * halfSquared;
                RelativeVelocity += RelativeAcceleration * secondDifference;

                mRelativeRotationX += RelativeRotationXVelocity * secondDifference;
                mRelativeRotationY += RelativeRotationYVelocity * secondDifference;
                mRelativeRotationZ += RelativeRotationZVelocity * secondDifference;
            }
        }

        /// <summary>
        /// Brings the absolute position and rotation of an attached object in line with its
        /// parent: Position = parent position + relative position turned by the parent's
        /// rotation; rotation = relative rotation then parent rotation. The parent is brought up
        /// to date first. Runs at most once per currentTime value.
        /// </summary>
        public virtual void UpdateDependencies(double currentTime)
        {
            if (mLastDependencyUpdate == currentTime)
            {
                return;
            }
            mLastDependencyUpdate = currentTime;

            if (mParent != null)
            {
                mParent.UpdateDependencies(currentTime);
                ApplyParent();
            }
        }

        /// <summary>Brings this object in line with its parent chain now.</summary>
        public virtual void ForceUpdateDependencies()
        {
            if (mParent != null)
            {
                mParent.ForceUpdateDependencies();
                ApplyParent();
            }
        }

        /// <summary>
        /// Brings this object in line with its parent chain now, then every object attached to
        /// it (and theirs) in line with it.
        /// </summary>
        public virtual void ForceUpdateDependenciesDeep()
        {
            ForceUpdateDependencies();
            UpdateChildrenDeep();
        }

        void UpdateChildrenDeep()
        {
            for (int i = 0; i < mChildren.Count; i++)
            {
                PositionedObject child = mChildren[i];
                child.ApplyParent();
                child.UpdateChildrenDeep();
            }
        }

        void ApplyParent()
        {
            Matrix parentRotation = mParent.RotationMatrix;
            Position = mParent.Position + Vector3.Transform(RelativePosition, parentRotation);
            RotationMatrix = RelativeRotationMatrix * parentRotation;
        }

        #endregion

        #region Rotation helpers

        static Matrix CreateRotation(float x, float y, float z)
        {
            return Matrix.CreateRotationX(x) * Matrix.CreateRotationY(y) * Matrix.CreateRotationZ(z);
        }

        /// <summary>Angles x, y, z such that CreateRotation(x, y, z) gives the matrix.</summary>
        static void ExtractRotation(ref Matrix m, out float x, out float y, out float z)
        {
            float sinY = -m.M13;
            if (sinY > 1) sinY = 1;
            if (sinY < -1) sinY = -1;
            y = (float)System.Math.Asin(sinY);

            if (System.Math.Abs(sinY) < 0.99999f)
            {
                x = (float)System.Math.Atan2(m.M23, m.M33);
                z = (float)System.Math.Atan2(m.M12, m.M11);
            }
            else
            {
                // Rotation about Y of +-90 degrees: X and Z turn about the same axis; all of it
                // is put on X.
                z = 0;
                x = (float)System.Math.Atan2(-m.M32, m.M22);
            }
        }

        #endregion
    }
}
