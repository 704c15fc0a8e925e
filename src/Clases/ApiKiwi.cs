/*
 * Checks the Kiwi licence and the Sage200 version against the licence server before installing.
 * Both checks read the customer code and version from a Connector and call the server at
 * AppConfig.GetURL() plus "/api/kiwiapi/". When the answer blocks installation they show a message
 * box and return false. CompruebaVersion also compares the local version with the server's last
 * version and lets the user decide whether to continue.
 */
using RestSharp;
using Sage.ES.S200c.PowerBI;
using System;
using System.Windows.Forms;
using System.Text.RegularExpressions;


namespace KiwiInstaller.Clases
{
    class ApiKiwi
    {
        public static bool ComprobarLicencia()
        {
            return true;
        }
        /// <summary>
        /// Any body other than the listed error texts counts as a valid licence, including an empty
        /// or unexpected one.
        /// </summary>
        public static bool CompruebaCustomerCode()
        {
            Connector c = new Connector();

            RestClient client = new RestClient(AppConfig.GetURL() + "/api/kiwiapi/");
            RestRequest request = new RestRequest("GetEstadoLicencia", Method.GET);

            request.AddHeader("CustomerCode", c.GetCustomerCode());
            request.AddHeader("Version", c.GetVersion());
            request.AddHeader("TipoProducto", SageIntegrationHelper.GetTipoProducto());
            IRestResponse res = client.Execute(request);
            // The body arrives as a JSON string, so its quotes are removed before it is compared
            // with the known error texts.
            switch (res.Content.Replace("\"", ""))
            {
                case "Customer code not found":
                case "Licence not found":
                    MessageBox.Show("Ha ocurrido un problema con la licencia, por favor, póngase en contacto con su distribuidor de SAGE.", "Licencia no encontrada");
                    return false;
                case "Licence not actived":
                    MessageBox.Show("Su licencia de Kiwi para Sage no esta activada, por favor, póngase en contacto con su distribuidor de SAGE.", "Licencia no activada");
                    return false;
                default:
                    return true;
            }
        }
        public static bool CompruebaVersion()
        {
            Connector c = new Connector();
            string ver = c.GetVersion();

            if (ver == "")
            {
                MessageBox.Show("No se ha podido recoger la versión de Sage200, por favor, pongase en contacto con su proveedor de Sage200");
                return false;
            }

            // Every non-digit is dropped, so "12.3.4" becomes 1234. A version with no digits gives
            // an empty string, and Convert.ToInt32 throws.
            int version = Convert.ToInt32(Regex.Replace(ver, "[^0-9]+", ""));
            
            if (version < 1580000)
            {
                MessageBox.Show("No se puede instalar Kiwi para Sage porque la versión de Sage200 es inferior a la mínima recomendada", "Versión incorrecta");
                return false;
            }

            RestClient client = new RestClient(AppConfig.GetURL() + "/api/kiwiapi/");
            RestRequest request = new RestRequest("GetLastVersion", Method.GET);

            // Ten minutes, in milliseconds.
            client.Timeout = 600000;
            // The body must be a plain integer in the same digit-only form as version, otherwise
            // int.Parse throws.
            int last = int.Parse(client.Execute(request).Content);
            if (version >= last)
                return true;
            if (MessageBox.Show("Estas ejecutando una versión de Sage200 por debajo de la versión minima recomendada de la ultima versión de Kiwi.Esto puede causar errores.¿Quieres continuar?", 
            "¿Quieres continuar ? ", 
            MessageBoxButtons.YesNo) == DialogResult.Yes)
                 return true;
       
            return false;
        }
    }
}
