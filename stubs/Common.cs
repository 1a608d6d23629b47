// Stands in for the host program's registry utilities (Autodesk.ZenlaTro.Common.RegUtils), which are not here:
// the product's values are read from one fixed key under HKEY_LOCAL_MACHINE through Microsoft.Win32.Registry
// (Mono's registry on Linux), where the host's installer would have written them.
using Microsoft.Win32;

namespace Autodesk.ZenlaTro.Common
{
    public static class RegUtils
    {
        private static readonly string s_productRegRoot = @"SOFTWARE\Autodesk\ZenlaTro\PnP3dContent";

        public static string ProductUILanguage
        {
            get { return "en-US"; }
        }

        public static string GetGlobalProductRegRoot()
        {
            return s_productRegRoot;
        }

        public static string GetMachineProductRegRoot()
        {
            return s_productRegRoot;
        }

        // The value under the product key, or under subKey beneath it; "" when not set.
        public static string GetHKLMAcadRegKeyValueString(string subKey, string name)
        {
            string key = Registry.LocalMachine.Name + "\\" + s_productRegRoot;
            if (!string.IsNullOrEmpty(subKey))
                key += "\\" + subKey;
            object value = Registry.GetValue(key, name, null);
            return (null == value) ? string.Empty : value.ToString();
        }

        public static string GetContentScriptsPath()
        {
            return GetHKLMAcadRegKeyValueString(null, "ContentScriptsPath");
        }

        public static string GetLocalMachineVerticalEnvPath()
        {
            return GetHKLMAcadRegKeyValueString(null, "LocalMachineVerticalEnvPath");
        }
    }
}
