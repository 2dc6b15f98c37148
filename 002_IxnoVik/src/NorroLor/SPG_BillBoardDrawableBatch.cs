/*
 * Wraps an SPG_BillboardSystem as a FlatRedBall drawable batch, so the renderer can draw it with
 * custom code. LoadContent must run before Draw. It loads the texture named by the asset under
 * "Textures/" and builds the system with one fixed billboard position. It then copies the stored
 * mode, blend state and colour onto that system. Draw renders the billboards and then refreshes
 * the coordinates used for sorting.
 */
using System.Collections.Generic;
using System.Linq;
using FlatRedBall.Graphics;
using FlatRedBall;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using FlatRedBall.Math;
using IxnoVik.GraphicEngine;
using IxnoVik;

namespace NorroLor
{
	class SPG_BillBoardDrawableBatch : PositionedObject, IDrawableBatch
	{
		private const float ALPHA_SORT_VALUE = 10.0f;
		private SPG_BillboardSystem _system;
		private float _scale;
		private BlendState _blendstate;
		private Color _color;
		private SPG_BillboardSystem.BillboardMode _mode;
		private string _asset_name;
		private bool _ensure_occlusion;
		private List<Vector3> position_list;

		/// <summary>
		/// The batch's sort position lives in its own fields, apart from the PositionedObject
		/// position, and stays zero until the first Draw.
		/// </summary>
		float IDrawableBatch.X { get { return _x_sort; } set { _x_sort = value; } }
		float IDrawableBatch.Y { get { return _y_sort; } set { _y_sort = value; } }
		float IDrawableBatch.Z { get { return _z_sort; } set { _z_sort = value; } }
		/// <summary>
		/// Returning false tells the renderer not to call Update each frame.
		/// </summary>
		public bool UpdateEveryFrame { get { return false; } }

		private int _nb_clusters;
		private int _nb_billboard;

		private float _x_sort;
		private float _y_sort;
		private float _z_sort;

		public SPG_BillBoardDrawableBatch(string asset_name, float scale, BlendState blendstate, Color color, 
			bool ensure_occlusion, SPG_BillboardSystem.BillboardMode mode, int nb_clusters, int nb_billboard)
		{
			_asset_name = asset_name;
			_scale = scale;
			_blendstate = blendstate;
			_color = color;
			_ensure_occlusion = ensure_occlusion;
			_mode = mode;
			_nb_clusters = nb_clusters;
			_nb_billboard = nb_billboard;
		}

		public void LoadContent()
		{
			position_list = new List<Vector3>();
			// The billboard is placed only at this single hard-coded point, not at the object's
			// Position.
			position_list.Add(new Vector3(-15.0f, 0.0f, 2.0f));
			_system = new SPG_BillboardSystem(RenderManager.Instance.Content.Load<Texture2D>("Textures/" + _asset_name), new Vector2(_scale), position_list.ToArray(), _ensure_occlusion);
			_system.Mode = _mode;
			_system.BlendState = _blendstate;
			_system.Color = _color;
		}

		public void Draw(FlatRedBall.Camera camera)
		{
			// The camera's up and right axes are passed so the billboards are built facing the
			// camera.
			_system.Draw(camera.RotationMatrix.Up, camera.RotationMatrix.Right);
			// Each sort coordinate is the position plus ALPHA_SORT_VALUE. For example, a position
			// of (0, 0, 5) sorts at (10, 10, 15).
			_x_sort = Position.X + ALPHA_SORT_VALUE;
			_y_sort = Position.Y + ALPHA_SORT_VALUE;
			_z_sort = Position.Z + ALPHA_SORT_VALUE;
		}

		public void Update()
		{
		}

		public void Destroy()
		{
		}
	}
}
