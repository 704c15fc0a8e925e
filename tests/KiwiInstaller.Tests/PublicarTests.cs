/*
 * Tests the Power BI publishing page. It stops when the report download is refused. Its later
 * steps, called one by one by reflection, create one workspace per report area, upload each
 * report, and share each workspace with the app, the administrator and that area's users. Results
 * are read back from the Power BI API through Servicios.PowerBI and ApiPowerBi. A last test drops
 * the areas table to check that sharing throws rather than passing silently.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using Sage.ES.S200c.PowerBI;
using Xunit;

namespace KiwiInstaller.Tests
{
    public class PublicarTests
    {
        [Fact]
        public void DesdeSuInicioLaPaginaSeParaEnElRechazoDeLaDescargaDeInformes()
        {
            Servicios.Ajustes();
            // The areas table is left empty. The page stops at the download step with a single
            // message and stays visible.
            Servicios.TablasSage();
            using (var asistente = new Asistente())
            {
                asistente.IrA("PublicarPowerBI");
                asistente.Siguiente();
                Assert.Single(asistente.Mensajes);
                Assert.False(asistente.Boton("Siguiente").Visible);
                Assert.True(asistente.Boton("Cancelar").Visible);
                Assert.Same(asistente.Pagina("PublicarPowerBI"), asistente.PaginaVisible);
            }
        }

        /// <summary>
        /// The page's steps after the download of the reports, which the licence server refuses.
        /// </summary>
        [Fact]
        public void TrasLaDescargaLosInformesSePublicanYSeCompartenPorArea()
        {
            // The app and administrator credentials the steps sign in with. The app's ID,
            // app-kiwi, shows up below as an Admin App member.
            Servicios.Ajustes(("ClientID", "app-kiwi"), ("ClientSecret", "secreto"), ("TenantID", "inquilino"),
                ("AdmUser", new JObject { ["Name"] = "admin@empresa.example", ["Key"] = "clave" }));
            Servicios.TablasSage("Ventas", "Almacen", "Direccion");
            // A .pbix file named after each S200 report, holding just that name, is written to the
            // temp Dashboards folder before the steps run.
            var informes = ListaDashboards.GetListaS200();
            string carpeta = Path.Combine(Path.GetTempPath(), "KiwiForSage", "Dashboards");
            Directory.CreateDirectory(carpeta);
            foreach (var informe in informes)
                File.WriteAllText(Path.Combine(carpeta, informe.Dashboard + ".pbix"), informe.Dashboard);
            var api = new ApiPowerBi("");
            // KIWI_Ventas already exists with an unrelated viewer. The expected members below lack
            // that viewer, so CrearWorkspace has to reuse the workspace and sharing has to drop
            // members it did not add.
            api.ExecutePostRequest("https://api.powerbi.com/v1.0/myorg/groups", "{name:'KIWI_Ventas'}");
            api.AgregarUsuarioEnWorkspace("antiguo@empresa.example", "Viewer", (string)api.GetWorkspacesIDs()["KIWI_Ventas"]);

            using (var asistente = new Asistente())
            {
                // The Kiwi SQL login is created through the user page before the publishing steps
                // run.
                UsuarioKiwiTests.Crear(asistente, Servicios.Administrador.UserID, Servicios.Administrador.Password);
                var pagina = asistente.Logica<ConfigurationPublicarPowerBI>("PublicarPowerBI");
                // The private fields are filled by reflection, so the steps start from the report
                // list and an API client for the saved client ID without running the page's
                // earlier steps.
                asistente.Poner(pagina, "dws", informes);
                asistente.Poner(pagina, "api", new ApiPowerBi(ConfigurationGetClientID.clientID));
                // The order matters: steps are counted first, workspaces exist before uploads, and
                // uploads happen before sharing. Only the upload takes an argument, false.
                foreach (var paso in new[] { "CalcularSteps", "CrearWorkspace", "SubirDashboardsEnWorkspace", "CompartirDashboards" })
                    asistente.Llamar(pagina, paso, paso == "SubirDashboardsEnWorkspace" ? new object[] { false } : new object[0]);
                Assert.Empty(asistente.Mensajes);
            }

            var grupos = Servicios.PowerBI("/groups");
            // Each workspace must hold exactly the reports whose Workspace equals its name,
            // compared as sorted lists of names.
            foreach (var espacio in informes.GroupBy(i => i.Workspace))
            {
                string id = (string)grupos.Single(g => (string)g["name"] == espacio.Key)["id"];
                Assert.Equal(espacio.Select(i => i.Dashboard).OrderBy(n => n), Servicios.PowerBI($"/groups/{id}/imports").Select(i => (string)i["name"]).OrderBy(n => n));
            }
            // Each entry reads identifier, access right, principal type, sorted. KIWI_Finanzas has
            // no row in the areas table, so only the administrator is a member, without the app.
            var esperados = new Dictionary<string, string[]>
            {
                ["KIWI_Ventas"] = new[] { "admin@empresa.example Admin User", "ana@empresa.example Viewer User", "app-kiwi Admin App" },
                ["KIWI_Almacén"] = new[] { "admin@empresa.example Admin User", "app-kiwi Admin App", "luis@empresa.example Viewer User" },
                ["KIWI_Dirección"] = new[] { "admin@empresa.example Admin User", "ana@empresa.example Viewer User", "app-kiwi Admin App" },
                ["KIWI_Finanzas"] = new[] { "admin@empresa.example Admin User" },
            };
            var ids = api.GetWorkspacesIDs();
            foreach (var esperado in esperados)
                Assert.Equal(esperado.Value, api.GroupUsers((string)ids[esperado.Key]).Select(u => $"{u.identifier} {u.groupUserAccessRight} {u.principalType}").OrderBy(u => u));
        }

        [Fact]
        public void SiNoSePuedenLeerLasAreasCompartirFallaEnLugarDeDarsePorHecho()
        {
            Servicios.Ajustes();
            Servicios.TablasSage();
            // With the areas table gone, reflection wraps the error raised inside
            // CompartirDashboards in a TargetInvocationException.
            Servicios.Sql("DROP TABLE lsysPowerBIAreas");
            using (var asistente = new Asistente())
            {
                var pagina = asistente.Logica<ConfigurationPublicarPowerBI>("PublicarPowerBI");
                Assert.Throws<TargetInvocationException>(() => asistente.Llamar(pagina, "CompartirDashboards"));
            }
        }
    }
}
