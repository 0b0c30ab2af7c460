using System;
using System.Linq;
using System.Text;

namespace Tellevio.CorelDraw.Export
{
    /// <summary>
    /// Scrambles origText from external documents.
    /// </summary>
    public class ScrambleText
    {
        /// <summary>
        /// Scrambles the incoming origText with out-of-document text.
        /// </summary>
        /// <param name="origText">Items as originText.</param>
        /// <returns></returns>
        public static string Scramble(string origText)
        {
            // Texts of ten characters or fewer come back unchanged.
            if (origText.Length <= 10)
            {
                return origText;
            }

            // Only the length of the marker is used here; the same literal is inserted below, so
            // both must stay identical.
            int textSectionLength = "<scramble_section__scramble_section__scramble_section__scramble_section__scramble_section__scramble_section__scramble_section__scramble_section__scramble_section__scramble_section__scramble_section__scramble_section__scramble_section>".Length;
            // The text must be at least as long as the marker, which also keeps the upper bound of
            // Next at zero or more.
            if (origText.Length < textSectionLength)
            {
                return origText;
            }

            StringBuilder scramleText = new StringBuilder();
            scramleText.Append(origText);
            // Next excludes its upper bound, so position is at most the text length minus the
            // marker length minus one, which is always inside the shortened text.
            Int32 position = new Random().Next(0, scramleText.Length - textSectionLength);
            //for having a text section from start to the scramble-section
            scramleText.Remove(0, textSectionLength);
            // The marker replaces the removed leading characters, so the result is as long as the
            // input.
            scramleText.Insert(position, "<scramble_section__scramble_section__scramble_section__scramble_section__scramble_section__scramble_section__scramble_section__scramble_section__scramble_section__scramble_section__scramble_section__scramble_section__scramble_section>");
           
            return scramleText.ToString();
        }
    }
}
