/*
 * Starts the installer. It stops with an error dialog unless the system is Windows NT based with
 * version 6.2 or later, and otherwise runs the configuration wizard in a fixed-size, centred
 * dialog with no minimize or maximize buttons.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace KiwiInstaller
{
    /// <summary>
    /// Kiwi For Sage setup
    /// </summary>
    internal static class Program
    {
        private const string UnsupportedMessage = "Se requiere Windows 8.1 / Windows Server 2012 R2 o superior para ejecutar esta aplicación.";
        private const string UnsupportedTitle = "Sistema operativo no soportado";
        private const string MajorMinor = "{0}.{1}";

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // SO >= Microsoft Windows 8.1, presente también en Windows Server 2012 R2
            OperatingSystem Os = Environment.OSVersion;
            // Joins Major and Minor into text and parses it back with the invariant culture, so
            // "." is always the decimal separator. For example, 6 and 3 give 6.3.
            double osVersion = Convert.ToDouble(string.Format(CultureInfo.InvariantCulture, MajorMinor, Os.Version.Major, Os.Version.Minor), CultureInfo.InvariantCulture);
            // For example, 6.1 stops here, while 6.2, 6.3 and 10.0 go on to the wizard.
            if (Os.Platform != PlatformID.Win32NT || osVersion < 6.2)
            {
                MessageBox.Show(UnsupportedMessage, UnsupportedTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            Application.Run(new ConfigurationWizard()
            {

                FormBorderStyle = FormBorderStyle.FixedDialog,
                MaximizeBox = false,
                MinimizeBox = false,
                StartPosition = FormStartPosition.CenterScreen
            });
        }
    }
}
