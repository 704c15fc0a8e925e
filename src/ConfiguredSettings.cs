/*
 * Holds the installer's settings and persists them as indented JSON in a file beside the
 * executable. Load starts from the constructor's defaults, overlays the values in the file, and
 * then restores any default that the file left empty. Save writes the current values back and
 * replaces the file.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using Newtonsoft.Json;

namespace KiwiInstaller
{
    /// <summary>
    /// Configured settings.
    /// </summary>
    class ConfiguredSettings : IConfiguredSettings
    {
        private const string ConfiguredSettingsFile = "configuredSettings.json";
        /// <summary>
        /// Used both by the constructor and by Load when the file gives an empty AppPath.
        /// </summary>
        private const string DefaultSagePath = @"C:\LORVOTIX";

        public ConfiguredSettings()
        {
            // Provide defaults
            AppPath = DefaultSagePath;
            InternalUrl = Properties.Resources.ApiUrlDefault;
            Server = DefaultServer;
            Database = DefaultDatabase;
            User = DefaultUser;
            Password = DefaultPassword;
        }

        private static string DefaultDatabase = "Sage";
        /// <summary>
        /// Read once, when the type is initialized, so it names the machine the installer runs on.
        /// </summary>
        private static string DefaultServer = Environment.MachineName;
        private static string DefaultUser = "";
        private static string DefaultPassword = "";

        #region IConfiuration implemenration

        public string TenantId { get; set; }

        /// <summary>
        /// Left out of both Load and Save, so it only lasts for the current run.
        /// </summary>
        [JsonIgnore]
        public string Account { get; set; }

        public string ClientId { get; set; }

        public string ClientAppIdUri { get; set; }

        public string AppPath { get; set; }

        public string InternalUrl { get; set; }

        public string ExternalUrl { get; set; }

        public string ConnectorRestart { get; set; }

        public string Server { get; set; }

        public string Database { get; set; }

        public string User { get; set; }

        public string Password { get; set; }

        [ SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times")]
        public static ConfiguredSettings Load()
        {
            // The file is looked up in the application's base directory, not the working
            // directory, so it is found wherever the process was started from.
            var filename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfiguredSettingsFile);
            if (!File.Exists(filename)) return new ConfiguredSettings();

            var serializer = new JsonSerializer();
            using (var file = new StreamReader(filename))
            using (JsonReader reader = new JsonTextReader(file))
            {
                // Json.NET builds the object through the public constructor, so defaults come
                // first and file values then override them. An empty file deserializes to null and
                // gives a fresh instance, as with no file.
                var settings = serializer.Deserialize<ConfiguredSettings>(reader) ?? new ConfiguredSettings();
                // A file can still hold null or empty for a property and so overwrite the
                // constructor's value; these lines put the default back, so User and Password end
                // up as empty strings rather than null. Only these six properties have defaults,
                // so TenantId, ClientId and the rest may stay null.
                if (string.IsNullOrEmpty(settings.AppPath)) settings.AppPath = DefaultSagePath;
                if (string.IsNullOrEmpty(settings.InternalUrl)) settings.InternalUrl = Properties.Resources.ApiUrlDefault;
                if (string.IsNullOrEmpty(settings.Server)) settings.Server = DefaultServer;
                if (string.IsNullOrEmpty(settings.Database)) settings.Database = DefaultDatabase;
                if (string.IsNullOrEmpty(settings.User)) settings.User = DefaultUser;
                if (string.IsNullOrEmpty(settings.Password)) settings.Password = DefaultPassword;
                return settings;
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times")]
        public void Save()
        {
            // FileMode.Create replaces any existing file, so the file afterwards holds only what
            // this object serializes to.
            using (var fs = new FileStream(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfiguredSettingsFile), FileMode.Create, FileAccess.Write))
            using (var writer = new StreamWriter(fs))
            {
                // Only configured values are saved. Those defaults missing shouldn't be forced to avoid confusions.
                writer.Write(JsonConvert.SerializeObject(this, Formatting.Indented));
            }
        }


        public bool ValidateAppPath()
        {
            return true;
        }
        #endregion
    }
}
