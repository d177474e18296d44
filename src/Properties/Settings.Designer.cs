namespace WebPos.Properties {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    public sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        public Settings() {
        }
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        [global::System.Configuration.DefaultSettingValueAttribute("logo.jpg")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string LogoFile {
            get {
                return ((string)(this["LogoFile"]));
            }
        }
        [global::System.Configuration.DefaultSettingValueAttribute("Name of School")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string CompanyName {
            get {
                return ((string)(this["CompanyName"]));
            }
        }
        [global::System.Configuration.DefaultSettingValueAttribute("Address of School")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string CompanyAddress {
            get {
                return ((string)(this["CompanyAddress"]));
            }
        }
        [global::System.Configuration.DefaultSettingValueAttribute("sias")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string SiasDb {
            get {
                return ((string)(this["SiasDb"]));
            }
        }
        [global::System.Configuration.DefaultSettingValueAttribute("BeEO8UIR7wSLTXkYZKOSQIBMu23SFtiPFSnKUHVWuxPZ")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string URL {
            get {
                return ((string)(this["URL"]));
            }
        }
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool Maximize {
            get {
                return ((bool)(this["Maximize"]));
            }
        }
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int Top {
            get {
                return ((int)(this["Top"]));
            }
        }
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int Left {
            get {
                return ((int)(this["Left"]));
            }
        }
        [global::System.Configuration.DefaultSettingValueAttribute("1024")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int Width {
            get {
                return ((int)(this["Width"]));
            }
        }
        [global::System.Configuration.DefaultSettingValueAttribute("774")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int Height {
            get {
                return ((int)(this["Height"]));
            }
        }
        [global::System.Configuration.DefaultSettingValueAttribute("MAIN")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string StationCode {
            get {
                return ((string)(this["StationCode"]));
            }
        }
        [global::System.Configuration.DefaultSettingValueAttribute("c:\\webpos\\")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string AppDir {
            get {
                return ((string)(this["AppDir"]));
            }
        }
        [global::System.Configuration.DefaultSettingValueAttribute("308")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int ItemsWidth {
            get {
                return ((int)(this["ItemsWidth"]));
            }
        }
        [global::System.Configuration.DefaultSettingValueAttribute("367")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int FavoritesWidth {
            get {
                return ((int)(this["FavoritesWidth"]));
            }
        }
        [global::System.Configuration.DefaultSettingValueAttribute("388")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int FavoritesHeight {
            get {
                return ((int)(this["FavoritesHeight"]));
            }
        }
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int MinimumLoad {
            get {
                return ((int)(this["MinimumLoad"]));
            }
        }
        [global::System.Configuration.DefaultSettingValueAttribute("services")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string ActivateWindow {
            get {
                return ((string)(this["ActivateWindow"]));
            }
        }
        [global::System.Configuration.DefaultSettingValueAttribute("ForestGreen")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string BackColor {
            get {
                return ((string)(this["BackColor"]));
            }
        }
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.UInt16 ServiceId {
            get {
                return ((global::System.UInt16)(this["ServiceId"]));
            }
        }
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.UInt16 ToServiceId {
            get {
                return ((global::System.UInt16)(this["ToServiceId"]));
            }
        }
        [global::System.Configuration.DefaultSettingValueAttribute("Food Preparation")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string ServiceTitle {
            get {
                return ((string)(this["ServiceTitle"]));
            }
        }
        [global::System.Configuration.DefaultSettingValueAttribute("500")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int PollInterval {
            get {
                return ((int)(this["PollInterval"]));
            }
        }
    }
}
