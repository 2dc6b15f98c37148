/*
 * Prepares the screen where the player equips items and upgrades before entering the next room.
 * CustomInitialize runs the whole setup in order: it loads the ship model and points the camera,
 * takes the item and upgrade collections from arcade setup or from the saved data, creates the
 * next room by reflection and fills its waves from a serialized spawn file, then loads HUD, sound,
 * lighting and background. It then marks which button slots and upgrade slots hold items, starts
 * the tutorial dialogs when needed, starts the shine particles and draws the inventory for the
 * first time. LoadLightingParameters calls LoadBackground, so lights are added before the hexagon
 * background.
 */
using System;
using System.Collections.Generic;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using IxnoVik.Entities;
using IxnoVik.Entities.Enemies;
using IxnoVik.Entities.ItemManagement.Items;
using IxnoVik.Entities.ItemManagement.Upgrades;
using IxnoVik.Entities.WaveManagement;
using IxnoVik.Entities.WaveManagement.RoomWaves;
using IxnoVik.GlobalDataClasses;
using IxnoVik.GraphicEngine;
using IxnoVik.HUD;
using NorroLor;
using DraleTor.Objects;

namespace IxnoVik.Screens
{
	public partial class ItemChoiceScreen : Screen
	{
	    /// <summary>
	    /// Layout and animation constants for the decorative hexagon background built in
	    /// LoadBackground.
	    /// </summary>
	    private const int NB_ITEMS_PER_LINE = 5;
        private const float SCALE = 0.75f;

        private const float MIN_SCALE = 0.75f;
        private const float MAX_SCALE = 1.5f;

        /// <summary>
        /// Width of one hexagon before SCALE is applied; LoadBackground multiplies it by SCALE to
        /// get the grid spacing.
        /// </summary>
        private const float HEXA_SIZE = 5.25f;
        private const float HEXA_WIDTH = 5.25f;

        /// <summary>
        /// The background grid has 15 rows of 6 hexagons, so it uses 90 of the 100 instances
        /// requested in LoadBackground.
        /// </summary>
        private const int NB_IN_ROW = 6;
        private const int NB_ROW = 15;

        /// <summary>
        /// Range for the random HitTimer given to each background hexagon.
        /// </summary>
        private const float MIN_SCALE_SPEED = 0.5f;
        private const float MAX_SCALE_SPEED = 1.0f;

        private SPG_ModelDrawableBatch _ship_drawable_batch;

        private bool _need_refresh = false;

        /// <summary>
        /// Frame that has focus and frame that has been entered; CustomInitialize starts with the
        /// LT frame focused and none entered.
        /// </summary>
        private SelectedFrame _frame_selected = SelectedFrame.None;
        private SelectedFrame _frame_entered = SelectedFrame.None;

	    /// <summary>
	    /// In campaign mode these point to the collections in the current saved data, so edits made
	    /// here change that data directly.
	    /// </summary>
	    private GenericItem[] _chosen_item_array;
	    private List<GenericItem> _available_item_list;
	    private GenericUpgrade[] _chosen_upgrade_array;
	    private List<GenericUpgrade> _available_upgrade_list;

        private int _current_selected_upgrade_slot;
        private int _selected_upgrade_slot;
        
        /// <summary>
        /// Position in _available_item_list plus one of the item on each button: -1 means no item
        /// on that button, 0 means an item whose icon matched no available item.
        /// </summary>
        private int _lb_index = -1;
        private int _rb_index = -1;
        private int _lt_index = -1;
        private int _rt_index = -1;

        /// <summary>
        /// Copies of the button indices as they were when the screen opened.
        /// </summary>
        private int _previous_lb_index = -1;
        private int _previous_rb_index = -1;
        private int _previous_lt_index = -1;
        private int _previous_rt_index = -1;

        private int _current_selected_item_index;
        private int _selected_item_index;

        private BaseRoomWaves _room;

        /// <summary>
        /// Reset to zero in CustomInitialize before the HUD is loaded.
        /// </summary>
        private int _nb_enemy_type = 0;

        /// <summary>
        /// Set only when the first-build tutorial dialog is launched.
        /// </summary>
        private bool _need_action_tuto = false;

        HUD_Sprite _cursor;
        private HUD_Sprite _gear;

        private SPG_ParticleHandler _shine;

        #region INVENTORY MODE

        private InventoryMode _inventory_mode;

        #endregion

	    private SPG_InstancedModels _instance_generator;

        private float _timer = 0.0f;

        public float CameraX;
        public float CameraY;
		
		public void CustomInitialize()
		{
            // The render manager is loaded first because the model, lights, particles and
            // instanced background below are all added to it.
            RenderManager.Instance.Load(false, false);

		    // The hero ship is placed at z = 50 with no rotation and unit scale.
		    _ship_drawable_batch = RenderManager.Instance.AddModel("Models/Hero/Hero_FPP",
                                                                   RenderManager.MaterialType.NormalMap,
                                                                   new Vector3(0.0f, 0.0f, 50.0f),
                                                                   new Vector3(0.0f,0.0f,0.0f),
                                                                   new Vector3(1.0f));

		    if (ARCADE_MODE)
		        InitializeArraysForArcade();
		    else
		    {
                // Campaign mode shares the saved data's arrays and lists instead of copying them.
                _chosen_item_array = GlobalDatas.Instance.CurrentDatas.ChosenItemsArray;
                _available_item_list = GlobalDatas.Instance.CurrentDatas.AvailableItemsList;
                _chosen_upgrade_array = GlobalDatas.Instance.CurrentDatas.ChosenUpgradesArray;
                _available_upgrade_list = GlobalDatas.Instance.CurrentDatas.AvailableUpgradesList;
            }

            // The camera sits 50 units in front of CameraZ and looks back at the origin; its up
            // vector is taken from the new rotation so the view stays upright.
            Renderer.Camera.Position = new Vector3(CameraX, CameraY, CameraZ + 50.0f);
            Renderer.Camera.SetLookAtRotationMatrix(new Vector3(0.0f, 0.0f, 0.0f));
            Renderer.Camera.UpVector = Renderer.Camera.RotationMatrix.Up;

            // An empty NextRoom, or the name TestRoomWaves, sends setup to the test room branch
            // below.
            if (GlobalDatas.Instance.NextRoom != "" && GlobalDatas.Instance.NextRoom != "TestRoomWaves")
            {
                if (ARCADE_MODE)
                {
                    // The room class is found from its full type name, namespace plus stage folder
                    // plus room name, and built with the current screen's content manager name.
                    if(BOSS_RUSH_LEVEL>=0)
                        _room = (BaseRoomWaves)Activator.CreateInstance(Type.GetType(("IxnoVik.Entities.WaveManagement.RoomWaves." + GlobalDatas.Instance.CurrentStage + "." + GlobalDatas.Instance.NextRoom)), ScreenManager.CurrentScreen.ContentManagerName);
                    else
                        _room = (BaseRoomWaves)Activator.CreateInstance(Type.GetType(("IxnoVik.Entities.WaveManagement.RoomWaves." + "ArcadeMode" + "." + GlobalDatas.Instance.NextRoom)), ScreenManager.CurrentScreen.ContentManagerName);

                } else {
                    // Stage 7 reuses rooms from earlier stages: each boss game mode picks the
                    // Stage1 to Stage6 namespace, e.g. VolcanoBoss builds Stage3Screen.NextRoom.
                    // Splash, BonusRoom and Arcade create no room here.
                    if(GlobalDatas.Instance.CurrentStage == "Stage7Screen") {
                        switch(GlobalDatas.Instance.NextGameMode) {
                            case GameMode.Splash: 
                                break;
                            case GameMode.BonusRoom:
                                break;
                            case GameMode.Arcade:
                                break;
                            case GameMode.FPPBoss:
                                _room = (BaseRoomWaves)Activator.CreateInstance(Type.GetType(("IxnoVik.Entities.WaveManagement.RoomWaves." + "Stage1Screen" + "." + GlobalDatas.Instance.NextRoom)), ScreenManager.CurrentScreen.ContentManagerName);
                                break;
                            case GameMode.JungleBoss:
                                _room = (BaseRoomWaves) Activator.CreateInstance(Type.GetType(("IxnoVik.Entities.WaveManagement.RoomWaves." + "Stage2Screen" + "." + GlobalDatas.Instance.NextRoom)), ScreenManager.CurrentScreen.ContentManagerName);
                                break;
                            case GameMode.VolcanoBoss:
                                _room = (BaseRoomWaves) Activator.CreateInstance(Type.GetType(("IxnoVik.Entities.WaveManagement.RoomWaves." + "Stage3Screen" + "." + GlobalDatas.Instance.NextRoom)), ScreenManager.CurrentScreen.ContentManagerName);
                                break;
                            case GameMode.JunkBoss:
                                _room = (BaseRoomWaves) Activator.CreateInstance(Type.GetType(("IxnoVik.Entities.WaveManagement.RoomWaves." + "Stage4Screen" + "." + GlobalDatas.Instance.NextRoom)), ScreenManager.CurrentScreen.ContentManagerName);
                                break;
                            case GameMode.IceBoss:
                                _room = (BaseRoomWaves) Activator.CreateInstance(Type.GetType(("IxnoVik.Entities.WaveManagement.RoomWaves." + "Stage5Screen" + "." + GlobalDatas.Instance.NextRoom)), ScreenManager.CurrentScreen.ContentManagerName);
                                break;
                            case GameMode.QuanticBoss:
                                _room = (BaseRoomWaves)Activator.CreateInstance(Type.GetType(("IxnoVik.Entities.WaveManagement.RoomWaves." + "Stage6Screen" + "." + GlobalDatas.Instance.NextRoom)), ScreenManager.CurrentScreen.ContentManagerName);
                                break;
                        }
                    } else
                        _room = (BaseRoomWaves)Activator.CreateInstance(Type.GetType(("IxnoVik.Entities.WaveManagement.RoomWaves." + GlobalDatas.Instance.CurrentStage + "." + GlobalDatas.Instance.NextRoom)), ScreenManager.CurrentScreen.ContentManagerName);
                }

            }
            else
            {
                // The test room sets its global parameters first, then is built with the TestRoom
                // content name.
                TestRoomScreen.LoadTestRoomGlobalParameters('0');
                _room = (BaseRoomWaves)Activator.CreateInstance(Type.GetType(("IxnoVik.Entities.WaveManagement.RoomWaves.TestRoomWaves")), "TestRoom");
            }

            #region WAVES

            // Any exception while opening or parsing the wave file is caught and ignored, so the
            // screen still opens; the room's Waves then holds whatever was added before the
            // failure.
            try
            {
                // The wave file path is Maps\<stage>\<room name>\Waves.SPA, read from the maps
                // content.
                var stream_wave = GameplayScreen.MapsContent.GetFileStream("Maps\\" + GlobalDatas.Instance.CurrentStage + "\\" + _room.RoomName + "\\" + "Waves.SPA");

                var serializer_wave = new System.Xml.Serialization.XmlSerializer(typeof(SpawningEditor.Spawning));
                var data_wave = (SpawningEditor.Spawning)serializer_wave.Deserialize(stream_wave);
                stream_wave.Close();

                // Waves the room built on its own are removed so only the file's waves remain.
                _room.Waves.Clear();

                // The nested spawn-point and wave lists are flattened into one list, and each wave
                // takes the location of its spawn point; two spawn points with three waves each
                // give six Wave objects.
                for (int i = 0; i < data_wave.SpawnPointWaves.Count; ++i)
                {
                    for (int j = 0; j < data_wave.SpawnPointWaves[i].SpawnWaves.Count; ++j)
                    {
                        var new_wave = new Wave();
                        new_wave.SpawnLocation = data_wave.SpawnPointWaves[i].SpawnPoint;
                        new_wave.SpawnTime = data_wave.SpawnPointWaves[i].SpawnWaves[j].StartTime;
                        new_wave.TimeBetweenSpawn = data_wave.SpawnPointWaves[i].SpawnWaves[j].TimeBetweenSpawn;
                        new_wave.WaveIndex = data_wave.SpawnPointWaves[i].SpawnWaves[j].WaveIndex;
                        new_wave.EnemyType = data_wave.SpawnPointWaves[i].SpawnWaves[j].EnemyType;
                        new_wave.NbEnemiesSpawned = data_wave.SpawnPointWaves[i].SpawnWaves[j].NbEnemies;
                        new_wave.Spline = data_wave.SpawnPointWaves[i].SpawnWaves[j].Spline;

                        _room.Waves.Add(new_wave);
                    }
                }
            }
            catch
            { }

            #endregion

            _nb_enemy_type = 0;

            _need_action_tuto = false;

            // HUD windows must exist before the inventory section below switches their textures
            // and sets their UVs.
            LoadHUD();
            LoadSound();
            LoadLightingParameters();

            #region INVENTORY LOADING
            HUD_Sprite temp_window = null;
            // For each equipped item, the matching available item is found by comparing icons, and
            // the item's button decides which HUD window shows its icon. If the match is at list
            // position 2, the button index becomes 3; without a match it stays 0.
            for (int i = 0; i < _chosen_item_array.Length; ++i)
            {
                if (_chosen_item_array[i] != null)
                {
                    int index = 0;

                    for (int l = 0; l < _available_item_list.Count; ++l)
                    {
                        if (_available_item_list[l].Icon.Equals(_chosen_item_array[i].Icon))
                        {
                            index = l + 1;
                            break;
                        }
                    }

                    switch (_chosen_item_array[i].AssociatedButton)
                    {
                        case Xbox360GamePad.Button.RightShoulder:
                            SP_Game.HUDManager.SwitchTexture("RB_Item", "Equipements/Equipments_Sheet");
                            SP_Game.HUDManager.GetWindow("RB_Item", ref temp_window);
                            GenericItem.GetEquipmentUV(_chosen_item_array[i].Icon, ref temp_window.DrawableBatch.UV);

                            _rb_index = index;

                            break;
                        case Xbox360GamePad.Button.RightTrigger:
                            SP_Game.HUDManager.SwitchTexture("RT_Item", "Equipements/Equipments_Sheet");
                            SP_Game.HUDManager.GetWindow("RT_Item", ref temp_window);
                            GenericItem.GetEquipmentUV(_chosen_item_array[i].Icon, ref temp_window.DrawableBatch.UV);

                            _rt_index = index;

                            break;
                        case Xbox360GamePad.Button.LeftShoulder:
                            SP_Game.HUDManager.SwitchTexture("LB_Item", "Equipements/Equipments_Sheet");
                            SP_Game.HUDManager.GetWindow("LB_Item", ref temp_window);
                            GenericItem.GetEquipmentUV(_chosen_item_array[i].Icon, ref temp_window.DrawableBatch.UV);

                            _lb_index = index;

                            break;
                        case Xbox360GamePad.Button.LeftTrigger:
                            SP_Game.HUDManager.SwitchTexture("LT_Item", "Equipements/Equipments_Sheet");
                            SP_Game.HUDManager.GetWindow("LT_Item", ref temp_window);
                            GenericItem.GetEquipmentUV(_chosen_item_array[i].Icon, ref temp_window.DrawableBatch.UV);

                            _lt_index = index;

                            break;
                    }
                }
            }

            // The starting selection is kept in the previous indices.
            _previous_lt_index = _lt_index;
            _previous_lb_index = _lb_index;
            _previous_rb_index = _rb_index;
            _previous_rt_index = _rt_index;

            // Upgrade slots are matched the same way, by icon, storing position plus one; each
            // match also shows the upgrade's icon in the window named Upgrade plus the slot
            // number. Empty slots are skipped by the null check.
            for (int i = 0; i < _chosen_upgrade_array.Length; ++i)
            {
                for (int l = 0; l < _available_upgrade_list.Count; ++l)
                {
                    if(_chosen_upgrade_array[i] != null)
                        if (_available_upgrade_list[l].Icon.Equals(_chosen_upgrade_array[i].Icon))
                        {
                            _upgrade_index[i] = l + 1;
                            _previous_upgrade_index[i] = l + 1;
                            SP_Game.HUDManager.SwitchTexture(("Upgrade" + i), "Upgrades/Upgrades_Sheet");
                            HUD_Sprite upgrade_window = null;
                            SP_Game.HUDManager.GetWindow(("Upgrade" + i), ref upgrade_window);
                            GenericUpgrade.GetUpgradeUV(_chosen_upgrade_array[i].Icon,
                                                        ref upgrade_window.DrawableBatch.UV);
                        }
                }
            }

            // Selection starts on the LT frame with nothing entered and no item or upgrade chosen,
            // while the cursors rest on the first entries.
            _need_refresh = true;
            _frame_selected = SelectedFrame.LT_Frame;
            _frame_entered = SelectedFrame.None;
            _selected_upgrade_slot = -1;
            _selected_item_index = -1;
            _current_selected_item_index = 0;
            _current_selected_upgrade_slot = 0;
            #endregion

            #region TUTO

            // The first campaign visit shows the three build tutorial pages, plus the unlock order
            // page when more than one item is available and that page has not been seen. Both
            // flags are set at launch, so later visits never repeat the dialog.
            if (!GlobalDatas.Instance.CurrentDatas.IsTutoPassed && !ARCADE_MODE)
            {
                var list = new List<string>(3) { "Tuto_Build", "Tuto_Build2", "Tuto_Build3" };

                if (_available_item_list.Count > 1 && !GlobalDatas.Instance.CurrentDatas.TutoOrderPassed)
                {
                    list.Add("Tuto_UnlockOrder");
                    GlobalDatas.Instance.CurrentDatas.TutoOrderPassed = true;
                }
                    
                SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", list, 0.0001f);

                GlobalDatas.Instance.CurrentDatas.IsTutoPassed = true;

                _need_action_tuto = true;
            }
            else if (!GlobalDatas.Instance.CurrentDatas.TutoOrderPassed && _available_item_list.Count > 1 && !ARCADE_MODE)
            {
                SP_Game.HUDManager.DialogBox.LaunchDialog("Fred", "Tuto_UnlockOrder", 0.0001f);

                GlobalDatas.Instance.CurrentDatas.TutoOrderPassed = true;
            }

            #endregion

            #region SHINE
            // The shine particle system is played only if the render manager returned one.
            _shine = RenderManager.Instance.AddParticlesSystem("Build_Shine", new Vector3(0.0f, 0.0f, 46.0f));
            if (_shine != null)
                _shine.Play();
            #endregion

            // The screen opens in room info mode, and the inventory is drawn once with -1 for both
            // arguments.
            _inventory_mode = InventoryMode.RoomInfos;
            RefreshInventory(-1, -1);
		}

	    /// <summary>
	    /// Resets bloom, then adds one light for each light object in the build map and updates the
	    /// light renderer with the whole map before the background is loaded.
	    /// </summary>
	    private void LoadLightingParameters()
        {
            RenderManager.Instance.ResetBloomSettings(false);

            var stream = GameplayScreen.MapsContent.GetFileStream("Maps\\Build\\Build.MAP");

            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(DraleTor.LE_Map));
            DraleTor.LE_Map data = (DraleTor.LE_Map)serializer.Deserialize(stream);
            stream.Close();

            #region Lights

            // Only light objects are used; other map objects fall through the switch and are
            // ignored.
            for (int k = 0; k < data.ObjectList.Count; ++k)
            {
                DraleTor.LE_Map.MapObject type = data.ObjectList[k].ObjectType;
                switch (type)
                {
                    case DraleTor.LE_Map.MapObject.MapObject_Light:
                        {
                            DraleTor.Objects.LE_Light light = (LE_Light)data.ObjectList[k];
                            RenderManager.Instance.AddLight(new Vector3(light.PositionX, light.PositionY, light.PositionZ), new Color(light.R, light.G, light.B), light.Attenuation);
                        }
                        break;
                }
            }
            RenderManager.Instance.RendererBatch.LightRenderer.UpdateRender(data);

            #endregion

            LoadBackground();
        }

	    /// <summary>
	    /// Lays out the background as staggered hexagon rows from one instanced model, gives each
	    /// hexagon a random depth and a random timer, and does nothing if the instanced model could
	    /// not be created.
	    /// </summary>
	    private void LoadBackground()
	    {
	        Vector3 rotation = Vector3.Zero;
            Vector3 scale = new Vector3(MIN_SCALE, MIN_SCALE, 4.0f);
            Vector3 position = new Vector3(-15.0f, 10.0f, 3.0f);

	        // All instances start at (-15, 10, 3) with scale (0.75, 0.75, 4), and up to 100 are
	        // requested.
	        _instance_generator = RenderManager.Instance.AddInstancedModel("Cells/Hexa_In_Shop", RenderManager.MaterialType.Lambert,
	            ref position, ref rotation, ref scale, 100, MazeScreen.CellsContent);

	        if (_instance_generator != null)
	        {
	            // Spacing uses scaled sizes: width is 0.75 × 5.25 = 3.9375.
	            float width = SCALE * HEXA_WIDTH;

	            float height = HEXA_HEIGHT * SCALE;

	            for (int j = 0; j < NB_ROW; ++j)
	            {
	                for (int i = 0; i < NB_IN_ROW; ++i)
	                {
	                    // Instances are taken in row order, so row j, column i uses instance j × 6
	                    // + i.
	                    var instance = _instance_generator.GetInstance(j * NB_IN_ROW + i);

	                    if (instance != null)
	                    {
	                        // Even rows start at x = -15 and step 1.5 × 3.9375 = 5.90625 per
	                        // column; odd rows are shifted right by 0.75 × 3.9375 = 2.953125 so
	                        // the hexagons interlock. Each row sits half a scaled height below the
	                        // one above.
	                        if (j % 2 == 0)
	                        {
	                            instance.PositionX = position.X + i * MAX_SCALE * width;
	                            instance.PositionY = position.Y - j * 0.5f * height;
	                        }
	                        else
	                        {
	                            instance.PositionX = position.X + i * MAX_SCALE * width + 0.75f * width;
	                            instance.PositionY = position.Y - j * 0.5f * height;
	                        }
	                        
	                        instance.PositionZ = position.Z;

	                        // A random amount between 0.75 and 1.5 is added to each hexagon's
	                        // depth scale, and the resulting scale is stored in ScaleSaved.
	                        float scale_modifier = SPG_MathUtils.RandomNumberBetween(MIN_SCALE, MAX_SCALE);
	                        instance.ScaleZ += scale_modifier;
	                        instance.ScaleSaved = instance.Scale;

	                        instance.HitTimer = SPG_MathUtils.RandomNumberBetween(MIN_SCALE_SPEED, MAX_SCALE_SPEED);
	                    }
	                }
	            }
	        }
	    }

	    /// <summary>
	    /// Audio content is loaded and the theme started only while START_MUSIC is set; clearing it
	    /// afterwards makes this run once until something sets the flag again.
	    /// </summary>
	    private void LoadSound()
	    {
	        if (START_MUSIC)
	        {
                SP_Game.AudioManager.LoadAudioContent();

                SP_Game.AudioManager.PlaySound("Theme");

	            START_MUSIC = false;
	        }
	    }
	}
}
