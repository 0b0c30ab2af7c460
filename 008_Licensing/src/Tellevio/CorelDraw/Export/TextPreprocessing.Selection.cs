/*
 * Builds diagnostic text and retries selection for an exported shape. ExportState gathers the
 * current selection, the document's character count, the exported file size and the first mismatch
 * between expected and actual text into one bracketed string, while SelectOnly tries to leave
 * exactly one shape selected.
 */
using Tellevio.Base.MSWord;
using Tellevio.CorelDraw.Base;
using Tellevio.CorelDraw.Models;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using System;
using System.IO;
using Tellevio.Base.Settings;
using Tellevio.CorelDraw.Language;
using Tellevio.CorelDraw.Settings;
using log4net;


namespace Tellevio.CorelDraw.Export
{
    public partial class TextPreprocessing
    {

        // Helper to log selection + file state
        private static string ExportState(dynamic doc, string filename, string expected, string got)
        {
            // Any exception while reading the dynamic document or the file becomes a placeholder
            // string instead of propagating out of the logging path.
            try
            {
                var selection = doc.Selection;

                // Exactly one selected shape reports its StaticID; zero or several report only the
                // count.
                string selectionInfo = (int)selection.Count != 1
                    ? selection.Count + " shapes selected"
                    : "id=" + (int)selection[1].StaticID;

                // Exported file size
                long exportedBytes = File.Exists(filename) ? new FileInfo(filename).Length : -1;

                // exported_bytes is -1 when the file does not exist.
                return $"[shape_len={(int)doc.Characters.Count}, selection={selectionInfo}" +
                       $", exported_bytes={exportedBytes}, {FirstDifference(expected, got)}]";
            }
            catch (Exception ex)
            {
                return $"[state-unavailable: {ex.Message}]";
            }
        }

        
        // Find first char index  where expected and got differ
        private static string FirstDifference(string expected, string got)
        {
            if (expected == null) expected = string.Empty;
            if (got == null) got = string.Empty;

            // i stops at the common prefix length: "abc" vs "abd" gives 2, and "ab" vs "abc" also
            // gives 2.
            int i = 0;
            while (i < expected.Length && i < got.Length && expected[i] == got[i]) i++;

            
            return $"expected_len={expected.Length}, got_len={got.Length}, first_diff_at={i}" +
                   $", expected='{EscapeSegment(expected, i)}', got='{EscapeSegment(got, i)}'";
        }

        private static void SelectOnly(dynamic doc, dynamic oshape, int staticId)
        {
            const int tries = 5;
            for (int i = 0; i < tries; i++)
            {
                // Clearing first leaves only this shape selected. Success is checked by StaticID,
                // with up to 5 attempts 50 ms apart. If every attempt fails, the method returns
                // without signalling.
                doc.ClearSelection();
                oshape.Selected = true;

                var shapeSel = doc.Selection;
                if ((int)shapeSel.Count == 1 &&
                    (int)shapeSel[1].StaticID == staticId)
                    return;

                System.Threading.Thread.Sleep(50);
            }
        }
        
    }
}
