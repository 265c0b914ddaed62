/*
 * Typed, user-scoped application settings for the MySQL connection, the logging switch, the log
 * path and the last opened file path. Each property reads or writes the base class's string-keyed
 * indexer and casts the stored object to its own type. The value in a property's
 * DefaultSettingValue attribute is used until a user value has been saved. Changes are kept in
 * memory and persist only after the base class's Save is called.
 */
namespace ToolCsvToMySQL_Extra.Properties {
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {

        /// <summary>
        /// A single shared instance, wrapped by Synchronized so property access on it is
        /// synchronized across threads.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        /// <summary>
        /// Returns the same instance on every call, so changes made through it are seen by all
        /// callers.
        /// </summary>
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("localhost")]
        public string HostName {
            get {
                // The key must match the property name exactly; a misspelled key throws
                // SettingsPropertyNotFoundException.
                return ((string)(this["HostName"]));
            }
            set {
                this["HostName"] = value;
            }
        }

        /// <summary>
        /// The database name defaults to the string in the attribute until a user value replaces
        /// it.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("lorroria")]
        public string DatabaseName {
            get {
                return ((string)(this["DatabaseName"]));
            }
            set {
                this["DatabaseName"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("root")]
        public string UserId {
            get {
                return ((string)(this["UserId"]));
            }
            set {
                this["UserId"] = value;
            }
        }

        /// <summary>
        /// Holds the connection password as a plain string setting, read and written like the other
        /// properties.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("YOUR_PASSWORD")]
        public string Password {
            get {
                return ((string)(this["Password"]));
            }
            set {
                this["Password"] = value;
            }
        }

        /// <summary>
        /// The default text "False" is converted to the bool false, so logging is off until a user
        /// turns it on.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool LoggingOn {
            get {
                return ((bool)(this["LoggingOn"]));
            }
            set {
                this["LoggingOn"] = value;
            }
        }
        
        /// <summary>
        /// Defaults to an empty string, not null.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LogFilePath {
            get {
                return ((string)(this["LogFilePath"]));
            }
            set {
                this["LogFilePath"] = value;
            }
        }

        /// <summary>
        /// Also defaults to an empty string; it is stored and returned as given, with no check that
        /// the path exists.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastFileOpenedPath {
            get {
                return ((string)(this["LastFileOpenedPath"]));
            }
            set {
                this["LastFileOpenedPath"] = value;
            }
        }
    }
}
