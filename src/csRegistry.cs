/*
 * Reads a registry value as text; a missing key or value yields "" and sets bFound to false.
 */
using Microsoft.Win32;

namespace MediaFuntasiaUpdate
{
    public class csRegistry
    {
        public string GET_Registry(string sKeyPath, string sValueName, ref bool bFound)
        {
            object regValue = Registry.GetValue(sKeyPath, sValueName, null);

            bFound = (regValue != null);

            return bFound ? regValue.ToString() : "";
        }
    }
}
