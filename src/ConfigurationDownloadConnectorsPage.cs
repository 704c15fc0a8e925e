/*
 * Downloads the Kiwi components when the page is committed. ExecuteOperations runs five downloads
 * in a fixed order through Descargar, and the first one that throws or returns false stops the
 * rest and shows its message in the error label. Either way it ends in ApplyComplete, which sets
 * _applied. ApplyCommit passes a later Commit to the base class only while _applied is false, and
 * Enter clears the flag and both labels when the page is shown again.
 */
using AeroWizard;
using KiwiInstaller.Clases;
using System;

namespace KiwiInstaller
{
    /// <summary>
    /// Página que descarga los conectores y los programas de Kiwi para Sage
    /// </summary>
    public class ConfigurationDownloadConnectorsPage : PageConfigurationBase
    {
        /// <summary>
        /// True from the end of an attempt, whether it succeeded or failed, until the page is
        /// entered again; while it is true, a repeated Commit does not reach the base class.
        /// </summary>
        private bool _applied;

        public ConfigurationDownloadConnectorsPage(WizardPage currentPage) : base(currentPage)
        {
            // Eventos de la página
            CurrentPage.Commit += ApplyCommit;
            CurrentPage.Enter += Enter;
        }

        public override void OnMainPageEvents()
        {
        }

        protected override void ExecuteOperations(object sender, WizardPageConfirmEventArgs e)
        {
            Utils.CursorWait();
            try
            {
                DescargarComponentes descarga = new DescargarComponentes();
                Descargar("los conectores", descarga.GuardarConector);
                // GuardarActualizador and GuardarSincronizador give no result here, so for them
                // only an exception counts as a failure.
                Descargar("el actualizador", () => { descarga.GuardarActualizador(); return true; });
                Descargar("el configurador de analítica", descarga.GuardarAnaliticaConfigurador);
                Descargar("el acumulador de analítica", descarga.GuardarAnaliticaAcumulador);
                Descargar("el sincronizador", () => { descarga.GuardarSincronizador(); return true; });
                // Reached only when all five downloads got through, because any failure jumps to
                // the catch first.
                MainPage.lblDescargaCompleta.Visible = true;
            }
            catch (Exception caught)
            {
                // BeginInvoke queues the error display on the main page's thread instead of
                // running it here. Hiding Next keeps the wizard from moving past a failed
                // download.
                MainPage.BeginInvoke(new InvokeError(SetMessage), MainPage.lblErrorDescarga, caught, true);
                CurrentPage.ShowCancel = true;
                CurrentPage.AllowCancel = true;
                CurrentPage.ShowNext = false;
            }
            Utils.CursorDefault();

            ApplyComplete(sender, e);
        }

        /// <summary>
        /// Lanza la descarga de un componente; si no se descarga, avisa de cuál ha fallado
        /// </summary>
        private static void Descargar(string componente, Func<bool> guardar)
        {
            bool descargado;
            try
            {
                descargado = guardar();
            }
            catch (Exception ex)
            {
                // Both kinds of failure give the same text naming the component, e.g. "No se ha
                // podido descargar el sincronizador."; a thrown exception is kept as the inner
                // one.
                throw new ApplicationException($"No se ha podido descargar {componente}.", ex);
            }
            if (!descargado)
                throw new ApplicationException($"No se ha podido descargar {componente}.");
        }

        protected override void ApplyCommit(object sender, WizardPageConfirmEventArgs e)
        {
            if (!_applied)
                base.ApplyCommit(sender, e);
        }

        protected override void ApplyComplete(object sender, WizardPageConfirmEventArgs e)
        {
            MainPage.ConfigurationOnPagePostAction(CurrentPage, false);
            CurrentPage.AllowCancel = true;
            _applied = true;
            MainPage.LimpiarRam();
        }

        private void Enter(object sender, EventArgs e)
        {
            if (_applied)
            {
                CurrentPage.AllowCancel = true;
                CurrentPage.ShowNext = true;
                _applied = false;
                MainPage.lblDescargaCompleta.Visible = false;
                MainPage.lblErrorDescarga.Visible = false;
            }
        }
    }
}
