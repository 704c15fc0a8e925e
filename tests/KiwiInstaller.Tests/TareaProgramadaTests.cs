/*
 * Tests the scheduling page, which registers a daily task through schtasks to run the updater and
 * then the connector. The tests read the registered tasks from schtasks.tareas in the temp folder,
 * one tab-separated line per task. UltimaTarea reads the newest line. The failure test puts a
 * failing schtasks first on PATH.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace KiwiInstaller.Tests
{
    public class TareaProgramadaTests
    {
        /// <summary>
        /// The fields of the newest task: 0 is the name, 1 the schedule, 2 the start time and 3 the
        /// command line.
        /// </summary>
        private static string[] UltimaTarea() =>
            File.ReadAllLines(Path.Combine(Path.GetTempPath(), "schtasks.tareas")).Last().Split('\t');

        /// <summary>
        /// Picks the hour and AM or PM on the schedule page and presses Next, which registers the
        /// task.
        /// </summary>
        private static void Programar(Asistente asistente, int hora, string ampm)
        {
            asistente.IrA("schedulerTask");
            asistente.Control<System.Windows.Forms.NumericUpDown>("nudHoras").Value = hora;
            asistente.Wizard.cmbAMPM.SelectedItem = ampm;
            asistente.Siguiente();
        }

        [Fact]
        public void LaTareaDiariaEjecutaActualizadorYConectorALaHoraElegida()
        {
            using (var asistente = new Asistente())
            {
                asistente.IrA("schedulerTask");
                Assert.Equal("AM", asistente.Wizard.cmbAMPM.SelectedItem);
                Programar(asistente, 3, "PM");

                Assert.True(asistente.Wizard.lblConfirmacionScheduler.Visible);
                var tarea = UltimaTarea();
                // 3 PM becomes the 24-hour 15:00: hours from 1 to 11 PM gain 12.
                Assert.Equal(new[] { "DAILY", "15:00" }, tarea.Skip(1).Take(2));
                // The command must call the updater before the connector. If either path is
                // missing, IndexOf gives -1 and the check fails.
                int actualizador = tarea[3].IndexOf(@"Actualizador\actualizador.exe", StringComparison.Ordinal);
                Assert.True(actualizador >= 0 && actualizador < tarea[3].IndexOf(@"conector\KiwiSage.exe", StringComparison.Ordinal));
                // The chosen hour is kept in a static field, and the last page shows it later.
                Assert.Equal("3 PM", ConfigurationSchedulerTask.horaEjecucion);

                asistente.Siguiente();
                Assert.Same(asistente.Pagina("crearUsuarioKiwi"), asistente.PaginaVisible);
                asistente.IrA("Finalizar");
                Assert.Equal("3 PM", asistente.Wizard.lblhoraupdate.Text);
            }
        }

        [Fact]
        public void LasDoceAMSonLas0000YLasDocePMLas1200YLaTareaSeReemplaza()
        {
            using (var asistente = new Asistente())
            {
                // Twelve is the odd case. 12 AM is midnight, 00:00, and 12 PM is noon, 12:00, not
                // 24:00.
                Programar(asistente, 12, "AM");
                Assert.Equal("00:00", UltimaTarea()[2]);
                Programar(asistente, 12, "PM");
                Assert.Equal("12:00", UltimaTarea()[2]);
                // After both runs only one line carries the task's name, so scheduling again
                // replaces the task instead of adding another.
                Assert.Single(File.ReadAllLines(Path.Combine(Path.GetTempPath(), "schtasks.tareas")), l => l.StartsWith(UltimaTarea()[0] + "\t"));
            }
        }

        [Fact]
        public void SiSchtasksFallaSeMuestraElErrorYLaPaginaSeQueda()
        {
            string carpeta = Path.Combine(Path.GetTempPath(), "schtasks-falla");
            Directory.CreateDirectory(carpeta);
            // A script that writes an error to stderr and exits with 1. The page must show that
            // text in its error label.
            File.WriteAllText(Path.Combine(carpeta, "schtasks"), "#!/bin/sh\necho 'ERROR: Acceso denegado.' >&2\nexit 1\n");
            System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(carpeta, "schtasks")).WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            // The folder goes first on PATH, so this schtasks is found before any other. The
            // finally block restores PATH so later tests see the usual one.
            Environment.SetEnvironmentVariable("PATH", carpeta + ":" + path);
            try
            {
                using (var asistente = new Asistente())
                {
                    Programar(asistente, 4, "AM");
                    Assert.True(asistente.Wizard.lblErrorScheduler.Visible);
                    Assert.Contains("ERROR: Acceso denegado.", asistente.Wizard.lblErrorScheduler.Text);
                    Assert.False(asistente.Wizard.lblConfirmacionScheduler.Visible);
                    Assert.False(asistente.Boton("Siguiente").Visible);
                    Assert.Same(asistente.Pagina("schedulerTask"), asistente.PaginaVisible);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }
    }
}
