using System;
using FlatRedBall;
using FlatRedBall.Graphics.Particle;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall.Input;
using FlatRedBall.Audio;
using FlatRedBall.AI.Pathfinding;
using FlatRedBall.Graphics.Model;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Geometry;
using Plane				= FlatRedBall.Math.Geometry.Plane;
using IxnoVik;
using SS				= IxnoVik.GraphicEngine.SPG_Sprite;
using PS                = IxnoVik.GraphicEngine.SPG_ParticleHandler;
using IxnoVik.GraphicEngine;
using SM                = IxnoVik.Sound.SPG_AudioManager;
using FlatRedBall.Math;
using IxnoVik.Entities.AI;

namespace IxnoVik.Entities.Enemies
{
	/// <summary>
	/// Values start at 1; a default zero state matches none of them.
	/// </summary>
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
