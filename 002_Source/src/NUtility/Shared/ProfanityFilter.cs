using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace NUtility.Shared
{
    /// <summary>
    /// Finds and masks whole words of the list ProfanityFilter.txt (one word a line, shipped inside the assembly).
    /// Case is ignored; a listed word inside a longer word ("class", "scrap") is left alone.
    /// </summary>
    public static class ProfanityFilter
    {
        private static readonly Regex _words = Load();

        private static Regex Load()
        {
            var assembly = typeof(ProfanityFilter).Assembly;
            using (var stream = assembly.GetManifestResourceStream("NUtility.Shared.ProfanityFilter.txt"))
            using (var reader = new StreamReader(stream))
            {
                var words = reader.ReadToEnd()
                    .Split('\n')
                    .Select(o => o.Trim())
                    .Where(o => o.Length > 0)
                    .Select(Regex.Escape);
                return new Regex(@"\b(" + string.Join("|", words) + @")\b", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            }
        }

        public static bool Contains(string text)
        {
            return !string.IsNullOrEmpty(text) && _words.IsMatch(text);
        }

        public static string Clean(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            return _words.Replace(text, o => new string('*', o.Length));
        }
    }
}
