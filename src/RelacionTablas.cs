namespace KiwiInstaller
{
    /// <summary>
    /// Relación entre tablas que guardan las páginas del asistente
    /// </summary>
    public class RelacionTablas
    {
    }
}
