/*
 * Tests the first page, which checks the licence before anything else. Each test resets the
 * settings file, opens an Asistente, presses Next and then reads the messages shown, the buttons
 * and the visible page. The last test loads a long script through the PowerShellCommand base of
 * CheckNetCore.
 */
using Xunit;

namespace KiwiInstaller.Tests
{
    /// <summary>
    /// Page 1. Its steps after the licence check (RAM, disk C:, kernel32, registry) need Windows.
    /// </summary>
    public class ComprobacionesTests
    {
        [Fact]
        public void LaLicenciaRechazadaTerminaLaPaginaSinSiguiente()
        {
            // With the settings as built, the licence check is refused. The page stops after one
            // message, hides Next and keeps Cancel visible and enabled.
            Servicios.Ajustes();
            using (var asistente = new Asistente())
            {
                asistente.Siguiente();
                Assert.Equal(new[] { "Ha ocurrido un problema con la licencia, por favor, póngase en contacto con su distribuidor de SAGE." }, asistente.Mensajes);
                Assert.False(asistente.Boton("Siguiente").Visible);
                Assert.True(asistente.Boton("Cancelar").Visible && asistente.Boton("Cancelar").Enabled);
                Assert.Same(asistente.Wizard.InitPage, asistente.PaginaVisible);
            }
        }

        [Fact]
        public void SinVersionDeSageSeAvisaAntesDePreguntarPorLaLicencia()
        {
            // An empty Version makes the Sage data check fail first, so its message is the only
            // one and the licence is never asked.
            Servicios.Ajustes(("Version", ""));
            using (var asistente = new Asistente())
            {
                asistente.Siguiente();
                Assert.Equal(new[] { "No se puede acceder a los datos de Sage200, por favor contacta con vuestro partner" }, asistente.Mensajes);
                Assert.False(asistente.Boton("Siguiente").Visible);
            }
        }

        [Fact]
        public void UnGuionDePowerShellLargoSeCargaEntero()
        {
            // 20000 characters. LoadScript is private, so it is reached by reflection, and it must
            // return every one of them.
            string guion = new string('#', 20000);
            var paso = new CheckNetCore(System.Text.Encoding.UTF8.GetBytes(guion));
            Assert.Equal(guion.Length, ((string)typeof(PowerShellCommand).GetMethod("LoadScript", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(paso, null)).Length);
        }
    }
}
