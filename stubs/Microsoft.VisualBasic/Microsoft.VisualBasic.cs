// Stand-in for Microsoft.VisualBasic.dll, which Debian's Mono lacks and no registry serves for it:
// only the members that csServerInfo, csSecurity and csNetwork call, doing the real work.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;

namespace Microsoft.VisualBasic
{
    public enum OpenMode { Binary = 32 }

    public enum OpenAccess { Default = -1, Write = 2 }

    public enum OpenShare { Default = -1 }

    public static class Strings
    {
        public static char Chr(int CharCode)
        {
            // Casts directly; Visual Basic maps codes above 127 by code page.
            return (char)CharCode;
        }

        public static int Asc(string String)
        {
            return String[0];
        }
    }

    public static class Conversion
    {
        public static string Hex(int Number)
        {
            return Number.ToString("X");
        }
    }

    public static class FileSystem
    {
        private static readonly Dictionary<int, FileStream> files = new Dictionary<int, FileStream>();

        // Binary mode: the file is opened, or created, without truncation
        public static void FileOpen(int FileNumber, string FileName, OpenMode Mode, OpenAccess Access = OpenAccess.Default, OpenShare Share = OpenShare.Default, int RecordLength = -1)
        {
            FileAccess access = Access == OpenAccess.Write ? FileAccess.Write : FileAccess.ReadWrite;
            files.Add(FileNumber, new FileStream(FileName, FileMode.OpenOrCreate, access, FileShare.Read));
        }

        // In binary mode a Char is written as one byte
        public static void FilePut(int FileNumber, char Value, long RecordNumber = -1)
        {
            FileStream stream = files[FileNumber];
            if (RecordNumber > 0)
            {
                stream.Seek(RecordNumber - 1, SeekOrigin.Begin);
            }
            stream.WriteByte((byte)Value);
        }

        public static void FileClose(params int[] FileNumbers)
        {
            // Given no numbers this closes nothing; Visual Basic closes all files.
            foreach (int number in FileNumbers)
            {
                FileStream stream;
                if (files.TryGetValue(number, out stream))
                {
                    stream.Close();
                    files.Remove(number);
                }
            }
        }
    }
}

namespace Microsoft.VisualBasic.Devices
{
    public class Network
    {
        public bool IsAvailable
        {
            get { return NetworkInterface.GetIsNetworkAvailable(); }
        }
    }
}
