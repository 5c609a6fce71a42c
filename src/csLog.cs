/*
 * Appends timestamped lines to one log file per day and log number under csGlobalProperty.LogPath,
 * and swallows every I/O failure so logging never stops the caller.
 */
using System;
using System.IO;

namespace MediaFuntasiaLog
{
    public class csLog
    {
        private static string get_LogFile(int iLogNo)
        {
            // E.g. log number 1 gives LogPath\yyyyMMdd_1.log with today's date, so every run on
            // one day appends to the same file.
            return csGlobalProperty.LogPath + "\\" + DateTime.Now.ToString("yyyyMMdd") + "_" + iLogNo + ".log";
        }

        public static void createLogFile(int iLogNo)
        {
            try
            {
                Directory.CreateDirectory(csGlobalProperty.LogPath);

                File.AppendAllText(get_LogFile(iLogNo), "");
            }
            catch (Exception)
            {
                //Cannot create the log file
            }
        }

        public static void writeLog(int iLogNo, string sTitle, string sText)
        {
            try
            {
                File.AppendAllText(get_LogFile(iLogNo), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + sTitle + " : " + sText + Environment.NewLine);
            }
            catch (Exception)
            {
                //Cannot write the log file
            }
        }
    }
}
