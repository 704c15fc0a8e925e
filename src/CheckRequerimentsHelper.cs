/*
 * Reads installed versions from the registry and the Windows API as decimals, so callers can
 * compare them with numeric thresholds. Each registry reader returns 0 when its key or value is
 * missing or the text does not parse.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace KiwiInstaller
{
    internal class CheckRequerimentsHelper
    {
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct OSVERSIONINFO
        {
            public int dwOSVersionInfoSize;
            public int dwMajorVersion;
            public int dwMinorVersion;
            public int dwBuildNumber;
            public int dwPlatformId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;
        }

        [DllImport("kernel32.Dll")]
        public static extern short GetVersionEx(ref OSVERSIONINFO o);

        public static decimal GetPowershellVersion()
        {
            decimal version = new decimal();

            try
            {                
                // Only the first character of the stored version is parsed, so "5.1.19041" yields
                // 5. A missing key or value gives null, whose ToString throws, and the catch turns
                // that into 0.
                if (decimal.TryParse(Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\PowerShell\\3\\PowerShellEngine", "PowerShellVersion", null).ToString().Substring(0,1), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out version))
                    return (version);
            }
            catch
            {
                version = 0;
            }

            return 0;
        }

        public static decimal GetVSCVersion()
        {
            decimal version = new decimal();

            try
            {
                var regVersion = Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Wow6432Node\\Microsoft\\VisualStudio\\14.0\\VC\\Runtimes\\x64", "Version", null).ToString();

                // Skips the first character and keeps the text up to the first dot, so
                // "v14.0.24215" yields "14" and then 14.
                if (decimal.TryParse(regVersion.Substring(1, regVersion.IndexOf('.') - 1), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out version))                
                    return (version);
            }
            catch
            {
                version = 0;
            }

            return 0;
        }

        public static bool Is64BitOperatingSystem()
        {
            return Environment.Is64BitOperatingSystem;
        }

        public static decimal GetSOVersion()
        {
            OSVERSIONINFO os = new OSVERSIONINFO();
            // The size field must hold the structure's marshaled size before the call, as the API
            // requires.
            os.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFO));

            GetVersionEx(ref os);
                        
            // For example, major 6 and minor 3 give 6 + 0.3 = 6.3.
            return Convert.ToDecimal((os.dwMajorVersion + os.dwMinorVersion * 0.1));
        }
    }
}
