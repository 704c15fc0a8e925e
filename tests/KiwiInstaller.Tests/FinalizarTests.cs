/*
 * Tests the last page's button that runs the first update. It asks for confirmation, runs the
 * updater and then the connector, and reports the outcome in a second message. Finalizar then
 * closes the wizard without asking. The programs are small shell scripts marked executable with
 * chmod, so these tests need a host with sh.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

namespace KiwiInstaller.Tests
{
    public class FinalizarTests
    {
        [Fact]
        public void LaPrimeraActualizacionEjecutaActualizadorYLuegoConectorYFinalizarCierraSinPreguntar()
        {
            Servicios.Ajustes();
            string registro = Path.Combine(Path.GetTempPath(), "primera-actualizacion.txt");
            File.Delete(registro);
            foreach (var (ruta, nombre) in new[] { ("Actualizador/actualizador.exe", "actualizador"), ("conector/KiwiSage.exe", "conector") })
            {
                string programa = Path.Combine(Servicios.SagePowerBI, ruta);
                Directory.CreateDirectory(Path.GetDirectoryName(programa));
                // Each script waits 0.3 s before appending its name to the log. If the connector
                // started before the updater had ended, the order of the log lines would show it.
                File.WriteAllText(programa, $"#!/bin/sh\nsleep 0.3\necho {nombre} >> '{registro}'\n");
                Process.Start("chmod", "+x " + programa).WaitForExit();
            }
            using (var asistente = new Asistente())
            {
                asistente.IrA("Finalizar");
                asistente.Wizard.btnlanzarprimerupdate.PerformClick();
                // Keeps processing until the confirmation and the outcome message are both shown,
                // because the programs finish some time after the click.
                asistente.Procesar(() => asistente.Mensajes.Count == 2);
                Assert.Equal(new[] { "Este proceso puede llegara durar horas.\n¿Está seguro que quiere ejecutarlo ahora?", "El conector ha finalizado correctamente, ya puede cerrar el instalador." },
                    asistente.Mensajes);
                Assert.Equal(new[] { "actualizador", "conector" }, File.ReadAllLines(registro));

                // No third message means that Next on this page closes the form without the exit
                // question.
                asistente.Siguiente();
                Assert.False(asistente.Wizard.Visible);
                Assert.Equal(2, asistente.Mensajes.Count);
            }
        }

        [Fact]
        public void SiElConectorNoArrancaNoSeDaLaEjecucionPorCorrecta()
        {
            Servicios.Ajustes();
            // With the connector's program removed, the second message must report the failure
            // instead of success.
            File.Delete(Path.Combine(Servicios.SagePowerBI, "conector", "KiwiSage.exe"));
            using (var asistente = new Asistente())
            {
                asistente.IrA("Finalizar");
                asistente.Wizard.btnlanzarprimerupdate.PerformClick();
                asistente.Procesar(() => asistente.Mensajes.Count == 2);
                Assert.Equal(2, asistente.Mensajes.Count);
                Assert.StartsWith("No se ha podido ejecutar el conector", asistente.Mensajes[1]);
            }
        }
    }
}
