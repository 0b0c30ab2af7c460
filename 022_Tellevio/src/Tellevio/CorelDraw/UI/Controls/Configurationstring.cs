namespace Tellevio.CorelDraw.UI.Controls
{
    /// <summary>
    /// The registry value that holds the program language, and the language names written to it.
    /// App.SetProgramLanguage reads the same value.
    /// </summary>
    public static class Configurationstring
    {
        public const string RegistryLanguage = Tellevio.CorelDraw.Settings.SettingsContainer.RegistryKeyForLanguageSettings;
        public const string ApplicationLanguageDeutsch = "de-DE";
        public const string ApplicationLanguageEnglisch = "en-GB";
        public const string ApplicationLanguageSpanisch = "es-ES";
    }
}
