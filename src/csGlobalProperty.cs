/*
 * LogPath is the folder where csLog creates and names log files.
 */
namespace MediaFuntasiaLog
{
    public class csGlobalProperty
    {
        public static string LogPath = "";
    }
}
