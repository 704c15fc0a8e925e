using System.Linq;
using Xunit;

namespace KiwiInstaller.Tests
{
    public class InicioTests
    {
        [Fact]
        public void ElAsistenteAbreEnSuPrimeraPaginaConLasOcho()
        {
            using (var asistente = new Asistente())
            {
                var paginas = asistente.Wizard.wizardControl.Pages;
                Assert.Equal(new[] { "InitPage", "dowloadConnectorsPage", "schedulerTask", "crearUsuarioKiwi", "loginPowerBI", "GetClientID", "PublicarPowerBI", "Finalizar" },
                    paginas.Select(p => p.Name));
                Assert.Same(asistente.Wizard.InitPage, asistente.PaginaVisible);
                Assert.Equal("Comprobación de requisitos y licencia", asistente.Wizard.InitPage.Text);
                Assert.StartsWith("Se comprobarán la licencia", asistente.Wizard.lblIntro.Text);
                Assert.True(asistente.Wizard.lblIntro.Visible);
                Assert.True(asistente.Boton("Siguiente").Visible);
            }
        }
    }
}
