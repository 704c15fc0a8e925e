/*
 * Runs the installer's initial requirements page. When the wizard page is committed, it checks the
 * licence and Sage200 version, then free RAM, space on C:, the Windows version and architecture,
 * .NET Framework and PowerShell. It then downloads and unpacks the maintenance package and, if the
 * user agrees, installs the on-premises data gateway. ApplyCommit queues ExecuteOperations on the
 * UI thread, and ExecuteOperations ends with ApplyComplete, which sets _applied so later commits
 * do nothing. Progress goes to MainPage.lblInitPageOutput newest first, with AddMessageNewLine
 * returning the offset where AddMessage writes that step's result.
 */
using System;
using System.Net;
using System.Windows.Forms;
using AeroWizard;
using Microsoft.Win32;
using System.ServiceProcess;
using Sage.ES.S200c.PowerBI;
using KiwiInstaller.Clases;
using Newtonsoft.Json;
using Ionic.Zip;
using System.Net.Http;
using System.Diagnostics;
using System.IO;
using System.Globalization;
using Microsoft.VisualBasic.Devices;
using KiwiInstaller.DataAccess;
using System.Linq;
using RestSharp;

namespace KiwiInstaller
{
    public class ConfigurationInitPage : PageConfigurationBase
    {
        private PowerShellReceiver _powerShellReceiver;
        private PowerShellInvoker _powerShellInvoker;
        /// <summary>
        /// Forces "." as the decimal separator, so versions print as "6.3" whatever the machine
        /// culture.
        /// </summary>
        private readonly NumberFormatInfo _nfi;
        /// <summary>
        /// Set by ApplyComplete and read by ApplyCommit, so the checks run once per page instance.
        /// </summary>
        private bool _applied;

        public static readonly string[] listaURL = { "https://www.licencias.example", "https://www.licencias-respaldo.example" };
        public static string url = "https://www.licencias.example";


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="currentPage">Current installer page.</param>
        public ConfigurationInitPage(WizardPage currentPage)
            : base(currentPage)
        {
            _nfi = new NumberFormatInfo { NumberDecimalSeparator = "." };
            // Every commit of this wizard page goes through ApplyCommit.
            CurrentPage.Commit += ApplyCommit;
        }

        public override void OnMainPageEvents()
        {
            // Called through ConfigurePageBuilder.AddPageEvents after ConfigurePageDirector has
            // set Context, which PowerShellInvoker receives here.
            _powerShellReceiver = new PowerShellReceiver();
            _powerShellInvoker = new PowerShellInvoker(Context);
        }

        /// <summary>
        /// Runs the checks in order and stops at the first one that throws. ApplyComplete runs on
        /// every path: after the early return, after success and after the catch.
        /// </summary>
        protected override void ExecuteOperations(object sender, WizardPageConfirmEventArgs e)
        {
            Utils.CursorWait();
            // When the licence or version check fails, its message boxes have already been shown,
            // so the page only switches to Cancel and completes without running the remaining
            // checks.
            if (!ComprobacionesIniciales())
            {
                CurrentPage.ShowCancel = true;
                CurrentPage.AllowCancel = true;
                CurrentPage.ShowNext = false;

                ApplyComplete(sender, e);
                return;
            }


            try
            {
                // Each step prepends its text and keeps the returned offset. The matching
                // AddMessage must come before the next AddMessageNewLine, because a new prepended
                // line shifts the text and the old offset would point inside it.
                int offset = AddMessageNewLine("- Comprobando memoria RAM disponible... \t\t");
                if (!ComprobarRamLibre())
                {
                    throw new ApplicationException("Memoria RAM insuficiente, memoria minima 4GB libres.");
                }
                AddMessage(offset, "Memoria RAM suficiente");


                offset = AddMessageNewLine($"- Comprobando espacio disponible... \t\t");
                if (!ComprobarEspacioLibre())
                {
                    throw new ApplicationException("Espacio libre insuficiente, memoria minima 2GB libres.");
                }
                AddMessage(offset, "Espacio libre suficiente");
                offset = AddMessageNewLine("- Comprobando SO requerido (Windows 8.1 o superior // version 6.3)... \t\t");
                var so = CheckRequerimentsHelper.GetSOVersion();
                // new decimal(6.3) equals 6.3m, so a reported 6.2 fails while 6.3 or 10.0 passes.
                if (so < new decimal(6.3))
                {
                    throw new ApplicationException("Sistema operativo no soportado.");
                }
                else
                {
                    AddMessage(offset, $"SO version '{so.ToString(_nfi)}'.");
                }

                offset = AddMessageNewLine("- Comprobando arquitectura requerida (x64)... \t\t");
                if (!CheckRequerimentsHelper.Is64BitOperatingSystem())
                {
                    throw new ApplicationException("Sistema operativo 32 bits no es compatible.");
                }
                AddMessage(offset, $"Sistema operativo 64 bits.");

                offset = AddMessageNewLine("- Comprobando versión de .Net Framework requerida (4.8)... \t\t");
                var version = GetVersionFramework();
                // Only the "4.8 o superior" text from GetVersionFramework starts with "4.8", so
                // every older release fails here.
                if (!version.StartsWith("4.8"))
                {
                    throw new ApplicationException($".Net Framework version '{version}' no es compatible. Se precisa de la versión '4.8' o superior");
                }
                AddMessage(offset, $"Versión .Net Framework '{version}'");

                offset = AddMessageNewLine("- Comprobando PowerShell requerido (5.0)... \t\t");
                var psVersion = CheckRequerimentsHelper.GetPowershellVersion();
                if (psVersion >= 5)
                {
                    AddMessage(offset, $"PowerShell instalado version '{psVersion.ToString(_nfi)}'.");
                }
                else
                {
                    // A version of 0 is reported as unsupported PowerShell; any other value below
                    // 5 is reported as an incompatible version.
                    if (psVersion == 0)
                    {
                        throw new ApplicationException("PowerShell no soportado.");
                    }

                    throw new ApplicationException(
                        $"PowerShell version '{psVersion.ToString()}' no es compatible.");
                }

                offset = AddMessageNewLine("- Instalando programa de mantenimiento de Kiwi... \t\t");
                // The common application data folder plus Sage\SagePowerBI. file starts with a
                // backslash because GuardarMantenimientoNew joins the two by plain concatenation.
                var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Sage\\SagePowerBI");
                var file = "\\Sage200.PBI.Config.zip";
                // A false return means the server refused the licence or version and a message box
                // was already shown. Download or unpack errors throw instead and land in the outer
                // catch.
                if (!GuardarMantenimientoNew(path, file))
                    throw new ApplicationException("No se ha podido instalar el programa de mantenimiento.");

                // The wait cursor is reset before the question, so the user is not shown a busy
                // cursor while answering.
                Utils.CursorDefault();




                if (MessageBox.Show("¿Desea instalar la Datagateway en este servidor?", "Instalación de Datagateway",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // Gateway failures are caught here and written after this step's text. Unlike
                    // the other checks, they don't stop the page.
                    try
                    {
                        offset = AddMessageNewLine(
                            "- Comprobando data gateway enterprise de power BI... \t\t");
                        InstallDatagateways(offset, false);
                        AddMessage(offset, $" instalado");
                        MainPage.LimpiarRam();
                    }
                    catch (Exception ex)
                    {
                        AddMessage(offset, $" no instalado: {ex.Message}");
                    }

                }
                offset = AddMessageNewLine($"- Comprobación y despliegue de requerimientos mínimos realizado.");
            }
            catch (Exception caught)
            {
                // The error goes to SetMessage through BeginInvoke together with the output label,
                // and the page then offers only Cancel.
                MainPage.BeginInvoke(new InvokeError(SetMessage), MainPage.lblInitPageOutput, caught, true);
                CurrentPage.ShowCancel = true;
                CurrentPage.AllowCancel = true;
                CurrentPage.ShowNext = false;
            }

            // Also runs after a caught error, so _applied is set whether the checks passed or not.
            ApplyComplete(sender, e);
        }

        /// <summary>
        /// Creamos un metódo para obtener el archivo donde están guardados los scripts
        /// y poder hacer uso de ellos en el instalador tal y como pide Sage.
        /// </summary>
        /// <param name="path">Ruta donde guardaremos el archivo</param>
        /// <param name="file">Nombre del archivo por defecto</param>
        /// <returns>True o false</returns>
        private bool GuardarMantenimiento(string path, string file)
        {
            // Same request and error handling as GuardarMantenimientoNew, against
            // GetMantenimiento. The received bytes are written as the file itself, with no
            // unpacking.
            try
            {
                Connector s = new Connector();
                RestClient client = new RestClient(AppConfig.GetURL() + "/api/kiwiapi/");
                RestRequest request = new RestRequest("GetMantenimiento", Method.GET);
                request.AddHeader("CustomerCode", s.GetCustomerCode());
                request.AddHeader("TipoProducto", SageIntegrationHelper.GetTipoProducto());
                IRestResponse res = client.Execute(request);
                switch (res.Content.Replace("\"", ""))
                {
                    case "Customer code not found":
                    case "Licence not found":
                        MessageBox.Show("Ha ocurrido un problema con la licencia; por favor, póngase en contacto con su distribuidor de SAGE.");
                        return false;
                    case "Licence not actived":
                        MessageBox.Show("Su licencia de Kiwi para SAGE no esta activada; por favor, póngase en contacto con su distribuidor de SAGE.");
                        return false;
                    case "Version not found":
                        MessageBox.Show("Ha ocurrido un problema con su version de SAGE; por favor, póngase en contacto con su distribuidor de SAGE.");
                        return false;
                }

                // The body is expected to be a quoted JSON string holding the serialized bytes.
                // Backslash escapes are removed and the outer quotes cut, so Json.NET reads the
                // inner value. A body shorter than two characters makes Substring throw.
                string content = res.Content.Replace("\\", "");
                content = content.Substring(1, content.Length - 2);
                byte[] bytes = JsonConvert.DeserializeObject<byte[]>(content);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                File.WriteAllBytes(path + file, bytes);
            }
            catch (Exception)
            {
                // Any failure, from the request to the file write, shows the download error label,
                // repaints the form through DoEvents and is rethrown.
                MainPage.lblErrorDescarga.Text = "No se puede establecer conexión con el servidor de descarga \npor favor pongase en contacto con su administrador.";
                MainPage.lblErrorDescarga.Visible = true;
                Application.DoEvents();
                throw;
            }

            return true;
        }
        private bool ComprobarRamLibre()
        {
            // Bytes become MiB and then thousands of MiB, using integer division. 4,500,000,000
            // bytes gives 4291 and then 4, which passes; 4,000,000,000 gives 3814 and then 3,
            // which fails.
            var gb = new ComputerInfo().AvailablePhysicalMemory / 1048576 / 1000; 

            if (gb < 4)
                return false;

            return true;
        }

        private bool ComprobarEspacioLibre()
        {
            // Single needs exactly one drive whose name starts with "C:" and throws otherwise.
            // That exception ends ExecuteOperations through its outer catch.
            var unidad = DriveInfo.GetDrives().Single(x => x.Name.StartsWith("C:"));
            // A drive that is not ready counts as lacking space.
            if (!unidad.IsReady)
                return false;
            // Same integer division as for RAM, so anything under 2000 MiB free fails.
            if (unidad.AvailableFreeSpace / 1048576L / 1000L < 2)
                return false;

            return true;
        }


        private void InstallDatagateways(int offset, bool personal)
        {
            #region validateDataGateways

            // Any uninstall entry whose DisplayName contains either text means a gateway is
            // already present, so nothing is downloaded.
            if (checkInstalled("GatewayComponents", "On-premises data gateway"))
                return;



            string latestInstaller_file = Path.Combine(Path.GetTempPath(), @"KiwiForSage\GateWayInstaller.exe");
            string datagatewayZIP = Path.Combine(Path.GetTempPath(), @"KiwiForSage\GateWayInstaller.zip");
            string save_path = Path.Combine(Path.GetTempPath(), @"KiwiForSage\");

            if (!Directory.Exists(save_path))
            {
                Directory.CreateDirectory(save_path);
            }

            // An old installer is deleted first, so the File.Exists check after the download only
            // sees a file from this run.
            if (File.Exists(latestInstaller_file))
            {
                File.Delete(latestInstaller_file);
            }


            using (var client = new WebClient())
            {
                try
                {
                    // A WebException here is ignored; the File.Exists check below decides whether
                    // the direct download worked.
                    client.DownloadFile("https://download.microsoft.com/download/D/A/1/DA1FDDB8-6DA8-4F50-B4D0-18019591E182/GatewayInstall.exe", latestInstaller_file);
                }
                catch (WebException)
                {
                }


                if (!File.Exists(latestInstaller_file))
                {

                    // This fallback download is not inside a try, so its failure propagates to
                    // ExecuteOperations, which reports the gateway as not installed.
                    client.DownloadFile(AppConfig.GetURL() + @"/DataGateway/GateWayInstaller.zip", datagatewayZIP);
                }
            }

            // The launch below needs GateWayInstaller.exe directly in save_path, so when the
            // direct download failed it has to come from this archive.
            if (File.Exists(datagatewayZIP))
            {
                using (ZipFile zip = ZipFile.Read(datagatewayZIP))
                {
                    foreach (ZipEntry e in zip)
                    {
                        // Each entry is checked before extraction, so nothing is written outside
                        // save_path.
                        ComprobarRutaEntrada(save_path, e);
                        e.Extract(save_path, ExtractExistingFileAction.OverwriteSilently);
                    }
                }
            }

            // The page blocks until the installer exits. If no installer file exists,
            // Process.Start throws and the gateway is reported as not installed.
            using (Process p = Process.Start(latestInstaller_file))
            {
                p.WaitForExit();
            }
            #endregion

         
        }

        private static void ComprobarRutaEntrada(string carpeta, ZipEntry entrada)
        {
            string baseCompleta = Path.GetFullPath(carpeta);
            // The trailing separator keeps a sibling folder such as ...\KiwiForSage2 from passing
            // the prefix test for ...\KiwiForSage\.
            if (!baseCompleta.EndsWith(Path.DirectorySeparatorChar.ToString()))
                baseCompleta += Path.DirectorySeparatorChar;
            string destino = Path.GetFullPath(Path.Combine(baseCompleta, entrada.FileName));
            // An entry such as "..\x.exe" resolves above the base folder, fails this test and
            // throws before that entry is extracted.
            if (!destino.StartsWith(baseCompleta, StringComparison.OrdinalIgnoreCase))
                throw new InvalidDataException($"La entrada '{entrada.FileName}' queda fuera de la carpeta de destino.");
        }

        /// <summary>
        /// Scans the Uninstall key and its Wow6432Node counterpart and returns true on the first
        /// match. With exacto, only c_name is used and must equal DisplayName exactly, case
        /// included. Otherwise either text may appear anywhere in DisplayName, so an empty c_name2
        /// matches every entry that has one.
        /// </summary>
        public static bool checkInstalled(string c_name, string c_name2, bool exacto = false)
        {
            #region Obtener_Aplicaciones_instaladas

            string exactString = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall";
            var key = Registry.LocalMachine.OpenSubKey(exactString);
            if (key != null)
            {
                foreach (var subkey in key.GetSubKeyNames().Select(keyName => key.OpenSubKey(keyName)))
                {
                    // Entries without a string DisplayName are skipped.
                    var displayName = subkey.GetValue("DisplayName") as string;
                    if (exacto)
                    {
                        if (displayName != null && displayName.Equals(c_name))
                        {
                            return true;
                        }
                        continue;
                    }
                    if ((displayName != null) && (displayName.Contains(c_name) || displayName.Contains(c_name2)))
                    {
                        return true;
                    }
                }
                key.Close();
            }

            exactString = "SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall";
            key = Registry.LocalMachine.OpenSubKey(exactString);
            if (key != null)
            {
                foreach (var subkey in key.GetSubKeyNames().Select(keyName => key.OpenSubKey(keyName)))
                {
                    var displayName = subkey.GetValue("DisplayName") as string;
                    if (exacto)
                    {
                        if (displayName != null && displayName.Equals(c_name))
                        {
                            return true;
                        }

                        continue;
                    }

                    if ((displayName != null) && (displayName.Contains(c_name) || displayName.Contains(c_name2)))
                    {
                        return true;
                    }
                }
                key.Close();
            }

            // Reached only when neither key exists or no entry matched.
            return false;
            #endregion
        }



        /// <summary>
        /// Downloads the whole Python installer into memory and returns its bytes.
        /// </summary>
        public static byte[] DownloadPython()
        {
            WebClient client = new WebClient();

            return client.DownloadData(@"https://www.python.org/ftp/python/3.8.5/python-3.8.5-amd64.exe");

        }

        /// <summary>
        /// Starts cmd with the given arguments in a hidden window and returns at once, without
        /// waiting for it or reading its output.
        /// </summary>
        private static void ExecuteCommand(string _Command)
        {
            var ProcessInfo = new ProcessStartInfo("cmd", _Command)
            {
                RedirectStandardOutput = true,
                UseShellExecute = false,
                CreateNoWindow = true,
                WindowStyle = ProcessWindowStyle.Hidden
            };


            Process _Process = new Process();

            _Process.StartInfo = ProcessInfo;
            _Process.Start();
        }

        /// <summary>
        /// Builds an RSA public key from exponent and modulus, which must be Base64 as the
        /// RSAKeyValue XML form requires. It encrypts the ASCII bytes of value with PKCS#1 v1.5
        /// padding (fOAEP false) and returns Base64. The imported key replaces the key made by the
        /// constructor.
        /// </summary>
        private string Encrypt(string value, string exponente, string modulo)
        {
            var csp = new System.Security.Cryptography.RSACryptoServiceProvider(2048);
            csp.FromXmlString("<RSAKeyValue><Exponent>" +
                exponente + "</Exponent><Modulus>" + modulo + "</Modulus></RSAKeyValue>");

            var bytestoEncrypt = System.Text.Encoding.ASCII.GetBytes(value);
            return Convert.ToBase64String(csp.Encrypt(bytestoEncrypt, false));
        }
        private string GetVersionFramework()
        {
            // The Release value is read through the 32-bit registry view.
            const string subkey = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\";

            using (var ndpKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32)
                       .OpenSubKey(subkey))
            {
                if (ndpKey != null && ndpKey.GetValue("Release") != null)
                {
                    // Thresholds are checked from highest down and the first one reached decides.
                    // For example, 461500 is below 461808 but at least 461308, so it gives
                    // "4.7.1".
                    int releaseKey = (int)ndpKey.GetValue("Release");
                    if (releaseKey >= 528040)
                        return "4.8 o superior";

                    if (releaseKey >= 461808)
                        return "4.7.2";

                    if (releaseKey >= 461308)
                        return "4.7.1";

                    if (releaseKey >= 460798)
                        return "4.7";

                    if (releaseKey >= 394802)
                        return "4.6.2";

                    if (releaseKey >= 394254)
                        return "4.6.1";

                    if (releaseKey >= 393295)
                        return "4.6";

                    if (releaseKey >= 379893)
                        return "4.5.2";

                    if (releaseKey >= 378675)
                        return "4.5.1";

                    return "4.5";
                }
                else
                {
                    // No v4 Full key, or no Release value in it.
                    return "inferior a 4.5";
                }
            }
        }
        private bool ComprobacionesIniciales()
        {
            Connector connector = new Connector();
            var Customercode = connector.GetCustomerCode();

            var version = connector.GetVersion();

            if (version == "")
            {  
                MessageBox.Show("No se puede acceder a los datos de Sage200, por favor contacta con vuestro partner");
                return false;
            }

            // Customer code "100000" skips both server checks.
            if (Customercode != "100000")
            {
                // Both checks run even when the first fails, because each result is stored before
                // the &&. The user can therefore see two message boxes.
                bool compruebaCustomerCode = ApiKiwi.CompruebaCustomerCode();

                bool compruebaVersion = ApiKiwi.CompruebaVersion();

                return compruebaCustomerCode && compruebaVersion;

            }
            else
            {
                return true;
            }

        }

        private bool GuardarMantenimientoNew(string path, string file)
        {
            try
            {
                Connector s = new Connector();
                s.GetNameApp();
                RestClient client = new RestClient(AppConfig.GetURL() + "/api/kiwiapi/");
                RestRequest request = new RestRequest("GetMantenimientoNew", Method.GET);
                request.AddHeader("CustomerCode", s.GetCustomerCode());
                request.AddHeader("TipoProducto", SageIntegrationHelper.GetTipoProducto());
                IRestResponse res = client.Execute(request);
                // Error answers arrive as quoted JSON strings; removing the quotes lets them match
                // these texts, and any other body is treated as the package.
                string respuesta = res.Content.Replace("\"", "");
                switch (respuesta)
                {
                    case "Customer code not found":
                    case "Licence not found":
                        MessageBox.Show("Ha ocurrido un problema con la licencia; por favor, póngase en contacto con su distribuidor de SAGE.");
                        return false;
                    case "Licence not actived":
                        MessageBox.Show("Su licencia de Kiwi para SAGE no esta activada; por favor, póngase en contacto con su distribuidor de SAGE.");
                        return false;
                    case "Version not found":
                        MessageBox.Show("Ha ocurrido un problema con su version de SAGE; por favor, póngase en contacto con su distribuidor de SAGE.");
                        return false;
                }

                // As in GuardarMantenimiento, escapes and outer quotes are removed so Json.NET
                // reads the inner serialized bytes.
                string content = res.Content.Replace("\\", "");
                content = content.Substring(1, content.Length - 2);
                byte[] bytes = JsonConvert.DeserializeObject<byte[]>(content);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                // Because file begins with a backslash, this gives path\Sage200.PBI.Config.zip.
                var rutaZip = path + file;
                File.WriteAllBytes(rutaZip, bytes);
                
                    // Extracted files silently overwrite existing ones, and each entry is checked
                    // to stay inside path.
                    using (ZipFile zip = ZipFile.Read(rutaZip))
                    {
                        foreach (ZipEntry e in zip)
                        {
                            ComprobarRutaEntrada(path, e);
                            e.Extract(path, ExtractExistingFileAction.OverwriteSilently);
                        }
                    }
                // The zip is deleted only after full extraction; if anything fails first, it stays
                // and the exception goes to the catch below.
                File.Delete(rutaZip);
            }
            catch (Exception)
            {
                // Any failure shows the download error label, repaints through DoEvents and is
                // rethrown, so ExecuteOperations stops and hides Next.
                MainPage.lblErrorDescarga.Text = "No se puede establecer conexión con el servidor de descarga \npor favor pongase en contacto con su administrador.";
                MainPage.lblErrorDescarga.Visible = true;
                Application.DoEvents();
                throw;
            }

            return true;
        }
        protected override void ApplyCommit(object sender, WizardPageConfirmEventArgs e)
        {
            // Once ApplyComplete has run, later commits return at once without running the checks
            // again.
            if (_applied)
                return;

            MainPage.ConfigurationOnPagePreAction(CurrentPage, e);
            // BeginInvoke queues ExecuteOperations on the UI thread to run after this handler
            // returns and after the pre-action has been applied.
            MainPage.BeginInvoke(new InvokeDelegate(ExecuteOperations), sender, e);
        }

        private int AddMessageNewLine(string info)
        {
            // Example: an info of 10 characters gives "\n" plus info followed by the older text,
            // and the returned 11 places the result right after the step text.
            MainPage.lblInitPageOutput.Text =
                $"\n{info}{MainPage.lblInitPageOutput.Text}";
            MainPage.lblInitPageOutput.Refresh();

            // El texto del paso va tras el salto de línea inicial y el mensaje
            return info.Length + 1;
        }

        private void AddMessage(int startIndex, string info)
        {
            // An index beyond the current text length makes Insert throw.
            MainPage.lblInitPageOutput.Text =
                MainPage.lblInitPageOutput.Text.Insert(startIndex, info);
            MainPage.lblInitPageOutput.Refresh();
        }

        protected override void ApplyComplete(object sender, WizardPageConfirmEventArgs e)
        {
            MainPage.ConfigurationOnPagePostAction(CurrentPage, suppress: false);
            CurrentPage.AllowCancel = true;
            // Marks the page as done, so ApplyCommit ignores further commits.
            _applied = true;
            MainPage.LimpiarRam();

        }
    }
}
