using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FlatRedBall;
using FlatRedBall.Graphics;
using IxnoVik.GraphicEngine;

namespace NorroLor
{
    /// <summary>
    /// One drawable batch for all the instanced models of the RenderManager
    /// (RenderManager.InstancedModelList), so they are drawn together at a single sort position.
    /// </summary>
    public class SPG_InstancedModelsDrawableBatch : PositionedObject, IDrawableBatch
    {
        /// <summary>
        /// Sort position of the batch. A field, so that callers can change one axis in place.
        /// </summary>
        public Vector3 CustomSortValue;

        float IDrawableBatch.X { get { return CustomSortValue.X; } set { CustomSortValue.X = value; } }
        float IDrawableBatch.Y { get { return CustomSortValue.Y; } set { CustomSortValue.Y = value; } }
        float IDrawableBatch.Z { get { return CustomSortValue.Z; } set { CustomSortValue.Z = value; } }

        /// <summary>
        /// False: the RenderManager calls Update itself.
        /// </summary>
        public bool UpdateEveryFrame
        {
            get { return false; }
        }

        public SPG_InstancedModelsDrawableBatch()
        {
            CustomSortValue = Vector3.Zero;
        }

        private List<SPG_InstancedModels> InstancedModels
        {
            get { return RenderManager.Instance.InstancedModelList; }
        }

        public void LoadContent()
        {
            for (int i = 0; i < InstancedModels.Count; i++)
            {
                InstancedModels[i].LoadContent();
            }
        }

        public void Draw(Camera camera)
        {
            for (int i = 0; i < InstancedModels.Count; i++)
            {
                InstancedModels[i].Draw();
            }
        }

        /// <summary>
        /// Copies each instance's transform into its model's instance data for the next draw.
        /// </summary>
        public void Update()
        {
            for (int i = 0; i < InstancedModels.Count; i++)
            {
                InstancedModels[i].Update();
            }
        }

        /// <summary>
        /// The instanced models belong to the RenderManager, which destroys them in UnLoad; the
        /// batch only goes back to the default sort position.
        /// </summary>
        public void Destroy()
        {
            CustomSortValue = Vector3.Zero;
        }
    }
}
