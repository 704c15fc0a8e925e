/*
 * Tests the connector download page and the DescargarComponentes class that saves the programs.
 * The page stops when the licence server refuses. Each program's zip is taken from the licence
 * server's folder and unpacked into its own folder under SagePowerBI. A connector download with no
 * server answering returns false. Each zip is built on the spot, with one normal entry and one
 * whose path climbs out of the folder.
 */
using System.IO;
using System.IO.Compression;
using System.Reflection;
using KiwiInstaller.Clases;
using Xunit;

namespace KiwiInstaller.Tests
{
    public class DescargaTests
    {
        public DescargaTests()
        {
            Servicios.Ajustes();
        }

        [Fact]
        public void LaPaginaSeParaEnElRechazoDeLaLicenciaDeLosConectores()
        {
            using (var asistente = new Asistente())
            {
                asistente.IrA("dowloadConnectorsPage");
                asistente.Siguiente();
                Assert.Equal(new[] { "Ha ocurrido un problema con la licencia; por favor, póngase en contacto con su distribuidor de SAGE." }, asistente.Mensajes);
                Assert.True(asistente.Wizard.lblErrorDescarga.Visible);
                Assert.Equal("No se ha podido descargar los conectores.", asistente.Wizard.lblErrorDescarga.Text);
                Assert.False(asistente.Wizard.lblDescargaCompleta.Visible);
                Assert.False(asistente.Boton("Siguiente").Visible);
                Assert.Same(asistente.Wizard.dowloadConnectorsPage, asistente.PaginaVisible);
            }
        }

        [Fact]
        public void TrasLaLicenciaLosProgramasSeDescarganYDescomprimenEnSuCarpeta()
        {
            // Each pair is a zip path under the licence folder and the folder under SagePowerBI
            // whose contents are checked afterwards.
            var zips = new[] { ("actualizador/actualizador.zip", "Actualizador"), ("AnaliticaConfig/AnaliticaConfig.zip", "AnaliticaConfig"),
                ("AnaliticaAcumulador/AnaliticaAcumulador.zip", "AnaliticaAcumulador"), ("sincronizador/sincronizador.zip", "Sincronizador") };
            foreach (var (ruta, carpeta) in zips)
            {
                string zip = Path.Combine(Servicios.Licencias, ruta);
                Directory.CreateDirectory(Path.GetDirectoryName(zip));
                // Old zips and stray files from earlier runs are removed first, so the File.Exists
                // checks below see only what this run writes.
                File.Delete(zip);
                File.Delete(Path.Combine(Servicios.SagePowerBI, carpeta, "fuera.txt"));
                using (var archivo = ZipFile.Open(zip, ZipArchiveMode.Create))
                {
                    using (var escritor = new StreamWriter(archivo.CreateEntry("leeme.txt").Open()))
                        escritor.Write(carpeta);
                    // An entry named with ../ points outside the target folder. The checks below
                    // require that it lands neither in the program folder nor in SagePowerBI
                    // itself.
                    using (var escritor = new StreamWriter(archivo.CreateEntry("../fuera.txt").Open()))
                        escritor.Write("fuera");
                }
            }

            // Only the two Analitica methods return a result to check. The updater and the
            // synchroniser are judged by the files they leave.
            var descarga = new DescargarComponentes();
            descarga.GuardarActualizador();
            Assert.True(descarga.GuardarAnaliticaConfigurador());
            Assert.True(descarga.GuardarAnaliticaAcumulador());
            descarga.GuardarSincronizador();

            foreach (var (_, carpeta) in zips)
            {
                Assert.Equal(carpeta, File.ReadAllText(Path.Combine(Servicios.SagePowerBI, carpeta, "leeme.txt")));
                Assert.False(File.Exists(Path.Combine(Servicios.SagePowerBI, carpeta, "fuera.txt")));
            }
            Assert.False(File.Exists(Path.Combine(Servicios.SagePowerBI, "fuera.txt")));
        }

        [Fact]
        public void SinRespuestaDelServidorLosConectoresNoSeDanPorDescargados()
        {
            var descarga = new DescargarComponentes();
            // Port 1 on the local host normally refuses connections. The request fails at once,
            // and GuardarConector must then report false rather than success.
            typeof(DescargarComponentes).GetField("urlAPI", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(descarga, "http://127.0.0.1:1/api/kiwiapi/");
            Assert.False(descarga.GuardarConector());
        }
    }
}
