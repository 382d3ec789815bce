/*
 * Changes the user's password. The two password boxes must match before Save is enabled. Save
 * locks the inputs and sends the current credentials from the ShellWindow, plus the new password
 * twice, to the server as an asynchronous form upload. While the upload runs, isSaving stops the
 * window from closing. The completion handler unlocks the inputs and decodes the reply. An exact
 * match with the expected reply stores the new password in the ShellWindow, its PasswordBox and
 * the registry, then closes. Any other outcome shows a confirmation dialog.
 */
#region "Used namespaces"

using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using System.Linq;

#endregion

namespace App {
    public partial class SetupWindow : Window {
        /// <summary>
        /// Set to true when an upload starts and back to false in its completion handler;
        /// Window_Closing refuses to close while it is true.
        /// </summary>
        private bool isSaving = false;

        public SetupWindow() {
            isSaving = EmbeddedData.ReadInt32(1964) != 0;
            InitializeComponent();
        }

        private void LoadTheme(string themeName) {
            // Loading new resource file
            ResourceDictionary dictionary = new ResourceDictionary();
            // Each call merges one more dictionary, and a key defined in a later merged dictionary
            // overrides the same key in an earlier one.
            dictionary.Source = new Uri(StringTable.GetString(3825) + themeName + StringTable.GetString(3852), UriKind.Relative);
            this.Resources.MergedDictionaries.Add(dictionary);
        }

        /* Retrieves strings from resource dictionary */
        // key: Resource key
        public string GetResource(string key) {
            try {
                // A missing key makes the indexer return null, so ToString throws and the catch
                // returns the key itself.
                return this.Resources[key].ToString();
            } catch { return key; }    // Return raw string is key is missing;
        }

        public bool ShowConfirmation(string message) {
            bool confirmed = false;
            // The overlay stays visible for as long as the modal dialog is open and is collapsed
            // once ShowDialog returns.
            LoadingBorder.Visibility = Visibility.Visible;
            ConfirmationWindow confirmationWindow = new ConfirmationWindow(message, StringTable.GetString(3974), StringTable.GetString(4094), this.Width);
            confirmationWindow.Owner = this; // This window is the owner; Need to be set here!!!!
            // The lambda captures the local flag, so the method returns true only if OK was
            // pressed before the dialog closed.
            confirmationWindow.OkAction = () => { confirmed = true; }; // Define action when hitting the OK button

            // Show confirmation window
            confirmationWindow.ShowDialog();
            LoadingBorder.Visibility = Visibility.Collapsed;

            // Update connection panel!!!
            ShellWindow mainWindow = Application.Current.MainWindow as ShellWindow;
            // The connection panel is refreshed after every confirmation, whatever the answer was.
            mainWindow.UpdateConnectionPanel();

            return confirmed;
        }

        // Save password
        private void btnSave_Click(object sender, RoutedEventArgs e) {
            // Disable buttons etc
            PasswordTextBox.IsReadOnly = true;
            ConfirmPasswordTextBox.IsReadOnly = true;
            SaveButton.Content = GetResource(StringTable.GetString(4099));
            SaveButton.IsEnabled = false;
            DiscardButton.IsEnabled = false;
            // From here until the completion handler runs, Window_Closing cancels every attempt to
            // close.
            isSaving = true;

            // Send data to server
            System.Net.WebClient webClient = new System.Net.WebClient();

            webClient.Headers.Add(StringTable.GetString(4112), AppConstants.HeaderValue);

            ShellWindow mainWindow = Application.Current.MainWindow as ShellWindow;

            System.Collections.Specialized.NameValueCollection values = new System.Collections.Specialized.NameValueCollection();

            values.Add(StringTable.GetString(4141), AppConstants.ApplicationId);
            values.Add(StringTable.GetString(4148), mainWindow.UserName);
            // The current password is sent to authenticate the change, next to the new password
            // and its confirmation.
            values.Add(StringTable.GetString(4165), mainWindow.UserPassword);

            values.Add(StringTable.GetString(4190), PasswordTextBox.Text);
            values.Add(StringTable.GetString(4217), ConfirmPasswordTextBox.Text);

            try {
                // The upload returns at once; its result is handled only in the
                // UploadValuesCompleted delegate below.
                webClient.UploadValuesAsync(new Uri(AppConstants.ServerUrl + StringTable.GetString(4244)), StringTable.GetString(4271), values);
            } catch { }

            webClient.UploadValuesCompleted += delegate (object sender2, System.Net.UploadValuesCompletedEventArgs e2)
            {
                PasswordTextBox.IsReadOnly = false;
                ConfirmPasswordTextBox.IsReadOnly = false;
                SaveButton.Content = GetResource(StringTable.GetString(7957));
                SaveButton.IsEnabled = true;
                DiscardButton.IsEnabled = true;
                isSaving = false;

                // UTF8 response:
                string response = "";
                try {
                    // Reading Result throws when the upload failed, which sends control into the
                    // catch branch.
                    response = System.Text.Encoding.UTF8.GetString(e2.Result, 0, e2.Result.Length);
                }
                catch { // No internet connection
                    ShowConfirmation(GetResource(StringTable.GetString(7966)));
                    return;
                }

                // Only this exact reply counts as success; any other reply, including an empty
                // one, shows the failure message.
                if (response == StringTable.GetString(8007)) {
                    mainWindow.UserPassword = PasswordTextBox.Text;
                    mainWindow.PasswordBox.Password = PasswordTextBox.Text;
                    // All three copies of the password are updated so they agree with the new
                    // value.
                    RegistrySettings.SetSetting(StringTable.GetString(4766), PasswordTextBox.Text);      // Save in settings
                    LoadingBorder.Visibility = Visibility.Collapsed;

                    // An empty first label is passed, so the success dialog gets no label for that
                    // button.
                    ConfirmationWindow successWindow = new ConfirmationWindow(GetResource(StringTable.GetString(8022)), "", StringTable.GetString(4094), this.Width);
                    successWindow.Owner = this;
                    successWindow.ShowDialog();

                    LoadingBorder.Visibility = Visibility.Collapsed;
                    // isSaving is already false at this point, so Window_Closing lets the close go
                    // through.
                    this.Close();
                } else {
                    ShowConfirmation(GetResource(StringTable.GetString(7966)));
                }
            };
        }

        // Save is enabled only while both boxes hold the same password.
        private void txtPassword2_TextChanged(object sender, TextChangedEventArgs e) {
            // Two empty boxes also count as matching, so Save is enabled when both are blank.
            SaveButton.IsEnabled = PasswordTextBox.Text == ConfirmPasswordTextBox.Text;
        }

        private void btnDiscard_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }

        /// <summary>
        /// Set button size.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            // Load theme
            string theme = RegistrySettings.GetSetting(StringTable.GetString(3731));

            // Any stored theme other than the first name, including an unset one, falls through to
            // the second theme.
            if (theme == StringTable.GetString(3748)) {
                LoadTheme(StringTable.GetString(3748));
            } else if (theme == StringTable.GetString(3759)) {
                LoadTheme(StringTable.GetString(3759));
            } else {
                LoadTheme(StringTable.GetString(3759));
            }

            // This forces a layout pass, so ActualWidth reflects each button's content under the
            // loaded theme.
            this.UpdateLayout();

            // Example: if Save measures 80 and Discard measures 60, Discard becomes 80 wide; equal
            // widths are left unchanged.
            if (SaveButton.ActualWidth > DiscardButton.ActualWidth) {
                DiscardButton.Width = SaveButton.ActualWidth;
            }
            else if (DiscardButton.ActualWidth > SaveButton.ActualWidth) {
                SaveButton.Width = DiscardButton.ActualWidth;
            };
        }

        private void Window_Closing(object sender, CancelEventArgs e) {
            if (isSaving) e.Cancel = true;
        }
    }
}
