// Stand-in for the ID service's machine information: the product name that Windows keeps in the registry.
using Microsoft.Win32;

namespace Privilge.IntegrateEvritraID
{
    public static class SystemInfo
    {
        public static string GetMachineType()
        {
            return Registry.GetValue("HKEY_LOCAL_MACHINE\\HARDWARE\\DESCRIPTION\\System\\BIOS", "SystemProductName", null) as string ?? string.Empty;
        }
    }
}
