namespace KiwiInstaller
{
    public interface IConfiguredSettings
    {
        string TenantId { get; set; }
        string Account { get; set; }
        string ClientId { get; set; }
        string ClientAppIdUri { get; set; }
        string AppPath { get; set; }
        string InternalUrl { get; set; }
        string ExternalUrl { get; set; }

        string ConnectorRestart { get; set; }

        string Server { get; set; }
        string Database { get; set; }
        string User { get; set; }
        string Password { get; set; }

        /// <summary>
        /// Saves the settings.
        /// </summary>
        void Save();

        /// <summary>
        /// Validates the current application path that the wizard will install
        /// the application to.
        /// </summary>
        /// <returns>true if there will be a conflict, false if nothing is there</returns>
        bool ValidateAppPath();
    }
}
