/*
 * On initialization, loads the renderer, reads a fixed level file and turns each recognized map
 * object into lights, particles, entities or built decor, then adds one spinning rank model.
 * Objects are created while the map is walked, and the light renderer is refreshed only after the
 * walk, so it sees every light that was added. LoadHUD sets up a selection prompt with A and B
 * button sprites cut from one texture sheet.
 */
using System;
using System.IO;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Graphics;

using DraleTor;
using DraleTor.Objects;
using NorroLor;

using IxnoVik.Entities;
using IxnoVik.Entities.Decor;
using IxnoVik.LevelEditor.Objects;
using IxnoVik.HUD;
using IxnoVik.Locales;

using Microsoft.Xna.Framework;
using IxnoVik.GraphicEngine;


namespace IxnoVik.Screens
{
    public partial class TestScreen
    {
        /// <summary>
        /// Initialization logic which is execute only one time for this Screen.
        /// </summary>
        void CustomInitialize()
        {
            RenderManager.Instance.Load(false, false);
            LoadMap();

            // AddModel places the model at (0, 0, 4), but the next lines give it a Z spin velocity
            // of 2 and move it to (5, 10, 2), so only the later position counts.
            _batch = RenderManager.Instance.AddModel("Models/Ranks/RankC", RenderManager.MaterialType.Default, new Vector3(0, 0, 4), Vector3.Zero, Vector3.One * 5);
            _batch.RotationZVelocity = 2;
            _batch.Position = new Vector3(5, 10, 2);
        }

        /// <summary>
        /// Activity logic in this function.
        /// </summary>
        void CustomActivity(bool firstTimeCalled)
        {
        }

        private void CustomDestroy()
        {
        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {
        }

        public virtual void LoadMap()
        {
            Stream stream;
            System.Xml.Serialization.XmlSerializer xml_serializer;

            // The level is read as XML into LE_Map, so the file has to match LE_Map's serializable
            // shape.
            stream = TitleContainer.OpenStream("Content\\Maps\\Stage6Screen\\Quantic_A_1\\Level.MAP");
            xml_serializer = new System.Xml.Serialization.XmlSerializer(typeof(LE_Map));
            _map = (LE_Map)xml_serializer.Deserialize(stream);
            stream.Close();

            for (int i = 0; i < _map.ObjectList.Count; i++)
            {
                // Each case casts the entry to the subclass that matches its ObjectType; an entry
                // whose type tag and class disagree throws InvalidCastException, and object types
                // with no case are skipped.
                switch (_map.ObjectList[i].ObjectType)
                {
                    case LE_Map.MapObject.MapObject_Light:
                        {
                            LE_Light temp_light;
                            temp_light = (LE_Light)_map.ObjectList[i];

                            RenderManager.Instance.AddLight(new Vector3(temp_light.PositionX, temp_light.PositionY, temp_light.PositionZ),
                                new Color(temp_light.R, temp_light.G, temp_light.B), temp_light.Attenuation);
                        }
                        break;
                    case LE_Map.MapObject.MapObject_Particles:
                        {
                            LE_ParticleSystem temp_ps;
                            temp_ps = (LE_ParticleSystem)_map.ObjectList[i];

                            SPG_ParticleHandler ph = RenderManager.Instance.AddParticlesSystem(temp_ps.ParticleName, temp_ps.Position);
                            // A null handler is not played, and loading carries on with the next
                            // object.
                            if (ph != null)
                                ph.Play();
                        }
                        break;
                    case LE_Map.MapObject.MapObject_ProgressiveDoor:
                        {
                            LE_ProgressiveDoor temp_pd;
                            ProgressiveDoor door;

                            temp_pd = (LE_ProgressiveDoor)_map.ObjectList[i];

                            // The screen keeps no reference to the door; only its position,
                            // rotation and name come from the map entry.
                            door = new ProgressiveDoor(ContentManagerName);

                            door.Position = temp_pd.Position;
                            door.RotationZ = temp_pd.RotationZ;
                            door.Name = temp_pd.Name;
                        }
                        break;
                    case LE_Map.MapObject.MapObject_Laser:
                        {
                            LE_Laser temp_laser;
                            ScenaricLaser laser;

                            temp_laser = (LE_Laser)_map.ObjectList[i];
                            laser = new ScenaricLaser(ContentManagerName);

                            // The laser is centered on the map position and reaches Scale units to
                            // each side along RotationZ: Scale 3, rotation 0 and position (1, 2,
                            // 0) give Start (-2, 2, 0) and End (4, 2, 0).
                            laser.Start = new Vector3(-temp_laser.Scale * (float)Math.Cos((float)temp_laser.RotationZ) + temp_laser.PositionX, -temp_laser.Scale * (float)Math.Sin((float)temp_laser.RotationZ) + temp_laser.PositionY, temp_laser.PositionZ);
                            laser.End = new Vector3(temp_laser.Scale * (float)Math.Cos((float)temp_laser.RotationZ) + temp_laser.PositionX, temp_laser.Scale * (float)Math.Sin((float)temp_laser.RotationZ) + temp_laser.PositionY, temp_laser.PositionZ);
                            laser.Color1 = temp_laser.Color1;
                            laser.Color2 = temp_laser.Color2;
                            laser.Name = temp_laser.Name;
                        }
                        break;
                    case LE_Map.MapObject.MapObject_Vegetation:
                        {
                            LE_Vegetation temp_veget;
                           

                            temp_veget = (LE_Vegetation)_map.ObjectList[i];
                            // Vegetation and lava build themselves from their own map data, and
                            // the screen creates nothing for them.
                            temp_veget.Build();
                        }
                        break;
                    case LE_Map.MapObject.MapObject_Lava:
                        {
                            LE_Lava temp_lava;

                            temp_lava = (LE_Lava)_map.ObjectList[i];
                            temp_lava.Build();
                        }
                        break;
                }
            }

            // Runs after the loop so that the light renderer is updated against the whole map once
            // every light has been added.
            RenderManager.Instance.RendererBatch.LightRenderer.UpdateRender(_map);
        }


        private void LoadHUD()
        {
            HUD_Sprite temp_sprite = null;

            // The sheet is loaded before any window names it as its texture; each window then
            // picks its image by a source rectangle on that sheet.
            SP_Game.HUDManager.LoadTexture("Buttons/Buttons_Sheet");
            temp_sprite = SP_Game.HUDManager.AddWindow("ModeSelectLeft", "Buttons/Buttons_Sheet", new Rectangle(5, 5, 32, 32), new Vector2(0.37f, 0.6f), true, false);
            temp_sprite.Scale = new Vector2(1.0f, 1.0f);
            temp_sprite.TextCentered = true;
            temp_sprite.TextFontSize = 16;
            temp_sprite.SetTextColor(255, 255, 255);
            temp_sprite.TextPosition = new Vector2(-0.1f, 0.5f);


            // The A and B prompts are both cut from the sheet at 44 by 64, drawn at half scale,
            // and show localized tooltip text from Strings with a stroke.
            HUD_Sprite temp_sprite3 = null;

            // A BUTTON
            temp_sprite3 = SP_Game.HUDManager.AddWindow("AButton", "Buttons/Buttons_Sheet", new Rectangle(239, 5, 44, 64), new Vector2(0.2f, 0.9f), true, false, "Item_Description");
            temp_sprite3.TextPosition = new Vector2(1.45f, 0.4f);
            temp_sprite3.SetTextColor(255, 255, 255);
            temp_sprite3.SetText(Strings.ToolTip_SelectSlot);
            temp_sprite3.Scale = new Vector2(0.5f, 0.5f);
            temp_sprite3.TextCentered = true;
            temp_sprite3.Stroke = true;

            // B BUTTON
            HUD_Sprite temp_sprite4 = null;

            temp_sprite4 = SP_Game.HUDManager.AddWindow("BButton", "Buttons/Buttons_Sheet", new Rectangle(190, 5, 44, 64), new Vector2(0.6f, 0.9f), true, false, "Item_Description2");
            temp_sprite4.TextPosition = new Vector2(1.45f, 0.4f);
            temp_sprite4.SetTextColor(255, 255, 255);
            temp_sprite4.SetText(Strings.ToolTip_UnselectSlot);
            temp_sprite4.Scale = new Vector2(0.5f, 0.5f);
            temp_sprite4.TextCentered = true;
            temp_sprite4.Stroke = true;
        }
    }
}
