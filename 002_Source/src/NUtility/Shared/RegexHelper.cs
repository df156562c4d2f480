using System.Text.RegularExpressions;

namespace NUtility.Shared
{
    /// <summary>
    /// Character filters for user text. Letters and digits are ASCII; "special" is the printable ASCII punctuation that
    /// names, chat, chat links ([ITEM#12]), e-mail addresses and URLs use, less the backslash and backquote.
    /// Rich text tags (&lt;b&gt;, &lt;color=red&gt;) are removed by StripMarkup.
    /// </summary>
    public static class RegexHelper
    {
        private const string ALPHA = "a-zA-Z";
        private const string NUMERIC = "0-9";
        private const string SPECIAL = @"!""#$%&'()*+,\-./:;<=>?@\[\]^_{|}~";

        private static readonly Regex _markup = new Regex("<[^<>]*>", RegexOptions.Compiled);
        private static readonly Regex _doubleSpaces = new Regex(" {2,}", RegexOptions.Compiled);

        #region Strip

        public static string StripToAlphaNumeric(string text)
        {
            return StripToAlphaNumeric(text, false, false);
        }

        public static string StripToAlphaNumeric(string text, bool allowSpaces)
        {
            return StripToAlphaNumeric(text, allowSpaces, false);
        }

        public static string StripToAlphaNumeric(string text, bool allowSpaces, bool allowNewLines)
        {
            return Strip(text, ALPHA + NUMERIC, allowSpaces, allowNewLines);
        }

        public static string StripToAlphaNumericSpecial(string text, bool allowSpaces, bool allowNewLines)
        {
            return Strip(text, ALPHA + NUMERIC + SPECIAL, allowSpaces, allowNewLines);
        }

        public static string GetAlphaNumeric(string text, bool allowSpaces)
        {
            return StripToAlphaNumeric(text, allowSpaces, false);
        }

        public static string StripMarkup(string text)
        {
            return string.IsNullOrEmpty(text) ? text : _markup.Replace(text, string.Empty);
        }

        public static string StripDoubleSpaces(string text)
        {
            return string.IsNullOrEmpty(text) ? text : _doubleSpaces.Replace(text, " ");
        }

        #endregion

        #region Contains

        public static bool ContainsNonAlpha(string text, bool spacesAllowed)
        {
            return ContainsOther(text, ALPHA, spacesAllowed);
        }

        public static bool ContainsNonAlphaNumeric(string text, bool spacesAllowed)
        {
            return ContainsOther(text, ALPHA + NUMERIC, spacesAllowed);
        }

        public static bool ContainsNonAlphaNonSpecial(string text, bool spacesAllowed)
        {
            return ContainsOther(text, ALPHA + SPECIAL, spacesAllowed);
        }

        public static bool ContainsNonAlphaNumericNonSpecial(string text, bool spacesAllowed)
        {
            return ContainsOther(text, ALPHA + NUMERIC + SPECIAL, spacesAllowed);
        }

        #endregion

        private static string GetOtherPattern(string allowed, bool allowSpaces, bool allowNewLines)
        {
            return "[^" + allowed + (allowSpaces ? " " : "") + (allowNewLines ? @"\r\n" : "") + "]";
        }

        private static string Strip(string text, string allowed, bool allowSpaces, bool allowNewLines)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            return Regex.Replace(text, GetOtherPattern(allowed, allowSpaces, allowNewLines), string.Empty);
        }

        private static bool ContainsOther(string text, string allowed, bool spacesAllowed)
        {
            if (string.IsNullOrEmpty(text))
                return false;
            return Regex.IsMatch(text, GetOtherPattern(allowed, spacesAllowed, false));
        }
    }
}
