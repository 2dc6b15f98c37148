#if FRB_XNA || WINDOWS_PHONE1 || SILVERLIGHT || MONODROID || IOS
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#elif MDX
using Microsoft.DirectX;
#if WIN_SHARED11
using SlimDX.Direct3D11;
#endif
using GraphicsDevice = Microsoft.DirectX.Direct3D.Device;
#endif

namespace IxnoVik.Screens
{
    public partial class GameplayScreen
    {
        public virtual void LoadLevel()
        {
            string stage = GlobalDataClasses.GlobalDatas.Instance.CurrentStage;
            if (Screens.ItemChoiceScreen.ARCADE_MODE)
            {
                if(Screens.ItemChoiceScreen.BOSS_RUSH_LEVEL < 0)
                {
                    stage = "ArcadeMode";
                }
                else
                {
                    stage = "Stage7Screen";
                }
            }
            _background_batch = GraphicEngine.RenderManager.Instance.AddModel(stage + "/" + RoomWaves.BackgroundName + "/" + RoomWaves.BackgroundName, GraphicEngine.RenderManager.MaterialType.NormalMap, new Vector3(), Vector3.Zero, new Vector3(1, 1, 1), Screens.MazeScreen.RoomsContent);
            _background_batch.RotationMatrix = Matrix.Identity;
            _background_batch.CurrentSPGModel.Rotation = Vector3.Zero;          

            // Set player custom options
            PlayerInstance.ActivateLight = RoomWaves.HasLight;

            if (stage == "Stage7Screen")
            {
                switch (GlobalDataClasses.GlobalDatas.GetCurrentGameMode())
                {
                    case GlobalDataClasses.GameMode.FPPBoss:
                        stage = "Stage1Screen";
                        break;
                    case GlobalDataClasses.GameMode.JungleBoss:
                        stage = "Stage2Screen";
                        break;
                    case GlobalDataClasses.GameMode.VolcanoBoss:
                        stage = "Stage3Screen";
                        break;
                    case GlobalDataClasses.GameMode.JunkBoss:
                        stage = "Stage4Screen";
                        break;
                    case GlobalDataClasses.GameMode.IceBoss:
                        stage = "Stage5Screen";
                        break;
                    case GlobalDataClasses.GameMode.QuanticBoss:
                        stage = "Stage6Screen";
                        break;
                }
            }

            LevelCollision = FlatRedBall.FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>("content/Maps/" + stage + "\\" + RoomWaves.RoomName + "\\Collision.shcx", ContentManagerName);
            LevelCollision.Visible = false;
            DangerCollision = FlatRedBall.FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>("content/Maps/" + stage + "\\" + RoomWaves.RoomName + "\\Collision_Danger.shcx", ContentManagerName);
            DangerCollision.Visible = false;
            try
            {
                LowLevelCollision = FlatRedBall.FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>("content/Maps/" + stage + "\\" + RoomWaves.RoomName + "\\LowLevelCollision.shcx", ContentManagerName);
                LowLevelCollision.Visible = false;
            }
            catch
            {
                LowLevelCollision = null;
            }
            WanderZone = FlatRedBall.FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>("content/Maps/" + stage + "\\" + RoomWaves.RoomName + "\\Collision_AI.shcx", ContentManagerName).Polygons[0];
            WanderZone.Visible = false;
            SplineList = FlatRedBall.FlatRedBallServices.Load<FlatRedBall.Math.Splines.SplineList>("content/Maps/" + stage + "\\" + RoomWaves.RoomName + "\\Splines.splx", ContentManagerName);
            LoadMap();

            for (int i = 0; i < RoomWaves.ObjectToDestroyList.Count; i++)
            {
                for (int j = 0; j < DestructibleObjectInstances.Count; j++)
                {
                    if (DestructibleObjectInstances[j].Name.Equals(RoomWaves.ObjectToDestroyList[i].Name))
                    {
                        RoomWaves.ObjectToDestroy.Add(DestructibleObjectInstances[j]);
                        break;
                    }
                }
            }

            for (int i = 0; i < RoomWaves.ObjectToDefendList.Count; i++)
            {
                for (int j = 0; j < DestructibleObjectInstances.Count; j++)
                {
                    if (DestructibleObjectInstances[j].Name.Equals(RoomWaves.ObjectToDefendList[i].Name))
                    {
                        DestructibleObjectInstances[j].ToBeDefended = true;
                        RoomWaves.ObjectToDefend.Add(DestructibleObjectInstances[j]);
                        break;
                    }
                }
            }

            for (int i = 0; i < SpawnLocations.Count; i++)
            {
                SpawnLocations[i].Load();
            }
            // We need to load wave information from .SPA       
            try
            {
                System.IO.Stream spaFileStream = _maps_content.GetFileStream("Maps\\" + stage + "\\" + RoomWaves.RoomName + "\\Waves.SPA");
                System.Xml.Serialization.XmlSerializer mapXmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(SpawningEditor.Spawning));
                SpawningEditor.Spawning spawning = (SpawningEditor.Spawning)mapXmlSerializer.Deserialize(spaFileStream);
                spaFileStream.Close();
                Entities.WaveManagement.Wave waveTmp;
                RoomWaves.Waves.Clear();
                for (int i = 0; i < spawning.SpawnPointWaves.Count; i++)
                {
                    for (int j = 0; j < spawning.SpawnPointWaves[i].SpawnWaves.Count; j++)
                    {
                        waveTmp = new Entities.WaveManagement.Wave();
                        waveTmp.SpawnLocation = spawning.SpawnPointWaves[i].SpawnPoint;
                        waveTmp.SpawnTime = spawning.SpawnPointWaves[i].SpawnWaves[j].StartTime;
                        waveTmp.TimeBetweenSpawn = spawning.SpawnPointWaves[i].SpawnWaves[j].TimeBetweenSpawn;
                        waveTmp.WaveIndex = spawning.SpawnPointWaves[i].SpawnWaves[j].WaveIndex;
                        waveTmp.EnemyType = spawning.SpawnPointWaves[i].SpawnWaves[j].EnemyType;
                        waveTmp.NbEnemiesSpawned = spawning.SpawnPointWaves[i].SpawnWaves[j].NbEnemies;
                        waveTmp.Spline = spawning.SpawnPointWaves[i].SpawnWaves[j].Spline;
                        RoomWaves.Waves.Add(waveTmp);
                    }
                }
            }
            catch
            {
            }
            
            WaveManager.Clear();
            RoomWaves.TimeBeforeExitAvailable = WaveManager.InitValues(RoomWaves.Waves, SpawnLocations, WanderZone, PlayerInstance) + 10;
            WaveManager.Pause = true;    
            // Exit Gate
            ExitGate.Load(GlobalDataClasses.GlobalDatas.GetCurrentGameMode() == GlobalDataClasses.GameMode.BonusRoom);

            InitEnvironementMovements();
        }

        public void InitEnvironementMovements()
        {
            if (_background_batch == null)
                return;

            string[] delimiters = { "_Rot_" };
            
            for(int i = 0; i < _background_batch.CurrentSPGModel.CurrentModel.Bones.Count; i++)
            {
                if (_background_batch.CurrentSPGModel.CurrentModel.Bones[i].Name.Contains("_Rot_"))
                {
                    string[] results = _background_batch.CurrentSPGModel.CurrentModel.Bones[i].Name.Split(delimiters, StringSplitOptions.None);
                    RotationParameters rot = new RotationParameters();
                    rot.Axis = results[1][0];
                    rot.Index = i;
                    rot.Speed = int.Parse(results[1].Substring(1));
                    rot.Transform = _background_batch.CurrentSPGModel.CurrentModel.Bones[i].Transform; 
                    _environement_rotations.Add(rot);
                }
            }
                    
        }

        public virtual void LoadMap()
        {
            string stage = GlobalDataClasses.GlobalDatas.Instance.CurrentStage;
            if (stage == "Stage7Screen")
            {
                switch (GlobalDataClasses.GlobalDatas.GetCurrentGameMode())
                {
                    case GlobalDataClasses.GameMode.FPPBoss:
                        stage = "Stage1Screen";
                        break;
                    case GlobalDataClasses.GameMode.JungleBoss:
                        stage = "Stage2Screen";
                        break;
                    case GlobalDataClasses.GameMode.VolcanoBoss:
                        stage = "Stage3Screen";
                        break;
                    case GlobalDataClasses.GameMode.JunkBoss:
                        stage = "Stage4Screen";
                        break;
                    case GlobalDataClasses.GameMode.IceBoss:
                        stage = "Stage5Screen";
                        break;
                    case GlobalDataClasses.GameMode.QuanticBoss:
                        stage = "Stage6Screen";
                        break;
                }
            }

            System.IO.Stream mapFileStream;

            if (Screens.ItemChoiceScreen.ARCADE_MODE && Screens.ItemChoiceScreen.BOSS_RUSH_LEVEL < 0)
                mapFileStream = _maps_content.GetFileStream("Maps\\ArcadeMode\\" + RoomWaves.RoomName + "\\Level.MAP");
            else
                mapFileStream = _maps_content.GetFileStream("Maps\\" + stage + "\\" + RoomWaves.RoomName + "\\Level.MAP");

            System.Xml.Serialization.XmlSerializer mapXmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(DraleTor.LE_Map));
            _map = (DraleTor.LE_Map)mapXmlSerializer.Deserialize(mapFileStream);
            mapFileStream.Close();                      
                        
            for (int i = 0; i < _map.ObjectList.Count; i++)
            {
                switch (_map.ObjectList[i].ObjectType)
                {
                    case DraleTor.LE_Map.MapObject.MapObject_ScenaricLaser:
                        {
                            LevelEditor.Objects.LE_ScenaricLaser laser = (LevelEditor.Objects.LE_ScenaricLaser)(object)_map.ObjectList[i];

                            Entities.Decor.ScenaricLaser sLaser = new Entities.Decor.ScenaricLaser(ContentManagerName);
                            sLaser.LoadSplines(laser.SplineName1, laser.SplineName2);
                            sLaser.Start = new Vector3(-laser.Scale * (float)Math.Cos(laser.RotationZ) + laser.PositionX, -laser.Scale * (float)Math.Sin(laser.RotationZ) + laser.PositionY, laser.PositionZ);                                                     
                            sLaser.End = new Vector3(laser.Scale * (float)Math.Cos(laser.RotationZ) + laser.PositionX, laser.Scale * (float)Math.Sin(laser.RotationZ) + laser.PositionY, laser.PositionZ);                                                     
                            sLaser.TimeActive = laser.TimeActive;
                            sLaser.TimeOff = laser.TimeOff;
                            sLaser.Color1 = laser.Color1;
                            sLaser.Color2 = laser.Color2;
                            sLaser.Delay = laser.Delay;
                            sLaser.Name = laser.Name;
                            DecorInstances.Add(sLaser);
                        }
                        break;

                    case DraleTor.LE_Map.MapObject.MapObject_Mirror:
                        {
                            Entities.Decor.Mirror mirror = Factories.MirrorFactory.CreateNew();
                            mirror.Position.X = _map.ObjectList[i].PositionX;
                            mirror.Position.Y = _map.ObjectList[i].PositionY;
                            mirror.Position.Z = 0;
                            mirror.RotationZ = _map.ObjectList[i].RotationZ;
                            mirror.Name = _map.ObjectList[i].Name;
                        }
                        break;

                    case DraleTor.LE_Map.MapObject.MapObject_AirStrikePoint:
                        {
                            Entities.Events.AirStrike.AirStrikePositions.Add(new Entities.Events.AirStrike.AS_Position_State(_map.ObjectList[i].Position));
                        }
                        break;

                    case DraleTor.LE_Map.MapObject.MapObject_SpawnLocation:
                        {
                            DraleTor.Objects.LE_SpawnLocation spawn = (DraleTor.Objects.LE_SpawnLocation)(object)_map.ObjectList[i];
                            Entities.Decor.SpawnLocation sSpawn = new Entities.Decor.SpawnLocation(ContentManagerName);
                            sSpawn.Position.X = spawn.PositionX;
                            sSpawn.Position.Y = spawn.PositionY;
                            sSpawn.Position.Z = 2;
                            if (spawn.RotationZ == 0)
                                sSpawn.RotationZ = (float)Math.Atan2(-spawn.PositionY, -spawn.PositionX);
                            else
                                sSpawn.RotationZ = spawn.RotationZ;
                            sSpawn.Name = spawn.Name;
                            if (spawn.ParticleEffect != null)
                            {
                                sSpawn.ParticleEffect = spawn.ParticleEffect;
                            }
                            SpawnLocations.Add(sSpawn);
                        }
                        break;

                    case DraleTor.LE_Map.MapObject.MapObject_ExitGate:
                        {
                            Entities.Decor.ExitGate gate = new Entities.Decor.ExitGate(ContentManagerName);
                            gate.Position = _map.ObjectList[i].Position;
                            // Delete ExitGate

                            ExitGate.Destroy();
                            ExitGate = gate;
                        }
                        break;

                    case DraleTor.LE_Map.MapObject.MapObject_Light:
                        {
                            DraleTor.Objects.LE_Light light = (DraleTor.Objects.LE_Light)(object)_map.ObjectList[i];
                            GraphicEngine.RenderManager.Instance.AddLight(new Vector3(light.PositionX, light.PositionY, light.PositionZ), new Color(light.R, light.G, light.B), light.Attenuation);
                        }
                        break;

                    case DraleTor.LE_Map.MapObject.MapObject_Turret:
                        {
                            Entities.Enemies.TurretEnemy sTurret = Factories.TurretEnemyFactory.CreateNew();
                            sTurret.Position = _map.ObjectList[i].Position;
                            sTurret.AI.Target = PlayerInstance;
                            sTurret.Z = 0.1f;
                            sTurret.Loot.Visible = false;
                            sTurret.Name = _map.ObjectList[i].Name;
                        }
                        break;

                    case DraleTor.LE_Map.MapObject.MapObject_ScriptedTurret:
                        {     
                            LevelEditor.Objects.LE_ScriptedTurret turret = (LevelEditor.Objects.LE_ScriptedTurret)(object)_map.ObjectList[i];
                            Entities.Enemies.ScriptedTurretEnemy sTurret = Factories.ScriptedTurretEnemyFactory.CreateNew();
                            sTurret.Position = _map.ObjectList[i].Position;
                            sTurret.RotationZ = _map.ObjectList[i].RotationZ;
                            sTurret.Z = 0.1f;
                            sTurret.Type = turret.Type;
                            sTurret.Name = _map.ObjectList[i].Name;
                        }
                        break;

                    case DraleTor.LE_Map.MapObject.MapObject_FixedFlameThrower:
                        {
                            LevelEditor.Objects.LE_FixedFlameThrower flame = (LevelEditor.Objects.LE_FixedFlameThrower)(object)_map.ObjectList[i];
                            Entities.Decor.FixedFlameThrower decor = new Entities.Decor.FixedFlameThrower(ContentManagerName);
                            decor.Position = flame.Position;
                            decor.RotationZ = flame.RotationZ;
                            decor.Delay = flame.Delay;
                            decor.Name = flame.Name;
                            DecorInstances.Add(decor);
                        }
                        break;

                    case DraleTor.LE_Map.MapObject.MapObject_AirThrower:
                        {
                            LevelEditor.Objects.LE_AirThrower flame = (LevelEditor.Objects.LE_AirThrower)(object)_map.ObjectList[i];
                            Entities.Decor.AirThrower decor = new Entities.Decor.AirThrower(ContentManagerName);
                            decor.Position = flame.Position;
                            decor.RotationZ = flame.RotationZ;
                            decor.Delay = flame.Delay;
                            decor.Name = flame.Name;
                            DecorInstances.Add(decor);
                        }
                        break;

                    case DraleTor.LE_Map.MapObject.MapObject_CircularSaw:
                        {
                            LevelEditor.Objects.LE_CircularSaw saw = (LevelEditor.Objects.LE_CircularSaw)(object)_map.ObjectList[i];
                            Entities.Decor.CircularSaw decor = new Entities.Decor.CircularSaw(ContentManagerName);
                            decor.Position = saw.Position;
                            decor.LoadSpline(saw.SplineName);
                            decor.Name = saw.Name;
                            DecorInstances.Add(decor);
                        }
                        break;

                    case DraleTor.LE_Map.MapObject.MapObject_HidingTurret:
                        {
                            Entities.Enemies.HidingTurretEnemy sTurret = Factories.HidingTurretEnemyFactory.CreateNew();
                            sTurret.Position = _map.ObjectList[i].Position;
                            sTurret.AI.Target = PlayerInstance;
                            sTurret.Z = -2.5f;
                            sTurret.Loot.Visible = false;
                            sTurret.Name = _map.ObjectList[i].Name;
                        }
                        break;

                    case DraleTor.LE_Map.MapObject.MapObject_BonusBarrel:
                        {
                            LevelEditor.Objects.LE_BonusBarrel barrel = (LevelEditor.Objects.LE_BonusBarrel)(object)_map.ObjectList[i];
                            Entities.Decor.BonusBarrel sBar = new Entities.Decor.BonusBarrel(ContentManagerName);
                            sBar.Position = _map.ObjectList[i].Position;   
                            sBar.SetType(barrel.Type);
                            DecorInstances.Add(sBar);
                        }
                        break;

                    case DraleTor.LE_Map.MapObject.MapObject_DestructibleObject:
                        {
                            DraleTor.Objects.LE_DestructibleObject barrel = (DraleTor.Objects.LE_DestructibleObject)(object)_map.ObjectList[i];
                            Entities.Decor.DestructibleObject bar = Factories.DestructibleObjectFactory.CreateNew();
                            bar.Position = barrel.Position;
                            bar.RotationZ = barrel.RotationZ;
                            bar.ModelName = barrel.Model;
                            bar.Name = barrel.Name;
                            bar.Life = barrel.HP;
                            bar.MaxLife = barrel.HP;
                            bar.Load(barrel.SplineName);
                        }
                        break;

                    case DraleTor.LE_Map.MapObject.MapObject_Particles:
                        {
                            DraleTor.Objects.LE_ParticleSystem particle = (DraleTor.Objects.LE_ParticleSystem)(object)_map.ObjectList[i];
                            GraphicEngine.SPG_ParticleHandler handler = GraphicEngine.RenderManager.Instance.AddParticlesSystem(particle.ParticleName, particle.Position);
                            if (handler != null)
                                handler.Play();
                        }
                        break;
                    case DraleTor.LE_Map.MapObject.MapObject_StartPosition:
                        {
                            PlayerInstance.Position.X = _map.ObjectList[i].PositionX;
                            PlayerInstance.Position.Y = _map.ObjectList[i].PositionY;
                        }
                        break;
                    case DraleTor.LE_Map.MapObject.MapObject_Portal:
                        {
                            LevelEditor.Objects.LE_Portal portal = (LevelEditor.Objects.LE_Portal)(object)_map.ObjectList[i];
                            Entities.Decor.Portal sPortal = new Entities.Decor.Portal(ContentManagerName);
                            sPortal.Position = portal.Position;
                            sPortal.RotationZ = portal.RotationZ;
                            sPortal.Name = portal.Name;
                            sPortal.GM = this;
                            sPortal.LinkedPortal = portal.LinkedPortalName;
                            DecorInstances.Add(sPortal);
                        }
                        break;
                    case DraleTor.LE_Map.MapObject.MapObject_ProgressiveDoor:
                        {
                            LevelEditor.Objects.LE_ProgressiveDoor door = (LevelEditor.Objects.LE_ProgressiveDoor)(object)_map.ObjectList[i];
                            Entities.Decor.ProgressiveDoor sDoor = new Entities.Decor.ProgressiveDoor(ContentManagerName);
                            sDoor.Position = door.Position;
                            sDoor.RotationZ = door.RotationZ;
                            sDoor.Name = door.Name;
                            DecorInstances.Add(sDoor);
                        }
                        break;
                    case DraleTor.LE_Map.MapObject.MapObject_ProgressiveSwitch:
                        {
                            LevelEditor.Objects.LE_ProgressiveSwitch switchh = (LevelEditor.Objects.LE_ProgressiveSwitch)(object)_map.ObjectList[i];
                            Entities.Decor.ProgressiveDoorSwitch sSwitch = new Entities.Decor.ProgressiveDoorSwitch(ContentManagerName);
                            sSwitch.Position = switchh.Position;
                            sSwitch.RotationZ = switchh.RotationZ;
                            sSwitch.Name = switchh.Name;
                            sSwitch.GM = this;
                            sSwitch.LinkedGate = switchh.LinkedDoorName;
                            DecorInstances.Add(sSwitch);
                        }
                        break;
                    case DraleTor.LE_Map.MapObject.MapObject_Laser:
                        {
                            DraleTor.Objects.LE_Laser laser = (DraleTor.Objects.LE_Laser)(object)_map.ObjectList[i];
                            Entities.Decor.ScenaricLaser sLaser = new Entities.Decor.ScenaricLaser(ContentManagerName);
                            sLaser.Start = new Vector3(-laser.Scale * (float)Math.Cos(laser.RotationZ) + laser.PositionX, -laser.Scale * (float)Math.Sin(laser.RotationZ) + laser.PositionY, laser.PositionZ);
                            sLaser.End = new Vector3(laser.Scale * (float)Math.Cos(laser.RotationZ) + laser.PositionX, laser.Scale * (float)Math.Sin(laser.RotationZ) + laser.PositionY, laser.PositionZ); 
                            sLaser.Color1 = laser.Color1;
                            sLaser.Color2 = laser.Color2;
                            sLaser.Name = laser.Name;
                            DecorInstances.Add(sLaser);
                        }
                        break;
                    case DraleTor.LE_Map.MapObject.MapObject_Vegetation:
                        {
                            LevelEditor.Objects.LE_Vegetation vege = (LevelEditor.Objects.LE_Vegetation)(object)_map.ObjectList[i];
                            vege.Build();
                        }
                        break;
                    case DraleTor.LE_Map.MapObject.MapObject_Lava:
                        {
                            LevelEditor.Objects.LE_Lava lava = (LevelEditor.Objects.LE_Lava)(object)_map.ObjectList[i];
                            lava.Build();
                        }
                        break;
                    case DraleTor.LE_Map.MapObject.MapObject_SlowZone:
                        {
                           Entities.Decor.SlowingArea area = new Entities.Decor.SlowingArea(ContentManagerName);
                           area.Position = _map.ObjectList[i].Position;
                           area.Name = _map.ObjectList[i].Name;
                           DecorInstances.Add(area);
                        }
                        break;
                    case DraleTor.LE_Map.MapObject.MapObject_Treadmill:
                        {
                            Entities.Decor.Treadmill tread = new Entities.Decor.Treadmill(ContentManagerName);
                            tread.Position = _map.ObjectList[i].Position;
                            tread.RotationZ = _map.ObjectList[i].RotationZ;
                            tread.Name = _map.ObjectList[i].Name;
                            DecorInstances.Add(tread);
                        }
                        break;
                }
            }

            for (int i = 0; i < DecorInstances.Count; i++)
            {
                DecorInstances[i].Load();
            }

            GraphicEngine.RenderManager.Instance.RendererBatch.LightRenderer.UpdateRender(_map);
        }
    }
}
