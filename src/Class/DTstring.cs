/*
 * Static string helpers that split on characters or on a regular expression, count a character's
 * occurrences, and return the tail from a character's first occurrence. None of them checks for a
 * null source, so a null strSource throws.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace DraleTo.Class
{
    public class DTstring
    {
        public DTstring()
        {

        }

        public static string[] arrStrSplit(string strSource, char[] chCharSplit)
        {
            string[] strAfter = strSource.Split(chCharSplit);
            return strAfter;
        }


        /// <summary>
        /// strSplit is a regular-expression pattern, not literal text, so characters such as "." or
        /// "|" must be escaped to split on themselves.
        /// </summary>
        public static string[] arrStrRsplit(string strSource, string strSplit)
        {
            string[] strAfter = Regex.Split(strSource, strSplit);
            return strAfter;
        }
        #region Count chuoi
        public static int countChInStr(string strSource, char chType)
        {
            int intCount = 0;
            // Each pass cuts the string just after the next match, so "a,b,,c" with ',' counts 3;
            // adjacent matches are each counted.
            for (string strRest = strSource; strRest.IndexOf(chType) != -1; strRest = strRest.Substring(strRest.IndexOf(chType) + 1))
            {
                intCount += 1;
            }

            return intCount;
        }

        /// <summary>
        /// Returns the text from the first occurrence of chType onward, that character included:
        /// "ab:cd" with ':' gives ":cd", and no occurrence gives an empty string.
        /// </summary>
        public static string subStrSplit(string strSource, char chType)
        {
            int intIndex = strSource.IndexOf(chType);
            if (intIndex < 0) return string.Empty;
            string strReturn = strSource.Substring(intIndex);
            return strReturn;
        }
        #endregion


    }


}
