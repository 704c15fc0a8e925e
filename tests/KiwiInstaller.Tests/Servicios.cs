using System;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using Sage.ES.S200c.PowerBI;

namespace KiwiInstaller.Tests
{
    /// <summary>
    /// The connector's settings file and the stand-in servers that tests/run.sh starts: the licence
    /// server's folder, the SQL Server as its administrator and the Power BI API.
    /// </summary>
    internal static class Servicios
    {
        private static readonly string ajustes = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sage.ES.S200c.PowerBI.json");
        private static readonly string originales = File.ReadAllText(ajustes);

        public static string Licencias => Path.Combine(Path.GetTempPath(), "licencias");

        public static string SagePowerBI => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Sage", "SagePowerBI");

        /// <summary>
        /// Puts back the settings file as the build left it, then changes the given values.
        /// </summary>
        public static void Ajustes(params (string clave, JToken valor)[] cambios)
        {
            var datos = JObject.Parse(originales);
            foreach (var (clave, valor) in cambios)
                datos[clave] = valor;
            File.WriteAllText(ajustes, datos.ToString());
        }

        private static string Ajuste(string clave) => (string)JObject.Parse(File.ReadAllText(ajustes))[clave];

        public static SqlConnectionStringBuilder Administrador => new SqlConnectionStringBuilder(new Connector().ConnectionString());

        public static object Sql(string sql, params (string nombre, object valor)[] parametros)
        {
            using (var conexion = new SqlConnection(Administrador.ConnectionString))
            using (var comando = new SqlCommand(sql, conexion))
            {
                conexion.Open();
                foreach (var (nombre, valor) in parametros)
                    comando.Parameters.AddWithValue(nombre, valor);
                return comando.ExecuteScalar();
            }
        }

        /// <summary>
        /// The Sage database's tables that the jobs read, with the given Power BI areas.
        /// </summary>
        public static void TablasSage(params string[] areas)
        {
            Sql("CREATE TABLE IF NOT EXISTS lsysgrupotabla (grupo NVARCHAR(50))");
            Sql("CREATE TABLE IF NOT EXISTS lsysPowerBIAreas (sysPowerBIArea NVARCHAR(50))");
            Sql("DELETE FROM lsysPowerBIAreas");
            foreach (var area in areas)
                Sql("INSERT INTO lsysPowerBIAreas (sysPowerBIArea) VALUES (@area)", ("@area", area));
        }

        /// <summary>
        /// GET on the Power BI API, signed in as the connector's administrator.
        /// </summary>
        public static JArray PowerBI(string ruta)
        {
            var sage = new Connector();
            using (var cliente = new WebClient { Encoding = Encoding.UTF8 })
            {
                string datos = $"grant_type=password&client_id={sage.GetClientID()}&username={Uri.EscapeDataString(sage.GetAdmUser().Name)}&password={Uri.EscapeDataString(sage.GetAdmUser().Key)}";
                cliente.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                var token = (string)JObject.Parse(cliente.UploadString(Ajuste("LoginUrl") + "/common/oauth2/token", datos))["access_token"];
                cliente.Headers[HttpRequestHeader.Authorization] = "Bearer " + token;
                return (JArray)JObject.Parse(cliente.DownloadString(Ajuste("PowerBIApiUrl") + ruta))["value"];
            }
        }
    }
}
