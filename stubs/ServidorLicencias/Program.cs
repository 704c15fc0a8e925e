// Stand-in for the licence and download server (a licence server can't be had): every licence
// question under /api/kiwiapi/ is refused with "Licence not found"; GetLastVersion answers the
// version number given on the command line; any other GET serves the file of that path from the
// folder given on the command line.
// Usage: dotnet ServidorLicencias.dll PORT FOLDER VERSION
using System;
using System.IO;
using System.Net;
using System.Text;

namespace ServidorLicencias
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string carpeta = Path.GetFullPath(args[1]), version = args[2];
            var servidor = new HttpListener();
            servidor.Prefixes.Add($"http://127.0.0.1:{args[0]}/");
            servidor.Start();
            Console.WriteLine($"Servidor de licencias en http://127.0.0.1:{args[0]}/ sirviendo {carpeta}");
            while (true)
            {
                var contexto = servidor.GetContext();
                string ruta = contexto.Request.Url.AbsolutePath;
                byte[] respuesta;
                if (ruta.StartsWith("/api/kiwiapi/", StringComparison.OrdinalIgnoreCase))
                {
                    respuesta = Encoding.UTF8.GetBytes(ruta.EndsWith("/GetLastVersion", StringComparison.OrdinalIgnoreCase) ? version : "\"Licence not found\"");
                    contexto.Response.ContentType = "application/json";
                }
                else
                {
                    string fichero = Path.Combine(carpeta, Uri.UnescapeDataString(ruta).TrimStart('/'));
                    if (contexto.Request.HttpMethod != "GET" || !File.Exists(fichero))
                    {
                        contexto.Response.StatusCode = 404;
                        contexto.Response.Close();
                        continue;
                    }
                    respuesta = File.ReadAllBytes(fichero);
                }
                contexto.Response.OutputStream.Write(respuesta);
                contexto.Response.Close();
            }
        }
    }
}
