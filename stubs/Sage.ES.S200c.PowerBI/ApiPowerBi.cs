// Stand-in for the Sage 200c connector's Power BI client: signs in with the password grant at the
// sign-in address of the connector's settings file and calls the Power BI REST API at the API
// address of that file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.Common;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Sage.ES.S200c.PowerBI
{
    public class ApiPowerBi
    {
        private const string ApiPublica = "https://api.powerbi.com/v1.0/myorg";
        private readonly string api = Connector.Leer("PowerBIApiUrl").TrimEnd('/');
        private readonly string token;

        public bool seHaConectado => token != null;

        public ApiPowerBi(string clientId)
        {
            var sage = new Connector();
            var admin = sage.GetAdmUser();
            var tenant = sage.GetTenantID();
            var datos = new NameValueCollection
            {
                { "grant_type", "password" },
                { "client_id", clientId == "" ? sage.GetClientID() : clientId },
                { "client_secret", sage.GetClientSecret() },
                { "username", admin.Name },
                { "password", admin.Key },
                { "resource", "https://analysis.windows.net/powerbi/api" }
            };
            try
            {
                using (var cliente = new WebClient())
                {
                    var url = Connector.Leer("LoginUrl").TrimEnd('/') + "/" + (tenant == "" ? "common" : tenant) + "/oauth2/token";
                    var respuesta = JObject.Parse(Encoding.UTF8.GetString(cliente.UploadValues(url, datos)));
                    token = (string)respuesta["access_token"];
                }
            }
            catch (Exception)
            {
                token = null;
            }
        }

        public Hashtable GetWorkspacesIDs()
        {
            var tabla = new Hashtable();
            foreach (var grupo in Valores(Enviar("GET", "/groups")))
                tabla[(string)grupo["name"]] = (string)grupo["id"];
            return tabla;
        }

        /// <summary>
        /// Sends the JSON body to an address of the public API, here redirected to the configured API,
        /// and returns the answer, also when it is an error (such as a workspace that already exists).
        /// </summary>
        public string ExecutePostRequest(string url, string json)
        {
            try
            {
                return Enviar("POST", url.Replace(ApiPublica, ""), JObject.Parse(json).ToString(Formatting.None));
            }
            catch (WebException e) when (e.Response != null)
            {
                using (var lector = new System.IO.StreamReader(e.Response.GetResponseStream()))
                    return lector.ReadToEnd();
            }
        }

        public void PublicarDashboard(string fichero, string nombre, string groupId) => Importar(fichero, nombre, groupId, "CreateOrOverwrite");

        public void OverwritePBIX(string fichero, string nombre, string groupId) => Importar(fichero, nombre, groupId, "Overwrite");

        public List<JsonClassesForPowerBi.User> GroupUsers(string groupId) =>
            Valores(Enviar("GET", $"/groups/{groupId}/users")).ToObject<List<JsonClassesForPowerBi.User>>();

        /// <summary>
        /// The right "None" takes the user out of the workspace.
        /// </summary>
        public void AgregarUsuarioEnWorkspace(string email, string permiso, string groupId)
        {
            if (permiso == "None")
                Enviar("DELETE", $"/groups/{groupId}/users/{Uri.EscapeDataString(email)}");
            else
                Enviar("POST", $"/groups/{groupId}/users", Usuario(email, permiso, "User"));
        }

        public void AgregarAplicacionEnWorkspace(string clientId, string permiso, string groupId) =>
            Enviar("POST", $"/groups/{groupId}/users", Usuario(clientId, permiso, "App"));

        public void ModificarUsuarioEnWorkspace(string email, string permiso, string groupId) =>
            Enviar("PUT", $"/groups/{groupId}/users", Usuario(email, permiso, "User"));

        public void ModificarParametros(string datasetId, List<Tuple<string, string>> parametros) =>
            Enviar("POST", $"/datasets/{datasetId}/Default.UpdateParameters",
                new JObject { ["updateDetails"] = new JArray(parametros.Select(p => new JObject { ["name"] = p.Item1, ["newValue"] = p.Item2 })) }.ToString());

        public void RefreshDataset(string datasetId) => Enviar("POST", $"/datasets/{datasetId}/refreshes", "");

        /// <summary>
        /// Points the data source of the dataset of each id at the server and database of the connection string.
        /// </summary>
        public void configureDatagateways(string cadenaConexion, Hashtable ids)
        {
            var conexion = new DbConnectionStringBuilder { ConnectionString = cadenaConexion };
            var origen = new JObject { ["server"] = (string)conexion["Data Source"], ["database"] = (string)conexion["Initial Catalog"] };
            foreach (string datasetId in ids.Values)
                Enviar("POST", $"/datasets/{datasetId}/Default.UpdateDatasources",
                    new JObject { ["updateDetails"] = new JArray(new JObject { ["connectionDetails"] = origen }) }.ToString());
        }

        private void Importar(string fichero, string nombre, string groupId, string conflicto)
        {
            using (var cliente = Cliente())
                cliente.UploadFile($"{api}/groups/{groupId}/imports?datasetDisplayName={Uri.EscapeDataString(nombre)}&nameConflict={conflicto}", "POST", fichero);
        }

        private static string Usuario(string identificador, string permiso, string tipo) => new JObject
        {
            ["identifier"] = identificador,
            ["emailAddress"] = tipo == "User" ? identificador : null,
            ["groupUserAccessRight"] = permiso,
            ["principalType"] = tipo
        }.ToString();

        private static JArray Valores(string json) => (JArray)JObject.Parse(json)["value"];

        private string Enviar(string metodo, string ruta, string json = null)
        {
            using (var cliente = Cliente())
            {
                if (metodo == "GET")
                    return cliente.DownloadString(api + ruta);
                cliente.Headers[HttpRequestHeader.ContentType] = "application/json";
                return cliente.UploadString(api + ruta, metodo, json ?? "");
            }
        }

        private WebClient Cliente()
        {
            var cliente = new WebClient { Encoding = Encoding.UTF8 };
            cliente.Headers[HttpRequestHeader.Authorization] = "Bearer " + token;
            return cliente;
        }
    }

    public class JsonClassesForPowerBi
    {
        public class User
        {
            public string emailAddress { get; set; }
            public string groupUserAccessRight { get; set; }
            public string principalType { get; set; }
            public string identifier { get; set; }
        }
    }
}
