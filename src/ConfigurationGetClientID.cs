/*
 * Collects the three Power BI app credentials (client ID, client secret, tenant ID) on one wizard
 * page, checks them, and passes them to the connector. The values are also kept in public static
 * fields that the publishing page reads later. On Enter the page either unlocks the fields after a
 * finished run, or pre-fills empty fields from the connector. Commit runs the pre-action and then
 * queues ExecuteOperations on the UI thread. ExecuteOperations checks the input, stores and locks
 * the fields, and then ApplyComplete marks the page as applied.
 */
namespace KiwiInstaller
{
    using System;
    using System.ComponentModel;
    using System.Data.SqlClient;
    using System.Globalization;
    using System.Management.Automation;
    using System.Windows.Forms;
    using AeroWizard;
    using KiwiInstaller.Clases;
    using KiwiInstaller.Properties;
    using Sage.ES.S200c.PowerBI;
    using System.Collections;
    using System.Collections.Generic;
    using System.Net.Http;

    /// <summary>
    /// Class ConfigurationGetClientID.
    /// </summary>
    /// <seealso cref="KiwiInstaller.PageConfigurationBase"/>
    public class ConfigurationGetClientID : PageConfigurationBase
    {
        /// <summary>
        /// Number format that uses "." as the decimal separator whatever the machine's culture is.
        /// </summary>
        private readonly NumberFormatInfo _nfi;
        /// <summary>
        /// Set to true by ApplyComplete. While it is true, ApplyCommit does no work, and the next
        /// Enter unlocks the fields and sets it back to false.
        /// </summary>
        private bool _applied;
        /// <summary>
        /// These static fields are shared with other pages. ConfigurationPublicarPowerBI opens its
        /// ApiPowerBi with clientID, so that call gets "" unless this page has passed its check.
        /// </summary>
        public static string clientID = "";
        public static string clientSecret = "";
        public static string tenantId = "";

        List<RelacionTablas> relaciones = new List<RelacionTablas>();

        Hashtable hashWorkspaces;

        ApiPowerBi api;

        PowerShellReceiver _powerShellReceiver;
        PowerShellInvoker _powerShellInvoker;

        Sage.ES.S200c.PowerBI.Connector sage = new Sage.ES.S200c.PowerBI.Connector();

        /// <summary>
        /// Hooks Commit and Enter, so this object controls how the page behaves for the life of the
        /// wizard.
        /// </summary>
        public ConfigurationGetClientID(WizardPage currentPage)
            : base(currentPage)
        {
            _nfi = new NumberFormatInfo();
            _nfi.NumberDecimalSeparator = ".";
            CurrentPage.Commit += ApplyCommit;
            CurrentPage.Enter += Enter;
        }

        /// <summary>
        /// Creates the PowerShell helpers, using the Context supplied by the base class.
        /// </summary>
        public override void OnMainPageEvents()
        {
            _powerShellReceiver = new PowerShellReceiver();
            _powerShellInvoker = new PowerShellInvoker(Context);
        }

        protected override void ExecuteOperations(object sender, WizardPageConfirmEventArgs e)
        {
            
            // Only the client ID and the secret are checked here. An empty tenant ID passes and is
            // sent to the connector as "".
            if (MainPage.txtClientID.Text == "" || MainPage.txtClientSecret.Text == "")
            {
                
                MessageBox.Show("Por favor, asegúrese de poner correctamente los datos de su cuenta.");
                MainPage.txtClientID.ReadOnly = false;
                MainPage.txtClientSecret.ReadOnly = false;
                MainPage.txtTenantID.ReadOnly = false;
                MainPage.txtClientID.Enabled = true;
                MainPage.txtClientSecret.Enabled = true;
                MainPage.txtTenantID.Enabled = true;
                
                // Next stays allowed and the post-action runs, but the early return skips
                // ApplyComplete. _applied therefore stays false, and the next Commit checks the
                // input again.
                CurrentPage.AllowNext = true;
                MainPage.ConfigurationOnPagePostAction(CurrentPage, false);
                return;
            }
            else
            {
                try
                {
                    // The statics are assigned before the connector setters run, so if a setter
                    // throws, the statics already hold the new text while the connector may not.
                    clientID = MainPage.txtClientID.Text;
                    clientSecret = MainPage.txtClientSecret.Text;
                    tenantId = MainPage.txtTenantID.Text;
                    sage.SetClientID(clientID);
                    sage.SetClientSecret(clientSecret);
                    sage.SetTenantID(tenantId);
                    MainPage.txtClientID.ReadOnly = true;
                    MainPage.txtClientSecret.ReadOnly = true;
                    MainPage.txtTenantID.ReadOnly = true;
                    MainPage.txtClientID.Enabled = false;
                    MainPage.txtClientSecret.Enabled = false;
                    MainPage.txtTenantID.Enabled = false;
                    MainPage.lbl_appcredentials.Visible = true;
                    // Lets the label and the disabled fields repaint before ApplyComplete runs.
                    Application.DoEvents();

                }
                catch (Exception ee)
                {
                    // Reports the error on the init label through a queued call and leaves only
                    // Cancel available. ApplyComplete still runs below, so the page counts as
                    // applied.
                    MainPage.BeginInvoke(new InvokeError(SetMessage), MainPage.lblInitPageOutput, ee, true);
                    CurrentPage.ShowCancel = true;
                    CurrentPage.AllowCancel = true;
                    CurrentPage.ShowNext = false;
                }
            }

         
            
            // Only a page whose data was kept is marked done; the next Enter unlocks the fields.
            ApplyComplete(sender, e);
        }

        

        
        private void Enter(object sender, EventArgs e)
        {
            if (_applied)
            {
                CurrentPage.AllowCancel = true;
                _applied = false;
                MainPage.txtClientID.ReadOnly = false;
                MainPage.txtClientSecret.ReadOnly = false;
                MainPage.txtTenantID.ReadOnly = false;
                MainPage.txtClientID.Enabled = true;
                MainPage.txtClientSecret.Enabled = true;
                MainPage.txtTenantID.Enabled = true;
            }
            else
            {
                // Only an empty client ID box is filled from a new Connector, and then all three
                // boxes are overwritten. Text the user typed earlier is kept.
                if (MainPage.txtClientID.Text == "")
                {
                    Connector conn = new Connector();
                    MainPage.txtClientID.Text = conn.GetClientID();
                    MainPage.txtClientSecret.Text = conn.GetClientSecret();
                    MainPage.txtTenantID.Text = conn.GetTenantID();
                }
            }
        }
        
        /// <summary>
        /// ExecuteOperations is queued with BeginInvoke instead of being called directly, so it
        /// runs after this Commit handler returns. It still runs on the UI thread.
        /// </summary>
        protected override void ApplyCommit(object sender, WizardPageConfirmEventArgs e)
        {
            if (!_applied)
            {
                MainPage.ConfigurationOnPagePreAction(CurrentPage, e);

                MainPage.BeginInvoke(new InvokeDelegate(ExecuteOperations), sender, e);
            }
        }

        /// <summary>
        /// Does not look at whether the work succeeded. It reports the result as false, keeps
        /// Cancel available, and sets _applied so that Commit is ignored until the next Enter.
        /// </summary>
        protected override void ApplyComplete(object sender, WizardPageConfirmEventArgs e)
        {
            MainPage.ConfigurationOnPagePostAction(CurrentPage, false);
            CurrentPage.AllowCancel = true;
            _applied = true;
            MainPage.LimpiarRam();
           
        }
    }
}
