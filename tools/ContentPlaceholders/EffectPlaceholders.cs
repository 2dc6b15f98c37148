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
        // effects, which stand in for the model parts' own effects during those passes. While they do,
        // SPG_PreLightRenderer.UpdateRender may set the four lighting values on every model part.
        static readonly string[] Pass3D =
        {
            "World:m", "ViewProjection:m", "AmbientColor:v4", "DiffuseColor:v4", "SpecularColor:v4", "LightDirection:v3",
        };

        // The effect of a model's mesh parts (an EffectMaterial that refers to an effect file): what the
        // materials (SPG_BaseMaterial and its subclasses), SPG_CustomModel, SPG_InstancedModels,
        // SPG_PreLightRenderer, the sky sphere and the lava, vegetation and distortion batches set or
        // read on a model part. SPG_CustomModel casts the material to SPG_DefaultMaterial when the
        // effect declares TextureScaling and TextureTranslation, so those two are kept apart.
        static readonly string[] ModelBase =
        {
            "World:m", "View:m", "Projection:m", "ViewProjection:m", "WorldView:m", "WorldViewProjection:m",
            "LightViewProjection:m", "TextureScaleBias:m", "Alpha:f=1", "Timer:f", "Time:f",
            "SelfIllumeMapEnabled:b", "SelfIllumeBlinkFrequency:f", "SelfIllumeBlinkMinValue:f", "HasSelfIllume:b",
            "AlphaTestDirection:f", "AlphaTestThreshold:f", "CameraPosition:v3", "ViewportWidth:f", "ViewportHeight:f",
            "AmbientColor:v4", "DiffuseColor:v4", "SpecularColor:v4", "LightDirection:v3", "TexelSize:f", "State:f",
            "CatchShadow:b", "CastShadow:b", "IsAlpha:b", "ShadowType:i", "TextureEnabled:b", "Texture:t",
            "SelfIllumeMap:t", "TargetColor:v3", "SlowColor:v4",
            // SPG_LavaDrawableBatch
            "WaveHeight:v3", "WaveSpeed:v3", "WaveFrequencyX:f", "WaveFrequencyY:f", "Texture_Scale:v2",
            "WaveSpeed1:v2", "WaveSpeed2:v2", "LavaSpeed:v2",
            // SPG_VegetationDrawableBatch
            "WindTime:f", "BillboardWidth:f", "BillboardHeight:f", "LightColor:v4", "WindWaveSize:f",
            "WindRandomness:f", "WindSpeed:f", "WindAmount:f", "WindDirection:v3",
            // SPG_DistortionDrawableBatch
            "DistortionScale:f",
        };

        // SPG_DistortionDrawableBatch selects HeatHaze2 on its model's effects.
        static readonly string[] ModelTechniques = { "Technique1", "HeatHaze2" };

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
                // Model part effects, referred to by the placeholder models: Default for parts loaded with
                // a material type derived from SPG_DefaultMaterial, Base for MaterialType.None.
                ["Effects/Materials/Default"] = (Join(ModelBase, "TextureScaling:v2=1,1", "TextureTranslation:v2"), ModelTechniques),
                ["Effects/Materials/Base"] = (ModelBase, ModelTechniques),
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
