using System;

using System.Windows;
using System.Windows.Controls;

namespace App {
    public partial class ConfirmWindow : Window {
        public Action YesAction;
        public Action NoAction;

        private bool isOkWindow = false;
        private string description = "";

        public ConfirmWindow(string description) {
            isOkWindow = EmbeddedData.ReadInt32(1996) != 0;
            InitializeComponent();
            this.description = description;
            MyDescription = description;

            // Set data context
            this.DataContext = this;  // Let the window access my properties for bindings to work!
        }

        private string yesText = "";
        private string noText = "";

        public ConfirmWindow(string description, string yesText, string noText) {
            isOkWindow = EmbeddedData.ReadInt32(2000) != 0;
            InitializeComponent();
            this.description = description;
            MyDescription = description;

            // Set data context
            this.DataContext = this;  // Let the window access my properties for bindings to work!

            isOkWindow = EmbeddedData.ReadInt32(2004) != 0;
            this.yesText = yesText;
            this.noText = noText;
        }

        /* Retrieves strings from resource dictionary */
        // key: Resource key
        public string GetResource(string key) {
            try {
                return this.Resources[key].ToString();
            }
            catch {
                return key;
            }    // Return raw string is key is missing;
        }

        private void LoadTheme(string themeName) {
            // Loading new resource file
            ResourceDictionary dictionary = new ResourceDictionary();
            dictionary.Source = new Uri(StringTable.GetString(3825) + themeName + StringTable.GetString(3852), UriKind.Relative);
            this.Resources.MergedDictionaries.Add(dictionary);
        }

        /// <summary>
        /// Bindable description property.
        /// </summary>
        public string MyDescription {
            get { return myDescription; }
            set { myDescription = value; }
        }

        private string myDescription;

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            // Load theme, as SetupWindow does
            string theme = RegistrySettings.GetSetting(StringTable.GetString(3731));
            LoadTheme(theme == StringTable.GetString(3748) ? StringTable.GetString(3748) : StringTable.GetString(3759));

            BodyText.Text = description;
            YesButton.Content = yesText;
            NoButton.Content = noText;

            // An OK window answers with its Yes button alone
            if (isOkWindow) {
                NoButton.Visibility = Visibility.Collapsed;
                ExitButton.Visibility = Visibility.Collapsed;
            }
        }

        // Yes button
        private void btnYes_Click(object sender, RoutedEventArgs e) {
            try {
                YesAction();
            }
            catch { }
            this.Close();
        }

        // No button
        private void btnNo_Click(object sender, RoutedEventArgs e) {
            try {
                NoAction();
            }
            catch { }
            this.Close();
        }

        private void btnExit_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }
    }
}
