/*
 * Publishes report files to Power BI from one wizard page and shares the workspaces they go into.
 * ExecuteOperations downloads the reports and picks a list of report/workspace pairs (dws) from
 * the application name. It then connects ApiPowerBi with the client ID from
 * ConfigurationGetClientID and runs, in order, progress sizing, workspace creation, publishing and
 * member sync, and finally posts an installation record to a REST endpoint. The steps share dws,
 * api, hashWorkspaces (workspace name to ID) and the progress bar. The order matters: dws must be
 * set before the counting and creation steps, and publishing reads the workspace IDs again after
 * the workspaces exist. Member sync compares the connector's users, filtered by area, with each
 * workspace's members. It adds the missing users as viewers, sets the others to "None", and makes
 * sure the app and the admin account have Admin rights.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Net.Http;
using System.Threading;
using System.Windows.Forms;
using AeroWizard;
using KiwiInstaller;
using KiwiInstaller.Clases;
using KiwiInstaller.Properties;
using Newtonsoft.Json;
using Sage.ES.S200c.PowerBI;
using File = System.IO.File;

namespace KiwiInstaller

{
    public class ConfigurationPublicarPowerBI : PageConfigurationBase
    {
        public ConfigurationPublicarPowerBI(WizardPage currentPage) : base(currentPage)
        {
            // Base address for GuardarFechaInstalacion, taken from AppConfig with the API path
            // appended.
            urlAPI = KiwiInstaller.Clases.AppConfig.GetURL() + "/api/kiwiapi/";
            _nfi = new NumberFormatInfo();
            _nfi.NumberDecimalSeparator = ".";
            CurrentPage.Commit += ApplyCommit;
            CurrentPage.Enter += Enter;
        }

        private readonly NumberFormatInfo _nfi;
        private bool _applied;
        private readonly List<RelacionTablas> relaciones = new List<RelacionTablas>();
        /// <summary>
        /// Maps a workspace name to its ID, as returned by api.GetWorkspacesIDs(). The values are
        /// used as strings.
        /// </summary>
        private Hashtable hashWorkspaces;
        private ApiPowerBi api;
        private PowerShellReceiver _powerShellReceiver;
        private PowerShellInvoker _powerShellInvoker;
        /// <summary>
        /// Filled by CalcularSteps from sage.GetUsers(). CompartirDashboards loads its own user
        /// list into a local variable with the same name.
        /// </summary>
        private object usuariosSage;
        private struct Workspace_ID
        {
            public string ID { get; set; }
            public string Workspace { get; set; }

            public Workspace_ID(string iD, string workspace)
            {
                ID = iD;
                Workspace = workspace;
            }
        }

        private struct UsuariosSage
        {
            public string Email;
            public List<string> Areas;

            public UsuariosSage(string email, List<string> areas)
            {
                Email = email;
                Areas = areas;
            }
        }

        private Connector sage = new Connector();
        private string urlAPI = "";

        public override void OnMainPageEvents()
        {
            _powerShellReceiver = new PowerShellReceiver();
            _powerShellInvoker = new PowerShellInvoker(Context);
        }

        /// <summary>
        /// Report/workspace pairs chosen in ExecuteOperations. CalcularSteps, CrearWorkspace,
        /// SubirDashboardsEnWorkspace and CambiarParametros all read this list, so it must be set
        /// before any of them runs.
        /// </summary>
        List<ListaDashboards.Dashboard_Workspace> dws;

        protected override void ExecuteOperations(object sender, WizardPageConfirmEventArgs e)
        {
            // In the shown code the cursor goes back to default only in the failed-connection
            // branch.
            KiwiInstaller.Clases.Utils.CursorWait();
            DescargarComponentes c = new DescargarComponentes();

            try
            {
                string name = sage.GetNameApp();
                AddMessageNewLine("-Descargando informes");
                // SubirDashboardsEnWorkspace later expects each report at
                // %TEMP%\KiwiForSage\Dashboards\<name>.pbix.
                c.GuardarDashboards(name);
                AddMessageNewLine("-Informes descargados");

                // Exact, case-sensitive comparison: any other application name gets the S200 list.
                dws = name.Equals("SageDespachos") ?
                    ListaDashboards.GetListaDespachos() :
                    ListaDashboards.GetListaS200();

                int i = 0;

                // A failed connection sets i to 5, so the loop exits on that first pass, before the
                // 10-second pause. A successful connection breaks too, so the loop body never runs
                // more than once.
                while (true)
                {
                    MainPage.lblInfoProgresbar.Visible = true;
                    MainPage.lblInfoProgresbar.Text = "Conectando con PowerBI";
                    AddMessageNewLine("-Conectando con PowerBI");
                    // Uses the static client ID from the credentials page, which is "" if that
                    // page never passed its check. seHaConectado decides which branch runs.
                    api = new ApiPowerBi(ConfigurationGetClientID.clientID);

                    if (api.seHaConectado)
                    {
                        MainPage.lblInfoProgresbar.Text = "Calculando procesos";
                        CalcularSteps();
                        // If any of the three steps throws, the steps after it are skipped and two
                        // message boxes are shown. The code then still reports the tasks as
                        // finished and stores the admin user.
                        try
                        {
                            AddMessageNewLine("-Creando áreas de trabajo");
                            MainPage.lblInfoProgresbar.Text = "Creando grupos de trabajo";
                            CrearWorkspace();
                            AddMessageNewLine("-Áreas de trabajo creadas");

                            AddMessageNewLine("-Publicando informes");
                            MainPage.lblInfoProgresbar.Text = "Publicando informes";
                            SubirDashboardsEnWorkspace(false);
                            AddMessageNewLine("-Informes publicados");

                            AddMessageNewLine("-Compartiendo informes");
                            MainPage.lblInfoProgresbar.Text = "Compartiendo informes";
                            CompartirDashboards();
                            AddMessageNewLine("-Informes compartidos");
                        }
                        catch (Exception ee)
                        {
                            MessageBox.Show(ee.Message);
                            MessageBox.Show(
                                "No se ha podido ejecutar las acciones sobre la cuenta de power BI.\nPor favor, revisa que tienes los permisos requeridos.");
                        }


                        AddMessageNewLine("-Tareas finalizadas");
                        MainPage.lblInfoProgresbar.Text = "Tareas finalizadas";
                        MainPage.txtClientID.Enabled = false;
                        Connector conn = new Connector();
                        // The admin name and key come from the text boxes and are stored only
                        // after sharing. CompartirDashboards therefore works with whatever admin
                        // user the connector held before this point.
                        Sage.ES.S200c.PowerBI.UserAdmin userme = new Sage.ES.S200c.PowerBI.UserAdmin();
                        userme.Name = MainPage.txtUsuarioPwBI.Text;
                        userme.Key = MainPage.txtPasswprdPwBI.Text;
                        conn.SetAdmUser(userme);
                        CurrentPage.ShowCancel = false;
                        CurrentPage.AllowCancel = false;
                        CurrentPage.ShowNext = true;
                        CurrentPage.AllowBack = false;
                        break;
                    }
                    else
                    {
                        KiwiInstaller.Clases.Utils.CursorDefault();
                        i = 5;
                        MainPage.lblInfoProgresbar.Text =
                            "Se ha producido un error, por favor revisa los pasos anteriores.";
                        CurrentPage.ShowCancel = true;
                        CurrentPage.AllowCancel = true;
                        CurrentPage.ShowNext = false;
                        CurrentPage.AllowBack = true;
                    }
                    // After a failure i is 5, so 6 >= 3 breaks at once. Thread.Sleep is never
                    // reached.
                    i++;
                    if (i >= 3)
                        break;
                    Thread.Sleep(10000);
                }
                // Runs after either connection outcome. If it throws, the outer catch shows the
                // message and leaves only Cancel available.
                this.GuardarFechaInstalacion();
            }
            catch (Exception exc)
            {
                // Catches failures from downloading, list selection or the installation post, then
                // falls through to ApplyComplete.
                MessageBox.Show(exc.Message);
                CurrentPage.ShowCancel = true;
                CurrentPage.AllowCancel = true;
                CurrentPage.ShowNext = false;
            }

            ApplyComplete(sender, e);
        }


        /// <summary>
        /// Sends an empty POST to urlAPI + "PostGuardarFechaInstalacion" with three identifying
        /// headers and ignores the response. The timeout is int.MaxValue milliseconds, so the call
        /// waits for as long as the server takes.
        /// </summary>
        private void GuardarFechaInstalacion()
        {
            var client = new RestSharp.RestClient(urlAPI);
            client.Timeout = int.MaxValue;
            var request = new RestSharp.RestRequest("PostGuardarFechaInstalacion", RestSharp.Method.POST);
            request.AddHeader("CustomerCode", sage.GetCustomerCode());
            request.AddHeader("Version", sage.GetVersion());
            request.AddHeader("TipoProducto", SageIntegrationHelper.GetTipoProducto());
            client.Execute(request);
        }
        
        /// <summary>
        /// Pulls the database and server names out of the connection string and sends them to every
        /// workspace in dws. For example, "Data Source=srv;Initial Catalog=db" gives server "srv"
        /// and BBDD "db". A key must start its segment and is matched case-insensitively. First
        /// throws if a key is missing, and a failure for one workspace is swallowed.
        /// </summary>
        private void CambiarParametros()
        {
            hashWorkspaces = api.GetWorkspacesIDs();

            List<string> conn = sage.ConnectionString().Split(';').ToList();
            string bbdd = conn.First(x => x.ToLower().StartsWith("initial catalog=")).Split('=')[1];
            string server = conn.First(x => x.ToLower().StartsWith("data source=")).Split('=')[1];

            List<Tuple<string, string>> parametros = new List<Tuple<string, string>>();
            parametros.Add(new Tuple<string, string>("BBDD", bbdd));
            parametros.Add(new Tuple<string, string>("Server", server));
            foreach (var workspace in dws)
            {
                try
                {
                    MainPage.lblInfoProgresbar.Text = "Actualizando parametros: " + workspace.Workspace;
                    api.ModificarParametros(hashWorkspaces[workspace.Workspace].ToString(), parametros);
                }
                catch (Exception ee)
                {
                }
            }
        }


        /// <summary>
        /// Keeps entries whose key starts with "KIWI_" and whose rest, after spelling fixes, is in
        /// listaAreas. For example, "KIWI_Almacén" becomes "Almacen". Contains is case-sensitive,
        /// so area names must match exactly after the replacements.
        /// </summary>
        private static List<DictionaryEntry> GetWorkspacesKiwi(Hashtable hashWorkspace, List<string> listaAreas)
        {
            return hashWorkspace.OfType<DictionaryEntry>()
                .Where(x => x.Key.ToString().StartsWith("KIWI_") && listaAreas.Contains(x.Key.ToString().Replace("KIWI_", "")
                    .Replace("Almacén", "Almacen").Replace("Fabricación", "Fabricacion").Replace("PostVenta", "Postventa")
                    .Replace("Dirección", "Direccion"))).ToList();
        }

        /// <summary>
        /// Progress maximum = 2 per distinct workspace (creation and share) + 1 per report (publish).
        /// Example: 5 reports in 3 workspaces → 6 + 5 = 11.
        /// </summary>
        private void CalcularSteps()
        {
            int c = 0;
            c += dws.Select(m => m.Workspace).Distinct().Count() * 2;
            //Subir dashboards
            c += dws.Count();

            // The result is only stored in the field. CompartirDashboards loads the users again on
            // its own.
            usuariosSage = sage.GetUsers();
            MainPage.pbrPublicarBI.Maximum = c;
        }

        /// <summary>
        /// Refreshes the dataset of every workspace ID in hashWorkspaces. Each value is cast to
        /// string in the foreach, so any value that is not a string throws.
        /// </summary>
        private void ActualizarDatos()
        {
            if (api.seHaConectado)
            {
                foreach (string id in hashWorkspaces.Values)
                {
                    api.RefreshDataset(id);
                }
            }
            else if (sage.GetClientID().Equals(""))
            {
                MessageBox.Show("El client ID está vacío en la .dll", "Error");
            }
        }

        /// <summary>
        /// Runs the PowerShell command built from the InstallDataGateway resource and stores its
        /// output text as the tenant ID. A null result throws here.
        /// </summary>
        private void GetTenantID()
        {
            _powerShellInvoker.SetCommand(new InstallDataGateway(Resources.InstallDataGatewayPowerBI));
            object result = _powerShellInvoker.ExecuteCommand();
            sage.SetTenantID(result.ToString());
            sage.SetTenantID(result.ToString());
        }

        /// <summary>
        /// Hands the connector's connection string and the current name-to-ID map to the API, so
        /// hashWorkspaces must already be filled.
        /// </summary>
        private void CambiarOrigenDeDatos()
        {
            api.configureDatagateways(sage.ConnectionString(), hashWorkspaces);
        }

        /// <summary>
        /// One catch covers the whole loop, so an exception in one area stops all remaining areas
        /// and goes on to the caller, which shows it.
        /// </summary>
        private void CompartirDashboards()
        {

            try
            {
                ///Obtenemos los usuarios
                Connector conn = new Connector();
                // Uses its own ApiPowerBi built with an empty client ID, not the api field.
                // Reading the workspace IDs here includes the workspaces created earlier in this
                // run.
                ApiPowerBi api = new ApiPowerBi("");
                List<User> usuariosSage = conn.GetUsers();
                Sage.ES.S200c.PowerBI.UserAdmin userAdm = conn.GetAdmUser();

                List<string> areas = GetListaAreas();

                // Runs once for each KIWI_ workspace whose area appears in lsysPowerBIAreas and
                // adds one to the progress bar for each. CalcularSteps counts one share step for
                // each distinct workspace in dws.
                foreach (DictionaryEntry area in GetWorkspacesKiwi(api.GetWorkspacesIDs(), areas))
                {
                    AddMessageNewLine(string.Format("\tCompartiendo el área: {0}", area.Key));

                    
                    //Obtenemos los usuarios de la cuenta de power BI
                    List<JsonClassesForPowerBi.User> usuariosWorkspace = api.GroupUsers(area.Value.ToString());


                    //Obtenemos los usuarios correspondientes al área actual
                    List<User> usuariosSageArea = GetUsuariosSagePorArea(usuariosSage, area);


                    //Obtenemos todos los usuarios de Power BI, que no existen en Sage, para eliminarlos
                    List<JsonClassesForPowerBi.User> usuariosQueEliminar = GetUsuariosParaEliminar(userAdm,
                        usuariosWorkspace.Where(m => m.principalType.Equals("User")).ToList(), usuariosSageArea);

                    //Obtenemos los usuarios que hay que agregar como visualizadores al área (workspace)
                    List<User> usuariosParaAgregar = GetUsuariosParaAgregar(userAdm,
                        usuariosWorkspace.Where(m => m.principalType.Equals("User")).ToList(), usuariosSageArea);

                    //Comprobamos si el cliente ha creado ya una aplicacion con nuestro ID
                    bool existeClientId = usuariosWorkspace.Where(m => m.principalType.Equals("App")).Select(m => m.identifier)
                            .ToList().Count > 0;
                    // The app is added as Admin only when the workspace has no App member at all.
                    // existeClientId is then true, so the later check on the same flag does not
                    // add it a second time.
                    if (!existeClientId)
                    {
                        //Si no, agregamos la aplicacion creada en nuestra cuenta en este área como administrador
                        AgregaAplicacionAdmin(api, area,
                            SageIntegrationHelper.GetClientId());
                        existeClientId = true;
                    }

                    //Comprobamos si la cuenta personal de power Bi está agregada en estas áreas como administrador
                    if (usuariosWorkspace.Where(m => m.principalType.Equals("User") && m.emailAddress.ToLower()
                            .Equals(userAdm.Name.ToLower())).ToList().Count > 0)
                    {
                        //Si está, vemos si hay que modificar los permisos
                        if (!(usuariosWorkspace.Where(m => m.principalType.Equals("User") && m.emailAddress.ToLower()
                                .Equals(userAdm.Name.ToLower()) && m.groupUserAccessRight.Equals("Admin")).ToList().Count > 0))
                            //Si hay que modificarlos, modificamos los permisos del usuario como administrador
                            ModificarPermisosUsuarioAdministrador(api, area, userAdm);
                    }
                    else
                    {
                        //Si no está, lo agregamos como administrador
                        AgregaUsuarioAdministrador(api, area, userAdm);
                    }
                    //Comprobamos si el cliente ha creado ya una aplicacion con nuestro ID
                    if (!existeClientId)
                    {
                        //Si no, agregamos la aplicacion creada en nuestra cuenta en este área como administrador
                        AgregaAplicacionAdmin(api, area, SageIntegrationHelper.GetClientId());
                    }

                    //Eliminamos los usuarios que no están asignados en esta área
                    EliminarUsuarios(api, area, usuariosQueEliminar);

                    //Agregamos los usuarios de Sage que faltan en el área
                    AgregaUsuariosComoVisor(api, area, usuariosParaAgregar);

                    // One progress step for each shared area.
                    MainPage.pbrPublicarBI.Increment(1);
                }
            }
            catch (Exception)
            {
                // Rethrows with the original stack, so ExecuteOperations' inner catch shows the
                // message.
                throw;
            }
        }

        /// <summary>
        /// Adds every given user to the workspace with the "Viewer" right, one API call per user.
        /// </summary>
        private static void AgregaUsuariosComoVisor(ApiPowerBi apiPowerBi, DictionaryEntry area, List<User> usuariosSageArea)
        {
            foreach (User userSage in usuariosSageArea)
            {
                apiPowerBi.AgregarUsuarioEnWorkspace(userSage.Email, "Viewer",
                    area.Value.ToString());
            }
        }

        private static void AgregaAplicacionAdmin(ApiPowerBi apiPowerBi, DictionaryEntry area,
            string clientId)
        {
            apiPowerBi.AgregarAplicacionEnWorkspace(clientId, "Admin", area.Value.ToString());
        }

        private static void ModificarPermisosUsuarioAdministrador(ApiPowerBi apiPowerBi, DictionaryEntry area, Sage.ES.S200c.PowerBI.UserAdmin userAdm)
        {
            apiPowerBi.ModificarUsuarioEnWorkspace(userAdm.Name, "Admin", area.Value.ToString());
        }

        private static void AgregaUsuarioAdministrador(ApiPowerBi apiPowerBi, DictionaryEntry area, Sage.ES.S200c.PowerBI.UserAdmin userAdm)
        {
            apiPowerBi.AgregarUsuarioEnWorkspace(userAdm.Name, "Admin", area.Value.ToString());
        }

        /// <summary>
        /// Returns area users whose email matches no workspace user (ignoring case) and who are not
        /// the admin. For example, area {a@x, b@x}, workspace {A@x} gives b@x.
        /// </summary>
        private static List<User> GetUsuariosParaAgregar(Sage.ES.S200c.PowerBI.UserAdmin userAdm, List<JsonClassesForPowerBi.User> usuariosWorkspace,
            List<User> usuariosSageArea)
        {
            return usuariosSageArea.Where(m => usuariosWorkspace.All(u => !u.emailAddress.Equals(m.Email, StringComparison.OrdinalIgnoreCase)) &&
                                               !m.Email.ToLower().Equals(userAdm.Name.ToLower())).ToList();
        }

        /// <summary>
        /// Removal is done by setting the user's right to "None" through the same add call.
        /// </summary>
        private static void EliminarUsuarios(ApiPowerBi apiPowerBi, DictionaryEntry area, List<JsonClassesForPowerBi.User> usuariosEliminables)
        {
            foreach (JsonClassesForPowerBi.User user in usuariosEliminables)
            {
                apiPowerBi.AgregarUsuarioEnWorkspace(user.emailAddress, "None",
                    area.Value.ToString());
            }
        }

        /// <summary>
        /// Returns workspace users whose email matches no area user and who are not the admin. For
        /// example, workspace {A@x, c@x}, area {a@x} gives c@x. The admin is never removed.
        /// </summary>
        private static List<JsonClassesForPowerBi.User> GetUsuariosParaEliminar(Sage.ES.S200c.PowerBI.UserAdmin userAdm, List<JsonClassesForPowerBi.User> usuariosWorkspace, List<User> usuariosSageArea)
        {
            return usuariosWorkspace
                .Where(m => !usuariosSageArea.Any(u => u.Email.Equals(m.emailAddress, StringComparison.OrdinalIgnoreCase)) &&
                            !m.emailAddress.Equals(userAdm.Name, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        /// <summary>
        /// Uses the same replacements as GetWorkspacesKiwi. Both must stay the same, or workspaces
        /// and users stop matching.
        /// </summary>
        private static List<User> GetUsuariosSagePorArea(List<User> usuariosSage, DictionaryEntry area)
        {
            return usuariosSage.Where(x => x.Areas.Contains(area.Key.ToString().Replace("KIWI_", "")
                .Replace("Almacén", "Almacen").Replace("Fabricación", "Fabricacion").Replace("PostVenta", "Postventa")
                .Replace("Dirección", "Direccion"))).ToList();
        }
        
        /// <summary>
        /// Reads the single column of lsysPowerBIAreas and turns each value into text.
        /// </summary>
        private static List<string> GetListaAreas()
        {
            var kiwi = new KiwiInstaller.DataAccess.Kiwi();
            List<object> valores = kiwi.SQL1Col("select sysPowerBIArea from lsysPowerBIAreas");
            return valores.ConvertAll(o => o.ToString());
        }
        
        private void SubirDashboardsEnWorkspace(bool republicar)
        {
            // Read again after CrearWorkspace so that the newly created workspaces have IDs here.
            hashWorkspaces = api.GetWorkspacesIDs();



            foreach (var dashboardWorkspace in dws)
            {

                AddMessageNewLine("\t-Publicando " + dashboardWorkspace.Dashboard);
                // For example, report "Ventas" maps to %TEMP%\KiwiForSage\Dashboards\Ventas.pbix.
                string fichero = Path.Combine(Path.GetTempPath(),
                                     "KiwiForSage\\Dashboards\\") + dashboardWorkspace.Dashboard + ".pbix";

                try
                {
                    // When true, the existing report in the workspace is overwritten instead of
                    // being published again.
                    if (republicar)
                    {
                        MainPage.lblInfoProgresbar.Text = "Republicando informes: " + dashboardWorkspace.Dashboard;
                        api.OverwritePBIX(fichero, dashboardWorkspace.Dashboard, hashWorkspaces[dashboardWorkspace.Workspace].ToString());
                    }
                    else
                    {
                        MainPage.lblInfoProgresbar.Text = "Publicando informes: " + dashboardWorkspace.Dashboard;
                        api.PublicarDashboard(fichero, dashboardWorkspace.Dashboard,
                            hashWorkspaces[dashboardWorkspace.Workspace].ToString());
                    }
                }
                catch (Exception e)
                {
                    // Shown for any publish failure. A workspace missing from the map gives null,
                    // and its ToString throws into this catch.
                    MessageBox.Show("No se ha publicado el informe " + dashboardWorkspace.Dashboard
                        + ". No se ha podido encontrar el area de trabajo " + dashboardWorkspace.Workspace + ".");
                }



                // Incremented even when the report failed, so the bar still reaches its maximum.
                MainPage.pbrPublicarBI.Increment(1);
            }
        }

        private void CrearWorkspace()
        {
            // Distinct workspace names in the order they first appear, one POST each to the groups
            // endpoint.
            List<string> areas = dws.Select(x => x.Workspace).GroupBy(x => x).Select(x => x.First()).ToList();
            string url = "https://api.powerbi.com/v1.0/myorg/groups";

            try
            {
                foreach (string area in areas)
                {
                    AddMessageNewLine("\t-Creando " + area);
                    string json = "{name:'" + area + "'}";
                    // If a creation throws, the workspaces after it are not created, and the
                    // exception goes to ExecuteOperations' inner catch.
                    api.ExecutePostRequest(url, json);
                    MainPage.pbrPublicarBI.Increment(1);
                }
            }
            catch (Exception ee)
            {
                throw ee;
            }
        }

        /// <summary>
        /// Ignored while _applied is true. Otherwise it runs the pre-action and queues
        /// ExecuteOperations on the UI thread after this handler returns.
        /// </summary>
        protected override void ApplyCommit(object sender, WizardPageConfirmEventArgs e)
        {
            if (!_applied)
            {
                MainPage.ConfigurationOnPagePreAction(CurrentPage, e);
                MainPage.BeginInvoke(new InvokeDelegate(ExecuteOperations), sender, e);
            }
        }

        /// <summary>
        /// Puts the new line in front of the existing text, so the newest message is at the top.
        /// For example, "\n-A" plus "-B" gives "\n-B\n-A". Refresh repaints the label at once.
        /// </summary>
        private int AddMessageNewLine(string info)
        {
            MainPage.lblPublicarPageOutput.Text = string.Format("\n{0}{1}", info,
                MainPage.lblPublicarPageOutput.Text);
            MainPage.lblPublicarPageOutput.Refresh();

            return info.Length;
        }

        /// <summary>
        /// Inserts the text at startIndex in the init label. An index greater than the text length
        /// throws.
        /// </summary>
        private void AddMessage(int startIndex, string info)
        {
            MainPage.lblInitPageOutput.Text = MainPage.lblInitPageOutput.Text.Insert(startIndex, info);
            MainPage.lblInitPageOutput.Refresh();
        }

        /// <summary>
        /// Marks the page as applied no matter how the run ended and reports the result as false.
        /// </summary>
        protected override void ApplyComplete(object sender, WizardPageConfirmEventArgs e)
        {

            MainPage.ConfigurationOnPagePostAction(CurrentPage, false);
            CurrentPage.AllowCancel = true;
            _applied = true;
            MainPage.LimpiarRam();
        }

        /// <summary>
        /// Next is shown again and the status label cleared on every entry. After a finished run,
        /// the progress bar goes back to 0 and _applied is cleared so that Commit runs again.
        /// </summary>
        private void Enter(object sender, EventArgs e)
        {
            CurrentPage.ShowNext = true;
            MainPage.lblInfoProgresbar.Text = "";
            if (_applied)
            {
                CurrentPage.AllowCancel = true;
                _applied = false;
                MainPage.pbrPublicarBI.Visible = true;
                MainPage.pbrPublicarBI.Value = 0;
            }
        }
    }
}
