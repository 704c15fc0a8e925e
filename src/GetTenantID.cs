/*
 * Runs the script decoded from the constructor's byte array and returns the first object it
 * outputs as text. Progress activity is mirrored into the context's OutPut while the script runs.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Management.Automation;
using System.Windows.Forms;

namespace KiwiInstaller
{
    class GetTenantID: PowerShellCommand
    {
        public GetTenantID(byte[] receiver) : base(receiver)
        {
        }
                
        public override object Execute(MainContext context)
        {
            _context = context;

            // The host name is only checked and is never passed to the script, yet a blank one
            // stops the call before PowerShell starts.
            if (string.IsNullOrWhiteSpace(context.HostName))
                throw new ArgumentNullException("hostName");           

            try
            {
                using (PowerShell PowerShellInstance = PowerShell.Create())
                {
                    PowerShellInstance.AddScript(LoadScript());                    
                    // The handler is attached before Invoke, so progress raised while the script
                    // runs reaches OutPut as it happens.
                    PowerShellInstance.Streams.Progress.DataAdded += Progress_DataAdded;

                    Collection<PSObject> psOutput = PowerShellInstance.Invoke();                    
                    // A script that wrote errors throws its first error; otherwise the first output
                    // is returned.
                    if (PowerShellInstance.HadErrors)
                        throw new ApplicationException(PowerShellInstance.Streams.Error[0].ToString());
                    return psOutput[0].ToString();
                }
            }
            catch (Exception e)
            {
                // Any exception, including the ApplicationException above, reaches the caller;
                // nothing is handled here.
                throw e;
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
