/*
 * Divides by ten, truncating toward zero: 57.9 returns "5".
 */
using System;

namespace QuaraRel.Core.Utils
{
    public class SOLRITRAUtils
    {
        public static string Code(Double code)
        {
            return ((int)(code / 10)).ToString();
        }
    }
}
