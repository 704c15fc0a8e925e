// Stand-in for the Power BI REST API and the Azure AD sign-in (a cloud service and a sign-in
// service, not rebuilt): a plain token endpoint, POST /{tenant}/oauth2/token, that gives a token
// naming the user for a non-empty client ID, user name and password; and, for the bearer of such a
// token, the workspaces (groups), their users and their imports under /v1.0/myorg, kept in memory.
// Usage: dotnet ServidorPowerBI.dll PORT
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

namespace ServidorPowerBI
{
    public static class Program
    {
        private sealed class Grupo
        {
            public string Id = Guid.NewGuid().ToString(), Nombre;
            public List<JsonObject> Usuarios = new List<JsonObject>();
            public List<JsonObject> Importaciones = new List<JsonObject>();
            public JsonObject Json() => new JsonObject { ["id"] = Id, ["name"] = Nombre };
        }

        private static readonly Dictionary<string, string> tokens = new Dictionary<string, string>();
        private static readonly List<Grupo> grupos = new List<Grupo>();

        public static void Main(string[] args)
        {
            var servidor = new HttpListener();
            servidor.Prefixes.Add($"http://127.0.0.1:{args[0]}/");
            servidor.Start();
            Console.WriteLine($"Servidor de Power BI en http://127.0.0.1:{args[0]}/");
            while (true)
            {
                var contexto = servidor.GetContext();
                var (estado, respuesta) = Atender(contexto.Request);
                contexto.Response.StatusCode = estado;
                contexto.Response.ContentType = "application/json";
                contexto.Response.OutputStream.Write(Encoding.UTF8.GetBytes(respuesta?.ToJsonString() ?? ""));
                contexto.Response.Close();
            }
        }

        private static (int, JsonNode) Atender(HttpListenerRequest peticion)
        {
            string cuerpo = new StreamReader(peticion.InputStream).ReadToEnd();
            string[] partes = peticion.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            string metodo = peticion.HttpMethod;

            if (metodo == "POST" && partes.Length == 3 && partes[1] == "oauth2" && partes[2] == "token")
            {
                var datos = System.Web.HttpUtility.ParseQueryString(cuerpo);
                // Unlike the Azure AD sign-in, any non-empty client ID, user name and password are
                // accepted. The client secret is not checked, and tokens are kept in memory and
                // never expire.
                if (string.IsNullOrEmpty(datos["client_id"]) || string.IsNullOrEmpty(datos["username"]) || string.IsNullOrEmpty(datos["password"]))
                    return (400, Error("invalid_grant"));
                string token = Guid.NewGuid().ToString("N");
                tokens[token] = datos["username"];
                return (200, new JsonObject { ["token_type"] = "Bearer", ["access_token"] = token });
            }

            string autorizacion = peticion.Headers["Authorization"] ?? "";
            if (partes.Length < 3 || partes[0] != "v1.0" || partes[1] != "myorg")
                return (404, Error("NotFound"));
            if (!autorizacion.StartsWith("Bearer ") || !tokens.TryGetValue(autorizacion.Substring(7), out string usuario))
                return (401, Error("TokenExpired"));

            if (partes.Length == 3 && partes[2] == "groups")
            {
                // Lists every workspace to any valid token, while the real API returns only the
                // workspaces the caller can access.
                if (metodo == "GET")
                    return (200, Lista(grupos.Select(g => g.Json())));
                string nombre = (string)JsonNode.Parse(cuerpo)?["name"];
                if (metodo != "POST" || string.IsNullOrEmpty(nombre))
                    return (400, Error("BadRequest"));
                if (grupos.Any(g => g.Nombre == nombre))
                    return (409, Error("PowerBIEntityAlreadyExists"));
                var nuevo = new Grupo { Nombre = nombre };
                nuevo.Usuarios.Add(Principal(usuario, "Admin", "User"));
                grupos.Add(nuevo);
                return (200, nuevo.Json());
            }

            // Only the groups routes are served. Dataset calls such as parameter updates,
            // refreshes and data source updates end here as 404, though the real API supports
            // them.
            var grupo = partes.Length >= 5 && partes[2] == "groups" ? grupos.FirstOrDefault(g => g.Id == partes[3]) : null;
            if (grupo == null)
                return (404, Error("PowerBIEntityNotFound"));

            if (partes[4] == "users")
            {
                if (metodo == "GET")
                    return (200, Lista(grupo.Usuarios));
                if (metodo == "DELETE" && partes.Length == 6)
                    return grupo.Usuarios.RemoveAll(u => Mismo(u, partes[5])) > 0 ? (200, null) : (404, Error("PowerBIEntityNotFound"));
                var datos = JsonNode.Parse(cuerpo).AsObject();
                string identificador = (string)datos["identifier"] ?? (string)datos["emailAddress"];
                var existente = grupo.Usuarios.FirstOrDefault(u => Mismo(u, identificador));
                if (metodo == "PUT" && existente == null)
                    return (404, Error("PowerBIEntityNotFound"));
                if (metodo != "POST" && metodo != "PUT")
                    return (400, Error("BadRequest"));
                grupo.Usuarios.Remove(existente);
                grupo.Usuarios.Add(Principal(identificador, (string)datos["groupUserAccessRight"], (string)datos["principalType"] ?? "User"));
                return (200, null);
            }

            if (partes[4] == "imports")
            {
                if (metodo == "GET")
                    return (200, Lista(grupo.Importaciones));
                string nombre = peticion.QueryString["datasetDisplayName"], conflicto = peticion.QueryString["nameConflict"] ?? "Ignore";
                var existente = grupo.Importaciones.FirstOrDefault(i => (string)i["name"] == nombre);
                if (string.IsNullOrEmpty(nombre) || cuerpo.Length == 0)
                    return (400, Error("BadRequest"));
                if (existente != null && conflicto == "Abort")
                    return (409, Error("DuplicatePackageNameError"));
                if (existente == null && conflicto == "Overwrite")
                    return (400, Error("DuplicatePackageNotFoundError"));
                if (conflicto == "Overwrite" || conflicto == "CreateOrOverwrite")
                    grupo.Importaciones.Remove(existente);
                // The uploaded file is not read: only its name and size are recorded. The real
                // service builds a dataset and a report from the file.
                var importacion = new JsonObject { ["id"] = Guid.NewGuid().ToString(), ["name"] = nombre, ["size"] = peticion.ContentLength64 };
                grupo.Importaciones.Add(importacion);
                return (202, new JsonObject { ["id"] = (string)importacion["id"] });
            }
            return (404, Error("NotFound"));
        }

        private static bool Mismo(JsonObject usuario, string identificador) =>
            string.Equals((string)usuario["identifier"], identificador, StringComparison.OrdinalIgnoreCase);

        private static JsonObject Principal(string identificador, string permiso, string tipo) => new JsonObject
        {
            ["identifier"] = identificador,
            ["emailAddress"] = tipo == "User" ? identificador : null,
            ["groupUserAccessRight"] = permiso,
            ["principalType"] = tipo
        };

        private static JsonObject Lista(IEnumerable<JsonNode> elementos) =>
            new JsonObject { ["value"] = new JsonArray(elementos.Select(e => e.DeepClone()).ToArray()) };

        private static JsonObject Error(string codigo) => new JsonObject { ["error"] = new JsonObject { ["code"] = codigo } };
    }
}
