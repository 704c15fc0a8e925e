using AeroWizard;
using System;
using System.Windows.Forms;

namespace KiwiInstaller
{
    /// <summary>
    /// Base class for each of the wizard pages
    /// </summary>
    public abstract class PageConfigurationBase
    {
        #region Delegados

        protected delegate void InvokeDelegate(object sender, WizardPageConfirmEventArgs e);
        protected delegate void InvokeError(Control output, Exception exception, bool error);

        #endregion

        #region Propiedades

        public MainContext Context { get; internal set; }

        public ConfigurationWizard MainPage => Context.MainPage;

        public IConfiguredSettings CurrentSettings => Context.ConfiguredSettings;

        /// <summary>
        ///  Contiene variable que contiene metodos publicos y privados de cada pagina
        /// </summary>
        public WizardPage CurrentPage { get; }

        #endregion

        #region Constructores

        /// <summary>
        /// Inicializa una nueva instancia de la clase <see cref="PageConfigurationBase"/>
        /// </summary>
        /// <param name="currentPage"></param>
        public PageConfigurationBase(WizardPage currentPage)
        {
            CurrentPage = currentPage;
        }

        /// <summary>
        /// Inicializa una nueva instancia de la clase <see cref="PageConfigurationBase"/>
        /// </summary>
        /// <param name="context"></param>
        /// <param name="currentPage"></param>
        public PageConfigurationBase(MainContext context, WizardPage currentPage)
        {
            Context = context;
            CurrentPage = currentPage;
        }

        #endregion

        #region Metodos

        /// <summary>
        /// Escribe descripción en pantalla según tipo de error
        /// </summary>
        /// <param name="outputControl"></param>
        /// <param name="exception"></param>
        /// <param name="error"></param>
        protected virtual void SetMessage(Control outputControl, Exception exception, bool error)
        {
            outputControl.Text = exception.Message;
            outputControl.Visible = true;
            if (error)
            {
                MainPage.errorProvider.SetError(outputControl, exception?.InnerException?.Message ?? exception.Message);
            }
        }

        #endregion

        #region Metodos virtuales

        // Eventos de la página principal
        public abstract void OnMainPageEvents();

        /// <summary>
        /// Handles Commit events for the page
        ///
        /// Es un metodo que se ejecuta al pulsar el siguiente de cada una de las páginas
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void ApplyCommit(object sender, WizardPageConfirmEventArgs e)
        {
            // En caso de querer añadir algún método antes de lanzar el método ApplyCommit
            MainPage.ConfigurationOnPagePreAction(CurrentPage, e);

            #region Lanza de forma asíncrona el Commit

            MainPage.BeginInvoke(new InvokeDelegate(ExecuteOperations), new object[] { sender, e });

            #endregion
        }

        /// <summary>
        /// Metodo que se ejecuta al finalizar la operación ApplyCommit
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void ApplyComplete(object sender, WizardPageConfirmEventArgs e)
        {
            // Acciones a realizar al terminar la operación ApplyCommit
        }

        /// <summary>
        /// Metodo que contiene las acciones a realizar la operación ApplyCommit
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void ExecuteOperations(object sender, WizardPageConfirmEventArgs e)
        {
            // Método que contiene las acciones a realizar la operación ApplyCommit
        }

        #endregion
    }
}
