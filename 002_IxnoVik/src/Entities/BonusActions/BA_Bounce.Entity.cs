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
	public partial class BA_Bounce
	{
        /// <summary>
        /// Static, so every instance reads and resets the same count.
        /// </summary>
        public static int NbBounceKills = 0;
        public static int MinKills = 12;
		/// <summary>
		/// Initialization logic which is execution only a single time for this Entity (unless the Entity is pooled).
		/// This method is different from the Initialize method because it is only called on initial creation.
		/// If the Entity is pooled, then new values need to be set within the Activity method.
		/// </summary>
		private void CustomInitialize()
		{
            // Reset when an instance is added, so kills from before that do not count.
            NbBounceKills = 0;
		}
		/// <summary>
		/// Called every frame and controls the main logic for the Entity.
		/// </summary>
		private void CustomActivity()
		{
            // Checked every frame; at 12 or more kills the action is validated.
            if (NbBounceKills >= MinKills)
            {
                GlobalDataClasses.GlobalDatas.Instance.ArcadeDatas.BonusActions[22] = true;
                DisplayBonusActionValidation();
                // Extra kills are dropped: a count of 14 seen by the check gives one validation
                // and restarts at 0, not 2.
                NbBounceKills = 0;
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
        /// On the score screen the name carries the count, for example " x2" when _nb_actions is 2.
        /// </summary>
        public override string GetName(bool score_screen)
        {
            if (score_screen)
            {
                return Locales.Strings.BA_Bounce + " x" + _nb_actions;
            }
            return Locales.Strings.BA_Bounce;
        }
	}
}
