using FlatRedBall;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#if FRB_XNA || SILVERLIGHT
using Keys = Microsoft.Xna.Framework.Input.Keys;
#endif
using FlatRedBall.Instructions;

namespace IxnoVik.Entities.Enemies
{
	public partial class RepairEnemy
	{
		partial void CustomInitialize();
        partial void CustomActivity();
		partial void CustomDestroy();
        static partial void CustomLoadStaticContent(string contentManagerName);
	}
}
