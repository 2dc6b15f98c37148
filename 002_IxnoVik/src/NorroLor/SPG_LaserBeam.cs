/*
 * Draws a laser beam as four lightning bolts stacked between two points and controls them as one
 * unit. Each constructor adds every bolt to the render manager's FX batch, and the other methods
 * pass each change on to all bolts in the list. Bolt 0 is a single-segment glow drawn with the
 * AnimatedRadial technique at the given thickness, and bolts 1 to 3 are ten-segment bolts sharing
 * one threshold. DisplayMark and HideMark swap the beam for a resized bolt 0 and back through
 * _normal_scale, and Remove takes the bolts out of the batch.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using IxnoVik.GraphicEngine;

namespace NorroLor
{
    /// <summary>
    /// Define a custom object displaying laser beam as a cluster of lightning bolts
    /// Used in Level cages and high tension electric wire
    /// </summary>
    public class SPG_LaserBeam
    {
        /// <summary>
        /// Used only as the starting capacity of _bolt_list; both constructors add exactly four
        /// bolts.
        /// </summary>
        const int MAX_BOLT = 4;
        const int MAX_SEGMENT_PER_BOLT = 10;
        const float THRESHOLD_COEFF = 0.9f;
        /// <summary>
        /// Thickness of the jagged bolts in the three-colour constructor; the two-colour one uses
        /// 0.015 instead.
        /// </summary>
        const float MIN_SCALE = 0.05f;

        /// <summary>
        /// Order matters: index 0 is the glow bolt that DisplayMark reuses, and UpdateColors
        /// addresses bolts by index.
        /// </summary>
        List<SPG_LightningBolt> _bolt_list;
        /// <summary>
        /// Thickness that HideMark restores to bolt 0; set here and overwritten by each
        /// DisplayMark.
        /// </summary>
        float _normal_scale;

        /// <summary>
        /// Two-colour beam with c1 for the glow and the first jagged bolt, c2 for the second, and
        /// WhiteSmoke for the third, all blended additively.
        /// </summary>
        public SPG_LaserBeam(Vector3 start, Vector3 end, float scale, Color c1, Color c2)
        {
            _normal_scale = scale;
            _bolt_list = new List<SPG_LightningBolt>(MAX_BOLT);

            Vector2 v_start = new Vector2(start.X, start.Y);
            Vector2 v_end = new Vector2(end.X, end.Y);

            // Only X and Y become bolt ends; height is the Z average plus an offset, e.g. Z 1 and
            // 3 give 1.99 here, then 2, 2.01 and 2.02.
            SPG_LightningBolt bolt = new SPG_LightningBolt(v_start, v_end, c1, 1, 0, scale, (start.Z + end.Z)*0.5f-0.01f);
            bolt.BlendState = BlendState.Additive;
            bolt.TechniqueName = "AnimatedRadial";
            // Only the glow bolt turns segment updates off; the other three leave the property as
            // constructed.
            bolt.NeedSegmentUpdate = false;
            _bolt_list.Add(bolt);
            RenderManager.Instance.FXBatch.AddBolt(bolt);

            // Example: scale 0.2 gives 0.18, while scale 0.5 gives 0.45, which is capped to 0.3.
            float threshold = MathHelper.Min(scale * THRESHOLD_COEFF, 0.3f);

            bolt = new SPG_LightningBolt(v_start, v_end, c1, MAX_SEGMENT_PER_BOLT, threshold, 0.015f, (start.Z+end.Z)*0.5f);
            bolt.BlendState = BlendState.Additive;
            _bolt_list.Add(bolt);
            RenderManager.Instance.FXBatch.AddBolt(bolt);

            bolt = new SPG_LightningBolt(v_start, v_end, c2, MAX_SEGMENT_PER_BOLT, threshold, 0.015f, (start.Z + end.Z) * 0.5f+0.01f);
            bolt.BlendState = BlendState.Additive;
            _bolt_list.Add(bolt);
            RenderManager.Instance.FXBatch.AddBolt(bolt);

            bolt = new SPG_LightningBolt(v_start, v_end, Color.WhiteSmoke, MAX_SEGMENT_PER_BOLT, threshold, 0.015f, (start.Z + end.Z) * 0.5f + 0.02f);
            bolt.BlendState = BlendState.Additive;
            _bolt_list.Add(bolt);
            RenderManager.Instance.FXBatch.AddBolt(bolt);
        }

        /// <summary>
        /// Three-colour variant with the same glow bolt, where jagged bolts take c1, c2 and c3 with
        /// alpha blending at MIN_SCALE thickness.
        /// </summary>
        public SPG_LaserBeam(Vector3 start, Vector3 end, float scale, Color c1, Color c2, Color c3)
        {
            _normal_scale = scale;
            _bolt_list = new List<SPG_LightningBolt>(MAX_BOLT);

            Vector2 v_start = new Vector2(start.X, start.Y);
            Vector2 v_end = new Vector2(end.X, end.Y);

            SPG_LightningBolt bolt = new SPG_LightningBolt(v_start, v_end, c1, 1, 0, scale, (start.Z + end.Z) * 0.5f - 0.01f);
            bolt.BlendState = BlendState.Additive;
            bolt.TechniqueName = "AnimatedRadial";
            bolt.NeedSegmentUpdate = false;
            _bolt_list.Add(bolt);
            RenderManager.Instance.FXBatch.AddBolt(bolt);

            float threshold = MathHelper.Min(scale * THRESHOLD_COEFF, 0.3f);

            bolt = new SPG_LightningBolt(v_start, v_end, c1, MAX_SEGMENT_PER_BOLT, threshold, MIN_SCALE, (start.Z + end.Z) * 0.5f);
            bolt.BlendState = BlendState.AlphaBlend;
            _bolt_list.Add(bolt);
            RenderManager.Instance.FXBatch.AddBolt(bolt);

            bolt = new SPG_LightningBolt(v_start, v_end, c2, MAX_SEGMENT_PER_BOLT, threshold, MIN_SCALE, (start.Z + end.Z) * 0.5f + 0.01f);
            bolt.BlendState = BlendState.AlphaBlend;
            _bolt_list.Add(bolt);
            RenderManager.Instance.FXBatch.AddBolt(bolt);

            bolt = new SPG_LightningBolt(v_start, v_end, c3, MAX_SEGMENT_PER_BOLT, threshold, MIN_SCALE, (start.Z + end.Z) * 0.5f + 0.02f);
            bolt.BlendState = BlendState.AlphaBlend;
            _bolt_list.Add(bolt);
            RenderManager.Instance.FXBatch.AddBolt(bolt);
        }

        /// <summary>
        /// Displays/Hides entire laser beam 
        /// </summary>
        /// <param name="visible"></param>
        public void SetVisibility(bool visible)
        {
            for (int i = 0; i < _bolt_list.Count; i++)
            {
                _bolt_list[i].Visible = visible;
            }
        }

        /// <summary>
        /// Updates the colors of the laser beam
        /// </summary>
        /// <param name="c1"></param>
        /// <param name="c2"></param>
        public void UpdateColors(Color c1, Color c2)
        {
            // First to background bolts
            _bolt_list[0].Color = c1;
            // Bolt 3 is left unchanged by this method.
            _bolt_list[1].Color = c1;
            // Second to core
            _bolt_list[2].Color = c2;
        }

        /// <summary>
        /// Used for animation effects, change the color by a factor coeff
        /// </summary>
        /// <param name="coeff"></param>
        public void ChangeColors(float coeff)
        {
            for (int i = 0; i < _bolt_list.Count; i++)
            {
                // Scales from InitialColor rather than the current Color; XNA's Color times float
                // scales all four channels, alpha included, so coeff 1 gives InitialColor back.
                _bolt_list[i].Color = _bolt_list[i].InitialColor * coeff;
            }
        }

        /// <summary>
        /// Update the height of the entire lightning bolt
        /// </summary>
        /// <param name="z"></param>
        public void SetHeight(float z)
        {
            for (int i = 0; i < _bolt_list.Count; i++)
            {
                _bolt_list[i].Height = z;
            }
        }

        /// <summary>
        /// Displays a location mark in place of the laser beam
        /// </summary>
        /// <param name="scale"></param>
        public void DisplayMark(float scale)
        {
            // Saves the current thickness before overwriting it; a second call before HideMark
            // stores the mark's own thickness here.
            _normal_scale = _bolt_list[0].Thickness;
            _bolt_list[0].Thickness = scale;
            _bolt_list[0].Visible = true;

            for (int i = 1; i < _bolt_list.Count; i++)
            {
                _bolt_list[i].Visible = false;
            }
        }

        /// <summary>
        /// Restore the laser beam, hide the mark
        /// </summary>
        public void HideMark()
        {
            // Restores the saved thickness, which is the constructor's scale if no mark was shown.
            _bolt_list[0].Thickness = _normal_scale;

            // Makes all four bolts visible, including any hidden earlier by SetVisibility(false).
            for (int i = 0; i < _bolt_list.Count; i++)
            {
                _bolt_list[i].Visible = true;
            }
        }

        /// <summary>
        /// Like HideMark but takes the thickness from the caller and leaves _normal_scale
        /// unchanged.
        /// </summary>
        public void ForceHideMark(float normal_scale)
        {
            _bolt_list[0].Thickness = normal_scale;

            for (int i = 0; i < _bolt_list.Count; i++)
            {
                _bolt_list[i].Visible = true;
            }
        }

        /// <summary>
        /// Remove the laser beam and delete all bolts and segments
        /// </summary>
        public void Remove()
        {
            for (int i = 0; i < _bolt_list.Count; i++)
            {
                // Only unregisters from the FX batch; _bolt_list keeps the bolts, so other methods
                // still act on them afterwards.
                RenderManager.Instance.FXBatch.RemoveBolt(_bolt_list[i]);
            }
        }

        /// <summary>
        /// Change position of laser beam, start and end
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        public void UpdatePosition(Vector2 start, Vector2 end)
        {
            for (int i = 0; i < _bolt_list.Count; i++)
            {
                _bolt_list[i].Start = start;
                _bolt_list[i].End = end;
            }
        }

        /// <summary>
        /// Drops the Z of both points, so heights from construction or SetHeight are kept.
        /// </summary>
        public void UpdatePositionV3(Vector3 start, Vector3 end)
        {
            for (int i = 0; i < _bolt_list.Count; i++)
            {
                _bolt_list[i].StartX = start.X;
                _bolt_list[i].StartY = start.Y;
                _bolt_list[i].EndX = end.X;
                _bolt_list[i].EndY = end.Y;
            }
        }

        /// <summary>
        /// Update only the start position
        /// </summary>
        /// <param name="start"></param>
        public void UpdateStart(Vector2 start)
        {
            // Ends are kept; only the start point moves.
            for (int i = 0; i < _bolt_list.Count; i++)
            {
                _bolt_list[i].Start = start;
            }
        }

        /// <summary>
        /// Update only the end position
        /// </summary>
        /// <param name="end"></param>
        public void UpdateEnd(Vector2 end)
        {
            for (int i = 0; i < _bolt_list.Count; i++)
            {
                _bolt_list[i].End = end;
            }
        }
    }
}
