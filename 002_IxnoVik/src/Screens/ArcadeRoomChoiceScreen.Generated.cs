/*
 * Screen for choosing an arcade room, which, as shown, only loads the RenderManager. Initialize
 * loads static content, runs the base setup and, when asked, calls AddToManagers, which ends in
 * CustomInitialize. Activity and Destroy call their custom hooks after the base class.
 */
using System;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;
using IxnoVik.GraphicEngine;
using IxnoVik.HUD;
using IxnoVik.Locales;
using NorroLor;
using IxnoVik.Entities;
namespace IxnoVik.Screens
{
	public class ArcadeRoomChoiceScreen : Screen
	{

		public ArcadeRoomChoiceScreen()
			: base("ArcadeRoomChoiceScreen")
		{
		}
		public override void Initialize(bool addToManagers)
		{
			{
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
			// CustomActivity is skipped once base.Activity has left the screen's activity marked
			// as finished.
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
		private void CustomInitialize()
		{
			RenderManager.Instance.Load(false, false);
		}
		private void CustomActivity(bool firstTimeCalled)
		{
		}
		private void CustomDestroy()
		{
		}
		private static void CustomLoadStaticContent(string contentManagerName)
		{
		}
	}
}
