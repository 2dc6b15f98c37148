/*
 * Holds the game's process-wide state, reached through the static Instance: the live and
 * checkpoint player data, the options, the arcade records and the end-of-run counters. Saving
 * starts in InitiateSave, runs through a storage-device selector callback into
 * FillCompleteSaveDatas, which copies live objects into the XML-serializable CompleteSave tree,
 * and then writes that tree to one file. Loading runs the other way, through LoadFromDevice,
 * LoadFromCompleteSaveDatas and LoadStorySave, and then reports to SplashScreen. The serializable
 * types use jagged arrays and name strings, while PlayerDatas uses rectangular grids, lists and
 * item objects, so each direction converts between them. FinishArcade places a finished arcade run
 * in a per-level local table and, when a network is up, submits its build; static helpers map
 * screens to modes, ranks to texture rectangles and bonus-action indices to values and localized
 * texts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using System.Xml.Serialization;
using IxnoVik.Screens;
using Microsoft.Xna.Framework;
using System.Net.NetworkInformation;
using IxnoVik.Entities.ItemManagement.Upgrades;
using IxnoVik.Entities.Shop;
using FlatRedBall;
using FlatRedBall.Input;
using IxnoVik.Entities.ItemManagement.Items;
using IxnoVik.GraphicEngine.DrawableBatches;
using IxnoVik.GraphicEngine;
using System.Threading;
using System.Globalization;
using IxnoVik.Locales;
using IxnoVik.HUD;

namespace IxnoVik.GlobalDataClasses
{
    public class GlobalDatas
    {
        /// <summary>
        /// Player settings kept as a value type, so assigning it between OptionsDatas and
        /// CompleteSave.OptionsSave copies every field rather than sharing one object. ResetOptions
        /// writes the defaults and ApplyOptions pushes the values into the game.
        /// </summary>
        public struct OptionsSave
        {
            public int MusicVolume;
            public int SFXVolume;
            /// <summary>
            /// Percentage: ApplyOptions multiplies it by 0.01, so the default 100 gives a cursor
            /// sensitivity of 1.0 and 50 gives 0.5.
            /// </summary>
            public int MouseSensitivity;
            public int Contrast;
            public int Brightness;
            public bool FullScreen;
            public bool Vibration;
            public bool TextureQuality;
            public int ShadowQuality;
            public bool AAQuality;
            /// <summary>
            /// Two-letter ISO language code. Only when it is null or empty does ApplyOptions
            /// replace it with the thread culture's code, and then with "en" if that code is not
            /// en, fr, pt, pl or ru.
            /// </summary>
            public string Language;
        }

        /// <summary>
        /// Name of the stage screen. FillSaveDatas writes it into every SaveGame, and
        /// LoadFromSaveDatas overwrites it on each call, so after LoadStorySave it holds the quick
        /// save's stage, since that one is loaded second.
        /// </summary>
        public String CurrentStage = "Stage2Screen";
        /// <summary>
        /// Both SaveToDevice and LoadFromDevice open this container by name, so renaming it makes
        /// existing saves unreachable.
        /// </summary>
        String containerName = "HexodiusStorage";
        /// <summary>
        /// A single file carries all three story slots, the arcade records, the input bindings and
        /// the options; every save rewrites the whole file.
        /// </summary>
        String filename = "Hexodius_save.sav"; //Main save

        //Save data that will be serialized into XML
        public class SaveGame
        {
            /// <summary>
            /// Public fields of plain types, because XmlSerializer writes public fields and needs
            /// the parameterless constructor below. It builds that default object first and then
            /// overwrites the members it finds in the XML.
            /// </summary>
            public String CurrentStage;
            public int CurrentScore;
            public int CurrentMoney;
            public int CurrentKeys;
            public int NbRoomCompleted;
            public int CurrentRepairKits;
            public int MaxLives;
            public int NbLives;
            /// <summary>
            /// A QuickSave value of -1 means "no quick save in this slot": CompleteSave sets it for
            /// new slots, and LoadFromDevice tells SplashScreen whether it is above -1.
            /// </summary>
            public float MazePositionX;
            public float MazePositionY;
            /// <summary>
            /// XmlSerializer cannot write rectangular bool[,] arrays, so the three maze grids are
            /// stored jagged here and converted to and from PlayerDatas' rectangular grids in
            /// FillSaveDatas and LoadFromSaveDatas.
            /// </summary>
            public bool[][] LockedCells;
            public bool[][] RevealedCells;
            public bool[][] ActivatedCells;
            /// <summary>
            /// One rank character per stage; 'G' is the default, which the rank UV helpers treat
            /// like any unlisted character.
            /// </summary>
            public char[] StageRanks;
            public bool MovingSwitch; //Unlocked by doing lv1
            public bool BlockSwitch; //Unlocked by doing lv2
            public bool LifePartObtained;
            public bool ScanObtained;

            /// <summary>
            /// Stored as int and cast to and from the Difficulty enum, so reordering that enum
            /// changes what old saves load as.
            /// </summary>
            public int Difficulty;

            public bool IsTutoPassed;
            public bool IsShopTutoPassed;
            public bool TutoFlagPassed;
            public bool TutoOrderPassed;

            public bool MoneyAndFlagAvailable;
            public bool NewItemsInShop;

            /// <summary>
            /// Seconds of play, accumulated per frame by Update and carried across saves.
            /// </summary>
            public float TimeElapsed;

            /// <summary>
            /// Room score slots; on load any entry whose X is -1 is treated as a placeholder and
            /// dropped.
            /// </summary>
            public RoomScore[] RoomScores;
            public String[] UnlockedItems;
            public String[] UnlockedUpgrades;
            public String[] EquipedItems;
            public String[] EquipedUpgrades;
            /// <summary>
            /// Parallel to EquipedItems: slot i's item gets UnlockedIndex[i] on load, and -1 goes
            /// with an empty slot.
            /// </summary>
            public int[] UnlockedIndex;
            public String[] EnemiesEncountered;

            /// <summary>
            /// Builds a fresh, empty story save. It runs both for new slots and inside
            /// XmlSerializer before file values replace these defaults.
            /// </summary>
            public SaveGame()
            {
                // Twenty placeholder room scores at (-1, -1) with rank 'G'. LoadFromSaveDatas
                // skips them because X is -1, so they never reach the player's list.
                RoomScores = new RoomScore[20];
                for (int i = 0; i < 20; ++i)
                {
                    RoomScores[i].X = -1;
                    RoomScores[i].Y = -1;
                    RoomScores[i].Rank = 'G';
                }
                // An empty string marks an empty equip slot; the load code compares against ""
                // rather than null.
                EquipedItems = new String[PlayerDatas.NUMBER_OF_ITEMS];
                for (int i = 0; i < PlayerDatas.NUMBER_OF_ITEMS; ++i)
                    EquipedItems[i] = "";
                EquipedUpgrades = new String[PlayerDatas.NUMBER_OF_UPGRADES];
                for (int i = 0; i < PlayerDatas.NUMBER_OF_UPGRADES; ++i)
                    EquipedUpgrades[i] = "";
                UnlockedItems = new String[20];
                for (int i = 0; i < 20; ++i)
                    UnlockedItems[i] = "";
                EquipedUpgrades = new String[PlayerDatas.NUMBER_OF_UPGRADES];
                for (int i = 0; i < PlayerDatas.NUMBER_OF_UPGRADES; ++i)
                    EquipedUpgrades[i] = "";
                // -1 pairs with the empty names above, matching what FillSaveDatas writes for an
                // unequipped slot.
                UnlockedIndex = new int[PlayerDatas.NUMBER_OF_ITEMS];
                for (int i = 0; i < PlayerDatas.NUMBER_OF_ITEMS; ++i)
                    UnlockedIndex[i] = -1;
                // Thirty empty enemy names; LoadFromSaveDatas only adds entries that are not "".
                EnemiesEncountered = new string[30];
                for (int i = 0; i < 30; ++i)
                    EnemiesEncountered[i] = "";

                StageRanks = new char[7];
                for (int i = 0; i < 7; i++)
                    StageRanks[i] = 'G';

                // 30 by 30 grids filled with true. FillSaveDatas replaces each of them only when
                // the matching PlayerDatas grid is not null.
                LockedCells = new bool[30][];
                for (int i = 0; i < 30; i++)
                {
                    LockedCells[i] = new bool[30];
                    for (int j = 0; j < 30; j++)
                    {
                        LockedCells[i][j] = true;
                    }
                }

                RevealedCells = new bool[30][];
                for (int i = 0; i < 30; i++)
                {
                    RevealedCells[i] = new bool[30];
                    for (int j = 0; j < 30; j++)
                    {
                        RevealedCells[i][j] = true;
                    }
                }

                ActivatedCells = new bool[30][];
                for (int i = 0; i < 30; i++)
                {
                    ActivatedCells[i] = new bool[30];
                    for (int j = 0; j < 30; j++)
                    {
                        ActivatedCells[i][j] = true;
                    }
                }
            }
        }

        /// <summary>
        /// Arcade progress shared by all story slots. Its equip arrays store names and indices;
        /// ArcadeScores holds one local leaderboard per level.
        /// </summary>
        public class ArcadeSave
        {
            public bool BossRushUnlocked;

            public String[] ArcadeEquipedItems;
            public String[] ArcadeEquipedUpgrades;
            public int[] ArcadeUnlockedIndex;

            /// <summary>
            /// Seven tables, indexed by the level passed to FinishArcade. Each table holds
            /// NB_RANKS_DISPLAYED entries spread across four parallel arrays, and position j means
            /// the same run in all four.
            /// </summary>
            public ArcadeScore[] ArcadeScores;

            /// <summary>
            /// One flag per BonusActionsType value below BA_Nb, indexed by the enum's integer
            /// value.
            /// </summary>
            public bool[] BonusActions;

            public ArcadeSave()
            {
                BossRushUnlocked = false;
                BonusActions = new bool[(int)BonusActionsType.BA_Nb];
                for(int i = 0; i < (int)BonusActionsType.BA_Nb; ++i)
                    BonusActions[i] = false;
                ArcadeScores = new ArcadeScore[7];
                for (int i = 0; i < 7; i++)
                {
                    ArcadeScores[i] = new ArcadeScore();
                    ArcadeScores[i].Rank = new char[LeaderboardsScreen.NB_RANKS_DISPLAYED];
                    ArcadeScores[i].Score = new int[LeaderboardsScreen.NB_RANKS_DISPLAYED];
                    ArcadeScores[i].Build = new byte[LeaderboardsScreen.NB_RANKS_DISPLAYED][];
                    ArcadeScores[i].Name = new string[LeaderboardsScreen.NB_RANKS_DISPLAYED];
                    for (int j = 0; j < LeaderboardsScreen.NB_RANKS_DISPLAYED; ++j)
                    {
                        ArcadeScores[i].Rank[j] = 'G';
                        // A score of -1 marks an unused entry. For level 6, FinishArcade treats
                        // any negative score as empty.
                        ArcadeScores[i].Score[j] = -1;
                        ArcadeScores[i].Name[j] = "GenericName";
                        // One byte per item slot and per upgrade slot. 255 means empty; any other
                        // value is a position in the shop weapon or upgrade list, as FinishArcade
                        // writes it.
                        ArcadeScores[i].Build[j] = new byte[PlayerDatas.NUMBER_OF_ITEMS + PlayerDatas.NUMBER_OF_UPGRADES];
                        for (int k = 0; k < PlayerDatas.NUMBER_OF_ITEMS + PlayerDatas.NUMBER_OF_UPGRADES; ++k)
                            ArcadeScores[i].Build[j][k] = 255;
                    }
                }
                // Level 0's top entry starts at 0 instead of -1, so a new run there must score
                // above 0 to be recorded. Other levels only need to beat -1.
                ArcadeScores[0].Score[0] = 0; // UNLOCK thing


                ArcadeEquipedItems = new String[PlayerDatas.NUMBER_OF_ITEMS];
                ArcadeUnlockedIndex = new int[PlayerDatas.NUMBER_OF_ITEMS];
                for (int i = 0; i < PlayerDatas.NUMBER_OF_ITEMS; ++i)
                {
                    ArcadeEquipedItems[i] = "";
                    ArcadeUnlockedIndex[i] = -1;
                }
                ArcadeEquipedUpgrades = new String[PlayerDatas.NUMBER_OF_UPGRADES];
                for (int i = 0; i < PlayerDatas.NUMBER_OF_UPGRADES; ++i)
                    ArcadeEquipedUpgrades[i] = "";
            }

        }

        /// <summary>
        /// One story slot: the state at the last checkpoint and the latest live state, both saved
        /// together by FillCompleteSaveDatas.
        /// </summary>
        public class StorySave
        {
            public SaveGame CheckpointSave;
            public SaveGame QuickSave;

            public StorySave()
            {
                CheckpointSave = new SaveGame();
                QuickSave = new SaveGame();
            }
        }

        /// <summary>
        /// Root object written to the file. Bindings and options are taken from the live game on
        /// every save.
        /// </summary>
        public class CompleteSave
        {
            public StorySave[] StorySaves;
            public ArcadeSave ArcadeSave;
            public InputBindingsSave BindingsSave;
            public OptionsSave OptionsSave;

            public CompleteSave()
            {
                // Three story slots, chosen by CurrentSaveIndex.
                StorySaves = new StorySave[3];
                for (int i = 0; i < StorySaves.Length; ++i )
                {
                    StorySaves[i] = new StorySave();
                    // Only QuickSave gets -1. An untouched slot therefore reports "no quick save"
                    // to SplashScreen, while its CheckpointSave keeps the default position 0.
                    StorySaves[i].QuickSave.MazePositionX = -1;
                    StorySaves[i].QuickSave.MazePositionY = -1;
                }

                ArcadeSave = new ArcadeSave();
            }
        }



        /// <summary>
        /// ApplyOptions reads the language through Instance rather than through this object, so
        /// Instance must point at this object before options are applied.
        /// </summary>
        public static GlobalDatas Instance { get; set; }

        /// <summary>
        /// Snapshot taken by ActivateCheckpoint and restored by LoadFromCheckpoint. Saved as the
        /// slot's CheckpointSave.
        /// </summary>
        public PlayerDatas CheckpointDatas { get { return _saved_player_datas; } }
        /// <summary>
        /// Live player state. Update adds elapsed time to it, and it is saved as the slot's
        /// QuickSave.
        /// </summary>
        public PlayerDatas CurrentDatas { get { return _current_player_datas; } }

        private PlayerDatas _saved_player_datas;
        private PlayerDatas _current_player_datas;

        /// <summary>
        /// Selects which StorySaves entry FillCompleteSaveDatas writes and LoadStorySave reads; it
        /// starts at 0.
        /// </summary>
        public int CurrentSaveIndex;

        public OptionsSave OptionsDatas;
        /// <summary>
        /// Replaced on load by the deserialized object itself, so after a load it is the same
        /// object as CompleteDatas.ArcadeSave.
        /// </summary>
        public ArcadeSave ArcadeDatas;
        /// <summary>
        /// Reference shop whose list positions are the byte codes stored in arcade builds by
        /// FinishArcade.
        /// </summary>
        private ShopLists _shop_lists;
        /// <summary>
        /// Most recently filled or loaded save tree; LoadFromDevice replaces it entirely.
        /// </summary>
        public CompleteSave CompleteDatas;

        /// <summary>
        /// HUD spinner shown while a save is in progress; the constructor creates and registers it.
        /// </summary>
        public SPG_SpriteDrawableBatch LoadingSprite
        {
            get { return _loading_sprite; }
            set { _loading_sprite = value; }
        }

        public GlobalDatas()
        {
            CurrentSaveIndex = 0;

            // Both player objects must exist before the reset calls below, which call Reset on
            // them.
            _current_player_datas = new PlayerDatas();
            _saved_player_datas = new PlayerDatas();

            CompleteDatas = new CompleteSave();

            // ResetOptions only fills OptionsDatas; nothing here calls ApplyOptions, so the game
            // keeps its own settings until a save is loaded.
            ResetOptions();
            ResetCurrentPlayerDatas();
            ResetStats();
            ResetCheckpointSave();
            ResetArcade();

            // The shop type is looked up by its full name at run time. If no type by that name is
            // found, Type.GetType returns null and Activator.CreateInstance throws, so renaming or
            // moving that class fails only when the game starts. The content manager is passed as
            // the single constructor argument.
            _shop_lists = (ShopLists)Activator.CreateInstance(Type.GetType("IxnoVik.Entities.Shop.Stage6ScreenShop"), new object[] { FlatRedBallServices.GlobalContentManager });
            // These appends set list positions. FinishArcade stores those positions in builds, so
            // reordering them changes what stored and submitted builds decode to.
            _shop_lists.ShopUpgrades.Add(new BigShootUpgrade(FlatRedBallServices.GlobalContentManager));
            _shop_lists.ShopUpgrades.Add(new TurretUpgrade(FlatRedBallServices.GlobalContentManager));
            _shop_lists.ShopUpgrades.Add(new FreeItemUpgrade(FlatRedBallServices.GlobalContentManager));
            _shop_lists.ShopUpgrades.Add(new DronesUpgrade(FlatRedBallServices.GlobalContentManager));
            _shop_lists.ShopUpgrades.Add(new CircleAttackUpgrade(FlatRedBallServices.GlobalContentManager));
            _shop_lists.ShopWeapons.Add(new EmpBombItem(FlatRedBallServices.GlobalContentManager));
            _shop_lists.ShopWeapons.Add(new MultiShootItem(FlatRedBallServices.GlobalContentManager));
            _shop_lists.ShopWeapons.Add(new TripleShoot(FlatRedBallServices.GlobalContentManager));
            _shop_lists.ShopWeapons.Add(new SlowZoneItem(FlatRedBallServices.GlobalContentManager));
            _shop_lists.ShopWeapons.Add(new BombItem(FlatRedBallServices.GlobalContentManager));

            // Reset first, then configure: hidden at scale 1 and drawn as HUD at screen position
            // (1200, 660).
            _loading_sprite = new SPG_SpriteDrawableBatch();
            _loading_sprite.Reset();
            _loading_sprite.Scale = new Vector2(1.0f);
            _loading_sprite.Visible = false;
            _loading_sprite.IsHUD = true;

            _loading_sprite.LoadContent(RenderManager.Instance.StaticContent, "HUD/Loading", "Effects/HUDSprite");
            _loading_sprite.Position.X = 1200.0f;
            _loading_sprite.Position.Y = 660.0f;
            
            // A constant negative angular velocity makes the sprite spin for as long as it is
            // visible.
            _loading_sprite.RotationZVelocity = -5.0f;
            // Registered both as a drawable batch, so it is drawn, and as a positioned object, so
            // the engine applies its rotation velocity each frame.
            SpriteManager.AddDrawableBatch(_loading_sprite);
            SpriteManager.AddPositionedObject(_loading_sprite);
        }


        /// <summary>
        /// Runs once per frame. It counts the loading spinner down and adds the frame's time to the
        /// live play time.
        /// </summary>
        public void Update()
        {
            // InitiateSave sets the timer to 1.0, so the spinner hides about one second later,
            // whether or not the write has finished. At about 0.0167 s per frame that is roughly
            // 60 frames.
            if (_loading_timer > 0.0f)
            {
                _loading_timer -= TimeManager.SecondDifference;
                if (_loading_timer < 0.0f)
                {
                    // Clamping to 0 stops the countdown; it restarts only when InitiateSave sets
                    // the timer again.
                    _loading_timer = 0.0f;
                    _loading_sprite.Visible = false;
                }
            }

            GameMode game_mode = GetCurrentGameMode();

            // Play time counts on every screen except Splash and Leaderboards, and not at all
            // while arcade mode is on. Menus, credits and game-over screens still add to it.
            if (game_mode != GameMode.Splash && !ItemChoiceScreen.ARCADE_MODE && game_mode != GameMode.Leaderboards)
                _current_player_datas.TimeElapsed += TimeManager.SecondDifference;
        }

        #region File I/O Saves

        private float _loading_timer;
        SPG_SpriteDrawableBatch _loading_sprite;

        /// <summary>
        /// Returns at once. The selector runs asynchronously and the write happens later in
        /// SaveToDevice, so callers must not assume the file is written when this returns.
        /// </summary>
        public void InitiateSave()
        {
            _loading_sprite.Visible = true;
            // Cleared so that a device from an earlier selection is never reused; SaveToDevice
            // stores the newly chosen one.
            device = null;
            StorageDevice.BeginShowSelector(PlayerIndex.One, SaveToDevice, null);
            _loading_timer = 1.0f;
        }

        private StorageDevice device;

        /// <summary>
        /// Selector callback. If no device is chosen or the device is disconnected, nothing is
        /// written and CheckpointValid keeps its value.
        /// </summary>
        void SaveToDevice(IAsyncResult result)
        {
            
            // Get the selected storage device
             device = StorageDevice.EndShowSelector(result);

             if (device != null && device.IsConnected)
             {
                 // The save tree is filled when the callback runs, so it reflects the game at that
                 // moment rather than when InitiateSave was called.
                 FillCompleteSaveDatas(ref CompleteDatas);
                 // Open a container.
                 IAsyncResult async_result = device.BeginOpenContainer(containerName, null, null);

                 // Wait for the WaitHandle to become signaled.
                 result.AsyncWaitHandle.WaitOne();

                 // EndOpenContainer blocks until the open completes, which gives a usable
                 // container before any file work starts.
                 StorageContainer container = device.EndOpenContainer(async_result);
                 
                 // Check to see whether the save exists.
                 if (container.FileExists(filename))
                     // Delete it so that we can create one fresh.
                     container.DeleteFile(filename);

                 // Create the file
                 using (Stream stream = container.CreateFile(filename))
                 {
                     // Convert the object to XML data and put it in the stream
                     XmlSerializer serializer = new XmlSerializer(typeof(CompleteSave));
                     // The whole CompleteSave is written, including the slots that were not
                     // touched by FillCompleteSaveDatas.
                     serializer.Serialize(stream, CompleteDatas);
                 }

                 // Dispose the container to commit changes.
                 container.Dispose();
                 result.AsyncWaitHandle.Close();
                 // Set only after a successful write; ResetCurrentPlayerDatas sets it back to
                 // false.
                 CheckpointValid = true;
             }
        }

        /// <summary>
        /// Asynchronous: LoadFromDevice runs later, and SplashScreen learns the result through
        /// SaveLoaded.
        /// </summary>
        public void InitiateLoad()
        {
            device = null;
            StorageDevice.BeginShowSelector(PlayerIndex.One, LoadFromDevice, null);
        }

        /// <summary>
        /// Loads the whole save. With no file, or no connected device as in SaveToDevice,
        /// SplashScreen gets true and the defaults built in the constructor stay in place.
        /// </summary>
        void LoadFromDevice(IAsyncResult result)
        {
            // Get the selected storage device
            device = StorageDevice.EndShowSelector(result);
            if (device == null || !device.IsConnected)
            {
                // Reports true with the constructor's defaults in place, the same as when the
                // container has no save file.
                SplashScreen.SaveLoaded(true);
                return;
            }
            // Open a container.
            IAsyncResult async_result = device.BeginOpenContainer(containerName, null, null);

            // Wait for the WaitHandle to become signaled.
            result.AsyncWaitHandle.WaitOne();

            StorageContainer container = device.EndOpenContainer(async_result);

            // Close the wait handle.
            result.AsyncWaitHandle.Close();

            // Check to see whether the save exists.
            if (container.FileExists(filename))
            {
                // Open the file
                using (Stream stream = container.OpenFile(filename, FileMode.Open))
                {
                    // Read the XML data from the stream back into the object
                    XmlSerializer serializer = new XmlSerializer(typeof(CompleteSave));
                    // Replaces CompleteDatas with a new tree. Members missing from the XML keep
                    // SaveGame and ArcadeSave constructor defaults; a malformed file makes
                    // Deserialize throw InvalidOperationException out of this callback.
                    CompleteDatas = (CompleteSave)serializer.Deserialize(stream);
                }

                container.Dispose();

                // Global parts (bindings, options, arcade) are loaded first, then the story slot.
                // ApplyOptions and RefreshArcadeEquipment therefore run before the player data is
                // reloaded.
                LoadFromCompleteSaveDatas(ref CompleteDatas);
                // Fills CheckpointDatas and CurrentDatas from the slot at CurrentSaveIndex.
                LoadStorySave(0);
                // Reports true only if the slot's quick save has a maze position above -1. A slot
                // never played keeps -1 from CompleteSave and reports false.
                SplashScreen.SaveLoaded(CompleteDatas.StorySaves[CurrentSaveIndex].QuickSave.MazePositionX > -1);
            }
            else
            {
                container.Dispose();
                SplashScreen.SaveLoaded(true);
            }
        }
        #endregion

        #region Save to CompleteSave structures
        public void FillCompleteSaveDatas(ref CompleteSave save)
        {
            FillArcadeSave(ref save.ArcadeSave);

            // Struct assignment, so the save holds a copy of the options as they are now.
            save.OptionsSave = OptionsDatas;

            // Stores whatever bindings object the custom input manager holds at this moment.
            save.BindingsSave = SP_Game.CustomInputManager._input_bindings; //Changes made in Input bindings are saved via MainMenuScreen _return action

            // Story slots are written only outside Splash and Credits and outside arcade mode;
            // otherwise the slot keeps the contents it was loaded or last saved with. Arcade and
            // options are written in every case.
            if (GetCurrentGameMode() != GameMode.Splash && GetCurrentGameMode() != GameMode.Credits && !ItemChoiceScreen.ARCADE_MODE)
            {
                // Checkpoint first, then live state, into the same slot, matching the order
                // LoadStorySave reads them back.
                FillSaveDatas(ref save.StorySaves[CurrentSaveIndex].CheckpointSave, CheckpointDatas);
                FillSaveDatas(ref save.StorySaves[CurrentSaveIndex].QuickSave, _current_player_datas);
            }
        }

        /// <summary>
        /// Rebuilds the arcade equip arrays from ArcadeChosenItemsArray and
        /// ArcadeChosenUpgradesArray. Scores and bonus flags are not copied here; they reach the
        /// file through the ArcadeSave object itself.
        /// </summary>
        public void FillArcadeSave(ref ArcadeSave save)
        {
            save.BossRushUnlocked = ArcadeDatas.BossRushUnlocked;

            // Both arrays are sized NUMBER_OF_ITEMS, the same length the field initializer gives
            // ArcadeChosenItemsArray, so the loop indexes stay in range.
            save.ArcadeEquipedItems = new String[PlayerDatas.NUMBER_OF_ITEMS];
            save.ArcadeUnlockedIndex = new int[PlayerDatas.NUMBER_OF_ITEMS];
            for (int i = 0; i < ArcadeChosenItemsArray.Length; ++i)
            {
                if (ArcadeChosenItemsArray[i] != null)
                {
                    // Items are stored by Icon name; RefreshArcadeEquipment resolves the name back
                    // through GetItemByName.
                    save.ArcadeEquipedItems[i] = ArcadeChosenItemsArray[i].Icon;
                    save.ArcadeUnlockedIndex[i] = ArcadeChosenItemsArray[i].UnlockedIndex;
                }
                else
                {
                    // An empty slot is written as "" and -1, the values the load side checks for.
                    save.ArcadeEquipedItems[i] = "";
                    save.ArcadeUnlockedIndex[i] = -1;
                }
            }

            save.ArcadeEquipedUpgrades = new String[PlayerDatas.NUMBER_OF_UPGRADES];
            for (int i = 0; i < ArcadeChosenUpgradesArray.Length; ++i)
            {
                if (ArcadeChosenUpgradesArray[i] != null)
                {
                    save.ArcadeEquipedUpgrades[i] = ArcadeChosenUpgradesArray[i].Icon;
                }
                else
                {
                    save.ArcadeEquipedUpgrades[i] = "";
                }
            }
        }

        /// <summary>
        /// Copies one PlayerDatas into a SaveGame. It is used for both the checkpoint and the live
        /// state, so every field added to PlayerDatas must be copied here and in LoadFromSaveDatas.
        /// </summary>
        public void FillSaveDatas(ref SaveGame save, PlayerDatas datas)
        {
            //Player Forme
            save.CurrentStage = CurrentStage;
            save.CurrentScore = datas.StageScore;
            save.CurrentMoney = datas.Money;
            save.CurrentRepairKits = datas.NbRepairKits;
            save.CurrentKeys = datas.NbKeys;
            save.MaxLives = datas.MaxLives;
            save.NbLives = datas.NbLives;
            save.MazePositionX = datas.MazePositionX;
            save.MazePositionY = datas.MazePositionY;
            save.MovingSwitch = datas.MovingSwitch;
            save.BlockSwitch = datas.BlockSwitch;
            save.LifePartObtained = datas.LifePartObtained;
            save.ScanObtained = datas.ScanObtained;

            save.TimeElapsed = datas.TimeElapsed;

            save.Difficulty = (int)datas.Difficulty;

            save.IsTutoPassed = datas.IsTutoPassed;
            save.IsShopTutoPassed = datas.IsShopTutoPassed;
            save.TutoFlagPassed = datas.TutoFlagPassed;
            save.TutoOrderPassed = datas.TutoOrderPassed;

            save.MoneyAndFlagAvailable = datas.MoneyAndFlagAvailable;
            save.NewItemsInShop = datas.NewItemsInShop;

            save.NbRoomCompleted = datas.NbRoomCompleted;

            // Rectangular to jagged: a 30 by 30 grid becomes 30 rows of 30 entries. When the grid
            // is null, the save keeps whatever arrays it already held.
            if (datas.RevealedCells != null)
            {
                save.RevealedCells = new bool[datas.RevealedCells.GetLength(0)][];
                for (int i = 0; i < datas.RevealedCells.GetLength(0); ++i)
                {
                    save.RevealedCells[i] = new bool[datas.RevealedCells.GetLength(1)];
                    for (int j = 0; j < datas.RevealedCells.GetLength(1); ++j)
                    {
                        save.RevealedCells[i][j] = datas.RevealedCells[i, j];
                    }
                }
            }
            
            if (datas.LockedCells != null)
            {
                save.LockedCells = new bool[datas.LockedCells.GetLength(0)][];
                for (int i = 0; i < datas.LockedCells.GetLength(0); ++i)
                {
                    save.LockedCells[i] = new bool[datas.LockedCells.GetLength(1)];
                    for (int j = 0; j < datas.LockedCells.GetLength(1); ++j)
                    {
                        save.LockedCells[i][j] = datas.LockedCells[i, j];
                    }
                }
            }

            if (datas.ActivatedCells != null)
            {
                save.ActivatedCells = new bool[datas.ActivatedCells.GetLength(0)][];
                for (int i = 0; i < datas.ActivatedCells.GetLength(0); ++i)
                {
                    save.ActivatedCells[i] = new bool[datas.ActivatedCells.GetLength(1)];
                    for (int j = 0; j < datas.ActivatedCells.GetLength(1); ++j)
                    {
                        save.ActivatedCells[i][j] = datas.ActivatedCells[i, j];
                    }
                }
            }

            // Not null-checked, so datas.StageRanks must be set before saving.
            save.StageRanks = new char[datas.StageRanks.Length];
            for (int i = 0; i < datas.StageRanks.Length; i++)
            {
                save.StageRanks[i] = datas.StageRanks[i];
            }

            // Sized to the actual count, unlike the constructor's 20 placeholders; names keep list
            // order.
            save.UnlockedItems = new String[datas.AvailableItemsList.Count];
            for (int i = 0; i < datas.AvailableItemsList.Count; ++i )
                save.UnlockedItems[i] = datas.AvailableItemsList[i].Icon;

            save.UnlockedUpgrades = new String[datas.AvailableUpgradesList.Count];
            for (int i = 0; i < datas.AvailableUpgradesList.Count; ++i)
                save.UnlockedUpgrades[i] = datas.AvailableUpgradesList[i].Icon;

            // Entries are copied one by one into an array of the list's length, with no
            // placeholders added.
            save.RoomScores = new RoomScore[datas.RoomScores.Count];
            for (int i = 0; i < datas.RoomScores.Count; ++i)
            {
                save.RoomScores[i] = datas.RoomScores[i];
            }

            // Same slot convention as FillArcadeSave: name and unlocked index per slot, with ""
            // and -1 for an empty slot.
            save.EquipedItems = new String[PlayerDatas.NUMBER_OF_ITEMS];
            save.UnlockedIndex = new int[PlayerDatas.NUMBER_OF_ITEMS];
            for (int i = 0; i < datas.ChosenItemsArray.Length; ++i)
            {
                if(datas.ChosenItemsArray[i] != null)
                {
                    save.EquipedItems[i] = datas.ChosenItemsArray[i].Icon;
                    save.UnlockedIndex[i] = datas.ChosenItemsArray[i].UnlockedIndex;
                }
                else
                {
                    save.EquipedItems[i] = "";
                    save.UnlockedIndex[i] = -1;
                }
            }
           
            save.EquipedUpgrades = new String[PlayerDatas.NUMBER_OF_UPGRADES];
            for (int i = 0; i < datas.ChosenUpgradesArray.Length; ++i)
            {
                if (datas.ChosenUpgradesArray[i] != null)
                {
                    save.EquipedUpgrades[i] = datas.ChosenUpgradesArray[i].Icon;
                }
                else
                {
                    save.EquipedUpgrades[i] = "";
                }
            }

            save.EnemiesEncountered = new String[datas.EncounteredEnemies.Count];
            for (int i = 0; i < datas.EncounteredEnemies.Count; ++i)
                save.EnemiesEncountered[i] = datas.EncounteredEnemies[i];
        }
        #endregion

        #region Load Save Data
        private void LoadFromCompleteSaveDatas(ref CompleteSave save)
        {
            // The loaded bindings replace the manager's object; the refresh that follows rebuilds
            // its key state from them.
            SP_Game.CustomInputManager._input_bindings = save.BindingsSave; //And if there's a save, the remapping is transfered to the custom manager
            SP_Game.CustomInputManager.RefreshKeysFromBindings();

            OptionsDatas = save.OptionsSave;
            // OptionsDatas must be assigned before ApplyOptions, which reads it.
            ApplyOptions();

            ArcadeDatas = save.ArcadeSave;
            // Resolves the arcade loadout names back into item objects through the live player
            // data.
            RefreshArcadeEquipment();
        }
        /// <summary>
        /// Both player objects are reset and then refilled: checkpoint first, then quick save.
        /// Because each load also sets CurrentStage, the quick save's stage is the one that
        /// remains.
        /// </summary>
        public void LoadStorySave(int index)
        {
            CheckpointDatas.Reset();
            _current_player_datas.Reset();
            LoadFromSaveDatas(ref CompleteDatas.StorySaves[CurrentSaveIndex].CheckpointSave, CheckpointDatas);
            LoadFromSaveDatas(ref CompleteDatas.StorySaves[CurrentSaveIndex].QuickSave, _current_player_datas);
        }

        /// <summary>
        /// Inverse of FillSaveDatas. Grids, ranks, room scores and equip slots are replaced only
        /// when present in the save; unlocks and encountered enemies are added to what the
        /// preceding Reset left.
        /// </summary>
        private void LoadFromSaveDatas(ref SaveGame SaveData, PlayerDatas datas)
        {
            //Player Forme
            CurrentStage = SaveData.CurrentStage;
            // The previous stage score starts equal to the loaded score, so the two begin from the
            // same value.
            datas.StageScore = SaveData.CurrentScore; datas.PreviousStageScore = SaveData.CurrentScore;
            datas.Money = SaveData.CurrentMoney;
            datas.NbRepairKits = SaveData.CurrentRepairKits;
            datas.NbKeys = SaveData.CurrentKeys;
            datas.NbRoomCompleted = SaveData.NbRoomCompleted;
            datas.MaxLives = SaveData.MaxLives;
            datas.NbLives = SaveData.NbLives;
            datas.MazePositionX = SaveData.MazePositionX;
            datas.MazePositionY = SaveData.MazePositionY;
            datas.MovingSwitch = SaveData.MovingSwitch;
            datas.BlockSwitch = SaveData.BlockSwitch;
            datas.LifePartObtained = SaveData.LifePartObtained;
            datas.ScanObtained = SaveData.ScanObtained;

            datas.TimeElapsed = SaveData.TimeElapsed;

            datas.Difficulty = (Difficulty)SaveData.Difficulty;

            datas.IsTutoPassed = SaveData.IsTutoPassed;
            datas.IsShopTutoPassed = SaveData.IsShopTutoPassed;
            datas.TutoFlagPassed = SaveData.TutoFlagPassed;
            datas.TutoOrderPassed = SaveData.TutoOrderPassed;

            datas.MoneyAndFlagAvailable = SaveData.MoneyAndFlagAvailable;
            datas.NewItemsInShop = SaveData.NewItemsInShop;

            if (SaveData.RevealedCells != null)
            {
                // Jagged to rectangular, with the width taken from row 0: all rows are read as row
                // 0's length, and an empty outer array makes the [0] access throw
                // IndexOutOfRangeException.
                datas.RevealedCells = new bool[SaveData.RevealedCells.Length, SaveData.RevealedCells[0].Length];
                for (int i = 0; i < SaveData.RevealedCells.Length; ++i)
                {
                    for (int j = 0; j < SaveData.RevealedCells[0].Length; ++j)
                    {
                        datas.RevealedCells[i, j] = SaveData.RevealedCells[i][j];
                    }
                }
            }

            if (SaveData.LockedCells != null)
            {
                datas.LockedCells = new bool[SaveData.LockedCells.Length, SaveData.LockedCells[0].Length];
                for (int i = 0; i < SaveData.LockedCells.Length; ++i)
                {
                    for (int j = 0; j < SaveData.LockedCells[0].Length; ++j)
                    {
                        datas.LockedCells[i, j] = SaveData.LockedCells[i][j];
                    }
                }
            }

            if (SaveData.ActivatedCells != null)
            {
                datas.ActivatedCells = new bool[SaveData.ActivatedCells.Length, SaveData.ActivatedCells[0].Length];
                for (int i = 0; i < SaveData.ActivatedCells.Length; ++i)
                {
                    for (int j = 0; j < SaveData.ActivatedCells[0].Length; ++j)
                    {
                        datas.ActivatedCells[i, j] = SaveData.ActivatedCells[i][j];
                    }
                }
            }
            if (SaveData.StageRanks != null)
            {
                datas.StageRanks = new char[SaveData.StageRanks.Length];
                for (int i = 0; i < SaveData.StageRanks.Length; i++)
                {
                    datas.StageRanks[i] = SaveData.StageRanks[i];
                }
            }

            // Each stored name is passed to UnlockItem one at a time, in saved order.
            if(SaveData.UnlockedItems != null)
            {
                for (int i = 0; i < SaveData.UnlockedItems.Length; ++i)
                {
                        datas.UnlockItem(SaveData.UnlockedItems[i], true);
                }
            }

            if (SaveData.UnlockedUpgrades != null)
            {
                for (int i = 0; i < SaveData.UnlockedUpgrades.Length; ++i)
                {
                    datas.UnlockUpgrade(SaveData.UnlockedUpgrades[i], true);
                }
            }

            if (SaveData.RoomScores != null)
            {
                // A fresh list with capacity 20. Placeholder entries with X of -1 are dropped, so
                // a fresh SaveGame yields an empty list.
                datas.RoomScores = new List<RoomScore>(20);
                for (int i = 0; i < SaveData.RoomScores.Length; ++i)
                {
                    if (SaveData.RoomScores[i].X != -1)
                        datas.RoomScores.Add(SaveData.RoomScores[i]);
                }
            }

            if (SaveData.EquipedItems != null)
            {
                for (int i = 0; i < SaveData.EquipedItems.Length; ++i)
                {
                    if(SaveData.EquipedItems[i] != "")
                    {
                        // Looked up through the live player data even when filling the checkpoint
                        // object, so both objects resolve names from the same source.
                        datas.ChosenItemsArray[i] = _current_player_datas.GetItemByName(SaveData.EquipedItems[i]);
                        datas.ChosenItemsArray[i].UnlockedIndex = SaveData.UnlockedIndex[i];
                    }
                    else
                    {
                        datas.ChosenItemsArray[i] = null;
                    }

                    if (datas.ChosenItemsArray[i] != null)
                    {
                        // Slot index fixes the pad button: 0 left shoulder, 1 left trigger, 2
                        // right shoulder, 3 right trigger. Any higher slot keeps the button the
                        // item already had.
                        switch (i)
                        {
                            case 0: datas.ChosenItemsArray[i].AssociatedButton = Xbox360GamePad.Button.LeftShoulder; break;
                            case 1: datas.ChosenItemsArray[i].AssociatedButton = Xbox360GamePad.Button.LeftTrigger; break;
                            case 2: datas.ChosenItemsArray[i].AssociatedButton = Xbox360GamePad.Button.RightShoulder; break;
                            case 3: datas.ChosenItemsArray[i].AssociatedButton = Xbox360GamePad.Button.RightTrigger; break;
                        }
                    }
                }
            }

            if (SaveData.EquipedUpgrades != null)
            {
                for (int i = 0; i < SaveData.EquipedUpgrades.Length; ++i)
                {
                    if (SaveData.EquipedUpgrades[i] != "")
                    {
                        datas.ChosenUpgradesArray[i] = _current_player_datas.GetUpgradeByName(SaveData.EquipedUpgrades[i]);
                    }
                    else
                    {
                        datas.ChosenUpgradesArray[i] = null;
                    }
                }
            }

            // Empty names are skipped; the rest are appended after whatever Reset left in the
            // list.
            if(SaveData.EnemiesEncountered != null)
            {
                for (int i = 0; i < SaveData.EnemiesEncountered.Length; ++i)
                {
                    if(SaveData.EnemiesEncountered[i] != "")
                        datas.EncounteredEnemies.Add(SaveData.EnemiesEncountered[i]);
                }
            }
        }
        #endregion

        #region Equipement for Arcade mode
        /// <summary>
        /// Arcade loadout, separate from the story loadout in PlayerDatas. FillArcadeSave saves it
        /// and RefreshArcadeEquipment rebuilds it.
        /// </summary>
        public GenericItem[] ArcadeChosenItemsArray = new GenericItem[PlayerDatas.NUMBER_OF_ITEMS];
        public GenericUpgrade[] ArcadeChosenUpgradesArray = new GenericUpgrade[PlayerDatas.NUMBER_OF_UPGRADES];
        #endregion

        /// <summary>
        /// Run counters zeroed by ResetStats, which sets Multiplier to 1 rather than 0.
        /// </summary>
        public int Multiplier;
        public int NbEnemiesDestroyed;
        public int NbShootsInWall;
        public float NbWavesSurvived;
        public float TimeElapsedInExitMode;
        public float TotalTimeElapsed;
        public int NbBulletsShot;

        public int Score;

        /// <summary>
        /// Cleared to "" by both ResetCurrentPlayerDatas and ResetCheckpointSave.
        /// </summary>
        public String NextRoom;
        public GameMode NextGameMode;

        /// <summary>
        /// False after ResetCurrentPlayerDatas, true once SaveToDevice has written the file.
        /// </summary>
        public bool CheckpointValid;

        public float BossRushTimer;

        #region Reset Functions

        /// <summary>
        /// The language comes straight from the thread culture and can be any two-letter code; the
        /// fallback to a supported language in ApplyOptions runs only when the value is null or
        /// empty.
        /// </summary>
        public void ResetOptions()
        {
            OptionsDatas.Brightness = 255;
            OptionsDatas.Contrast = 128;
            OptionsDatas.FullScreen = false;
            OptionsDatas.MouseSensitivity = 100;
            OptionsDatas.MusicVolume = 10;
            OptionsDatas.SFXVolume = 10;
            OptionsDatas.Vibration = true;
            OptionsDatas.TextureQuality = true;
            OptionsDatas.ShadowQuality = 1;
            OptionsDatas.AAQuality = true;
            OptionsDatas.Language = Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName;
        }

        /// <summary>
        /// Rebuilds arcade records with the same defaults as the ArcadeSave constructor, which
        /// already produced them in the new object.
        /// </summary>
        public void ResetArcade()
        {
            //Création des datas des Arcades
            ArcadeDatas = new ArcadeSave();
            ArcadeDatas.BossRushUnlocked = false;
            ArcadeDatas.BonusActions = new bool[(int)BonusActionsType.BA_Nb];
            ArcadeDatas.ArcadeScores = new ArcadeScore[7];

            for (int i = 0; i < 7; i++)
            {
                ArcadeDatas.ArcadeScores[i] = new ArcadeScore();
                ArcadeDatas.ArcadeScores[i].Rank = new char[LeaderboardsScreen.NB_RANKS_DISPLAYED];
                ArcadeDatas.ArcadeScores[i].Score = new int[LeaderboardsScreen.NB_RANKS_DISPLAYED];
                ArcadeDatas.ArcadeScores[i].Build = new byte[LeaderboardsScreen.NB_RANKS_DISPLAYED][];
                ArcadeDatas.ArcadeScores[i].Name = new string[LeaderboardsScreen.NB_RANKS_DISPLAYED];
                for (int j = 0; j < LeaderboardsScreen.NB_RANKS_DISPLAYED; ++j)
                {
                    ArcadeDatas.ArcadeScores[i].Rank[j] = 'G';
                    ArcadeDatas.ArcadeScores[i].Score[j] = -1;
                    ArcadeDatas.ArcadeScores[i].Name[j] = "GenericName";
                    ArcadeDatas.ArcadeScores[i].Build[j] = new byte[PlayerDatas.NUMBER_OF_ITEMS + PlayerDatas.NUMBER_OF_UPGRADES];
                    for (int k = 0; k < PlayerDatas.NUMBER_OF_ITEMS + PlayerDatas.NUMBER_OF_UPGRADES; ++k)
                        ArcadeDatas.ArcadeScores[i].Build[j][k] = 255;
                }
            }

            ArcadeDatas.ArcadeScores[0].Score[0] = 0; // UNLOCK thing

            ArcadeDatas.ArcadeEquipedItems = new String[PlayerDatas.NUMBER_OF_ITEMS];
            ArcadeDatas.ArcadeUnlockedIndex = new int[PlayerDatas.NUMBER_OF_ITEMS];
            for (int i = 0; i < PlayerDatas.NUMBER_OF_ITEMS; ++i)
            {
                ArcadeDatas.ArcadeEquipedItems[i] = "";
                ArcadeDatas.ArcadeUnlockedIndex[i] = -1;
            }
            ArcadeDatas.ArcadeEquipedUpgrades = new String[PlayerDatas.NUMBER_OF_UPGRADES];
            for (int i = 0; i < PlayerDatas.NUMBER_OF_UPGRADES; ++i)
                ArcadeDatas.ArcadeEquipedUpgrades[i] = "";
        }

        /// <summary>
        /// Records a finished arcade run and returns true only if it entered the local table for
        /// that level. The online submission happens independently of that result.
        /// </summary>
        public bool FinishArcade(int level, char rank, int score, Entities.ItemManagement.Inventory inventory)
        {
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                // Build encoding: start with 255 in every slot. An item writes its ShopWeapons
                // position, matched by Icon, into slot UnlockedIndex; the i-th upgrade writes its
                // ShopUpgrades position into slot NUMBER_OF_ITEMS + i. For example, an item with
                // UnlockedIndex 2 matching ShopWeapons[4] sets build[2] = 4.
                byte[] build = new byte[PlayerDatas.NUMBER_OF_ITEMS + PlayerDatas.NUMBER_OF_UPGRADES];
                for (int i = 0; i < (PlayerDatas.NUMBER_OF_ITEMS + PlayerDatas.NUMBER_OF_UPGRADES); ++i)
                {
                    build[i] = 255;
                }

                for (int i = 0; i < inventory.ItemList.Count; i++)
                {
                    for (int j = 0; j < _shop_lists.ShopWeapons.Count; j++)
                    {
                        if (inventory.ItemList[i].Icon == _shop_lists.ShopWeapons[j].Icon)
                        {
                            // Only the first matching shop entry counts; an item with no match
                            // leaves its slot at 255.
                            build[inventory.ItemList[i].UnlockedIndex] = (byte)j;
                            break;
                        }
                    }
                }

                for (int i = 0; i < inventory.UpgradeList.Count; i++)
                {
                    for (int j = 0; j < _shop_lists.ShopUpgrades.Count; j++)
                    {
                        if (inventory.UpgradeList[i].Icon == _shop_lists.ShopUpgrades[j].Icon)
                        {
                            build[i + PlayerDatas.NUMBER_OF_ITEMS] = (byte)j;
                            break;
                        }
                    }
                }

                String ret = "";

                for (int i = 0; i < PlayerDatas.NUMBER_OF_ITEMS + PlayerDatas.NUMBER_OF_UPGRADES - 1; ++i)
                    ret += build[i] + "-";
                ret += build[(PlayerDatas.NUMBER_OF_ITEMS + PlayerDatas.NUMBER_OF_UPGRADES - 1)];

                // The bytes are widened to ints in slot order and submitted with the score and
                // level.
                List<int> build_list = new List<int>();
                for (int i = 0; i < PlayerDatas.NUMBER_OF_ITEMS + PlayerDatas.NUMBER_OF_UPGRADES; ++i)
                    build_list.Add(build[i]);

                LeaderboardsScreen.SendSteamScore(score, build_list, level);
            }

            // For level 6, lower scores rank higher and a top score of 0 or less counts as empty;
            // for every other level, higher ranks higher. Either way the run must beat the current
            // top entry: with level 1 at [500, 300, -1], a score of 700 enters and 400 returns
            // false; with level 6 at [90, 120, -1], 80 enters and 100 does not.
            if ((level != 6 && ArcadeDatas.ArcadeScores[level].Score[0] < score) ||
                (level == 6 && (ArcadeDatas.ArcadeScores[level].Score[0] <= 0 || ArcadeDatas.ArcadeScores[level].Score[0] > score)))
            {
                int index = 0;
                // Stops at the last slot, so index never passes the end of the table.
                for(; index < LeaderboardsScreen.NB_RANKS_DISPLAYED - 1; index++)
                {
                    if(level == 6)
                    {
                        if (ArcadeDatas.ArcadeScores[level].Score[index] < 0)
                            break;
                        if (ArcadeDatas.ArcadeScores[level].Score[index] > score)
                            break;
                    }
                    else
                    {
                        if (ArcadeDatas.ArcadeScores[level].Score[index] < score)
                            break;
                    }
                }

                // Shifts from the bottom up so each entry is copied before it is overwritten. The
                // last entry falls off, and Build arrays move by reference.
                for(int i = LeaderboardsScreen.NB_RANKS_DISPLAYED - 1; i > index; --i)
                {
                    ArcadeDatas.ArcadeScores[level].Score[i] = ArcadeDatas.ArcadeScores[level].Score[i - 1];
                    ArcadeDatas.ArcadeScores[level].Name[i] = ArcadeDatas.ArcadeScores[level].Name[i - 1];
                    ArcadeDatas.ArcadeScores[level].Build[i] = ArcadeDatas.ArcadeScores[level].Build[i - 1];
                    ArcadeDatas.ArcadeScores[level].Rank[i] = ArcadeDatas.ArcadeScores[level].Rank[i - 1];
                }
                // The build is computed again with the same encoding as the online block above.
                byte[] build = new byte[PlayerDatas.NUMBER_OF_ITEMS + PlayerDatas.NUMBER_OF_UPGRADES];
                for (int i = 0; i < (PlayerDatas.NUMBER_OF_ITEMS + PlayerDatas.NUMBER_OF_UPGRADES); ++i)
                {
                    build[i] = 255;
                }

                for(int i = 0; i < inventory.ItemList.Count; i++)
                {
                    for(int j = 0; j < _shop_lists.ShopWeapons.Count; j++)
                    {
                        if(inventory.ItemList[i].Icon== _shop_lists.ShopWeapons[j].Icon)
                        {
                            build[inventory.ItemList[i].UnlockedIndex] = (byte)j;
                            break;
                        }
                    }
                }

                for (int i = 0; i < inventory.UpgradeList.Count; i++)
                {
                    for (int j = 0; j < _shop_lists.ShopUpgrades.Count; j++)
                    {
                        if (inventory.UpgradeList[i].Icon == _shop_lists.ShopUpgrades[j].Icon)
                        {
                            build[i + PlayerDatas.NUMBER_OF_ITEMS] = (byte)j;
                            break;
                        }
                    }
                }

                ArcadeDatas.ArcadeScores[level].Build[index] = build;
                ArcadeDatas.ArcadeScores[level].Score[index] = score;
                // The entry's name is the current user's persona name from CommunityExpress.
                ArcadeDatas.ArcadeScores[level].Name[index] = CommunityExpressNS.CommunityExpress.Instance.User.PersonaName;
                ArcadeDatas.ArcadeScores[level].Rank[index] = rank;

                return true;
            }

            return false;
        }

        public void ApplyOptions()
        {
            //Contrast/Brightness
            SP_Game.Contrast = OptionsDatas.Contrast;
            SP_Game.Brightness = OptionsDatas.Brightness;

            //Mouse
            SP_Game.CustomInputManager.MouseCursor.Sensitivity = OptionsDatas.MouseSensitivity * 0.01f;

            //Audio Settings- linear behaviour
            SP_Game.AudioManager.SetMusicVolume(1.0f);
            SP_Game.AudioManager.SetSFXVolume(1.0f);

            // Starts as English and is always replaced below by the culture for
            // OptionsDatas.Language.
            CultureInfo app_lang = CultureInfo.CreateSpecificCulture("en");
            if (OptionsDatas.Language == null || OptionsDatas.Language == "")
            {
                OptionsDatas.Language = Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName;
                if(OptionsDatas.Language != "en" && OptionsDatas.Language != "fr" && OptionsDatas.Language != "pt" && OptionsDatas.Language != "pl" && OptionsDatas.Language != "ru")
                    OptionsDatas.Language = "en";
            }

            app_lang = CultureInfo.CreateSpecificCulture(Instance.OptionsDatas.Language);
            // Sets the thread culture, which affects formatting on this thread, and
            // Strings.Culture, which selects the localized resources.
            Thread.CurrentThread.CurrentCulture = app_lang;
            Strings.Culture = app_lang;
            // CreateSpecificCulture("ru") yields ru-RU, so this flag is true exactly when the
            // chosen language is Russian; fonts are reloaded after it is set.
            HUDManager.RUSSIAN_ON = (Strings.Culture.LCID == CultureInfo.ReadOnly(new CultureInfo("ru-RU")).LCID);
            SP_Game.HUDManager.LoadFonts();
        }

        /// <summary>
        /// Inverse of FillArcadeSave. It resolves stored names into item and upgrade objects,
        /// restores unlocked indices and assigns pad buttons by slot, as LoadFromSaveDatas does for
        /// story equipment.
        /// </summary>
        public void RefreshArcadeEquipment()
        {
            if (ArcadeDatas.ArcadeEquipedItems != null)
            {
                for (int i = 0; i < ArcadeDatas.ArcadeEquipedItems.Length; ++i)
                {
                    if (ArcadeDatas.ArcadeEquipedItems[i] != "")
                    {
                        ArcadeChosenItemsArray[i] = _current_player_datas.GetItemByName(ArcadeDatas.ArcadeEquipedItems[i]);
                        ArcadeChosenItemsArray[i].UnlockedIndex = ArcadeDatas.ArcadeUnlockedIndex[i];
                    }
                    else
                    {
                        ArcadeChosenItemsArray[i] = null;
                    }

                    if (ArcadeChosenItemsArray[i] != null)
                    {
                        switch (i)
                        {
                            case 0: ArcadeChosenItemsArray[i].AssociatedButton = Xbox360GamePad.Button.LeftShoulder; break;
                            case 1: ArcadeChosenItemsArray[i].AssociatedButton = Xbox360GamePad.Button.LeftTrigger; break;
                            case 2: ArcadeChosenItemsArray[i].AssociatedButton = Xbox360GamePad.Button.RightShoulder; break;
                            case 3: ArcadeChosenItemsArray[i].AssociatedButton = Xbox360GamePad.Button.RightTrigger; break;
                        }
                    }
                }
            }

            if (ArcadeDatas.ArcadeEquipedUpgrades != null)
            {
                for (int i = 0; i < ArcadeDatas.ArcadeEquipedUpgrades.Length; ++i)
                {
                    if (ArcadeDatas.ArcadeEquipedUpgrades[i] != "")
                    {
                        ArcadeChosenUpgradesArray[i] = _current_player_datas.GetUpgradeByName(ArcadeDatas.ArcadeEquipedUpgrades[i]);
                    }
                    else
                    {
                        ArcadeChosenUpgradesArray[i] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Clears the end-of-run counters.
        /// </summary>
        public void ResetStats()
        {
            NbEnemiesDestroyed = 0;
            NbShootsInWall = 0;
            NbBulletsShot = 0;
            NbWavesSurvived = 0.0f;
            TimeElapsedInExitMode = 0.0f;
            TotalTimeElapsed = 0.0f;
            Score = 0;
            Multiplier = 1;
        }

        /// <summary>
        /// Also marks the checkpoint as not saved until the next successful write.
        /// </summary>
        public void ResetCurrentPlayerDatas()
        {
            NextRoom = "";
            CheckpointValid = false;
            _current_player_datas.Reset();
        }

        /// <summary>
        /// Lives are refilled before the copy, so the checkpoint always carries full lives. The
        /// unlock cell is cleared only on the saved copy, and the new checkpoint is then written to
        /// the device.
        /// </summary>
        public void ActivateCheckpoint()
        {
            _saved_player_datas.Reset();
            _current_player_datas.NbLives = _current_player_datas.MaxLives;
            _saved_player_datas.Copy(_current_player_datas);
            _saved_player_datas.UnlockCellX = -1;
            _saved_player_datas.UnlockCellY = -1;
            InitiateSave();
        }

        /// <summary>
        /// Reset, then copy, so nothing from the abandoned attempt stays in the live data. The save
        /// that follows makes the file's quick save match the restored state.
        /// </summary>
        public void LoadFromCheckpoint()
        {
            _current_player_datas.Reset();
            _current_player_datas.Copy(_saved_player_datas);
            InitiateSave();
        }

        public void ResetCheckpointSave()
        {
            NextRoom = "";
            _saved_player_datas.Reset();
        }
        #endregion

        #region Utility Functions
        /// <summary>
        /// Returns screen class names by game mode. Modes without a case, such as Leaderboards,
        /// Credits or None, return "".
        /// </summary>
        public static String GetGameModeName(GameMode gm)
        {
            switch (gm)
            {
                case GameMode.Maze: return "MazeScreen";
                case GameMode.Survival: return "ArcadeRoomScreen";
                case GameMode.GameOver: return "GameOverScreen";
                case GameMode.Build: return "ItemChoiceScreen";
                case GameMode.Attack: return "AttackRoomScreen";
                case GameMode.Defense: return "DefenseRoomScreen";
                case GameMode.FPPBoss: return "FPPBossRoomScreen";
                case GameMode.NoobRoom: return "NoobRoomScreen";
                case GameMode.Splash: return "SplashScreen";
                case GameMode.JungleBoss: return "JungleBossScreen";
                case GameMode.BonusRoom: return "BonusRoomScreen";
                case GameMode.VolcanoBoss: return "VolcanoBossScreen";
                case GameMode.JunkBoss: return "JunkScreen";
                case GameMode.IceBoss: return "IceBossScreen";
                case GameMode.QuanticBoss: return "QuanticBossScreen";
                case GameMode.Arcade: return "ArcadeModeScreen";
            }
            return "";
        }

        /// <summary>
        /// The first matching type test wins, so if one screen class derives from another, the more
        /// derived one must be tested first. Unlisted screens give None.
        /// </summary>
        public static GameMode GetCurrentGameMode()
        {
            Screen currentScreen = ScreenManager.CurrentScreen;
            if (currentScreen is AttackRoomScreen)
                return GameMode.Attack;
            if (currentScreen is DefenseRoomScreen)
                return GameMode.Defense;
            if (currentScreen is ArcadeRoomScreen)
                return GameMode.Survival;
            if (currentScreen is MazeScreen)
                return GameMode.Maze;
            if (currentScreen is ItemChoiceScreen)
                return GameMode.Build;
            if (currentScreen is FPPBossRoomScreen)
                return GameMode.FPPBoss;
            if (currentScreen is NoobRoomScreen)
                return GameMode.NoobRoom;
            if (currentScreen is JungleBossScreen)
                return GameMode.JungleBoss;
            if (currentScreen is BonusRoomScreen) 
                return GameMode.BonusRoom;
            if (currentScreen is VolcanoBossScreen)
                return GameMode.VolcanoBoss;
            if (currentScreen is JunkScreen)
                return GameMode.JunkBoss;
            if (currentScreen is IceBossScreen)
                return GameMode.IceBoss;
            if (currentScreen is QuanticBossScreen)
                return GameMode.QuanticBoss;
            if (currentScreen is ArcadeModeScreen)
                return GameMode.Arcade;
            if (currentScreen is SplashScreen)
                return GameMode.Splash;
            if (currentScreen is LeaderboardsScreen)
                return GameMode.Leaderboards;
            if (currentScreen is BossRushScoreScreen)
                return GameMode.BossRushScore;
            if (currentScreen is StoryScoreScreen)
                return GameMode.StoryScore;
            if (currentScreen is GameOverScreen)
                return GameMode.GameOver;
            if (currentScreen is CreditsScreen)
                return GameMode.Credits;
            return GameMode.None;
        }

        /// <summary>
        /// Picks one 86 by 86 cell from the top row of the rank texture: S column 0, A 1, and on to
        /// F 6; any other character, such as the default 'G', also gives column 0. For 'C' that is
        /// X = 3 * 86 = 258.
        /// </summary>
        public static bool GetRankUV(char rank, ref Rectangle UV)
        {
            // Width is set before the switch because the cases compute X from it.
            UV.Width = 86;
            UV.Height = 86;
            UV.Y = 0;
            int _x = 0;
            switch (rank)
            {
                default:
                case 'S': _x = 0; break;
                case 'A': _x = UV.Width; break;
                case 'B': _x = 2 * UV.Width; break;
                case 'C': _x = 3 * UV.Width; break;
                case 'D': _x = 4 * UV.Width; break;
                case 'E': _x = 5 * UV.Width; break;
                case 'F': _x = 6 * UV.Width; break;
            }
            
            // False means X already pointed at this rank, although width, height and Y were still
            // set; callers can use it to skip redundant updates.
            if (_x == UV.X)
                return false;
            UV.X = _x;
            return true;
        }

        /// <summary>
        /// Same layout as GetRankUV with 46 by 46 cells on the row starting at Y 86; for 'D', X = 4
        /// * 46 = 184.
        /// </summary>
        public static bool GetSmallRankUV(char rank, ref Rectangle UV)
        {
            UV.Width = 46;
            UV.Height = 46;
            UV.Y = 86;
            int _x = 0;
            switch (rank)
            {
                default:
                case 'S': _x = 0; break;
                case 'A': _x = UV.Width; break;
                case 'B': _x = 2 * UV.Width; break;
                case 'C': _x = 3 * UV.Width; break;
                case 'D': _x = 4 * UV.Width; break;
                case 'E': _x = 5 * UV.Width; break;
                case 'F': _x = 6 * UV.Width; break;
            }

            if (_x == UV.X)
                return false;
            UV.X = _x;
            return true;
        }

        public static bool GetTinyRankUV(char rank, ref Rectangle UV)
        {
            UV.Width = 18;
            UV.Height = 18;
            UV.Y = 86;
            // Tiny cells start after the seven small cells on the same row, at 7 * 46 = 322. 'A'
            // gives 322 and 'C' gives 322 + 36 = 358; without a default case, 'S' and every other
            // character also stay at 322.
            int _x = 7 * 46;
            switch (rank)
            {
                case 'A': _x += 0; break;
                case 'B': _x += UV.Width; break;
                case 'C': _x += 2 * UV.Width; break;
                case 'D': _x += 3 * UV.Width; break;
                case 'E': _x += 4 * UV.Width; break;
                case 'F': _x += 5 * UV.Width; break;
            }

            if (_x == UV.X)
                return false;
            UV.X = _x;
            return true;
        }

        /// <summary>
        /// Returns the count each bonus action requires, mostly read from static members of the
        /// bonus-action classes. Perfect timing uses a fixed 6, and types without a case return 0.
        /// </summary>
        public static int GetBAValue(int index)
        {
            switch ((BonusActionsType)index)
            {
                case BonusActionsType.BA_PerfectTiming: return 6; //Nb bombs
                case BonusActionsType.BA_Freezer: return Entities.BonusActions.BA_EMPKills.NbEmpKillsNeeded;
                case BonusActionsType.BA_Paradox: return Entities.BonusActions.BA_Paradox.MinKills;
                case BonusActionsType.BA_Strike: return Entities.BonusActions.BA_Strike.MinKills;
                case BonusActionsType.BA_Dodge: return Entities.BonusActions.BA_Dodge.NbDodgeNeeded;
                case BonusActionsType.BA_Glue: return Entities.BonusActions.BA_Glue.MinEnemies;
                case BonusActionsType.BA_Company: return Entities.BonusActions.BA_Company.MinKills;
                case BonusActionsType.BA_Bomber: return Entities.BonusActions.BA_Bomber.MinKills;
                case BonusActionsType.BA_Knight: return Entities.BonusActions.BA_Knight.MinKills;
                case BonusActionsType.BA_BBQ: return Entities.BonusActions.BA_BBQ.MinKills;
                case BonusActionsType.BA_Windjammer: return Entities.BonusActions.BA_Bounce.MinKills;
                case BonusActionsType.BA_FireWall: return Entities.BonusActions.BA_Trail.MinKills;
                case BonusActionsType.BA_Toxic: return Entities.BonusActions.BA_Slow.DeathByPoison;
            }
            return 0;
        }

        /// <summary>
        /// Localized title for a bonus action index, resolved through Strings and so following the
        /// culture set in ApplyOptions; unlisted indices give "".
        /// </summary>
        public static String GetBATitle(int index)
        {
            switch((BonusActionsType)index)
            {
                case BonusActionsType.BA_PerfectTiming: return Strings.BA_PatientMine;
                case BonusActionsType.BA_Freezer: return Strings.BA_EMPKills;
                case BonusActionsType.BA_Lazy: return Strings.BA_TurretKills;
                case BonusActionsType.BA_Paradox: return Strings.BA_Paradox;
                case BonusActionsType.BA_Strike: return Strings.BA_Strike;
                case BonusActionsType.BA_Dodge: return Strings.BA_Dodge;
                case BonusActionsType.BA_Glue: return Strings.BA_Glue;
                case BonusActionsType.BA_PowerSteering: return Strings.BA_PowerSteering;
                case BonusActionsType.BA_Company: return Strings.BA_Company;
                case BonusActionsType.BA_Bomber: return Strings.BA_Bomber;
                case BonusActionsType.BA_Funker: return Strings.BA_ShieldBlock;
                case BonusActionsType.BA_Vacuum: return Strings.BA_Vacuum;
                case BonusActionsType.BA_Knight: return Strings.BA_Knight;
                case BonusActionsType.BA_BBQ: return Strings.BA_BBQ;
                case BonusActionsType.BA_Shotgun: return Strings.BA_Shotgun;
                case BonusActionsType.BA_TriggerCrazy: return Strings.BA_HeatLove;
                case BonusActionsType.BA_Windjammer: return Strings.BA_Bounce;
                case BonusActionsType.BA_FireWall: return Strings.BA_Trail;
                case BonusActionsType.BA_Highway: return Strings.BA_Nitro;
                case BonusActionsType.BA_Toxic: return Strings.BA_Slow;
                case BonusActionsType.BA_Bullseye: return Strings.BA_Bullseye;
                case BonusActionsType.BA_Multikill: return Strings.BA_MultiKill;
                case BonusActionsType.BA_XPGetter: return Strings.BA_XPGetter;
                case BonusActionsType.BA_Chain: return Strings.BA_ChainKill;
                case BonusActionsType.BA_Naked: return Strings.BA_Naked;
                case BonusActionsType.BA_OneLifer: return Strings.BA_OneLifer;
            }
            return "";
        }

        /// <summary>
        /// Localized description, with the same index mapping as GetBATitle and the same "" for
        /// indices without a case.
        /// </summary>
        public static String GetBADesc(int index)
        {
            switch ((BonusActionsType)index)
            {
                case BonusActionsType.BA_PerfectTiming: return Strings.BA_PatientMine_Desc;
                case BonusActionsType.BA_Freezer: return Strings.BA_EMPKills_Desc;
                case BonusActionsType.BA_Lazy: return Strings.BA_TurretKills_Desc;
                case BonusActionsType.BA_Paradox: return Strings.BA_Paradox_Desc;
                case BonusActionsType.BA_Strike: return Strings.BA_Strike_Desc;
                case BonusActionsType.BA_Dodge: return Strings.BA_Dodge_Desc;
                case BonusActionsType.BA_Glue: return Strings.BA_Glue_Desc;
                case BonusActionsType.BA_PowerSteering: return Strings.BA_PowerSteering_Desc;
                case BonusActionsType.BA_Company: return Strings.BA_Company_Desc;
                case BonusActionsType.BA_Bomber: return Strings.BA_Bomber_Desc;
                case BonusActionsType.BA_Funker: return Strings.BA_ShieldBlock_Desc;
                case BonusActionsType.BA_Vacuum: return Strings.BA_Vacuum_Desc;
                case BonusActionsType.BA_Knight: return Strings.BA_Knight_Desc;
                case BonusActionsType.BA_BBQ: return Strings.BA_BBQ_Desc;
                case BonusActionsType.BA_Shotgun: return Strings.BA_Shotgun_Desc;
                case BonusActionsType.BA_TriggerCrazy: return Strings.BA_HeatLove_Desc;
                case BonusActionsType.BA_Windjammer: return Strings.BA_Bounce_Desc;
                case BonusActionsType.BA_FireWall: return Strings.BA_Trail_Desc;
                case BonusActionsType.BA_Highway: return Strings.BA_Nitro_Desc;
                case BonusActionsType.BA_Toxic: return Strings.BA_Slow_Desc;
                case BonusActionsType.BA_Bullseye: return Strings.BA_Bullseye_Desc;
                case BonusActionsType.BA_Multikill: return Strings.BA_MultiKill_Desc;
                case BonusActionsType.BA_XPGetter: return Strings.BA_XPGetter_Desc;
                case BonusActionsType.BA_Chain: return Strings.BA_ChainKill_Desc;
                case BonusActionsType.BA_Naked: return Strings.BA_Naked_Desc;
                case BonusActionsType.BA_OneLifer: return Strings.BA_OneLifer_Desc;
            }
            return "";
        }
        #endregion
    }
}
