/*
 * Runs the wizard step that sets up a SQL Server account for the product. On Commit it checks the
 * administrator credentials typed on the main page. It then uses them to create the `Kiwi` server
 * login, a matching user in the database named by the connector's connection string, and schema
 * permissions for that user, opening and closing a separate connection for each step. `_applied`
 * ties the page events together: `ApplyComplete` sets it so a repeated Commit does nothing, and
 * `Enter` clears it and unlocks the credential fields. The class also holds helpers that write an
 * AES-encrypted credentials file and read `Initial Catalog` out of a connection string.
 */
using AeroWizard;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace KiwiInstaller
{
    public class ConfigurationCrearUsuarioKiwi : PageConfigurationBase
    {
        readonly NumberFormatInfo _nfi;
        /// <summary>
        /// Set by ApplyComplete and cleared by Enter. While it is true, ApplyCommit skips the whole
        /// create-login sequence.
        /// </summary>
        bool _applied;
        /// <summary>
        /// Holds the administrator credentials from the last attempt that passed validation. They
        /// are static, so other code can read them without an instance of this page.
        /// </summary>
        public static string User;
        public static string Pass; // Variable para guardar la contraseña

        List<RelacionTablas> relaciones = new List<RelacionTablas>();

        /// <summary>
        /// Subscribes to the page's Commit and Enter events. Context is not set here, so MainPage
        /// is usable only once the base property has been assigned.
        /// </summary>
        public ConfigurationCrearUsuarioKiwi(WizardPage currentPage) : base(currentPage)
        {
            _nfi = new NumberFormatInfo();
            _nfi.NumberDecimalSeparator = ".";

            // Eventos de la página
            CurrentPage.Commit += ApplyCommit;
            CurrentPage.Enter += Enter;
        }

        /// <summary>
        /// Eventos de la página principal
        /// </summary>
        /// 


        public override void OnMainPageEvents()
        {

        }

        protected override void ExecuteOperations(object sender, WizardPageConfirmEventArgs e)
        {

            // Goes on only when the user name is not empty and a test connection with the typed
            // credentials succeeds.
            if (MainPage.textBoxUsuarioSql.Text == "" || MainPage.textBoxUsuarioSql.Text == "" || !ConnectionManager.TestConnection(MainPage.textBoxUsuarioSql.Text, MainPage.textBoxPasswordSql.Text))
            {
                System.Windows.Forms.MessageBox.Show("Por favor, asegúrese de poner correctamente los credenciales del administrador de SQL.");
                MainPage.textBoxUsuarioSql.Enabled = true;
                MainPage.textBoxPasswordSql.Enabled = true;
                MainPage.textBoxUsuarioSql.ReadOnly = false;
                MainPage.textBoxPasswordSql.ReadOnly = false;
                // Reopens the page and returns before ApplyComplete, so `_applied` stays false and
                // the next Commit tries again.
                CurrentPage.AllowNext = true;
                MainPage.ConfigurationOnPagePostAction(CurrentPage, false);
                return;
            }


            try
            {

                // Stored before the creation steps run, so User and Pass keep these values even if
                // a step then throws.
                User = MainPage.textBoxUsuarioSql.Text;
                Pass = MainPage.textBoxPasswordSql.Text;
                // Crear usuario y login para Kiwi en SQL Server
                CrearUsuarioKiwi(User, Pass);

                // Locks the fields only after every creation step has succeeded, so the shown
                // credentials are the ones the login was created with.
                MainPage.textBoxUsuarioSql.Enabled = false;
                MainPage.textBoxPasswordSql.Enabled = false;
                MainPage.textBoxUsuarioSql.ReadOnly = true;
                MainPage.textBoxPasswordSql.ReadOnly = true;
                MainPage.lbl_UserKiwi.Visible = true;

            }
            catch (Exception exception)
            {
                // Queued onto the UI thread with BeginInvoke. SetMessage shows the wrapper message
                // in the label and the inner exception's message in the error provider, which for
                // failures from the Crear methods is the original SQL or runtime message.
                MainPage.BeginInvoke(new InvokeError(SetMessage), new object[] { MainPage.lblInitPageOutput, exception, true });
                CurrentPage.ShowCancel = true;
                CurrentPage.AllowCancel = true;
                CurrentPage.ShowNext = false;
            }

            // Reached both on success and after a caught exception, so in either case the page is
            // marked applied.
            ApplyComplete(sender, e);
        }

        protected override void ApplyCommit(object sender, WizardPageConfirmEventArgs e)
        {
            if (!_applied)
            {
                MainPage.ConfigurationOnPagePreAction(CurrentPage, e);
                // BeginInvoke queues ExecuteOperations on the form's message loop, so it runs
                // after this Commit handler has returned.
                MainPage.BeginInvoke(new InvokeDelegate(ExecuteOperations), new object[] { sender, e });
            }
        }

        /// <summary>
        /// Prepends a newline and the text to the label and returns the text's length without the
        /// newline. For example, with "OK" and a label holding "abc", the label becomes "\nOKabc"
        /// and the method returns 2.
        /// </summary>
        private int AddMessageNewLine(string info)
        {
            MainPage.lblInitPageOutput.Text = $"\n{info}{MainPage.lblInitPageOutput.Text}";
            MainPage.lblInitPageOutput.Refresh();

            // Tamaño de la linea agregada
            return info.Length;
        }

        /// <summary>
        /// String.Insert throws ArgumentOutOfRangeException when startIndex is past the label's
        /// current text length.
        /// </summary>
        private void AddMessage(int startIndex, string info)
        {
            MainPage.lblInitPageOutput.Text = MainPage.lblInitPageOutput.Text.Insert(startIndex, info);
            MainPage.lblInitPageOutput.Refresh();
        }

        /// <summary>
        /// Ends the commit whatever its outcome: it reports the post action with false, allows
        /// Cancel, sets `_applied` and calls MainPage.LimpiarRam.
        /// </summary>
        protected override void ApplyComplete(object sender, WizardPageConfirmEventArgs e)
        {
            MainPage.ConfigurationOnPagePostAction(CurrentPage, false);
            CurrentPage.AllowCancel = true;
            _applied = true;
            MainPage.LimpiarRam();
        }

        /// <summary>
        /// When the user returns to a page already applied, this clears `_applied` and unlocks the
        /// credential fields so a new Commit runs the whole sequence again.
        /// </summary>
        private void Enter(object sender, EventArgs e)
        {
            if (_applied)
            {
                CurrentPage.AllowCancel = true;
                _applied = false;
                MainPage.textBoxUsuarioSql.Enabled = true;
                MainPage.textBoxPasswordSql.Enabled = true;
                MainPage.textBoxUsuarioSql.ReadOnly = false;
                MainPage.textBoxPasswordSql.ReadOnly = false;
            }
        }

        /// <summary>
        /// The order matters: CREATE USER ... FOR LOGIN needs the login to exist, and the GRANTs
        /// need the database user. An exception in one step stops the steps after it.
        /// </summary>
        private void CrearUsuarioKiwi(string user, string pass)
        {
            CrearLoginKiwi(user, pass);
            CrearUsuarioKiwiEnBbdd(user, pass);
            DarPermisosUsuarioKiwi(user, pass);
        }

        private void CrearLoginKiwi(string user, string pass)
        {
            try
            {
                // IF NOT EXISTS makes the statement repeatable. A SQL login (type 'S') that
                // already has this name is left as it is, with its existing password.
                string sql = "IF NOT EXISTS (SELECT name FROM sys.server_principals WHERE type = 'S' AND name = 'Kiwi') " +
                     "CREATE LOGIN Kiwi WITH PASSWORD = '" + GenerarContraseña() + "';";

                // Opens a connection with the administrator credentials. The finally block closes
                // it through ConnectionManager.CloseConnection whether or not the command
                // succeeds.
                SqlConnection conexion = ConnectionManager.OpenConnection(user, pass);

                using (SqlCommand command = new SqlCommand(sql, conexion))
                {
                    command.ExecuteNonQuery();
                }
            }
            catch (SqlException ex)
            {
                // SqlException is caught first so database errors get their own prefix. Both
                // catches keep the original exception as InnerException.
                throw new Exception("Error de SQL: " + ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new Exception("Ocurrió un error: " + ex.Message, ex);
            }
            finally
            {
                ConnectionManager.CloseConnection();
            }
        }

        private void CrearUsuarioKiwiEnBbdd(string user, string pass)
        {
            try
            {

                SqlConnection conexion = ConnectionManager.OpenConnection(user, pass);

                // Aquí el código para crear el usuario usando la conexión abierta        
                Sage.ES.S200c.PowerBI.Connector SageConnector200 = new Sage.ES.S200c.PowerBI.Connector();
                // The target database comes from `Initial Catalog` in the connector's connection
                // string. If that key is missing, the fallback text from ObtenerInitialCatalog is
                // used as the database name.
                string catalogoInicial = ObtenerInitialCatalog(SageConnector200.ConnectionString());

                // Doubling every ']' keeps the name a single bracketed identifier. USE and CREATE
                // USER go in one batch, so the user is created in that database and not in the
                // login's default one.
                string sql = "USE [" + catalogoInicial.Replace("]", "]]") + "]; " +
                             "IF NOT EXISTS (SELECT name FROM sys.database_principals WHERE type IN ('S', 'U') AND name = 'Kiwi') CREATE USER Kiwi FOR LOGIN Kiwi;";


                using (SqlCommand command = new SqlCommand(sql, conexion))
                {
                    command.ExecuteNonQuery();
                }


            }
            catch (SqlException ex)
            {
                throw new Exception("Error de SQL: " + ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new Exception("Ocurrió un error: " + ex.Message, ex);
            }
            finally
            {
                // Asegúrate de cerrar la conexión al final
                ConnectionManager.CloseConnection();

            }
        }

        private void DarPermisosUsuarioKiwi(string user, string pass)
        {
            try
            {

                SqlConnection conexion = ConnectionManager.OpenConnection(user, pass);
                // Aquí el código para crear el usuario usando la conexión abierta
                Sage.ES.S200c.PowerBI.Connector SageConnector200 = new Sage.ES.S200c.PowerBI.Connector();
                string catalogoInicial = ObtenerInitialCatalog(SageConnector200.ConnectionString());

                // Each string runs as its own batch on the same connection. The database context
                // set by the USE batch stays on the connection, so the following GRANTs apply in
                // that database.
                string[] commands = new string[]
                {
                      "USE [" + catalogoInicial.Replace("]", "]]") + "]; ",
                      "GRANT SELECT, INSERT, UPDATE, DELETE, ALTER ON SCHEMA::dbo TO Kiwi;",
                      "GRANT CREATE TABLE TO Kiwi;",
                };

                foreach (string command in commands)
                {
                    using (SqlCommand sqlCommand = new SqlCommand(command, conexion))
                    {
                        sqlCommand.ExecuteNonQuery();
                    }
                }

                Console.WriteLine("Usuario creado exitosamente.");
            }
            catch (SqlException ex)
            {
                throw new Exception("Error de SQL: " + ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new Exception("Ocurrió un error: " + ex.Message, ex);
            }
            finally
            {
                // Asegúrate de cerrar la conexión al final
                ConnectionManager.CloseConnection();

            }
        }

        /// <summary>
        /// Builds
        /// `&lt;Conexion&gt;&lt;UsuarioSQL&gt;Kiwi&lt;/UsuarioSQL&gt;&lt;Contraseña&gt;…&lt;/Contraseña&gt;&lt;/Conexion&gt;`
        /// in memory and writes it encrypted to Kiwi.dll under the common application data folder.
        /// The password written here is the one from GenerarContraseña, with apostrophes already
        /// doubled.
        /// </summary>
        private void GuardarCredenciales()
        {
            var DllPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Sage\SagePowerBI\Kiwi.dll");

            using (var memoryStream = new MemoryStream())
            {
                // The XmlWriter is disposed before ToArray is called, so all of its buffered
                // output is already in the memory stream.
                using (var settings = XmlWriter.Create(memoryStream))
                {
                    settings.WriteStartDocument();
                    settings.WriteStartElement("Conexion");
                    settings.WriteElementString("UsuarioSQL", "Kiwi");
                    settings.WriteElementString("Contraseña", GenerarContraseña());
                    settings.WriteEndElement();
                    settings.WriteEndDocument();
                }

                // Cifrar el contenido XML y guardarlo en el archivo especificado
                CifrarArchivo(DllPath, memoryStream.ToArray());
            }
        }

        /// <summary>
        /// Each call asks Clases.Utils again. For example, a generated value a'b comes back as
        /// a''b.
        /// </summary>
        private string GenerarContraseña()
        {
            // La misma contraseña con la que ConnectionManager.openKiwi abre la conexión de Kiwi;
            // cualquier apóstrofo (') se sustituye por dos ('') para la sentencia SQL
            return Clases.Utils.GenerarContraseña().Replace("'", "''");
        }

        /// <summary>
        /// Cifra un contenido y lo escribe en un archivo
        /// </summary>
        private void CifrarArchivo(string path, byte[] content)
        {
            // Aes only accepts 16-, 24- or 32-byte keys, so the UTF-8 byte length of the key
            // string must be one of those or the Key setter throws. A new random IV is generated
            // on each call.
            using (Aes aes = Aes.Create())
            {
                // Establece la clave y la inicialización de la clave
                aes.Key = Encoding.UTF8.GetBytes("REPLACE_WITH_24_BYTE_KEY");
                aes.GenerateIV();
                aes.Padding = PaddingMode.PKCS7;
                aes.Mode = CipherMode.CBC;

                // Create encryptor
                ICryptoTransform encryptor = aes.CreateEncryptor(aes.Key, aes.IV);

                // Encrypt the content of the MemoryStream
                using (MemoryStream msEncrypt = new MemoryStream())
                {
                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        csEncrypt.Write(content, 0, content.Length);
                        // FlushFinalBlock writes the PKCS7-padded last block, so msEncrypt holds
                        // the complete ciphertext before it is copied.
                        csEncrypt.FlushFinalBlock();
                        // Write the encrypted data to the file (prepend with IV)
                        using (var combinedStream = new MemoryStream(aes.IV.Length + msEncrypt.ToArray().Length))
                        {
                            combinedStream.Write(aes.IV, 0, aes.IV.Length);
                            msEncrypt.WriteTo(combinedStream);
                            string encryptedContent = Convert.ToBase64String(combinedStream.ToArray());
                            // WriteAllText creates the file or overwrites an existing one.
                            File.WriteAllText(path, encryptedContent);
                        }


                    }
                }
            }
        }

        private static string EncryptString(string text)
        {
            // The same key-length rule applies: the string's UTF-8 bytes must number 16, 24 or 32.
            byte[] key = Encoding.UTF8.GetBytes("REPLACE_WITH_32_BYTE_ENCRYPT_KEY"); // Reemplaza con tu propia clave de cifrado

            using (Aes aesAlg = Aes.Create())
            {
                // Uses the random IV that Aes.Create generates, with the default CBC mode and
                // PKCS7 padding. The StreamWriter encodes the text as UTF-8.
                using (ICryptoTransform encryptor = aesAlg.CreateEncryptor(key, aesAlg.IV))
                {
                    using (MemoryStream msEncrypt = new MemoryStream())
                    {
                        using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                        using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                        {
                            swEncrypt.Write(text);
                        }

                        // Read only after the using block has disposed the writer and
                        // CryptoStream, which flushes the final block. ToArray still works on the
                        // closed MemoryStream.
                        byte[] iv = aesAlg.IV;
                        byte[] encryptedContent = msEncrypt.ToArray();

                        // Combina el IV con el contenido cifrado
                        byte[] combinedBytes = new byte[iv.Length + encryptedContent.Length];
                        Buffer.BlockCopy(iv, 0, combinedBytes, 0, iv.Length);
                        Buffer.BlockCopy(encryptedContent, 0, combinedBytes, iv.Length, encryptedContent.Length);

                        return Convert.ToBase64String(combinedBytes);
                    }
                }
            }
        }
        // Método que reutilizas para obtener el Initial Catalog de la cadena de conexión
        private static string ObtenerInitialCatalog(string cadenaConexion)
        {
            // Splits the string on ';' and matches a trimmed part that starts with exactly
            // "Initial Catalog=", so the match is case- and spacing-sensitive. For example,
            // "Server=x; Initial Catalog=Ventas" gives "Ventas".
            string[] parametros = cadenaConexion.Split(';');
            foreach (string parametro in parametros)
            {
                if (parametro.Trim().StartsWith("Initial Catalog="))
                {
                    string[] componentes = parametro.Split('=');
                    // A value that itself contains '=' splits into more than two parts and is
                    // skipped.
                    if (componentes.Length == 2)
                    {
                        return componentes[1];
                    }
                }
            }
            // Returned as if it were a catalog name, so callers get this text back and not null.
            return "No se encontró Initial Catalog";
        }


    }
}
