/*
 * Declares an empty public class with no members.
 */
namespace KiwiInstaller
{
    public class PowerShellReceiver
    {
    }
}
