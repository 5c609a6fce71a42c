/*
 * Process-wide static settings shared between classes. UserApplicationDir is fixed when the type
 * initializes, from the ApplicationData folder; the other fields stay null, empty or false until
 * assigned. frmMain's constructor reads both version strings.
 */
using System;

namespace MediaFuntasiaUpdate
{
    public class csInfo
    {
        public static string UserApplicationDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\MediaFuntasia";
        public static string SystemDir;
        public static string ProgramFilesDir;
        public static string WindowDir;
        public static string DataPath;
        public static string DownPath;
        public static short UserLang;
        public static string LCName = "";
        public static string ServerName;
        public static string ServerSite;
        public static bool ConnectServer = false;
        public static string UpdateVersion = "";
        public static string InstalledVersion = "";
    }
}
