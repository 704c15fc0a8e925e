/*
 * Supplies the licence server base URL used by the API calls. The URL comes from the
 * UrlServidorLicencias app setting, or the first listaURL address when that setting is absent.
 * Only when the stored value is blank or whitespace does GetURL probe listaURL in order, keeping
 * the first address that answers 200 OK.
 */
using System;
using System.Configuration;
using System.Net.Http;
using System.Threading.Tasks;

namespace KiwiInstaller.Clases
{
    /// <summary>
    /// Clase estática que contiene la configuración de la API.
    /// </summary>
    public static class AppConfig
    {
        private static readonly string[] listaURL = { "https://www.licencias.example", "https://www.licencias-respaldo.example" };
        /// <summary>
        /// The ?? only covers a missing setting, so a present but empty setting leaves url blank
        /// and makes GetURL run the probe.
        /// </summary>
        private static string url = ConfigurationManager.AppSettings["UrlServidorLicencias"] ?? "https://www.licencias.example";

        /// <summary>
        /// Obtiene la URL de la API.
        /// </summary>
        /// <returns>La URL de la API.</returns>
        public static string GetURL()
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                // The probe blocks on each request, so Wait returns only after one candidate
                // succeeds or all are tried. If none answers, url stays blank and is returned as
                // is.
                ObtenerUrlAsync().Wait();
            }

            return url;
        }

        /// <summary>
        /// Obtiene la URL de la API de forma asincrónica.
        /// </summary>
        private static async Task ObtenerUrlAsync()
        {
            // Only HttpRequestException is caught per candidate; any other exception ends the loop
            // and reaches GetURL through Wait.
            foreach (string candidato in listaURL)
            {
                using (HttpClient client = new HttpClient())
                {
                    try
                    {
                        HttpResponseMessage response = client.GetAsync(candidato).GetAwaiter().GetResult();
                        if (response != null && response.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            url = candidato;
                            Console.WriteLine($"La URL {url} responde correctamente.");
                            break;
                        }
                        else
                        {
                            Console.WriteLine($"La URL {candidato} no responde. Estado: {response?.StatusCode}");
                        }
                    }
                    catch (HttpRequestException ex)
                    {
                        Console.WriteLine($"Error al intentar acceder a la URL {candidato}: {ex.Message}");
                    }
                }
            }
        }
    }
}
