/*
 * Collects text and a parallel list holding one HighlightColor per character, so index i of the
 * colour array describes character i of the string. Build returns both as a pair and empties the
 * builder.
 */
using System.Collections.Generic;
using System.Text;
using System.Linq;
using ElveLio.MML;

namespace ElveLio
{
    public class HighlightTextBuilder
    {
        private readonly List<HighlightColor> _colors = new List<HighlightColor>();
        private readonly StringBuilder _sb = new StringBuilder();

        public void Clear()
        {
            _colors.Clear();
            _sb.Clear();
        }

        /// <summary>
        /// Appending "ab" in Symbol adds two characters and two Symbol entries.
        /// </summary>
        public HighlightTextBuilder Append(string text, HighlightColor color = HighlightColor.None)
        {
            _sb.Append(text);
            _colors.AddRange(Enumerable.Repeat(color, text.Length));
            return this;
        }

        public HighlightTextBuilder AppendNewLine()
        {
            return Append(System.Environment.NewLine);
        }

        public (string text, HighlightColor[] colors) Build()
        {
            string text = _sb.ToString();
            var colors = _colors.ToArray();
            // Resetting after the copies lets one instance serve repeated builds. A Build with
            // nothing appended returns an empty string and an empty array.
            Clear();
            return (text, colors);
        }
    }
}
