using log4net;
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Serialization;

namespace Tellevio.Photoshop.Base
{
    /// <summary>
    /// Overflow (too long text for its box) verification:
    /// compares the layer texts before/after a macro run, measures
    /// only the layers that actually changed, and returns
    /// the overflowing ones as <see cref="OverflowEntry"/> rows.
    /// </summary>
    public static class OverflowCheck
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private static readonly object resultsLock = new object();
        private static readonly List<OverflowEntry> results = new List<OverflowEntry>();

        /// <summary>All overflows found since the last Clear() (across all runs & files).</summary>
        public static IReadOnlyList<OverflowEntry> Results
        {
            get
            {
                // Returns a copy, so callers can enumerate it outside the lock while other checks
                // keep adding.
                lock (resultsLock) { return results.ToList(); }
            }
        }

        /// <summary>How many text layers were actually measured by the last check (unchanged layers are skipped).</summary>
        public static int LastMeasuredCount { get; private set; }

        /// <summary>Removes all collected overflows.</summary>
        public static void Clear()
        {
            lock (resultsLock) { results.Clear(); }
        }

        /// <summary>Reads layerId -> text for a document.</summary>
        public static Dictionary<long, string> ReadTexts(dynamic psApp, dynamic psDoc)
        {
            return PhotoshopTextScript.ReadLayerTexts(psApp, psDoc);
        }

        /// <summary>
        /// Compares current layers against the texts saved before the macro run.
        /// Measures only the changed layers, stores
        /// the overflowing ones in the global list and returns them.
        /// </summary>
        public static List<OverflowEntry> CheckChanged(dynamic psApp, dynamic psDoc, string filePath, Dictionary<long, string> textsBefore, IReadOnlyDictionary<long, long> tfIdByLayerId)
        {
            List<OverflowEntry> list = new List<OverflowEntry>();
            // Reset before any early return, so a call that measures nothing reports 0 rather than
            // the previous run's count.
            LastMeasuredCount = 0;

            Dictionary<long, string> textsAfter = PhotoshopTextScript.ReadLayerTexts(psApp, psDoc);
            // If either read is null, nothing is measured and nothing is stored.
            if (textsBefore == null || textsAfter == null)
                return list;

            // A layer counts as changed when its id is new since the earlier read or its text
            // differs. Layers that exist only in textsBefore are deleted layers, and they are not
            // measured.
            List<long> changedIds = textsAfter
                .Where(t => !textsBefore.TryGetValue(t.Key, out string oldText) || oldText != t.Value)
                .Select(t => t.Key)
                .ToList();
            if (changedIds.Count == 0)
            {
                log.Info("Overflow check: no text layer changed.");
                return list;
            }

            LastMeasuredCount = changedIds.Count;
            Stopwatch sw = Stopwatch.StartNew();
            PsOverflowResultDto result = PhotoshopTextScript.FindOverflows(psApp, psDoc, changedIds);
            sw.Stop();
            // Here LastMeasuredCount stays at the changed count even though no entries are stored.
            if (result == null)
                return list;

            string fileName = Path.GetFileName(filePath);
            foreach (PsOverflowLayerDto row in result.Layers)
            {
                // frame number from the layer id map; fall back to the layer order if the map has no entry
                long frame = tfIdByLayerId != null && tfIdByLayerId.TryGetValue(row.Id, out long tf) ? tf : row.Index + 1L;
                list.Add(new OverflowEntry
                {
                    DocumentName = fileName,
                    FilePath = filePath,
                    LayerId = row.Id,
                    FrameNumber = frame,
                    LayerName = row.Name,
                    NeedsPercent = row.NeedsPercent,
                    TextStart = row.TextStart
                });
            }
            // OrderBy is stable, so rows with the same frame keep the script's order. Only this
            // call's rows are sorted; the global list is appended per call and is not re-sorted.
            list = list.OrderBy(e => e.FrameNumber).ToList();

            log.Info($"Overflow check: {changedIds.Count} changed text layer(s) measured, {list.Count} overflowing, {sw.Elapsed.TotalSeconds:0.0} s.");

            // Entries accumulate until Clear() and are not de-duplicated, so checking the same
            // file twice stores its overflows twice.
            lock (resultsLock) { results.AddRange(list); }
            return list;
        }
    }

    /// <summary>One document's text layers read from Photoshop.</summary>
    public class PsTextDocumentDto
    {
        [JsonPropertyName("layers")]
        public List<PsTextLayerDto> Layers { get; set; } = new List<PsTextLayerDto>();

        /// <summary>Number of smart objects reported for the document.</summary>
        [JsonPropertyName("smartObjects")]
        public int SmartObjects { get; set; }

        /// <summary>Read failure reason; null on success.</summary>
        [JsonPropertyName("error")]
        public string Error { get; set; }
    }

    public class PsTextLayerDto
    {
        [JsonPropertyName("id")]
        public long Id { get; set; }
        [JsonPropertyName("name")]
        public string Name { get; set; }
        [JsonPropertyName("group")]
        public string Group { get; set; }
        [JsonPropertyName("visible")]
        public bool Visible { get; set; }
        [JsonPropertyName("kind")]
        public string Kind { get; set; }
        [JsonPropertyName("boxWidth")]
        public double BoxWidth { get; set; }
        [JsonPropertyName("boxHeight")]
        public double BoxHeight { get; set; }
        [JsonPropertyName("bounds")]
        public double[] Bounds { get; set; }
        [JsonPropertyName("paragraphs")]
        public List<PsParagraphDto> Paragraphs { get; set; } = new List<PsParagraphDto>();

        /// <summary>Read failure for this layer; null on success.</summary>
        [JsonPropertyName("error")]
        public string Error { get; set; }
    }

    public class PsParagraphDto
    {
        [JsonPropertyName("align")]
        public string Align { get; set; }
        /// <summary>
        /// Nullable so a paragraph attribute missing from the JSON stays null instead of reading as
        /// 0.
        /// </summary>
        [JsonPropertyName("firstLineIndent")]
        public double? FirstLineIndent { get; set; }
        [JsonPropertyName("startIndent")]
        public double? StartIndent { get; set; }
        [JsonPropertyName("endIndent")]
        public double? EndIndent { get; set; }
        [JsonPropertyName("spaceBefore")]
        public double? SpaceBefore { get; set; }
        [JsonPropertyName("spaceAfter")]
        public double? SpaceAfter { get; set; }
        [JsonPropertyName("runs")]
        public List<PsRunDto> Runs { get; set; } = new List<PsRunDto>();
    }
}
