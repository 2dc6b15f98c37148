/*
 * Wraps an SPG_Water surface as a FlatRedBall drawable batch. LoadContent sets the surface options
 * and world transform and loads it, and Update and Draw then forward to it each frame. LoadContent
 * must come before Update or Draw, because _water is created there.
 */
namespace NorroLor
{
	using System;
	using FlatRedBall;
	using FlatRedBall.Input;
	using FlatRedBall.Instructions;
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Graphics;

	public class SPG_WaterDrawableBatch : PositionedObject, FlatRedBall.Graphics.IDrawableBatch
	{
		private SPG_Water _water;

		private WaterOptions options;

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

		public bool UpdateEveryFrame { get { return true; } }

		public SPG_WaterDrawableBatch() {}

		public void LoadContent()
		{
			this.options = new WaterOptions();
			this.options.Width = 6;
			this.options.Height = 6;
			this.options.CellSpacing = 4;
			this.options.WaveMapAsset0 = "Textures/Lava/wave1";
			this.options.WaveMapAsset1 = "Textures/Lava/wave1";
			this.options.WaveMapVelocity0 = new Vector2(-0.01f, 0.01f);
			this.options.WaveMapVelocity1 = new Vector2(0.01f, -0.01f);
			this.options.WaveMapScale = 0.5f;
			this.options.WaterColor = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
			this.options.SunColor = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
			// Read only once, at load time, so later changes to the directional light do not reach
			// the water.
			this.options.SunDirection = -IxnoVik.GraphicEngine.RenderManager.Instance.RendererBatch.LightRenderer.DirectionalLight.Direction;
			this.options.SunFactor = 1.5f;
			this.options.SunPower = 250;
			this._water = new SPG_Water();
			this._water.Options = this.options;
			// A scale of 1 leaves the matrix unchanged, so the surface is rotated -90° about X and
			// then moved 2 units along +Z.
			this._water.World = Matrix.CreateScale(new Vector3(1f)) * Matrix.CreateRotationX((float)-Math.PI / 2f) * Matrix.CreateTranslation(Vector3.UnitZ * 2f);
			this._water.LoadContent();
		}

		public void Draw(FlatRedBall.Camera camera)
		{
			this._water.Draw();
		}

		public void Update()
		{
			this._water.Update();
			// The sort depth is rebuilt from the object's Z every frame, offset by +80.
			this._z_sort = Z + 80;
		}

		public void Destroy()
		{
		}


		public void Unload()
		{
		}
	}
}
