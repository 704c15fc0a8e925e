using System.Collections.Generic;

namespace KiwiInstaller
{
    public static class ListaDashboards
    {
        // Estructura para mapear el dashboard con su workspace correspondiente
        public struct Dashboard_Workspace
        {
            // Constructor para inicializar la estructura
            public Dashboard_Workspace(string dashboard, string workspace)
            {
                Dashboard = dashboard;
                Workspace = workspace;
            }

            // Propiedades para almacenar el nombre del dashboard y su workspace asociado
            public string Dashboard { get; set; }
            public string Workspace { get; set; }
        }
        // Función para obtener la lista de los dashboards de sage y su workspace correspondiente
        public static List<Dashboard_Workspace> GetListaS200()
        {
            List<Dashboard_Workspace> lista = new List<Dashboard_Workspace>()
            {
                new Dashboard_Workspace("Almacén", "KIWI_Almacén"), // Dashboard de Almacén
                new Dashboard_Workspace("Balances", "KIWI_Finanzas"), // Dashboard de Balances
                new Dashboard_Workspace("Compras", "KIWI_Compras"), // Dashboard de Compras
                new Dashboard_Workspace("Descomposición de la Rentabilidad", "KIWI_Ratios"), // Dashboard de Descomposición de Rentabilidad
                new Dashboard_Workspace("Dirección", "KIWI_Dirección"), // Dashboard de Dirección
                new Dashboard_Workspace("Fabricación", "KIWI_Fabricación"), // Dashboard de Fabricación
                new Dashboard_Workspace("Presupuestos", "KIWI_Finanzas"), // Dashboard de Presupuestos
                new Dashboard_Workspace("Ratios de la Situación Financiera", "KIWI_Ratios"), // Dashboard de Ratios de Situación Financiera
                new Dashboard_Workspace("Tesoreria", "KIWI_Finanzas"), // Dashboard de Tesorería
                new Dashboard_Workspace("Ventas", "KIWI_Ventas"), // Dashboard de Ventas
                new Dashboard_Workspace("CRM", "KIWI_Ventas"), // Dashboard de CRM
                new Dashboard_Workspace("Laboral", "KIWI_Laboral"), // Dashboard de Laboral
                new Dashboard_Workspace("PostVenta", "KIWI_PostVenta"), // Dashboard de Postventa
                new Dashboard_Workspace("Proyectos", "KIWI_Proyectos") // Dashboard de Proyectos
            };
            return lista;
        }

        // Función para obtener la lista de los dashboards de despachos y su workspace correspondiente
        public static List<Dashboard_Workspace> GetListaDespachos()
        {
            List<Dashboard_Workspace> lista = new List<Dashboard_Workspace>()
            {
                new Dashboard_Workspace("Analítica", "KIWI_Finanzas"), // Dashboard de Analítica
                new Dashboard_Workspace("Balances", "KIWI_Finanzas"), // Dashboard de Balances
                new Dashboard_Workspace("CRM", "KIWI_CRM"), // Dashboard de CRM
                new Dashboard_Workspace("Descomposición de la Rentabilidad", "KIWI_Ratios"), // Dashboard de Descomposición de Rentabilidad
                new Dashboard_Workspace("Dirección", "KIWI_Dirección"), // Dashboard de Dirección
                new Dashboard_Workspace("Laboral", "KIWI_Laboral"), // Dashboard de Laboral
                new Dashboard_Workspace("Presupuestos", "KIWI_Finanzas"), // Dashboard de Presupuestos
                new Dashboard_Workspace("Ratios de la Situación Financiera", "KIWI_Ratios"), // Dashboard de Ratios de Situación Financiera
                new Dashboard_Workspace("Tesoreria", "KIWI_Finanzas") // Dashboard de Tesorería
            };
            return lista;
        }
    }
}
