/*
 * Generated half of the partial TestScreen, which ties the screen's lifecycle to the Custom
 * methods in TestScreen.cs and declares the map field and model batches.
 */
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using DraleTor;
using NorroLor;
using IxnoVik.Entities;
using Microsoft.Xna.Framework;
namespace IxnoVik.Screens
{
	public partial class TestScreen : Screen
	{

		LE_Map _map;
		SPG_ModelDrawableBatch _batch;
        SPG_ModelDrawableBatch _background_drawable_batch;
        public TestScreen()
			: base("TestScreen")
		{
		}
		public override void Initialize(bool addToManagers)
		{
			{
				// Static content loads before PostInitialize and base.Initialize; AddToManagers,
				// and with it CustomInitialize and the map load, runs only when addToManagers is
				// true.
				LoadStaticContent(ContentManagerName);
			}
			PostInitialize();
			base.Initialize(addToManagers);
			if (addToManagers)
			{
				AddToManagers();
			}
		}

		public override void AddToManagers ()
		{
			AddToManagersBottomUp();
			CustomInitialize();
		}


		public override void Activity (bool firstTimeCalled)
		{
			if (!IsActivityFinished)
			{
			}
			if (!IsPaused)
			{


			}
			else
			{
			}
			base.Activity (firstTimeCalled);
			if (!IsActivityFinished)
			{
				CustomActivity(firstTimeCalled);
			}
		}

		public override void Destroy()
		{
			base.Destroy();
            CustomDestroy();
        }
		public virtual void PostInitialize()
		{
		}
		public virtual void AddToManagersBottomUp()
		{
		}
		public virtual void ConvertToManuallyUpdated()
		{
		}
		public static void LoadStaticContent(string contentManagerName)
		{
            CustomLoadStaticContent(contentManagerName);
        }
		private object GetMember(string memberName)
		{
			return null;
		}
	}
}
