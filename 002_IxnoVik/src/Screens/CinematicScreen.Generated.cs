/*
 * Runs the CinematicScreen lifecycle on the FlatRedBall Screen base class and hands each stage to
 * the Custom* hooks in the other half of this partial class. Initialize loads static content, runs
 * PostInitialize and the base setup, and then, only when addToManagers is true, AddToManagers.
 * That runs AddToManagersBottomUp before CustomInitialize, so the scene is built only once the
 * screen is added to the managers.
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
	public partial class CinematicScreen : Screen
	{
		public CinematicScreen () 
			: base("CinematicScreen")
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
			// The scene script in CustomActivity stops running once the base class marks activity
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
