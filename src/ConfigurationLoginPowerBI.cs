using AeroWizard;
using Sage.ES.S200c.PowerBI;
using System;
using System.Windows.Forms;

namespace KiwiInstaller
{
    /// <summary>
    /// Página que guarda el usuario y la contraseña del administrador de Power BI
    /// </summary>
    public class ConfigurationLoginPowerBI : PageConfigurationBase
    {
        private bool _applied;

        public ConfigurationLoginPowerBI(WizardPage currentPage) : base(currentPage)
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
            // Sin usuario o contraseña la página sigue abierta para corregirlos
            if (MainPage.txtUsuarioPwBI.Text == "" || MainPage.txtPasswprdPwBI.Text == "")
            {
                MessageBox.Show("Por favor, asegúrese de poner correctamente los datos de su cuenta.");
                MainPage.ConfigurationOnPagePostAction(CurrentPage, false);
                return;
            }

            try
            {
                // El administrador de Power BI se guarda a través del Connector
                Connector conn = new Connector();
                conn.SetAdmUser(new UserAdmin { Name = MainPage.txtUsuarioPwBI.Text, Key = MainPage.txtPasswprdPwBI.Text });
                MainPage.txtUsuarioPwBI.ReadOnly = true;
                MainPage.txtPasswprdPwBI.ReadOnly = true;
                MainPage.lbl_credentials.Visible = true;
            }
            catch (Exception ee)
            {
                MainPage.BeginInvoke(new InvokeError(SetMessage), MainPage.lbl_credentials, ee, true);
                CurrentPage.ShowCancel = true;
                CurrentPage.AllowCancel = true;
                CurrentPage.ShowNext = false;
            }

            ApplyComplete(sender, e);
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
            // Al volver a la página, los campos se pueden editar otra vez
            if (_applied)
            {
                CurrentPage.AllowCancel = true;
                _applied = false;
                MainPage.txtUsuarioPwBI.ReadOnly = false;
                MainPage.txtPasswprdPwBI.ReadOnly = false;
            }
        }
    }
}
