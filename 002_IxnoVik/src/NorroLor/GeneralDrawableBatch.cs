/*
 * Declares a vertex format that carries a position and a normal, and a drawable batch that
 * FlatRedBall calls to draw lightning bolts, which also updates bolts, EMP bombs and an optional
 * master exploder. LoadContent registers the batch with SpriteManager and creates the bolt and EMP
 * lists, so it must run before any Add, Remove, Update or Destroy call. Initialize creates the
 * line manager that Draw needs. Unload unregisters the batch, while Destroy only empties the
 * lists.
 */
namespace NorroLor
{
	using System.Collections.Generic;
	using FlatRedBall.Graphics;
	using Microsoft.Xna.Framework.Graphics;
	using Microsoft.Xna.Framework;
	using FlatRedBall;
	using FlatRedBall.Math.Geometry;
	using FlatRedBall.Math;
	using FlatRedBall.Math.Splines;
	using FlatRedBall.Utilities;
	using System.Collections.Generic;
	using FlatRedBall;
	using FlatRedBall.Graphics;
	using FlatRedBall.Math.Geometry;


	public struct SPG_VertexPositionNormal : IVertexType
	{
		public Vector3 Position;
		public Vector3 Normal;

		/// <summary>
		/// Position fills the first 12 bytes, so Normal starts at 3*sizeof(float) = 12, which gives
		/// a 24-byte vertex.
		/// </summary>
		public static readonly VertexDeclaration VertexDeclaration = new VertexDeclaration(new VertexElement[]
		{
			new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
			new VertexElement(3*sizeof(float), VertexElementFormat.Vector3, VertexElementUsage.Normal, 0),
		});

		public SPG_VertexPositionNormal(Vector3 position, Vector3 normal)
		{
			Position = position;
			Normal = normal;
		}

		VertexDeclaration IVertexType.VertexDeclaration
		{
			get { return VertexDeclaration; }
		}
	}

	public class SPG_FXDrawableBatch : PositionedObject, IDrawableBatch
	{
		/// <summary>
		/// Sort position reported to FlatRedBall through IDrawableBatch, kept apart from the
		/// object's own position.
		/// </summary>
		private float _x_sort;
		private float _y_sort;
		private float _z_sort;

		float IDrawableBatch.X
		{
			get { return _x_sort; }
			set { _x_sort = value; }
		}

		float IDrawableBatch.Y
		{
			get { return _y_sort; }
			set { _y_sort = value; }
		}

		float IDrawableBatch.Z
		{
			get { return _z_sort; }
			set { _z_sort = value; }
		}

		private SPG_LineManager _line_manager;

		private List<SPG_LightningBolt> _bolt_list;

		private SPG_MasterExploder _master_exploder;
		public SPG_MasterExploder MasterExploder
		{
			get { return _master_exploder; }
			set { _master_exploder = value; }

		}

		private List<SPG_EMPBomb> _emp_list;

		/// <summary>
		/// False, so the sprite manager does not call Update every frame on its own, and the owner
		/// must call it.
		/// </summary>
		public bool UpdateEveryFrame 
		{
			get { return false; }
		}

		public SPG_FXDrawableBatch()
		{

		}

		public void Initialize()
		{
			_line_manager = new SPG_LineManager();
			_line_manager.LoadContent();
		}

		public void LoadContent()
		{
			FlatRedBall.SpriteManager.AddDrawableBatch(this);
			FlatRedBall.SpriteManager.AddPositionedObject  (this);
			_bolt_list = new List<SPG_LightningBolt>();
			_emp_list = new List<SPG_EMPBomb>();
		}

		public void AddEMP(SPG_EMPBomb emp)
		{
			_emp_list.Add(emp);
		}

		public void RemoveEmp(SPG_EMPBomb emp)
		{
			_emp_list.Remove(emp);
		}

		public void AddBolt(SPG_LightningBolt bolt)
		{
			_bolt_list.Add(bolt);
		}

		public void RemoveBolt(SPG_LightningBolt bolt)
		{
			_bolt_list.Remove(bolt);
		}

		public void Draw(Camera camera)
		{
			// Each visible bolt sets its own blend state and is drawn with the renderer camera's
			// view and projection, not with the camera argument.
			for (int i = 0; i < _bolt_list.Count; i++)
			{
				if (_bolt_list[i].Visible == true)
				{
					FlatRedBallServices.GraphicsDevice.BlendState = _bolt_list[i].BlendState;
					_line_manager.Draw(_bolt_list[i].Lines, _bolt_list[i].Height, _bolt_list[i].Thickness, _bolt_list[i].Color,
															Renderer.Camera.View * Renderer.Camera.Projection, _bolt_list[i].TechniqueName);
				}
			}
			// Resets the blend, rasterizer and depth states so that later drawing does not inherit
			// a bolt's settings.
			FlatRedBallServices.GraphicsDevice.BlendState = BlendState.Opaque;
			FlatRedBallServices.GraphicsDevice.RasterizerState = RasterizerState.CullNone;
			FlatRedBallServices.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
		}

		public void Update()
		{
			for (int i = 0; i < _bolt_list.Count; i++)
			{
				_bolt_list[i].Update();
			}
			for (int j = 0; j < _emp_list.Count; j++)
			{
				_emp_list[j].Update();
			}
			if (_master_exploder != null)
			{
				_master_exploder.Update();
			}

			// Sorts the batch 20 units past its Z, so at Z = 0 it sorts as if at Z = 20.
			_z_sort = this.Z + 20.0f;
		}

		public void Destroy()
		{
			_bolt_list.Clear();
			_emp_list.Clear();
		}

		public void Unload()
		{
			FlatRedBall.SpriteManager.RemoveDrawableBatch(this);
			FlatRedBall.SpriteManager.RemovePositionedObject(this);
		}
	}
}
