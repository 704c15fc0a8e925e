// Stand-in for the SQL Server that holds the Sage database (no SQL Server runs here). It keeps the
// logins (the administrator's and each that CREATE LOGIN adds), and per database its users
// (CREATE USER ... FOR LOGIN) and their grants (GRANT ... TO); sys.server_principals and
// sys.database_principals list them. Any other SQL goes to SQLite, one in-memory database a
// catalog. A login that is not the administrator needs a user in its database and a grant for
// each kind of statement it runs.
// Usage: dotnet ServidorSql.dll PORT ADMIN_LOGIN ADMIN_PASSWORD
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace ServidorSql
{
    /// <summary>
    /// Logins are checked against plain text passwords kept in memory, and all state is lost when
    /// the process ends; SQL Server keeps logins and databases on disk.
    /// </summary>
    public static class Program
    {
        private sealed class Catalogo
        {
            public readonly SqliteConnection Sqlite = new SqliteConnection("Data Source=:memory:");
            public readonly HashSet<string> Usuarios = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            public readonly Dictionary<string, HashSet<string>> Permisos = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);
        }

        private sealed class Sesion
        {
            public string Login, BaseDatos = "master";
            public bool Admin;
        }

        private const RegexOptions Opciones = RegexOptions.IgnoreCase | RegexOptions.Singleline;
        private static readonly object cerrojo = new object();
        private static readonly Dictionary<string, string> logins = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, Catalogo> catalogos = new Dictionary<string, Catalogo>(StringComparer.OrdinalIgnoreCase);
        private static string administrador;

        public static void Main(string[] args)
        {
            administrador = args[1];
            logins[administrador] = args[2];
            var escucha = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            escucha.Start();
            Console.WriteLine($"Servidor SQL en 127.0.0.1,{args[0]}");
            while (true)
            {
                var cliente = escucha.AcceptTcpClient();
                new Thread(() => Atender(cliente)) { IsBackground = true }.Start();
            }
        }

        private static void Atender(TcpClient cliente)
        {
            using (cliente)
            {
                var tds = new Tds(cliente.GetStream());
                Sesion sesion = null;
                try
                {
                    for (var mensaje = tds.Leer(); mensaje != null; mensaje = tds.Leer())
                    {
                        lock (cerrojo)
                        {
                            var (tipo, datos) = mensaje.Value;
                            if (tipo == Tds.Prelogin)
                                tds.RespuestaPrelogin();
                            else if (tipo == Tds.Login7)
                                sesion = Login(tds, datos);
                            else if (sesion == null)
                                return;
                            else if (tipo == Tds.SqlBatch)
                                Lote(tds, sesion, Encoding.Unicode.GetString(datos, BitConverter.ToInt32(datos, 0), datos.Length - BitConverter.ToInt32(datos, 0)), null, 0xFD);
                            else if (tipo == Tds.Rpc)
                                Procedimiento(tds, sesion, datos);
                            else if (tipo == Tds.Attention)
                                tds.Fin(Tds.DoneAttention, -1);
                            else
                                return;
                        }
                        tds.Enviar();
                    }
                }
                catch (System.IO.IOException)
                {
                }
            }
        }

        private static Sesion Login(Tds tds, byte[] datos)
        {
            string Campo(int posicion, bool clave = false)
            {
                int inicio = BitConverter.ToUInt16(datos, posicion), largo = BitConverter.ToUInt16(datos, posicion + 2) * 2;
                var bytes = datos.Skip(inicio).Take(largo).ToArray();
                if (clave)
                    bytes = bytes.Select(b => (byte)(b ^ 0xA5)).Select(b => (byte)(b << 4 | b >> 4)).ToArray();
                return Encoding.Unicode.GetString(bytes);
            }
            string login = Campo(40), clave = Campo(44, true), baseDatos = Campo(68);
            if (!logins.TryGetValue(login, out string esperada) || esperada != clave)
            {
                tds.Error(18456, $"Login failed for user '{login}'.", 14);
                tds.Fin(Tds.DoneError, -1);
                return null;
            }
            var sesion = new Sesion { Login = login, Admin = login.Equals(administrador, StringComparison.OrdinalIgnoreCase) };
            // An empty database name in LOGIN7 leaves the session in master. SQL Server would open
            // the login's default database, which CREATE LOGIN here cannot set because only WITH
            // PASSWORD is accepted.
            if (baseDatos != "" && !Entrar(sesion, baseDatos))
            {
                tds.Error(4060, $"Cannot open database \"{baseDatos}\" requested by the login. The login failed.", 11);
                tds.Fin(Tds.DoneError, -1);
                return null;
            }
            tds.CambioBaseDatos(sesion.BaseDatos, "master");
            tds.AceptarLogin();
            tds.Fin(0, -1);
            return sesion;
        }

        private static bool Entrar(Sesion sesion, string baseDatos)
        {
            // Access needs a user whose name equals the login's name. SQL Server instead maps the
            // login to its user through CREATE USER ... FOR LOGIN, whatever that user is called.
            if (!sesion.Admin && !Abrir(baseDatos).Usuarios.Contains(sesion.Login))
                return false;
            sesion.BaseDatos = baseDatos;
            return true;
        }

        /// <summary>
        /// Any name opens a catalog, created empty in memory on first use. SQL Server refuses a
        /// database that CREATE DATABASE has not made.
        /// </summary>
        private static Catalogo Abrir(string nombre)
        {
            if (!catalogos.TryGetValue(nombre, out var catalogo))
            {
                catalogos[nombre] = catalogo = new Catalogo();
                catalogo.Sqlite.Open();
            }
            return catalogo;
        }

        /// <summary>
        /// A remote procedure call of sp_executesql: the statement, the parameters' declaration and
        /// the parameters' values, of the types nvarchar, varchar, int, float and bit.
        /// </summary>
        private static void Procedimiento(Tds tds, Sesion sesion, byte[] datos)
        {
            int p = BitConverter.ToInt32(datos, 0);
            int nombre = BitConverter.ToUInt16(datos, p);
            p += nombre == 0xFFFF ? 4 : 2 + 2 * nombre;
            p += 2;
            var valores = new List<(string, object)>();
            while (p < datos.Length)
            {
                string parametro = Encoding.Unicode.GetString(datos, p + 1, datos[p] * 2);
                p += 1 + datos[p] * 2 + 1;
                byte tipo = datos[p++];
                object valor;
                if (tipo == 0xE7 || tipo == 0xEF || tipo == 0xA7 || tipo == 0xAF)
                {
                    bool plp = BitConverter.ToUInt16(datos, p) == 0xFFFF;
                    p += 7;
                    var bytes = new List<byte>();
                    bool nulo;
                    if (plp)
                    {
                        nulo = BitConverter.ToUInt64(datos, p) == ulong.MaxValue;
                        p += 8;
                        for (int trozo = nulo ? 0 : BitConverter.ToInt32(datos, p); trozo > 0; trozo = BitConverter.ToInt32(datos, p))
                        {
                            bytes.AddRange(datos.Skip(p + 4).Take(trozo));
                            p += 4 + trozo;
                        }
                        p += nulo ? 0 : 4;
                    }
                    else
                    {
                        int largo = BitConverter.ToUInt16(datos, p);
                        nulo = largo == 0xFFFF;
                        bytes.AddRange(nulo ? new byte[0] : datos.Skip(p + 2).Take(largo));
                        p += 2 + (nulo ? 0 : largo);
                    }
                    var codificacion = tipo == 0xA7 || tipo == 0xAF ? Encoding.Latin1 : Encoding.Unicode;
                    valor = nulo ? null : codificacion.GetString(bytes.ToArray());
                }
                else if (tipo == 0x26 || tipo == 0x6D || tipo == 0x68)
                {
                    int largo = datos[p + 1];
                    var bytes = datos.Skip(p + 2).Take(largo).ToArray();
                    p += 2 + largo;
                    valor = largo == 0 ? null
                        : tipo == 0x6D ? (largo == 4 ? BitConverter.ToSingle(bytes) : BitConverter.ToDouble(bytes))
                        : (object)bytes.Reverse().Aggregate(0L, (a, b) => a << 8 | b);
                }
                else
                {
                    // Any parameter type other than those in the summary ends the call with error
                    // 8016. SQL Server accepts many more, such as datetime and decimal.
                    tds.Error(8016, $"The parameter {parametro} has a type (0x{tipo:X2}) that this server does not take.");
                    tds.Fin(Tds.DoneError, -1, 0xFE);
                    return;
                }
                valores.Add((parametro, valor));
            }
            // The second value, the parameters' declaration, is skipped, and a parameter is bound
            // only when its name appears in the statement text. SQL Server parses the declaration
            // and checks the values against it.
            Lote(tds, sesion, (string)valores[0].Item2, valores.Skip(2).ToList(), 0xFF);
            tds.EstadoRetorno();
            tds.Fin(0, -1, 0xFE);
        }

        /// <summary>
        /// Runs each statement of the batch; stops at the first error.
        /// </summary>
        private static void Lote(Tds tds, Sesion sesion, string texto, List<(string, object)> parametros, byte fin)
        {
            var sentencias = Sentencias(texto).ToList();
            for (int i = 0; i < sentencias.Count; i++)
            {
                bool ultima = i == sentencias.Count - 1 && fin == 0xFD;
                try
                {
                    long filas = Sentencia(tds, sesion, sentencias[i], parametros);
                    tds.Fin(ultima ? (ushort)0 : Tds.DoneMore, filas, fin);
                }
                catch (ErrorSql error)
                {
                    tds.Error(error.Numero, error.Message);
                    tds.Fin(Tds.DoneError, -1, fin);
                    return;
                }
                catch (SqliteException error)
                {
                    // The statement runs in SQLite's dialect, not Transact-SQL. Any SQLite error
                    // other than a missing table is reported as error 102.
                    tds.Error(error.Message.Contains("no such table") ? 208 : 102, error.Message);
                    tds.Fin(Tds.DoneError, -1, fin);
                    return;
                }
            }
            if (sentencias.Count == 0 && fin == 0xFD)
                tds.Fin(0, -1);
        }

        private sealed class ErrorSql : Exception
        {
            public readonly int Numero;

            public ErrorSql(int numero, string mensaje) : base(mensaje)
            {
                Numero = numero;
            }
        }

        private static long Sentencia(Tds tds, Sesion sesion, string sql, List<(string, object)> parametros)
        {
            var catalogo = Abrir(sesion.BaseDatos);
            Match m;
            if ((m = Regex.Match(sql, @"^USE\s+\[?(.+?)\]?$", Opciones)).Success)
            {
                string anterior = sesion.BaseDatos, nueva = m.Groups[1].Value.Replace("]]", "]");
                if (!Entrar(sesion, nueva))
                    throw new ErrorSql(916, $"The server principal \"{sesion.Login}\" is not able to access the database \"{nueva}\" under the current security context.");
                tds.CambioBaseDatos(nueva, anterior);
                return -1;
            }
            if ((m = Regex.Match(sql, @"^IF\s+NOT\s+EXISTS\s*\(", Opciones)).Success)
            {
                int cierre = Cierre(sql, m.Length - 1);
                using (var consulta = Comando(catalogo, "SELECT EXISTS (" + Sistema(catalogo, sql.Substring(m.Length, cierre - m.Length)) + ")", parametros))
                    return (long)consulta.ExecuteScalar() == 0 ? Sentencia(tds, sesion, sql.Substring(cierre + 1).Trim(), parametros) : -1;
            }
            // Only the administrator login may run CREATE LOGIN, CREATE USER and GRANT. SQL Server
            // decides this by server and database permissions and roles.
            bool administracion = Regex.IsMatch(sql, @"^(CREATE\s+LOGIN|CREATE\s+USER|GRANT)\b", Opciones);
            if (administracion && !sesion.Admin)
                throw new ErrorSql(15247, "User does not have permission to perform this action.");
            if ((m = Regex.Match(sql, @"^CREATE\s+LOGIN\s+\[?(\w+)\]?\s+WITH\s+PASSWORD\s*=\s*'((?:[^']|'')*)'$", Opciones)).Success)
            {
                if (logins.ContainsKey(m.Groups[1].Value))
                    throw new ErrorSql(15025, $"The server principal '{m.Groups[1].Value}' already exists.");
                logins[m.Groups[1].Value] = m.Groups[2].Value.Replace("''", "'");
                return -1;
            }
            if ((m = Regex.Match(sql, @"^CREATE\s+USER\s+\[?(\w+)\]?\s+FOR\s+LOGIN\s+\[?(\w+)\]?$", Opciones)).Success)
            {
                if (!logins.ContainsKey(m.Groups[2].Value))
                    throw new ErrorSql(15007, $"'{m.Groups[2].Value}' is not a valid login or you do not have permission.");
                if (!catalogo.Usuarios.Add(m.Groups[1].Value))
                    throw new ErrorSql(15023, $"User, group, or role '{m.Groups[1].Value}' already exists in the current database.");
                return -1;
            }
            // Any ON clause is dropped, so a grant covers every object in the database. SQL Server
            // keeps grants per securable.
            if ((m = Regex.Match(sql, @"^GRANT\s+(.+?)\s+(?:ON\s+\S+\s+)?TO\s+\[?(\w+)\]?$", Opciones)).Success)
            {
                if (!catalogo.Usuarios.Contains(m.Groups[2].Value))
                    throw new ErrorSql(15151, $"Cannot find the user '{m.Groups[2].Value}', because it does not exist or you do not have permission.");
                if (!catalogo.Permisos.TryGetValue(m.Groups[2].Value, out var permisos))
                    catalogo.Permisos[m.Groups[2].Value] = permisos = new HashSet<string>();
                permisos.UnionWith(m.Groups[1].Value.Split(',').Select(Permiso));
                return -1;
            }
            if (administracion)
                throw new ErrorSql(102, "Incorrect syntax near '" + sql + "'.");

            string permiso = Permiso(Regex.Match(sql, @"^(CREATE\s+TABLE|\w+)", Opciones).Value);
            // Grants are looked up under the login's name rather than under the user mapped to it.
            // Each statement needs the grant named by its first word, or by CREATE TABLE.
            if (!sesion.Admin && !(catalogo.Permisos.TryGetValue(sesion.Login, out var concedidos) && concedidos.Contains(permiso)))
                throw new ErrorSql(229, $"The {permiso} permission was denied on the database '{sesion.BaseDatos}'.");
            using (var comando = Comando(catalogo, Sistema(catalogo, sql), parametros))
            using (var lector = comando.ExecuteReader())
            {
                if (lector.FieldCount == 0)
                    return lector.RecordsAffected;
                var filas = new List<object[]>();
                while (lector.Read())
                {
                    var fila = new object[lector.FieldCount];
                    lector.GetValues(fila);
                    filas.Add(fila);
                }
                tds.Resultado(Enumerable.Range(0, lector.FieldCount).Select(lector.GetName).ToArray(), filas);
                return filas.Count;
            }
        }

        private static string Permiso(string texto) => Regex.Replace(texto.Trim(), @"\s+", " ").ToUpperInvariant();

        private static SqliteCommand Comando(Catalogo catalogo, string sql, List<(string, object)> parametros)
        {
            var comando = catalogo.Sqlite.CreateCommand();
            comando.CommandText = sql;
            foreach (var (nombre, valor) in parametros ?? new List<(string, object)>())
                if (sql.Contains(nombre, StringComparison.OrdinalIgnoreCase))
                    comando.Parameters.AddWithValue(nombre, valor ?? DBNull.Value);
            return comando;
        }

        /// <summary>
        /// Points sys.server_principals and sys.database_principals at temporary tables that list the
        /// logins and this database's users.
        /// </summary>
        private static string Sistema(Catalogo catalogo, string sql)
        {
            if (!Regex.IsMatch(sql, @"\bsys\.(server|database)_principals\b", Opciones))
                return sql;
            // The views hold only name and type, and every principal gets type 'S'. The real views
            // have many more columns and list roles too.
            var principales = new[] { ("server", logins.Keys.ToList()), ("database", catalogo.Usuarios.ToList()) };
            foreach (var (vista, nombres) in principales)
            {
                using (var crear = Comando(catalogo, $"DROP TABLE IF EXISTS temp.sys_{vista}_principals; CREATE TEMP TABLE sys_{vista}_principals (name TEXT, type TEXT)", null))
                    crear.ExecuteNonQuery();
                foreach (var nombre in nombres)
                    using (var insertar = Comando(catalogo, $"INSERT INTO sys_{vista}_principals VALUES (@nombre, 'S')", new List<(string, object)> { ("@nombre", nombre) }))
                        insertar.ExecuteNonQuery();
            }
            return Regex.Replace(sql, @"\bsys\.((server|database)_principals)\b", "sys_$1", Opciones);
        }

        /// <summary>
        /// The batch's statements, split at the semicolons that lie outside quotes and brackets.
        /// </summary>
        private static IEnumerable<string> Sentencias(string texto)
        {
            int inicio = 0;
            for (int i = 0; i <= texto.Length; i = Saltar(texto, i) + 1)
            {
                if (i < texto.Length && texto[i] != ';')
                    continue;
                string sentencia = texto.Substring(inicio, i - inicio).Trim();
                if (sentencia != "")
                    yield return sentencia;
                inicio = i + 1;
            }
        }

        /// <summary>
        /// The position of the parenthesis that closes the one at the given position.
        /// </summary>
        private static int Cierre(string texto, int abre)
        {
            for (int i = abre + 1, nivel = 1; i < texto.Length; i = Saltar(texto, i) + 1)
            {
                nivel += texto[i] == '(' ? 1 : texto[i] == ')' ? -1 : 0;
                if (nivel == 0)
                    return i;
            }
            throw new ErrorSql(102, "Incorrect syntax: a parenthesis is not closed.");
        }

        /// <summary>
        /// From an opening quote or bracket, the position of its end; else the same position.
        /// </summary>
        private static int Saltar(string texto, int i)
        {
            if (i >= texto.Length || (texto[i] != '\'' && texto[i] != '['))
                return i;
            char fin = texto[i] == '[' ? ']' : '\'';
            int j = texto.IndexOf(fin, i + 1);
            while (j >= 0 && j + 1 < texto.Length && texto[j + 1] == fin)
                j = texto.IndexOf(fin, j + 2);
            return j < 0 ? texto.Length : j;
        }
    }
}
