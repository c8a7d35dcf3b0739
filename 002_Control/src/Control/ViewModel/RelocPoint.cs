/*
 * A relocation point with x, y and a page flag, which converts to and from "x,y,flag" text and
 * compares by value.
 */
using System;
using CommonCS;

namespace Control.ViewModel
{
    public class RELOCPOINT
    {
        public int x;
        public int y;
        public bool bPage;

        /// <summary>
        /// Writes the flag as 1 or 0, so Parse reads the string back to an equal point.
        /// </summary>
        public override string ToString() { return string.Format("{0},{1},{2}", x, y, bPage ? "1" : "0"); }

        /// <summary>
        /// Lenient parsing: fewer than two tokens gives 0,0,false, unreadable numbers stay 0, and
        /// any nonzero third token sets the flag. For example, "5 7 2" gives x 5, y 7 and bPage
        /// true.
        /// </summary>
        public static RELOCPOINT Parse(string s)
        {
            var result = new RELOCPOINT();
            if (TextUtilities.IsNullOrEmpty(s)) { return result; }
            var array = s.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (array.Length < 2) { return result; }
            int.TryParse(array[0], out result.x);
            int.TryParse(array[1], out result.y);
            if (array.Length >= 3)
            {
                int b = 0;
                int.TryParse(array[2], out b);
                result.bPage = b != 0;
            }
            return result;
        }

        /// <summary>
        /// Two nulls are equal and a null never equals a non-null; otherwise all three fields must
        /// match.
        /// </summary>
        public static bool operator ==(RELOCPOINT  r1, RELOCPOINT r2)
        {
            if (r1 is null) { return r2 is null; }
            if (r2 is null) { return false; }
            return r1.x == r2.x && r1.y == r2.y && r1.bPage == r2.bPage;
        }

        public static bool operator != (RELOCPOINT r1, RELOCPOINT r2)
        {
            return !(r1 == r2);
        }

        public override bool Equals(object obj)
        {
            var other = obj as RELOCPOINT;
            return other != null && this == other;
        }
        public bool Equals(RELOCPOINT p) { return this == p; }

        /// <summary>
        /// Combines the same three fields that equality compares, so equal points always hash
        /// alike.
        /// </summary>
        public override int GetHashCode()
        {
            return ((12643 + x) * 47 + y) * 47 + (bPage ? 1 : 0);
        }
    }
}
