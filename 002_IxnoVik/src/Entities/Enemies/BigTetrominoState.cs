/*
 * Six states of the big tetromino enemy, numbered Init at 1 to Finish at 6; none is 0, so a
 * default value names no state.
 */
using System;
using FlatRedBall;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall.Input;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using IxnoVik;
using PS                = IxnoVik.GraphicEngine.SPG_ParticleHandler;
using IxnoVik.GraphicEngine;
using FlatRedBall.Math;
using IxnoVik.Entities.AI;

namespace IxnoVik.Entities.Enemies
{
	public enum BigTetrominoState
	{
		Init			= 1,
		Wait			= 2,
		PrepareCheck	= 3,
		Check			= 4,
		Stand			= 5,
		Finish			= 6
	}
}
