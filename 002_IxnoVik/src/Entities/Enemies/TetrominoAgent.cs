/*
 * Drives one of the boss's shield pieces: four cube models that a finite state machine moves
 * between a straight wall beside the boss, a hovering two-by-two square, one-cell steps across the
 * boss's board and fixed pong lines. Init registers the state objects, builds the cubes and sets
 * every flag, so it must run before any other method. Mode chooses the side of the boss, and with
 * it the axis that each positioning and lerp method works on. The lerp methods read
 * TimeManager.SecondDifference and advance once per call. They all share _lerp_amount, so each
 * lerp is set up by a reset call just before it, and starting one lerp resets the progress of any
 * other. Index ties the piece to a cell in BossAI.BossGM.BigTetroList, whose texture is switched
 * to show where the piece is heading.
 */
namespace IxnoVik.Entities.Enemies
{
  using System;
  using System.Collections.Generic;
  using FlatRedBall;
  using Microsoft.Xna.Framework;
  using NorroLor;
  using IxnoVik.Entities.AI;
  using IxnoVik.GraphicEngine;
  using IxnoVik.Screens;

  /// <summary>
  /// Represents a big Tetromino
  /// </summary>
  public class TetrominoAgent : FiniteStateMachine
  {
    /// <summary>
    /// Max number of tetromino represented by Spg 3d model
    /// </summary>
    private const int MAX_TETROMINO = 4;

    /// <summary>
    /// State a wall is in while it stands idle on the line as the boss's shield (see
    /// TetrominoStateWait); the boss orders walls in it back when it is hurt.
    /// </summary>
    public const int STATE_SHIELD_REACTION = (int)TetrominoState.Wait;

    /// <summary>
    /// The four cube models, created once in Init. List order matters: UpdateSquarePosition gives
    /// each index a fixed corner, and PlacePacman and LerpPositionZ raise or lower the cubes in a
    /// set order.
    /// </summary>
    public List<SPG_ModelDrawableBatch> TetroList;
    /// <summary>
    /// Side of the boss this piece works on. Every positioning method branches on it: WallEast and
    /// WallWest move along X, and WallNorth and WallSouth move along Y.
    /// </summary>
    public TetrominoMode Mode;
    /// <summary>
    /// Damage summed by HitTetro while CanBeTouch is true. Init sets it to zero, and nothing in
    /// this class lowers it.
    /// </summary>
    public float LifeLost;

    /// <summary>
    /// When false, HitTetro plays a shield impact sound instead of flashing the cubes and adding
    /// damage.
    /// </summary>
    public bool CanBeTouch;
    public bool Launched;
    public bool IsInBoundary;
    public bool OrderGoBack;
    /// <summary>
    /// Init sets this to true; while it is true, EnableDestination leaves Index and the board
    /// textures alone.
    /// </summary>
    public bool IsBack;
    public bool IsReady;
    public bool IsPongWallReady;
    /// <summary>
    /// UpdateSquarePosition sets this to true, and the wall and pong placements set it to false.
    /// </summary>
    public bool IsInSquareMode;
    /// <summary>
    /// Anchor point of the piece. LerpPosition moves its X or Y, UpdateSquarePosition builds the
    /// square around it, and its Z becomes the Z of every lerp target.
    /// </summary>
    public Vector3 CurrentPosition;
    /// <summary>
    /// Cell index into BossAI.BossGM.BigTetroList. Init sets -1, which EnableDestination treats as
    /// no cell. ResetTexture, UpdateTexture and PrepareLaunchLerp index the list with it directly,
    /// so it must hold a valid cell before they run.
    /// </summary>
    public int Index;
    /// <summary>
    /// Seconds summed by UpdateSquarePosition to drive the hover wave; only Init resets it.
    /// </summary>
    private float _timer;

    public QuanticBossAI BossAI;

    /// <summary>
    /// Speed factor for LerpPosition, LerpPositionZ and PlacePacman. At 1, a LerpPosition step
    /// takes one second and each PlacePacman cube takes 0.4 s.
    /// </summary>
    public float LerpVelocity;
    /// <summary>
    /// Progress from 0 to 1, shared by every lerp in this class. It is not clamped, so it can pass
    /// 1 on the last frame.
    /// </summary>
    private float _lerp_amount;
    /// <summary>
    /// Start and end points for LerpPosition, set by PrepareLaunchLerp and PepareLerpGoBack.
    /// </summary>
    private Vector3 _lerp_position;
    private Vector3 _lerp_target;

    /// <summary>
    /// One flag per cube for the staged Z moves. The flag that is set names the cube now moving,
    /// and once all four are false, PlacePacman and LerpPositionZ report done.
    /// </summary>
    private bool _init_cube1;
    private bool _init_cube2;
    private bool _init_cube3;
    private bool _init_cube4;

    /// <summary>
    /// Initialize Tetromino FSM
    /// </summary>
    /// <param name="mode">Tetromino mode</param>
    public void Init(QuanticBossAI boss_AI, TetrominoMode mode)
    {
      // Each state object receives this agent and goes into the slot given by its TetrominoState
      // value.
      StatesArray[(int)TetrominoState.Init] = new TetrominoStateInit(this);

      StatesArray[(int)TetrominoState.Wall] = new TetrominoStateWall(this);

      StatesArray[(int)TetrominoState.Wait] = new TetrominoStateWait(this);
      StatesArray[(int)TetrominoState.Launch] = new TetrominoStateLaunch(this);
      StatesArray[(int)TetrominoState.Boundary] = new TetrominoStateBoundary(this);
      StatesArray[(int)TetrominoState.GoBack] = new TetrominoStateGoBack(this);
      StatesArray[(int)TetrominoState.Away] = new TetrominoStateAway(this);
      StatesArray[(int)TetrominoState.PreparePacman] = new TetrominoStatePreparePacman(this);
      StatesArray[(int)TetrominoState.Pacman] = new TetrominoStatePacman(this);
      StatesArray[(int)TetrominoState.PreparePong] = new TetrominoStatePreparePong(this);
      StatesArray[(int)TetrominoState.Pong] = new TetrominoStatePong(this);
      StatesArray[(int)TetrominoState.Finish] = new TetrominoStateFinish(this);

      // Starts the machine in the Init state.
      this.FirstInit((int)TetrominoState.Init, 0.0f);

      this.BossAI = boss_AI;

      this.TetroList = new List<SPG_ModelDrawableBatch>(MAX_TETROMINO);

      for (int i = 0; i < MAX_TETROMINO; i++)
      {
        // Each cube is created at scale 2 with the enemy normal-map material.
        var tetro = RenderManager.Instance.AddModel("Enemies/Tetromino",
          RenderManager.MaterialType.EnnemyNormalMap, Vector3.Zero, Vector3.Zero,
          new Vector3(2f), GameplayScreen.EnemiesContent);

        // Parks each cube at (100, 100, 100) until a positioning method places it.
        tetro.Position = new Vector3(100);
        // Halves the U scale so only part of the texture shows; EnableWallTexture then shifts U to
        // change which part is shown.
        tetro.CurrentSPGModel.TextureScale(new Vector2(0.5f, 1));
        this.TetroList.Add(tetro);
      }

      this.Mode = mode;
      this.LifeLost = 0.0f;
      this.CanBeTouch = true;
      this.Launched = false;
      this.IsInBoundary = false;
      this.OrderGoBack = false;
      this.IsPongWallReady = false;
      // Because IsBack starts true, EnableDestination does nothing until this flag is cleared.
      this.IsBack = true;
      this._lerp_amount = 0.0f;
      this._lerp_position = Vector3.Zero;
      this._lerp_target = Vector3.Zero;
      this.LerpVelocity = 1f;

      // On part sur un mode "Wall"
      this.IsInSquareMode = false;

      // No cell yet; see Index.
      this.Index = -1;

      this._timer = 0.0f;

      // Starts on the non-invincible texture offset.
      this.EnableWallTexture(false);

      this.IsReady = false;

      // Cube 0 is armed first, the same reset that PrepareToGetHigh and PrepareToGetDown perform.
      this._init_cube1 = true;
      this._init_cube2 = false;
      this._init_cube3 = false;
      this._init_cube4 = false;
    }

    /// <summary>
    /// Shake the tetromino
    /// </summary>
    public void Shake()
    {
      // The jitter is added to the current X and Y. It stays small only because the Update methods
      // with a shake argument set those values again in the same call before shaking.
      for (int i = 0; i < MAX_TETROMINO; i++)
      {
        // NextDouble gives a value in [0, 1), and Lerp maps it linearly to an offset in [-0.05,
        // 0.05).
        float rV1 = MathHelper.Lerp(-0.05f, 0.05f, (float)FlatRedBallServices.Random.NextDouble());
        float rV2 = MathHelper.Lerp(-0.05f, 0.05f, (float)FlatRedBallServices.Random.NextDouble());

        this.TetroList[i].Position.X += rV1;
        this.TetroList[i].Position.Y += rV2;
      }
    }

    /// <summary>
    /// In any state other than GoBack this call does nothing, and it never clears the trap texture
    /// itself. EnableDestination, ResetTexture and the Prepare lerp methods put the default texture
    /// back on a cell.
    /// </summary>
    public void UpdateTexture()
    {
      // GoBack is the go-back state, where the current cell shows the trap texture. Index must not
      // be -1 at this point.
      if (this.CurrentState == (int) TetrominoState.GoBack)
      {
        BossAI.BossGM.BigTetroList[this.Index].EnableTrapTexture();
      }
    }

    /// <summary>
    /// Update target on checkerboard
    /// </summary>
    public void EnableDestination(Way way)
    {
      // Returns without any change while IsBack is set, when there is no cell, or when there is no
      // direction.
      if (this.IsBack || this.Index == -1 || way == Way.None)
      {
        return;
      }

      // Clears the highlight on the cell being left before Index moves.
      BossAI.BossGM.BigTetroList[Index].EnableDefaultTexture();

      // East and West pieces step by 1 for Up and Down; North and South pieces step by 6 for Right
      // and Left. A way that does not fit the mode leaves Index as is, so the same cell is
      // highlighted again. Example: WallNorth at 20 with Way.Right moves to 26.
      if (this.Mode == TetrominoMode.WallEast)
      {
        if (way == Way.Up)
        {
          this.Index += 1;
        }
        if (way == Way.Down)
        {
          this.Index -= 1;
        }
      }

      if (this.Mode == TetrominoMode.WallWest)
      {
        if (way == Way.Up)
        {
          this.Index += 1;
        }
        if (way == Way.Down)
        {
          this.Index -= 1;
        }
      }

      if (this.Mode == TetrominoMode.WallNorth)
      {
        if (way == Way.Right)
        {
          this.Index += 6;
        }
        if (way == Way.Left)
        {
          this.Index -= 6;
        }
      }

      if (this.Mode == TetrominoMode.WallSouth)
      {
        if (way == Way.Right)
        {
          this.Index += 6;
        }
        if (way == Way.Left)
        {
          this.Index -= 6;
        }
      }


      // Highlights the new cell at strength 1.
      BossAI.BossGM.BigTetroList[Index].EnableValidationTexture(1f);
    }

    /// <summary>
    /// Update position mode Wall
    /// </summary>
    /// <param name="shake">True to shake, otherwise; False</param>
    public void UpdateSquareWallPosition(bool shake)
    {
      // Lines the four cubes up beside the boss. WallEast sits at boss X minus 2.75 and WallWest
      // at plus 2.75, each in a column; WallNorth sits at boss Y plus 2 and WallSouth at minus
      // 2.5, each in a row. Z is left unchanged.
      this.IsInSquareMode = false;

      for (int i = 0; i < MAX_TETROMINO; i++)
      {
        if (this.Mode == TetrominoMode.WallEast)
        {
          // CurrentPosition is set to the wall's centre line on every loop pass; these values do
          // not depend on i.
          this.CurrentPosition.X = this.BossAI.Position.X - 2.75f;
          this.CurrentPosition.Y = this.BossAI.Position.Y;

          this.TetroList[i].Position.X = this.BossAI.Position.X - 2.75f;
          // Column offsets for i = 0 to 3 are +1.75, +0.6, -0.55 and -1.7 from the boss Y.
          this.TetroList[i].Position.Y = this.BossAI.Position.Y - (1.15f * i) + 1.75f;
        }
        else if (this.Mode == TetrominoMode.WallWest)
        {
          this.CurrentPosition.X = this.BossAI.Position.X + 2.75f;
          this.CurrentPosition.Y = this.BossAI.Position.Y;

          this.TetroList[i].Position.X = this.BossAI.Position.X + 2.75f;
          this.TetroList[i].Position.Y = this.BossAI.Position.Y - (1.15f * i) + 1.75f;
        }
        else if (this.Mode == TetrominoMode.WallNorth)
        {
          this.CurrentPosition.X = this.BossAI.Position.X;
          this.CurrentPosition.Y = this.BossAI.Position.Y + 2.0f;

          // Row offsets for i = 0 to 3 are +1.65, +0.55, -0.55 and -1.65, centred on the boss X.
          this.TetroList[i].Position.X = this.BossAI.Position.X - (1.1f * i) + 1.65f;
          this.TetroList[i].Position.Y = this.BossAI.Position.Y + 2.0f;
        }
        else if (this.Mode == TetrominoMode.WallSouth)
        {
          this.CurrentPosition.X = this.BossAI.Position.X;
          this.CurrentPosition.Y = this.BossAI.Position.Y - 2.5f;

          this.TetroList[i].Position.X = this.BossAI.Position.X - (1.1f * i) + 1.65f;
          this.TetroList[i].Position.Y = this.BossAI.Position.Y - 2.5f;
        }
      }

      if (shake)
      {
        Shake();
      }
    }


    /// <summary>
    /// Update position mode Square
    /// </summary>
    /// <param name="shake">True to shake, otherwise; False</param>
    public void UpdateSquarePosition(bool shake)
    {
      // For East and West only Y follows the boss, leaving X to LerpPosition. For North and South
      // only X follows, leaving Y to LerpPosition.
      this.IsInSquareMode = true;
      if (this.Mode == TetrominoMode.WallEast || this.Mode == TetrominoMode.WallWest)
      {
        this.CurrentPosition.Y = this.BossAI.Position.Y;
      }
      else if (this.Mode == TetrominoMode.WallNorth || this.Mode == TetrominoMode.WallSouth)
      {
        this.CurrentPosition.X = this.BossAI.Position.X;
      }

      // The cubes form a square around CurrentPosition, spanning X from -0.75 to +0.75 and Y from
      // -1.25 to +0.25. Cube 0 is at lower X and Y, cube 1 at higher X and Y, cube 2 at lower X
      // and higher Y, and cube 3 at higher X and lower Y.
      this.TetroList[0].Position.X = this.CurrentPosition.X - 0.75f;
      this.TetroList[0].Position.Y = this.CurrentPosition.Y - 1.25f;

      this.TetroList[1].Position.X = this.CurrentPosition.X + 0.75f;
      this.TetroList[1].Position.Y = this.CurrentPosition.Y + 0.25f;

      this.TetroList[2].Position.X = this.CurrentPosition.X - 0.75f;
      this.TetroList[2].Position.Y = this.CurrentPosition.Y + 0.25f;

      this.TetroList[3].Position.X = this.CurrentPosition.X + 0.75f;
      this.TetroList[3].Position.Y = this.CurrentPosition.Y - 1.25f;

      // Stabilisation véhémente des brics en position Z assez haute
      #region Hovering before launch
      _timer += TimeManager.SecondDifference;
      // Hover height is 0.75 plus or minus 0.25, so Z stays in [0.5, 1.0]. The factor 5 gives a
      // period of 2π/5, about 1.26 s, and the phase terms offset each cube's wave. Example: at
      // _timer 0, cube 3 is at 0.75 and cube 1 is at 0.75 + 0.25·sin(5π/2) = 1.0.
      this.TetroList[0].Position.Z = 0.75f + 0.25f * (float)(Math.Sin(5 * (_timer + Math.PI/4.0f)));
      this.TetroList[1].Position.Z = 0.75f + 0.25f * (float)(Math.Sin(5 * (_timer + Math.PI/2.0f)));
      this.TetroList[2].Position.Z = 0.75f + 0.25f * (float)(Math.Sin(5 * (_timer + 3.0f*Math.PI/4.0f)));
      this.TetroList[3].Position.Z = 0.75f + 0.25f * (float)(Math.Sin(5 * (_timer)));
      #endregion

      if (shake)
      {
        Shake();
      }
    }


    /// <summary>
    /// Update wall position for pong mode
    /// </summary>
    public void UpdatePreparePongWallPosition()
    {
      // Resets the shared progress so that LerpWallPosition starts from the positions set here.
      this._lerp_amount = 0.0f;

      this.IsInSquareMode = false;

      for (int i = 0; i < MAX_TETROMINO; i++)
      {
        if (this.Mode == TetrominoMode.WallEast)
        {
          // The start lines are X = -38 (East), X = 38 (West), Y = 22.5 (North) and Y = -23.5
          // (South), all at Z 0.75. LerpWallPosition moves only that one coordinate, so the other
          // coordinate set here stays as it is.
          this.TetroList[i].Position.X = -38.0f;
          this.TetroList[i].Position.Y = this.BossAI.Position.Y - (1.15f * i) + 1.25f;
          this.TetroList[i].Position.Z = 0.75f;
        }
        else if (this.Mode == TetrominoMode.WallWest)
        {
          this.TetroList[i].Position.X = 38.0f;
          this.TetroList[i].Position.Y = this.BossAI.Position.Y - (1.15f * i) + 1.25f;
          this.TetroList[i].Position.Z = 0.75f;
        }
        else if (this.Mode == TetrominoMode.WallNorth)
        {
          this.TetroList[i].Position.X = this.BossAI.Position.X - (1.1f * i) + 1.65f;
          this.TetroList[i].Position.Y = 22.50f;
          this.TetroList[i].Position.Z = 0.75f;
        }
        else if (this.Mode == TetrominoMode.WallSouth)
        {
          this.TetroList[i].Position.X = this.BossAI.Position.X - (1.1f * i) + 1.65f;
          this.TetroList[i].Position.Y = -23.50f;
          this.TetroList[i].Position.Z = 0.75f;
        }
      }
    }

    /// <summary>
    /// Moves each wall from its start line toward its pong line at 0.75 per second, about 1.33 s in
    /// all, and returns true once progress reaches 1. UpdatePreparePongWallPosition must run first,
    /// because it sets the axis this method leaves alone and resets the progress.
    /// </summary>
    public bool LerpWallPosition()
    {
      this._lerp_amount += 0.75f * TimeManager.SecondDifference;
      for (int i = 0; i < MAX_TETROMINO; i++)
      {
        if (this.Mode == TetrominoMode.WallEast)
        {
          // The moves are East -38 to -28.5, West 38 to 28, North 22.5 to 13 and South -23.5 to
          // -14. Example: at progress 0.5 the East wall is at X = -33.25.
          this.TetroList[i].Position.X = MathHelper.Lerp(-38.0f, -28.5f, this._lerp_amount);
        }
        else if (this.Mode == TetrominoMode.WallWest)
        {
          this.TetroList[i].Position.X = MathHelper.Lerp(38.0f, 28.0f, this._lerp_amount);
        }
        else if (this.Mode == TetrominoMode.WallNorth)
        {
          this.TetroList[i].Position.Y = MathHelper.Lerp(22.50f, 13.0f, this._lerp_amount);
        }
        else if (this.Mode == TetrominoMode.WallSouth)
        {
          this.TetroList[i].Position.Y = MathHelper.Lerp(-23.50f, -14.0f, this._lerp_amount);
        }
      }

      if (this._lerp_amount >= 1.0f)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Update wall position for pong mode
    /// </summary>
    /// <param name="shake">True to shake, otherwise; False</param>
    public void UpdatePongWallPosition(bool shake)
    {
      // Fixed pong lines at X = -28 and 28 or Y = 12.5 and -13.5, at Z 0.75. Each call reads the
      // boss position again, so the wall slides along its line with the boss.
      this.IsInSquareMode = false;

      for (int i = 0; i < MAX_TETROMINO; i++)
      {
        if (this.Mode == TetrominoMode.WallEast)
        {
          this.TetroList[i].Position.X = -28.0f;
          this.TetroList[i].Position.Y = this.BossAI.Position.Y - (1.15f * i) + 1.25f;
          this.TetroList[i].Position.Z = 0.75f;
        }
        else if (this.Mode == TetrominoMode.WallWest)
        {
          this.TetroList[i].Position.X = 28.0f;
          this.TetroList[i].Position.Y = this.BossAI.Position.Y - (1.15f * i) + 1.25f;
          this.TetroList[i].Position.Z = 0.75f;
        }
        else if (this.Mode == TetrominoMode.WallNorth)
        {
          this.TetroList[i].Position.X = this.BossAI.Position.X - (1.1f * i) + 1.65f;
          this.TetroList[i].Position.Y = 12.50f;
          this.TetroList[i].Position.Z = 0.75f;
        }
        else if (this.Mode == TetrominoMode.WallSouth)
        {
          this.TetroList[i].Position.X = this.BossAI.Position.X - (1.1f * i) + 1.65f;
          this.TetroList[i].Position.Y = -13.50f;
          this.TetroList[i].Position.Z = 0.75f;
        }
      }

      if (shake)
      {
        Shake();
      }
    }

    /// <summary>
    /// Uses a texture U offset of 0 when invincible and 1 otherwise. Together with the 0.5 U scale
    /// set in Init, this changes the part of the texture shown.
    /// </summary>
    public void EnableWallTexture(bool invincible)
    {
      if (invincible)
      {
        for (int i = 0; i < MAX_TETROMINO; i++)
        {
          this.TetroList[i].CurrentSPGModel.TextureTranslate(new Vector2(0f, 0f));
        }
      }
      else
      {
        for (int i = 0; i < MAX_TETROMINO; i++)
        {
          this.TetroList[i].CurrentSPGModel.TextureTranslate(new Vector2(1f, 0f));
        }
      }
    }

    /// <summary>
    /// Reset default texture
    /// </summary>
    public void ResetTexture()
    {
      // Index must be a valid cell; a List indexed with -1 throws.
      this.BossAI.BossGM.BigTetroList[this.Index].EnableDefaultTexture();
    }

    /// <summary>
    /// Hit Tetromino
    /// </summary>
    /// <param name="life_lost">Life lost</param>
    public void HitTetro(float life_lost)
    {
      // Damage counts only while CanBeTouch holds. Otherwise the hit plays a shield sound at
      // CurrentPosition, with the game's Y passed as the audio Z and a height of 0.
      if (this.CanBeTouch)
      {
        for (int i = 0; i < MAX_TETROMINO; i++)
        {
          // Each cube's model runs its hit reaction.
          this.TetroList[i].CurrentSPGModel.Hit();
        }

        this.LifeLost += life_lost;
      }
      else
      {
        // Ajout des sons 3D
        SP_Game.AudioManager.EmitterPosition = new Vector3(this.CurrentPosition.X, 0.0f, this.CurrentPosition.Y);
        SP_Game.AudioManager.Play3DSound("ShieldImpact");
      }
    }

    /// <summary>
    /// Restore Z for each Tetromino
    /// </summary>
    public void RestoreZ()
    {
      for (int i = 0; i < MAX_TETROMINO; i++)
      {
        // Resting height 0.25, below the hover range used by UpdateSquarePosition.
        this.TetroList[i].Position.Z = 0.25f;
      }
    }

    /// <summary>
    /// Prepare Big Tetromino
    /// </summary>
    public void Prepare()
    {
      // Lines the cubes up beside the boss, then lifts all four to Z 30 and resets the shared
      // progress.
      this.UpdateSquareWallPosition(false);

      for (int i = 0; i < MAX_TETROMINO; i++)
      {
        this.TetroList[i].Position.Z = 30.0f;
      }

      this._lerp_amount = 0.0f;
    }

    /// <summary>
    /// Prepare to increase height
    /// </summary>
    public void PrepareToGetHigh()
    {
      // Arms cube 0 and clears the other flags. Without this, all four flags stay false after a
      // finished staged move, and the next PlacePacman or LerpPositionZ call returns true at once.
      this._init_cube1 = true;
      this._init_cube2 = false;
      this._init_cube3 = false;
      this._init_cube4 = false;

      this._lerp_amount = 0.0f;
    }

    /// <summary>
    /// Prepare to decrease height
    /// </summary>
    public void PrepareToGetDown()
    {
      // Same reset as PrepareToGetHigh; the direction of travel comes only from the from and to
      // values passed to the lerp.
      this._init_cube1 = true;
      this._init_cube2 = false;
      this._init_cube3 = false;
      this._init_cube4 = false;

      this._lerp_amount = 0.0f;
    }

    /// <summary>
    /// Place cube per cube (Pacman)
    /// </summary>
    /// <param name="to">Target position</param>
    /// <returns>True when done, otherwise; False</returns>
    public bool PlacePacman(float from, float to)
    {
      // While the game is paused, nothing advances and the move reports not done.
      if (Screens.ScreenManager.CurrentScreen.IsPaused)
      {
        return false;
      }

      // At LerpVelocity 1, each cube takes 0.4 s, or 1.6 s for all four.
      this._lerp_amount += 2.5f * this.LerpVelocity * TimeManager.SecondDifference;

      // Cubes move in list order 0, 1, 2, 3. When one passes progress 1, it snaps to the end
      // value, shakes the camera, arms the next flag and resets progress. The next block then runs
      // in the same call with progress 0, so the next cube is set to the from value at once.
      if (this._init_cube1)
      {
        if (this._lerp_amount <= 1)
        {
          this.TetroList[0].Position.Z = MathHelper.Lerp(from, to, this._lerp_amount);
        }
        else
        {
          this.BossAI.BossGM.CameraShake = 0.15f;
          this._init_cube1 = false;
          this._init_cube2 = true;
          this._lerp_amount = 0;

          this.TetroList[0].Position.Z = to;
        }
      }

      if (this._init_cube2)
      {
        if (this._lerp_amount <= 1)
        {
          this.TetroList[1].Position.Z = MathHelper.Lerp(from, to, this._lerp_amount);
        }
        else
        {
          this.BossAI.BossGM.CameraShake = 0.15f;
          this._init_cube2 = false;
          this._init_cube3 = true;
          this._lerp_amount = 0;

          this.TetroList[1].Position.Z = to;
        }
      }

      if (this._init_cube3)
      {
        if (this._lerp_amount <= 1)
        {
          this.TetroList[2].Position.Z = MathHelper.Lerp(from, to, this._lerp_amount);
        }
        else
        {
          this.BossAI.BossGM.CameraShake = 0.15f;
          this._init_cube3 = false;
          this._init_cube4 = true;
          this._lerp_amount = 0;

          this.TetroList[2].Position.Z = to;
        }
      }

      if (this._init_cube4)
      {
        if (this._lerp_amount <= 1)
        {
          this.TetroList[3].Position.Z = MathHelper.Lerp(from, to, this._lerp_amount);
        }
        else
        {
          this.BossAI.BossGM.CameraShake = 0.15f;
          this._init_cube4 = false;
          this._lerp_amount = 0;

          this.TetroList[3].Position.Z = to;
        }
      }

      // Done only when every flag is clear, which is also true straight away if no Prepare call
      // armed cube 0 again.
      if (this._init_cube1 == false && this._init_cube2 == false && this._init_cube3 == false && this._init_cube4 == false)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Lerp position (Z)
    /// </summary>
    /// <param name="to">Target position</param>
    /// <returns>True when done, otherwise; False</returns>
    public bool LerpPositionZ(float from, float to)
    {
      if (Screens.ScreenManager.CurrentScreen.IsPaused)
      {
        return false;
      }

      // At LerpVelocity 1, each cube takes one second.
      this._lerp_amount += this.LerpVelocity * TimeManager.SecondDifference;

      // Cubes move in list order 0, 2, 1, 3, which goes round the corners of the square layout in
      // turn. Cube 1's block comes before cube 2's, so cube 1 starts only on the call after cube 2
      // finishes. Cubes 2 and 3 start in the same call in which the cube before them finishes.
      if (this._init_cube1)
      {
        if (this._lerp_amount <= 1)
        {
          this.TetroList[0].Position.Z = MathHelper.Lerp(from, to, this._lerp_amount);
        }
        else
        {
          this.BossAI.BossGM.CameraShake = 0.15f;
          this._init_cube1 = false;
          this._init_cube3 = true;
          this._lerp_amount = 0;

          this.TetroList[0].Position.Z = to;
        }
      }

      if (this._init_cube2)
      {
        if (this._lerp_amount <= 1)
        {
          this.TetroList[1].Position.Z = MathHelper.Lerp(from, to, this._lerp_amount);
        }
        else
        {
          this.BossAI.BossGM.CameraShake = 0.15f;
          this._init_cube2 = false;
          this._init_cube4 = true;
          this._lerp_amount = 0;

          this.TetroList[1].Position.Z = to;
        }
      }

      if (this._init_cube3)
      {
        if (this._lerp_amount <= 1)
        {
          this.TetroList[2].Position.Z = MathHelper.Lerp(from, to, this._lerp_amount);
        }
        else
        {
          this.BossAI.BossGM.CameraShake = 0.15f;
          this._init_cube3 = false;
          this._init_cube2 = true;
          this._lerp_amount = 0;

          this.TetroList[2].Position.Z = to;
        }
      }

      if (this._init_cube4)
      {
        if (this._lerp_amount <= 1)
        {
          this.TetroList[3].Position.Z = MathHelper.Lerp(from, to, this._lerp_amount);
        }
        else
        {
          this.BossAI.BossGM.CameraShake = 0.15f;
          this._init_cube4 = false;
          this._lerp_amount = 0;

          this.TetroList[3].Position.Z = to;
        }
      }

      if (this._init_cube1 == false && this._init_cube2 == false && this._init_cube3 == false && this._init_cube4 == false)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Prepare position (move)
    /// </summary>
    /// <returns>True when done, otherwise; False</returns>
    public bool PrepareLaunchLerp()
    {
      // rv tells whether Index moved on by one cell; false means the piece is already at its last
      // cell.
      bool rv = false;

      // Update start position
      this._lerp_position = this.CurrentPosition;

      // Update texture
      this.BossAI.BossGM.BigTetroList[this.Index].EnableDefaultTexture();

      // Update index & compute target
      if (this.Mode == TetrominoMode.WallEast)
      {
        // East steps -6 while Index is above 17, and West steps +6 while it is below 42. North
        // steps +1 until Index is one of 17, 23 up to 47 (each 5 mod 6), and South steps -1 until
        // it is one of 12, 18 up to 42 (each 0 mod 6). Example: WallEast at 29 goes to 23, then
        // 17, then stops.
        if (this.Index > 17)
        {
          rv = true;
          this.Index -= 6;
        }
      }
      else if (this.Mode == TetrominoMode.WallWest)
      {
        if (this.Index < 42)
        {
          rv = true;
          this.Index += 6;
        }
      }
      else if (this.Mode == TetrominoMode.WallNorth)
      {
        if (this.Index != 17 && this.Index != 23 && this.Index != 29 && this.Index != 35 && this.Index != 41 && this.Index != 47)
        {
          rv = true;
          this.Index += 1;
        }
      }
      else if (this.Mode == TetrominoMode.WallSouth)
      {
        if (this.Index != 12 && this.Index != 18 && this.Index != 24 && this.Index != 30 && this.Index != 36 && this.Index != 42)
        {
          rv = true;
          this.Index -= 1;
        }
      }

      if (rv)
      {
        // Only a newly entered cell is highlighted; if the piece cannot move, its cell keeps the
        // default texture set above.
        this.BossAI.BossGM.BigTetroList[this.Index].EnableValidationTexture(1f);
      }

      // Update target position
      this._lerp_target = this.BossAI.BossGM.BigTetroList[this.Index].Position;
      // Z is copied from CurrentPosition; LerpPosition changes only X or Y. When rv is false, the
      // target is the cell at the unchanged Index.
      this._lerp_target.Z = this.CurrentPosition.Z;

      // Resets the shared progress so the next LerpPosition runs from 0.
      this._lerp_amount = 0.0f;

      return rv;
    }

    /// <summary>
    /// Prepare position (move from Z to original position)
    /// </summary>
    /// <returns>True when done, otherwise; False</returns>
    public bool PepareLerpGoBack()
    {
      // Index is first recomputed from CurrentPosition, so it reflects where the piece now stands.
      // rv is true when a cell was still left to cross toward the boss.
      bool rv = false;

      // Update start position
      this._lerp_position = this.CurrentPosition;

      // Update index & compute target
      this.Index = this.BossAI.GetIndexByPosition(new Vector2(this.CurrentPosition.X, this.CurrentPosition.Y));

      // Update texture
      this.BossAI.BossGM.BigTetroList[this.Index].EnableDefaultTexture();

      // Each mode steps one cell toward the boss's AI_Index, in the opposite direction to
      // PrepareLaunchLerp, and stops one step short of it. Example: WallEast with AI_Index 32 goes
      // 14, 20, 26, then stops, since 26 is not below 26.
      if (this.Mode == TetrominoMode.WallEast)
      {
        if (this.Index < this.BossAI.AI_Index - 6)
        {
          this.Index += 6;
          rv = true;
        }
      }
      else if (this.Mode == TetrominoMode.WallWest)
      {
        if (this.Index > this.BossAI.AI_Index + 6)
        {
          this.Index -= 6;
          rv = true;
        }
      }
      else if (this.Mode == TetrominoMode.WallNorth)
      {
        if (this.Index > this.BossAI.AI_Index + 1)
        {
          this.Index -= 1;
          rv = true;
        }
      }
      else if (this.Mode == TetrominoMode.WallSouth)
      {
        if (this.Index < this.BossAI.AI_Index - 1)
        {
          this.Index += 1;
          rv = true;
        }
      }

      // Update target position
      this._lerp_target = this.BossAI.BossGM.BigTetroList[this.Index].Position;
      // Unlike in PrepareLaunchLerp, the cell at Index is highlighted even when no step was taken.
      this.BossAI.BossGM.BigTetroList[this.Index].EnableValidationTexture(1f);
      this._lerp_target.Z = this.CurrentPosition.Z;

      this._lerp_amount = 0.0f;

      return rv;
    }

    /// <summary>
    /// Lerp position
    /// </summary>
    /// <returns>True when done, otherwise; False</returns>
    public bool LerpPosition()
    {
      // While the game is paused, there is no progress and the move reports not done.
      if (Screens.ScreenManager.CurrentScreen.IsPaused)
      {
        return false;
      }

      this._lerp_amount += this.LerpVelocity * TimeManager.SecondDifference;

      // Only one axis moves: X for East and West, Y for North and South. Example: a start X of 10,
      // a target X of 16 and progress 0.25 give X = 11.5.
      if (this.Mode == TetrominoMode.WallEast || this.Mode == TetrominoMode.WallWest)
      {
        this.CurrentPosition.X = MathHelper.Lerp(this._lerp_position.X, this._lerp_target.X, this._lerp_amount);
      }
      else if (this.Mode == TetrominoMode.WallNorth || this.Mode == TetrominoMode.WallSouth)
      {
        this.CurrentPosition.Y = MathHelper.Lerp(this._lerp_position.Y, this._lerp_target.Y, this._lerp_amount);
      }

      // Progress is not clamped, so on the last call the position can pass the target by up to one
      // frame's step.
      if (this._lerp_amount >= 1.0f)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Explode Tetromino
    /// </summary>
    public void Explode()
    {
    }

    /// <summary>
    /// Set scale
    /// </summary>
    /// <param name="scale">New scale</param>
    public void SetScale(float scale)
    {
      // Sets the same scale on all three axes of every cube.
      for (int i = 0; i < MAX_TETROMINO; i++)
      {
        this.TetroList[i].Scale_X = scale;
        this.TetroList[i].Scale_Y = scale;
        this.TetroList[i].Scale_Z = scale;
      }
    }

    /// <summary>
    /// Enable/Disable visibility
    /// </summary>
    /// <param name="visible">True to enable</param>
    public void SetVisible(bool visible)
    {
      for (int i = 0; i < MAX_TETROMINO; i++)
      {
        // Only each model's Visible flag changes; positions, state and textures are kept.
        this.TetroList[i].CurrentSPGModel.Visible = visible;
      }
    }
  }
}
