/*
 * Builds and runs the installer's eight-page AeroWizard. The constructor loads saved settings and
 * makes one MainContext holding this form, those settings and the machine's host name. It wraps
 * each designer page in a builder and passes it to the director. ConfigurationOnPagePreAction
 * locks a page and blocks closing, and ConfigurationOnPagePostAction undoes that, so the two work
 * as a pair. A background worker runs the updater and then the connector, each to completion.
 */
using AeroWizard;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace KiwiInstaller
{
    public partial class ConfigurationWizard : Form
    {
        /// <summary>
        /// Set true by the pre-action and false by the post-action; while it is true, closing the
        /// form is cancelled with no prompt.
        /// </summary>
        private bool _disableClose = false;
        /// <summary>
        /// Static, so its value is shared by every instance of the form; when true, closing skips
        /// both the block and the confirmation.
        /// </summary>
        public static bool _finalPage = false;

        public ConfigurationWizard()
        {
            // Must run first, because the page fields passed to the wrappers below are null until
            // InitializeComponent creates them.
            InitializeComponent();

            var configuration = ConfiguredSettings.Load();

            // With an empty string, Dns.GetHostEntry resolves the local machine, so HostName is
            // this computer's name.
            ConfigurePageDirector director = new ConfigurePageDirector(new MainContext(this, configuration, Dns.GetHostEntry(string.Empty).HostName));

            ConfigurePageBuilder initPage = new ConfigurePage(new ConfigurationInitPage(this.InitPage));
            ConfigurePageBuilder DowloadConnectors = new ConfigurePage(new ConfigurationDownloadConnectorsPage(this.dowloadConnectorsPage));
            ConfigurePageBuilder SchedulerTsk = new ConfigurePage(new ConfigurationSchedulerTask(this.schedulerTask));
            ConfigurePageBuilder CrearUsuarioKiwi = new ConfigurePage(new ConfigurationCrearUsuarioKiwi(this.crearUsuarioKiwi));
            ConfigurePageBuilder LoginPowerBICredentials = new ConfigurePage(new ConfigurationLoginPowerBI(this.loginPowerBI));
            ConfigurePageBuilder GetClientId = new ConfigurePage(new ConfigurationGetClientID(this.GetClientID));
            ConfigurePageBuilder PublicarPowerBI = new ConfigurePage(new ConfigurationPublicarPowerBI(this.PublicarPowerBI));
            ConfigurePageBuilder Finalizar= new ConfigurePage(new ConfigurationFinalizar(this.Finalizar));

            // Builders are constructed in the same order in which the designer adds their pages to
            // wizardControl.
            director.Construct(initPage);
            director.Construct(DowloadConnectors);
            director.Construct(SchedulerTsk);
            director.Construct(CrearUsuarioKiwi);
            director.Construct(LoginPowerBICredentials);
            director.Construct(GetClientId);
            director.Construct(PublicarPowerBI);
            director.Construct(Finalizar);

        }

        /// <summary>
        /// Reverses ConfigurationOnPagePreAction; suppress is copied straight into page.Suppress,
        /// and a null page throws before any state changes.
        /// </summary>
        public void ConfigurationOnPagePostAction(WizardPage page, bool suppress = false)
        {
            if (page == null)
            {
                throw new ArgumentNullException("page");
            }
            _disableClose = false;
            page.Suppress = suppress;
            page.AllowCancel = true;
            page.AllowBack = true;
            page.AllowNext = true;
            // Enable all buttons and text fields and hide loading bar
            foreach (var control in page.Controls)
            {
                // Only direct children of the page are visited, so controls nested in panels, and
                // types such as Label, keep their state; on Finalizar this enables
                // btnlanzarprimerupdate and hides prbLanzandoConector.
                if (control is Button btn) btn.Enabled = true;
                else if (control is TextBox txt) txt.Enabled = true;
                else if (control is ProgressBar pb) pb.Visible = false;
            }
        }
        
        public void ConfigurationOnPagePreAction(WizardPage page, WizardPageConfirmEventArgs args = null)
        {
            
            if (page == null)
            {
                throw new ArgumentNullException("page");
            }
            if (args != null)
            {
                // Cancelling the confirm args keeps the wizard on the current page when this is
                // called from a Commit handler.
                args.Cancel = true;
            }
            _disableClose = true;
            // Clears every error icon set earlier, so stale validation marks don't show while the
            // page is locked.
            errorProvider.Clear();
            page.AllowCancel = false;
            page.AllowBack = false;
            page.AllowNext = false;
            // Disable all buttons and text fields and show loading bar
            foreach (var control in page.Controls)
            {
                // RichTextBox derives from TextBoxBase, not TextBox, so an output box such as
                // lblPublicarPageOutput stays enabled, while pbrPublicarBI is shown.
                if (control is Button btn) btn.Enabled = false;
                else if (control is TextBox txt) txt.Enabled = false;
                else if (control is ProgressBar pb) pb.Visible = true;
            }
        }
        
        private void ConfigurationWizardFormClosing(object sender, FormClosingEventArgs e)
		{
            // Once the final page is reached, the form closes with no check at all.
            if (!_finalPage)
            {
                e.Cancel = _disableClose;
                // When closing is allowed, any answer other than Yes cancels the close.
                if (!_disableClose && MessageBox.Show("¿Está seguro que quiere salir de la instalación?", "¿Estás seguro?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    e.Cancel = true;
                }
            }
        }
        
        public void LimpiarRam()
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                // Passing -1 for both sizes asks Windows to trim this process's working set; the
                // call is made only on NT platforms.
                SetProcessWorkingSetSize(Process.GetCurrentProcess().Handle, -1, -1);
            }
        }
        [DllImportAttribute("kernel32.dll", EntryPoint = "SetProcessWorkingSetSize")]
        private static extern bool SetProcessWorkingSetSize(IntPtr pProcess, int dwMinimumWorkingSetSize, int dwMaximumWorkingSetSize);

        private void lnkApiPowerBi_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // A URL passed to Process.Start opens in the default browser, because shell execution
            // is on by default here.
            Process.Start("https://dev.powerbi.com/apps");
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("https://help.example/powerbi-documentacion/-/knowledge_base/powerbi-kiwi/creando-la-app-en-power-bi-1");
        }

        /// <summary>
        /// These empty handlers are subscribed in InitializeComponent, so removing one also means
        /// removing its subscription there.
        /// </summary>
        private void lblIntro_Click(object sender, EventArgs e)
        {

        }

        private void wizardControl_SelectedPageChanged(object sender, EventArgs e)
        {

        }

        private void label3_Click(object sender, EventArgs e)
        {

        }

        private void pictureBox2_Click(object sender, EventArgs e)
        {

        }

        private void lblInfoClientID_Click(object sender, EventArgs e)
        {

        }

        private void lblClientID_Click(object sender, EventArgs e)
        {

        }

        private void label6_Click(object sender, EventArgs e)
        {

        }

        private void loginPowerBI_Commit(object sender, WizardPageConfirmEventArgs e)
        {

        }

        private void lbl_credentials_Click(object sender, EventArgs e)
        {

        }

        private void label7_Click(object sender, EventArgs e)
        {

        }

        private void lbl_LinkAzure_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("https://portal.azure.com");
        }

        private void lblInitPageOutput_Enter(object sender, EventArgs e)
        {
            // Moves focus off the read-only output box whenever it is entered, so it never holds
            // the caret.
            lblIntro.Focus();
        }

        private void lnkHelpAzure_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("https://help.example/powerbi-documentacion/-/knowledge_base/powerbi-kiwi/asignando-permisos-en-azure");
        }

        // The programs of the first update, which the daily scheduled task runs too.
        internal static readonly string actualizadorPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Sage\SagePowerBI\Actualizador\actualizador.exe");
        internal static readonly string conectorPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Sage\SagePowerBI\conector\KiwiSage.exe");

        /// <summary>
        /// Runs on a worker thread. The connector starts only after the updater has exited, and an
        /// exception from the first call skips the second and reaches RunWorkerCompleted as its
        /// Error.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {

            EjecutarPrograma(actualizadorPath);

            EjecutarPrograma(conectorPath);
        }

        private static void EjecutarPrograma(string path)
        {
            var process = new Process();
            var startInfo = new ProcessStartInfo(path);
            startInfo.CreateNoWindow = true;
            startInfo.RedirectStandardOutput = true;
            startInfo.RedirectStandardError = true;
            // UseShellExecute must be false for redirection. The asynchronous readers drain both
            // pipes, so a full buffer can't stall the child, and with no handlers attached the
            // output is discarded.
            startInfo.UseShellExecute = false;
            process.StartInfo = startInfo;
            // Throws if the executable is missing, which ends the caller's sequence.
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            // Waits with no timeout, so a program that never exits keeps the worker busy forever.
            process.WaitForExit();
            process.Dispose();
        }
    }
}
