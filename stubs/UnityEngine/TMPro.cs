// Stand-in for TextMesh Pro (TMPro): the text components keep text, colour, size and wrapping. Text is laid out
// the plainest way: one line, one unit per visible character from x = 0 (rich-text tags such as <link>, <color>,
// <#hex> and <b> take no room), so the character at a point's x, and the <link> holding it, are found by counting.
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        private string _text = string.Empty;

        public string text
        {
            get { return _text; }
            set { _text = value ?? string.Empty; }
        }

        public float alpha
        {
            get { return color.a; }
            set { color = new Color(color.r, color.g, color.b, value); }
        }

        public float fontSize { get; set; } = 36f;

        public bool enableWordWrapping { get; set; } = true;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public static class TMP_TextUtilities
    {
        private static readonly Regex TagOrCharacter = new Regex(@"<(/?(link|color|b|i|u|s|size)(=[^>]*)?|#[0-9a-f]{3,8})>|.",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

        /// <summary>The index of the link holding the character at the position's x (one unit a character), or -1.</summary>
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            int column = Mathf.FloorToInt(position.x), x = 0, links = 0, link = -1;
            foreach (Match m in TagOrCharacter.Matches(text.text))
            {
                if (!m.Groups[1].Success)
                {
                    if (x++ == column)
                    {
                        return link;
                    }
                }
                else if (m.Groups[2].Value.Equals("link", StringComparison.OrdinalIgnoreCase))
                {
                    link = m.Value[1] == '/' ? -1 : links++;
                }
            }
            return -1;
        }
    }
}
