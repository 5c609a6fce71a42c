/*
 * Two static helpers: one counts how many array entries equal a given string, the other maps a
 * numeric key to a three-letter language code.
 */
namespace MediaFuntasiaUpdate
{
    public class csString
    {
        /// <summary>
        /// Uses string ==, an ordinal, case-sensitive comparison: {"a","A","a"} with "a" gives 2.
        /// An empty array gives 0; a null array throws on Length.
        /// </summary>
        public static int GetCountWord(string[] sOrgText, string sFindText)
        {
            int rwCount = 0;

            for (int i = 0; i < sOrgText.Length; i++)
            {
                if (sOrgText[i] == sFindText)
                {
                    rwCount = rwCount + 1;
                }
            }

            return rwCount;
        }


        /// <summary>
        /// Eleven listed keys map to their own codes; any other key, including 0 and negative
        /// values, returns "Eng", the same code key 9 gives, so the result is never empty.
        /// </summary>
        public static string GetLang(short keyValue)
        {
            string strValue = string.Empty;

            switch (keyValue)
            {
                case 9:
                    {
                        strValue = "Eng";
                        break;
                    }
                case 18:
                    {
                        strValue = "Kor";
                        break;
                    }
                case 1046:
                    {
                        strValue = "Brz";
                        break;
                    }
                case 6:
                    {
                        strValue = "Dan";
                        break;
                    }
                case 7:
                    {
                        strValue = "Deu";
                        break;
                    }
                case 10:
                    {
                        strValue = "Esn";
                        break;
                    }
                case 11:
                    {
                        strValue = "Fin";
                        break;
                    }
                case 12:
                    {
                        strValue = "Fra";
                        break;
                    }
                case 20:
                    {
                        strValue = "Nor";
                        break;
                    }
                case 29:
                    {
                        strValue = "Sve";
                        break;
                    }
                case 31:
                    {
                        strValue = "Trk";
                        break;
                    }
                default:
                    {
                        strValue = "Eng";
                        break;
                    }
            }

            return strValue;
        }
    }
}
