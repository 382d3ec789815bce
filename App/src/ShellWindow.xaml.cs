using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace App
{
    /// <summary>
    /// The main window: signs in, connects to the first server and shows the connection panel.
    /// </summary>
    public partial class ShellWindow : Window
    {
        public string selectedLanguage = Localization.LanguageCodes.Default;

        public string UserName;

        public string UserPassword;

        private string connectionState = "";

        /// <summary>
        /// Made when a connection comes up, so that it lists the connection's own interface.
        /// </summary>
        private CounterMonitor counterMonitor;

        private readonly DispatcherTimer trafficTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };

        public ShellWindow()
        {
            InitializeComponent();
            trafficTimer.Tick += (sender, e) => UpdateConnectionPanel();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            string language = RegistrySettings.GetSetting("vallara_internet_Language");
            if (language == "")
            {
                // Sets selectedLanguage when the user presses OK.
                new LanguageSelectionWindow { Owner = this }.ShowDialog();
            }
            else
            {
                selectedLanguage = language;
            }
            LoadLanguageDictionary(selectedLanguage);
            // The password that SetupWindow saved.
            PasswordBox.Password = RegistrySettings.GetSetting(StringTable.GetString(4766));
        }

        /// <summary>
        /// The Updater starts the program again with -showDescription "text".
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            string[] args = Environment.GetCommandLineArgs();
            int index = Array.IndexOf(args, "-showDescription");
            if (index >= 0 && index + 1 < args.Length)
            {
                new ConfirmationWindow(args[index + 1], "", GetResourceText("OK"), Width) { Owner = this }.ShowDialog();
            }
        }

        /// <summary>
        /// Signs in with the boxes' user name and password, then dials the first server.
        /// </summary>
        public void DoSmartConnect()
        {
            UserName = userNameBox.Text;
            UserPassword = PasswordBox.Password;

            LicenseManager.OnLoaded = OnSignedIn;
            LicenseManager.OnFailure = ShowConnectionState;
            LicenseManager.OnInfo = ShowConnectionState;
            VpnConnector.VpnDialer.ConnectedCallback = OnConnected;
            VpnConnector.VpnDialer.DisconnectedCallback = OnDisconnected;
            VpnConnector.VpnDialer.ErrorCallback = ShowConnectionState;
            VpnConnector.PreSharedKeyVpnDialer.ConnectedCallback = OnConnected;
            VpnConnector.PreSharedKeyVpnDialer.DisconnectedCallback = OnDisconnected;
            VpnConnector.PreSharedKeyVpnDialer.ErrorCallback = ShowConnectionState;

            LicenseManager.Initialize(UserName, UserPassword);
        }

        private void OnSignedIn()
        {
            UpdateConnectionPanel();
            OfferUpdate();
            Records.ServerRecord server = LicenseManager.Services.FirstOrDefault();
            if (server == null)
            {
                ShowConnectionState(GetResourceText("NO_SERVER"));
            }
            else if (RegistrySettings.GetSetting("MustCheckStatusBeforeConnecting") == "True")
            {
                SystemHelper.PingHost(server.Address, roundtrip => Dial(server.Address),
                    () => ShowConnectionState(GetResourceText("SERVER_UNREACHABLE")));
            }
            else
            {
                Dial(server.Address);
            }
        }

        private void Dial(string address)
        {
            if (l2tpBox.IsChecked == true)
            {
                VpnConnector.PreSharedKeyVpnDialer.Connect(address, UserName, UserPassword);
            }
            else
            {
                VpnConnector.VpnDialer.Connect(address, UserName, UserPassword);
            }
        }

        /// <summary>
        /// Offers the update that the service names when its version is newer than this program's.
        /// </summary>
        private void OfferUpdate()
        {
            LicenseManager.AppInfo info = LicenseManager.App;
            string version = Convert.ToString(info?.UpdateVersion);
            if (info == null || string.IsNullOrEmpty(info.UpdateLink) || !SystemHelper.CompareVersion(version))
            {
                return;
            }
            var confirmWindow = new ConfirmWindow(info.UpdateDesc, GetResourceText("UPDATE"), GetResourceText("LATER")) { Owner = this };
            confirmWindow.YesAction = () =>
            {
                // The Updater replaces the program's files once it has closed.
                SelfUpdater.SuccessCallback = () => Dispatcher.Invoke(() => Application.Current.Shutdown());
                SelfUpdater.FailureCallback = () => Dispatcher.Invoke(() =>
                    new ConfirmationWindow(GetResourceText("UPDATE_FAILED"), "ERROR_ON_EXECUTION", GetResourceText("OK"), Width) { Owner = this }.ShowDialog());
                SelfUpdater.DownloadUpdate(info.UpdateLink, version, info.UpdateDesc);
            };
            confirmWindow.ShowDialog();
        }

        private void OnConnected()
        {
            Dispatcher.Invoke(() =>
            {
                counterMonitor = new CounterMonitor();
                counterMonitor.BeginTracking();
                trafficTimer.Start();
                ShowConnectionState(GetResourceText("CONNECTED"));
            });
        }

        private void OnDisconnected()
        {
            Dispatcher.Invoke(() =>
            {
                trafficTimer.Stop();
                if (counterMonitor != null)
                {
                    counterMonitor.StopTracking();
                }
                ShowConnectionState(GetResourceText("DISCONNECTED"));
            });
        }

        /// <summary>
        /// The dialers call back on other threads; the panel is updated on the UI thread.
        /// </summary>
        private void ShowConnectionState(string state)
        {
            Dispatcher.Invoke(() =>
            {
                connectionState = state;
                UpdateConnectionPanel();
            });
        }

        /// <summary>
        /// Shows the signed-in account and the last connection state.
        /// </summary>
        public void UpdateConnectionPanel()
        {
            var lines = new List<string>();
            LicenseManager.AccountInfo account = LicenseManager.Account;
            if (account != null)
            {
                lines.Add(GetResourceText("USER_NAME") + ": " + account.Username);
                lines.Add(GetResourceText("EXPIRES") + ": " + SystemHelper.GetDateByLanguage(account.ExpireDate, selectedLanguage));
                lines.Add(GetResourceText("CREDITS") + ": " + account.CreditsFormatted);
            }
            lines.Add(connectionState);
            if (trafficTimer.IsEnabled)
            {
                // Each tracked interface's received and sent bytes per second.
                foreach (CounterSample sample in counterMonitor.Snapshot)
                {
                    lines.Add(sample.InstanceName + ": \u2193 " + SystemHelper.FormatBytes((long)sample.FirstRate)
                        + "/s  \u2191 " + SystemHelper.FormatBytes((long)sample.SecondRate) + "/s");
                }
            }
            connectionPanel.Text = string.Join(Environment.NewLine, lines);
        }

        private void btnConnect_Click(object sender, RoutedEventArgs e)
        {
            DoSmartConnect();
        }

        private void btnDisconnect_Click(object sender, RoutedEventArgs e)
        {
            VpnConnector.VpnDialer.DisconnectActive();
            VpnConnector.PreSharedKeyVpnDialer.DisconnectActive();
        }

        private void btnSettings_Click(object sender, RoutedEventArgs e)
        {
            new LanguageSelectionWindow { Owner = this }.ShowDialog();
            LoadLanguageDictionary(selectedLanguage);
            UpdateConnectionPanel();
        }

        private void btnChangePassword_Click(object sender, RoutedEventArgs e)
        {
            new SetupWindow { Owner = this }.ShowDialog();
        }

        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            SystemHelper.ResetAll();
        }

        public string GetResourceText(string key)
        {
            return base.Resources[key].ToString();
        }

        private void LoadLanguageDictionary(string language)
        {
            ResourceDictionary resourceDictionary = new ResourceDictionary();
            resourceDictionary.Source = new Uri("Lang/" + language + ".xaml", UriKind.Relative);
            base.Resources.MergedDictionaries.Add(resourceDictionary);
        }
    }
}
