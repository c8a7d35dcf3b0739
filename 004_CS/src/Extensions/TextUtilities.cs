/*
 * Static extension helpers for strings, characters, colours, keys and hashing. Several removal and
 * replace methods share one pattern: a StringBuilder is created only at the first character that
 * changes, and the text before that point is copied in. When nothing changes, the original string
 * instance is returned. The rest are small independent conversions and checks, such as parsing hex
 * colours, wrapping text, adding ordinal suffixes, regex validation, SHA-256 hashing of a
 * SecureString, and mapping WPF keys to ASCII codes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Input;
using System.Windows.Media;

namespace CommonCS
{
    public static class TextUtilities
    {
        /// <summary>
        /// Characters escaped by ReplaceHTMLChar and ReplaceHTMLChars; the single quote is not in
        /// the table and passes through unchanged.
        /// </summary>
        private static readonly Dictionary<char, string> htmldict = new Dictionary<char, string>() {
            { '<', "&lt;" },
            { '>', "&gt;" },
            { '&', "&amp;" },
            { '"', "&quot;" },
            { '˜', "&tilde;" },
            { 'ˆ', "&circ;" }
        };


        /// <summary>
        /// Example: "a-b-c" with chars "-" gives "abc". If none of the characters occur, the same
        /// instance comes back without allocating.
        /// </summary>
        public static string RemoveChars(this string s, string chars)
        {
            StringBuilder builder = null;
            int index = 0;
            foreach (var c in s)
            {
                if (chars.IndexOf(c) >= 0)
                {
                    if (builder == null)
                    {
                        builder = new StringBuilder(s.Length);
                        if (index > 0)
                        {
                            builder.Append(s, 0, index);
                        }
                    }
                }
                else if (builder != null)
                {
                    builder.Append(c);
                }
                index++;
            }
            if (builder != null)
            {
                return builder.ToString();
            }
            return s;
        }

        /// <summary>
        /// Same lazy-builder pattern as RemoveChars, but it drops anything char.IsWhiteSpace
        /// accepts, including tabs and line breaks.
        /// </summary>
        public static string RemoveWhiteSpaces(this string s)
        {
            StringBuilder builder = null;
            int index = 0;
            foreach (var c in s)
            {
                if (char.IsWhiteSpace(c))
                {
                    if (builder == null)
                    {
                        builder = new StringBuilder(s.Length);
                        if (index > 0)
                        {
                            builder.Append(s, 0, index);
                        }
                    }
                }
                else if (builder != null)
                {
                    builder.Append(c);
                }
                index++;
            }
            if (builder != null)
            {
                return builder.ToString();
            }
            return s;
        }

        /// <summary>
        /// Sentence punctuation plus closing brackets, which include '&gt;'.
        /// </summary>
        public static bool IsPunctuation1(this char ch)
        {
            return ch == '.' ||
                    ch == ',' ||
                    ch == ';' ||
                    ch == '!' ||
                    ch == '?' ||
                    ch == ':' ||
                    IsClosingBracket(ch);
        }

        public static bool IsQuote(this char ch)
        {
            return ch == '"';
        }

        public static bool IsOpeningBracket(this char ch)
        {
            switch (ch)
            {
                case '(':
                case '[':
                case '{':
                case '<':
                    return true;
            }
            return false;
        }

        public static bool IsClosingBracket(this char ch)
        {
            switch (ch)
            {
                case ')':
                case ']':
                case '}':
                case '>':
                    return true;
            }
            return false;
        }

        public static bool IsOtherNoSpacecharacter(this char ch)
        {
            switch (ch)
            {
                case '/':
                case '\\':
                    return true;
            }
            return false;
        }

        /// <summary>
        /// char.IsLetterOrDigit accepts any Unicode letter or digit, not only ASCII, alongside the
        /// listed symbols.
        /// </summary>
        public static bool IsLegalURLChar(this char ch)
        {
            return char.IsLetterOrDigit(ch) || "$-_.+!*'(),/\\%:".Contains(ch);
        }


        // does not handle '>' in tag values, such as <A onclick="trytobreak('<A Fake>')"
        public static string RemoveAllTags(this string s)
        {
            // A depth counter lets nested '<' be skipped together. A stray '>' is dropped and the
            // depth is clamped at 0. Text after an unclosed '<' is lost. Example: "a<b>c" gives
            // "ac".
            StringBuilder builder = new StringBuilder(s.Length);
            int depth = 0;
            foreach (char ch in s)
            {
                if (ch == '<')
                {
                    depth++;
                }
                else if (ch == '>')
                {
                    depth--;
                    if (depth < 0)
                    {
                        depth = 0;
                    }
                }
                else if (depth == 0)
                {
                    builder.Append(ch);
                }
            }
            return builder.ToString();
        }

        public static bool IsNullOrWhiteSpace(this string s)
        {
            // A string of only spaces or tabs trims to empty and so counts as blank.
            return String.IsNullOrEmpty(s) || String.IsNullOrEmpty(s.Trim());
        }

        public static bool IsNullOrEmpty(this string s)
        {
            return String.IsNullOrEmpty(s);
        }

        /// <summary>
        /// Returns the captured groups 1..n of the first match only; group 0, the whole match, is
        /// left out. No match or any exception gives an empty list.
        /// </summary>
        public static List<string> RegexMatch(this string s, System.Text.RegularExpressions.Regex regex)
        {
            var result = new List<string>();
            try
            {
                var m = regex.Match(s);
                if (m.Success)
                {
                    for (int j = 1; j < m.Groups.Count; j++)
                    {
                        result.Add(m.Groups[j].Value);
                    }
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        public static List<string> RegexMatch(this string s, string pattern)
        {
            // A new case-insensitive Regex is built on every call, and an invalid pattern throws
            // here, outside the catch above.
            return RegexMatch(s, new System.Text.RegularExpressions.Regex(pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase));
        }

        public static Color ToColor(this string hex)
        {
            // Accepts "RRGGBB" or "AARRGGBB" with optional whitespace and '#'. Alpha stays 255
            // unless 8 digits are given. Example: "#80FF0000" gives A=128, R=255, G=0, B=0. A
            // string shorter than 6 digits makes Substring throw.
            hex = RemoveWhiteSpaces(hex).TrimStart('#');

	        byte a = 255;
            byte r = 255;
            byte g = 255;
            byte b = 255;
	        int start = 0;

            var numstyle = NumberStyles.HexNumber;
	        //handle ARGB strings (8 characters long)
	        if (hex.Length == 8)
	        {
		        a = byte.Parse(hex.Substring(0, 2), numstyle);
                a = cu.Limit<byte>(a, 0, 255);
                start = 2;
	        }

	        //convert RGB characters to bytes
            r = byte.Parse(hex.Substring(start, 2), numstyle);
            g = byte.Parse(hex.Substring(start + 2, 2), numstyle);
            b = byte.Parse(hex.Substring(start + 4, 2), numstyle);

            r = cu.Limit<byte>(r, 0, 255);
            g = cu.Limit<byte>(g, 0, 255);
            b = cu.Limit<byte>(b, 0, 255);

            return Color.FromArgb(a, r, g, b);
        }

        /// <summary>
        /// Greedy wrap in which every word is followed by one space, and that space counts toward
        /// the width. Example: width 10 and "aaaa bbbb cccc" gives "aaaa bbbb \ncccc ", because
        /// 5+4+1 = 10 is not over the width. A word longer than the width still gets its own line.
        /// </summary>
        public static string Wrap(this string s, int lineWidth)
        {
            //break into words and remove extra spaces
            var split = s.Split(new[] { ' ', '\t', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);

            //wrap all lines that are longer than lineWidth
            int length = 0;
            var r = new StringBuilder();
            foreach (var x in split)
            {
                if (length + x.Length + 1 > lineWidth)
                {
                    r.Append('\n');
                    length = 0;
                }
                r.Append(x);
                r.Append(' ');
                length += x.Length + 1;
            }
            return r.ToString();
        }

        public static string Number1St2nd3rd(this string s)
        {
            int i = -1;
            const int limit = 1000000;
            // Only 0 to 999999 get a suffix; any other input is returned unchanged. int.TryParse
            // allows surrounding whitespace and the result is reformatted, so "007" becomes "7th".
            if (int.TryParse(s, out i) && (i >= 0) && (i < limit))
            {
                int units = i % 10;
                // 11, 12 and 13 take "th" despite their last digit. Example: 112 has 112 % 100 =
                // 12, giving "112th", while 22 gives "22nd".
                if (i % 100 >= 11 && i % 100 <= 13)
                {
                    units = 0;
                }
                string suffix = "th";
                switch (units)
                {
                    case 1: suffix = "st"; break;
                    case 2: suffix = "nd"; break;
                    case 3: suffix = "rd"; break;
                    default: break;
                }
                return i.ToString() + suffix;
            }
            return s;
        }

        /// <summary>
        /// Each word keeps the first whitespace character after it, and further consecutive
        /// whitespace is dropped. Example: "a  b" gives ["a ", "b"]. Because '\0' is not
        /// whitespace, leading whitespace becomes its own one-character entry.
        /// </summary>
        public static List<string> SplitForWrap(this string s)
        {
            var result = new List<string>();
            var word = new StringBuilder();
	        char lastChar = '\0';
            foreach (char ch in s)
            {
                if (char.IsWhiteSpace(ch))
                {
                    if (!char.IsWhiteSpace(lastChar))
                    {
                        word.Append(ch);
                        result.Add(word.ToString());
                        word.Length = 0;
                    }
                }
                else
                {
                    word.Append(ch);
                }
                lastChar = ch;
            }
            if (word.Length > 0)
            {
                result.Add(word.ToString());
                word.Length = 0;
            }
            return result;
        }


        /// <summary>
        /// Same lazy-builder pattern, but each character found in dict is replaced by its mapped
        /// string, which may be longer.
        /// </summary>
        public static string Replace(this string s, Dictionary<char, string> dict)
        {
            StringBuilder builder = null;
            int index = 0;
            foreach (var c in s)
            {
                if (dict.ContainsKey(c))
                {
                    if (builder == null)
                    {
                        builder = new StringBuilder(s.Length);
                        if (index > 0)
                        {
                            builder.Append(s, 0, index);
                        }
                    }
                    builder.Append(dict[c]);
                }
                else if (builder != null)
                {
                    builder.Append(c);
                }
                index++;
            }
            if (builder != null)
            {
                return builder.ToString();
            }
            return s;
        }

        public static string ReplaceHTMLChar(this char ch)
        {
            if (htmldict.ContainsKey(ch))
            {
                return htmldict[ch];
            }
            return new string(ch, 1);
        }

        public static string ReplaceHTMLChars(this string s)
        {
            return Replace(s, htmldict);
        }

        public static string InParentheses(this string s)
        {
            return "(" + s + ")";
        }

        /// <summary>
        /// Example: "john" gives "J.". The upper-casing uses the current culture.
        /// </summary>
        public static string ToInitial(this string s)
        {
            if (String.IsNullOrEmpty(s))
            {
                return string.Empty;
            }
            return (s.Substring(0, 1).ToUpper() + ".");
        }

        public static bool IsValidEmail(this string s)
        {
            // The domain part is either a bracketed IP prefix or dotted labels, ending in 2 to 4
            // letters or 1 to 3 digits.
            return System.Text.RegularExpressions.Regex.IsMatch(s, @"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$");
        }

        public static bool IsValidFileName(this string s)
        {
            // Only ASCII letters, digits, underscore, hyphen and whitespace are allowed, so
            // "a.txt" does not match.
            return System.Text.RegularExpressions.Regex.IsMatch(s, @"^[a-zA-Z0-9_\s-]+$");
        }

        public static bool IsValidURL(this string s)
        {
            // The pattern lists only lowercase letters and no IgnoreCase option is passed, so
            // uppercase host letters don't match.
            var regex = @"^(([0-9a-z_!~*'().&=+$%-]+: )?[0-9a-z_!~*'().&=+$%-]+@)?(([0-9]{1,3}\.){3}[0-9]{1,3}|([0-9a-z_!~*'()-]+\.)*([0-9a-z][0-9a-z-]{0,61})?[0-9a-z]\.[a-z]{2,6})(:[0-9]{1,4})?((/?)|(/[0-9a-z_!~*'().;?:@&=+$,%#-]+)+/?)$";

            return System.Text.RegularExpressions.Regex.IsMatch(s, regex);
        }

        public static int FindFirstDifferentChar(this string s, string s1)
        {
            // Example: "abc" against "abd" gives 2. When one string is a prefix of the other, the
            // shorter length is returned, so "ab" against "abc" gives 2. Equal strings give -1.
            for (int a = 0; a < s.Length && a < s1.Length; a++)
            {
                if (s[a] != s1[a])
                {
                    return a;
                }
            }
            if (s.Length != s1.Length)
            {
                return Math.Min(s.Length, s1.Length);
            }
            return -1;
        }

        public static string ToFirstUpper(this string s)
        {
            return Char.ToUpper(s[0]) + s.Substring(1);
        }

        public static string ToFirstLower(this string s)
        {
            return Char.ToLower(s[0]) + s.Substring(1);
        }

        public static byte[] ToBytes(this string s)
        {
            return System.Text.UTF8Encoding.UTF8.GetBytes(s);
        }

        public static string VisualizeData(this byte[] data)
        {
            // Decodes as UTF-8 and shows NUL characters as spaces so the text stays readable.
            return new string(Encoding.UTF8.GetChars(data).Select(ch => (ch == 0) ? ' ' : ch).ToArray());
        }

        public static string Crop(this string s, int maxlen)
        {
            // Keeps the last maxlen characters, not the first. Example: "abcdef" with 3 gives
            // "def".
            if (s.Length > maxlen)
            {
                return s.Substring(s.Length - maxlen, maxlen);
            }
            return s;
        }


        public static string ToInvariantString<T>(this T t) where T : System.IConvertible
        {
            // An enum is converted to int first; the recursive call then formats that int with the
            // invariant culture. Example: an enum value 3 gives "3".
            if (typeof(T).IsEnum)
            {
                return Convert.ToInt32(t).ToInvariantString();
            }
            return t.ToString(CultureInfo.InvariantCulture);
        }


        public static T Parse<T>(this string s, T _default) where T : struct
        {
            if (s.IsNullOrEmpty())
            {
                return _default;
            }
            // Uses the type's TypeDescriptor converter. Empty input, a type with no string
            // conversion, or any conversion exception all return _default.
            var converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(T));
            if (converter.CanConvertFrom(typeof(string)))
            {
                try
                {
                    return (T)converter.ConvertFrom(s);
                }
                catch
                {
                }
            }
            return _default;
        }

        public static string Base64ToUrlFriendlyString(this string s)
        {
            // Replaces the three Base64 symbols that are awkward in URLs. The mapping can't be
            // reversed, because 'e', 'p' and 's' are also ordinary Base64 characters.
            var array = s.ToCharArray();
            for (int a = 0; a < array.Length; a++)
            {
                switch (array[a])
                {
                case '=': array[a] = 'e'; break;
                case '+': array[a] = 'p'; break;
                case '/': array[a] = 's'; break;
                }
            }
            return new string(array);
        }

        /// <summary>
        /// Copies data.Length bytes from the unmanaged BSTR, hashes them with SHA-256 and
        /// Base64-encodes the result. A 32-byte hash gives 44 characters ending in one '=', which
        /// becomes 'e'. The finally block clears the byte buffer and the hash object and zero-frees
        /// the BSTR, even if hashing throws.
        /// </summary>
        public static string HashSecureString(SecureString data)
        {
            var p = IntPtr.Zero;
            var b = new byte[data.Length];
            var c = new SHA256Cng();
            try
            {
                p = Marshal.SecureStringToBSTR(data);
                Marshal.Copy(p, b, 0, b.Length);
                return Convert.ToBase64String(c.ComputeHash(b)).Base64ToUrlFriendlyString();
            }
            finally
            {
                Array.Clear(b, 0, b.Length);
                c.Clear();
                Marshal.ZeroFreeBSTR(p);
            }
        }

        /// <summary>
        /// Built on the first call to KeyToAsciiUpper and reused afterwards.
        /// </summary>
        private static Dictionary<Key, byte> keyMapping;

        /// <summary>
        /// Letter keys map to 'A' through 'Z', and both the top-row digits and the numpad digits
        /// map to '0' through '9'. Any other key gives 0. The loops rely on each range being
        /// contiguous in the Key enum. Example: Key.NumPad7 gives 55.
        /// </summary>
        public static byte KeyToAsciiUpper(Key key)
        {
            byte cc;
            if (keyMapping == null)
            {
                keyMapping = new Dictionary<Key, byte>();
                byte c;
                c = (byte)'A';
                for (Key key2 = Key.A; key2 <= Key.Z; key2++)
                {
                    keyMapping.Add(key2, c);
                    c++;
                }
                c = (byte)'0';
                for (Key key2 = Key.NumPad0; key2 <= Key.NumPad9; key2++)
                {
                    keyMapping.Add(key2, c);
                    c++;
                }
                c = (byte)'0';
                for (Key key2 = Key.D0; key2 <= Key.D9; key2++)
                {
                    keyMapping.Add(key2, c);
                    c++;
                }
            }
            cc = 0;
            keyMapping.TryGetValue(key, out cc);
            return cc;
        }

    }

}
