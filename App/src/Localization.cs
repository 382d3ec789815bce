namespace App
{
    public static class Localization
    {
        /// <summary>
        /// The names of the language files under Lang/, also saved as the chosen language.
        /// </summary>
        public static class LanguageCodes
        {
            public const string Farsi = "Farsi";
            public const string English = "English";

            /// <summary>
            /// Dates are shown as the service sends them in this language.
            /// </summary>
            public const string Default = English;
        }
    }
}
