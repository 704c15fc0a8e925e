using System.Data.SqlClient;
using System;

namespace KiwiInstaller
{
     /// <summary>
     /// Static helper holding two shared connections, one for OpenConnection and one for
     /// OpenConnection2. Each is created on first use and reused after that; each open takes the
     /// credentials that its overload gives.
     /// </summary>
     class ConnectionManager
    {
        // Valor de conexion de Sage 200
        static SqlConnection sageConnection = null;
        static SqlConnection sageConnection2 = null;
        private static readonly string conn = "Data Source=sqlhost.example\\APP;Initial Catalog=Sage200_APP;Persist Security Info=True;User ID=appuser;Password=<password>";

        public static SqlConnection OpenConnection()
        {
            // The object is created once; the connector's connection string is set again on each
            // open, so credentials given to the other overload before do not stay.
            if (sageConnection == null)
            {
                sageConnection = new SqlConnection();
            }
            sageConnection.ConnectionString = GetConnectionString();

            try
            {
                // Open on a connection that is already open throws InvalidOperationException, so
                // callers must close it before opening it again.
                sageConnection.Open();
            }
            catch (System.Exception e)
            {
                throw e;
            }

            return sageConnection;
        }

        public static SqlConnection OpenConnection(string user, string password)
        {
            // This shares sageConnection with the parameterless overload; the given credentials are
            // set on each open.
            if (sageConnection == null)
            {
                sageConnection = new SqlConnection();
            }
            sageConnection.ConnectionString = GetConnectionString(user, password);

            try
            {
                sageConnection.Open();
            }
            catch (System.Exception e)
            {
                throw e;
            }

            return sageConnection;
        }

        /// <summary>
        /// A second, independent connection lets two connections be open at once. It uses the same
        /// connection string as OpenConnection().
        /// </summary>
        public static SqlConnection OpenConnection2()
        {
            if (sageConnection2 == null)
            {
                sageConnection2 = new SqlConnection();
                sageConnection2.ConnectionString = GetConnectionString();
            }

            try
            {
                sageConnection2.Open();
            }
            catch (System.Exception e)
            {
                throw e;
            }

            return sageConnection2;
        }

        /// <summary>
        /// Closes the connection but keeps the object, so OpenConnection can reopen it. Does
        /// nothing if the connection was never created.
        /// </summary>
        public static void CloseConnection()
        {
            if (sageConnection != null)
            {
                try
                {
                    sageConnection.Close();
                }
                catch (System.Exception e)
                {
                    throw e;
                }
            }
        }

        public static void CloseConnection2()
        {
            if (sageConnection2 != null)
            {
                try
                {
                    sageConnection2.Close();
                }
                catch (System.Exception e)
                {
                    throw e;
                }
            }
        }

        private static string GetConnectionString()
        {

            var c = new Sage.ES.S200c.PowerBI.Connector();
            return c.ConnectionString();
        }

        private static string GetConnectionString(string userId, string password)
        {
            var c = new Sage.ES.S200c.PowerBI.Connector();
            var csb = new SqlConnectionStringBuilder(c.ConnectionString());
            // A null user or password becomes an empty string, because SqlConnectionStringBuilder
            // throws ArgumentNullException for null values.
            csb.UserID = userId ?? "";
            csb.Password = password ?? "";
            return csb.ConnectionString;
        }

        /// <summary>
        /// Uses a throwaway connection that the using block disposes. Only SqlException gives
        /// false; any other exception propagates.
        /// </summary>
        public static bool TestConnection(string userId, string password)
        {
            using (var sql = new SqlConnection(GetConnectionString(userId, password)))
            {
                try
                {
                    sql.Open();
                }
                catch (SqlException)
                {
                    return false;
                }

                return true;
            }
        }


        /// <summary>
        /// Caches the connection string for openKiwi. It is built on the first call and reused
        /// afterwards.
        /// </summary>
        static string connDLL = "";

        /// Opens a connection to the Sage database with the Kiwi user.
        public static SqlConnection openKiwi()
        {
            // Every call returns a new SqlConnection, and the caller owns it and closes it with
            // closeKiwi.
            SqlConnection db = null;

            if (db == null)
            {
                db = new SqlConnection();

                SqlConnectionStringBuilder csb = new SqlConnectionStringBuilder();

                // The password is generated only once and kept in connDLL, so every later
                // connection uses that same password.
                if (connDLL == "")
                {
                    var c = new Sage.ES.S200c.PowerBI.Connector();
                    csb.ConnectionString = c.ConnectionString();
                    csb.Password = Clases.Utils.GenerarContraseña();
                    csb.UserID = "Kiwi";

                    connDLL = csb.ConnectionString;
                }

                db.ConnectionString = connDLL;
            }

            try
            {
                db.Open();
            }
            catch (Exception e)
            {
                // Writes the message to the console, then rethrows to the caller.
                Console.WriteLine(e.Message);
                throw e;
            }

            return db;
        }

        /// <summary>
        /// closes the connection.
        /// </summary>
        /// <param name="KiwiConnection">The Kiwi connection.</param>
        /// <exception cref="System.Exception"></exception>
        public static void closeKiwi(SqlConnection KiwiConnection)
        {
            // se utiliza para cerrar la conexion siempre que el valor de la conexion no sea nulo.
            if (KiwiConnection != null)
            {
                try
                {
                    KiwiConnection.Close();
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }
    }
}
