using Sage.ES.S200c.PowerBI;
using System.Windows.Forms;

namespace KiwiInstaller.Clases
{
    /// <summary>
    /// Clase de utilidades
    /// </summary>
    class Utils
    {
        #region Métodos
        /// <summary>
        /// Cursor de espera
        /// </summary>
        internal static void CursorWait() => Cursor.Current = Cursors.WaitCursor;

        /// <summary>
        /// Cursor por defecto
        /// </summary>
        internal static void CursorDefault() => Cursor.Current = Cursors.Default;

        /// <summary>
        /// Generador de password
        /// </summary>
        internal static string GenerarContraseña()
        {
            Sage.ES.S200c.PowerBI.Connector sage = new Connector();

            string codigo = sage.GetCustomerCode();

            //Inicializamos el array al tamaño deseado
            char[] password = new char[15];

            char[] caracteres = codigo.ToCharArray();
            if (caracteres.Length == 0)
                throw new System.ApplicationException("No se ha encontrado el código de cliente de Sage.");

            //Asignamos cada caracter del string al array de chars

            for (int i = 0; i < password.Length; i++)
            {
                int maxRange = i;
                //rango max de la posicion del array                   
                while (maxRange >= caracteres.Length)
                    maxRange = maxRange - caracteres.Length;

                //posiciones primas 2,3,5,7,11,13..
                if (EsPrimo(i))
                {
                    password[i] = (char)(caracteres[maxRange] + 10);
                }
                //pares 2,4,6..
                else if (i % 2 == 0)
                {
                    password[i] = (char)(caracteres[maxRange] + 1);
                }
                else
                {
                    password[i] = (char)(caracteres[maxRange] - 6);
                }


            }
            return new string(password);
        }

        /// <summary>
        /// Decidimos si la posición actual es un número primo o no
        /// </summary>
        /// <param name="numero"></param>
        /// <returns></returns>
        private static bool EsPrimo(int numero)
        {
            if (numero <= 1) return false;
            for (int i = 2; i * i <= numero; i++)
                if (numero % i == 0) return false;
            return true;
        }
        #endregion
    }
}
