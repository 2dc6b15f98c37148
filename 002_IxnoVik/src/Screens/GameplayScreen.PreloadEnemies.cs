/*
 * Chooses, from the current room's background name, which enemy meshes and bullet types arcade
 * play needs, and loads them through the shared RenderManager instance and each bullet class's
 * static Preload. Each model call returns a value that is appended to _preload_models, so that
 * list grows by one entry per AddModel call made here. The base EnemyBullet and the XP item are
 * loaded for every room, then at most one switch case adds a stage-specific set.
 * RoomWaves.BackgroundName must already hold the room's name when the method is called, since it
 * is read once at the switch and never re-read.
 */
#region Using Statements
using System;

using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;

using IxnoVik.Entities;

using IxnoVik.Entities.Enemies;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using EasyPak;
using IxnoVik.Entities.Bullets;

using IxnoVik.GraphicEngine;
#endregion

namespace IxnoVik.Screens
{
    public partial class GameplayScreen : Screen
    {
        #region Gameplay-specific

        

        /// <summary>
        /// Runs top to bottom with no early exit: the common assets first, then at most one stage
        /// case. Nothing checks for entries that are already loaded, so calling it twice appends a
        /// second set of results to _preload_models. The XP item differs from every enemy model:
        /// scale 1.5, a first rotation component of π/2 (a quarter turn), and no _enemies_content
        /// argument. Example: for "Stage2Room" the list gains 1 XP item plus 10 enemy models, 11
        /// entries in all, and two bullet Preload calls run (EnemyBullet and QuadrupleEnemyBullet).
        /// </summary>
        public void PreloadArcadeEnemies()
        {
            // Projectiles //
            EnemyBullet.Preload();

            // Items //
            _preload_models.Add(RenderManager.Instance.AddModel("Models/Meshes/Xp_item",
                RenderManager.MaterialType.Default,
                new Vector3(100, 0, 0), new Vector3((float)Math.PI / 2, 0, 0), new Vector3(1.5f)));


            // Matching uses exact, case-sensitive string equality, as a C# string switch does. A
            // name that matches none of the six cases, including null, raises no exception and
            // leaves only the bullet and XP item loaded. Each case is self-contained and repeats
            // models that other stages also use (for example Enemy_medusa_sep appears in
            // Stage1Room, Stage2Room and Stage4Room), because only one case runs per call.
            switch (RoomWaves.BackgroundName)
            {
                // Stage1Room loads ten models and no extra bullet type, so it relies on the
                // EnemyBullet preload done above the switch.
                case "Stage1Room":
                    // Every enemy model in this method uses the same placement arguments: position
                    // (100, 0, 0), zero rotation, uniform scale 1.0, and _enemies_content as the
                    // content source. Only the path after "Enemies/" and the material type change
                    // from call to call.
                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Enemy_medusa_sep",
                           RenderManager.MaterialType.EnnemyLambert,
                           new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Enemy_medusa_shooter",
                           RenderManager.MaterialType.EnnemyLambert,
                           new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Enemy_medusa_dodge",
                           RenderManager.MaterialType.EnnemyLambert,
                           new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Missile",
                           RenderManager.MaterialType.EnnemyLambert,
                           new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Missile_Launcher",
                           RenderManager.MaterialType.EnnemyLambert,
                           new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Grapin",
                           RenderManager.MaterialType.EnnemyLambert,
                           new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    // EffectZone takes MaterialType.Default rather than EnnemyLambert, and the
                    // same pairing is repeated in Stage2Room, so a material change here leaves the
                    // two stages inconsistent unless both are edited.
                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/EffectZone",
                           RenderManager.MaterialType.Default,
                           new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Shield_Dash",
                           RenderManager.MaterialType.EnnemyLambert,
                           new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    // Shield_Enemy also uses MaterialType.Default, both here and in Stage3Room,
                    // while Shield_Dash just above uses EnnemyLambert.
                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Shield_Enemy",
                           RenderManager.MaterialType.Default,
                           new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Elite_Chase",
                           RenderManager.MaterialType.EnnemyLambert,
                           new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));
                    // Each case ends in break because C# forbids falling from one non-empty case
                    // into the next.
                    break;
                // Stage2Room adds ten models and is the only case that also preloads
                // QuadrupleEnemyBullet.
                case "Stage2Room":
                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Enemy_medusa_sep",
                           RenderManager.MaterialType.EnnemyLambert,
                           new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Enemy_medusa_dodge",
                           RenderManager.MaterialType.EnnemyLambert,
                           new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Enemy_medusa_armored",
                           RenderManager.MaterialType.EnnemyLambert,
                           new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Grapin",
                           RenderManager.MaterialType.EnnemyLambert,
                           new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/EffectZone",
                           RenderManager.MaterialType.Default,
                           new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Butterfly",
                           RenderManager.MaterialType.EnnemyLambert,
                           new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    // This bullet preload sits between model loads, but nothing from it is
                    // appended to _preload_models, so moving it within the case leaves the list's
                    // contents and order unchanged.
                    QuadrupleEnemyBullet.Preload();

                    // Snake_Head, Snake_Tail and Snake_Segment are loaded only in this case, one
                    // after another.
                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Snake_Head",
                           RenderManager.MaterialType.EnnemyLambert,
                           new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Snake_Tail",
                           RenderManager.MaterialType.EnnemyLambert,
                           new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Snake_Segment",
                           RenderManager.MaterialType.EnnemyLambert,
                           new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Shooter_Triple",
                           RenderManager.MaterialType.EnnemyLambert,
                           new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));
                    break;
                // Stage3Room adds eight models and no extra bullet type. Quadra and Crawler first
                // appear here.
                case "Stage3Room":
                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Enemy_medusa_shooter",
                           RenderManager.MaterialType.EnnemyLambert,
                           new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Enemy_medusa_dodge",
                           RenderManager.MaterialType.EnnemyLambert,
                           new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Enemy_medusa_armored",
                           RenderManager.MaterialType.EnnemyLambert,
                           new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Quadra",
                           RenderManager.MaterialType.EnnemyLambert,
                           new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Elite_Chase",
                           RenderManager.MaterialType.EnnemyLambert,
                           new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Shield_Dash",
                           RenderManager.MaterialType.EnnemyLambert,
                           new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    // Shield_Enemy keeps MaterialType.Default here, matching its entry in
                    // Stage1Room.
                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Shield_Enemy",
                           RenderManager.MaterialType.Default,
                           new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Crawler",
                           RenderManager.MaterialType.EnnemyLambert,
                           new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));
                    break;
                // Stage4Room adds nine models plus TankerEnemyBullet.
                case "Stage4Room":
                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Enemy_medusa_sep",
                           RenderManager.MaterialType.EnnemyLambert,
                           new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Missile",
                           RenderManager.MaterialType.EnnemyLambert,
                           new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Missile_Launcher",
                           RenderManager.MaterialType.EnnemyLambert,
                           new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    // Disloker, Healer_Saw, Ponder and Trap are loaded only in this case;
                    // Disloker_EMP and Healer_Shoot are loaded again in Stage6Room.
                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Disloker",
                          RenderManager.MaterialType.EnnemyLambert,
                          new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Disloker_EMP",
                          RenderManager.MaterialType.EnnemyLambert,
                          new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Healer_Saw",
                          RenderManager.MaterialType.EnnemyLambert,
                          new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Healer_Shoot",
                          RenderManager.MaterialType.EnnemyLambert,
                          new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    // TankerEnemyBullet is preloaded both here and in Stage6Room; no other case
                    // calls it.
                    TankerEnemyBullet.Preload();

                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Ponder",
                          RenderManager.MaterialType.EnnemyLambert,
                          new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Trap",
                          RenderManager.MaterialType.EnnemyLambert,
                          new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));
                    break;
                // Stage5Room adds eight models and is the only case that loads EMPEnemyBullet.
                case "Stage5Room":
                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Enemy_medusa_armored",
                          RenderManager.MaterialType.EnnemyLambert,
                          new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Enemy_medusa_shooter",
                          RenderManager.MaterialType.EnnemyLambert,
                          new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Quadra",
                          RenderManager.MaterialType.EnnemyLambert,
                          new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/EMP_Shield",
                          RenderManager.MaterialType.EnnemyLambert,
                          new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    // Sphere_EMPShield uses MaterialType.Default, while EMP_Shield just before it
                    // uses EnnemyLambert.
                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Sphere_EMPShield",
                          RenderManager.MaterialType.Default,
                          new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    // As with the other bullet preloads, this call adds nothing to
                    // _preload_models, so the entry count for this stage stays at nine including
                    // the XP item.
                    EMPEnemyBullet.Preload();

                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Shooter_Triple",
                          RenderManager.MaterialType.EnnemyLambert,
                          new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Kamikaze",
                          RenderManager.MaterialType.EnnemyLambert,
                          new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Twin",
                          RenderManager.MaterialType.EnnemyLambert,
                          new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));
                    break;
                // Stage6Room adds ten models plus TankerEnemyBullet, reusing several entries from
                // Stage3Room, Stage4Room and Stage5Room.
                case "Stage6Room":
                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Enemy_medusa_armored",
                          RenderManager.MaterialType.EnnemyLambert,
                          new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Enemy_medusa_dodge",
                          RenderManager.MaterialType.EnnemyLambert,
                          new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Disloker_EMP",
                          RenderManager.MaterialType.EnnemyLambert,
                          new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Kamikaze",
                          RenderManager.MaterialType.EnnemyLambert,
                          new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Twin",
                          RenderManager.MaterialType.EnnemyLambert,
                          new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Crawler",
                          RenderManager.MaterialType.EnnemyLambert,
                          new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Healer_Shoot",
                          RenderManager.MaterialType.EnnemyLambert,
                          new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    // Same TankerEnemyBullet preload as in Stage4Room; only one of the two runs
                    // per call, since only one case is taken.
                    TankerEnemyBullet.Preload();

                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Shooter_Triple",
                          RenderManager.MaterialType.EnnemyLambert,
                          new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    // Triangle_Shield takes MaterialType.Default while Triangle just below takes
                    // EnnemyLambert; both are loaded only in this case.
                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Triangle_Shield",
                          RenderManager.MaterialType.Default,
                          new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));

                    _preload_models.Add(RenderManager.Instance.AddModel("Enemies/Triangle",
                          RenderManager.MaterialType.EnnemyLambert,
                          new Vector3(100, 0, 0), new Vector3(0, 0, 0), new Vector3(1.0f), _enemies_content));
                    // After this case control returns to the caller. The method returns nothing,
                    // so what was loaded is visible only through _preload_models and whatever
                    // state the bullet Preload calls keep.
                    break;
            }
        }

        #endregion
    }
}
