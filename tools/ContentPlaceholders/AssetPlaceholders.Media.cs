/*
 * Writes placeholder XNB assets: a short video stub for each name in Videos, and a particle
 * descriptor for each name in Particles under the pak source folder. Every file goes through
 * XnbWriter.Write with a reader list and a body callback. Each particle body embeds the
 * ParticleEffect placeholder effect and writes every field ParticleSettingsReader reads, in its
 * order, mostly with zero values.
 */
using System.IO;

namespace ContentPlaceholders
{
    public static partial class AssetPlaceholders
    {
        /// <summary>Videos (stubs/XnaVideo): the splash screen's intro and the credits' endings.</summary>
        static readonly string[] Videos = { "HUD/Menus/Hexodius_Intro_L", "HUD/Menus/End_Easy", "HUD/Menus/End_Normal", "HUD/Menus/End_Hard" };

        /// <summary>
        /// This is the first int of every video stub body, so each stub claims a length of 3000 ms.
        /// </summary>
        const int VideoMilliseconds = 3000;

        /// <summary>The particle descriptors RenderManager.Initialize loads, "ParticleEffects/&lt;name&gt;" in Content/ParticleEffects.pak.</summary>
        static readonly string[] Particles =
        {
            "Spawning_effect", "Exit_Gate", "Blue_SmokeAndSparkles", "Fred_Sparkle", "Fred_Teleport", "Exit_Confirm",
            "Clouds", "Waterfall_Small", "Warm_Sparkles_Disk", "Lava_Spawn", "Flamethrower_Red", "Flamethrower",
            "Red_Smoke", "Volcano_Sparkles", "Snow_Fall", "Snow_Fall_Fast", "Clouds_Toxic", "Air_Throw", "Heal",
            "Flamethrower_Green", "Fred_Reactor", "Fire_Crawler", "Crawler_Trail", "Azot", "AzotGaz", "Trail_Evade",
            "Bomb", "Energyzer", "Aura_Time", "BG_Effect", "Build_Shine", "Missile_Engine", "EMP_Explosion",
            "Hexa_secret", "Explosion_and_trails", "Stalactite_Explosion", "Explosion_mine", "Hero_Engine",
            "Hero_Teleport", "Fred_Reactor_Small", "Slow_Zone", "HeroEngineMainMenu", "Main_Menu_Effect",
            "Fred_Building", "Trail_Weapon", "Napalm", "SlowGaz", "EMPZone", "Spawn", "IceBossTeleport",
            "IceBossPrepTeleport", "BigSpread", "MachineLanding", "Trail_Berserk", "Portal", "BossPakuTp", "Exit_Maze",
            "LavaBoss", "ElectricRail", "Matrix", "Fall", "BackWall", "IceAirThrower", "Explosion_Boss", "BarrelTP",
        };

        /// <summary>
        /// Every settings entry is written with this MaxParticles, so each descriptor asks for
        /// eight particles.
        /// </summary>
        const int MaxParticles = 8;

        static void WriteVideos(string content)
        {
            // Each video has VideoReader as its only reader and a body of three ints:
            // VideoMilliseconds, then 1280 and 720.
            foreach (string name in Videos)
                XnbWriter.Write(Path.Combine(content, name + ".xnb"), new[] { "XnaVideo.VideoReader, XnaVideo" }, writer =>
                {
                    writer.Write(VideoMilliseconds);
                    writer.Write(1280);
                    writer.Write(720);
                });
        }

        /// <summary>
        /// Each descriptor holds one settings entry (SharedData.ParticleSettingsReader's field order) whose effect is
        /// the placeholder particle effect and whose colours are transparent.
        /// </summary>
        static void WriteParticles(string pakSources)
        {
            // The effect bytes are built once, and the same array is embedded in every descriptor.
            byte[] mgfx = EffectPlaceholders.Mgfx("ParticleEffect");
            // Type ids written in the body are one-based positions in this list: 2 is the list
            // reader, 3 the settings reader and 4 the effect reader.
            string[] readers =
            {
                "SharedData.ParticleReader, SharedData",
                "Microsoft.Xna.Framework.Content.ListReader`1[[SharedData.SPG_ParticleSettings, SharedData]]",
                "SharedData.ParticleSettingsReader, SharedData",
                "Microsoft.Xna.Framework.Content.EffectReader",
            };
            // One file per Particles entry, written to
            // pakSources/ParticleEffects/ParticleEffects/<name>.xnb.
            foreach (string name in Particles)
                XnbWriter.Write(Path.Combine(pakSources, "ParticleEffects", "ParticleEffects", name + ".xnb"), readers, writer =>
                {
                    // Type id 2 opens the descriptor's settings list. The int after it is the
                    // element count, here a single entry.
                    XnbWriter.Write7BitInt(writer, 2);
                    writer.Write(1);
                    XnbWriter.Write7BitInt(writer, 3);
                    // Unlike the null effect in the reader test, an effect is present here: id 4,
                    // then the byte length, then the bytes.
                    XnbWriter.Write7BitInt(writer, 4);
                    writer.Write(mgfx.Length);
                    writer.Write(mgfx);
                    writer.Write("");            // TextureName
                    writer.Write(1f);            // Lifetime
                    writer.Write(MaxParticles);
                    writer.Write(1f);            // Duration
                    writer.Write(0f);            // DurationRandomness
                    WriteVector3(writer, 0f);    // EmitterPosition
                    writer.Write(1);             // EmitterNbParticlePerSec
                    for (int i = 0; i < 6; i++)  // Min/Max Horizontal, Vertical, Depth direction
                        writer.Write(0f);
                    WriteVector3(writer, 0f);    // Gravity
                    writer.Write(0f);            // GravitySensitivity
                    writer.Write(1f);            // EndVelocity
                    // Four zero bytes per colour make both colour bounds fully transparent.
                    writer.Write(new byte[4]);   // MinColor
                    writer.Write(new byte[4]);   // MaxColor
                    for (int i = 0; i < 6; i++)  // Min/Max RotateSpeed, StartSize, EndSize
                        writer.Write(0f);
                    writer.Write(0);             // BlendState
                    WriteVector3(writer, 0f);    // InitialPosition
                    writer.Write(0f);            // MinVelocity
                    writer.Write(0f);            // MaxVelocity
                    // Emitter type 0. The vector and Radius fields after it are still written with
                    // zeros, because the reader's field order is fixed.
                    writer.Write(0);             // EmitterType None
                    WriteVector3(writer, 0f);    // MinCubePosition
                    WriteVector3(writer, 0f);    // MaxCubePosition
                    WriteVector3(writer, 0f);    // DiskusAxis
                    writer.Write(0f);            // Radius
                    WriteVector3(writer, 0f);    // TrianglePoint1..3
                    WriteVector3(writer, 0f);
                    WriteVector3(writer, 0f);
                    writer.Write(false);         // UseEmitter
                    for (int i = 0; i < 8; i++)  // EmitterVelocitySensitivity, EmitterVelocity, Min/Max emitter directions
                        writer.Write(0f);
                    writer.Write(false);         // ForceToCenter
                });
        }

        /// <summary>
        /// Writes one value to X, Y and Z in turn. With 0f that gives a zero vector.
        /// </summary>
        static void WriteVector3(BinaryWriter writer, float value)
        {
            writer.Write(value);
            writer.Write(value);
            writer.Write(value);
        }
    }
}
