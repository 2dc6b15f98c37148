/*
 * Draws a vegetation model whose mesh named "Billboards" uses a billboard effect. LoadContent
 * loads the model and bakes scale, rotation and position into one world matrix. It gives that
 * matrix and the camera projection to the Billboards effect and caches its View, WindTime and
 * AlphaTestDirection parameters. The Set* methods write to the effect of mesh 0, part 0, so they
 * rely on that being the billboard effect and must follow LoadContent. Draw renders the billboard
 * mesh in two passes, then resets the device to opaque blending, default depth and no culling.
 */
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using IxnoVik.GraphicEngine;

namespace IxnoVik
{
	public class SPG_VegetationDrawableBatch : PositionedObject, FlatRedBall.Graphics.IDrawableBatch
	{
		private Model _landscape;
		private Matrix _transform;
		public Model Landscape
		{
			get { return this._landscape; }
		}

		private float _x_sort;
		private float _y_sort;
		private float _z_sort;
		float FlatRedBall.Graphics.IDrawableBatch.X
		{
			get { return this._x_sort; }
			set { this._x_sort = value; }
		}

		float FlatRedBall.Graphics.IDrawableBatch.Y
		{
			get { return this._y_sort; }
			set { this._y_sort = value; }
		}

		float FlatRedBall.Graphics.IDrawableBatch.Z
		{
			get { return this._z_sort; }
			set { this._z_sort = value; }
		}

		/// <summary>
		/// The Scale_* and Rotation_* properties change these values, but they become the world
		/// matrix only in LoadContent; changing them later does not move the drawn model.
		/// </summary>
		private Vector3 _scale;
		public float Rotation_X
		{
			get { return this.mRotationX; }
			set { this.mRotationX = value; }
		}
		public float Rotation_Y
		{
			get { return this.mRotationY; }
			set { this.mRotationY = value; }
		}
		public float Rotation_Z
		{
			get { return this.mRotationZ; }
			set { this.mRotationZ = value; }
		}

		public float Scale_X
		{
			get { return this._scale.X; }
			set { this._scale.X = value; }
		}

		public float Scale_Y
		{
			get { return this._scale.Y; }
			set { this._scale.Y = value; }
		}

		public float Scale_Z
		{
			get { return this._scale.Z; }
			set { this._scale.Z = value; }
		}

		private EffectParameter _view_parameter;
		private EffectParameter _wind_time_parameter;
		private EffectParameter _alpha_test_parameter;

		public EffectParameter ViewParameter
		{
			get { return this._view_parameter; }
			set { this._view_parameter = value; }
		}
		public EffectParameter WindTimeParameter
		{
			get { return this._wind_time_parameter; }
			set { this._wind_time_parameter = value; }
		}
		public EffectParameter AlphaTestParameter
		{
			get { return this._alpha_test_parameter; }
			set { this._alpha_test_parameter = value; }
		}

		public bool UpdateEveryFrame { get { return true; } }

		public SPG_VegetationDrawableBatch()
		{
			this._x_sort = 0;
			this._y_sort = 0;
			this._z_sort = 0;
			this._scale = Vector3.One;
			this._transform = Matrix.Identity;
		}

		public void LoadContent(string asset_name, Vector3 position, Vector3 rotation, Vector3 scale)
		{
			this._landscape = RenderManager.Instance.Content.Load<Model>("Models/Vegetation/" + asset_name);
			this._scale = scale;
			this.mRotationX = rotation.X;
			this.mRotationY = rotation.Y;
			this.mRotationZ = rotation.Z;
			this.Position = position;
			this._transform = Matrix.Identity;

			Matrix temp1 = Matrix.Identity;
			// XNA uses row vectors, so scale × rotation × translation scales first, then rotates,
			// then moves to Position. Yaw is Rotation_Y, pitch is Rotation_X and roll is
			// Rotation_Z.
			Matrix.CreateScale(ref this._scale, out this._transform);
			temp1 = Matrix.CreateFromYawPitchRoll(this.mRotationY, this.mRotationX, this.mRotationZ);
			Matrix.Multiply(ref this._transform, ref temp1, out this._transform);
			temp1 = Matrix.CreateTranslation(this.Position);
			Matrix.Multiply(ref this._transform, ref temp1, out this._transform);

			// Only meshes named Billboards get the world and projection values. If several match,
			// the cached parameters come from the last one. Draw needs at least one such mesh,
			// since otherwise the cached parameters stay null.
			for (int mesh_index = 0; mesh_index < this._landscape.Meshes.Count; mesh_index++)
			{
				if (this._landscape.Meshes[mesh_index].Name == "Billboards")
				{
					Effect billboard_effect = this._landscape.Meshes[mesh_index].MeshParts[0].Effect;
					billboard_effect.Parameters["World"].SetValue(this._transform);
					// The projection is copied only once, so later camera projection changes are
					// not seen by the effect.
					billboard_effect.Parameters["Projection"].SetValue(FlatRedBall.Graphics.Renderer.Camera.Projection);
					this._wind_time_parameter = billboard_effect.Parameters["WindTime"];
					this._view_parameter = billboard_effect.Parameters["View"];
					this._alpha_test_parameter = billboard_effect.Parameters["AlphaTestDirection"];
				}
			}
		}

		public void SetParams(float width, float height, float angle, Vector4 color)
		{
			Effect billboard_effect = this._landscape.Meshes[0].MeshParts[0].Effect;
			billboard_effect.Parameters["BillboardWidth"].SetValue(width);
			billboard_effect.Parameters["BillboardHeight"].SetValue(height);
			billboard_effect.Parameters["LightColor"].SetValue(color);
		}

		public void UpdateTexture(Texture2D texture)
		{
			Effect billboard_effect = this._landscape.Meshes[0].MeshParts[0].Effect;
			billboard_effect.Parameters["Texture"].SetValue(texture);
		}

		public void SetWindParams(SPG_WindSettings settings)
		{
			Effect effect = this._landscape.Meshes[0].MeshParts[0].Effect;
			effect.Parameters["WindWaveSize"].SetValue(settings.WaveSize);
			effect.Parameters["WindRandomness"].SetValue(settings.Randomness);
			effect.Parameters["WindSpeed"].SetValue(settings.Speed);
			effect.Parameters["WindAmount"].SetValue(settings.Amount);
			effect.Parameters["WindDirection"].SetValue(settings.Direction);
		}

		public void SetLighting(ref Vector4 ambient, ref Vector4 diffuse, ref Vector3 light_dir, ref Matrix scale_bias)
		{
			Effect billboard_effect = this._landscape.Meshes[0].MeshParts[0].Effect;
			// Only the RGB parts of ambient and diffuse are used; alpha is forced to 1.
			billboard_effect.Parameters["AmbientColor"].SetValue(
				new Vector4(ambient.X, ambient.Y, ambient.Z, 1f));
			billboard_effect.Parameters["DiffuseColor"].SetValue(
				new Vector4(diffuse.X, diffuse.Y, diffuse.Z, 1f));
			billboard_effect.Parameters["LightDirection"].SetValue(light_dir);
		}

		public void Draw(FlatRedBall.Camera camera)
		{
			this._view_parameter.SetValue(camera.View);
			// WindTime receives the seconds elapsed since time 0, as reported by TimeManager, on
			// every Draw.
			this._wind_time_parameter.SetValue((float)FlatRedBall.TimeManager.SecondsSince(0));
			for (int mesh_index = 0; mesh_index < this._landscape.Meshes.Count; mesh_index++)
			{
				// The first pass sets AlphaTestDirection to 1 with opaque blending and default
				// depth, so depth is written. The second pass sets -1 with non-premultiplied
				// blending and read-only depth, so its pixels blend over the first pass without
				// writing depth. Culling is off for both passes.
				if (this._landscape.Meshes[mesh_index].Name == "Billboards")
				{
					for (int effect_index = 0; effect_index < this._landscape.Meshes[mesh_index].Effects.Count; effect_index++)
					{
						this._landscape.Meshes[mesh_index].Effects[effect_index].Parameters["AlphaTestDirection"].SetValue(1.0f);
					}
					FlatRedBallServices.GraphicsDevice.BlendState = BlendState.Opaque;
					FlatRedBallServices.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
					FlatRedBallServices.GraphicsDevice.RasterizerState = RasterizerState.CullNone;
					FlatRedBallServices.GraphicsDevice.SamplerStates[0] = RenderManager.Instance.SamplerLinearClamp;
					this._landscape.Meshes[mesh_index].Draw();

					for (int effect_index = 0; effect_index < this._landscape.Meshes[mesh_index].Effects.Count; effect_index++)
					{
						this._landscape.Meshes[mesh_index].Effects[effect_index].Parameters["AlphaTestDirection"].SetValue(-1.0f);
					}
					FlatRedBallServices.GraphicsDevice.BlendState = BlendState.NonPremultiplied;
					FlatRedBallServices.GraphicsDevice.DepthStencilState = DepthStencilState.DepthRead;
					this._landscape.Meshes[mesh_index].Draw();
				}
			}
			// These states are reset after the loop whether or not any mesh matched.
			FlatRedBallServices.GraphicsDevice.RasterizerState = RasterizerState.CullNone;
			FlatRedBallServices.GraphicsDevice.BlendState = BlendState.Opaque;
			FlatRedBallServices.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
		}

		public void Update()
		{
			// Recomputed every frame because UpdateEveryFrame is true; the sort depth follows Z
			// plus 0.02.
			this._z_sort = Z + 0.02f;
		}

		public void Unload()
		{

		}

		public void Destroy()
		{
			// Only the constructor's field values are restored; the loaded model and the cached
			// parameters are kept.
			this._x_sort = 0;
			this._y_sort = 0;
			this._z_sort = 0;
			this._scale = Vector3.One;
			this._transform = Matrix.Identity;
		}
	}
}
