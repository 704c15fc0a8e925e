/*
 * Tests the two credential pages: the Power BI administrator's login, and the app's client ID,
 * secret and tenant. Each test fills the boxes and presses Next, first with a field missing and
 * then complete, and reads the saved values back through a new Connector. The constructor resets
 * the settings file because xUnit builds a new instance for each test, so values saved by one test
 * can't reach another.
 */
using Sage.ES.S200c.PowerBI;
using Xunit;

namespace KiwiInstaller.Tests
{
    public class CredencialesTests
    {
        /// <summary>
        /// The message both pages show when a field is left empty.
        /// </summary>
        private const string FaltanDatos = "Por favor, asegúrese de poner correctamente los datos de su cuenta.";

        public CredencialesTests()
        {
            Servicios.Ajustes();
        }

        [Fact]
        public void ElAdministradorDePowerBISeGuardaYSinContrasenaLaPaginaSeQueda()
        {
            using (var asistente = new Asistente())
            {
                asistente.IrA("loginPowerBI");
                // Only the user is filled, so the first Next must keep the page and leave the
                // password box open for typing.
                asistente.Wizard.txtUsuarioPwBI.Text = "admin@empresa.example";
                asistente.Siguiente();
                Assert.Equal(new[] { FaltanDatos }, asistente.Mensajes);
                Assert.True(asistente.Wizard.txtPasswprdPwBI.Enabled && !asistente.Wizard.txtPasswprdPwBI.ReadOnly);
                Assert.Same(asistente.Pagina("loginPowerBI"), asistente.PaginaVisible);

                asistente.Wizard.txtPasswprdPwBI.Text = "clave";
                asistente.Siguiente();
                // A new Connector reads the settings file again, so this shows the pair was
                // written there and not only held in the form.
                var administrador = new Connector().GetAdmUser();
                Assert.Equal(("admin@empresa.example", "clave"), (administrador.Name, administrador.Key));
                Assert.True(asistente.Wizard.lbl_credentials.Visible);
                Assert.True(asistente.Wizard.txtUsuarioPwBI.ReadOnly);

                // A second Next, with the boxes now read-only, moves on to the app's data page.
                asistente.Siguiente();
                Assert.Same(asistente.Pagina("GetClientID"), asistente.PaginaVisible);
            }
        }

        [Fact]
        public void LosDatosDeLaAplicacionSeGuardanYOtroAsistenteLosMuestra()
        {
            using (var asistente = new Asistente())
            {
                asistente.IrA("GetClientID");
                asistente.Wizard.txtClientID.Text = "cliente";
                asistente.Siguiente();
                Assert.Equal(new[] { FaltanDatos }, asistente.Mensajes);
                Assert.Same(asistente.Pagina("GetClientID"), asistente.PaginaVisible);

                asistente.Wizard.txtClientSecret.Text = "secreto";
                asistente.Wizard.txtTenantID.Text = "inquilino";
                asistente.Siguiente();
                var sage = new Connector();
                Assert.Equal(new[] { "cliente", "secreto", "inquilino" }, new[] { sage.GetClientID(), sage.GetClientSecret(), sage.GetTenantID() });
                Assert.True(asistente.Wizard.lbl_appcredentials.Visible);

                asistente.Siguiente();
                Assert.Same(asistente.Pagina("PublicarPowerBI"), asistente.PaginaVisible);
            }
            // A second wizard must show the values saved by the first one when it reaches the
            // GetClientID page.
            using (var asistente = new Asistente())
            {
                asistente.IrA("GetClientID");
                Assert.Equal(new[] { "cliente", "secreto", "inquilino" }, new[] { asistente.Wizard.txtClientID.Text, asistente.Wizard.txtClientSecret.Text, asistente.Wizard.txtTenantID.Text });
            }
        }
    }
}
