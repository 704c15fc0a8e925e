// Stand-in for the Sage 200c connector: reads the Sage installation's data from the settings file
// Sage.ES.S200c.PowerBI.json beside the program and writes back each value that is set.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace Sage.ES.S200c.PowerBI
{
    public class Connector
    {
        internal static readonly string Fichero = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sage.ES.S200c.PowerBI.json");

        public string GetCustomerCode() => Leer("CustomerCode");
        public string GetVersion() => Leer("Version");
        public string GetNameApp() => Leer("NameApp");
        public string ConnectionString() => Leer("ConnectionString");
        public List<User> GetUsers() => (Datos()["Users"] ?? new JArray()).ToObject<List<User>>();

        public string GetClientID() => Leer("ClientID");
        public void SetClientID(string valor) => Guardar("ClientID", valor);
        public string GetClientSecret() => Leer("ClientSecret");
        public void SetClientSecret(string valor) => Guardar("ClientSecret", valor);
        public string GetTenantID() => Leer("TenantID");
        public void SetTenantID(string valor) => Guardar("TenantID", valor);

        public UserAdmin GetAdmUser() => Datos()["AdmUser"]?.ToObject<UserAdmin>() ?? new UserAdmin();
        public void SetAdmUser(UserAdmin usuario) => Guardar("AdmUser", JObject.FromObject(usuario));

        internal static string Leer(string clave) => (string)Datos()[clave] ?? "";

        private static JObject Datos() => File.Exists(Fichero) ? JObject.Parse(File.ReadAllText(Fichero)) : new JObject();

        private static void Guardar(string clave, JToken valor)
        {
            var datos = Datos();
            datos[clave] = valor;
            File.WriteAllText(Fichero, datos.ToString());
        }
    }

    public class User
    {
        public string Email { get; set; } = "";
        public List<string> Areas { get; set; } = new List<string>();
    }

    public class UserAdmin
    {
        public string Name { get; set; } = "";
        public string Key { get; set; } = "";
    }
}
