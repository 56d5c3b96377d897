/*
 * One field value that holds a string, an integer, a floating value and a type character; equality
 * compares all four.
 */
using System;

namespace update.miratra
{
    public class mmField : IEquatable<mmField>
    {
        public string str;
        public long ival;
        public double dval;
        public char type;

        /// <summary>
        /// A null str matches only a null str, and a NaN dval never matches, since NaN != NaN.
        /// </summary>
        public bool Equals(mmField other)
        {
            if ((type != other.type) || (ival != other.ival) || (dval != other.dval))
                return false;
            if ((str == null && other.str != null) || (str != null && other.str == null))
                return false;
            if (str == null)
                return true;
            return str.CompareTo(other.str) == 0;
        }
    }
}
