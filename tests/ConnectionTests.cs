using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using App;
using DotRas;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The dialers run through the DotRas stand-in; their callbacks are static, so these run in turn.
    /// </summary>
    public class ConnectionTests
    {
        private readonly List<string> events = new List<string>();

        private void Record(string value)
        {
            lock (events) events.Add(value);
        }

        private bool WaitFor(Func<string, bool> match)
        {
            for (int i = 0; i < 100; i++)
            {
                lock (events)
                    if (events.Any(match)) return true;
                Thread.Sleep(50);
            }
            return false;
        }

        private static bool IsActive(string entryName)
        {
            return RasConnection.GetActiveConnections().Any(c => c.EntryName == entryName);
        }

        private void DialHangUpAndRefuse(Action<Action, Action, Action<string>> setCallbacks,
            Action<string, string, string> connect, Action disconnectActive, string entryName)
        {
            setCallbacks(() => Record("connected"), () => Record("disconnected"), message => Record("error " + message));

            connect("vpn.example.test", "user", "secret");
            Assert.True(WaitFor(e => e == "connected"));
            Assert.True(IsActive(entryName));

            disconnectActive();
            Assert.True(WaitFor(e => e == "disconnected"));
            Assert.False(IsActive(entryName));

            connect("vpn.example.test", "user", "");
            Assert.True(WaitFor(e => e.StartsWith("error") && e.Contains("691")));
            Assert.False(IsActive(entryName));
        }

        [Fact]
        public void PptpDialer_ConnectsHangsUpAndRefusesEmptyPassword()
        {
            DialHangUpAndRefuse((connected, disconnected, error) =>
                {
                    VpnConnector.VpnDialer.ConnectedCallback = connected;
                    VpnConnector.VpnDialer.DisconnectedCallback = disconnected;
                    VpnConnector.VpnDialer.ErrorCallback = error;
                },
                VpnConnector.VpnDialer.Connect, VpnConnector.VpnDialer.DisconnectActive, VpnConnector.VpnDialer.EntryName);
        }

        [Fact]
        public void L2tpDialer_ConnectsHangsUpAndRefusesEmptyPassword()
        {
            DialHangUpAndRefuse((connected, disconnected, error) =>
                {
                    VpnConnector.PreSharedKeyVpnDialer.ConnectedCallback = connected;
                    VpnConnector.PreSharedKeyVpnDialer.DisconnectedCallback = disconnected;
                    VpnConnector.PreSharedKeyVpnDialer.ErrorCallback = error;
                },
                VpnConnector.PreSharedKeyVpnDialer.Connect, VpnConnector.PreSharedKeyVpnDialer.DisconnectActive,
                VpnConnector.PreSharedKeyVpnDialer.EntryName);
        }

        [Fact]
        public void ResetAll_HangsUpAndClearsTheProxy()
        {
            VpnConnector.VpnDialer.ConnectedCallback = () => Record("connected");
            VpnConnector.VpnDialer.DisconnectedCallback = () => Record("disconnected");
            VpnConnector.VpnDialer.ErrorCallback = message => { };
            VpnConnector.VpnDialer.Connect("vpn.example.test", "user", "secret");
            Assert.True(WaitFor(e => e == "connected"));

            const string internetSettings = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings";
            using (var key = Registry.CurrentUser.CreateSubKey(internetSettings))
            {
                key.SetValue("ProxyEnable", 1, RegistryValueKind.DWord);
                key.SetValue("ProxyServer", "localhost:3128");
                key.SetValue("ProxyOverride", "<local>");
            }

            SystemHelper.ResetAll();

            Assert.Empty(RasConnection.GetActiveConnections());
            Assert.True(WaitFor(e => e == "disconnected"));
            using (var key = Registry.CurrentUser.OpenSubKey(internetSettings))
            {
                Assert.Equal(0, key.GetValue("ProxyEnable"));
                Assert.Null(key.GetValue("ProxyServer"));
                Assert.Null(key.GetValue("ProxyOverride"));
            }
        }
    }
}
