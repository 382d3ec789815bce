using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using App;
using Xunit;

namespace Tests
{
    public class SettingsAndSystemTests
    {
        [Fact]
        public void RegistrySettings_SetsGetsAndRemoves()
        {
            RegistrySettings.SetSetting("TestSetting", "value");
            Assert.Equal("value", RegistrySettings.GetSetting("TestSetting"));

            RegistrySettings.RemoveSetting("TestSetting");
            Assert.Equal("", RegistrySettings.GetSetting("TestSetting"));
            RegistrySettings.RemoveSetting("TestSetting");
        }

        [Fact]
        public void CompareVersion_FindsOnlyANewerVersion()
        {
            // The app's own version is 1.0.0.0.
            Assert.True(SystemHelper.CompareVersion(""));
            Assert.True(SystemHelper.CompareVersion("1.0.1"));
            Assert.False(SystemHelper.CompareVersion("0.9"));
            Assert.False(SystemHelper.CompareVersion("not a version"));
        }

        [Fact]
        public void EncodeBase64_EncodesUtf8()
        {
            Assert.Equal("aMOpbGxv", SystemHelper.EncodeBase64("héllo"));
        }

        [Fact]
        public void GetFreeTcpPort_GivesAPortThatCanBeListenedOn()
        {
            var listener = new TcpListener(IPAddress.Loopback, SystemHelper.GetFreeTcpPort());
            listener.Start();
            listener.Stop();
        }

        [Fact]
        public void KillProcessesByName_EndsTheProcess()
        {
            string name = "apptest" + new Random().Next(100000, 999999);
            string folder = Path.Combine(Path.GetTempPath(), name);
            Directory.CreateDirectory(folder);
            string program = Path.Combine(folder, name);
            File.Copy("/bin/sleep", program);
            using (var process = Process.Start(new ProcessStartInfo(program, "30") { UseShellExecute = false }))
            {
                // The name is the program's once it has started.
                for (int i = 0; i < 50 && Process.GetProcessesByName(name).Length == 0; i++) System.Threading.Thread.Sleep(100);
                SystemHelper.KillProcessesByName(name);

                Assert.True(process.WaitForExit(5000));
            }
            Directory.Delete(folder, true);
        }
    }
}
