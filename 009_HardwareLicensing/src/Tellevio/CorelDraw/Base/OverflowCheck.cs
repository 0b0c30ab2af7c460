/*
 * Records text shapes whose text overflows its frame into one shared list guarded by a lock. Check
 * gives up early when the shape's Text.Type is 0, when the current text equals textBefore, or when
 * the shape reports no overflow. Otherwise it builds an entry from the file path, page, static id,
 * layer name and a shortened start of the text, appends it and returns it. Results hands out a
 * copy of the list and Clear empties it.
 */
using System.Collections.Generic;
using System.Linq;
namespace Tellevio.CorelDraw.Base {
    public static class OverflowCheck
    {
        /// <summary>
        /// Every read and write of _results takes this lock, so concurrent Check, Clear and Results
        /// calls never touch the list at the same time.
        /// </summary>
        private static readonly object _syncRoot = new object();

        private static readonly List<OverflowEntry> _results = new List<OverflowEntry>();

        public static IReadOnlyList<OverflowEntry> Results
        {
            get
            {
                lock (_syncRoot)
                {
                    // ToList copies the list while the lock is held, so callers can enumerate the
                    // copy while Check keeps adding.
                    return _results.ToList();
                }
            }
        }

        public static void Clear()
        {
            lock (_syncRoot)
            {
                _results.Clear();
            }
        }

        public static OverflowEntry Check(dynamic shape, string filePath, int page, string textBefore)
        {
            // A Type of 0 returns before the text or overflow state is read.
            if ((int)shape.Text.Type == 0)
            {
                return null;
            }
            string text = shape.Text.TextRange.Text;
            if (text == textBefore || !(bool)shape.Text.Overflows)
            {
                return null;
            }
            OverflowEntry overflowEntry = new OverflowEntry();
            overflowEntry.FilePath = filePath;
            overflowEntry.StaticId = shape.StaticId;
            overflowEntry.Page = page;
            overflowEntry.Layer = shape.Layer.Name;
            overflowEntry.TextStart = Start(text);
            lock (_syncRoot)
            {
                _results.Add(overflowEntry);
            }
            return overflowEntry;
        }

        private static string Start(string text)
        {
            text = (text ?? string.Empty)
                .Replace("\r", " ")
                .Replace("\n", " ")
                .Trim();
            if (text.Length <= 60)
            {
                return text;
            }
            // A 100-character text yields its first 60 characters plus "...", 63 characters in
            // all.
            return text.Substring(0, 60) + "...";
        }

    }
}
