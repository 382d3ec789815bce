/*
 * Dials Windows RAS VPN connections through DotRas and reports the outcome to the rest of the
 * application through static callbacks. The two nested dialers follow the same pattern. Connect
 * hangs up any live connection on the dialer's entry name and creates a user phone-book entry if
 * none exists. It then rewrites that entry's device, server address, strategy and encryption, and
 * starts an asynchronous dial. VpnDialer uses a PPTP-only entry, and PreSharedKeyVpnDialer uses an
 * L2TP-only entry with a server pre-shared key. The handlers invoke the callback fields without
 * null checks, so the callbacks must be assigned before Connect runs.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Net;
using DotRas;

using System.ServiceProcess;

namespace App
{
    class VpnConnector
    {
        /// <summary>
        /// Dialer for the PPTP-only entry. Every member is static, so the whole process shares one
        /// entry name, one dial handle and one set of callbacks.
        /// </summary>
        public class VpnDialer
        {
            /// <summary>
            /// Invoked by the connection watcher when the dialed connection comes up; the
            /// disconnected callback below works the same way when it drops.
            /// </summary>
            public static Action ConnectedCallback;
            /// <summary>
            /// Receives the text built in RasDialer_DialCompleted for a timeout, a dial error or a
            /// completed dial.
            /// </summary>
            public static Action<string> ErrorCallback;
            public static Action DisconnectedCallback;

            /// <summary>
            /// Holds the handle from the most recent DialAsync and is overwritten on each Connect;
            /// the watcher is bound to it.
            /// </summary>
            private static RasHandle connectHandle = null;
            /// <summary>
            /// This name is the key for every lookup here: finding, creating and updating the
            /// entry, dialing it and finding the active connection to hang up.
            /// </summary>
            public static string EntryName = AppConstants.Prefix + StringTable.GetString(7632);

            private static void add_cisco_pbk_entry(string server_ip)
            {
                // When no matching VPN device exists, no entry is created, so Connect's lookup
                // finds nothing and returns before dialing, and no callback ever fires.
                RasDevice cisco_device = RasDevice.GetDeviceByName(StringTable.GetString(7508), RasDeviceType.VPN, true);
                if (cisco_device == null)
                {
                    return;
                }
                else
                {
                    RasEntry entry = RasEntry.CreateVpnEntry(EntryName,
                    server_ip,
                    RasVpnStrategy.PptpOnly,
                    cisco_device);
                    // The connection uses the remote network's default gateway, and the settings
                    // below disable automatic redial and PAP and require encryption.
                    entry.Options.RemoteDefaultGateway = true;
                    entry.Options.ReconnectIfDropped = false;
                    entry.Options.RequirePap = false;
                    entry.EncryptionType = RasEncryptionType.Require;
                    entry.Options.PreviewDomain = false;
                    entry.EntryType = RasEntryType.Vpn;

                    // Open the default Phone Book. Add the new entry to the collection.
                    // Dispose the Phone Book.
                    RasPhoneBook phone_book = new RasPhoneBook();
                    phone_book.Open();
                    phone_book.Entries.Add(entry);
                    phone_book.Dispose();
                }
            }
            /// <summary>
            /// Connect to VPN Service
            /// </summary>
            public static void Connect(string server_ip, string id, string password)
            {
                // Hanging up first keeps a second dial from starting on an entry that is already
                // connected.
                DisconnectActive();

                // The entry is created only when missing; an existing entry is still reconfigured
                // below, so stale settings from an earlier server are overwritten.
                if (EntryExists() == false)
                {
                    add_cisco_pbk_entry(server_ip);
                }
                RasDialer rd = new RasDialer();
                rd.EntryName = EntryName;
                rd.Credentials = new System.Net.NetworkCredential(id, password);
                // The dialer saves the supplied user name and password for the current user once
                // the dial authenticates.
                rd.AutoUpdateCredentials = RasUpdateCredential.User;
                // The dialer reads the user phone book, so the entry it dials is the one found by
                // name and updated below.
                rd.PhoneBookPath = RasPhoneBook.GetPhoneBookPath(RasPhoneBookType.User);

                // Subscribe for the asynchronous dialer events.
                rd.DialCompleted += new EventHandler<DialCompletedEventArgs>(RasDialer_DialCompleted);

                RasPhoneBook pbk = new RasPhoneBook();
                if (pbk == null)
                    return;

                pbk.Open();

                // Creation can fail silently, for example when the device lookup returned null, so
                // presence is checked again before touching the entry.
                RasEntry entry = pbk.Entries.FirstOrDefault<RasEntry>(e => e.Name.Equals(EntryName));
                if (entry == null)
                    return;

                entry = pbk.Entries[EntryName];

                // The device is resolved again on every call and assigned even if the lookup
                // returns null.
                RasDevice device = RasDevice.GetDeviceByName(StringTable.GetString(7508), RasDeviceType.VPN, true);
                entry.Device = device;
                #region Update to vpn setup
                entry.PhoneNumber = server_ip;
                entry.EntryType = RasEntryType.Vpn;
                entry.FramingProtocol = RasFramingProtocol.Ppp;
                entry.VpnStrategy = RasVpnStrategy.PptpOnly;
                entry.EncryptionType = RasEncryptionType.Require;
                entry.Options.UsePreSharedKey = false;
                #endregion

                // Writes the changed settings back to the phone book so the dial that follows uses
                // them.
                entry.Update();

                // DialAsync returns at once; the outcome arrives later through the DialCompleted
                // event.
                connectHandle = rd.DialAsync();

                // A new watcher is created on each Connect and bound to this dial's handle, so its
                // events belong to this attempt.
                RasConnectionWatcher rcw = new RasConnectionWatcher();
                rcw.Connected += Rcw_Connected;
                rcw.Disconnected += Rcw_Disconnected;
                rcw.Handle = connectHandle;
                rcw.EnableRaisingEvents = true;

            }

            private static void Rcw_Connected(object sender, RasConnectionEventArgs e)
            {
                ConnectedCallback();
            }

            /// <summary>
            /// The checks run in a fixed order: a timeout first, then an error, then a completed
            /// connection. Each one reports through ErrorCallback with a string-table message.
            /// </summary>
            private static void RasDialer_DialCompleted(object sender, DialCompletedEventArgs e)
            {
                if (e.TimedOut == true)
                {
                    ErrorCallback(StringTable.GetString(7521));
                }
                else if (e.Error != null)
                {
                    // Only RasDialException errors produce a message; any other exception type
                    // ends the handler without a callback.
                    RasDialException ex = e.Error as RasDialException;
                    if (ex != null)
                    {
                        // Code 691 gets its own fixed suffix, and any other code gets a different
                        // suffix plus the exception text. For example, code 800 yields prefix +
                        // "800" + suffix + ex.Message.
                        if (ex.ErrorCode == 691)
                        {
                            ErrorCallback(StringTable.GetString(7538) + ex.ErrorCode.ToString() + StringTable.GetString(7551));
                        }
                        else
                            ErrorCallback(StringTable.GetString(7538) + ex.ErrorCode.ToString() + StringTable.GetString(7602) + ex.Message);
                    }
                }
                else if (e.Connected == true)
                {
                    ErrorCallback(StringTable.GetString(7607));
                }
            }

            /// <summary>
            /// Opens the phone book and returns true only when an entry named EntryName is present.
            /// </summary>
            public static bool EntryExists()
            {
                RasPhoneBook pbk = new RasPhoneBook();
                pbk.Open();

                if (pbk.Entries.Contains(EntryName))
                {
                    return true;
                }

                return false;

            }
            #region RAS internal
            private static void Rcw_Disconnected(object sender, RasConnectionEventArgs e)
            {
                DisconnectedCallback();
            }

            /// <summary>
            /// Hangs up the first active connection whose entry name matches. Any exception from
            /// listing or hanging up is swallowed, so Connect always goes on to dial.
            /// </summary>
            public static void DisconnectActive()
            {
                try
                {
                    var connections = RasConnection.GetActiveConnections();

                    var entry = connections.Where(c => c.EntryName == EntryName).FirstOrDefault();

                    if (entry != null)
                    {
                        entry.HangUp();
                    }
                }
                catch { }


            }
            #endregion
        }

        /// <summary>
        /// Same flow as VpnDialer, but for an L2TP-only entry that authenticates with a server
        /// pre-shared key. Its static fields are separate, so the two dialers track their
        /// connections independently.
        /// </summary>
        public class PreSharedKeyVpnDialer
        {
            public static Action ConnectedCallback;
            public static Action<string> ErrorCallback;
            public static Action DisconnectedCallback;

            private static RasHandle connectHandle = null;
            /// <summary>
            /// Built from different string-table text than VpnDialer's name, so each dialer finds
            /// and hangs up only its own entry.
            /// </summary>
            public static string EntryName = AppConstants.Prefix + StringTable.GetString(7675);


            private static void add_l2tp_pbk_entry(string server_ip)
            {
                // As in the PPTP dialer, a missing device leaves no entry, and Connect then
                // returns without dialing.
                RasDevice l2tp_device = RasDevice.GetDeviceByName(StringTable.GetString(7643), RasDeviceType.VPN, true);
                if (l2tp_device == null)
                {

                    return;
                }
                else
                {
                    RasEntry entry = RasEntry.CreateVpnEntry(EntryName,
                    server_ip,
                    RasVpnStrategy.L2tpOnly,
                    l2tp_device);
                    entry.Options.RemoteDefaultGateway = true;
                    entry.Options.ReconnectIfDropped = false;
                    entry.Options.RequirePap = false;
                    // The pre-shared-key option is enabled when the entry is created and set again
                    // each time Connect runs.
                    entry.Options.UsePreSharedKey = true;
                    entry.EncryptionType = RasEncryptionType.Require;
                    entry.EntryType = RasEntryType.Vpn;

                    // Open the default Phone Book. Add the new entry to the collection.
                    // Dispose the Phone Book.
                    RasPhoneBook phone_book = new RasPhoneBook();
                    phone_book.Open();
                    phone_book.Entries.Add(entry);
                    phone_book.Dispose();
                }
            }

            public static void Connect(string server_ip, string id, string password)
            {
                // Only a connection on this dialer's entry name is hung up; a VpnDialer connection
                // stays up.
                DisconnectActive();

                if (EntryExists() == false)
                {
                    add_l2tp_pbk_entry(server_ip);
                }
                RasDialer rd = new RasDialer();
                rd.EntryName = EntryName;
                rd.Credentials = new System.Net.NetworkCredential(id, password);
                rd.AutoUpdateCredentials = RasUpdateCredential.User;
                rd.PhoneBookPath = RasPhoneBook.GetPhoneBookPath(RasPhoneBookType.User);

                // Subscribe for the asynchronous dialer events.
                rd.DialCompleted += new EventHandler<DialCompletedEventArgs>(RasDialer_DialCompleted);

                RasPhoneBook pbk = new RasPhoneBook();
                if (pbk == null)
                    return;

                pbk.Open();

                // Returns without a callback when the entry could not be created.
                RasEntry entry = pbk.Entries.FirstOrDefault<RasEntry>(e => e.Name.Equals(EntryName));
                if (entry == null)
                    return;

                entry = pbk.Entries[EntryName];

                RasDevice device = RasDevice.GetDeviceByName(StringTable.GetString(7643), RasDeviceType.VPN, true);
                entry.Device = device;
                #region Update to vpn setup
                entry.PhoneNumber = server_ip;
                entry.EntryType = RasEntryType.Vpn;
                entry.VpnStrategy = RasVpnStrategy.L2tpOnly;
                entry.EncryptionType = RasEncryptionType.Require;
                entry.Options.UsePreSharedKey = true;
                // The entry is saved first. Then the server pre-shared key from the string table
                // is stored with it, before the dial starts.
                entry.Update();
                entry.UpdateCredentials(RasPreSharedKey.Server, StringTable.GetString(7656));
                #endregion

                // The outcome arrives asynchronously through DialCompleted and the watcher below.
                connectHandle = rd.DialAsync();

                RasConnectionWatcher rcw = new RasConnectionWatcher();
                rcw.Connected += Rcw_Connected;
                rcw.Disconnected += Rcw_Disconnected;
                rcw.Handle = connectHandle;
                rcw.EnableRaisingEvents = true;
            }

            private static void Rcw_Connected(object sender, RasConnectionEventArgs e)
            {
                ConnectedCallback();
            }

            /// <summary>
            /// Maps dial outcomes to messages in the same order and with the same string-table
            /// texts as VpnDialer.
            /// </summary>
            private static void RasDialer_DialCompleted(object sender, DialCompletedEventArgs e)
            {
                if (e.TimedOut == true)
                {
                    ErrorCallback(StringTable.GetString(7521));
                }
                else if (e.Error != null)
                {
                    RasDialException ex = e.Error as RasDialException;
                    if (ex != null)
                    {
                        if (ex.ErrorCode == 691)
                        {
                            ErrorCallback(StringTable.GetString(7538) + ex.ErrorCode.ToString() + StringTable.GetString(7551));
                        }
                        else
                            ErrorCallback(StringTable.GetString(7538) + ex.ErrorCode.ToString() + StringTable.GetString(7602) + ex.Message);
                    }
                }
                else if (e.Connected == true)
                {
                    ErrorCallback(StringTable.GetString(7607));
                }
            }

            public static bool EntryExists()
            {
                RasPhoneBook pbk = new RasPhoneBook();
                pbk.Open();

                if (pbk.Entries.Contains(EntryName))
                {
                    return true;
                }

                return false;

            }
            #region RAS internal


            private static void Rcw_Disconnected(object sender, RasConnectionEventArgs e)
            {
                DisconnectedCallback();
            }



            /// <summary>
            /// Same behavior as VpnDialer.DisconnectActive: it hangs up the first connection on
            /// this entry name and ignores every exception.
            /// </summary>
            public static void DisconnectActive()
            {
                try
                {
                    var connection = RasConnection.GetActiveConnections().Where(c => c.EntryName == EntryName).FirstOrDefault();
                    if (connection != null)
                    {
                        connection.HangUp();
                    }
                }
                catch { }

            }
            #endregion
        }
    }
}
