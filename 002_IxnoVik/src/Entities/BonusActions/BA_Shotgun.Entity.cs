using System;
using System.Linq;
using FlatRedBall.Input;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using FlatRedBall;
using FlatRedBall.Math.Splines;
using FlatRedBall.Instructions;

using Keys = Microsoft.Xna.Framework.Input.Keys;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Quaternion = Microsoft.Xna.Framework.Quaternion;
using Color = Microsoft.Xna.Framework.Color;

using IxnoVik.Entities;
using IxnoVik.Factories;
namespace IxnoVik.Entities.BonusActions
{
	public partial class BA_Shotgun
	{
       public static float MaxDist = 2.5f;
       /// <summary>
       /// Static, so it is shared by every instance; whichever instance runs first in a frame
       /// consumes it.
       /// </summary>
       public static bool EnemyTripleKilled = false;
		/// <summary>
		/// Initialization logic which is execution only a single time for this Entity (unless the Entity is pooled).
		/// This method is different from the Initialize method because it is only called on initial creation.
		/// If the Entity is pooled, then new values need to be set within the Activity method.
		/// </summary>
		private void CustomInitialize()
		{
            // Cleared when an instance is added, so a flag raised before that does not count.
            EnemyTripleKilled = false;
		}
		/// <summary>
		/// Called every frame and controls the main logic for the Entity.
		/// </summary>
		private void CustomActivity()
		{
            if (EnemyTripleKilled){
                GlobalDataClasses.GlobalDatas.Instance.ArcadeDatas.BonusActions[20] = true;
                DisplayBonusActionValidation();
                // Cleared after validation so one triple kill awards once, while the action stays
                // repeatable.
                EnemyTripleKilled = false;
            }
		}
		/// <summary>
		/// Called when the Entity is destroyed. Large and complex Entities should use this method for cleanup.
		/// If your Initialize method uses CustomFactory&lt;EntityType&gt;.CreateNew then you can use this method
		/// to make sure that the variable is set back to null.
		/// </summary>
		private void CustomDestroy()
		{
		}
        /// <summary>
        /// Lazy content loading for static content.
        /// </summary>
		/// <param name="contentManagerName">The name of the ContentManager to load from.</param>
		private static void CustomLoadStaticContent(string contentManagerName)
		{
		}
        /// <summary>
        /// On the score screen the name carries the count, for example " x3" when _nb_actions is 3.
        /// </summary>
        public override string GetName(bool score_screen)
        {
            if (score_screen)
            {
                return Locales.Strings.BA_Shotgun + " x" + _nb_actions;
            }
            return Locales.Strings.BA_Shotgun;
        }
	}
}
