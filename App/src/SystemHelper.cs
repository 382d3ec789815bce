using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace App
{
    public class SystemHelper
    {
        private static int requestTimeout = EmbeddedData.ReadInt32(1792);

        public static void RunAfterDelay(int delayMs, Action completed)
        {
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork +=
            (be, d) =>
            {
                Thread.Sleep(delayMs);
            };
            bw.RunWorkerCompleted += delegate
            {
                completed();
            };

            bw.RunWorkerAsync();
        }

        public static void FetchAsync(string url, Action<string> onResult)
        {
            BackgroundWorker bw = new BackgroundWorker();
            bw.RunWorkerCompleted +=
            (be, re) =>
            {
                var response = re.Result.ToString();
                if (response.Contains(StringTable.GetString(7767)))
                {
                    onResult(StringTable.GetString(5736));
                    return;
                }

                if (response.Contains(StringTable.GetString(7842)))
                {
                    if (requestTimeout < EmbeddedData.ReadInt32(4316))
                        requestTimeout += EmbeddedData.ReadInt32(4320);
                    else requestTimeout = EmbeddedData.ReadInt32(4324);
                }

                onResult(response);
            };
            bw.DoWork +=
            (be, re) =>
            {
                try
                {
                    var request = WebRequest.Create(url) as HttpWebRequest;
                    request.Headers.Add(StringTable.GetString(4112), AppConstants.RequestHeaderValue);
                    request.KeepAlive = EmbeddedData.ReadInt32(4328) != 0;
                    request.Method = StringTable.GetString(7861);
                    request.Accept = StringTable.GetString(7868);
                    request.Proxy = null;
                    request.Timeout = requestTimeout;
                    using (var reader = new StreamReader(request.GetResponse().GetResponseStream(), Encoding.UTF8))
                    {
                        re.Result = reader.ReadToEnd();
                    }
                }
                catch (WebException ex)
                {
                    re.Result = ex.Message;
                }
            };
            bw.RunWorkerAsync();
        }

        /// <summary>
        /// FetchAsync hands on the service's JSON object, or else an error's message or its
        /// failure text.
        /// </summary>
        public static bool IsFailure(string response)
        {
            try
            {
                return JToken.Parse(response).Type != JTokenType.Object;
            }
            catch (JsonReaderException)
            {
                return true;
            }
        }

        public static NetworkInterface GetActiveInterface(string excludedName)
        {
            var interfaces = NetworkInterface.GetAllNetworkInterfaces();
            var result = interfaces[EmbeddedData.ReadInt32(984)];
            foreach (var net in interfaces)
            {
                var status = net.OperationalStatus;
                var name = net.Name.ToString();
                var type = net.NetworkInterfaceType;
                if (status != (OperationalStatus)EmbeddedData.ReadInt32(992) ||
                    name == excludedName)
                    continue;
                if (type != (NetworkInterfaceType)EmbeddedData.ReadInt32(996) &&
                    type != (NetworkInterfaceType)EmbeddedData.ReadInt32(1000))
                    continue;
                result = net;
                break;
            }

            return result;
        }

        public static string RotateDigits(string text)
        {
            var strTotal = text;
            for (int i = EmbeddedData.ReadInt32(1028); i < EmbeddedData.ReadInt32(1040); i += EmbeddedData.ReadInt32(1036))
                strTotal = strTotal.Replace(Convert.ToChar(i), Convert.ToChar(EmbeddedData.ReadInt32(1032) + i));

            return strTotal;
        }

        public static bool CompareVersion(string newVersion)
        {
            if (string.IsNullOrEmpty(newVersion))
                return true;

            var currentVersion = Assembly.GetExecutingAssembly().GetName().Version;

            try
            {
                if (currentVersion.CompareTo(Version.Parse(newVersion)) < 0) return true;
                return false;
            }
            catch
            {
                return false;
            }
        }

        public static string GetDateByLanguage(string date, string culture)
        {
            if (culture == Localization.LanguageCodes.Default)
                return date;

            var f = date.Split((char)EmbeddedData.ReadInt32(1072));
            var elems = new DateTime(int.Parse(f[EmbeddedData.ReadInt32(1076)]),
                int.Parse(f[EmbeddedData.ReadInt32(1080)]),
                int.Parse(f[EmbeddedData.ReadInt32(1084)]),
                EmbeddedData.ReadInt32(1088), EmbeddedData.ReadInt32(1092), EmbeddedData.ReadInt32(1096));
            var persianDate = new DateTools.PersianDates.PersianDate();
            return RotateDigits(persianDate.FormatDate(elems));
        }

        public static bool IsRegionSupported(string text)
        {
            var lowerMatch = new[]
            {
                StringTable.GetString(3030),
                StringTable.GetString(3033),
                StringTable.GetString(3036),
                StringTable.GetString(3039),
                StringTable.GetString(3042),
                StringTable.GetString(3045),
                StringTable.GetString(3048),
                StringTable.GetString(3051),
                StringTable.GetString(3054),
                StringTable.GetString(3057),
                StringTable.GetString(3060),
                StringTable.GetString(3063),
                StringTable.GetString(3066),
                StringTable.GetString(3069),
                StringTable.GetString(3072),
                StringTable.GetString(3075),
                StringTable.GetString(3078),
                StringTable.GetString(3081),
                StringTable.GetString(3084),
                StringTable.GetString(3087),
                StringTable.GetString(3090),
                StringTable.GetString(3093),
                StringTable.GetString(3096),
                StringTable.GetString(3099),
                StringTable.GetString(3102),
                StringTable.GetString(3105),
                StringTable.GetString(3108),
                StringTable.GetString(1162),
                StringTable.GetString(3111),
                StringTable.GetString(3114),
                StringTable.GetString(3117),
                StringTable.GetString(3120),
                StringTable.GetString(3123),
                StringTable.GetString(3126),
                StringTable.GetString(3129),
                StringTable.GetString(3132)
            }.Any(prefix => text.ToLower().StartsWith(prefix));

            var exactMatch = new[]
            {
                StringTable.GetString(3135),
                StringTable.GetString(3138),
                StringTable.GetString(3141),
                StringTable.GetString(3144),
                StringTable.GetString(3147),
                StringTable.GetString(3150),
                StringTable.GetString(3153),
                StringTable.GetString(3156),
                StringTable.GetString(3159),
                StringTable.GetString(3162),
                StringTable.GetString(3165),
                StringTable.GetString(3168),
                StringTable.GetString(3171),
                StringTable.GetString(3174),
                StringTable.GetString(3177),
                StringTable.GetString(3180),
                StringTable.GetString(3183),
                StringTable.GetString(3186),
                StringTable.GetString(3189),
                StringTable.GetString(3192),
                StringTable.GetString(3195),
                StringTable.GetString(3198),
                StringTable.GetString(3201),
                StringTable.GetString(3204),
                StringTable.GetString(3207),
                StringTable.GetString(3210),
                StringTable.GetString(3213),
                StringTable.GetString(3216),
                StringTable.GetString(3219),
                StringTable.GetString(3222),
                StringTable.GetString(3225),
                StringTable.GetString(3228),
                StringTable.GetString(3231),
                StringTable.GetString(3234),
                StringTable.GetString(3237),
                StringTable.GetString(3240),
                StringTable.GetString(3243),
                StringTable.GetString(3246),
                StringTable.GetString(3249),
                StringTable.GetString(3252),
                StringTable.GetString(3255),
                StringTable.GetString(3258)
            }.Any(prefix => text.StartsWith(prefix));

            if (!lowerMatch
                ? EmbeddedData.ReadInt32(1424) != 0
                : exactMatch == (EmbeddedData.ReadInt32(1420) != 0))
                return EmbeddedData.ReadInt32(1428) != 0;

            return EmbeddedData.ReadInt32(1432) != 0;
        }

        public static int GetFreeTcpPort()
        {
            var l = new TcpListener(IPAddress.Any, EmbeddedData.ReadInt32(1436));
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return
                port;
        }

        public static string EncodeBase64(string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            return Convert.ToBase64String(bytes);
        }

        public static bool GetLocaleFlag(string code)
        {
            var result = EmbeddedData.ReadInt32(1440) != 0;
            if (code == StringTable.GetString(3261))
                result = EmbeddedData.ReadInt32(1444) != 0;
            else if (code == StringTable.GetString(3282))
                result = EmbeddedData.ReadInt32(1448) != 0;
            else if (code == StringTable.GetString(2302))
                result = EmbeddedData.ReadInt32(1452) != 0;
            else if (code == StringTable.GetString(3297))
                result = EmbeddedData.ReadInt32(1456) != 0;
            return result;
        }

        public static bool IsCertainLocale(string code)
        {
            var result = EmbeddedData.ReadInt32(1460) != 0;
            if (code == StringTable.GetString(3316))
                result = EmbeddedData.ReadInt32(1464) != 0;
            else if (code == StringTable.GetString(1271))
                result = EmbeddedData.ReadInt32(1468) != 0;
            else if (code == StringTable.GetString(3323))
                result = EmbeddedData.ReadInt32(1472) != 0;
            return result;
        }

        public static void StartProcess(string path)
        {
            try
            {
                Process.Start(path);
            }
            catch
            {
                // ignored
            }
        }

        public static void StartProcess(string fileName, bool hidden)
        {
            try
            {
                var processInfo = new ProcessStartInfo
                {
                    FileName = fileName,
                    CreateNoWindow = EmbeddedData.ReadInt32(1484) != 0,
                    WindowStyle = (ProcessWindowStyle)EmbeddedData.ReadInt32(1488),
                    UseShellExecute = EmbeddedData.ReadInt32(1492) != 0
                };
                Process.Start(processInfo);
            }
            catch
            {
                // ignored
            }
        }

        public static void KillProcessesByName(string processName)
        {
            var processes = Process.GetProcessesByName(processName);
            foreach (var proc in processes)
                try
                {
                    proc.Kill();
                }
                catch
                {
                    // ignored
                }
        }

        public static void StartProcessWithArguments(string fileName,
            string arguments, bool hidden)
        {
            try
            {
                var processInfo = new ProcessStartInfo
                {
                    FileName = fileName,
                    Arguments = arguments,
                    CreateNoWindow = EmbeddedData.ReadInt32(1504) != 0,
                    WindowStyle = (ProcessWindowStyle)EmbeddedData.ReadInt32(1508),
                    UseShellExecute = EmbeddedData.ReadInt32(1512) != 0
                };
                Process.Start(processInfo);
            }
            catch
            {
                // ignored
            }
        }

        public static void ResetAll()
        {
            ConnectionManager.ShutdownConnection();
            BatchFileRunner.OpenTarget();
            SessionManager.Stop();
            NetworkSettings.RestoreDefaults();
            NetworkSettings.ClearOverrides();
            SelfUpdater.KillProcesses();
            BatchFileWriter.OpenTarget();
            VpnConnector.VpnDialer.DisconnectActive();
            VpnConnector.PreSharedKeyVpnDialer.DisconnectActive();
            PageGenerator.OpenInBrowser();
        }

        public static void CheckInternetAccess(Action onSuccess,
            Action onFailure)
        {
            try
            {
                var client = new WebClient();

                client.OpenReadAsync(new Uri(StringTable.GetString(3484)));
                client.OpenReadCompleted += (s, e) =>
                {
                    if (e.Error == null)
                        onSuccess();
                    else
                        onFailure();
                };
            }
            catch
            {
                onFailure();
            }
        }

        public static void PingHost(string host,
            Action<long> onRoundtrip, Action onFailure)
        {
            var ping = new Ping();
            try
            {
                ping.SendAsync(host, null);
            }
            catch
            {
                onFailure();
            }

            ping.PingCompleted += delegate(object sender,
                PingCompletedEventArgs e)
            {
                if (e.Error != null)
                {
                    onFailure();
                    return;
                }
                try
                {
                    if (e.Reply.Status == (IPStatus)EmbeddedData.ReadInt32(4332))
                        onRoundtrip(e.Reply.RoundtripTime);
                    else
                        onFailure();
                }
                catch
                {
                    onFailure();
                }
            };
        }

        public static void RunCommandAsync(
            string host, Action onSuccess,
            Action onFailure)
        {
            if (Uri.CheckHostName(host) == UriHostNameType.Unknown)
            {
                onFailure();
                return;
            }

            var result = string.Empty;
            var start = new ProcessStartInfo
            {
                Arguments = StringTable.GetString(3527) + host,
                WindowStyle = (ProcessWindowStyle)EmbeddedData.ReadInt32(1628),
                CreateNoWindow = EmbeddedData.ReadInt32(1632) != 0,
                FileName = StringTable.GetString(1423),
                UseShellExecute = EmbeddedData.ReadInt32(1636) != 0,
                RedirectStandardOutput = EmbeddedData.ReadInt32(1640) != 0
            };

            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork +=
                (be, re) =>
                {
                    using (var p = Process.Start(start))
                    using (var s = p.StandardOutput)
                    {
                        result += s.ReadToEnd();
                    }
                };
            bw.RunWorkerCompleted +=
                (be, re) =>
                {
                    if (result.Contains(StringTable.GetString(7901)))
                        onSuccess();
                    else
                        onFailure();
                };

            bw.RunWorkerAsync();
        }

        public static NetworkInterface GetActiveNetworkInterface()
        {
            long speed = EmbeddedData.ReadInt32(1644);

            if ((NetworkInterface.GetIsNetworkAvailable() ? 1 : 0) ==
                EmbeddedData.ReadInt32(1648)) return null;

            var allNetworkInterfaces = NetworkInterface.GetAllNetworkInterfaces();

            foreach (var item in allNetworkInterfaces)
            {
                if (item.OperationalStatus != OperationalStatus.Up ||
                    item.NetworkInterfaceType == NetworkInterfaceType.Loopback ||
                    item.NetworkInterfaceType == (NetworkInterfaceType)EmbeddedData.ReadInt32(1664))
                    continue;

                if (item.Speed < speed)
                    continue;

                if (item.Description.IndexOf(StringTable.GetString(3544),
                        StringComparison.OrdinalIgnoreCase) >=
                    EmbeddedData.ReadInt32(1676) ||
                    (item.Name.IndexOf(StringTable.GetString(3544),
                        StringComparison.OrdinalIgnoreCase) <
                     EmbeddedData.ReadInt32(1684)) == (EmbeddedData.ReadInt32(1688) != 0))
                    continue;

                if (item.Description.Equals(
                    StringTable.GetString(3559),
                    StringComparison.Ordinal)) continue;

                return item;
            }

            return null;
        }

        public static string FormatBytes(long bytes)
        {
            var negative = false;
            if (bytes < EmbeddedData.ReadInt32(1708))
            {
                negative = true;
                bytes = Math.Abs(bytes);
            }

            var size = EmbeddedData.ReadDouble(1716);

            var unit = string.Empty;
            if (bytes < EmbeddedData.ReadInt32(1724))
            {
                size = bytes / EmbeddedData.ReadDouble(1732);
                unit = StringTable.GetString(3612);
            }
            else if (bytes < EmbeddedData.ReadInt32(1740))
            {
                size = bytes / EmbeddedData.ReadDouble(1748);
                unit = StringTable.GetString(3617);
            }
            else if (bytes < EmbeddedData.ReadInt32(1756))
            {
                size = bytes / EmbeddedData.ReadDouble(1764);
                unit = StringTable.GetString(3622);
            }
            else
            {
                size = bytes;
                unit = StringTable.GetString(3627);
            }

            if (negative)
                return
                    string.Format(StringTable.GetString(3636),
                        size * EmbeddedData.ReadDouble(1772)) +
                    StringTable.GetString(3651) + unit;
            return
                string.Format(StringTable.GetString(3636),
                    size) + StringTable.GetString(3651) + unit;
        }

        public static NetworkInterface FindNetworkInterface(string name)
        {
            var interfaces = NetworkInterface.GetAllNetworkInterfaces();
            var result = interfaces[EmbeddedData.ReadInt32(1780)];
            foreach (var net in interfaces)
                if (net.Name.ToString() == name)
                {
                    result = net;
                    break;
                }
                else if (net.Description.ToString() == name)
                {
                    result = net;
                    break;
                }
                else if (net.Description.ToString().Contains(name))
                {
                    result = net;
                    break;
                }

            return result;
        }
    }
}
