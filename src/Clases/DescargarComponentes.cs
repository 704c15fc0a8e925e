/*
 * Downloads installer components and writes them under the common application data folder
 * (Sage\SagePowerBI) or, for dashboards, under the temp folder. Connectors and dashboards come
 * from REST endpoints that receive the customer code, version and product type as headers, and
 * return the file as a JSON-encoded byte array. The updater, synchronizer and both analytics
 * packages are fetched as plain zip files with WebClient. Each zip is unpacked through
 * EntradaDentroDe, which skips entries whose resolved path falls outside the target folder, and
 * the zip is deleted afterwards. GuardarDashboards first calls ComprobarTablasCompartidas to
 * decide the value of the "Compartidos" header.
 */
using Ionic.Zip;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Management.Automation;
using System.Net;
using System.Windows.Forms;

namespace KiwiInstaller.Clases
{
    /// <summary>
    /// Descarga desde la API los componentes (conectores, dashboards, actualizador, sincronizador y analítica)
    /// y los guarda en disco.
    /// </summary>
    public class DescargarComponentes
    {

        #region Vars
        /// <summary>
        /// Assigned only inside ComprobarTablasCompartidas from ConnectionManager.OpenConnection
        /// and closed there through ConnectionManager.CloseConnection.
        /// </summary>
        private SqlConnection sageConnection;

        /// <summary>
        /// Base address for every RestClient in this class, built once in the constructor as
        /// AppConfig.GetURL() followed by "/api/kiwiapi/".
        /// </summary>
        string urlAPI = "";

        /// <summary>
        /// Supplies the CustomerCode and Version headers sent with each REST request.
        /// </summary>
        Sage.ES.S200c.PowerBI.Connector sage = new Sage.ES.S200c.PowerBI.Connector();
        #endregion

        #region Constructor
        public DescargarComponentes()
        {
            urlAPI = AppConfig.GetURL() + "/api/kiwiapi/";
        }
        #endregion

        #region Metodos

        #region Conectores

        /// <summary>
        /// Guarda los conectores de Kiwi
        /// </summary>
        public bool GuardarConector()
        {
            try
            {
                var conectorClient = new RestClient(urlAPI);

                var request = new RestRequest("GetConectores", Method.GET);
                request.AddHeader("CustomerCode", sage.GetCustomerCode());
                request.AddHeader("Version", sage.GetVersion());
                // SageIntegrationHelper.GetTipoProducto sends "1" when the connector's app name is
                // "Sage200" and "2" for any other name.
                request.AddHeader("TipoProducto", SageIntegrationHelper.GetTipoProducto());

                var response = conectorClient.Execute(request);
                // Quotes are stripped only for this comparison with the known error texts. The
                // payload below is read again from the untouched Content. A body that matches none
                // of these cases goes on to decoding; if it is not a valid payload,
                // deserialization throws and the catch returns false.
                var json = response.Content.Replace("\"", "");

                // Si el resultado es idéntico a las siguientes cadenas, quiere decir que hemos recibido un error y no tenemos el .zip.
                switch (json)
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

                // The body is a JSON string that wraps another JSON string. For example,
                // "\"AAAA\"" becomes ""AAAA"" after removing backslashes, and Substring then drops
                // the outer quotes to leave "AAAA", which Json.NET decodes from base64 into bytes.
                // An empty or one-character body makes Substring throw, and the catch turns that
                // into false.
                string env = response.Content.Replace("\\", "");
                env = env.Substring(1, env.Length - 2);
                byte[] decryptedFile = Newtonsoft.Json.JsonConvert.DeserializeObject<byte[]>(env);

                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Sage\SagePowerBI\conector");

                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);

                string rutaConector = path + @"\Conectores.zip";
                File.WriteAllBytes(rutaConector, decryptedFile);

                using (ZipFile zip = ZipFile.Read(rutaConector))
                {
                    // here, we extract every entry, but we could extract conditionally
                    // based on entry name, size, date, checkbox status, etc.  
                    foreach (ZipEntry e in zip)
                    {
                        // Existing files in the connector folder are overwritten without asking.
                        if (EntradaDentroDe(path, e))
                            e.Extract(path, ExtractExistingFileAction.OverwriteSilently);
                    }
                }
                // This point is reached only when extraction succeeded. If an exception is thrown
                // earlier, the catch returns false and Conectores.zip stays on disk.
                File.Delete(rutaConector);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        #endregion

        #region Dashboards
        public bool GuardarDashboards(string tipoProducto)
        {
            // This stays false when the product is not "Sage200" or when the database check
            // throws. In both cases the header sends "N".
            bool dbSharedTables = false;
            // "SageDespachos" selects its own dashboard list; any other value, including
            // "Sage200", uses the S200 list. A null tipoProducto throws here, outside any try
            // block.
            List<ListaDashboards.Dashboard_Workspace> dashboards = tipoProducto.Equals("SageDespachos") ? ListaDashboards.GetListaDespachos() : ListaDashboards.GetListaS200();

            if (tipoProducto.Equals("Sage200"))
            {
                try
                {
                    dbSharedTables = ComprobarTablasCompartidas();
                }
                catch (Exception) { }
            }

            try
            {
                foreach (var item in dashboards)
                {
                    var client = new RestClient(urlAPI);
                    // Sets the longest timeout RestSharp accepts, so a large dashboard download is
                    // not cut off by the client.
                    client.Timeout = int.MaxValue;
                    var request = new RestRequest("GetDashboardSingle", Method.GET);
                    // For a GET request the dashboard name is sent as the "dash" query-string
                    // parameter.
                    request.AddParameter("dash", item.Dashboard);
                    request.AddHeader("CustomerCode", sage.GetCustomerCode());
                    request.AddHeader("Version", sage.GetVersion());
                    request.AddHeader("Compartidos", dbSharedTables ? "S" : "N");
                    request.AddHeader("TipoProducto", SageIntegrationHelper.GetTipoProducto());

                    var response = client.Execute(request);

                    string env = response.Content.Replace("\\", "");
                    env = env.Substring(1, env.Length - 2);
                    byte[] decryptedFile = Newtonsoft.Json.JsonConvert.DeserializeObject<byte[]>(env);

                    string path = Path.Combine(Path.GetTempPath(), @"KiwiForSage\Dashboards");
                    // Each dashboard is saved as <name>.pbix in the temp folder, and a file with
                    // the same name is overwritten.
                    string filePath = path + @"\" + item.Dashboard + ".pbix";

                    if (!Directory.Exists(path))
                        Directory.CreateDirectory(path);

                    File.WriteAllBytes(filePath, decryptedFile);
                }

            }
            catch (Exception)
            {
                // Failures are rethrown rather than reported as false. Dashboards written before
                // the failing one stay on disk, so the method either returns true or throws.
                throw;
            }
            return true;

        }
        #endregion

        #region Actualizador
        /// <summary>
        /// Guarda el actualizador descargánolo desde la API
        /// </summary>
        public void GuardarActualizador()
        {
            // There is no try block here, so download, disk and zip errors reach the caller. The
            // analytics methods instead return false on any failure.
            WebClient cliente = new WebClient();

            byte[] decryptedFile = cliente.DownloadData(AppConfig.GetURL() + "/actualizador/actualizador.zip");

            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Sage\SagePowerBI\Actualizador");
            string filePath = path + @"\actualizador.zip";

            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            // The old zip has to be removed first, because FileMode.CreateNew throws an
            // IOException when the file already exists.
            if (File.Exists(filePath))
                File.Delete(filePath);

            using (FileStream file = new FileStream(filePath, FileMode.CreateNew, FileAccess.Write))
            {
                file.Write(decryptedFile, 0, decryptedFile.Length);
            }

            // Extraction overwrites the files already present in the Actualizador folder, and
            // EntradaDentroDe filters out entries that would leave it.
            using (ZipFile zip = ZipFile.Read(filePath))
            {
                // here, we extract every entry, but we could extract conditionally
                // based on entry name, size, date, checkbox status, etc.  
                foreach (ZipEntry e in zip)
                {
                    if (EntradaDentroDe(path, e))
                        e.Extract(path, ExtractExistingFileAction.OverwriteSilently);
                }
            }

            File.Delete(filePath);

        }
        #endregion

        #region Configurador Analitica
        /// <summary>
        /// Follows the same download, write, extract and delete steps as GuardarActualizador for
        /// the AnaliticaConfig package, but any exception becomes a false result.
        /// </summary>
        public bool GuardarAnaliticaConfigurador()
        {
            try
            {
                WebClient cliente = new WebClient();

                byte[] decryptedFile = cliente.DownloadData(AppConfig.GetURL() + "/AnaliticaConfig/AnaliticaConfig.zip");

                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Sage\SagePowerBI\AnaliticaConfig");
                string filePath = path + @"\AnaliticaConfig.zip";

                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);

                if (File.Exists(filePath))
                    File.Delete(filePath);

                using (FileStream file = new FileStream(filePath, FileMode.CreateNew, FileAccess.Write))
                {
                    file.Write(decryptedFile, 0, decryptedFile.Length);
                }

                using (ZipFile zip = ZipFile.Read(filePath))
                {
                    // here, we extract every entry, but we could extract conditionally
                    // based on entry name, size, date, checkbox status, etc.  
                    foreach (ZipEntry e in zip)
                    {
                        if (EntradaDentroDe(path, e))
                            e.Extract(path, ExtractExistingFileAction.OverwriteSilently);
                    }
                }

                // Because of the catch, a failure during extraction leaves AnaliticaConfig.zip in
                // place. The next run deletes it before writing the new file.
                File.Delete(filePath);
                return true;

            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Identical to GuardarAnaliticaConfigurador except for the URL and the AnaliticaAcumulador
        /// target folder, and it also returns false on any exception.
        /// </summary>
        public bool GuardarAnaliticaAcumulador()
        {
            try
            {
                WebClient cliente = new WebClient();

                byte[] decryptedFile = cliente.DownloadData(AppConfig.GetURL() + "/AnaliticaAcumulador/AnaliticaAcumulador.zip");

                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Sage\SagePowerBI\AnaliticaAcumulador");
                string filePath = path + @"\AnaliticaAcumulador.zip";

                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);

                if (File.Exists(filePath))
                    File.Delete(filePath);

                using (FileStream file = new FileStream(filePath, FileMode.CreateNew, FileAccess.Write))
                {
                    file.Write(decryptedFile, 0, decryptedFile.Length);
                }

                using (ZipFile zip = ZipFile.Read(filePath))
                {
                    // here, we extract every entry, but we could extract conditionally
                    // based on entry name, size, date, checkbox status, etc.  
                    foreach (ZipEntry e in zip)
                    {
                        if (EntradaDentroDe(path, e))
                            e.Extract(path, ExtractExistingFileAction.OverwriteSilently);
                    }
                }

                File.Delete(filePath);

                return true;

            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region Sincronizador
        /// <summary>
        /// Guarda el sincronizador descargánolo desde la API
        /// </summary>
        public void GuardarSincronizador()
        {
            // Like GuardarActualizador, this method has no exception handling, so callers see
            // every failure.
            WebClient cliente = new WebClient();

            byte[] decryptedFile = cliente.DownloadData(AppConfig.GetURL() + "/sincronizador/sincronizador.zip");

            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Sage\SagePowerBI\Sincronizador");
            string filePath = path + @"\Sincronizador.zip";

            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            if (File.Exists(filePath))
                File.Delete(filePath);

            // FileMode.CreateNew relies on the delete step just above having cleared any previous
            // Sincronizador.zip.
            using (FileStream file = new FileStream(filePath, FileMode.CreateNew, FileAccess.Write))
            {
                file.Write(decryptedFile, 0, decryptedFile.Length);
            }

            using (ZipFile zip = ZipFile.Read(filePath))
            {
                // here, we extract every entry, but we could extract conditionally
                // based on entry name, size, date, checkbox status, etc.  
                foreach (ZipEntry e in zip)
                {
                    if (EntradaDentroDe(path, e))
                        e.Extract(path, ExtractExistingFileAction.OverwriteSilently);
                }
            }
            File.Delete(filePath);
        }
        #endregion

        #region Comprobador de Tablas Comunes

        /// <summary>
        /// Método que comprueba si las tablas pertenecen a un GRUPO o NO
        /// </summary>
        public Boolean ComprobarTablasCompartidas()
        {
            // The connection is opened before the try block. If opening fails, the finally block
            // does not run and the exception propagates; GuardarDashboards swallows it and keeps
            // dbSharedTables false.
            sageConnection = ConnectionManager.OpenConnection();
            try
            {
                SqlCommand sql = new SqlCommand(@"select * from lsysgrupotabla", sageConnection);
                SqlDataReader sqlReader = sql.ExecuteReader();
                // The result depends only on whether lsysgrupotabla has at least one row. An empty
                // table gives false, and a failing query throws after the finally block has closed
                // the connection.
                bool grupo = sqlReader.HasRows;
                return grupo;
            }
            finally
            {
                // The connection is closed through ConnectionManager whether the query succeeds or
                // throws.
                ConnectionManager.CloseConnection();
            }
        }
        #endregion

        /// <summary>
        /// Indica si la entrada del zip se extrae dentro de la carpeta de destino
        /// </summary>
        private static bool EntradaDentroDe(string destino, ZipEntry entrada)
        {
            // A trailing separator is appended so that a sibling folder does not match by prefix.
            // For example, "...\conector2\a.dll" does not start with "...\conector\".
            string baseCompleta = Path.GetFullPath(destino).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // Path.GetFullPath resolves ".." segments. With destino ending in "\conector", an
            // entry named "..\x.dll" resolves to "...\SagePowerBI\x.dll", fails the prefix check
            // and is not extracted.
            string rutaEntrada = Path.GetFullPath(Path.Combine(destino, entrada.FileName));
            // The comparison ignores case, so "C:\ProgramData" and "c:\programdata" count as the
            // same base.
            return rutaEntrada.StartsWith(baseCompleta, StringComparison.OrdinalIgnoreCase);
        }

        #endregion
    }
}
