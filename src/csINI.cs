/*
 * Reads and writes Windows INI values through the kernel32 profile-string calls, either in a file
 * the caller names or in MediaFuntasiaInstall.ini in the executable's folder. Every reader uses a
 * 128-character buffer and keeps exactly the number of characters the API reports, so a missing
 * section or key comes back as an empty string. get_DateIni adds a fallback chain for the old
 * file-date INI: a registry value first, then the install INI.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace MediaFuntasiaUpdate
{
    /// <summary>
    /// Static wrappers only; the class keeps no state between calls.
    /// </summary>
    public class csINI
    {
        [DllImport("kernel32")]
        public static extern bool WritePrivateProfileString(string lpAppName, string lpKeyName, string lpString, string lpFileName);

        [DllImport("kernel32")]
        public static extern int GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, int nSize, string lpFileName);

        /// <summary>
        /// Returns the stored value unless it is empty or "0", which both count as unset. Only when
        /// the path names filedate_old.ini does an unset value fall back to the registry value and
        /// then to userinfo/filedate in the install INI; for any other file it returns an empty
        /// string.
        /// </summary>
        public static string get_DateIni(string sSection, string sKey, string sFilePath)
        {
            int count;
            StringBuilder strBuilder = new StringBuilder(128);

            // The default is an empty string, so a missing key yields a count of 0; values longer
            // than 127 characters are cut off because nSize includes the terminating null.
            count = GetPrivateProfileString(sSection, sKey, "", strBuilder, 128, sFilePath);

            string tmpStr = strBuilder.ToString().Substring(0, count);

            if (tmpStr != "" && tmpStr != "0")
            {
                return tmpStr;
            }
            else
            {
                if (sFilePath.Contains("filedate_old.ini"))
                {
                    if ((tmpStr == "") || (tmpStr == "0"))
                    {
                        bool vcheck = false;
                        string installDate;
                        csRegistry cr = new csRegistry();
                        installDate = cr.GET_Registry("HKEY_USERS\\.DEFAULT\\Software\\GALRALIO\\SELSALIO Media FUNtasia\\Parameters\\Filedate", "value", ref vcheck);
                        // An empty registry read moves on to the install INI.
                        if (installDate == "")
                        {
                            installDate = getINI("userinfo", "filedate");
                        }
                        return installDate;
                    }
                }
            }

            return "";
        }

        public static string getINI(string sSection, string sKey)
        {
            int count;
            StringBuilder strBuilder = new StringBuilder(128);

            // The path is built from the executable's folder, so this reads the install INI
            // whatever the working directory is.
            count = GetPrivateProfileString(sSection, sKey, "", strBuilder, 128, Application.StartupPath + "\\MediaFuntasiaInstall.ini");

            string tmpStr = strBuilder.ToString().Substring(0, count);

            return tmpStr;
        }

        public static string get_infoSizeini(string sSection, string sKey, string sFilePath)
        {
            int count;
            StringBuilder strBuilder = new StringBuilder(128);

            count = GetPrivateProfileString(sSection, sKey, "", strBuilder, 128, sFilePath);

            string tmpStr = strBuilder.ToString().Substring(0, count);

            return tmpStr;
        }

        /// <summary>
        /// Writes to the same install INI that getINI reads; a false return from the API and any
        /// exception both give false.
        /// </summary>
        public static bool SET_INI(string sSection, string sKey, string sValue)
        {
            bool retVal = false;

            try
            {
                retVal = WritePrivateProfileString(sSection, sKey, sValue, Application.StartupPath + "\\MediaFuntasiaInstall.ini");
            }
            catch (Exception)
            {
                retVal = false;
            }

            return retVal;
        }
    }
}
