namespace ThePit.Logic
{
    public static class Grammar
    {
        public static string GetIndefiniteArticle(string word)
        {
            if (string.IsNullOrEmpty(word))
                return "a";

            return "aeiouAEIOU".IndexOf(word[0]) >= 0 ? "an" : "a";
        }
    }
}
