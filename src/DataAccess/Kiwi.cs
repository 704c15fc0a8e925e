/*
 * Runs a SQL query against the Kiwi database and returns the first column of every row as a list
 * of objects. The connection is opened through ConnectionManager.openKiwi and closed with
 * closeKiwi, even when the query fails.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace KiwiInstaller.DataAccess
{
    class Kiwi
    {
        /// <summary>
        /// Holds the connection of the latest call; each call replaces it.
        /// </summary>
        SqlConnection KiwiConnection;
        internal List<object> SQL1Col(string sql)
        {
            List<object> list = new List<object>();
            try
            {
                KiwiConnection = ConnectionManager.openKiwi();

                try
                {
                    SqlCommand cmd;
                    cmd = new SqlCommand(
                        sql,
                        KiwiConnection);
                    // Zero means no time limit, so a long query waits until it finishes.
                    cmd.CommandTimeout = 0;
                    SqlDataReader lector = cmd.ExecuteReader();
                    if (lector.HasRows)
                    {

                        while (lector.Read())
                        {
                            // Only column 0 is read. A query with no rows gives an empty list.
                            list.Add(lector[0]);
                        }
                    }

                }
                catch (Exception e)
                {
                    // Query errors are wrapped with the original as the inner exception, and the
                    // connection is still closed by the finally block.
                    throw new Exception("Error en la consulta.", e);
                }
                finally
                {
                    ConnectionManager.closeKiwi(KiwiConnection);
                }


            }
            catch (Exception e)
            {
                throw e;
            }
            return list;
        }
    }
}
