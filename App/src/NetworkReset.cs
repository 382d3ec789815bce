using System.IO;
using DotRas;
using Microsoft.Win32;

namespace App
{
    /// <summary>
    /// The steps of SystemHelper.ResetAll.
    /// </summary>
    class ConnectionManager
    {
        /// <summary>
        /// Hangs up every active dial-up and VPN connection.
        /// </summary>
        public static void ShutdownConnection()
        {
            foreach (var connection in RasConnection.GetActiveConnections())
            {
                connection.HangUp();
            }
        }
    }

    class SessionManager
    {
        /// <summary>
        /// Ends the signed-in session.
        /// </summary>
        public static void Stop()
        {
            LicenseManager.Reset();
            if (LicenseManager.OnStopped != null)
            {
                LicenseManager.OnStopped();
            }
        }
    }

    /// <summary>
    /// The current user's system proxy.
    /// </summary>
    class NetworkSettings
    {
        private const string InternetSettingsKey = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings";

        public static void RestoreDefaults()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(InternetSettingsKey))
            {
                key.SetValue("ProxyEnable", 0, RegistryValueKind.DWord);
            }
        }

        public static void ClearOverrides()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(InternetSettingsKey))
            {
                key.DeleteValue("ProxyServer", false);
                key.DeleteValue("ProxyOverride", false);
            }
        }
    }

    /// <summary>
    /// The batch file that resets the network: it flushes the DNS cache.
    /// </summary>
    class BatchFileWriter
    {
        public static readonly string TargetPath = Path.Combine(SelfUpdater.TempFolder, "ResetNetwork.bat");

        public static void OpenTarget()
        {
            Directory.CreateDirectory(SelfUpdater.TempFolder);
            File.WriteAllText(TargetPath, "ipconfig /flushdns\r\n");
        }
    }

    class BatchFileRunner
    {
        /// <summary>
        /// Starts the batch file hidden, when it has been written.
        /// </summary>
        public static void OpenTarget()
        {
            if (File.Exists(BatchFileWriter.TargetPath))
            {
                SystemHelper.StartProcess(BatchFileWriter.TargetPath, true);
            }
        }
    }

    class PageGenerator
    {
        /// <summary>
        /// Opens the service's website, once the service has named it.
        /// </summary>
        public static void OpenInBrowser()
        {
            if (LicenseManager.App != null && !string.IsNullOrEmpty(LicenseManager.App.WebsiteLink))
            {
                SystemHelper.StartProcess(LicenseManager.App.WebsiteLink);
            }
        }
    }
}
