namespace BlankApp.Properties
{
    /// <summary>
    /// The user settings of Settings.settings: the spectrum switches of the EQ pages, the low-pass
    /// only flag of the sub output page and the language, whose change the windows listen to.
    /// </summary>
    [global::System.Configuration.SettingsProvider(typeof(global::System.Configuration.LocalFileSettingsProvider))]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default => defaultInstance;

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool SpectrumOnOff
        {
            get => (bool)this["SpectrumOnOff"];
            set => this["SpectrumOnOff"] = value;
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool CaptureSpectrum
        {
            get => (bool)this["CaptureSpectrum"];
            set => this["CaptureSpectrum"] = value;
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool IsLow
        {
            get => (bool)this["IsLow"];
            set => this["IsLow"] = value;
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("0")]
        public int Lang
        {
            get => (int)this["Lang"];
            set => this["Lang"] = value;
        }
    }
}
