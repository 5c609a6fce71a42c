/*
 * Resolves the update server address. Web_User_Detect takes a site name from server.dat beside the
 * executable, decodes it with g_WS_Decrypt and saves it to the INI, or reads it back from the INI
 * when the file is missing, then builds ServerName and ServerSite. g_WS_Encrypt writes the layout
 * g_WS_Decrypt reads: a 33-character header of "V", one hex key digit per character and "X"
 * padding, followed by two hex digits per character. C_HexInt converts Conversion.Hex text back to
 * an integer.
 */
namespace MediaFuntasiaUpdate
{
    using Microsoft.VisualBasic;
    using MediaFuntasiaLog;
    using System;
    using System.IO;
    using System.Windows.Forms;

    internal class csServerInfo
    {
        public void Web_User_Detect()
        {
            string userinfo;
            // The file takes precedence over the INI, and writing its decoded value keeps it
            // available on later runs without the file.
            if (File.Exists(Application.StartupPath + "\\server.dat"))
            {
                userinfo = File.ReadAllText(Application.StartupPath + "\\server.dat").Trim();
                userinfo = this.g_WS_Decrypt(userinfo);
                csINI.SET_INI("userinfo", "sitename", userinfo);
            }
            else
            {
                userinfo = csINI.getINI("userinfo", "sitename");
            }
            // ServerSite is derived from ServerName, so the two must be set in this order.
            csInfo.ServerName = userinfo + "/MediaFuntasia";
            csInfo.ServerSite = csInfo.ServerName + "/Update";
        }

        private string g_WS_Decrypt(string CypherText)
        {
            int keyBase;
            string cipherHex;
            string keyChar;
            int cipherValue;
            int keyOffset;
            string body;
            int shifted;
            int charCode;
            string plainText = "";
            // The body starts at index 32, but pairs are read from body index 1, so the hex pairs
            // really begin at index 33; key digit i is header index i, right after the leading
            // "V".
            body = CypherText.Substring(0x20, CypherText.Length - 0x20);
            for (int i = 1; i < ((body.Length / 2) + 1); i++)
            {
                cipherHex = body.Substring(i * 2 - 1, 2);
                keyChar = CypherText.Substring(i, 1);
                cipherValue = this.C_HexInt(cipherHex);
                shifted = cipherValue - i;
                keyBase = 0x2f + this.C_HexInt(keyChar);
                keyOffset = keyBase % 0x39;
                // Example: key digit "3" gives (47+3)%57 = 50; pair "7A" at i=1 is 122, minus 1 is
                // 121, minus 50 gives character code 71.
                charCode = shifted - keyOffset;
                plainText = plainText + Strings.Chr(charCode);
            }
            return plainText;
        }

        private string g_WS_Encrypt(string sPlainText)
        {
            int padCount;
            string cipher;
            int charCode;
            int keyOffset;
            string keyHex;
            int keyValue;
            int[] keyValues;
            string[] keyHexes;
            string[] charHexes;
            Random random;
            int keyIndex;
            int charIndex;
            int keyCharIndex;
            int padIndex;
            int hexIndex;
            string result;
            try
            {
                // The arrays are 32 long and indexed from 1, so text of 32 or more characters
                // throws and the catch returns "".
                keyValues = new int[0x20];
                keyHexes = new string[0x20];
                charHexes = new string[0x20];
                random = new Random(DateTime.Now.Millisecond);
                keyIndex = 1;
                while (keyIndex < 0x20)
                {
                    // Scales 0..999 to 0..15, so each key is a single hex digit.
                    keyValue = (int)(random.Next(0, 0x3e8) / 1000f * 16f);
                    keyHex = Conversion.Hex(keyValue);
                    keyValues[keyIndex] = keyValue;
                    keyHexes[keyIndex] = keyHex;
                    keyIndex++;
                }
                charIndex = 1;
                while (charIndex < (sPlainText.Length + 1))
                {
                    charCode = Strings.Asc(sPlainText.Substring(charIndex - 1, 1));
                    // k=3 gives offset 50, k=12 gives 2 (59 mod 57). The position is added as
                    // well, so repeated characters encode differently.
                    keyOffset = keyValues[charIndex] + 0x2f;
                    keyOffset %= 0x39;
                    charCode += keyOffset;
                    charCode += charIndex;
                    charHexes[charIndex] = Conversion.Hex(charCode);
                    charIndex++;
                }
                cipher = "V";
                keyCharIndex = 1;
                while (keyCharIndex < (sPlainText.Length + 1))
                {
                    cipher = cipher + keyHexes[keyCharIndex];
                    keyCharIndex++;
                }
                // Pads to 33 characters so the pairs start at a fixed index whatever the text
                // length.
                padCount = 0x21 - cipher.Length;
                padIndex = 0;
                while (padIndex < padCount)
                {
                    cipher = cipher + "X";
                    padIndex++;
                }
                hexIndex = 1;
                while (hexIndex < 0x20)
                {
                    if (charHexes[hexIndex] != null)
                    {
                        cipher = cipher + charHexes[hexIndex];
                    }
                    hexIndex++;
                }
                result = cipher;
            }
            catch (Exception)
            {
                result = "";
            }
            return result;
        }

        private int C_HexInt(string sHex)
        {
            int value = 0;
            // Matches by comparing uppercase Conversion.Hex output for 0 to 254; unmatched text
            // yields 0.
            for (int index = 0; index < 0xff; index++)
            {
                if (Conversion.Hex(index) == sHex)
                {
                    value = index;
                    break;
                }
            }
            return value;
        }
    }
}
