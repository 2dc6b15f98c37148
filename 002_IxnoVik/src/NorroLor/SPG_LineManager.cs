/*
 * Draws many thick line segments in a few draw calls. One vertex and index buffer holds
 * NUM_INSTANCES copies of a capsule-shaped mesh, and Draw packs four floats per line into an array
 * that the Line effect receives as instanceData. LoadContent must run first: it loads the effect,
 * caches its parameters and builds the buffers through CreateRoundLineMesh. Draw then binds the
 * buffers and sets the shared parameters once. It issues one indexed draw per full group of
 * NUM_INSTANCES lines, plus one for any remainder.
 */
using System;
using System.Collections.Generic;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace NorroLor
{
	internal class SPG_LineManager
	{
		/// <summary>
		/// The number of mesh copies in the buffers, and so the most lines one draw call covers;
		/// _translation_data is sized 4 × this.
		/// </summary>
		private const int NUM_INSTANCES = 40;
		private const float BLUR_THRESHOLD = 0.97f;

		private Effect _effect;
		private EffectParameter _view_proj_parameter;
		private EffectParameter _instance_data_parameter;
		private EffectParameter _time_parameter;
		private EffectParameter _line_radius_parameter;
		private EffectParameter _line_color_parameter;
		private EffectParameter _blur_threshold_parameter;
		private EffectParameter _height_parameter;

		private VertexBuffer _vertex_buffer;
		private IndexBuffer _index_buffer;

		private int _num_vertices;
		private int _num_indices;
		private int _num_primitives_per_instance;
		private int _num_primitives;
		private int _data_index;
		private int _num_instances_this_draw;
		/// <summary>
		/// Holds four floats per line (Begin.X, Begin.Y, Rho, Theta), placed by the line's slot
		/// within the current batch.
		/// </summary>
		private float[] _translation_data;

		public SPG_LineManager()
		{
		}

		public void LoadContent()
		{
			this._effect = IxnoVik.GraphicEngine.RenderManager.Instance.StaticContent.Load<Effect>("Effects/Line");
			this._view_proj_parameter = this._effect.Parameters["viewProj"];
			this._instance_data_parameter = this._effect.Parameters["instanceData"];
			this._time_parameter = this._effect.Parameters["time"];
			this._line_radius_parameter = this._effect.Parameters["lineRadius"];
			this._line_color_parameter = this._effect.Parameters["lineColor"];
			this._blur_threshold_parameter = this._effect.Parameters["blurThreshold"];
			this._height_parameter = this._effect.Parameters["height"];
			this._data_index = 0;
			this._num_instances_this_draw = 0;
			this.CreateRoundLineMesh();
		}

		/// <summary>
		/// Each copy has 60 vertices and 28 triangles: 8 body vertices forming two quads (4
		/// triangles), plus two fans of 26 vertices and 12 triangles each. With 40 copies that is
		/// 2400 vertices, 1120 primitives and 3360 indices, and every index stays below 2400, so
		/// 16-bit shorts suffice.
		/// </summary>
		private void CreateRoundLineMesh()
		{
			// Must equal 60 × NUM_INSTANCES, or vertexArray will not match what the loops write.
			this._num_vertices = 2400;
			this._num_primitives_per_instance = 28;
			this._num_primitives = this._num_primitives_per_instance * NUM_INSTANCES;
			this._num_indices = 3 * this._num_primitives;
			short[] indices = new short[this._num_indices];
			SPG_LineVertex[] vertexArray = new SPG_LineVertex[this._num_vertices];
			this._translation_data = new float[4 * NUM_INSTANCES];
			int i = 0;
			int j = 0;
			int k = 0;
			int l = 0;
			for (int index = 0; index < NUM_INSTANCES; index++)
			{
				k = i;
				// Every vertex of this copy carries the loop index as its last argument, matching
				// the slot Draw gives the copy's line in _translation_data.
				vertexArray[i++] = new SPG_LineVertex(new Vector3(0f, -1f, 0f), new Vector2(1f, 1.5f * MathHelper.Pi), new Vector2(0f, 0f), index);
				vertexArray[i++] = new SPG_LineVertex(new Vector3(0f, -1f, 0f), new Vector2(1f, 1.5f * MathHelper.Pi), new Vector2(0f, 1f), index);
				vertexArray[i++] = new SPG_LineVertex(new Vector3(0f, 0f, 0f), new Vector2(0f, 1.5f * MathHelper.Pi), new Vector2(0f, 1f), index);
				vertexArray[i++] = new SPG_LineVertex(new Vector3(0f, 0f, 0f), new Vector2(0f, 1.5f * MathHelper.Pi), new Vector2(0f, 0f), index);
				vertexArray[i++] = new SPG_LineVertex(new Vector3(0f, 0f, 0f), new Vector2(0f, 0.5f * MathHelper.Pi), new Vector2(0f, 1f), index);
				vertexArray[i++] = new SPG_LineVertex(new Vector3(0f, 0f, 0f), new Vector2(0f, 0.5f * MathHelper.Pi), new Vector2(0f, 0f), index);
				vertexArray[i++] = new SPG_LineVertex(new Vector3(0f, 1f, 0f), new Vector2(1f, 0.5f * MathHelper.Pi), new Vector2(0f, 1f), index);
				vertexArray[i++] = new SPG_LineVertex(new Vector3(0f, 1f, 0f), new Vector2(1f, 0.5f * MathHelper.Pi), new Vector2(0f, 0f), index);
				// The body triangles are (k,k+1,k+2), (k+2,k+3,k), (k+4,k+6,k+5) and
				// (k+6,k+7,k+5), all relative to this copy's first vertex.
				indices[j++] = (short)k;
				indices[j++] = (short)(k + 1);
				indices[j++] = (short)(k + 2);
				indices[j++] = (short)(k + 2);
				indices[j++] = (short)(k + 3);
				indices[j++] = (short)k;
				indices[j++] = (short)(k + 4);
				indices[j++] = (short)(k + 6);
				indices[j++] = (short)(k + 5);
				indices[j++] = (short)(k + 6);
				indices[j++] = (short)(k + 7);
				indices[j++] = (short)(k + 5);
				k = i;
				l = j;
				// Each step writes a centre vertex at k and a rim vertex at k+1. Triangle (k, k+1,
				// k+3) joins this rim point to the next one, so the 13th step adds vertices but no
				// triangle. Twelve steps of 0.2617994 total about π, so this cap runs from (0,1)
				// through (-1,0) to (0,-1).
				for (int i1 = 0; i1 < 13; i1++)
				{
					float stepAngle = 0.2617994f;
					float angle = (float)(0.5f * (double)MathHelper.Pi + i1 * stepAngle);
					float midAngle = angle + stepAngle * 0.5f;
					vertexArray[k] = new SPG_LineVertex(new Vector3(0f, 0f, 0f), new Vector2(0f, midAngle), new Vector2(0f, 0f), index);
					float rimX = (float)Math.Cos(angle);
					float rimY = (float)Math.Sin(angle);
					vertexArray[k + 1] = new SPG_LineVertex(new Vector3(rimX, rimY, 0f), new Vector2(1f, angle), new Vector2(1f, 0f), index);
					if (i1 < 12)
					{
						indices[l] = (short)k;
						indices[l + 1] = (short)(k + 1);
						indices[l + 2] = (short)(k + 3);
						l += 3;
						j += 3;
					}
					k += 2;
					i += 2;
				}
				// The second cap starts at 1.5π and runs from (0,-1) through (1,0) back to (0,1),
				// with 1 instead of 0 in the third argument's Y.
				for (int i1 = 0; i1 < 13; i1++)
				{
					float stepAngle = 0.2617994f;
					float angle = (float)(1.5f * (double)MathHelper.Pi + i1 * stepAngle);
					float midAngle = angle + stepAngle * 0.5f;
					vertexArray[k] = new SPG_LineVertex(new Vector3(0f, 0f, 0f), new Vector2(0f, midAngle), new Vector2(0f, 1f), index);
					float rimX = (float)Math.Cos(angle);
					float rimY = (float)Math.Sin(angle);
					vertexArray[k + 1] = new SPG_LineVertex(new Vector3(rimX, rimY, 0f), new Vector2(1f, angle), new Vector2(1f, 1f), index);
					if (i1 < 12)
					{
						indices[l] = (short)k;
						indices[l + 1] = (short)(k + 1);
						indices[l + 2] = (short)(k + 3);
						l += 3;
						j += 3;
					}
					k += 2;
					i += 2;
				}
			}
			// Both buffers are filled once here and never rewritten; per-line data reaches the
			// effect only through instanceData.
			this._vertex_buffer = new VertexBuffer(FlatRedBall.FlatRedBallServices.GraphicsDevice, typeof(SPG_LineVertex), this._num_vertices, BufferUsage.None);
			this._vertex_buffer.SetData(vertexArray);
			this._index_buffer = new IndexBuffer(FlatRedBall.FlatRedBallServices.GraphicsDevice, IndexElementSize.SixteenBits, this._num_indices, BufferUsage.None);
			this._index_buffer.SetData(indices);
		}

		/// <summary>
		/// A null techniqueName selects the first technique, and only pass 0 is applied. For
		/// example, 95 lines give two full draws of 40 copies (1120 primitives each) and a final
		/// draw of 15 copies (420 primitives). An empty list sets the state but draws nothing.
		/// </summary>
		public void Draw(List<SPG_Line> lines, float height, float lineRadius, Color lineColor, Matrix viewProjMatrix, string techniqueName)
		{
			FlatRedBall.FlatRedBallServices.GraphicsDevice.SetVertexBuffer(this._vertex_buffer);
			FlatRedBall.FlatRedBallServices.GraphicsDevice.Indices = this._index_buffer;
			this._view_proj_parameter.SetValue(viewProjMatrix);
			this._time_parameter.SetValue((float)FlatRedBall.TimeManager.CurrentTime);
			this._blur_threshold_parameter.SetValue(BLUR_THRESHOLD);
			this._line_color_parameter.SetValue(lineColor.ToVector4());
			this._line_radius_parameter.SetValue(lineRadius);
			this._height_parameter.SetValue(height);
			if (techniqueName == null)
				this._effect.CurrentTechnique = this._effect.Techniques[0];
			else
				this._effect.CurrentTechnique = this._effect.Techniques[techniqueName];
			EffectPass currentTechniquePass = this._effect.CurrentTechnique.Passes[0];
			this._data_index = 0;
			this._num_instances_this_draw = 0;
			for (int index = 0; index < lines.Count; ++index)
			{
				this._translation_data[this._data_index++] = lines[index].Begin.X;
				this._translation_data[this._data_index++] = lines[index].Begin.Y;
				this._translation_data[this._data_index++] = lines[index].Rho;
				this._translation_data[this._data_index++] = lines[index].Theta;
				++this._num_instances_this_draw;
				// A full batch is flushed at once, so the next line starts again at slot 0.
				if (this._num_instances_this_draw == NUM_INSTANCES)
				{
					this._instance_data_parameter.SetValue(this._translation_data);
					currentTechniquePass.Apply();
					FlatRedBall.FlatRedBallServices.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, this._num_vertices, 0, this._num_primitives_per_instance * this._num_instances_this_draw);
					this._num_instances_this_draw = 0;
					this._data_index = 0;
				}
			}
			if (this._num_instances_this_draw <= 0)
				return;
			// The whole array is uploaded even for a partial batch. Drawing 28 × n primitives from
			// index 0 covers only the first n copies, so floats left from an earlier full batch
			// belong to copies that are not drawn.
			this._instance_data_parameter.SetValue(this._translation_data);
			currentTechniquePass.Apply();
			FlatRedBall.FlatRedBallServices.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, this._num_vertices, 0, this._num_primitives_per_instance * this._num_instances_this_draw);
		}
	}
}
