/*
 * Runs a PowerShell script, decoded by the base class from the byte array given to the
 * constructor, and reports whether the script found a 3.1 release. Progress records that the
 * script writes are copied into the shared context's OutPut while it runs.
 */
using System;
using System.Collections.ObjectModel;
using System.Management.Automation;

namespace KiwiInstaller
{
    class CheckNetCore : PowerShellCommand
    {
        public CheckNetCore(byte[] receiver) : base(receiver)
        {
        }

        public override object Execute(MainContext context)
        {
            _context = context;

            if (string.IsNullOrWhiteSpace(context.HostName))
                throw new ArgumentNullException("hostName");

            using (PowerShell PowerShellInstance = PowerShell.Create())
            {
                PowerShellInstance.AddScript(LoadScript());

                PowerShellInstance.Streams.Progress.DataAdded += Progress_DataAdded;

                Collection<PSObject> psOutput = PowerShellInstance.Invoke();

                // The result is true only when the script wrote no errors and its first output
                // text starts with "3.1". For example, "3.1.32" gives true, while "5.0.0" or any
                // error gives false.
                if (!PowerShellInstance.HadErrors && psOutput[0].ToString().StartsWith("3.1"))
                    return true;      
                
                return false;
            }                    
        }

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
