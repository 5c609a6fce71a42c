/*
 * Checks whether any process with a given name, without extension, is running, and starts a
 * program with a chosen window style, blocking until it exits only when asked.
 */
using System.Diagnostics;

namespace MediaFuntasiaUpdate
{
    public class csProcess
    {
        public bool Find_ProcessByName(string sProcessName)
        {
            return Process.GetProcessesByName(sProcessName).Length > 0;
        }

        public void Run_ShellWait(string sPath, string sArguments, bool bWait, ProcessWindowStyle windowStyle)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(sPath, sArguments);
            startInfo.WindowStyle = windowStyle;

            Process proc = Process.Start(startInfo);

            if (bWait == true)
            {
                proc.WaitForExit();
            }
        }
    }
}
