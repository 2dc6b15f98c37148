/*
 * Two tetromino enums: TetrominoMode names one of four walls, east, west, north and south as 0 to
 * 3, and TetrominoState numbers twelve states from Init at 0 to Finish at 11.
 */
using FlatRedBall;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall.Input;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using IxnoVik;
using PS				= IxnoVik.GraphicEngine.SPG_ParticleHandler;
using IxnoVik.GraphicEngine;

namespace IxnoVik.Entities.Enemies
{
	public enum TetrominoMode
	{
		WallEast		= 0,
		WallWest		= 1,
		WallNorth		= 2,
		WallSouth		= 3
	}

	public enum TetrominoState
	{
		Init			= 0,
		Wall			= 1,
		Wait			= 2,
		Launch			= 3,
		Boundary		= 4,
		GoBack			= 5,
		Away			= 6,
		PreparePacman	= 7,
		Pacman			= 8,
		PreparePong		= 9,
		Pong			= 10,
		Finish			= 11
	}
}
