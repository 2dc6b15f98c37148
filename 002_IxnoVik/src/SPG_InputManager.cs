/*
 * Turns game actions named by SPG_Buttons into reads from one of three input sources, chosen once
 * by Initialize: keyboard and mouse through FlatRedBall, FlatRedBall's first Xbox 360 pad, or
 * attached DirectInput game controllers. For DirectInput controllers, Update converts the raw
 * state each frame into XNA GamePadState values held by SPG_GamePad objects. Keyboard and mouse
 * bindings live in _input_bindings as one (key, mouse button) int pair per action. The constructor
 * fills that array with defaults, RefreshKeysFromBindings copies it into the Key* objects that
 * every query reads, and SaveBindings copies those objects back and starts a save; pad buttons
 * come from fixed tables and cannot be rebound. The expected sequence is construction, Initialize,
 * Update once per frame, then UnloadContent to release the DirectInput devices, with every pad
 * query reading only the first pad.
 */
using System;
using System.Collections.Generic;
using FlatRedBall.Input;
using SlimDX.DirectInput;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;
using FlatRedBall;
using EasyPak;
using Microsoft.Xna.Framework;
using SlimDX;
using IxnoVik.GlobalDataClasses;
using IxnoVik.Locales;
using IxnoVik.HUD;
using Microsoft.Xna.Framework.Input;
using Joystick = SlimDX.DirectInput.Joystick;
using Mouse = FlatRedBall.Input.Mouse;

namespace IxnoVik
{
    /// <summary>
    /// Holds the chosen controller type, the per-action keyboard and mouse bindings and the mouse
    /// cursor. Each query method branches on ControllerType, so one instance answers the same
    /// question differently for each input source.
    /// </summary>
    public class SPG_InputManager
    {
        /// <summary>
        /// The three input sources. MouseKeyboard is the fallback, XBOX360 is picked when
        /// FlatRedBall reports its first Xbox 360 pad connected, and GamePad is picked when
        /// DirectInput finds at least one attached game controller.
        /// </summary>
        public enum SPG_ControllerType
        {
            MouseKeyboard,
            XBOX360,
            GamePad
        }

        #region Constantes

        /// <summary>
        /// Midpoint of the 0 to 65535 DirectInput axis range. Subtracting it and dividing by it
        /// maps a raw axis to -1..1: a raw 0 gives (0 - 32767.5) / 32767.5 = -1, a raw 65535 gives
        /// +1, and a raw 32767 gives about -0.0000153, so a resting stick lands very close to zero
        /// rather than exactly on it.
        /// </summary>
        private const float CENTER = 32767.5f;

        // DirectInput numbering of a generic pad: buttons 1 to 4 are X, A, B and Y, then the
        // shoulders, the triggers, Back, Start and the stick clicks. X/Y is the left stick and
        // Z/RotationZ the right one; the hat is the D-pad.
        private static readonly Buttons[] DIRECT_INPUT_BUTTONS = new Buttons[]{
            Buttons.X, Buttons.A, Buttons.B, Buttons.Y,
            Buttons.LeftShoulder, Buttons.RightShoulder, Buttons.LeftTrigger, Buttons.RightTrigger,
            Buttons.Back, Buttons.Start, Buttons.LeftStick, Buttons.RightStick
        };

        #endregion

        #region Variable privées

        /// <summary>
        /// Set by Initialize and read by every query. The GamePad branches index _game_pad_list[0],
        /// which exists only when Initialize found at least one DirectInput device. Setting this
        /// field to GamePad by hand without that list leads to a NullReferenceException on the
        /// first query.
        /// </summary>
        public SPG_ControllerType ControllerType;

        //Liste des joysticks aux format DirectInput
        private List<Joystick> _joystick_list;

        //Liste des Directinput
        private List<DeviceInstance> _directInput_list;

        /// <summary>
        /// Kept index-aligned with _joystick_list: entry i receives the converted state of joystick
        /// i in Update. Only entry 0 is ever queried.
        /// </summary>
        private List<SPG_GamePad> _game_pad_list;

        #endregion

        #region Objets

        //DirextInput pour les Joysticks
        DirectInput DirectInput;

        #endregion

        #region Input Clavier + Souris par défaut

        //Ces variables ont des valeurs de base qui doivent demeurées intactes

        public SPG_MouseKeyboardInput KeyUp;

        public SPG_MouseKeyboardInput KeyDown;

        public SPG_MouseKeyboardInput KeyLeft;

        public SPG_MouseKeyboardInput KeyRight;

        public SPG_MouseKeyboardInput KeyValid;

        public SPG_MouseKeyboardInput KeyBack;

        public SPG_MouseKeyboardInput KeyPause;

        public SPG_MouseKeyboardInput KeyStart;

        public SPG_MouseKeyboardInput KeyCamRotateRight;

        public SPG_MouseKeyboardInput KeyCamRotateLeft;

        public SPG_MouseKeyboardInput KeyRepairKit;

        public SPG_MouseKeyboardInput KeyRank;

        public SPG_MouseKeyboardInput KeyOverRoom;

        public SPG_MouseKeyboardInput KeyWeapon1;

        public SPG_MouseKeyboardInput KeyWeapon2;

        public SPG_MouseKeyboardInput KeyWeapon3;

        public SPG_MouseKeyboardInput KeyWeapon4;

        public SPG_MouseKeyboardInput KeyFire;

        public SPG_MouseKeyboardInput KeyChangeShopCategorie;

        public SPG_MouseKeyboardInput KeyFredBoost;

        public SPG_MouseKeyboardInput KeyFredGrab;

        public SPG_MouseKeyboardInput KeyShowInventory;

        public SPG_MouseKeyboardInput KeyClearSlot;

        public SPG_MouseKeyboardInput KeyTuto;

        public SPG_MouseKeyboardInput KeyMazeCheat;

        public SPG_MouseKeyboardInput KeyRoomCheat;

        /// <summary>
        /// Never filled from _input_bindings. GetKeyboardKeyPushed returns its KeyButton when no
        /// usable key is held, so rebinding code can compare against that value.
        /// </summary>
        public SPG_MouseKeyboardInput KeyNone;

        //Le curseur de la souris
        public SPG_Cursor MouseCursor;

        #endregion

        #region Sauvegardes actuelles

        /// <summary>
        /// Jagged array indexed by (int)SPG_Buttons, built by InitBindings with 30 slots. Each slot
        /// holds two ints: [0] is a Keys value and [1] is an SPG_MouseButtons value. Both
        /// RefreshKeysFromBindings and SaveBindings index it directly, so any action whose enum
        /// value is 30 or more throws IndexOutOfRangeException there.
        /// </summary>
        public InputBindingsSave _input_bindings;

        #region Conversion touches manette boutons

        /// <summary>
        /// One int per action, in the order given by the trailing comments. Valid and OverRoom hold
        /// the same value, 8.
        /// </summary>
        public int[] ButtonMappings = new int[]{
        14, //Up
     12, //Down
     13, //Left
     15, //Right
     8,//Valid
     9,//Back
     23,//Start
     22,//Pause
     4,//RepairKit
     5,//CamRotateLeft
     7,//CamRotateRight
     8 //OverRoom
};

        #endregion

        #endregion

        #region Accesseurs / Mutateurs

        /// <summary>
        /// Accesseur permettant de vérifier si le joueur utilise la souris et le clavier
        /// </summary>
        public bool IsMouseKeyboardControl() { return ControllerType == SPG_ControllerType.MouseKeyboard; }

        /// <summary>
        /// Written by MouseAnyButtonPushed, which resets it to None at the start of each call, and
        /// read by the parameterless GetMouseButtonName. It therefore reflects only the most recent
        /// MouseAnyButtonPushed call.
        /// </summary>
        public SPG_MouseButtons CurrentMouseButton = SPG_MouseButtons.None;

        #endregion

        #region Constructeurs

        /// <summary>
        /// Every Key* object must exist before LoadBindings runs, because RefreshKeysFromBindings
        /// writes into each one and would throw on a null. The device lists and DirectInput stay
        /// null until Initialize decides whether they are needed.
        /// </summary>
        public SPG_InputManager()
        {
            MouseCursor = new SPG_Cursor();

            // UnloadContent checks _joystick_list for null, so disposing is safe even when
            // Initialize never ran or took the Xbox branch.
            _joystick_list = null;
            _directInput_list = null;
            _game_pad_list = null;

            DirectInput = null;



            //Initialisation des keyInput
            KeyUp = new SPG_MouseKeyboardInput();
            KeyDown = new SPG_MouseKeyboardInput();
            KeyLeft = new SPG_MouseKeyboardInput();
            KeyRight = new SPG_MouseKeyboardInput();
            KeyValid = new SPG_MouseKeyboardInput();
            KeyBack = new SPG_MouseKeyboardInput();
            KeyPause = new SPG_MouseKeyboardInput();
            KeyStart = new SPG_MouseKeyboardInput();
            KeyCamRotateRight = new SPG_MouseKeyboardInput();
            KeyCamRotateLeft = new SPG_MouseKeyboardInput();
            KeyRepairKit = new SPG_MouseKeyboardInput();
            KeyRank = new SPG_MouseKeyboardInput();
            KeyOverRoom = new SPG_MouseKeyboardInput();
            KeyWeapon1 = new SPG_MouseKeyboardInput();
            KeyWeapon2 = new SPG_MouseKeyboardInput();
            KeyWeapon3 = new SPG_MouseKeyboardInput();
            KeyWeapon4 = new SPG_MouseKeyboardInput();
            KeyFire = new SPG_MouseKeyboardInput();
            KeyChangeShopCategorie = new SPG_MouseKeyboardInput();
            KeyFredBoost = new SPG_MouseKeyboardInput();
            KeyFredGrab = new SPG_MouseKeyboardInput();
            KeyShowInventory = new SPG_MouseKeyboardInput();
            KeyClearSlot = new SPG_MouseKeyboardInput();
            KeyMazeCheat = new SPG_MouseKeyboardInput();
            KeyRoomCheat = new SPG_MouseKeyboardInput();
            KeyNone = new SPG_MouseKeyboardInput();
            KeyTuto = new SPG_MouseKeyboardInput();

            // Must stay after the Key* allocations above; it fills their KeyButton and MouseButton
            // fields from the default bindings.
            LoadBindings();
        }
        #endregion

        #region Loading

        /// <summary>
        /// Replaces whatever _input_bindings held with the defaults and then pushes them into the
        /// Key* objects. Any bindings set before this call are lost unless they were saved
        /// elsewhere first.
        /// </summary>
        public void LoadBindings()
        {
            // Passes the field itself by ref, so InitBindings builds the new array directly inside
            // _input_bindings.
            InitBindings(ref _input_bindings);

            RefreshKeysFromBindings();
        }

        /// <summary>
        /// Allocates 30 two-entry slots and fills each one whose index matches a named action with
        /// that action's default key and mouse button. For example, Up gets {Keys.Z, None} and Fire
        /// gets {Keys.None, LeftButton}, so Fire is read from the left mouse button. Slots with no
        /// case keep the zeroes the array was created with.
        /// </summary>
        public void InitBindings(ref InputBindingsSave inputs)
        {
            // Replaces the whole array, so nothing from a previously loaded binding set survives
            // this call.
            inputs.InputBindings = new int[30][];

            for (int i = 0; i < 30; i++)
            {
                inputs.InputBindings[i] = new int[2];
                // Casting an int to an enum never throws, so an index with no named SPG_Buttons
                // member is still a valid switch value and is simply not matched by any case.
                var index = (SPG_Buttons)i;
                switch (index)
                {
                    case SPG_Buttons.Up:
                        // Movement defaults use Z, S, Q and D for up, down, left and right.
                        // ButtonPushed and ButtonDown also accept the arrow keys for the four
                        // directions, whatever is bound here.
                        inputs.InputBindings[i][0] = (int)Keys.Z;
                        inputs.InputBindings[i][1] = (int)SPG_MouseButtons.None;
                        break;
                    case SPG_Buttons.Down:
                        inputs.InputBindings[i][0] = (int)Keys.S;
                        inputs.InputBindings[i][1] = (int)SPG_MouseButtons.None;
                        break;
                    case SPG_Buttons.Left:
                        _input_bindings.InputBindings[i][0] = (int)Keys.Q;
                        _input_bindings.InputBindings[i][1] = (int)SPG_MouseButtons.None;
                        break;
                    case SPG_Buttons.Right:
                        inputs.InputBindings[i][0] = (int)Keys.D;
                        inputs.InputBindings[i][1] = (int)SPG_MouseButtons.None;
                        break;
                    case SPG_Buttons.Valid:
                        // Valid and Start share Enter, and Back and Pause share Escape, so one key
                        // press answers both actions in each pair.
                        inputs.InputBindings[i][0] = (int)Keys.Enter;
                        inputs.InputBindings[i][1] = (int)SPG_MouseButtons.None;
                        break;
                    case SPG_Buttons.Back:
                        inputs.InputBindings[i][0] = (int)Keys.Escape;
                        inputs.InputBindings[i][1] = (int)SPG_MouseButtons.None;
                        break;
                    case SPG_Buttons.Start:
                        inputs.InputBindings[i][0] = (int)Keys.Enter;
                        inputs.InputBindings[i][1] = (int)SPG_MouseButtons.None;
                        break;
                    case SPG_Buttons.Pause:
                        inputs.InputBindings[i][0] = (int)Keys.Escape;
                        inputs.InputBindings[i][1] = (int)SPG_MouseButtons.None;
                        break;
                    case SPG_Buttons.Help:
                        inputs.InputBindings[i][0] = (int)Keys.H;
                        inputs.InputBindings[i][1] = (int)SPG_MouseButtons.None;
                        break;
                    case SPG_Buttons.RepairKit:
                        inputs.InputBindings[i][0] = (int)Keys.R;
                        inputs.InputBindings[i][1] = (int)SPG_MouseButtons.None;
                        break;
                    // Several actions default to a mouse button with Keys.None on the keyboard
                    // side: OverRoom, Weapon4 and FredBoost use the right button, while Fire and
                    // FredGrab use the left. Because the query methods read the mouse first
                    // whenever a mouse button is set, these actions ignore the keyboard until
                    // rebound.
                    case SPG_Buttons.OverRoom:
                        inputs.InputBindings[i][0] = (int)Keys.None;
                        inputs.InputBindings[i][1] = (int)SPG_MouseButtons.RightButton;
                        break;
                    case SPG_Buttons.CamRotateLeft:
                        inputs.InputBindings[i][0] = (int)Keys.F1;
                        inputs.InputBindings[i][1] = (int)SPG_MouseButtons.None;
                        break;
                    case SPG_Buttons.CamRotateRight:
                        inputs.InputBindings[i][0] = (int)Keys.F2;
                        inputs.InputBindings[i][1] = (int)SPG_MouseButtons.None;
                        break;
                    case SPG_Buttons.Weapon1:
                        inputs.InputBindings[i][0] = (int)Keys.A;
                        inputs.InputBindings[i][1] = (int)SPG_MouseButtons.None;
                        break;
                    case SPG_Buttons.Weapon2:
                        inputs.InputBindings[i][0] = (int)Keys.LeftShift;
                        inputs.InputBindings[i][1] = (int)SPG_MouseButtons.None;
                        break;
                    case SPG_Buttons.Weapon3:
                        inputs.InputBindings[i][0] = (int)Keys.E;
                        inputs.InputBindings[i][1] = (int)SPG_MouseButtons.None;
                        break;
                    case SPG_Buttons.Weapon4:
                        inputs.InputBindings[i][0] = (int)Keys.None;
                        inputs.InputBindings[i][1] = (int)SPG_MouseButtons.RightButton;
                        break;
                    case SPG_Buttons.Fire:
                        inputs.InputBindings[i][0] = (int)Keys.None;
                        inputs.InputBindings[i][1] = (int)SPG_MouseButtons.LeftButton;
                        break;
                    case SPG_Buttons.FredBoost:
                        inputs.InputBindings[i][0] = (int)Keys.None;
                        inputs.InputBindings[i][1] = (int)SPG_MouseButtons.RightButton;
                        break;
                    case SPG_Buttons.FredGrab:
                        inputs.InputBindings[i][0] = (int)Keys.None;
                        inputs.InputBindings[i][1] = (int)SPG_MouseButtons.LeftButton;
                        break;
                    case SPG_Buttons.ChangeShopCategorie:
                        // ChangeShopCategorie and Rank both default to Tab, but
                        // RefreshKeysFromBindings then forces Rank to F3.
                        inputs.InputBindings[i][0] = (int)Keys.Tab;
                        inputs.InputBindings[i][1] = (int)SPG_MouseButtons.None;
                        break;
                    case SPG_Buttons.ShowInventory:
                        inputs.InputBindings[i][0] = (int)Keys.X;
                        inputs.InputBindings[i][1] = (int)SPG_MouseButtons.None;
                        break;
                    case SPG_Buttons.ClearSlot:
                        inputs.InputBindings[i][0] = (int)Keys.Y;
                        inputs.InputBindings[i][1] = (int)SPG_MouseButtons.None;
                        break;
                    case SPG_Buttons.Rank:
                        inputs.InputBindings[i][0] = (int)Keys.Tab;
                        inputs.InputBindings[i][1] = (int)SPG_MouseButtons.None;
                        break;
                    case SPG_Buttons.RoomCheat:
                        // RoomCheat and MazeCheat share O, so both actions report the same key
                        // state.
                        inputs.InputBindings[i][0] = (int)Keys.O;
                        inputs.InputBindings[i][1] = (int)SPG_MouseButtons.None;
                        break;
                    case SPG_Buttons.MazeCheat:
                        inputs.InputBindings[i][0] = (int)Keys.O;
                        inputs.InputBindings[i][1] = (int)SPG_MouseButtons.None;
                        break;
                }
            }



        }

        /// <summary>
        /// Copies each action's slot into the matching Key* object. The int at [0] is cast to Keys
        /// and the int at [1] is cast to SPG_MouseButtons, with no range check, so an out-of-range
        /// stored number becomes an unnamed enum value instead of failing. Each of SaveBindings'
        /// reverse copies targets a slot this method reads.
        /// </summary>
        public void RefreshKeysFromBindings()
        {
            // The CamRotateLeft, CamRotateRight and Rank slots are forced to F1, F2 and F3 before
            // anything is read. Whatever the array held there never reaches the Key* fields.
            _input_bindings.InputBindings[(int)SPG_Buttons.CamRotateLeft][0] = (int)Keys.F1;
            _input_bindings.InputBindings[(int)SPG_Buttons.CamRotateRight][0] = (int)Keys.F2;

            _input_bindings.InputBindings[(int)SPG_Buttons.Rank][0] = (int)Keys.F3;

            // If the array has fewer slots than an action's enum value, this indexing throws
            // IndexOutOfRangeException before any later action is copied.
            KeyUp.KeyButton = (Keys)_input_bindings.InputBindings[(int)SPG_Buttons.Up][0];
            KeyUp.MouseButton = (SPG_MouseButtons)_input_bindings.InputBindings[(int)SPG_Buttons.Up][1];

            KeyDown.KeyButton = (Keys)_input_bindings.InputBindings[(int)SPG_Buttons.Down][0];
            KeyDown.MouseButton = (SPG_MouseButtons)_input_bindings.InputBindings[(int)SPG_Buttons.Down][1];

            KeyLeft.KeyButton = (Keys)_input_bindings.InputBindings[(int)SPG_Buttons.Left][0];
            KeyLeft.MouseButton = (SPG_MouseButtons)_input_bindings.InputBindings[(int)SPG_Buttons.Left][1];

            KeyRight.KeyButton = (Keys)_input_bindings.InputBindings[(int)SPG_Buttons.Right][0];
            KeyRight.MouseButton = (SPG_MouseButtons)_input_bindings.InputBindings[(int)SPG_Buttons.Right][1];

            KeyValid.KeyButton = (Keys)_input_bindings.InputBindings[(int)SPG_Buttons.Valid][0];
            KeyValid.MouseButton = (SPG_MouseButtons)_input_bindings.InputBindings[(int)SPG_Buttons.Valid][1];

            KeyBack.KeyButton = (Keys)_input_bindings.InputBindings[(int)SPG_Buttons.Back][0];
            KeyBack.MouseButton = (SPG_MouseButtons)_input_bindings.InputBindings[(int)SPG_Buttons.Back][1];

            KeyStart.KeyButton = (Keys)_input_bindings.InputBindings[(int)SPG_Buttons.Start][0];
            KeyStart.MouseButton = (SPG_MouseButtons)_input_bindings.InputBindings[(int)SPG_Buttons.Start][1];

            KeyPause.KeyButton = (Keys)_input_bindings.InputBindings[(int)SPG_Buttons.Pause][0];
            KeyPause.MouseButton = (SPG_MouseButtons)_input_bindings.InputBindings[(int)SPG_Buttons.Pause][1];

            KeyRepairKit.KeyButton = (Keys)_input_bindings.InputBindings[(int)SPG_Buttons.RepairKit][0];
            KeyRepairKit.MouseButton = (SPG_MouseButtons)_input_bindings.InputBindings[(int)SPG_Buttons.RepairKit][1];

            KeyOverRoom.KeyButton = (Keys)_input_bindings.InputBindings[(int)SPG_Buttons.OverRoom][0];
            KeyOverRoom.MouseButton = (SPG_MouseButtons)_input_bindings.InputBindings[(int)SPG_Buttons.OverRoom][1];

            KeyCamRotateRight.KeyButton = (Keys)_input_bindings.InputBindings[(int)SPG_Buttons.CamRotateRight][0];
            KeyCamRotateRight.MouseButton = (SPG_MouseButtons)_input_bindings.InputBindings[(int)SPG_Buttons.CamRotateRight][1];

            KeyCamRotateLeft.KeyButton = (Keys)_input_bindings.InputBindings[(int)SPG_Buttons.CamRotateLeft][0];
            KeyCamRotateLeft.MouseButton = (SPG_MouseButtons)_input_bindings.InputBindings[(int)SPG_Buttons.CamRotateLeft][1];

            KeyWeapon1.KeyButton = (Keys)_input_bindings.InputBindings[(int)SPG_Buttons.Weapon1][0];
            KeyWeapon1.MouseButton = (SPG_MouseButtons)_input_bindings.InputBindings[(int)SPG_Buttons.Weapon1][1];

            KeyWeapon2.KeyButton = (Keys)_input_bindings.InputBindings[(int)SPG_Buttons.Weapon2][0];
            KeyWeapon2.MouseButton = (SPG_MouseButtons)_input_bindings.InputBindings[(int)SPG_Buttons.Weapon2][1];

            KeyWeapon3.KeyButton = (Keys)_input_bindings.InputBindings[(int)SPG_Buttons.Weapon3][0];
            KeyWeapon3.MouseButton = (SPG_MouseButtons)_input_bindings.InputBindings[(int)SPG_Buttons.Weapon3][1];

            KeyWeapon4.KeyButton = (Keys)_input_bindings.InputBindings[(int)SPG_Buttons.Weapon4][0];
            KeyWeapon4.MouseButton = (SPG_MouseButtons)_input_bindings.InputBindings[(int)SPG_Buttons.Weapon4][1];

            KeyFire.KeyButton = (Keys)_input_bindings.InputBindings[(int)SPG_Buttons.Fire][0];
            KeyFire.MouseButton = (SPG_MouseButtons)_input_bindings.InputBindings[(int)SPG_Buttons.Fire][1];

            KeyFredBoost.KeyButton = (Keys)_input_bindings.InputBindings[(int)SPG_Buttons.FredBoost][0];
            KeyFredBoost.MouseButton = (SPG_MouseButtons)_input_bindings.InputBindings[(int)SPG_Buttons.FredBoost][1];

            KeyFredGrab.KeyButton = (Keys)_input_bindings.InputBindings[(int)SPG_Buttons.FredGrab][0];
            KeyFredGrab.MouseButton = (SPG_MouseButtons)_input_bindings.InputBindings[(int)SPG_Buttons.FredGrab][1];

            KeyChangeShopCategorie.KeyButton = (Keys)_input_bindings.InputBindings[(int)SPG_Buttons.ChangeShopCategorie][0];
            KeyChangeShopCategorie.MouseButton = (SPG_MouseButtons)_input_bindings.InputBindings[(int)SPG_Buttons.ChangeShopCategorie][1];

            KeyShowInventory.KeyButton = (Keys)_input_bindings.InputBindings[(int)SPG_Buttons.ShowInventory][0];
            KeyShowInventory.MouseButton = (SPG_MouseButtons)_input_bindings.InputBindings[(int)SPG_Buttons.ShowInventory][1];

            KeyClearSlot.KeyButton = (Keys)_input_bindings.InputBindings[(int)SPG_Buttons.ClearSlot][0];
            KeyClearSlot.MouseButton = (SPG_MouseButtons)_input_bindings.InputBindings[(int)SPG_Buttons.ClearSlot][1];

            KeyRank.KeyButton = (Keys)_input_bindings.InputBindings[(int)SPG_Buttons.Rank][0];
            KeyRank.MouseButton = (SPG_MouseButtons)_input_bindings.InputBindings[(int)SPG_Buttons.Rank][1];

            KeyMazeCheat.KeyButton = (Keys)_input_bindings.InputBindings[(int)SPG_Buttons.MazeCheat][0];
            KeyMazeCheat.MouseButton = (SPG_MouseButtons)_input_bindings.InputBindings[(int)SPG_Buttons.MazeCheat][1];

            KeyRoomCheat.KeyButton = (Keys)_input_bindings.InputBindings[(int)SPG_Buttons.RoomCheat][0];
            KeyRoomCheat.MouseButton = (SPG_MouseButtons)_input_bindings.InputBindings[(int)SPG_Buttons.RoomCheat][1];

            // The Help slot feeds the KeyTuto object; GetKeyboardKey and GetMouseKey also map
            // SPG_Buttons.Help to KeyTuto.
            KeyTuto.KeyButton = (Keys)_input_bindings.InputBindings[(int)SPG_Buttons.Help][0];
            KeyTuto.MouseButton = (SPG_MouseButtons)_input_bindings.InputBindings[(int)SPG_Buttons.Help][1];
        }

        #endregion

        #region Saving


        /// <summary>
        /// Writes every Key* object's key and mouse button back into its slot of _input_bindings,
        /// then asks GlobalDatas to save. CamRotateLeft, CamRotateRight and Rank are written too,
        /// but the next RefreshKeysFromBindings overwrites their keyboard side with F1, F2 and F3.
        /// The array must already exist, because this method only fills slots and never allocates
        /// them.
        /// </summary>
        public void SaveBindings()
        {
            _input_bindings.InputBindings[(int)SPG_Buttons.Up][0] = (int)KeyUp.KeyButton;
            _input_bindings.InputBindings[(int)SPG_Buttons.Up][1] = (int)KeyUp.MouseButton;

            _input_bindings.InputBindings[(int)SPG_Buttons.Down][0] = (int)KeyDown.KeyButton;
            _input_bindings.InputBindings[(int)SPG_Buttons.Down][1] = (int)KeyDown.MouseButton;

            _input_bindings.InputBindings[(int)SPG_Buttons.Left][0] = (int)KeyLeft.KeyButton;
            _input_bindings.InputBindings[(int)SPG_Buttons.Left][1] = (int)KeyLeft.MouseButton;

            _input_bindings.InputBindings[(int)SPG_Buttons.Right][0] = (int)KeyRight.KeyButton;
            _input_bindings.InputBindings[(int)SPG_Buttons.Right][1] = (int)KeyRight.MouseButton;

            _input_bindings.InputBindings[(int)SPG_Buttons.Valid][0] = (int)KeyValid.KeyButton;
            _input_bindings.InputBindings[(int)SPG_Buttons.Valid][1] = (int)KeyValid.MouseButton;

            _input_bindings.InputBindings[(int)SPG_Buttons.Back][0] = (int)KeyBack.KeyButton;
            _input_bindings.InputBindings[(int)SPG_Buttons.Back][1] = (int)KeyBack.MouseButton;

            _input_bindings.InputBindings[(int)SPG_Buttons.Start][0] = (int)KeyStart.KeyButton;
            _input_bindings.InputBindings[(int)SPG_Buttons.Start][1] = (int)KeyStart.MouseButton;

            _input_bindings.InputBindings[(int)SPG_Buttons.Pause][0] = (int)KeyPause.KeyButton;
            _input_bindings.InputBindings[(int)SPG_Buttons.Pause][1] = (int)KeyPause.MouseButton;

            _input_bindings.InputBindings[(int)SPG_Buttons.RepairKit][0] = (int)KeyRepairKit.KeyButton;
            _input_bindings.InputBindings[(int)SPG_Buttons.RepairKit][1] = (int)KeyRepairKit.MouseButton;

            _input_bindings.InputBindings[(int)SPG_Buttons.OverRoom][0] = (int)KeyOverRoom.KeyButton;
            _input_bindings.InputBindings[(int)SPG_Buttons.OverRoom][1] = (int)KeyOverRoom.MouseButton;

            _input_bindings.InputBindings[(int)SPG_Buttons.CamRotateRight][0] = (int)KeyCamRotateRight.KeyButton;
            _input_bindings.InputBindings[(int)SPG_Buttons.CamRotateRight][1] = (int)KeyCamRotateRight.MouseButton;

            _input_bindings.InputBindings[(int)SPG_Buttons.CamRotateLeft][0] = (int)KeyCamRotateLeft.KeyButton;
            _input_bindings.InputBindings[(int)SPG_Buttons.CamRotateLeft][1] = (int)KeyCamRotateLeft.MouseButton;

            _input_bindings.InputBindings[(int)SPG_Buttons.Weapon1][0] = (int)KeyWeapon1.KeyButton;
            _input_bindings.InputBindings[(int)SPG_Buttons.Weapon1][1] = (int)KeyWeapon1.MouseButton;

            _input_bindings.InputBindings[(int)SPG_Buttons.Weapon2][0] = (int)KeyWeapon2.KeyButton;
            _input_bindings.InputBindings[(int)SPG_Buttons.Weapon2][1] = (int)KeyWeapon2.MouseButton;

            _input_bindings.InputBindings[(int)SPG_Buttons.Weapon3][0] = (int)KeyWeapon3.KeyButton;
            _input_bindings.InputBindings[(int)SPG_Buttons.Weapon3][1] = (int)KeyWeapon3.MouseButton;

            _input_bindings.InputBindings[(int)SPG_Buttons.Weapon4][0] = (int)KeyWeapon4.KeyButton;
            _input_bindings.InputBindings[(int)SPG_Buttons.Weapon4][1] = (int)KeyWeapon4.MouseButton;

            _input_bindings.InputBindings[(int)SPG_Buttons.Fire][0] = (int)KeyFire.KeyButton;
            _input_bindings.InputBindings[(int)SPG_Buttons.Fire][1] = (int)KeyFire.MouseButton;

            _input_bindings.InputBindings[(int)SPG_Buttons.FredBoost][0] = (int)KeyFredBoost.KeyButton;
            _input_bindings.InputBindings[(int)SPG_Buttons.FredBoost][1] = (int)KeyFredBoost.MouseButton;

            _input_bindings.InputBindings[(int)SPG_Buttons.FredGrab][0] = (int)KeyFredGrab.KeyButton;
            _input_bindings.InputBindings[(int)SPG_Buttons.FredGrab][1] = (int)KeyFredGrab.MouseButton;

            _input_bindings.InputBindings[(int)SPG_Buttons.ChangeShopCategorie][0] = (int)KeyChangeShopCategorie.KeyButton;
            _input_bindings.InputBindings[(int)SPG_Buttons.ChangeShopCategorie][1] = (int)KeyChangeShopCategorie.MouseButton;

            _input_bindings.InputBindings[(int)SPG_Buttons.ShowInventory][0] = (int)KeyShowInventory.KeyButton;
            _input_bindings.InputBindings[(int)SPG_Buttons.ShowInventory][1] = (int)KeyShowInventory.MouseButton;

            _input_bindings.InputBindings[(int)SPG_Buttons.ClearSlot][0] = (int)KeyClearSlot.KeyButton;
            _input_bindings.InputBindings[(int)SPG_Buttons.ClearSlot][1] = (int)KeyClearSlot.MouseButton;

            _input_bindings.InputBindings[(int)SPG_Buttons.Rank][0] = (int)KeyRank.KeyButton;
            _input_bindings.InputBindings[(int)SPG_Buttons.Rank][1] = (int)KeyRank.MouseButton;

            _input_bindings.InputBindings[(int)SPG_Buttons.MazeCheat][0] = (int)KeyMazeCheat.KeyButton;
            _input_bindings.InputBindings[(int)SPG_Buttons.MazeCheat][1] = (int)KeyMazeCheat.MouseButton;

            _input_bindings.InputBindings[(int)SPG_Buttons.RoomCheat][0] = (int)KeyRoomCheat.KeyButton;
            _input_bindings.InputBindings[(int)SPG_Buttons.RoomCheat][1] = (int)KeyRoomCheat.MouseButton;

            _input_bindings.InputBindings[(int)SPG_Buttons.Help][0] = (int)KeyTuto.KeyButton;
            _input_bindings.InputBindings[(int)SPG_Buttons.Help][1] = (int)KeyTuto.MouseButton;

            // Runs after every slot has been written, so the save sees the complete new binding
            // set.
            GlobalDatas.Instance.InitiateSave();
        }

        #endregion

        #region Initialisation - LoadContent - UnloadContent - Update

        /// <summary>
        /// Picks the controller once per call. An Xbox 360 pad takes priority, and DirectInput is
        /// never touched when one is found. Otherwise every attached game controller is opened, and
        /// the GamePad mode is chosen only if at least one was found; with none, the type stays
        /// MouseKeyboard.
        /// </summary>
        public void Initialize()
        {
            //Remise à défaut du contrôle par défaut
            ControllerType = SPG_ControllerType.MouseKeyboard;

            //On vérifie qu'il n'y a pas une manette xbox360 connecté
            if (FlatRedBall.Input.InputManager.Xbox360GamePads[0].IsConnected)
            {
                ControllerType = SPG_ControllerType.XBOX360;
            }
            else
            {
                // The lists and the DirectInput object are rebuilt on each pass through this
                // branch, so the device set reflects what is attached at call time.
                _joystick_list = new List<Joystick>();
                _directInput_list = new List<DeviceInstance>();

                _game_pad_list = new List<SPG_GamePad>();

                DirectInput = new DirectInput();

                //On récupère la liste des joysticks connectés
                _directInput_list.AddRange(DirectInput.GetDevices(DeviceClass.GameControl, DeviceEnumerationFlags.AttachedOnly));

                //On les ajoute à la fin de la lsite
                for (int i = 0; i < _directInput_list.Count; i++)
                {
                    //Ajout a la list des pads en direct Input
                    _joystick_list.Add(new Joystick(DirectInput, _directInput_list[i].InstanceGuid));
                    // The device must be acquired before Update can call Poll and GetCurrentState
                    // on it. It is acquired once here and held until UnloadContent disposes it.
                    _joystick_list[_joystick_list.Count - 1].Acquire();

                    //Ajout a la liste des pads en xna (pour compilibilité avec les fonctions natives de fred)
                    _game_pad_list.Add(new SPG_GamePad((Microsoft.Xna.Framework.PlayerIndex)_joystick_list.Count - 1));

                }

                //On vérifie ensuite s'il y a bien au moins une manette connecté
                if (_joystick_list.Count > 0)
                {
                    //On met en mode gamepad générique
                    ControllerType = SPG_ControllerType.GamePad;
                }

            }

            //Pour plus de confort, on initialise par défaut le mouse cursor si on utilise la souris
            if (SP_Game.CustomInputManager.IsMouseKeyboardControl())
            {
                MouseCursor.Initialize();
                MouseCursor.LoadContent();
            }
        }

        public void LoadContent()
        {
        }

        /// <summary>
        /// Releases the DirectInput object and every opened joystick. The null checks cover the
        /// Xbox path and the case where Initialize never ran, where neither was created.
        /// </summary>
        public void UnloadContent()
        {
            if (DirectInput != null)
                DirectInput.Dispose();

            if (_joystick_list != null)
            {
                for (int i = 0; i < _joystick_list.Count; i++)
                {
                    _joystick_list[i].Dispose();
                }

            }
        }

        /// <summary>
        /// The cursor and the DirectInput pads need a per-frame update. Keyboard and Xbox 360 pad
        /// states are read directly from FlatRedBall on each query.
        /// </summary>
        public void Update()
        {
            // Only the cursor needs per-frame work in keyboard mode. The XBOX360 type has no
            // branch here because its state is read from FlatRedBall on each query.
            if (ControllerType == SPG_ControllerType.MouseKeyboard)
            {
                MouseCursor.Update();
            }
            else if (ControllerType == SPG_ControllerType.GamePad)
            {
                // Each joystick is read once a frame, after the frame's queries, and handed to its
                // pad in the XNA layout that GetGamePadButton uses.
                for (int i = 0; i < _joystick_list.Count; i++)
                {
                    // Poll asks the device for a fresh sample; GetCurrentState then returns that
                    // sample rather than an older one.
                    _joystick_list[i].Poll();
                    var state = _joystick_list[i].GetCurrentState();

                    var buttons = new List<Buttons>();
                    bool[] pressed = state.GetButtons();
                    // DirectInput button b is reported as DIRECT_INPUT_BUTTONS[b]. For example, if
                    // pressed[1] is true, Buttons.A is added. Only the first twelve device buttons
                    // are examined, and the list can hold several buttons at once.
                    for (int b = 0; b < DIRECT_INPUT_BUTTONS.Length; b++)
                    {
                        if (pressed[b])
                            buttons.Add(DIRECT_INPUT_BUTTONS[b]);
                    }

                    // The hat gives hundredths of a degree clockwise from up; centred, it is
                    // outside 0-35999. A diagonal holds both of its directions.
                    int pov = state.GetPointOfViewControllers()[0];
                    // Example values, in hundredths of a degree: 0 gives DPadUp only; 4500 gives
                    // DPadUp and DPadRight (below 9000, and between 0 and 18000); 9000 gives
                    // DPadRight only; 18000 gives DPadDown only; and 27000 gives DPadLeft only,
                    // because it fails the strict comparisons for up and down.
                    if (pov >= 0 && pov < 36000)
                    {
                        if (pov < 9000 || pov > 27000) buttons.Add(Buttons.DPadUp);
                        if (pov > 0 && pov < 18000) buttons.Add(Buttons.DPadRight);
                        if (pov > 9000 && pov < 27000) buttons.Add(Buttons.DPadDown);
                        if (pov > 18000) buttons.Add(Buttons.DPadLeft);
                    }

                    // Axes run from 0 to 65535 around CENTER and grow downwards; XNA's Y grows
                    // upwards.
                    _game_pad_list[i].Update();
                    // Raw X = 65535 and Y = 0 give ((65535 - 32767.5), (32767.5 - 0)) / 32767.5 =
                    // (1, 1), meaning full right and full up. The right stick comes from Z and
                    // RotationZ. The triggers are either 0 or 1, depending only on whether the
                    // trigger buttons were found pressed, so RightTriggerPosition and
                    // LeftTriggerPosition never see a middle value in this mode.
                    _game_pad_list[i].CurrentGamePadState = new GamePadState(
                        new Vector2(state.X - CENTER, CENTER - state.Y) / CENTER,
                        new Vector2(state.Z - CENTER, CENTER - state.RotationZ) / CENTER,
                        buttons.Contains(Buttons.LeftTrigger) ? 1.0f : 0.0f,
                        buttons.Contains(Buttons.RightTrigger) ? 1.0f : 0.0f,
                        buttons.ToArray());
                }
            }
        }

        #endregion

        #region Wrappers
        /// <summary>
        /// Maps an action to the keyboard key currently held by its Key* object, which is the key
        /// used for reading input and for display. Actions without a case, such as ZoomIn, ZoomOut,
        /// ChangeShopCategorieLeft or ChangeShopCategorieRight, reach the throw, so ButtonPushed,
        /// ButtonDown and ButtonReleased throw for them in keyboard mode.
        /// </summary>
        Keys GetKeyboardKey(SPG_Buttons button)
        {
            switch (button)
            {
                case SPG_Buttons.Valid:
                    return KeyValid.KeyButton;

                case SPG_Buttons.Back:
                    return KeyBack.KeyButton;

                case SPG_Buttons.Up:
                    return KeyUp.KeyButton;

                case SPG_Buttons.Down:
                    return KeyDown.KeyButton;

                case SPG_Buttons.Left:
                    return KeyLeft.KeyButton;

                case SPG_Buttons.Right:
                    return KeyRight.KeyButton;

                case SPG_Buttons.CamRotateRight:
                    return KeyCamRotateRight.KeyButton;

                case SPG_Buttons.CamRotateLeft:
                    return KeyCamRotateLeft.KeyButton;

                case SPG_Buttons.RepairKit:
                    return KeyRepairKit.KeyButton;

                case SPG_Buttons.Rank:
                    return KeyRank.KeyButton;

                case SPG_Buttons.OverRoom:
                    return KeyOverRoom.KeyButton;

                case SPG_Buttons.Pause:
                    return KeyPause.KeyButton;

                case SPG_Buttons.Start:
                    return KeyStart.KeyButton;

                case SPG_Buttons.MazeCheat:
                    return KeyMazeCheat.KeyButton;

                case SPG_Buttons.RoomCheat:
                    return KeyRoomCheat.KeyButton;

                case SPG_Buttons.Weapon1:
                    return KeyWeapon1.KeyButton;

                case SPG_Buttons.Weapon2:
                    return KeyWeapon2.KeyButton;

                case SPG_Buttons.Weapon3:
                    return KeyWeapon3.KeyButton;

                case SPG_Buttons.Weapon4:
                    return KeyWeapon4.KeyButton;

                case SPG_Buttons.ChangeShopCategorie:
                    return KeyChangeShopCategorie.KeyButton;

                case SPG_Buttons.FredBoost:
                    return KeyFredBoost.KeyButton;

                case SPG_Buttons.FredGrab:
                    return KeyFredGrab.KeyButton;

                case SPG_Buttons.ShowInventory:
                    return KeyShowInventory.KeyButton;

                case SPG_Buttons.Help:
                    return KeyTuto.KeyButton;

                case SPG_Buttons.ClearSlot:
                    return KeyClearSlot.KeyButton;

                case SPG_Buttons.Fire:
                    return KeyFire.KeyButton;

            }

            throw new Exception("Invalid button");
        }

        /// <summary>
        /// Same action-to-object mapping as GetKeyboardKey, but returns the mouse side of the
        /// binding. The query methods call this first: any value other than None makes them read
        /// the mouse and ignore the keyboard key.
        /// </summary>
        SPG_MouseButtons GetMouseKey(SPG_Buttons button)
        {
            switch (button)
            {
                case SPG_Buttons.Valid:
                    return KeyValid.MouseButton;

                case SPG_Buttons.Back:
                    return KeyBack.MouseButton;

                case SPG_Buttons.Up:
                    return KeyUp.MouseButton;

                case SPG_Buttons.Down:
                    return KeyDown.MouseButton;

                case SPG_Buttons.Left:
                    return KeyLeft.MouseButton;

                case SPG_Buttons.Right:
                    return KeyRight.MouseButton;

                case SPG_Buttons.CamRotateRight:
                    return KeyCamRotateRight.MouseButton;

                case SPG_Buttons.CamRotateLeft:
                    return KeyCamRotateLeft.MouseButton;

                case SPG_Buttons.RepairKit:
                    return KeyRepairKit.MouseButton;

                case SPG_Buttons.Rank:
                    return KeyRank.MouseButton;

                case SPG_Buttons.OverRoom:
                    return KeyOverRoom.MouseButton;

                case SPG_Buttons.Pause:
                    return KeyPause.MouseButton;

                case SPG_Buttons.Start:
                    return KeyStart.MouseButton;

                case SPG_Buttons.MazeCheat:
                    return KeyMazeCheat.MouseButton;

                case SPG_Buttons.RoomCheat:
                    return KeyRoomCheat.MouseButton;

                case SPG_Buttons.Weapon1:
                    return KeyWeapon1.MouseButton;

                case SPG_Buttons.Weapon2:
                    return KeyWeapon2.MouseButton;

                case SPG_Buttons.Weapon3:
                    return KeyWeapon3.MouseButton;

                case SPG_Buttons.Weapon4:
                    return KeyWeapon4.MouseButton;

                case SPG_Buttons.ChangeShopCategorie:
                    return KeyChangeShopCategorie.MouseButton;

                case SPG_Buttons.FredBoost:
                    return KeyFredBoost.MouseButton;

                case SPG_Buttons.FredGrab:
                    return KeyFredGrab.MouseButton;

                case SPG_Buttons.ShowInventory:
                    return KeyShowInventory.MouseButton;

                case SPG_Buttons.Help:
                    return KeyTuto.MouseButton;

                case SPG_Buttons.ClearSlot:
                    return KeyClearSlot.MouseButton;

                case SPG_Buttons.Fire:
                    return KeyFire.MouseButton;
            }

            throw new Exception("Invalid button");
        }

        /// <summary>
        /// Fixed action table for the Xbox 360 pad; it is not affected by the keyboard bindings.
        /// Several actions share a button: A is Valid and FredGrab; B is Back, Rank and MazeCheat;
        /// Y is RepairKit and ClearSlot; X is OverRoom, FredBoost and ShowInventory; Back is
        /// RoomCheat and Help. A single press therefore reports true for every action that shares
        /// it. CamRotateLeft, CamRotateRight, Fire and ChangeShopCategorie have no case and throw.
        /// </summary>
        Xbox360GamePad.Button GetX360Button(SPG_Buttons button)
        {
            switch (button)
            {
                case SPG_Buttons.Valid:
                    return Xbox360GamePad.Button.A;

                case SPG_Buttons.Back:
                    return Xbox360GamePad.Button.B;

                case SPG_Buttons.Up:
                    return Xbox360GamePad.Button.DPadUp;

                case SPG_Buttons.Down:
                    return Xbox360GamePad.Button.DPadDown;

                case SPG_Buttons.Left:
                    return Xbox360GamePad.Button.DPadLeft;

                case SPG_Buttons.Right:
                    return Xbox360GamePad.Button.DPadRight;

                case SPG_Buttons.RepairKit:
                case SPG_Buttons.ClearSlot:
                    return Xbox360GamePad.Button.Y;



                case SPG_Buttons.OverRoom:
                case SPG_Buttons.FredBoost:
                case SPG_Buttons.ShowInventory:
                    return Xbox360GamePad.Button.X;

                case SPG_Buttons.FredGrab:
                    return Xbox360GamePad.Button.A;

                case SPG_Buttons.Pause:
                case SPG_Buttons.Start:
                    // Pause and Start both read the Start button, so pressing it answers both
                    // actions.
                    return Xbox360GamePad.Button.Start;



                case SPG_Buttons.Rank:
                case SPG_Buttons.MazeCheat:
                    return Xbox360GamePad.Button.B;

                case SPG_Buttons.RoomCheat:
                    return Xbox360GamePad.Button.Back;



                case SPG_Buttons.Weapon1:
                    // The shoulder buttons double as ChangeShopCategorieLeft and
                    // ChangeShopCategorieRight further down, so a weapon press also reports a
                    // category change.
                    return Xbox360GamePad.Button.LeftShoulder;

                case SPG_Buttons.Weapon2:
                    return Xbox360GamePad.Button.LeftTrigger;

                case SPG_Buttons.Weapon3:
                    return Xbox360GamePad.Button.RightShoulder;

                case SPG_Buttons.Weapon4:
                    return Xbox360GamePad.Button.RightTrigger;

                case SPG_Buttons.ChangeShopCategorieRight:
                    return Xbox360GamePad.Button.RightShoulder;

                case SPG_Buttons.ChangeShopCategorieLeft:
                    return Xbox360GamePad.Button.LeftShoulder;

                case SPG_Buttons.Help:
                    return Xbox360GamePad.Button.Back;

            }

            throw new Exception("Invalid button");
        }

        /// <summary>
        /// The same action table as GetX360Button, expressed as XNA Buttons for the DirectInput
        /// pads. Those pads reach this layout through the conversion in Update: for example,
        /// DirectInput button 2 becomes Buttons.B, which answers Back, Rank and MazeCheat. The same
        /// actions fall through to the throw.
        /// </summary>
        Buttons GetGamePadButton(SPG_Buttons button)
        {
            switch (button)
            {
                case SPG_Buttons.Valid:
                    return Buttons.A;

                case SPG_Buttons.Back:
                    return Buttons.B;

                case SPG_Buttons.Up:
                    return Buttons.DPadUp;

                case SPG_Buttons.Down:
                    return Buttons.DPadDown;

                case SPG_Buttons.Left:
                    return Buttons.DPadLeft;

                case SPG_Buttons.Right:
                    return Buttons.DPadRight;

                case SPG_Buttons.RepairKit:
                case SPG_Buttons.ClearSlot:
                    return Buttons.Y;

                case SPG_Buttons.RoomCheat:
                    return Buttons.Back;

                case SPG_Buttons.OverRoom:
                case SPG_Buttons.FredBoost:
                case SPG_Buttons.ShowInventory:
                    return Buttons.X;

                case SPG_Buttons.FredGrab:
                    return Buttons.A;

                case SPG_Buttons.Pause:
                case SPG_Buttons.Start:
                    return Buttons.Start;

                case SPG_Buttons.Rank:
                case SPG_Buttons.MazeCheat:
                    return Buttons.B;

                case SPG_Buttons.Weapon1:
                case SPG_Buttons.ChangeShopCategorieLeft:
                    return Buttons.LeftShoulder;

                case SPG_Buttons.Weapon2:
                    return Buttons.LeftTrigger;



                case SPG_Buttons.Weapon3:
                case SPG_Buttons.ChangeShopCategorieRight:
                    return Buttons.RightShoulder;



                case SPG_Buttons.Weapon4:
                    return Buttons.RightTrigger;

                case SPG_Buttons.Help:
                    return Buttons.Back;

            }

            throw new Exception("Invalid button");
        }

        /// <summary>
        /// The reverse of the weapon entries of GetX360Button: the two shoulders and the two
        /// triggers map to Weapon1 through Weapon4. Any other button throws.
        /// </summary>
        public SPG_Buttons GetWeaponButton(Xbox360GamePad.Button xboxbutton)
        {

            switch (xboxbutton)
            {
                case Xbox360GamePad.Button.LeftShoulder:
                    return SPG_Buttons.Weapon1;
                case Xbox360GamePad.Button.LeftTrigger:
                    return SPG_Buttons.Weapon2;
                case Xbox360GamePad.Button.RightShoulder:
                    return SPG_Buttons.Weapon3;
                case Xbox360GamePad.Button.RightTrigger:
                    return SPG_Buttons.Weapon4;
                default:
                    throw new Exception("Invalid button");
            }
        }

        /// <summary>
        /// Checks the five mouse buttons in a fixed order and keeps the last match. Left takes
        /// precedence over right through the else-if, but a later middle, X1 or X2 push overwrites
        /// either one. For example, if the left and middle buttons are both pushed in the same
        /// frame, the result is MiddleButton.
        /// </summary>
        public bool MouseAnyButtonPushed()
        {
            // Reset on every call, so a stale button from an earlier frame is never reported.
            CurrentMouseButton = SPG_MouseButtons.None;

            if (MouseButtonPushed(Mouse.MouseButtons.LeftButton))
            {
                CurrentMouseButton = SPG_MouseButtons.LeftButton;
            }
            else if (MouseButtonPushed(Mouse.MouseButtons.RightButton))
            {
                CurrentMouseButton = SPG_MouseButtons.RightButton;
            }
            if (MouseButtonPushed(Mouse.MouseButtons.MiddleButton))
            {
                CurrentMouseButton = SPG_MouseButtons.MiddleButton;
            }
            if (MouseButtonPushed(Mouse.MouseButtons.X1Button))
            {
                CurrentMouseButton = SPG_MouseButtons.XButton1;
            }

            if (MouseButtonPushed(Mouse.MouseButtons.X2Button))
            {
                CurrentMouseButton = SPG_MouseButtons.XButton2;
            }
            // Counts any value at or above LeftButton as a press, which relies on None being
            // declared with a lower value than every button in SPG_MouseButtons.
            return CurrentMouseButton >= SPG_MouseButtons.LeftButton;
        }

        /// <summary>
        /// The left and right buttons return the localized Strings entries MouseWheelDown and
        /// MouseWheelUp. Middle, X1 and X2 return FlatRedBall's enum name in brackets, such as
        /// "[MiddleButton]". Anything else, including None, returns an empty string.
        /// </summary>
        public string GetMouseButtonName(SPG_MouseButtons mb)
        {
            if (mb == SPG_MouseButtons.LeftButton)
            {
                return Strings.MouseWheelDown;
            }

            if (mb == SPG_MouseButtons.RightButton)
            {
                return Strings.MouseWheelUp;
            }

            if (mb == SPG_MouseButtons.MiddleButton)
            {
                return "[" + Mouse.MouseButtons.MiddleButton.ToString() + "]";
            }

            if (mb == SPG_MouseButtons.XButton1)
            {
                return "[" + Mouse.MouseButtons.X1Button.ToString() + "]";
            }

            if (mb == SPG_MouseButtons.XButton2)
            {
                return "[" + Mouse.MouseButtons.X2Button.ToString() + "]";
            }

            return "";
        }

        /// <summary>
        /// Names whatever MouseAnyButtonPushed stored last; it returns an empty string if that call
        /// saw no press.
        /// </summary>
        public string GetMouseButtonName()
        {
            return GetMouseButtonName(CurrentMouseButton);
        }

        public bool IsOnMouse(SPG_Buttons button)
        {
            return false;
        }

        /// <summary>
        /// Thin wrappers over FlatRedBall's mouse: Pushed is true only in the frame a button goes
        /// down, Down for as long as it is held, and Released only in the frame it comes up.
        /// </summary>
        public bool MouseButtonPushed(Mouse.MouseButtons button)
        {
            return InputManager.Mouse.ButtonPushed(button);
        }

        public bool MouseButtonDown(Mouse.MouseButtons button)
        {
            return InputManager.Mouse.ButtonDown(button);
        }

        public bool MouseButtonReleased(Mouse.MouseButtons button)
        {
            return InputManager.Mouse.ButtonReleased(button);
        }
        #endregion

        #region Renvoyer une valeur bouton

        /// <summary>
        /// Accesseurs sur les classes spg_inputmanager
        /// </summary>
        /// <param name="button"></param>
        /// <returns></returns>
        public bool ButtonPushed(SPG_Buttons button)
        {
            if (button == SPG_Buttons.Up)
            {
                if (ControllerType == SPG_ControllerType.MouseKeyboard)
                {
                    // A bound mouse button hides both the arrow key and the bound key. With the
                    // defaults, Up has no mouse button, so it is true in a frame where either Up
                    // arrow or Z is pushed.
                    if (GetMouseKey(button) != SPG_MouseButtons.None)
                        return MouseButtonPushed((Mouse.MouseButtons)GetMouseKey(button));
                    else
                    {

                        if (InputManager.Keyboard.KeyPushed(Keys.Up))
                            return true;
                    }


                    return InputManager.Keyboard.KeyPushed(GetKeyboardKey(button));

                }
                else if (ControllerType == SPG_ControllerType.XBOX360)
                {
                    // AsDPadPushed treats the left stick as a four-way D-pad, so tilting it counts
                    // as a push in the frame it crosses into the direction, just like pressing the
                    // D-pad.
                    return InputManager.Xbox360GamePads[0].LeftStick.AsDPadPushed(Xbox360GamePad.DPadDirection.Up) ||
                           InputManager.Xbox360GamePads[0].ButtonPushed(Xbox360GamePad.Button.DPadUp);
                }
                else if (ControllerType == SPG_ControllerType.GamePad)
                {
                    // Uses the same StickUp call that ButtonDown uses, so for DirectInput pads the
                    // stick part of a push is whatever StickUp reports, not a separate edge test.
                    return _game_pad_list[0].StickUp() ||
                           _game_pad_list[0].ButtonPushed(Buttons.DPadUp);
                }

            }
            else if (button == SPG_Buttons.Down)
            {
                if (ControllerType == SPG_ControllerType.MouseKeyboard)
                {
                    if (GetMouseKey(button) != SPG_MouseButtons.None)
                        return MouseButtonPushed((Mouse.MouseButtons)GetMouseKey(button));
                    else
                    {

                        if (InputManager.Keyboard.KeyPushed(Keys.Down))
                            return true;
                    }

                    return InputManager.Keyboard.KeyPushed(GetKeyboardKey(button));

                }
                else if (ControllerType == SPG_ControllerType.XBOX360)
                {
                    return InputManager.Xbox360GamePads[0].LeftStick.AsDPadPushed(Xbox360GamePad.DPadDirection.Down) ||
                        InputManager.Xbox360GamePads[0].ButtonPushed(Xbox360GamePad.Button.DPadDown);
                }
                else if (ControllerType == SPG_ControllerType.GamePad)
                {
                    return _game_pad_list[0].StickDown() ||
                           _game_pad_list[0].ButtonPushed(Buttons.DPadDown);
                }
            }
            else if (button == SPG_Buttons.Left)
            {
                if (ControllerType == SPG_ControllerType.MouseKeyboard)
                {
                    if (GetMouseKey(button) != SPG_MouseButtons.None)
                        return MouseButtonPushed((Mouse.MouseButtons)GetMouseKey(button));
                    else
                    {

                        if (InputManager.Keyboard.KeyPushed(Keys.Left))
                            return true;
                    }

                    return InputManager.Keyboard.KeyPushed(GetKeyboardKey(button));

                }
                else if (ControllerType == SPG_ControllerType.XBOX360)
                {
                    return InputManager.Xbox360GamePads[0].LeftStick.AsDPadPushed(Xbox360GamePad.DPadDirection.Left) ||
                           InputManager.Xbox360GamePads[0].ButtonPushed(Xbox360GamePad.Button.DPadLeft);
                }
                else if (ControllerType == SPG_ControllerType.GamePad)
                {
                    return _game_pad_list[0].StickLeft() ||
                           _game_pad_list[0].ButtonPushed(Buttons.DPadLeft);
                }
            }
            else if (button == SPG_Buttons.Right)
            {
                if (ControllerType == SPG_ControllerType.MouseKeyboard)
                {
                    if (GetMouseKey(button) != SPG_MouseButtons.None)
                        return MouseButtonPushed((Mouse.MouseButtons)GetMouseKey(button));
                    else
                    {

                        if (InputManager.Keyboard.KeyPushed(Keys.Right))
                            return true;
                    }

                    return InputManager.Keyboard.KeyPushed(GetKeyboardKey(button));

                }
                else if (ControllerType == SPG_ControllerType.XBOX360)
                {
                    return InputManager.Xbox360GamePads[0].LeftStick.AsDPadPushed(Xbox360GamePad.DPadDirection.Right) ||
                        InputManager.Xbox360GamePads[0].ButtonPushed(Xbox360GamePad.Button.DPadRight);
                }
                else if (ControllerType == SPG_ControllerType.GamePad)
                {
                    return _game_pad_list[0].StickRight() ||
                           _game_pad_list[0].ButtonPushed(Buttons.DPadRight);
                }
            }

            // General path for every action, including a direction whose branch matched no
            // controller type. With the defaults, Fire reads a left mouse push and Weapon1 reads
            // Keys.A. On pads, actions missing from the fixed tables, such as CamRotateLeft, throw
            // here.
            if (ControllerType == SPG_ControllerType.MouseKeyboard)
            {
                if (GetMouseKey(button) != SPG_MouseButtons.None)
                    return MouseButtonPushed((Mouse.MouseButtons)GetMouseKey(button));



                return InputManager.Keyboard.KeyPushed(GetKeyboardKey(button));
            }
            else if (ControllerType == SPG_ControllerType.XBOX360)
            {
                return InputManager.Xbox360GamePads[0].ButtonPushed(GetX360Button(button));
            }
            else if (ControllerType == SPG_ControllerType.GamePad)
            {
                return _game_pad_list[0].ButtonPushed(GetGamePadButton(button));
            }

            // Reached only when ControllerType holds a value outside the three named types.
            return false;
        }

        /// <summary>
        /// Same structure as ButtonPushed, but reports held state: arrow keys or bound keys held,
        /// the left stick held in a direction, or D-pad buttons down. Any other action goes through
        /// the general path below.
        /// </summary>
        public bool ButtonDown(SPG_Buttons button)
        {
            if (button == SPG_Buttons.Up)
            {
                if (ControllerType == SPG_ControllerType.MouseKeyboard)
                {
                    if (GetMouseKey(button) != SPG_MouseButtons.None)
                        return MouseButtonDown((Mouse.MouseButtons)GetMouseKey(button));
                    else
                    {

                        if (InputManager.Keyboard.KeyDown(Keys.Up))
                            return true;
                    }

                    return InputManager.Keyboard.KeyDown(GetKeyboardKey(button));

                }
                else if (ControllerType == SPG_ControllerType.XBOX360)
                {
                    // AsDPadDown is true for every frame the left stick stays tilted in that
                    // direction, not only the first one.
                    return InputManager.Xbox360GamePads[0].LeftStick.AsDPadDown(Xbox360GamePad.DPadDirection.Up) ||
                        InputManager.Xbox360GamePads[0].ButtonDown(Xbox360GamePad.Button.DPadUp);
                }
                else if (ControllerType == SPG_ControllerType.GamePad)
                {
                    return _game_pad_list[0].StickUp() ||
                    _game_pad_list[0].ButtonDown(Buttons.DPadUp);
                }
            }
            else if (button == SPG_Buttons.Down)
            {
                if (ControllerType == SPG_ControllerType.MouseKeyboard)
                {
                    if (GetMouseKey(button) != SPG_MouseButtons.None)
                        return MouseButtonDown((Mouse.MouseButtons)GetMouseKey(button));
                    else
                    {

                        if (InputManager.Keyboard.KeyDown(Keys.Down))
                            return true;
                    }

                    return InputManager.Keyboard.KeyDown(GetKeyboardKey(button));

                }
                else if (ControllerType == SPG_ControllerType.XBOX360)
                {
                    return InputManager.Xbox360GamePads[0].LeftStick.AsDPadDown(Xbox360GamePad.DPadDirection.Down) ||
                          InputManager.Xbox360GamePads[0].ButtonDown(Xbox360GamePad.Button.DPadDown);
                }
                else if (ControllerType == SPG_ControllerType.GamePad)
                {
                    return _game_pad_list[0].StickDown() ||
                     _game_pad_list[0].ButtonDown(Buttons.DPadDown);
                }
            }
            else if (button == SPG_Buttons.Left)
            {
                if (ControllerType == SPG_ControllerType.MouseKeyboard)
                {
                    if (GetMouseKey(button) != SPG_MouseButtons.None)
                        return MouseButtonPushed((Mouse.MouseButtons)GetMouseKey(button));
                    else
                    {

                        if (InputManager.Keyboard.KeyDown(Keys.Left))
                            return true;
                    }

                    return InputManager.Keyboard.KeyDown(GetKeyboardKey(button));

                }
                else if (ControllerType == SPG_ControllerType.XBOX360)
                {
                    return InputManager.Xbox360GamePads[0].LeftStick.AsDPadDown(Xbox360GamePad.DPadDirection.Left) ||
                           InputManager.Xbox360GamePads[0].ButtonDown(Xbox360GamePad.Button.DPadLeft);
                }
                else if (ControllerType == SPG_ControllerType.GamePad)
                {
                    return _game_pad_list[0].StickLeft() ||
                           _game_pad_list[0].ButtonDown(Buttons.DPadLeft);
                }
            }
            else if (button == SPG_Buttons.Right)
            {
                if (ControllerType == SPG_ControllerType.MouseKeyboard)
                {
                    if (GetMouseKey(button) != SPG_MouseButtons.None)
                        return MouseButtonDown((Mouse.MouseButtons)GetMouseKey(button));
                    else
                    {

                        if (InputManager.Keyboard.KeyDown(Keys.Right))
                            return true;
                    }

                    return InputManager.Keyboard.KeyDown(GetKeyboardKey(button));

                }
                else if (ControllerType == SPG_ControllerType.XBOX360)
                {
                    return InputManager.Xbox360GamePads[0].LeftStick.AsDPadDown(Xbox360GamePad.DPadDirection.Right) ||
                          InputManager.Xbox360GamePads[0].ButtonDown(Xbox360GamePad.Button.DPadRight);
                }
                else if (ControllerType == SPG_ControllerType.GamePad)
                {
                    return _game_pad_list[0].StickRight() ||
                           _game_pad_list[0].ButtonDown(Buttons.DPadRight);
                }
            }

            // Held state for all other actions. With the defaults, holding the left mouse button
            // keeps Fire true every frame.
            if (ControllerType == SPG_ControllerType.MouseKeyboard)
            {
                if (GetMouseKey(button) != SPG_MouseButtons.None)
                    return MouseButtonDown((Mouse.MouseButtons)GetMouseKey(button));

                return InputManager.Keyboard.KeyDown(GetKeyboardKey(button));
            }
            else if (ControllerType == SPG_ControllerType.XBOX360)
            {
                return InputManager.Xbox360GamePads[0].ButtonDown(GetX360Button(button));
            }
            else if (ControllerType == SPG_ControllerType.GamePad)
            {
                return _game_pad_list[0].ButtonDown(GetGamePadButton(button));
            }

            return false;
        }

        /// <summary>
        /// Has no direction special case, so the arrow keys and sticks never produce a release
        /// here; only the bound key or mouse button, or the fixed pad button, is checked.
        /// </summary>
        public bool ButtonReleased(SPG_Buttons button)
        {
            if (ControllerType == SPG_ControllerType.MouseKeyboard)
            {
                if (GetMouseKey(button) != SPG_MouseButtons.None)
                    return MouseButtonReleased((Mouse.MouseButtons)GetMouseKey(button));

                return InputManager.Keyboard.KeyReleased(GetKeyboardKey(button));
            }
            else if (ControllerType == SPG_ControllerType.XBOX360)
            {
                return InputManager.Xbox360GamePads[0].ButtonReleased(GetX360Button(button));
            }
            else if (ControllerType == SPG_ControllerType.GamePad)
            {
                return _game_pad_list[0].ButtonReleased(GetGamePadButton(button));
            }

            return false;
        }
        #endregion

        #region Renvoyer la valeur de la magnitude des sticks

        /// <summary>
        /// In keyboard mode, returns exactly 1 while any of the four bound movement keys is held
        /// and 0 otherwise; there is no scaling for diagonals, and the arrow keys are not counted.
        /// On pads, returns the stick's own length. An unknown controller type throws.
        /// </summary>
        public float RightStickMagnitude()
        {
            if (ControllerType == SPG_ControllerType.MouseKeyboard)
            {


                // Reads the same movement keys as LeftStickMagnitude, so in keyboard mode the two
                // methods always return the same value.
                if (InputManager.Keyboard.KeyDown(KeyUp.KeyButton) ||
                   InputManager.Keyboard.KeyDown(KeyDown.KeyButton) ||
                   InputManager.Keyboard.KeyDown(KeyRight.KeyButton) ||
                   InputManager.Keyboard.KeyDown(KeyLeft.KeyButton))
                {
                    return 1;
                }

                return 0.0f;
            }
            else if (ControllerType == SPG_ControllerType.XBOX360)
            {
                return (float)InputManager.Xbox360GamePads[0].RightStick.Magnitude;
            }
            else if (ControllerType == SPG_ControllerType.GamePad)
            {
                // The length of the vector returned by SmoothThumbSticksRight, the same vector
                // that RightStickPosition returns.
                return _game_pad_list[0].SmoothThumbSticksRight().Length();
            }

            throw new Exception("Invalid case");
        }

        /// <summary>
        /// The left-stick twin of RightStickMagnitude. In keyboard mode it returns 1 while a bound
        /// movement key is held and 0 otherwise; on pads it returns the left stick's length.
        /// </summary>
        public float LeftStickMagnitude()
        {
            if (ControllerType == SPG_ControllerType.MouseKeyboard)
            {
                if (InputManager.Keyboard.KeyDown(KeyUp.KeyButton) ||
                   InputManager.Keyboard.KeyDown(KeyDown.KeyButton) ||
                   InputManager.Keyboard.KeyDown(KeyRight.KeyButton) ||
                   InputManager.Keyboard.KeyDown(KeyLeft.KeyButton))
                {
                    return 1;
                }

                return 0.0f;
            }
            else if (ControllerType == SPG_ControllerType.XBOX360)
            {
                return (float)InputManager.Xbox360GamePads[0].LeftStick.Magnitude;
            }
            else if (ControllerType == SPG_ControllerType.GamePad)
            {
                return _game_pad_list[0].SmoothThumbSticksLeft().Length();
            }

            throw new Exception("Invalid case");
        }

        #endregion

        #region Renvoyer la position des sticks

        /// <summary>
        /// There is no keyboard branch, so calling this in MouseKeyboard mode throws; callers must
        /// check IsMouseKeyboardControl first.
        /// </summary>
        public Microsoft.Xna.Framework.Vector2 RightStickPosition()
        {
            if (ControllerType == SPG_ControllerType.XBOX360)
            {
                return InputManager.Xbox360GamePads[0].RightStick.Position;

            }
            else if (ControllerType == SPG_ControllerType.GamePad)
            {
                return _game_pad_list[0].SmoothThumbSticksRight();
            }

            throw new Exception("Invalid case");
        }

        /// <summary>
        /// Throws in keyboard mode for the same reason as RightStickPosition.
        /// </summary>
        public Microsoft.Xna.Framework.Vector2 LeftStickPosition()
        {
            if (ControllerType == SPG_ControllerType.XBOX360)
            {
                return InputManager.Xbox360GamePads[0].LeftStick.Position;

            }
            else if (ControllerType == SPG_ControllerType.GamePad)
            {
                return _game_pad_list[0].SmoothThumbSticksLeft();
            }

            throw new Exception("Invalid case");
        }

        #endregion

        #region Renvoyer la valeur d'angle des sticks
        /// <summary>
        /// Returns radians from Atan2(y, x), in the range -π..π and measured counterclockwise from
        /// +X, since Update flips Y to grow upward. For example, a stick pushed straight up, (0,
        /// 1), gives π/2, and one pushed left, (-1, 0), gives π. It throws in keyboard mode.
        /// </summary>
        public float RightStickAngle()
        {
            if (ControllerType == SPG_ControllerType.XBOX360)
            {
                return (float)InputManager.Xbox360GamePads[0].RightStick.Angle;

            }
            else if (ControllerType == SPG_ControllerType.GamePad)
            {
                // Reads the raw ThumbSticks value rather than the smoothed one that
                // RightStickPosition uses. For a non-zero vector, normalizing does not change the
                // angle Atan2 returns.
                var v = _game_pad_list[0].ThumbSticks.Right;
                v.Normalize();
                return (float)System.Math.Atan2(v.Y, v.X);
            }

            throw new Exception("Invalid case");
        }

        /// <summary>
        /// The left-stick twin of RightStickAngle, with the same range and convention.
        /// </summary>
        public float LeftStickAngle()
        {
            if (ControllerType == SPG_ControllerType.XBOX360)
            {
                return (float)InputManager.Xbox360GamePads[0].LeftStick.Angle;

            }
            else if (ControllerType == SPG_ControllerType.GamePad)
            {
                var v = _game_pad_list[0].ThumbSticks.Left;
                v.Normalize();
                return (float)System.Math.Atan2(v.Y, v.X);
            }

            throw new Exception("Invalid case");
        }

        #endregion

        #region Renvoyer la valeur du trigger

        /// <summary>
        /// On an Xbox pad this is FlatRedBall's analog trigger value. On a DirectInput pad it is
        /// the 0 or 1 that Update built from the trigger button, so partial presses are not
        /// visible.
        /// </summary>
        public float RightTriggerPosition()
        {
            if (ControllerType == SPG_ControllerType.XBOX360)
            {
                return InputManager.Xbox360GamePads[0].RightTrigger.Position;

            }
            else if (ControllerType == SPG_ControllerType.GamePad)
            {
                return _game_pad_list[0].Triggers.Right;
            }

            throw new Exception("Invalid case");
        }

        public float LeftTriggerPosition()
        {
            if (ControllerType == SPG_ControllerType.XBOX360)
            {
                return InputManager.Xbox360GamePads[0].LeftTrigger.Position;

            }
            else if (ControllerType == SPG_ControllerType.GamePad)
            {
                return _game_pad_list[0].Triggers.Left;
            }

            throw new Exception("Invalid case");
        }

        #endregion

        #region Vérifier la position du curseur

        /// <summary>
        /// pos is the rectangle's centre, and the tests are strict, so a cursor exactly on an edge
        /// is outside. For example, pos (100, 50) with width 40 and height 20 accepts X in (80,
        /// 120) and Y in (40, 60).
        /// </summary>
        public bool IsInRectangle(Vector2 pos, float width, float height)
        {
            return MouseCursor.Position.X > pos.X - 0.5f * width && MouseCursor.Position.X < pos.X + 0.5f * width &&
                   MouseCursor.Position.Y > pos.Y - 0.5f * height && MouseCursor.Position.Y < pos.Y + 0.5f * height;
        }

        /// <summary>
        /// Compares squared distances to avoid a square root, and the boundary is excluded. For
        /// example, with centre (0, 0) and radius 5, a cursor at (3, 4) has a squared distance of
        /// 25, which is not below 25, so the result is false.
        /// </summary>
        public bool IsInCircle(Vector2 center, float radius)
        {
            Vector2 position = MouseCursor.Position;
            return ((position.X - center.X) * (position.X - center.X) + (position.Y - center.Y) * (position.Y - center.Y) < radius * radius);
        }
        #endregion

        #region Fonctions pour HUD Sprite

        #region Mouse Cursor
        /// <summary>
        /// The hit box is the sprite's UV size multiplied by its scale, centred on RealPosition
        /// shifted by 5 on Y, and tested with the same strict bounds as IsInRectangle. For example,
        /// a UV width of 0.5 with a scale X of 200 gives a width of 100, so the box spans 50 either
        /// side of the centre.
        /// </summary>
        public bool IsMouseCursorOverSprite(HUD_Sprite sprite)
        {
            //On récupère largeur et hauteur de l'objet
            float width = sprite.DrawableBatch.UV.Width * sprite.Scale.X;
            float height = sprite.DrawableBatch.UV.Height * sprite.Scale.Y;

            Vector2 pos = new Vector2(sprite.RealPosition.X, sprite.RealPosition.Y);

            pos.Y += 5; //auto ajustage parce qu'erreur de fred


            return MouseCursor.Position.X > pos.X - 0.5f * width && MouseCursor.Position.X < pos.X + 0.5f * width &&
                   MouseCursor.Position.Y > pos.Y - 0.5f * height && MouseCursor.Position.Y < pos.Y + 0.5f * height;

        }

        /// <summary>
        /// Measures the sprite's text with HUDManager.HUD_Font_14 and shifts the position down by
        /// 10 on Y. Centred text gets a box centred on that point; otherwise the point is the box's
        /// top-left corner. For example, a size of (60, 20) at (100, 50) becomes (100, 60) after
        /// the shift: the centred box spans X 70..130 and Y 50..70, and the uncentred one spans X
        /// 100..160 and Y 60..80.
        /// </summary>
        public bool IsMouseCursorOverText(HUD_Sprite sprite)
        {
            //on récupère taille du texte

            Vector2 size = HUDManager.HUD_Font_14.MeasureString(sprite.Text);

            Vector2 pos = new Vector2(sprite.RealPosition.X, sprite.RealPosition.Y);
            float offset = 10;

            pos.Y += offset; //auto ajustage parce qu'erreur de fred

            if (sprite.TextCentered)
                return MouseCursor.Position.X > pos.X - 0.5f * size.X && MouseCursor.Position.X < pos.X + 0.5f * size.X &&
                       MouseCursor.Position.Y > pos.Y - 0.5f * size.Y && MouseCursor.Position.Y < pos.Y + 0.5f * size.Y;
            else
                return MouseCursor.Position.X > pos.X && MouseCursor.Position.X < pos.X + size.X &&
                       MouseCursor.Position.Y > pos.Y && MouseCursor.Position.Y < pos.Y + size.Y;
        }

        #endregion
        #endregion

        #region Position & Utilisation du curseur

        /// <summary>
        /// The default argument is true, so calling it with no argument shows the cursor; pass
        /// false to hide it.
        /// </summary>
        public void DrawMouseCursor(bool draw = true)
        {
            MouseCursor.DrawCursor = draw;
        }

        public void SetMouseSensitivity(float sensitivity)
        {
            MouseCursor.Sensitivity = sensitivity;
        }

        #region Méthodes Clavier

        /// <summary>
        /// ZoomIn and ZoomOut are answered before GetKeyboardKey, which has no case for them and
        /// would throw. Otherwise the bound key is shown when it is not None, for example "[Z]" for
        /// Up. With Keys.None on the keyboard side, the mouse name is returned instead, so Fire
        /// with the defaults returns the Strings.MouseWheelDown entry for the left button.
        /// </summary>
        public string GetKeyName(SPG_Buttons button)
        {
            if (button == SPG_Buttons.ZoomIn)
            {
                return Strings.MouseWheelUp;
            }
            else if (button == SPG_Buttons.ZoomOut)
            {
                return Strings.MouseWheelDown;
            }

            var keyboardKey = GetKeyboardKey(button);

            if (keyboardKey != Keys.None)
                return "[" + keyboardKey.ToString() + "]";
            else
                return GetMouseButtonName(GetMouseKey(button));
        }

        /// <summary>
        /// Formats any key the same way GetKeyName formats a bound one, for example "[F3]".
        /// </summary>
        public string GetKeyBoardKeyName(Keys key)
        {
            return "[" + key.ToString() + "]";
        }

        #endregion

        /// <summary>
        /// Renvoit la touche pressée sur le clavier. Renvoit Keys.None si aucune touche enfoncée
        /// </summary>
        /// <returns></returns>
        public Microsoft.Xna.Framework.Input.Keys GetKeyboardKeyPushed()
        {
            // Reads XNA's keyboard state directly instead of FlatRedBall's, so it reports keys
            // held now rather than keys pushed this frame.
            var pressedKeys = Microsoft.Xna.Framework.Input.Keyboard.GetState().GetPressedKeys();

            // Only the first pressed key is examined. If that key is Enter, KeyNone's key is
            // returned even when other keys are also down.
            if (pressedKeys.Length > 0 && pressedKeys[0] != Keys.Enter)
            {
                return pressedKeys[0];
            }

            return KeyNone.KeyButton;
        }

        #region Methodes de comparaisons

        /// <summary>
        /// Renvoit si la touche est déjà assigné à une action ou non. Permet de vérifier si le binding est possible ou non
        /// </summary>
        /// <param name="key"></param>
        /// <param name="input"></param>
        /// <returns></returns>
        public bool IsKeyAlreadyAssign(Keys key, SPG_MouseKeyboardInput input)
        {
            #region Input générales incorrectes
            // Enter and Escape are refused for every slot, even slots that are not checked against
            // any other binding.
            if (key == Keys.Enter)
            {
                return true;        //La touche entrée est invalide
            }
            if (key == Keys.Escape)
            {
                return true;        //La touche entré est invalide
            }



            #endregion


            #region Déplacements

            // A movement slot may not take the key of the camera rotations, Rank, any weapon,
            // Fire, boost or grab. It also may not take the arrow keys or bound keys of the other
            // three directions. The arrow for its own direction is allowed.
            if (input == KeyDown || input == KeyUp || input == KeyLeft || input == KeyRight)  //Déplacements
            {


                // With the defaults, these are F1, F2 and F3 after RefreshKeysFromBindings, so a
                // direction cannot be moved onto the camera or Rank keys.
                if (key == KeyCamRotateLeft.KeyButton)
                {
                    return true;        //Cam rotate left
                }
                if (key == KeyCamRotateRight.KeyButton)
                {
                    return true;        //Cam rotate right
                }
                if (key == KeyRank.KeyButton)
                {
                    return true;        //Rank
                }

                if (key == KeyWeapon1.KeyButton)
                {
                    return true;        //Weapon1
                }
                if (key == KeyWeapon2.KeyButton)
                {
                    return true;        //Weapon2
                }
                if (key == KeyWeapon3.KeyButton)
                {
                    return true;        //Weapon3
                }
                if (key == KeyWeapon4.KeyButton)
                {
                    return true;        //Weapon4
                }
                if (key == KeyFire.KeyButton)
                {
                    return true;        //Fire
                }


                if (key == KeyFredBoost.KeyButton)
                {
                    return true;        //Fred boost
                }
                if (key == KeyFredGrab.KeyButton)
                {
                    return true;        //Fred grab
                }

                if (input == KeyUp)   //Déplacements
                {
                    if (key == Keys.Down)
                    {
                        return true;        //Down de base de déplacement
                    }
                    if (key == Keys.Left)
                    {
                        return true;        //Left de base de déplacement
                    }
                    if (key == Keys.Right)
                    {
                        return true;        //Right de base de déplacement
                    }


                    if (key == KeyDown.KeyButton)
                    {
                        return true;        //Down
                    }
                    if (key == KeyLeft.KeyButton)
                    {
                        return true;        //Left
                    }
                    if (key == KeyRight.KeyButton)
                    {
                        return true;        //Right
                    }
                }
                else if (input == KeyDown)
                {
                    if (key == Keys.Up)
                    {
                        return true;        //Up 
                    }
                    if (key == Keys.Left)
                    {
                        return true;//Left 
                    }
                    if (key == Keys.Right)
                    {
                        return true;        //Right 
                    }

                    if (key == KeyUp.KeyButton)
                    {
                        return true;        //Up
                    }
                    if (key == KeyLeft.KeyButton)
                    {
                        return true;        //Left
                    }
                    if (key == KeyRight.KeyButton)
                    {
                        return true;        //Right
                    }
                }
                else if (input == KeyLeft)
                {
                    if (key == Keys.Up)
                    {
                        return true;    //Up 
                    }
                    if (key == Keys.Down)
                    {
                        return true;//Down 
                    }
                    if (key == Keys.Right)
                    {
                        return true;        //Right 
                    }

                    if (key == KeyUp.KeyButton)
                    {
                        return true;        //Up
                    }
                    if (key == KeyDown.KeyButton)
                    {
                        return true;        //Down
                    }
                    if (key == KeyRight.KeyButton)
                    {
                        return true;        //Right
                    }
                }
                else if (input == KeyRight)
                {
                    if (key == Keys.Up)
                    {
                        return true;        //Up
                    }
                    if (key == Keys.Down)
                    {
                        return true;//Down
                    }
                    if (key == Keys.Left)
                    {
                        return true;//Left
                    }

                    if (key == KeyUp.KeyButton)
                    {
                        return true;        //Up
                    }
                    if (key == KeyDown.KeyButton)
                    {
                        return true;        //Down
                    }
                    if (key == KeyLeft.KeyButton)
                    {
                        return true;        //Left
                    }
                }
            }

            #endregion

            #region Weapon
            // The weapon and Fire slots refuse all four arrow keys, every bound movement key, and
            // each other's keys. For example, moving KeyWeapon1 to Keys.E while Weapon3 still
            // holds E returns true.
            if (input == KeyWeapon1 || input == KeyWeapon2 || input == KeyWeapon3 || input == KeyWeapon4 ||
                input == KeyFire) //Weapon
            {
                if (key == Keys.Up)
                {
                    return true;    //Up de base de déplacement
                }
                if (key == Keys.Down)
                {
                    return true;//Down de base de déplacement
                }
                if (key == Keys.Left)
                {
                    return true;//left de base de déplacement
                }
                if (key == Keys.Right)
                {
                    return true;//right de base de déplacement
                }


                if (key == KeyUp.KeyButton)
                {
                    return true;    //Up
                }
                if (key == KeyDown.KeyButton)
                {
                    return true;//Down
                }
                if (key == KeyLeft.KeyButton)
                {
                    return true;//left
                }
                if (key == KeyRight.KeyButton)
                {
                    return true;//right
                }




                if (input == KeyWeapon1)    //Weapon 1
                {
                    if (key == KeyWeapon2.KeyButton)
                    {
                        return true;        //Weap2
                    }
                    if (key == KeyWeapon3.KeyButton)
                    {
                        return true;//Weap3
                    }
                    if (key == KeyWeapon4.KeyButton)
                    {
                        return true;        //Weap4
                    }
                    if (key == KeyFire.KeyButton)
                    {
                        return true;//Fire
                    }
                }
                if (input == KeyWeapon2)    //Weapon 2
                {
                    if (key == KeyWeapon1.KeyButton)
                    {
                        return true;        //Weap1
                    }
                    if (key == KeyWeapon3.KeyButton)
                    {
                        return true;//Weap3
                    }
                    if (key == KeyWeapon4.KeyButton)
                    {
                        return true;    //Weap4
                    }
                    if (key == KeyFire.KeyButton)
                    {
                        return true;            //Fire
                    }
                }
                if (input == KeyWeapon3)    //Weapon 3
                {
                    if (key == KeyWeapon1.KeyButton)
                    {
                        return true;        //Weap1
                    }
                    if (key == KeyWeapon2.KeyButton)
                    {
                        return true;//2
                    }
                    if (key == KeyWeapon4.KeyButton)
                    {
                        return true;//4
                    }
                    if (key == KeyFire.KeyButton)
                    {
                        return true;    //Fire
                    }
                }
                if (input == KeyWeapon4)    //Weapon 4
                {
                    if (key == KeyWeapon1.KeyButton)
                    {
                        return true;//1
                    }
                    if (key == KeyWeapon2.KeyButton)
                    {
                        return true;//2
                    }
                    if (key == KeyWeapon3.KeyButton)
                    {
                        return true;//3
                    }
                    if (key == KeyFire.KeyButton)
                    {
                        return true;//Fire
                    }

                }
                if (input == KeyFire)        //Fire
                {
                    if (key == KeyWeapon1.KeyButton)
                    {
                        return true;//1
                    }
                    if (key == KeyWeapon2.KeyButton)
                    {
                        return true;//2
                    }
                    if (key == KeyWeapon3.KeyButton)
                    {
                        return true;//3
                    }
                    if (key == KeyWeapon4.KeyButton)
                    {
                        return true;//4
                    }
                }

            }

            #endregion

            #region Grab

            // Boost and grab refuse the arrow keys and bound movement keys, and each refuses the
            // other's key. They are not compared with the weapons or Fire, so sharing a key with
            // those slots is allowed here.
            if (input == KeyFredBoost || input == KeyFredGrab)        //Boost / Grab
            {
                if (key == Keys.Up)
                {
                    return true;        //Up
                }
                if (key == Keys.Down)
                {
                    return true;//Down
                }
                if (key == Keys.Left)
                {
                    return true;//Left
                }
                if (key == Keys.Right)
                {
                    return true;//Right
                }


                if (key == KeyUp.KeyButton)
                {
                    return true;        //Up
                }
                if (key == KeyDown.KeyButton)
                {
                    return true;//Down
                }
                if (key == KeyLeft.KeyButton)
                {
                    return true;//Left
                }
                if (key == KeyRight.KeyButton)
                {
                    return true;//Right
                }

                if (input == KeyFredBoost)
                {
                    if (key == KeyFredGrab.KeyButton)
                    {
                        return true;        //Grab
                    }
                }
                else if (input == KeyFredGrab)
                {
                    if (key == KeyFredBoost.KeyButton)
                    {
                        return true;        //Boost
                    }
                }

            }

            #endregion

            // Any slot outside the movement, weapon, Fire, boost and grab groups, such as KeyValid
            // or KeyRepairKit, is only refused for Enter and Escape.
            return false;

        }

        /// <summary>
        /// Vérifie si le bouton de souris est déjà utilisé ou non. Renvoit vrai s'il existe.
        /// </summary>
        /// <param name="button"></param>
        /// <param name="input"></param>
        /// <returns></returns>
        public bool IsMouseButtonKeyAlreadyAssign(SPG_MouseButtons button, SPG_MouseKeyboardInput input)
        {
            // Movement slots refuse every mouse button, so directions can only be bound to keys.
            if (input == KeyDown || input == KeyUp || input == KeyLeft || input == KeyRight)  //Déplacements
            {
                return true;
            }

            #region Weapon


            // Example with the defaults: moving Weapon1 to RightButton returns true because
            // Weapon4 holds it, and moving Weapon1 to LeftButton returns true because Fire holds
            // it.
            if (input == KeyWeapon1 || input == KeyWeapon2 || input == KeyWeapon3 || input == KeyWeapon4 || input == KeyFire) //Weapon
            {

                if (button == KeyUp.MouseButton)
                {
                    return true;    //Up
                }
                if (button == KeyDown.MouseButton)
                {
                    return true;//Down
                }
                if (button == KeyLeft.MouseButton)
                {
                    return true;//left
                }
                if (button == KeyRight.MouseButton)
                {
                    return true;//right
                }




                if (input == KeyWeapon1)    //Weapon 1
                {
                    if (button == KeyWeapon2.MouseButton)
                    {
                        return true;        //Weap2
                    }
                    if (button == KeyWeapon3.MouseButton)
                    {
                        return true;//Weap3
                    }
                    if (button == KeyWeapon4.MouseButton)
                    {
                        return true;        //Weap4
                    }
                    if (button == KeyFire.MouseButton)
                    {
                        return true;//Fire
                    }
                }
                if (input == KeyWeapon2)    //Weapon 2
                {
                    if (button == KeyWeapon1.MouseButton)
                    {
                        return true;        //Weap1
                    }
                    if (button == KeyWeapon3.MouseButton)
                    {
                        return true;//Weap3
                    }
                    if (button == KeyWeapon4.MouseButton)
                    {
                        return true;    //Weap4
                    }
                    if (button == KeyFire.MouseButton)
                    {
                        return true;            //Fire
                    }
                }
                if (input == KeyWeapon3)    //Weapon 3
                {
                    if (button == KeyWeapon1.MouseButton)
                    {
                        return true;        //Weap1
                    }
                    if (button == KeyWeapon2.MouseButton)
                    {
                        return true;//2
                    }
                    if (button == KeyWeapon4.MouseButton)
                    {
                        return true;//4
                    }
                    if (button == KeyFire.MouseButton)
                    {
                        return true;    //Fire
                    }
                }
                if (input == KeyWeapon4)    //Weapon 4
                {
                    if (button == KeyWeapon1.MouseButton)
                    {
                        return true;//1
                    }
                    if (button == KeyWeapon2.MouseButton)
                    {
                        return true;//2
                    }
                    if (button == KeyWeapon3.MouseButton)
                    {
                        return true;//3
                    }
                    if (button == KeyFire.MouseButton)
                    {
                        return true;//Fire
                    }

                }
                if (input == KeyFire)        //Fire
                {
                    if (button == KeyWeapon1.MouseButton)
                    {
                        return true;//1
                    }
                    if (button == KeyWeapon2.MouseButton)
                    {
                        return true;//2
                    }
                    if (button == KeyWeapon3.MouseButton)
                    {
                        return true;//3
                    }
                    if (button == KeyWeapon4.MouseButton)
                    {
                        return true;//4
                    }
                }

            }

            #endregion

            // Boost and grab refuse the movement slots' mouse buttons and each other's; they are
            // not compared with the weapons or Fire.
            if (input == KeyFredBoost || input == KeyFredGrab)        //Boost / Grab
            {
                if (button == KeyUp.MouseButton)
                {
                    return true;        //Up
                }
                if (button == KeyDown.MouseButton)
                {
                    return true;//Down
                }
                if (button == KeyLeft.MouseButton)
                {
                    return true;//Left
                }
                if (button == KeyRight.MouseButton)
                {
                    return true;//Right
                }

                if (input == KeyFredBoost)
                {
                    if (button == KeyFredGrab.MouseButton)
                    {
                        return true;        //Grab
                    }
                }
                else if (input == KeyFredGrab)
                {
                    if (button == KeyFredBoost.MouseButton)
                    {
                        return true;        //Boost
                    }
                }

            }

            return false;
        }
        #endregion

        /// <summary>
        /// Freeze ou non le curseur
        /// </summary>
        /// <param name="freeze"></param>
        public void FreezeCursor(bool freeze)
        {
            MouseCursor.Freeze = freeze;
        }


        #endregion

        public static bool SpamInput;
    }
}
