using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace App {
    internal partial class LicenseManager {
        #region Events
        private static Action Completed;
        public static Action OnLoaded;
        public static Action OnStopped;
        public static Action<string> OnInfo;
        public static Action<string> OnFailure;
        #endregion

        #region Fields
        private static string Username;
        private static string Password;
        public static AccountInfo Account;
        public static AppInfo App;
        private static dynamic Response = null;
        private static dynamic ServerList = null;
        private static dynamic Config = null;
        private static dynamic Notifications = null;
        public static IList<Records.ServerRecord> Services = new List<Records.ServerRecord>();
        public static IList<Records.ServerRecord> PendingServices = new List<Records.ServerRecord>();
        public static int RetryLimit = EmbeddedData.ReadInt32(740);
        private static string AccountData = null;
        #endregion

        #region PublicMethods
        /// <summary>
        /// Config, Account, App and the stored credentials are kept.
        /// </summary>
        public static void Reset() {
            Response = null;
            ServerList = null;
            Notifications = null;
            Services.Clear();
            PendingServices.Clear();
            AccountData = null;
        }
        public static void Initialize(string User, string Pass) {
            Username = User; Password = Pass;
            PrepareUpdate();
            Completed = OnCompleted;
        }
        #endregion

        #region PrivateMethods
        private static void PrepareUpdate() {
            // User name and password are escaped so reserved characters cannot break the query. A
            // null value is sent as an empty string.
            string p = string.Concat(new[] {
                AppConstants.BaseUrl, StringTable.GetString(1074), AppConstants.AppVersion, StringTable.GetString(1107),
                Uri.EscapeDataString(Username ?? string.Empty), StringTable.GetString(1128), Uri.EscapeDataString(Password ?? string.Empty)
            });
            SystemHelper.FetchAsync(p, HandleResponse);
        }
        private static void HandleResponse(string data) {
            // The failure flag, as 1 or 0, is compared with an embedded value.
            if ((SystemHelper.IsFailure(data) ? 1 : 0) == EmbeddedData.ReadInt32(3796)) {
                OnFailure.Invoke(data);
            } else {
                // JObject.Parse throws on text that is not a JSON object. A missing key leaves the
                // matching field null.
                Response = JObject.Parse(data);
                ServerList = Response[StringTable.GetString(6677)];
                Config = Response[StringTable.GetString(5547)];
                Notifications = Response[StringTable.GetString(4984)];
                Completed.Invoke();
            }
        }
        /// <summary>
        /// Parsing runs before OnLoaded, so handlers see the parsed data.
        /// </summary>
        private static void OnCompleted() {
            ParseResponse();
            OnLoaded.Invoke();
        }
        /// <summary>
        /// Keeps the first record for each Service value, in list order, then sorts the result by
        /// Service. Services itself is not changed, and an empty Services gives an empty list.
        /// </summary>
        private static IList<Records.ServerRecord> GetServices() {
            return (from c in Services
                    group c by c.Service into d
                    select d.First() into t
                    orderby t.Service
                    select t).ToList();
        }
        private static string GetData() {
            dynamic value = ServerList[StringTable.GetString(1149)];
            object target = value;
            // Calls a parameterless method, looked up by name on the value's runtime type, and
            // casts its result to string.
            dynamic result = target.GetType().GetMethod(StringTable.GetString(996), Type.EmptyTypes).Invoke(target, null);
            return (string)result;
        }
        #endregion

        public class AccountInfo {
            public string Username { get; set; }
            public string Password { get; set; }
            public string ExpireDate { get; set; }
            public string DaysRemaining { get; set; }
            public long Credits { get; set; }
            public string CreditsFormatted { get; set; }
            public string GroupName { get; set; }
            public string AuthStatus { get; set; }
        }

        public class AppInfo {
            public string WebsiteLink { get; set; }
            public string Message { get; set; }
            public string FacebookLink { get; set; }
            public string TelegramID { get; set; }
            public string RecoveryLink { get; set; }
            public string ShopLink { get; set; }
            public string RechargeLink { get; set; }
            public string UpdateLink { get; set; }
            public string UpdateDesc { get; set; }
            public Version UpdateVersion { get; set; }
        }
    }
}
