/*
 * Builds Wall entities, registers each one with the managers and the screen list, and raises
 * EntitySpawned. Every CreateNew call constructs a fresh Wall instead of drawing one from a pool.
 * Initialize only stores the content manager name and the list. CreateNew throws until Initialize
 * has run, and throws again after Destroy clears that state.
 */
namespace IxnoVik.Factories
{
    public static class WallFactory
    {
        static string mContentManagerName;
        static FlatRedBall.Math.PositionedObjectList<Entities.Decor.Wall> mScreenListReference;
		public static System.Action<Entities.Decor.Wall> EntitySpawned;
		
        public static Entities.Decor.Wall CreateNew()
        {
            return CreateNew(null);
        }
        public static Entities.Decor.Wall CreateNew(FlatRedBall.Graphics.Layer layer)
        {
            // A null or empty name means Initialize has not run yet, or Destroy has cleared it
            // since.
            if (string.IsNullOrEmpty(mContentManagerName))
            {
                throw new System.Exception("You must first initialize the factory to use it.");
            }
            Entities.Decor.Wall wall = null;
			// The wall is constructed without manager registration, then added to the managers on
			// the given layer, which is null when the parameterless overload is used.
			wall = new Entities.Decor.Wall(mContentManagerName, addToManagers:false);
            
            wall.AddToManagers(layer);
            
            if (mScreenListReference != null)
            {
                mScreenListReference.Add(wall);
            }
			
			// The event is raised after the list add, so handlers already find the wall in the
			// list.
			if(EntitySpawned != null)
			{
				EntitySpawned(wall);
			}
            return wall;
        }
        
        public static void Initialize(FlatRedBall.Math.PositionedObjectList<Entities.Decor.Wall> listFromScreen, string contentManager)
        {
            mContentManagerName = contentManager;
            mScreenListReference = listFromScreen;
        }
        
        public static void Destroy()
        {
            mContentManagerName = null;
            mScreenListReference = null;
            mPool.Clear();
			EntitySpawned = null;
        }
        
        static void FactoryInitialize()
        {
            for (int i = 0; i < 20; i++)
            {
                Entities.Decor.Wall instance = new Entities.Decor.Wall(mContentManagerName, addToManagers:false);
                mPool.AddToPool(instance);
            }
        }
        
        public static void MakeUnused(Entities.Decor.Wall objectToMakeUnused)
        {
            MakeUnused(objectToMakeUnused, true);
        }

        /// <summary>
        /// This calls Destroy on the wall directly and leaves the pool unchanged.
        /// </summary>
        public static void MakeUnused(Entities.Decor.Wall objectToMakeUnused, bool callDestroy)
        {
            objectToMakeUnused.Destroy();
        }
        
        static Performance.PoolList<Entities.Decor.Wall> mPool = new Performance.PoolList<Entities.Decor.Wall>();
    }
}
