/*
 * Records exported shapes and supplies text helpers: a selection is saved as RTF, its plain text
 * is read back through Syncfusion DocIO, and helpers strip or escape text for comparison and
 * logging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using log4net;
using Tellevio.Base.MSWord;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;

namespace Tellevio.CorelDraw.Export
{
    public partial class TextPreprocessing
    {
        #region types & constructors
        /// <summary>
        /// Holds where a shape's RTF was written, plus its id, page, layer, size and position.
        /// </summary>
        private sealed class ExportedShape
        {
            #region globals
            public string RtfPath;
            public int ShapeId;
            public int Page;
            public string LayerName;
            public double Width;
            public double Height;
            public double X;
            public double Y;
            #endregion
        }
        #endregion

        #region private methods

        private static void ExportSelectionAsRtf(dynamic doc, string filename)
        {
            var selection = doc.SelectionObject;
            var exported = doc.Save(filename, 2053, 2, selection.GetText(), selection.Content());
            if (exported.InlineShapes)
                exported.Delete();
            exported.Save();
        }

        private static string RtfText(string rtfFile)
        {
            // Disposing the DocIO document after reading releases the RTF file.
            using (var wordDocument = new WordDocument(rtfFile, FormatType.Rtf))
            {
                string replacedString = wordDocument.GetText();
                return replacedString;
            }
        }

        /// <summary>
        /// Keeps only letters and digits, so "A-1 b" gives "A1b".
        /// </summary>
        private static string LettersAndDigits(string text) => new string(text.Where(char.IsLetterOrDigit).ToArray());

        /// <summary>
        /// Null becomes empty, and carriage returns and spaces are removed while tabs and newlines
        /// stay, so "a  b\r\n" gives "ab\n".
        /// </summary>
        private static string Comparable(string text) => Regex.Replace((text ?? string.Empty).Replace("\r", string.Empty), "[ ]+", string.Empty);

        internal static string EscapeSegment(string t, int from) => string.Join(" ", t.Skip(from).Take(8).Select(c => c >= 128 || char.IsControl(c) ? $"\\u{(int)c}" : c.ToString()));

        #endregion
        #region public methods

        public TextPreprocessing()
        {
            exportedShapes = new List<ExportedShape>();
        }

        #endregion
    }
}
