using System;

namespace MediaFuntasiaUpdate
{
    public class csFunctions
    {
        /// <summary>
        /// Compares two dotted versions part by part (a missing part counts as 0): > 0 when sVerA is later, 0 when equal, < 0 when earlier
        /// </summary>
        public static int VerString_Check(string sVerA, string sVerB)
        {
            string[] partsA = sVerA.Trim().Split('.');
            string[] partsB = sVerB.Trim().Split('.');

            for (int i = 0; i < Math.Max(partsA.Length, partsB.Length); i++)
            {
                // Parts compare as numbers, so 1.10 beats 1.9; an empty part counts as 0 and a
                // non-numeric one throws.
                long numA = (i < partsA.Length && partsA[i] != "") ? Convert.ToInt64(partsA[i]) : 0;
                long numB = (i < partsB.Length && partsB[i] != "") ? Convert.ToInt64(partsB[i]) : 0;

                if (numA != numB)
                {
                    return numA.CompareTo(numB);
                }
            }

            return 0;
        }
    }
}
