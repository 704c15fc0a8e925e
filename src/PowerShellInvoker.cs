/*
 * Holds a context and one replaceable command, and runs that command against the context,
 * returning whatever it produces.
 */
using KiwiInstaller;
using System.Management.Automation.Runspaces;

namespace KiwiInstaller
{
   internal class PowerShellInvoker
    {
        private MainContext _context;
        private PowerShellCommand _command;

        public PowerShellInvoker(MainContext context)
        {
            this._context = context;
        }

        public void SetCommand(PowerShellCommand command)
        {
            this._command = command;
        }

        /// <summary>
        /// Call SetCommand first; each later SetCommand replaces the command run here.
        /// </summary>
        public object ExecuteCommand()
        {
            return this._command.Execute(this._context);
        }
    }


}
