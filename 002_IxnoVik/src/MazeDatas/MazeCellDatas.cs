/*
 * Holds the data for one maze cell: its type, grid X and Y, room name, game mode, world position,
 * and whether it holds a key or a life. The constructor calls Reset, so every new instance starts
 * from the same defaults before any property is set.
 */
using System;
using Microsoft.Xna.Framework;
using IxnoVik.Screens;
using IxnoVik.GlobalDataClasses;

namespace IxnoVik.MazeDatas;

public class MazeCellDatas
{
	private MazeScreen.CellType _type;

	private int _x;

	private int _y;

	private string _room;

	private GameMode _gamemode;

	private bool _contains_key;

	private bool _contains_life;

	private Vector2 _position;

	public MazeScreen.CellType Type
	{
		get
		{
			return _type;
		}
		set
		{
			_type = value;
		}
	}

	public int X
	{
		get
		{
			return _x;
		}
		set
		{
			_x = value;
		}
	}

	public int Y
	{
		get
		{
			return _y;
		}
		set
		{
			_y = value;
		}
	}

	public string Room
	{
		get
		{
			return _room;
		}
		set
		{
			_room = value;
		}
	}

	public GameMode GameMode
	{
		get
		{
			return _gamemode;
		}
		set
		{
			_gamemode = value;
		}
	}

	public bool ContainsKey
	{
		get
		{
			return _contains_key;
		}
		set
		{
			_contains_key = value;
		}
	}

	public bool ContainsLife
	{
		get
		{
			return _contains_life;
		}
		set
		{
			_contains_life = value;
		}
	}

	/// <summary>
	/// XmlSerializer skips this property, so a deserialized cell keeps the Vector2.Zero that Reset
	/// set until other code assigns a position.
	/// </summary>
	[System.Xml.Serialization.XmlIgnore]
	public Vector2 Position
	{
		get
		{
			return _position;
		}
		set
		{
			_position = value;
		}
	}

	public MazeCellDatas()
	{
		Reset();
	}

	/// <summary>
	/// Reset can also be called on an existing cell to clear it back to the constructor defaults.
	/// </summary>
	public void Reset()
	{
		_type = MazeScreen.CellType.None;
		_x = 0;
		_y = 0;
		_room = "";
		_gamemode = GameMode.Survival;
		_position = Vector2.Zero;
		_contains_key = false;
		_contains_life = false;
	}
}
