/*
 * Wires a page configuration into the installer. ConfigurePageDirector.Construct first gives the
 * page its MainContext and then calls OnMainPageEvents through the builder. ConfigurationInitPage
 * relies on that order, because its OnMainPageEvents builds a PowerShellInvoker from Context.
 * ConfigurePage adds nothing to ConfigurePageBuilder.
 */
using AeroWizard;

namespace KiwiInstaller
{
    internal class ConfigurePage : ConfigurePageBuilder
    {
        public ConfigurePage(PageConfigurationBase configurePage) : base(configurePage)
        {
        }
    }

    internal class ConfigurePageBuilder
    {
        private PageConfigurationBase _configurePage;

        public ConfigurePageBuilder(PageConfigurationBase configurePage)
        {
            _configurePage = configurePage;
        }

        public void SetContext(MainContext context)
        {
            _configurePage.Context = context;
        }

        public virtual void AddPageEvents()
        {
            _configurePage.OnMainPageEvents();
        }
    }

    internal class ConfigurePageDirector
    {
        private readonly MainContext _mainContext;

        public ConfigurePageDirector(MainContext context)
        {
            _mainContext = context;
        }

        public void Construct(ConfigurePageBuilder configureBuilder)
        {
            // Context must be set before AddPageEvents, since OnMainPageEvents may read it.
            configureBuilder.SetContext(_mainContext);
            configureBuilder.AddPageEvents();
        }
    }
}
