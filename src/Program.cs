/*
 * Entry point for the updater. It acts only when the first argument is "start": it sets up the
 * update log and stops if another process of the same name runs in this session. It then fills the
 * shared path and language settings held in csInfo and asks csUpdateCheck to compare versions.
 * When that comparison is true and neither checked process is running, frmMain is shown; otherwise
 * AppExit is called.
 */
namespace MediaFuntasiaUpdate
{
    using MediaFuntasiaLog;
    using System;
    using System.Diagnostics;
    using System.Windows.Forms;

    internal static class Program
    {
        [STAThread]
        private static void Main(string[] aryParameter)
        {
            // Any other invocation, including one with no arguments, returns at once without
            // logging or showing anything.
            if ((aryParameter.Length >= 1) && (aryParameter[0] == "start"))
            {
                csGlobalProperty.LogPath = csInfo.UserApplicationDir + @"\Log\Update";
                csLog.createLogFile(1);
                // Only an instance in the current session blocks this one, so copies running under
                // other logged-in sessions are ignored.
                foreach (Process process in Process.GetProcessesByName("MediaFuntasiaUpdate"))
                {
                    if ((process.Id != Process.GetCurrentProcess().Id) && (process.SessionId == Process.GetCurrentProcess().SessionId))
                    {
                        return;
                    }
                }
                csCommon common = new csCommon();
                csInfo.SystemDir = Environment.SystemDirectory;
                csInfo.ProgramFilesDir = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                csInfo.WindowDir = csCommon.g_Get_WindowsDir();
                csInfo.DataPath = csInfo.UserApplicationDir;
                // DownPath is built from DataPath, so DataPath has to be assigned first.
                csInfo.DownPath = csInfo.DataPath + @"\Download";
                string langName = "";
                // The language name comes back through the ref argument and is kept separately in
                // LCName.
                csInfo.UserLang = common.g_Get_UserSelectedLanguage(ref langName);
                csInfo.LCName = langName;
                csUpdateCheck check = new csUpdateCheck();
                if (check.CHK_VersionCompare())
                {
                    csLog.writeLog(1, "Version check", "true");
                    try
                    {
                        csProcess cProc = new csProcess();
                        // If either process is found, the updater logs it and exits before any
                        // window is created.
                        if (cProc.Find_ProcessByName("MediaFuntasiaRename"))
                        {
                            csLog.writeLog(1, "MediaFuntasiaRename", "runnig");
                            check.AppExit(false, false);
                            return;
                        }
                        if (cProc.Find_ProcessByName("Funtasia"))
                        {
                            csLog.writeLog(1, "MediaFuntasia", "runnig");
                            check.AppExit(false, false);
                            return;
                        }
                    }
                    catch (Exception)
                    {
                        check.AppExit(false, false);
                    }
                    csLog.writeLog(1, "Application.Run()", "");
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    Application.Run(new frmMain());
                }
                else
                {
                    csLog.writeLog(1, "Version check", "false");
                    check.AppExit(false, false);
                }
            }
        }
    }
}
