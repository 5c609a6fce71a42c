/*
 * Supplies the Windows folder path, and turns the current UI culture's LCID into the language ID
 * and language name the updater uses.
 */
using System;
using System.Globalization;

namespace MediaFuntasiaUpdate
{
    public class csCommon
    {
        public static string g_Get_WindowsDir()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Windows);
        }

        public short g_Get_UserSelectedLanguage(ref string langName)
        {
            short langID = (short)CultureInfo.CurrentUICulture.LCID;

            //Brazilian Portuguese keeps its sub language
            if (langID != 1046)
            {
                // Keeping the low 10 bits drops the sublanguage, e.g. 1042 & 0x3FF gives 18.
                langID = (short)(langID & 0x3FF);
            }

            langName = csString.GetLang(langID);

            return langID;
        }
    }
}
