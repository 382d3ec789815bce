// Stand-in for the DotRas library, which drives Windows' Remote Access Service (dial-up and VPN).
// Neither is available here. It holds only the members that the app's VpnConnector calls: the
// phone book lives in memory for the process, a device is found for any asked name, and a dial
// finishes shortly after DialAsync returns: it fails with error 691 when the user name or password
// is empty, otherwise the entry's connection becomes active until it is hung up.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading;

namespace DotRas
{
    public enum RasDeviceType { VPN }
    public enum RasVpnStrategy { PptpOnly, L2tpOnly }
    public enum RasEncryptionType { Require }
    public enum RasEntryType { Vpn }
    public enum RasFramingProtocol { Ppp }
    public enum RasPreSharedKey { Server }
    public enum RasUpdateCredential { User }
    public enum RasPhoneBookType { User }

    public class RasHandle
    {
    }

    public class RasDevice
    {
        public string Name { get; private set; }
        public RasDeviceType DeviceType { get; private set; }

        public static RasDevice GetDeviceByName(string name, RasDeviceType deviceType, bool exactMatchOnly)
        {
            return new RasDevice { Name = name, DeviceType = deviceType };
        }
    }

    public class RasEntryOptions
    {
        public bool RemoteDefaultGateway { get; set; }
        public bool ReconnectIfDropped { get; set; }
        public bool RequirePap { get; set; }
        public bool PreviewDomain { get; set; }
        public bool UsePreSharedKey { get; set; }
    }

    public class RasEntry
    {
        public RasEntry(string name)
        {
            Name = name;
            Options = new RasEntryOptions();
        }

        public string Name { get; private set; }
        public string PhoneNumber { get; set; }
        public RasDevice Device { get; set; }
        public RasEntryType EntryType { get; set; }
        public RasFramingProtocol FramingProtocol { get; set; }
        public RasVpnStrategy VpnStrategy { get; set; }
        public RasEncryptionType EncryptionType { get; set; }
        public RasEntryOptions Options { get; private set; }
        internal string PreSharedKey { get; private set; }

        public static RasEntry CreateVpnEntry(string name, string serverAddress, RasVpnStrategy strategy, RasDevice device)
        {
            return new RasEntry(name) { PhoneNumber = serverAddress, VpnStrategy = strategy, Device = device, EntryType = RasEntryType.Vpn };
        }

        /// <summary>Writes the entry back to the phone book.</summary>
        public bool Update()
        {
            RasPhoneBook.Store(this);
            return true;
        }

        public bool UpdateCredentials(RasPreSharedKey key, string value)
        {
            PreSharedKey = value;
            return Update();
        }
    }

    public class RasEntryCollection : IEnumerable<RasEntry>
    {
        public void Add(RasEntry entry)
        {
            RasPhoneBook.Store(entry);
        }

        public bool Contains(string name)
        {
            return this.Any(e => e.Name == name);
        }

        public RasEntry this[string name]
        {
            get { return this.First(e => e.Name == name); }
        }

        public IEnumerator<RasEntry> GetEnumerator()
        {
            return RasPhoneBook.Stored().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class RasPhoneBook : IDisposable
    {
        private static readonly Dictionary<string, RasEntry> stored = new Dictionary<string, RasEntry>();

        public RasEntryCollection Entries { get; } = new RasEntryCollection();

        internal static void Store(RasEntry entry)
        {
            lock (stored) stored[entry.Name] = entry;
        }

        internal static List<RasEntry> Stored()
        {
            lock (stored) return stored.Values.ToList();
        }

        public void Open()
        {
        }

        public static string GetPhoneBookPath(RasPhoneBookType phoneBookType)
        {
            return phoneBookType.ToString();
        }

        public void Dispose()
        {
        }
    }

    public class RasDialException : Exception
    {
        public RasDialException(int errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }

        public int ErrorCode { get; private set; }
    }

    public class DialCompletedEventArgs : EventArgs
    {
        public DialCompletedEventArgs(Exception error, bool timedOut, bool connected)
        {
            Error = error;
            TimedOut = timedOut;
            Connected = connected;
        }

        public Exception Error { get; private set; }
        public bool TimedOut { get; private set; }
        public bool Connected { get; private set; }
    }

    public class RasDialer
    {
        /// <summary>How long a dial takes before DialCompleted.</summary>
        private const int DialMilliseconds = 100;

        public string EntryName { get; set; }
        public NetworkCredential Credentials { get; set; }
        public RasUpdateCredential AutoUpdateCredentials { get; set; }
        public string PhoneBookPath { get; set; }
        public event EventHandler<DialCompletedEventArgs> DialCompleted;

        public RasHandle DialAsync()
        {
            var handle = new RasHandle();
            ThreadPool.QueueUserWorkItem(state =>
            {
                Thread.Sleep(DialMilliseconds);
                DialCompletedEventArgs result;
                if (Credentials == null || string.IsNullOrEmpty(Credentials.UserName) || string.IsNullOrEmpty(Credentials.Password))
                {
                    result = new DialCompletedEventArgs(new RasDialException(691, "Access was denied because the user name or password was not valid."), false, false);
                }
                else
                {
                    RasConnection.Open(EntryName, handle);
                    result = new DialCompletedEventArgs(null, false, true);
                }
                var completed = DialCompleted;
                if (completed != null) completed(this, result);
            });
            return handle;
        }
    }

    public class RasConnection
    {
        private static readonly List<RasConnection> active = new List<RasConnection>();

        public string EntryName { get; private set; }
        public RasHandle Handle { get; private set; }

        internal static void Open(string entryName, RasHandle handle)
        {
            var connection = new RasConnection { EntryName = entryName, Handle = handle };
            lock (active) active.Add(connection);
            RasConnectionWatcher.Raise(connection, true);
        }

        public static ReadOnlyCollection<RasConnection> GetActiveConnections()
        {
            lock (active) return active.ToList().AsReadOnly();
        }

        public void HangUp()
        {
            bool removed;
            lock (active) removed = active.Remove(this);
            if (removed) RasConnectionWatcher.Raise(this, false);
        }
    }

    public class RasConnectionEventArgs : EventArgs
    {
        public RasConnectionEventArgs(RasConnection connection)
        {
            Connection = connection;
        }

        public RasConnection Connection { get; private set; }
    }

    /// <summary>Raises Connected and Disconnected for the connection of its Handle.</summary>
    public class RasConnectionWatcher
    {
        private static readonly List<RasConnectionWatcher> watching = new List<RasConnectionWatcher>();
        private bool enableRaisingEvents;

        public event EventHandler<RasConnectionEventArgs> Connected;
        public event EventHandler<RasConnectionEventArgs> Disconnected;
        public RasHandle Handle { get; set; }

        public bool EnableRaisingEvents
        {
            get { return enableRaisingEvents; }
            set
            {
                enableRaisingEvents = value;
                lock (watching)
                {
                    if (value) watching.Add(this);
                    else watching.Remove(this);
                }
            }
        }

        internal static void Raise(RasConnection connection, bool connected)
        {
            List<RasConnectionWatcher> watchers;
            lock (watching) watchers = watching.Where(w => w.Handle == connection.Handle).ToList();
            foreach (var watcher in watchers)
            {
                var handler = connected ? watcher.Connected : watcher.Disconnected;
                if (handler != null) handler(watcher, new RasConnectionEventArgs(connection));
            }
        }
    }
}
