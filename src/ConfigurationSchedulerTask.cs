/*
 * Creates a daily scheduled task with the Windows schtasks tool; the task runs the updater and
 * then the connector at the hour picked on the page. ExecuteOperations turns the 12-hour value and
 * the AM/PM choice into a 24-hour start time and builds the command line. It then calls
 * CrearTarea, which turns a failed start or a non-zero exit code into an ApplicationException
 * carrying schtasks's own output. On success the picked hour is kept in horaEjecucion; on failure
 * the error label shows the message and Next is hidden. As on the other pages, _applied blocks a
 * second commit until the page is entered again.
 */
using AeroWizard;
using System;
using System.Diagnostics;

namespace KiwiInstaller
{
    /// <summary>
    /// Página que crea la tarea programada diaria que actualiza los datos de Kiwi
    /// </summary>
    public class ConfigurationSchedulerTask : PageConfigurationBase
    {
        /// <summary>
        /// Fixed name, together with /F in the arguments: creating the task again replaces the
        /// existing one instead of failing, so repeated runs leave one task.
        /// </summary>
        private const string NombreTarea = "Kiwi para Sage - Actualización diaria";
        private bool _applied;

        /// <summary>
        /// Hora de la actualización diaria tal y como la muestra la última página, por ejemplo "3 PM"
        /// </summary>
        public static string horaEjecucion = "";

        public ConfigurationSchedulerTask(WizardPage currentPage) : base(currentPage)
        {
            // Eventos de la página
            CurrentPage.Commit += ApplyCommit;
            CurrentPage.Enter += Enter;
        }

        public override void OnMainPageEvents()
        {
            // Index 0 is read as AM by ExecuteOperations and index 1 as PM, so the page starts on
            // AM.
            MainPage.cmbAMPM.SelectedIndex = 0;
        }

        protected override void ExecuteOperations(object sender, WizardPageConfirmEventArgs e)
        {
            try
            {
                int hora = (int)MainPage.nudHoras.Value;
                bool pm = MainPage.cmbAMPM.SelectedIndex == 1;
                // From 12-hour to 24-hour time: 3 PM gives 3 % 12 + 12 = 15, "15:00"; 12 AM gives
                // 0, "00:00"; 12 PM gives 12, "12:00". The 00 format pads to two digits.
                string inicio = $"{hora % 12 + (pm ? 12 : 0):00}:00";

                // Los mismos programas, y en el mismo orden, que la primera actualización de la última página
                string comando = $"cmd /c \"\"{ConfigurationWizard.actualizadorPath}\" & \"{ConfigurationWizard.conectorPath}\"\"";

                // Inside comando, & makes cmd run the connector after the updater finishes,
                // whatever its result. Each quote is escaped as \" so the whole command stays a
                // single /TR argument.
                CrearTarea($"/Create /F /SC DAILY /TN \"{NombreTarea}\" /ST {inicio} /TR \"{comando.Replace("\"", "\\\"")}\"");

                // Keeps the hour as the user picked it, not the 24-hour value, e.g. "3 PM".
                horaEjecucion = $"{hora} {MainPage.cmbAMPM.Text}";
                MainPage.lblErrorScheduler.Visible = false;
                MainPage.lblConfirmacionScheduler.Visible = true;
            }
            catch (Exception caught)
            {
                MainPage.BeginInvoke(new InvokeError(SetMessage), MainPage.lblErrorScheduler, caught, true);
                CurrentPage.ShowCancel = true;
                CurrentPage.AllowCancel = true;
                CurrentPage.ShowNext = false;
            }

            ApplyComplete(sender, e);
        }

        /// <summary>
        /// Ejecuta schtasks con los argumentos dados; si no termina bien, lanza su mensaje
        /// </summary>
        private static void CrearTarea(string argumentos)
        {
            var startInfo = new ProcessStartInfo("schtasks", argumentos)
            {
                CreateNoWindow = true,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            try
            {
                using (var process = Process.Start(startInfo))
                {
                    // Standard error is read in the background while standard output is read to
                    // the end. A full error pipe therefore can't stall schtasks while this thread
                    // waits on output.
                    var error = process.StandardError.ReadToEndAsync();
                    string salida = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    // The message joins whatever schtasks wrote to both streams, trimmed.
                    if (process.ExitCode != 0)
                        throw new ApplicationException($"No se ha podido crear la tarea programada: {error.Result}{salida}".Trim());
                }
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                // Only a Win32Exception lands here, meaning schtasks could not be started at all.
                // The ApplicationException thrown for a non-zero exit code passes through
                // unchanged.
                throw new ApplicationException($"No se ha podido iniciar schtasks: {ex.Message}", ex);
            }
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
            // After an earlier attempt, re-entering hides both labels and shows Next again, so a
            // failed creation can be retried.
            if (_applied)
            {
                CurrentPage.AllowCancel = true;
                CurrentPage.ShowNext = true;
                _applied = false;
                MainPage.lblConfirmacionScheduler.Visible = false;
                MainPage.lblErrorScheduler.Visible = false;
            }
        }
    }
}
