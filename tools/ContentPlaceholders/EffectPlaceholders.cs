using System;
using System.Collections.Generic;
using System.IO;

namespace ContentPlaceholders
{
    /// <summary>
    /// Blank placeholder effect content: every effect the game loads, with the parameters the game sets or
    /// reads on it and the techniques it selects, and shaders that draw nothing.
    /// </summary>
    public static partial class EffectPlaceholders
    {
        // Static fields initialise in order: these come before the table that uses them.
        static readonly string[] Technique = { "Technique1" };

        // Parameters every sprite effect may get from SPG_SpriteDrawableBatch.
        static readonly string[] Sprite =
        {
            "Alpha:f", "Pulsation:f", "Saturation:f", "HorizontalFill:f", "VerticalFill:f", "ClockFill:f",
            "EmptySaturation:f", "FillSaturation:f", "Width:f", "Height:f",
        };

        // World and ViewProjection are set by RenderManager on the normal, depth and shadow-depth
        // effects, which stand in for the model parts' own effects during those passes.
        static readonly string[] Pass3D = { "World:m", "ViewProjection:m" };

        /// <summary>Effect name (asset path under Content, or the particle effect) -> (parameters, techniques).</summary>
        static readonly Dictionary<string, (string[] Parameters, string[] Techniques)> Effects =
            new Dictionary<string, (string[], string[])>
            {
                ["Effects/HUDSprite"] = (Sprite, Technique),
                ["Effects/SpriteGlow"] = (Sprite, Technique),
                ["Effects/SpriteNormal"] = (Join(Sprite, "Texture:t", "NormalMap:t", "LightDirection:v3"), Technique),
                ["Effects/PostProcess/Default"] = (new[] { "Alpha:f" }, Technique),
                ["Effects/Normal"] = (Pass3D, Technique),
                ["Effects/Depth"] = (Pass3D, Technique),
                ["Effects/ShadowDepth"] = (Pass3D, Technique),
                ["Effects/InstancedNormal"] = (Pass3D, Technique),
                ["Effects/InstancedDepth"] = (Pass3D, Technique),
                ["Effects/PostProcess/BloomExtract"] = (new[] { "BloomThreshold:f" }, Technique),
                ["Effects/PostProcess/BloomCombine"] = (new[]
                {
                    "PlayerState:f", "PlayerStateCoeff:f", "BloomIntensity:f", "BaseIntensity:f", "BloomSaturation:f",
                    "BaseSaturation:f", "SketchJitter:v2", "OnlyBloom:b", "MatrixTransform:m", "Center:v2",
                }, Technique),
                // BloomComponent SAMPLE_COUNT = 15.
                ["Effects/PostProcess/GaussianBlur"] = (new[] { "SampleWeights:f[15]", "SampleOffsets:v2[15]" }, Technique),
                // SPG_GaussianBlur WEIGHTS_NUM = 15; Alpha from its base SPG_PostProcessor.
                ["Effects/GaussianBlur"] = (new[] { "Alpha:f", "Offsets:v2[15]", "Weights:f[15]" }, Technique),
                ["Effects/Diffract"] = (new[]
                {
                    "WaveMap0:t", "TexScale:f", "WaveMapOffset0:v2", "WaveMapOffset1:v2", "Timer:f", "DistortionScale:f",
                    "World:m", "View:m", "Projection:m", "RefractMap:t",
                }, Technique),
                // SPG_LineManager: 40 instances of four floats each go in as one float[]; lightning bolts
                // select "Standard", laser beams "AnimatedRadial".
                ["Effects/Line"] = (new[]
                {
                    "viewProj:m", "instanceData:f[160]", "time:f", "lineRadius:f", "lineColor:v4", "blurThreshold:f", "height:f",
                }, new[] { "Standard", "AnimatedRadial" }),
                ["Effects/LightMap"] = (new[]
                {
                    "ViewportWidth:f", "ViewportHeight:f", "InvViewProjection:m", "WorldViewProjection:m", "LightPosition:v3",
                    "LightColor:v3", "LightAttenuation:f",
                }, Technique),
                // Embedded in every particle descriptor (SharedData.ParticleSettingsReader, SPG_ParticleSystem).
                ["ParticleEffect"] = (new[]
                {
                    "ViewProjection:m", "CurrentTime:f", "GlobalPosition:v3", "ViewportScale:v2", "ProjectionScale:f",
                    "Duration:f", "DurationRandomness:f", "Gravity:v3", "EndVelocity:f", "MinColor:v4", "MaxColor:v4",
                    "RotateSpeed:v2", "StartSize:v2", "EndSize:v2", "Texture:t",
                }, Technique),
            };

        public static void Write(string content)
        {
            foreach (KeyValuePair<string, (string[] Parameters, string[] Techniques)> effect in Effects)
            {
                if (!effect.Key.StartsWith("Effects/"))
                    continue;
                byte[] mgfx = Mgfx(effect.Key);
                XnbWriter.Write(Path.Combine(content, effect.Key + ".xnb"),
                    new[] { "Microsoft.Xna.Framework.Content.EffectReader" },
                    writer =>
                    {
                        writer.Write(mgfx.Length);
                        writer.Write(mgfx);
                    });
            }
        }

        /// <summary>
        /// The raw MGFX bytes of a named placeholder effect: an asset path such as "Effects/Normal", or
        /// "ParticleEffect" for the effect stored inside each particle descriptor. An EffectReader object
        /// is these bytes preceded by their length as an Int32.
        /// </summary>
        public static byte[] Mgfx(string effectName)
        {
            if (!Effects.TryGetValue(effectName, out (string[] Parameters, string[] Techniques) effect))
                throw new ArgumentException("no placeholder effect named " + effectName, nameof(effectName));
            return BuildMgfx(effect.Parameters, effect.Techniques);
        }

        static string[] Join(string[] first, params string[] more)
        {
            string[] all = new string[first.Length + more.Length];
            first.CopyTo(all, 0);
            more.CopyTo(all, first.Length);
            return all;
        }
    }
}
