/*
 * Runs the screen's lifecycle on the FlatRedBall Screen base class and hands each stage to the
 * private Custom* hooks declared in the other half of this partial class. Initialize loads static
 * content, runs PostInitialize and the base setup, and only then, when addToManagers is true,
 * calls AddToManagers. AddToManagers runs AddToManagersBottomUp before CustomInitialize. Activity
 * and Destroy call the base class first and the custom hook second.
 */
#region using

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Graphics;




using FlatRedBall.Utilities;


#endregion

namespace IxnoVik.Screens
{
	public partial class BonusActionsListScreen : Screen
	{
		public BonusActionsListScreen () 
			: base("BonusActionsListScreen")
		{
		}
		
		public override void Initialize (bool addToManagers) 
		{
			LoadStaticContent(ContentManagerName);

            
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
			if (!IsPaused)
			{
			}

			base.Activity(firstTimeCalled);
			// CustomActivity is skipped once the base class reports this screen's activity
			// finished.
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
