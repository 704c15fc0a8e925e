/*
 * Runs the embedded PowerShell script with a path to an installer package under the common
 * application data folder. It returns the script's first output as text or throws its first error,
 * and progress activity goes to the context's OutPut.
 */
using System;
using System.Collections.ObjectModel;
using System.Management.Automation;
using System.IO;
using System.Windows.Forms;

namespace KiwiInstaller
{
    class InstallConfig : PowerShellCommand
    {
        public InstallConfig(byte[] receiver) : base(receiver)
        {
        }       

        public override object Execute(MainContext context)
        {
            _context = context;

            if (string.IsNullOrWhiteSpace(context.HostName))
                throw new ArgumentNullException("hostName");

            // The path is built from the machine-wide application data folder plus a fixed
            // relative part; nothing here checks that the file exists before the script gets it.
            string strWorkPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Sage\SagePowerBI\Sage200.PBI.Config.msi");

            using (PowerShell PowerShellInstance = PowerShell.Create())
            {
                PowerShellInstance.AddScript(LoadScript());
                // AddParameter after AddScript binds to the script's own parameter named path, so
                // the script must declare it.
                PowerShellInstance.AddParameter("path", strWorkPath);

                PowerShellInstance.Streams.Progress.DataAdded += Progress_DataAdded;

                Collection<PSObject> psOutput = PowerShellInstance.Invoke();
                // A script that wrote errors throws its first error; otherwise the first output is
                // returned as text.
                if (PowerShellInstance.HadErrors)
                    throw new ApplicationException(PowerShellInstance.Streams.Error[0].ToString());
                return psOutput[0].ToString();
            }
        }

        public void Progress_DataAdded(object sender, DataAddedEventArgs e)
        {
            // Trigger when PowerShell Script set odd values.
            var addedValue = ((PSDataCollection<ProgressRecord>)sender)[e.Index];
            _context.OutPut = addedValue.Activity;
        }
    }
}
