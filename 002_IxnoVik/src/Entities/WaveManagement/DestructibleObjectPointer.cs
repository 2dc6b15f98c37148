using System;
using FlatRedBall;
using FlatRedBall.Graphics;

namespace IxnoVik.Entities.WaveManagement
{
    /// <summary>
    /// Names, in a room's waves, a destructible object of the map to destroy or to defend. The
    /// screen looks the object up by Name among its DestructibleObjectInstances.
    /// </summary>
    public class DestructibleObjectPointer : PositionedObject, IDestroyable
    {
        protected Layer LayerProvidedByContainer = null;

        public static string ContentManagerName { get; set; }

        public DestructibleObjectPointer(string contentManagerName) :
            this(contentManagerName, true)
        {
        }

        public DestructibleObjectPointer(string contentManagerName, bool addToManagers)
        {
            ContentManagerName = contentManagerName;
            if (addToManagers)
            {
                AddToManagers(null);
            }
        }

        public virtual void AddToManagers(Layer layerToAddTo)
        {
            LayerProvidedByContainer = layerToAddTo;
            SpriteManager.AddPositionedObject(this);
        }

        public virtual void Activity()
        {
        }

        public virtual void Destroy()
        {
            SpriteManager.RemovePositionedObject(this);
        }

        public virtual void ConvertToManuallyUpdated()
        {
            this.ForceUpdateDependenciesDeep();
            SpriteManager.ConvertToManuallyUpdated(this);
        }
    }
}
