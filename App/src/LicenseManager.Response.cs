using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace App {
    internal partial class LicenseManager {
        /// <summary>
        /// Fills what OnLoaded's handlers read. The account is read from the reply's "account"
        /// object; a missing part of the reply leaves its field null.
        /// </summary>
        private static void ParseResponse() {
            Services = new Records.EntryLoader(JArray.Parse(GetData())).GetEntries();
            PendingServices = GetServices();
            App = ((JToken)Config)?.ToObject<AppInfo>();

            JToken account = Response["account"];
            Account = account?.ToObject<AccountInfo>();
            if (Account != null) {
                Account.Username = Username;
                Account.Password = Password;
                Account.CreditsFormatted = SystemHelper.FormatBytes(Account.Credits);
                AccountData = account.ToString();
            }

            Notifications = ((JToken)Notifications)?.ToObject<List<Records.ChatMessage>>();
            if (Notifications != null) {
                foreach (Records.ChatMessage notification in Notifications) {
                    if (notification.Is_Active != 0) {
                        OnInfo.Invoke(notification.Message);
                    }
                }
            }
        }
    }
}
