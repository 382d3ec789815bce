using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs the built Updater.exe under Mono from a folder of its own, as the app starts it.
    /// </summary>
    public class UpdaterTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "updater-" + Guid.NewGuid().ToString("N"));
        private readonly string folder;
        private readonly string zipPath;

        public UpdaterTests()
        {
            folder = Path.Combine(root, "app");
            zipPath = Path.Combine(root, "update.zip");
            Directory.CreateDirectory(folder);
            var bin = AppDomain.CurrentDomain.BaseDirectory;
            foreach (var name in new[] { "Updater.exe", "DotNetZip.dll" })
                File.Copy(Path.Combine(bin, name), Path.Combine(folder, name));

            using (var zip = ZipFile.Open(zipPath, ZipArchiveMode.Create))
            {
                foreach (var name in new[] { "a.txt", "sub/b.txt", "../outside.txt" })
                    using (var writer = new StreamWriter(zip.CreateEntry(name).Open()))
                        writer.Write(name);
            }
        }

        public void Dispose()
        {
            try { Directory.Delete(root, true); } catch { }
        }

        private int RunUpdater(out string output, params string[] args) => RunUpdaterFrom(folder, out output, args);

        private int RunUpdaterFrom(string workingDirectory, out string output, params string[] args)
        {
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(folder, "Updater.exe") + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
            {
                WorkingDirectory = workingDirectory,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var process = Process.Start(start))
            {
                process.StandardInput.Close();
                output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        private void WriteLauncher()
        {
            // The relaunched "app" records the arguments it was given.
            var script = Path.Combine(folder, "app.sh");
            File.WriteAllText(script, "#!/bin/sh\nprintf '%s\\n' \"$@\" > \"$(dirname \"$0\")/args.txt\"\n");
            Process.Start("chmod", "+x \"" + script + "\"").WaitForExit();
        }

        [Fact]
        public void Update_ExtractsEntriesInsideItsFolder_DeletesZip_AndRelaunches()
        {
            WriteLauncher();

            // Started from another folder: app.sh is still looked up beside the Updater.
            var code = RunUpdaterFrom(root, out _, "-update", zipPath, "-fileToLaunch", "app.sh", "-description", "New version");

            Assert.Equal(0, code);
            Assert.Equal("a.txt", File.ReadAllText(Path.Combine(folder, "a.txt")));
            Assert.Equal("sub/b.txt", File.ReadAllText(Path.Combine(folder, "sub", "b.txt")));
            Assert.False(File.Exists(Path.Combine(root, "outside.txt")));
            Assert.False(File.Exists(Path.Combine(folder, "outside.txt")));
            Assert.False(File.Exists(zipPath));

            var argsFile = Path.Combine(folder, "args.txt");
            for (var i = 0; i < 100 && !File.Exists(argsFile); i++) Thread.Sleep(100);
            Thread.Sleep(200);
            Assert.Equal(new[] { "-showDescription", "New version" }, File.ReadAllLines(argsFile, Encoding.UTF8));
        }

        [Fact]
        public void Update_RefusesBadArgumentsMissingZipAndMissingFile()
        {
            WriteLauncher();

            RunUpdater(out var output, "-update", zipPath, "-fileToLaunch", "app.sh");
            Assert.Contains("You don't have permission to access this file", output);

            Assert.Equal(1, RunUpdater(out _, "-update", Path.Combine(root, "missing.zip"), "-fileToLaunch", "app.sh", "-description", "x"));
            Assert.Equal(2, RunUpdater(out _, "-update", zipPath, "-fileToLaunch", "missing.sh", "-description", "x"));

            // A corrupt zip is reported: it is kept and the old app is not started as if updated.
            var corrupt = Path.Combine(root, "corrupt.zip");
            File.WriteAllText(corrupt, "not a zip");
            Assert.Equal(3, RunUpdater(out output, "-update", corrupt, "-fileToLaunch", "app.sh", "-description", "x"));
            Assert.Contains("Update failed", output);
            Assert.True(File.Exists(corrupt));
            Thread.Sleep(500);
            Assert.False(File.Exists(Path.Combine(folder, "args.txt")));

            Assert.False(File.Exists(Path.Combine(folder, "a.txt")));
            Assert.True(File.Exists(zipPath));
        }
    }
}
