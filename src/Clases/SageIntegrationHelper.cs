using Sage.ES.S200c.PowerBI;

namespace KiwiInstaller.Clases
{
    internal class SageIntegrationHelper
    {
        #region Tipo de producto
        public static string GetTipoProducto()
        {
            string tipo = null;

            //dependiendo al nombre, asignaremos un valor 
            if (sageConnector.GetNameApp().Equals("Sage200"))
                tipo = "1";
            else
                tipo = "2";
            return tipo;
        }
        #endregion

        #region Sage Client Id
        /// <summary>
        /// Connector de Sage
        /// </summary>
        public static Sage.ES.S200c.PowerBI.Connector sageConnector = new Sage.ES.S200c.PowerBI.Connector();

        /// <summary>
        /// ID de Cliente
        /// </summary>
        public static string GetClientId() => sageConnector.GetClientID();
        #endregion

        #region Secreto Cliente
        /// <summary>
        /// Contraseña de cliente
        /// </summary>
        public static string GetClientSecret() => sageConnector.GetClientSecret();
        #endregion

        #region Tenant ID        
        /// <summary>
        /// Tenant Id del cliente
        /// </summary>
        public static string GetTenantId() => sageConnector.GetTenantID();
        #endregion
    }
}
