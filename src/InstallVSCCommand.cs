/*
 * Runs the embedded PowerShell script with the current working directory as its path parameter
 * and, on success, returns the script's second output object as text. On failure every error
 * record is gathered into one exception message.
 */
using System;
using System.Collections.ObjectModel;
using System.Management.Automation;
using System.IO;
using System.Text;

namespace KiwiInstaller
{
    class InstallVSCCommand : PowerShellCommand
    {
        public InstallVSCCommand(byte[] receiver) : base(receiver)
        {
        }               

        public override object Execute(MainContext context)
        {
            _context = context;

            if (string.IsNullOrWhiteSpace(context.HostName))
                throw new ArgumentNullException("hostName");
            
            string strWorkPath = Path.GetFullPath(".");

            using (PowerShell PowerShellInstance = PowerShell.Create())
            {                
                PowerShellInstance.AddScript(LoadScript());
                PowerShellInstance.AddParameter("path", strWorkPath);

                PowerShellInstance.Streams.Progress.DataAdded += Progress_DataAdded;
                
                Collection<PSObject> psOutput = PowerShellInstance.Invoke();

                // Success reads index 1, so the script must emit at least two objects; the first
                // is not used here.
                if (!PowerShellInstance.HadErrors)
                    return psOutput[1].ToString();
                else
                {
                    StringBuilder builderErrors = new StringBuilder();

                    // Each error record goes on its own line, in the order PowerShell recorded
                    // them, so two errors give a two-line message.
                    if (PowerShellInstance.Streams.Error != null && PowerShellInstance.Streams.Error.Count > 0)
                    {
                        for (int i = 0; i < PowerShellInstance.Streams.Error.Count; i++)
                        {
                            builderErrors.AppendLine(PowerShellInstance.Streams.Error[i].ToString());
                        }
                    }
                    throw new ApplicationException(builderErrors == null ? "No se ha podido instalar Visual Studio C++ 2015." : builderErrors.ToString());
                }
            }
        }

        /// <summary>
        /// Copies the activity text of each new progress record into the context, so anyone reading
        /// OutPut sees the latest step.
        /// </summary>
        public void Progress_DataAdded(object sender, DataAddedEventArgs e)
        {
            {
                // Trigger when PowerShell Script set odd values.
                var addedValue = ((PSDataCollection<ProgressRecord>)sender)[e.Index];
                _context.OutPut = addedValue.Activity;
            }
        }
    }
}
