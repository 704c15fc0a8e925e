/*
 * Tests the wizard on opening and on closing, and the ConfiguredSettings file. It checks the eight
 * pages and their order, the exit question and how it is held back while a page step runs, and how
 * saved settings load, with defaults for empty or missing values.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace KiwiInstaller.Tests
{
    public class InicioTests
    {
        public InicioTests()
        {
            Servicios.Ajustes();
        }

        [Fact]
        public void ElAsistenteAbreEnSuPrimeraPaginaConLasOcho()
        {
            using (var asistente = new Asistente())
            {
                var paginas = asistente.Wizard.wizardControl.Pages;
                // The pages in the order the wizard steps through them. Other tests move between
                // pages by these names.
                Assert.Equal(new[] { "InitPage", "dowloadConnectorsPage", "schedulerTask", "crearUsuarioKiwi", "loginPowerBI", "GetClientID", "PublicarPowerBI", "Finalizar" },
                    paginas.Select(p => p.Name));
                Assert.Same(asistente.Wizard.InitPage, asistente.PaginaVisible);
                Assert.Equal("Comprobación de requisitos y licencia", asistente.Wizard.InitPage.Text);
                Assert.StartsWith("Se comprobarán la licencia", asistente.Wizard.lblIntro.Text);
                Assert.True(asistente.Wizard.lblIntro.Visible);
                Assert.True(asistente.Boton("Siguiente").Visible);
            }
        }

        [Fact]
        public void SalirPideConfirmacionYNoCierraMientrasCorreUnPaso()
        {
            // Respuesta is the answer given to each question box. The first answer is No, so the
            // wizard must stay open after Cancel.
            using (var asistente = new Asistente { Respuesta = System.Windows.Forms.DialogResult.No })
            {
                asistente.Boton("Cancelar").PerformClick();
                asistente.Procesar();
                Assert.Equal(new[] { "¿Está seguro que quiere salir de la instalación?" }, asistente.Mensajes);
                Assert.True(asistente.Wizard.Visible);

                // The pre-action marks a page step as running. A close asked for then is ignored
                // without even showing the question, so there is still a single message.
                asistente.Wizard.ConfigurationOnPagePreAction(asistente.Wizard.InitPage);
                asistente.Wizard.Close();
                asistente.Procesar();
                Assert.Single(asistente.Mensajes);
                Assert.True(asistente.Wizard.Visible);

                // The post-action ends the step, so the next close asks again and, answered Yes,
                // hides the form.
                asistente.Wizard.ConfigurationOnPagePostAction(asistente.Wizard.InitPage);
                asistente.Respuesta = System.Windows.Forms.DialogResult.Yes;
                asistente.Wizard.Close();
                asistente.Procesar();
                Assert.Equal(2, asistente.Mensajes.Count);
                Assert.False(asistente.Wizard.Visible);
            }
        }

        [Fact]
        public void LosAjustesGuardadosSeCarganYLosVaciosVuelvenASuValorPorDefecto()
        {
            // The settings file sits beside the test binaries. Deleting it makes Load fall back to
            // the defaults checked below.
            string fichero = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "configuredSettings.json");
            File.Delete(fichero);
            var porDefecto = ConfiguredSettings.Load();
            Assert.Equal(@"C:\LORVOTIX", porDefecto.AppPath);
            Assert.Equal(Properties.Resources.ApiUrlDefault, porDefecto.InternalUrl);
            Assert.Equal("Sage", porDefecto.Database);

            porDefecto.Server = "sqlsage";
            porDefecto.ClientId = "cliente";
            // An empty Database must come back as the default Sage. Account is set here but
            // expected back as null, so Load does not keep it across Save.
            porDefecto.Database = "";
            porDefecto.Account = "cuenta";
            porDefecto.Save();
            var cargados = ConfiguredSettings.Load();
            File.Delete(fichero);

            Assert.Equal("sqlsage", cargados.Server);
            Assert.Equal("cliente", cargados.ClientId);
            Assert.Equal("Sage", cargados.Database);
            Assert.Null(cargados.Account);

            // An empty file must load like a missing one and give the defaults.
            File.WriteAllText(fichero, "");
            var vacio = ConfiguredSettings.Load();
            File.Delete(fichero);
            Assert.Equal(@"C:\LORVOTIX", vacio.AppPath);
        }
    }
}
