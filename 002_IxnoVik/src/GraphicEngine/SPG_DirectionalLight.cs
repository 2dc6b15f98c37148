namespace IxnoVik.GraphicEngine
{
	using System;
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Graphics;
	using Microsoft.Xna.Framework.Content;
	/// <summary>
	/// Represent a direcitonal light that can be use on the scene.
	/// </summary>
	public class SPG_DirectionalLight
	{
		private const float LIGHT_EPSILON = 0.00001f;
		private Vector3 _rotation;
		private Vector3 _direction;
		private Color _color;

		#region property

		public Vector3 Rotation
		{
			get { return _rotation; }
			set { _rotation = value; }
		}

		public float RotationX
		{
			get { return _rotation.X; }
			set { _rotation.X = value; }
		}

		public float RotationY
		{
			get { return _rotation.Y; }
			set { _rotation.Y = value; }
		}

		public float RotationZ
		{
			get { return _rotation.Z; }
			set { _rotation.Z = value; }
		}

		public Vector3 Direction
		{
			get { return _direction; }
			set { _direction = value; }
		}

		public Color Color
		{
			get { return _color; }
			set { _color = value; }
		}

		#endregion

		public SPG_DirectionalLight(Color color)
		{
			_rotation = Vector3.Zero;
			_direction = Vector3.Zero;
			_color = color;
		}

		/// <summary>
		/// Updates the lights parameters.
		/// </summary>
		public void Update()
		{
			Quaternion currentQuat = Quaternion.Identity;
			Quaternion combinedQuat = Quaternion.Identity;

			float yaw = MathHelper.ToRadians(_rotation.Y);
			float pitch = MathHelper.ToRadians(_rotation.X);
			float roll = MathHelper.ToRadians(_rotation.Z);

			if (yaw != 0)
			{
				combinedQuat = Quaternion.CreateFromAxisAngle(Vector3.UnitY, yaw);
				Quaternion.Concatenate(ref combinedQuat, ref currentQuat, out currentQuat);
			}

			if (pitch != 0)
			{
				combinedQuat = Quaternion.CreateFromAxisAngle(Vector3.UnitX, pitch);
				Quaternion.Concatenate(ref currentQuat, ref combinedQuat, out currentQuat);
			}

			if (roll != 0)
			{
				combinedQuat = Quaternion.CreateFromAxisAngle(Vector3.UnitZ, roll);
				Quaternion.Concatenate(ref currentQuat, ref combinedQuat, out currentQuat);
			}

			// Transform the Direction by the current orbital rotation.
			_direction = Vector3.Transform(_direction, currentQuat);
			// If the direction is zero, as it is right after construction, normalizing would produce
			// NaN components, so it is only normalized when it has a length.
			if (_direction.LengthSquared() > LIGHT_EPSILON)
				_direction.Normalize();

			// Reset the rotation as it has been applied to the direction.
			_rotation.X = _rotation.Y = _rotation.Z = 0;
		}

		/// <summary>
		/// Called to destroy the object.
		/// </summary>
		public void Unload()
		{
		}
	}
}
