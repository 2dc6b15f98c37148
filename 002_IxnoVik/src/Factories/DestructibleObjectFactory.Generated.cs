/*
 * Creates destructible decor objects for a screen. Initialize only stores the content manager name
 * and the screen list. CreateNew builds a new instance on each call, adds it to the managers and
 * that list, and raises EntitySpawned. MakeUnused destroys the instance. Destroy clears the name,
 * so CreateNew throws until Initialize runs again.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using FlatRedBall;
using FlatRedBall.Instructions;
using FlatRedBall.Input;
using FlatRedBall.Math;
using FlatRedBall.Math.Splines;
using EasyPak;
using FlatRedBall.Utilities;

using IxnoVik.Entities.Decor;
using IxnoVik.Performance;

#endregion

namespace IxnoVik.Factories
{
	public static class DestructibleObjectFactory
	{
		#region Fields

		private static PoolList<DestructibleObject> mPool =
			new PoolList<DestructibleObject>();

		static string mContentManagerName;

		static FlatRedBall.Math.PositionedObjectList<DestructibleObject>
			mScreenListReference;
		#endregion

		#region Events
        /// <summary>
        /// Invoked with each new instance after it joins the managers and the screen list.
        /// </summary>
        public static Action<DestructibleObject> EntitySpawned;
		#endregion

		#region Public Methods
		public static DestructibleObject CreateNew()
		{
			return CreateNew((FlatRedBall.Graphics.Layer)null);
		}

		public static DestructibleObject CreateNew(FlatRedBall.Graphics.Layer layer)
		{
			// Throws until Initialize has stored a non-empty content manager name.
			if (string.IsNullOrEmpty(mContentManagerName))
			{
				throw new Exception("You must first initialize the factory to use it.");
			}
			
			DestructibleObject instance = null;

            // Built with new on each call rather than taken from mPool.
            instance = new DestructibleObject(mContentManagerName, false);
			
			instance.AddToManagers(layer);
			
			if (mScreenListReference != null)
			{
				mScreenListReference.Add(instance);
			}
			if (EntitySpawned != null)
			{
				EntitySpawned(instance);
			}

			return instance;
		}

		public static void Initialize(FlatRedBall.Math.PositionedObjectList<DestructibleObject>
			listFromScreen, string contentManager)
		{
			mContentManagerName = contentManager;
			
			mScreenListReference = listFromScreen;
			
		}

		public static void Destroy()
		{
			mContentManagerName = null;
			
			mScreenListReference = null;
			
			mPool.Clear();
			
			// Drops every EntitySpawned handler.
			EntitySpawned = null;
		}
		#endregion

		#region Private Methods
		private static void FactoryInitialize()
		{
			for (int i = 0; i < 20; i++)
			{
				DestructibleObject instance = new DestructibleObject(mContentManagerName, false);
				mPool.AddToPool(instance);
			}
		}
		#endregion
		#region virtual Methods
		public static void MakeUnused(DestructibleObject objectToMakeUnused)
		{
			MakeUnused(objectToMakeUnused, true);
		}
		/// <summary>
		/// Calls Destroy whatever callDestroy holds, since instances here are never taken from the
		/// pool.
		/// </summary>
		public static void MakeUnused(DestructibleObject objectToMakeUnused, bool callDestroy)
		{
            objectToMakeUnused.Destroy();
        }
		#endregion

	}
}
