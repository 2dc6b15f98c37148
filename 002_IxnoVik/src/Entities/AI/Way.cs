/*
 * Four directions numbered 0 to 3, with None at -1.
 */
using Microsoft.Xna.Framework;

namespace IxnoVik.Entities.AI
{
	public enum Way
	{
		None					= -1,
		Right					= 0,
		Left	    			= 1,
		Up      				= 2,
		Down    				= 3
	}
}
