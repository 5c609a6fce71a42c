/*
 * Converts filedate_old.ini in the startup folder between plain text and a scrambled form, in
 * place. ini_Sec_Enc writes a HEAD_LENGTH header that starts with ID, then every character XORed
 * with LOCK_CODE. ini_Sec_Dec checks that ID, drops the header and XORs the rest back. Both build
 * the new content in TEMPFILE.$$$ through VB file number 1 and then swap it in for the original,
 * so calls to them must not overlap.
 */
using System;
using Microsoft.VisualBasic;
using System.Windows.Forms;
using System.IO;

namespace MediaFuntasiaUpdate
{
    /// <summary>
    /// Stateless helper; all its state is the two files on disk and file number 1.
    /// </summary>
    class csSecurity
    {
        private const string ID = "lgmft";
        /// <summary>
        /// XOR key used both ways, since x ^ 19 ^ 19 == x: 'A' (65) ^ 19 = 82 ('R'), and 82 ^ 19 =
        /// 65.
        /// </summary>
        private const int LOCK_CODE = 19;
        /// <summary>
        /// Header size in characters: ID plus padding, skipped on decode.
        /// </summary>
        private const int HEAD_LENGTH = 50;

        /// <summary>
        /// To decrypt the filedate_old.ini
        /// </summary>
        public static void ini_Sec_Dec()
        {
            if (File.Exists(Application.StartupPath + "\\filedate_old.ini") == true)
            {
                // A leftover temp file is cleared first so FileOpen starts from an empty file.
                string strTempPath = Application.StartupPath + "\\TEMPFILE.$$$";
                if (File.Exists(strTempPath) == true)
                {
                    File.SetAttributes(strTempPath, FileAttributes.Normal);
                    File.Delete(strTempPath);
                }

                try
                {
                    // Binary mode makes FilePut write values back to back with no record
                    // structure.
                    FileSystem.FileOpen(1, strTempPath, OpenMode.Binary, OpenAccess.Write, OpenShare.Default, -1);
                    string strBuf = File.ReadAllText(Application.StartupPath + "\\filedate_old.ini");
                    // A file shorter than HEAD_LENGTH characters makes Substring throw, which
                    // lands in the catch below.
                    string strHead = strBuf.Substring(0, HEAD_LENGTH);
                    string strEncBuf = strBuf.Substring(HEAD_LENGTH, strBuf.Length - HEAD_LENGTH);
                    // Matching is case-sensitive here, while ini_Sec_Enc compares the marker
                    // case-insensitively.
                    if (strHead.Substring(0, ID.Length) == ID)
                    {
                        foreach (char Ch in strEncBuf.ToCharArray())
                        {
                            // The (byte) cast keeps only the low 8 bits, so characters above 255
                            // lose their high bits.
                            char decChar = (char)(byte)(Ch ^ LOCK_CODE);
                            FileSystem.FilePut(1, decChar, -1);
                        }
                    }// if (strHead.Substring(0, ID.Length) == ID)

                    FileSystem.FileClose(1);
                } // END try
                catch (Exception)
                {
                    FileSystem.FileClose(1);
                }

                // Runs whether or not the try succeeded, replacing the original with whatever the
                // temp file holds.
                File.SetAttributes(Application.StartupPath + "\\filedate_old.ini", FileAttributes.Normal);
                File.Delete(Application.StartupPath + "\\filedate_old.ini");
                File.Move(strTempPath, Application.StartupPath + "\\filedate_old.ini");
                if (File.Exists(strTempPath) == true)
                {
                    File.SetAttributes(strTempPath, FileAttributes.Normal);
                    File.Delete(strTempPath);
                }
            } // END if (File.Exists(Application.StartupPath + "\\filedate_old.ini") == true)
        } // END public static void ini_Sec_Dec()

        /// <summary>
        /// To encrypt the filedate_old.ini
        /// </summary>
        public static void ini_Sec_Enc()
        {
            bool blEncry = false;
            if (File.Exists(Application.StartupPath + "\\filedate_old.ini") == true)
            {
                String strTempPath = Application.StartupPath + "\\TEMPFILE.$$$";
                if (File.Exists(strTempPath) == true)
                {
                    File.SetAttributes(strTempPath, FileAttributes.Normal);
                    File.Delete(strTempPath);
                }

                try
                {
                    FileSystem.FileOpen(1, strTempPath, OpenMode.Binary, OpenAccess.Write, OpenShare.Default, -1);
                    // ReadAllText decodes the bytes as text, so the XOR works on characters, not
                    // raw bytes.
                    char[] strEncBuf = File.ReadAllText(Application.StartupPath + "\\filedate_old.ini").ToCharArray();

                    //Verify the file is already encrypted
                    if (!(strEncBuf[0].ToString().ToLowerInvariant() == "l" && strEncBuf[1].ToString().ToLowerInvariant() == "g" && strEncBuf[2].ToString().ToLowerInvariant() == "m" && strEncBuf[3].ToString().ToLowerInvariant() == "f" && strEncBuf[4].ToString().ToLowerInvariant() == "t"))
                    {
                        // Records that the temp file holds new content, so the original is
                        // replaced only in that case.
                        blEncry = true;
                        // A fresh char array is all '\0', so the header is ID followed by 45 zero
                        // characters.
                        char[] buf = new char[HEAD_LENGTH];
                        char[] strTitle = ID.ToCharArray();
                        for (int i = 0; i < ID.Length; i++)
                        {
                            FileSystem.FilePut(1, strTitle[i], -1);
                        }
                        for (int i = ID.Length; i < HEAD_LENGTH; i++)
                        {
                            FileSystem.FilePut(1, buf[i], -1);
                        }
                        for (int i = 0; i < strEncBuf.Length; i++)
                        {
                            // Same XOR as in ini_Sec_Dec, applied to the whole plain text with no
                            // header skipped.
                            char encChar = (char)(byte)(strEncBuf[i] ^ LOCK_CODE);
                            FileSystem.FilePut(1, encChar, -1);
                        }
                    } // END if (!(strEncBuf[0].ToString().ToLowerInvariant() == "l" && strEncBuf[1].ToString().ToLowerInvariant() == "g" && strEncBuf[2].ToString().ToLowerInvariant() == "m" && strEncBuf[3].ToString().ToLowerInvariant() == "f" && strEncBuf[4].ToString().ToLowerInvariant() == "t"))

                    FileSystem.FileClose(1);

                    // When the marker was already present, nothing was written and the original
                    // file stays as it is.
                    if (blEncry == true)
                    {
                        File.SetAttributes(Application.StartupPath + "\\filedate_old.ini", FileAttributes.Normal);
                        File.Delete(Application.StartupPath + "\\filedate_old.ini");
                        File.Move(strTempPath, Application.StartupPath + "\\filedate_old.ini");
                    }
                } // END try
                catch (Exception)
                {
                    FileSystem.FileClose(1);
                }

                // Removes the temp file whenever it was not moved: on an already-scrambled file,
                // or after an exception.
                if (File.Exists(strTempPath) == true)
                {
                    File.SetAttributes(strTempPath, FileAttributes.Normal);
                    File.Delete(strTempPath);
                }
            } // END if (File.Exists(Application.StartupPath + "\\filedate_old.ini") == true)
        } // END public static void ini_Sec_Enc()
    } // END class csSecurity
} // END namespace MediaFuntasiaUpdate
