/*
 * Loads hand-built XNB files through MonoGame's ContentManager to check the SharedData readers.
 * Each test passes the reader type names and a body writer to ContentTestHelpers.Xnb, writes the
 * result into its own temporary folder, loads the asset by name and checks the fields that come
 * back. Type ids in a body are one-based positions in the reader list, and 0 means null.
 */
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using SharedData;
using Xunit;

namespace IxnoVik.Tests
{
    public class SharedDataReaderTests
    {
        private static string ContentFolder()
        {
            // The random suffix gives each call its own folder, which the test deletes with its
            // contents at the end.
            string folder = Path.Combine(Path.GetTempPath(), "ixnovik-content-" + Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            return folder;
        }

        private static void WriteVector3(BinaryWriter w, float x, float y, float z)
        {
            w.Write(x); w.Write(y); w.Write(z);
        }

        /// <summary>One settings object in the field order ParticleSettingsReader reads, with a null effect.</summary>
        private static void WriteSettings(BinaryWriter w, string texture, int maxParticles, int emitterType)
        {
            // 3 is the third reader, ParticleSettingsReader. The 0 for the effect means no effect
            // object follows.
            ContentTestHelpers.Write7Bit(w, 3);   // ParticleSettingsReader
            ContentTestHelpers.Write7Bit(w, 0);   // null Effect
            w.Write(texture);
            w.Write(2.5f);                        // Lifetime
            w.Write(maxParticles);
            w.Write(1f); w.Write(0f);             // Duration, DurationRandomness
            WriteVector3(w, 1, 2, 3);             // EmitterPosition
            w.Write(40);                          // EmitterNbParticlePerSec
            // Six floats of 0.5 for the direction bounds. After the colours, six floats of 1 fill
            // the rotation and size bounds, in the order AssetPlaceholders.WriteParticles labels.
            for (int i = 0; i < 6; ++i) w.Write(0.5f);
            WriteVector3(w, 0, -9.8f, 0);         // Gravity
            w.Write(1f); w.Write(0.25f);          // GravitySensitivity, EndVelocity
            // MinColor then MaxColor, four bytes each. The XML_MaxColor assert on the second array
            // checks this order.
            w.Write(new byte[] { 10, 20, 30, 40 });
            w.Write(new byte[] { 50, 60, 70, 80 });
            for (int i = 0; i < 6; ++i) w.Write(1f);
            w.Write(1);                           // BlendState
            WriteVector3(w, 0, 0, 0);             // InitialPosition
            w.Write(1f); w.Write(2f);             // Min/MaxVelocity
            w.Write(emitterType);
            // Cube minimum, cube maximum, then a third vector, matching the order WriteParticles
            // labels MinCubePosition, MaxCubePosition and DiskusAxis.
            WriteVector3(w, -1, -1, -1); WriteVector3(w, 1, 1, 1); WriteVector3(w, 0, 1, 0);
            w.Write(4f);                          // Radius
            WriteVector3(w, 0, 0, 0); WriteVector3(w, 1, 0, 0); WriteVector3(w, 0, 1, 0);
            w.Write(true);                        // UseEmitter
            for (int i = 0; i < 8; ++i) w.Write(0.1f);
            w.Write(false);                       // ForceToCenter
        }

        [Fact]
        public void ParticleDescriptorLoadsThroughContentManager()
        {
            string folder = ContentFolder();
            byte[] xnb = ContentTestHelpers.Xnb(new[]
            {
                "SharedData.ParticleReader, SharedData",
                "Microsoft.Xna.Framework.Content.ListReader`1[[SharedData.SPG_ParticleSettings, SharedData]]",
                "SharedData.ParticleSettingsReader, SharedData",
            }, w =>
            {
                // 1 is ParticleReader for the descriptor and 2 is the list reader for its
                // settings. The list's element count follows as an int.
                ContentTestHelpers.Write7Bit(w, 1);   // ParticleReader
                ContentTestHelpers.Write7Bit(w, 2);   // the list
                w.Write(2);
                // The two entries differ in texture, count and emitter type, so the asserts can
                // tell index 0 from index 1.
                WriteSettings(w, "Textures/Spark", 300, (int)SPG_BaseParticleSettings.ParticleEmitterType.Sphere);
                WriteSettings(w, "Textures/Smoke", 50, (int)SPG_BaseParticleSettings.ParticleEmitterType.Cube);
            });
            File.WriteAllBytes(Path.Combine(folder, "Fire.xnb"), xnb);

            // Load("Fire") resolves to Fire.xnb under the root folder given here.
            ContentManager content = new ContentManager(ContentTestHelpers.Services(), folder);
            SPG_ParticleDescriptor descriptor = content.Load<SPG_ParticleDescriptor>("Fire");

            Assert.Equal(2, descriptor.SettingsList.Count);
            SPG_ParticleSettings spark = descriptor.SettingsList[0];
            Assert.Equal("Textures/Spark", spark.TextureName);
            Assert.Equal(300, spark.MaxParticles);
            Assert.Equal(new Vector3(1, 2, 3), spark.EmitterPosition);
            Assert.Equal(new byte[] { 50, 60, 70, 80 }, spark.XML_MaxColor);
            Assert.Equal(SPG_BaseParticleSettings.ParticleEmitterType.Sphere, spark.EmitterType);
            Assert.True(spark.UseEmitter);
            Assert.False(spark.ForceToCenter);
            Assert.Equal(SPG_BaseParticleSettings.ParticleEmitterType.Cube, descriptor.SettingsList[1].EmitterType);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void CurveLoadsThroughContentManager()
        {
            string folder = ContentFolder();
            byte[] xnb = ContentTestHelpers.Xnb(new[] { "SharedData.CurveReader, SharedData" }, w =>
            {
                // CurveReader's body holds the pre-loop and post-loop types and the key count,
                // then each key as position, value, two tangents and continuity.
                ContentTestHelpers.Write7Bit(w, 1);
                w.Write((int)CurveLoopType.Cycle);
                w.Write((int)CurveLoopType.Linear);
                w.Write(2);
                w.Write(0f); w.Write(1f); w.Write(0f); w.Write(0f); w.Write((int)CurveContinuity.Smooth);
                // Key 1 sits at position 2 with value 5 and both tangents 1, matching the asserts
                // on Keys[1].
                w.Write(2f); w.Write(5f); w.Write(1f); w.Write(1f); w.Write((int)CurveContinuity.Step);
            });
            File.WriteAllBytes(Path.Combine(folder, "Speed.xnb"), xnb);

            Curve curve = new ContentManager(ContentTestHelpers.Services(), folder).Load<Curve>("Speed");

            Assert.Equal(CurveLoopType.Cycle, curve.PreLoop);
            Assert.Equal(CurveLoopType.Linear, curve.PostLoop);
            Assert.Equal(2, curve.Keys.Count);
            Assert.Equal(5f, curve.Keys[1].Value);
            Assert.Equal(CurveContinuity.Step, curve.Keys[1].Continuity);
            Assert.Equal(1f, curve.Keys[1].TangentIn);
            Directory.Delete(folder, true);
        }
    }
}
