using System.IO;

namespace KiwiInstaller
{
    /// <summary>
    /// Base class for each step. It takes one embedded script as bytes, and subclasses run it in
    /// Execute against the shared context.
    /// </summary>
    public abstract class PowerShellCommand
    {       
        private const string ScriptNameSpace = "KiwiInstaller.Install.{0}";

        protected string _scriptFileName;

        protected MainContext _context;

        protected byte[] _receiver;

        public PowerShellCommand(byte[] receiver)
        {
            this._receiver = receiver;
        }

        public abstract object Execute(MainContext context);

        protected string LoadScript()
        {
            MemoryStream ms = new MemoryStream(_receiver);

            // The buffer holds as many characters as the script has bytes, never fewer than its
            // characters, and one Read fills it to the end. The array is then trimmed to the number
            // of characters that Read returned.
            char[] _ScriptContenido = new char[_receiver.Length];
            // StreamReader picks the encoding from a byte order mark, or uses UTF-8 when there is
            // none.
            using (StreamReader sr = new StreamReader(ms))
            {                                
                int cantidadCaracteresLeidos = sr.Read(_ScriptContenido, 0, _ScriptContenido.Length);                
                System.Array.Resize(ref _ScriptContenido, cantidadCaracteresLeidos);

                return new string(_ScriptContenido);
            }            
        }       
    }
}
