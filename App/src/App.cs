using System.Diagnostics;
using System.Windows;
using System;

namespace App
{

	/// <summary>
	/// Holds a connection's string fields with no validation. ToString returns Text, so anything
	/// that shows the record through ToString displays Text, which stays null until it is set.
	/// </summary>
	public class ConnectionRecord
	{
		/// <summary>
		/// Backing fields are hidden from the debugger, so only the properties appear when a record
		/// is inspected.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string text;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string id;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string name;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string address;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string profile;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string flag;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string port;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string service;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string subService;

		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				text = value;
			}
		}

		public string ID
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		public string Address
		{
			get
			{
				return address;
			}
			set
			{
				address = value;
			}
		}

		public string Profile
		{
			get
			{
				return profile;
			}
			set
			{
				profile = value;
			}
		}

		public string Flag
		{
			get
			{
				return flag;
			}
			set
			{
				flag = value;
			}
		}

		public string Port
		{
			get
			{
				return port;
			}
			set
			{
				port = value;
			}
		}

		public string Service
		{
			get
			{
				return service;
			}
			set
			{
				service = value;
			}
		}

		public string SubService
		{
			get
			{
				return subService;
			}
			set
			{
				subService = value;
			}
		}

		public override string ToString()
		{
			return Text;
		}
	}

	public partial class LanguageSelectionWindow : Window
	{
		/// <summary>
		/// Language code chosen so far. It stays empty if the stored setting matches neither case
		/// in Window_Loaded and no radio is checked afterwards.
		/// </summary>
		private string selectedLanguage;

		/// <summary>
		/// Set only by btnOK_Click; Window_Closing refuses to close while it is false.
		/// </summary>
		private bool languageConfirmed;

		public LanguageSelectionWindow()
		{
			selectedLanguage = "";
			languageConfirmed = false;
			InitializeComponent();
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// Exact string comparison: only the value "True", as written by the checkbox handler,
			// ticks the box.
			if (RegistrySettings.GetSetting("MustCheckStatusBeforeConnecting") == "True")
			{
				checkStatusBox.IsChecked = true;
			}
			// Any stored value other than these two literals leaves selectedLanguage empty, loads
			// no dictionary and checks no radio.
			switch (RegistrySettings.GetSetting("vallara_internet_Language"))
			{
			case "Farsi":
				LoadLanguageDictionary("Farsi");
				selectedLanguage = Localization.LanguageCodes.Farsi;
				farsiRadio.IsChecked = true;
				checkStatusBox.Visibility = Visibility.Hidden;
				break;
			case "English":
				LoadLanguageDictionary("English");
				selectedLanguage = Localization.LanguageCodes.English;
				englishRadio.IsChecked = true;
				checkStatusBox.Visibility = Visibility.Visible;
				break;
			}
			UpdateLayout();
		}

		private void btnOK_Click(object sender, RoutedEventArgs e)
		{
			ShellWindow shellWindow = Application.Current.MainWindow as ShellWindow;
			shellWindow.selectedLanguage = selectedLanguage;
			RegistrySettings.SetSetting("vallara_internet_Language", selectedLanguage);
			// Must be set before Close, otherwise Window_Closing cancels the close.
			languageConfirmed = true;
			Close();
		}

		public void ApplyLanguageSelection()
		{
			// Unlike Window_Loaded, any value other than the two literals falls back to English,
			// so a dictionary is always loaded here.
			switch (RegistrySettings.GetSetting("vallara_internet_Language"))
			{
			case "Farsi":
				LoadLanguageDictionary("Farsi");
				selectedLanguage = Localization.LanguageCodes.Farsi;
				break;
			case "English":
				LoadLanguageDictionary("English");
				selectedLanguage = Localization.LanguageCodes.English;
				break;
			default:
				LoadLanguageDictionary("English");
				selectedLanguage = Localization.LanguageCodes.English;
				break;
			}
			UpdateLayout();
		}

		private void radioLanguageFarsi_Checked(object sender, RoutedEventArgs e)
		{
			okButton.IsEnabled = true;
			selectedLanguage = Localization.LanguageCodes.Farsi;
			RegistrySettings.SetSetting("vallara_internet_Language", Localization.LanguageCodes.Farsi);
			// The setting is written first because ApplyLanguageSelection reads it back. Each call
			// adds another merged dictionary without removing earlier ones; WPF resolves keys from
			// the last-added dictionary first, so the newest one wins.
			ApplyLanguageSelection();
			checkStatusBox.Visibility = Visibility.Hidden;
			// Looked up after the reload, so the text comes from the dictionary just added.
			checkStatusBox.Content = GetResourceText("RESTART_NECESSARY");
		}

		private void radioLanguageEnglish_Checked(object sender, RoutedEventArgs e)
		{
			okButton.IsEnabled = true;
			selectedLanguage = Localization.LanguageCodes.English;
			RegistrySettings.SetSetting("vallara_internet_Language", Localization.LanguageCodes.English);
			ApplyLanguageSelection();
			checkStatusBox.Visibility = Visibility.Visible;
			checkStatusBox.Content = GetResourceText("RESTART_NECESSARY");
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Every close request, including the title-bar button, is cancelled until OK has been
			// pressed.
			if (!languageConfirmed)
			{
				e.Cancel = true;
			}
		}

		private void checkBoxCheckStatusBeforeConnecting_Checked(object sender, RoutedEventArgs e)
		{
			RegistrySettings.SetSetting("MustCheckStatusBeforeConnecting", "True");
		}

		private void checkBoxCheckStatusBeforeConnecting_Unchecked(object sender, RoutedEventArgs e)
		{
			// Unchecking removes the value instead of writing "False"; Window_Loaded treats an
			// absent value as unchecked.
			RegistrySettings.RemoveSetting("MustCheckStatusBeforeConnecting");
		}

		public string GetResourceText(string key)
		{
			// The key must resolve in this window's resources or one of its merged dictionaries,
			// since the indexer result is converted with ToString.
			return base.Resources[key].ToString();
		}

		private void LoadLanguageDictionary(string language)
		{
			ResourceDictionary resourceDictionary = new ResourceDictionary();
			// Relative URI resolved against the application, e.g. "English" gives
			// "Lang/English.xaml".
			resourceDictionary.Source = new Uri("Lang/" + language + ".xaml", UriKind.Relative);
			base.Resources.MergedDictionaries.Add(resourceDictionary);
		}
	}

	public partial class ConfirmationWindow : Window
	{
		/// <summary>
		/// Callbacks assigned by the caller; btnOK_Click and btnExit_Click invoke them.
		/// </summary>
		public Action OkAction;

		public Action ExitAction;

		private string description;

		private string message;

		private string okText;

		private string myDescription;

		/// <summary>
		/// Only Width takes effect at once; the texts are stored and applied in Window_Loaded,
		/// after the controls exist.
		/// </summary>
		public ConfirmationWindow(string description, string message, string okText, double width)
		{
			InitializeComponent();
			this.description = description;
			this.message = message;
			this.okText = okText;
			base.Width = width;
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

		public string MyDescription
		{
			get
			{
				return myDescription;
			}
			set
			{
				myDescription = value;
			}
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// MyDescription is set before DataContext is assigned, so bindings read the value at
			// that moment; the property raises no change notification.
			MyDescription = description;
			base.DataContext = this;
			if (SystemHelper.IsRegionSupported(description))
			{
				LoadLanguageDictionary(Localization.LanguageCodes.Farsi);
			}
			else
			{
				LoadLanguageDictionary(Localization.LanguageCodes.English);
			}
			// Only the key "ERROR_ON_EXECUTION" is translated through the loaded dictionary; any
			// other message is shown verbatim.
			if (message == "ERROR_ON_EXECUTION")
			{
				messageText.Text = GetResourceText(message);
			}
			else
			{
				messageText.Text = message;
			}
			UpdateLayout();
			okButton.Content = okText;
		}

		private void btnOK_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// Any exception from the callback is discarded, and the window closes regardless.
				OkAction();
			}
			catch
			{
			}
			Close();
		}

		private void btnExit_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// As with OK, a failure in the callback is swallowed and the window still closes.
				ExitAction();
			}
			catch
			{
			}
			Close();
		}
	}
}
