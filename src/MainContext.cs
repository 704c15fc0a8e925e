/*
 * Carries the state shared by the installer commands: the wizard, the settings, the host name, a
 * token, and OutPut, which the commands' progress handlers overwrite while a script runs.
 */
namespace KiwiInstaller
{
    public class MainContext
    {
        public ConfigurationWizard MainPage { get; internal set; }        

        public IConfiguredSettings ConfiguredSettings { get; internal set; }

        public string HostName { get; internal set; }

        public string Token { get; set; }

        public string OutPut { get; set; }

        public MainContext(ConfigurationWizard mainPage, IConfiguredSettings configuredSettings, string hostName)
        {
            MainPage = mainPage;
            this.ConfiguredSettings = configuredSettings;
            this.HostName = hostName;
        }
    }
}
