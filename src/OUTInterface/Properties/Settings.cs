/*
 * Exposes read-only, application-scoped settings. These supply the own-database connection values
 * used by CommonDP.clsOLEDB, the login and server values for other services, the image path, and
 * the FTP host and port.
 */
namespace OUTInterface.Properties
{
    /// <summary>
    /// 프로그램 설정 (App.config 의 applicationSettings). 주소는 모두 이 PC(127.0.0.1)의 대체 서버를 가리킨다.
    /// </summary>
    internal sealed partial class Settings : System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// A single synchronized instance, created once when the type is initialised and shared
        /// through Default.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Application-scoped settings have only getters, so they cannot be changed at run time.
        /// The DefaultSettingValue applies when the config file has no entry.
        /// </summary>
        [System.Configuration.ApplicationScopedSetting()]
        [System.Configuration.DefaultSettingValue("")]
        public string InstituteId
        {
            get { return ((string)(this["InstituteId"])); }
        }

        [System.Configuration.ApplicationScopedSetting()]
        [System.Configuration.DefaultSettingValue("")]
        public string Password
        {
            get { return ((string)(this["Password"])); }
        }

        /// <summary>
        /// These four values are concatenated directly into the OLE DB connection string in
        /// clsOLEDB.Connection.
        /// </summary>
        [System.Configuration.ApplicationScopedSetting()]
        [System.Configuration.DefaultSettingValue("127.0.0.1")]
        public string OwnDbServer
        {
            get { return ((string)(this["OwnDbServer"])); }
        }

        [System.Configuration.ApplicationScopedSetting()]
        [System.Configuration.DefaultSettingValue("outif")]
        public string OwnDbUser
        {
            get { return ((string)(this["OwnDbUser"])); }
        }

        [System.Configuration.ApplicationScopedSetting()]
        [System.Configuration.DefaultSettingValue("outif")]
        public string OwnDbPassword
        {
            get { return ((string)(this["OwnDbPassword"])); }
        }

        [System.Configuration.ApplicationScopedSetting()]
        [System.Configuration.DefaultSettingValue("sldb")]
        public string OwnDbCatalog
        {
            get { return ((string)(this["OwnDbCatalog"])); }
        }

        /// <summary>
        /// The value is stored as a plain string, so any caller that needs a URI has to parse it.
        /// </summary>
        [System.Configuration.ApplicationScopedSetting()]
        [System.Configuration.DefaultSettingValue("http://127.0.0.1:8090")]
        public string QuataliaServer
        {
            get { return ((string)(this["QuataliaServer"])); }
        }

        [System.Configuration.ApplicationScopedSetting()]
        [System.Configuration.DefaultSettingValue("outif")]
        public string QuataliaLoginID
        {
            get { return ((string)(this["QuataliaLoginID"])); }
        }

        [System.Configuration.ApplicationScopedSetting()]
        [System.Configuration.DefaultSettingValue("outif")]
        public string QuataliaLoginPW
        {
            get { return ((string)(this["QuataliaLoginPW"])); }
        }

        [System.Configuration.ApplicationScopedSetting()]
        [System.Configuration.DefaultSettingValue("/var/tmp/outif/image")]
        public string ImagePath
        {
            get { return ((string)(this["ImagePath"])); }
        }

        [System.Configuration.ApplicationScopedSetting()]
        [System.Configuration.DefaultSettingValue("127.0.0.1")]
        public string FtpServer
        {
            get { return ((string)(this["FtpServer"])); }
        }

        /// <summary>
        /// The port is stored as a string, so callers must convert it before using it as a number.
        /// </summary>
        [System.Configuration.ApplicationScopedSetting()]
        [System.Configuration.DefaultSettingValue("2121")]
        public string FtpPort
        {
            get { return ((string)(this["FtpPort"])); }
        }
    }
}
