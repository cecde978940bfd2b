//------------------------------------------------------------------------------
// The program's user settings (user scope, saved with Save()).
//------------------------------------------------------------------------------

namespace MODManager_v3.Properties
{
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("True")]
        public bool StartMessage
        {
            get { return (bool)this["StartMessage"]; }
            set { this["StartMessage"] = value; }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool SortLang
        {
            get { return (bool)this["SortLang"]; }
            set { this["SortLang"] = value; }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("0")]
        public int GameVersion
        {
            get { return (int)this["GameVersion"]; }
            set { this["GameVersion"] = value; }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("")]
        public string Language
        {
            get { return (string)this["Language"]; }
            set { this["Language"] = value; }
        }

        [global::System.Configuration.UserScopedSetting()]
        public global::System.Collections.Specialized.StringCollection LangPriority
        {
            get { return (global::System.Collections.Specialized.StringCollection)this["LangPriority"]; }
            set { this["LangPriority"] = value; }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("True")]
        public bool ShowGameVersion
        {
            get { return (bool)this["ShowGameVersion"]; }
            set { this["ShowGameVersion"] = value; }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("0")]
        public int Sorting
        {
            get { return (int)this["Sorting"]; }
            set { this["Sorting"] = value; }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("0")]
        public int AZzA
        {
            get { return (int)this["AZzA"]; }
            set { this["AZzA"] = value; }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("100")]
        public double Top
        {
            get { return (double)this["Top"]; }
            set { this["Top"] = value; }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("100")]
        public double Left
        {
            get { return (double)this["Left"]; }
            set { this["Left"] = value; }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("1200")]
        public double Width
        {
            get { return (double)this["Width"]; }
            set { this["Width"] = value; }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("800")]
        public double Height
        {
            get { return (double)this["Height"]; }
            set { this["Height"] = value; }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool Maximized
        {
            get { return (bool)this["Maximized"]; }
            set { this["Maximized"] = value; }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("120")]
        public double MTop
        {
            get { return (double)this["MTop"]; }
            set { this["MTop"] = value; }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("120")]
        public double MLeft
        {
            get { return (double)this["MLeft"]; }
            set { this["MLeft"] = value; }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("1000")]
        public double MWidth
        {
            get { return (double)this["MWidth"]; }
            set { this["MWidth"] = value; }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("700")]
        public double MHeight
        {
            get { return (double)this["MHeight"]; }
            set { this["MHeight"] = value; }
        }
    }
}
