/*
 * Holds one file's preflight counts, missing fonts, issues and status, with display text kept
 * separately in settable properties.
 */
using System.Collections.Generic;
using System.IO;

namespace Tellevio.CorelDraw.Export.Preflight
{
    public class PreflightFileResult
    {
        public string FilePath        { get; set; }
        /// <summary>
        /// A null FilePath is treated as empty, so this gives an empty string rather than null; for
        /// example, "C:\jobs\a.cdr" gives "a.cdr".
        /// </summary>
        public string FileName        => Path.GetFileName(FilePath ?? string.Empty);
        public int    TextShapes      { get; set; }
        public int    Empty           { get; set; }
        public int    Locked          { get; set; }
        public int    Hidden          { get; set; }
        public int    Overset         { get; set; }
        public int    NotExportable   { get; set; }
        /// <summary>
        /// These lists are read-only references created with the object, so they are never null and
        /// callers add to them.
        /// </summary>
        public List<string> MissingFonts { get; } = new List<string>();
        public List<string> Issues       { get; } = new List<string>();
        /// <summary>
        /// Stays "-" until it is set.
        /// </summary>
        public string SavedWith       { get; set; } = "-";
        public PreflightStatus Status { get; set; }
        public string FontsText       { get; set; }
        public string StatusText      { get; set; }

        /// <summary>
        /// Any status other than OK counts as a problem.
        /// </summary>
        public bool HasProblems => Status != PreflightStatus.OK;
    }
}
