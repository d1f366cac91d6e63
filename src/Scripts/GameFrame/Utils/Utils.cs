/*
 * String parsing helpers that swallow parse exceptions, plus cached Type objects for float, int
 * and string. ToInt returns 0 for text that fails to parse. ToBaseValue tries float, then int, and
 * otherwise hands back the string.
 */
using System;
using UnityEngine;

namespace TorvoNia
{
    public class Utils
    {
        public Utils()
        {
        }
        public static readonly Type floatType = typeof(float);
        public static readonly Type intType = typeof(int);
        public static readonly Type stringType = typeof(string);

        /// <summary>
        /// Null, non-numeric and out-of-range text such as "99999999999" all give 0.
        /// </summary>
        public static int ToInt(string str)
        {
            try
            {
                int r = Int32.Parse(str);
                return r;
            }
            catch (System.Exception)
            {

            }
            return 0;
        }

        /// <summary>
        /// Because float parsing accepts whole numbers, "12" comes back as a boxed float 12 rather
        /// than an int. Non-numeric text is returned unchanged.
        /// </summary>
        public static object ToBaseValue(string str)
        {
            try
            {
                float r = float.Parse(str);
                return r;
            }
            catch (System.Exception)
            {

            }

            try
            {
                int ir = Int32.Parse(str);
                return ir;
            }
            catch (System.Exception)
            {

            }

            return str;
        }
    }
}
