using System;
using System.Configuration;
using System.IO;
using System.Reflection;

namespace App
{
    /// <summary>
    /// The service's addresses and values come from App.config's appSettings.
    /// </summary>
    public static class AppConstants
    {
        public static readonly string BaseUrl = ConfigurationManager.AppSettings["BaseUrl"];
        public static readonly string ServerUrl = ConfigurationManager.AppSettings["ServerUrl"];
        public static readonly string HeaderValue = ConfigurationManager.AppSettings["HeaderValue"];
        public static readonly string RequestHeaderValue = ConfigurationManager.AppSettings["RequestHeaderValue"];
        public static readonly string ApplicationId = ConfigurationManager.AppSettings["ApplicationId"];

        /// <summary>
        /// The version that SystemHelper.CompareVersion compares an update's version with.
        /// </summary>
        public static readonly string AppVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();

        /// <summary>
        /// Names the settings' registry key and the VPN entries.
        /// </summary>
        public const string Prefix = "VpnClient";

        /// <summary>
        /// The program's folder, ending with a separator.
        /// </summary>
        public static readonly string BasePath = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// Holds the runtime installers.
        /// </summary>
        public static readonly string RuntimeFolder = Path.Combine(BasePath, "Runtime") + Path.DirectorySeparatorChar;
    }
}
