namespace Lantedor.QualaZo.Data.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.9.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source=dbhost1.example;Initial Catalog=BackOfficeDatabaseSQL;Integrated Security=True")]
        public string BackOfficeDatabaseSQLConnectionString {
            get {
                return ((string)(this["BackOfficeDatabaseSQLConnectionString"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source=dbhost1.example\\SQLEXPRESS;Initial Catalog=BackOfficeDatabaseSQL;Integrated" +
            " Security=True")]
        public string BackOfficeDatabaseSQLConnectionString1 {
            get {
                return ((string)(this["BackOfficeDatabaseSQLConnectionString1"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        [global::System.Configuration.DefaultSettingValueAttribute("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=E:\\Work\\Databases\\BackOfficeData" +
            "base.mdb;Persist Security Info=True")]
        public string BackOfficeDatabaseConnectionString {
            get {
                return ((string)(this["BackOfficeDatabaseConnectionString"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source=dbhost2.example\\SQLEXPRESS;Initial Catalog=BackOfficeDatabaseSQL;Integrate" +
            "d Security=True")]
        public string BackOfficeDatabaseSQLConnectionString2 {
            get {
                return ((string)(this["BackOfficeDatabaseSQLConnectionString2"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source=dbhost3.example\\SQLEXPRESS;Initial Catalog=QualaZoIxberelBackOfficeDemo;Integrate" +
            "d Security=True")]
        public string QualaZoIxberelBackOfficeDemoConnectionString {
            get {
                return ((string)(this["QualaZoIxberelBackOfficeDemoConnectionString"]));
            }
        }
    }
}
