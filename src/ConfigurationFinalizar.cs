/*
 * Runs the wizard's last page. Its constructor removes Cancel. Entering the page shows the
 * scheduled run time and marks the wizard as being on its final page. OnMainPageEvents creates the
 * PowerShell helpers and connects the main page's button to LanzarConector. After the user
 * confirms, that method runs the shared background worker and attaches a completion handler, which
 * detaches itself and reports whether the run failed or finished.
 */
using AeroWizard;
using KiwiInstaller.Properties;
using Newtonsoft.Json;
using Sage.ES.S200c.PowerBI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Globalization;
using System.Management.Automation;
using System.Resources;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace KiwiInstaller
{
    public class ConfigurationFinalizar : PageConfigurationBase
    {
        readonly NumberFormatInfo _nfi;
        bool _applied;

        Hashtable hashWorkspaces;
        ApiPowerBi api;

        public static string clientID = "";

        public static string clientSecret = "";

        List<RelacionTablas> relaciones = new List<RelacionTablas>();

        private PowerShellReceiver _powerShellReceiver;
        private PowerShellInvoker _powerShellInvoker;

        Sage.ES.S200c.PowerBI.Connector sage = new Sage.ES.S200c.PowerBI.Connector();

        public ConfigurationFinalizar(WizardPage currentPage) : base(currentPage)
        {
            _nfi = new NumberFormatInfo();
            _nfi.NumberDecimalSeparator = ".";

            // Eventos de la página
            CurrentPage.Enter += Enter;

            //Eliminamos el botón Cancelar de esta página
            CurrentPage.ShowCancel = false;
            CurrentPage.AllowCancel = false;
        }

        /// <summary>
        /// Eventos de la página principal
        /// </summary>
        /// 
        public override void OnMainPageEvents()
        {
            _powerShellReceiver = new PowerShellReceiver();

            _powerShellInvoker = new PowerShellInvoker(Context);

            MainPage.btnlanzarprimerupdate.Click += LanzarConector;
            // ApplyComplete is not overridden in this class, so this calls the base method, whose
            // body is empty.
            ApplyComplete(null, null);
        }

        protected override void ExecuteOperations(object sender, WizardPageConfirmEventArgs e)
        {
            ApplyComplete(sender, e);
        }

        private void Enter(object sender, EventArgs e)
        {

            MainPage.lblhoraupdate.Text = ConfigurationSchedulerTask.horaEjecucion;

            // A static flag on the wizard, set on every entry to this page.
            ConfigurationWizard._finalPage = true;
        }

        

        public void LanzarConector(object sender, EventArgs e)
        {
            if (MessageBox.Show("Este proceso puede llegara durar horas.\n¿Está seguro que quiere ejecutarlo ahora?", "Primera ejecución", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                MainPage.prbLanzandoConector.Visible = true;
                Application.UseWaitCursor = true;
                // DoEvents lets the progress bar and wait cursor repaint before the worker starts.
                Application.DoEvents();
                MainPage.btnlanzarprimerupdate.Enabled = false;
                // The handler is attached on each run and detached at the start of the handler, so
                // it is never attached twice.
                MainPage.backgroundWorker1.RunWorkerCompleted += BackgroundWorker1_RunWorkerCompleted;
                MainPage.backgroundWorker1.RunWorkerAsync();
            }
        }

        private void BackgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            MainPage.backgroundWorker1.RunWorkerCompleted -= BackgroundWorker1_RunWorkerCompleted;
            MainPage.prbLanzandoConector.Visible = false;
            Application.UseWaitCursor = false;
            Application.DoEvents();
            // e.Error holds any exception thrown by the worker's DoWork. The message chosen
            // depends only on whether it is null.
            if (e.Error != null)
                System.Windows.Forms.MessageBox.Show("No se ha podido ejecutar el conector: " + e.Error.Message, "Error");
            else
                System.Windows.Forms.MessageBox.Show("El conector ha finalizado correctamente, ya puede cerrar el instalador.", "Ejecución finalizada");
        }
    }
}
