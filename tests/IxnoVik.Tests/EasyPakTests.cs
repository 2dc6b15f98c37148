/*
 * Checks the pak builder and reader end to end: a temporary content tree is written, the PakWriter
 * MSBuild task packs it into Maps.pak through a real dotnet msbuild run, and PakContentManager
 * reads plain files and compiled assets back from that pak. Each test makes its own randomly named
 * work directory and deletes it at the end. No game collection is joined, so these tests run
 * without the shared running game.
 */
using System;
using System.Diagnostics;
using System.IO;
using EasyPak;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Xunit;

namespace IxnoVik.Tests
{
    public class EasyPakTests
    {
        /// <summary>Runs the PakWriter task from an MSBuild project, as a content build would.</summary>
        private static void RunPakWriter(string work, string contentDir, string outDir, string isEnabled = "true")
        {
            // The task is loaded from the assembly PakFile lives in, so the build packs with the
            // code under test; ExcludeExtensions keeps .tmp files out of the pak.
            string project = Path.Combine(work, "pack.proj");
            File.WriteAllText(project,
                "<Project>\n" +
                "  <UsingTask TaskName=\"EasyPak.PakWriter\" AssemblyFile=\"" + typeof(PakFile).Assembly.Location + "\" />\n" +
                "  <Target Name=\"Pack\">\n" +
                "    <PakWriter PakName=\"Maps.pak\" OutDir=\"" + outDir + "\" ContentDir=\"" + contentDir + "\" IsEnabled=\"" + isEnabled + "\" ExcludeExtensions=\".tmp\" />\n" +
                "  </Target>\n" +
                "</Project>\n");
            // -nodeReuse:false leaves no MSBuild node alive after the run, and -noAutoResponse
            // ignores any response files near the project.
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "msbuild \"" + project + "\" -t:Pack -nologo -noAutoResponse -nodeReuse:false")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = work,
            };
            using (Process msbuild = Process.Start(start))
            {
                string output = msbuild.StandardOutput.ReadToEnd() + msbuild.StandardError.ReadToEnd();
                msbuild.WaitForExit();
                // A failed build shows its whole output as the assertion message.
                Assert.True(msbuild.ExitCode == 0, output);
            }
        }

        private static string ReadAll(Stream stream)
        {
            using (StreamReader reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }

        [Fact]
        public void PakWriterOutputIsReadBackByPakContentManager()
        {
            string work = Path.Combine(Path.GetTempPath(), "ixnovik-pak-" + Path.GetRandomFileName());
            string contentDir = Path.Combine(work, "Content");
            Directory.CreateDirectory(Path.Combine(contentDir, "Maps", "Room5"));
            File.WriteAllText(Path.Combine(contentDir, "Maps", "Room5", "Level.MAP"), "<LE_Map />");
            File.WriteAllText(Path.Combine(contentDir, "Readme.txt"), "top level");
            File.WriteAllText(Path.Combine(contentDir, "scratch.tmp"), "left out");
            // Speed.xnb holds one curve: the leading 1 picks the first listed type reader for the
            // root object, and the 7 written as the key's second float is what Keys[0].Value must
            // read back.
            File.WriteAllBytes(Path.Combine(contentDir, "Maps", "Speed.xnb"), ContentTestHelpers.Xnb(
                new[] { "SharedData.CurveReader, SharedData" }, w =>
                {
                    ContentTestHelpers.Write7Bit(w, 1);
                    w.Write(0); w.Write(0); w.Write(1);
                    w.Write(0f); w.Write(7f); w.Write(0f); w.Write(0f); w.Write(0);
                }));
            string outDir = Path.Combine(work, "Out");

            RunPakWriter(work, contentDir, outDir);

            // The packed loose files are gone; the excluded one stays.
            Assert.False(File.Exists(Path.Combine(contentDir, "Readme.txt")));
            Assert.True(File.Exists(Path.Combine(contentDir, "scratch.tmp")));

            // The lookups below differ from the stored names in case, in separators and by a
            // leading slash, so the pak's names must be matched loosely.
            PakContentManager pak = new PakContentManager(ContentTestHelpers.Services(), Path.Combine(outDir, "Maps.pak"));
            Assert.Equal("<LE_Map />", ReadAll(pak.GetFileStream("Maps\\ROOM5\\level.map")));
            Assert.Equal("top level", ReadAll(pak.GetFileStream("/Readme.txt")));
            // scratch.tmp was excluded from the pak, so it is not found there even though it still
            // lies on disk.
            Assert.Throws<FileNotFoundException>(() => pak.GetFileStream("scratch.tmp"));

            // The asset name has neither extension nor matching case; the manager still finds
            // Speed.xnb and reads it through the reader named in the file.
            Curve curve = pak.Load<Curve>("maps/speed");
            Assert.Equal(7f, curve.Keys[0].Value);
            Assert.Throws<ContentLoadException>(() => pak.Load<Curve>("Maps/Missing"));

            // Released, the file can be replaced; loaded assets stay cached and reads reopen it.
            pak.ReleasePakFile();
            Assert.Same(curve, pak.Load<Curve>("maps/speed"));
            Assert.Equal("top level", ReadAll(pak.GetFileStream("readme.txt")));
            pak.Dispose();
            Directory.Delete(work, true);
        }

        [Fact]
        public void DisabledPakWriterKeepsTheContentFiles()
        {
            string work = Path.Combine(Path.GetTempPath(), "ixnovik-pak-" + Path.GetRandomFileName());
            string contentDir = Path.Combine(work, "Content");
            Directory.CreateDirectory(contentDir);
            File.WriteAllText(Path.Combine(contentDir, "Readme.txt"), "top level");
            string outDir = Path.Combine(work, "Out");

            // With IsEnabled false the task still succeeds (exit code 0) but writes no pak.
            RunPakWriter(work, contentDir, outDir, "false");

            // Nothing is packed, so nothing is deleted.
            Assert.False(File.Exists(Path.Combine(outDir, "Maps.pak")));
            Assert.Equal("top level", File.ReadAllText(Path.Combine(contentDir, "Readme.txt")));
            Directory.Delete(work, true);
        }
    }
}
