using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace ObvoTra
{
    /// <summary>
    /// Stretches the text in an exported PSD with accented letters and filler words and
    /// wraps it in square brackets so it stands out when reviewing the translated
    /// file.
    /// </summary>
    public static class PseudoTranslation
    {
        /// <summary>
        /// This string and AccentTarget must stay the same length. Each letter here maps to the
        /// character at the same index in AccentTarget, and letters not listed are kept.
        /// </summary>
        private const string AccentSource = "aeioucnstyzlrdgkAEIOUCNSTYZLRDGK";
        private const string AccentTarget = "åéîőüçñšţýžĺŕðğķÅÉÎŐÜÇÑŠŢÝŽĹŔÐĞĶ";
        /// <summary>
        /// This is repeated and cut to the length needed. It starts with a space so the filler
        /// reads as separate words after the line.
        /// </summary>
        private const string FillerText = " ĺőŕéɱ ïƥšüɱ ðőĺőŕ šîţ åɱéţ çőñšéçţéţüŕ";

        /// <summary> Appended to the PSD name when pseudo translation is saved alongside the export. </summary>
        public const string FileSuffix = "_pseudo";

        /// <summary>
        /// Where the pseudo translated PSD is saved, beside the source PSD.
        /// </summary>
        /// <param name="psdPath"> The full path of the exported PSD. </param>
        public static string OutputPath(string psdPath)
        {
            // For example, "C:\out\card.psd" becomes "C:\out\card_pseudo.psd". A null directory is
            // replaced by an empty string so Combine gets no null argument.
            return Path.Combine
            (
                Path.GetDirectoryName(psdPath) ?? string.Empty,
                Path.GetFileNameWithoutExtension(psdPath) + FileSuffix + Path.GetExtension(psdPath)
            );
        }

        /// <summary>
        /// Pseudo-translates an artlayer's text and wraps it in square brackets. Line
        /// breaks are kept, and trailing spaces stay where they were.
        /// </summary>
        /// <param name="text"> The text to placeholder. </param>
        /// <param name="extraPercent"> How much longer than the source the placeholder should be. </param>
        public static string Translate(string text, int extraPercent)
        {
            // Null or empty text is returned unchanged.
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            var builder = new StringBuilder();

            foreach (var token in SplitKeepBreaks(text))
            {
                // A line of only whitespace is copied as it is, so it gets no filler and no
                // brackets.
                if (token == "\r" || token == "\n" || string.IsNullOrWhiteSpace(token))
                {
                    builder.Append(token);
                }
                else
                {
                    builder.Append(Bracket(Run(token, extraPercent)));
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Pseudo-translates text without brackets. Each line gets accented letters and
        /// filler, and its trailing spaces and tabs stay at the end.
        /// </summary>
        /// <param name="text"> The text to placeholder. </param>
        /// <param name="extraPercent"> How much longer than the source the placeholder should be. </param>
        public static string Run(string text, int extraPercent)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            var builder = new StringBuilder();

            foreach (var token in SplitKeepBreaks(text))
            {
                if (token == "\r" || token == "\n" || token.Length == 0)
                {
                    builder.Append(token);
                    continue;
                }

                var body = token.TrimEnd(' ', '\t');
                var trailing = token.Substring(body.Length);
                // The filler length counts the whole line, trailing spaces included, and a
                // negative percent counts as zero. For example, "Hello" at 50% gives 5 × 50 / 100
                // = 2.5, which rounds away from zero to 3 filler characters.
                var fillerLength = (int)Math.Round(token.Length * Math.Max(0, extraPercent) / 100d, MidpointRounding.AwayFromZero);

                // The filler goes before the trailing spaces and tabs, so they stay at the end of
                // the line.
                builder.Append(Accent(body)).Append(FillerOf(fillerLength)).Append(trailing);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Pseudo-translates a whole paragraph frame: the title body and every run in a
        /// paragraph frame, keeping one pair of brackets round each paragraph.
        /// The leading bracket goes after the paragraph's indent tabs, as the title body
        /// does.
        /// </summary>
        /// <param name="frame"> The paragraph frame to pseudo translate. </param>
        /// <param name="extraPercent"> How much longer than the source the placeholder should be. </param>
        public static void TranslateFrame(TextFrameAttributes frame, int extraPercent)
        {
            if (frame == null)
            {
                return;
            }

            // The title body gets brackets round each line. The paragraph runs get one pair round
            // each paragraph.
            frame.ArtlayerContent = Translate(frame.ArtlayerContent, extraPercent);

            if (frame.TextframeParagraphs == null)
            {
                return;
            }

            foreach (var paragraph in frame.TextframeParagraphs)
            {
                var runs = paragraph?.ParagraphText;

                if (runs == null || runs.Count == 0)
                {
                    continue;
                }

                // Every run is stretched before any bracket is added, so the brackets don't count
                // towards the filler length.
                foreach (var run in runs)
                {
                    run.Value = Run(run.Value, extraPercent);
                }

                // Put a bracket at the first and last runs that carry any text. A run
                // with nothing in it has no brackets to move.
                var first = runs.FirstOrDefault(r => !string.IsNullOrWhiteSpace(r.Value));
                var last = runs.LastOrDefault(r => !string.IsNullOrWhiteSpace(r.Value));

                if (first != null)
                {
                    first.Value = InsertAfterLeading(first.Value, "[");
                    // When first is found, last is found too, because both use the same test. If a
                    // paragraph has a single text run, that run gets both brackets.
                    last.Value = InsertBeforeTrailing(last.Value, "]");
                }
            }
        }

        private static string Accent(string text)
        {
            var builder = new StringBuilder(text.Length);

            foreach (var c in text)
            {
                var i = AccentSource.IndexOf(c);
                builder.Append(i >= 0 ? AccentTarget[i] : c);
            }

            return builder.ToString();
        }

        private static string FillerOf(int length)
        {
            var builder = new StringBuilder(length);

            while (builder.Length < length)
            {
                builder.Append(FillerText, 0, Math.Min(FillerText.Length, length - builder.Length));
            }

            return builder.ToString();
        }

        private static string Bracket(string text)
        {
            return InsertBeforeTrailing(InsertAfterLeading(text, "["), "]");
        }

        private static string InsertAfterLeading(string text, string mark)
        {
            var index = 0;
            // Leading whitespace is skipped, so the bracket goes after any indent tabs.
            while (index < text.Length && char.IsWhiteSpace(text[index]))
            {
                index++;
            }

            return text.Insert(index, mark);
        }

        private static string InsertBeforeTrailing(string text, string mark)
        {
            var index = text.Length;
            while (index > 0 && char.IsWhiteSpace(text[index - 1]))
            {
                index--;
            }

            return text.Insert(index, mark);
        }

        /// <summary>
        /// Splits the text into lines and line breaks. The line breaks are their own
        /// pieces so they can be kept as they were written.
        /// </summary>
        private static IEnumerable<string> SplitKeepBreaks(string text)
        {
            var start = 0;

            for (var i = 0; i < text.Length; i++)
            {
                if (text[i] != '\r' && text[i] != '\n')
                {
                    continue;
                }

                if (i > start)
                {
                    yield return text.Substring(start, i - start);
                }

                // Each break character is its own piece. "\r\n" gives "\r" and then "\n", with no
                // empty line between them.
                yield return text[i].ToString();
                start = i + 1;
            }

            if (start < text.Length)
            {
                yield return text.Substring(start);
            }
        }
    }
}
