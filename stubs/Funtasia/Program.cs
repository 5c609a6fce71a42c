// Stand-in for Funtasia.exe and, copied under that name, MediaFuntasiaRename.exe, which
// MediaFuntasiaUpdate starts when it ends: it records that it was started, and with which
// arguments, as a line in standin.log beside it.
using System;
using System.IO;
using System.Reflection;

internal static class Program
{
    private static void Main(string[] args)
    {
        string exe = Assembly.GetEntryAssembly().Location;
        File.AppendAllText(Path.Combine(Path.GetDirectoryName(exe), "standin.log"),
            Path.GetFileName(exe) + " " + string.Join(" ", args) + Environment.NewLine);
    }
}
