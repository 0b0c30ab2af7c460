/*
 * Checks CorelDRAW documents before export through late-bound COM and turns what it finds into a
 * PreflightFileResult with issues, counters and a status. CheckFile first tests the file's first
 * four bytes. It then reuses an already open document or opens one, walks each page's text shapes
 * to count empty, hidden, locked and overflowing text and gather their fonts, and counts
 * non-exportable shapes per page. Used fonts are compared with a set of installed names built from
 * GDI font enumeration merged with CorelDRAW's font list. Each return path of CheckFile calls
 * Finish, which derives the status, and a document opened here is closed again.
 */
using Tellevio.CorelDraw.Base;
using Tellevio.CorelDraw.Language;
using Tellevio.CorelDraw.Settings;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Tellevio.CorelDraw.Export.Preflight
{
    /// <summary>
    /// Preflight check of CorelDRAW files before export:
    /// - missing fonts (installed font detection)
    /// - overflowed text (text too long for its frame)
    /// - records some technical data (CorelDRAW version, counts of text shapes)
    /// Uses the existing Tellevio.CorelDraw.Base wrapper, no effect on the export logic.
    /// </summary>
    public static partial class DocumentPreflight
    {
        /// <summary>
        /// Logger named after the declaring class, shared by all the static methods here.
        /// </summary>
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Marks a value that could not be determined. When FontsText holds it, Finish rates the
        /// file as Problem, and SavedWith returns it when the version cannot be read.
        /// </summary>
        private const string PreflightNoCheck = "-";

        // shape type of text shapes
        private const int TextShapeType = 6;

        // shape type of groups
        private const int GroupShapeType = 7;

        // shape types that are not exported
        private const int UnsupportedShapeTypeA = 21;

        private const int UnsupportedShapeTypeB = 23;

        #region Font detection

        /// <summary>
        /// Managed mirror of the Win32 LOGFONTW structure. Sequential Unicode layout keeps the
        /// field order and the fixed 32-character face name matching what GDI writes into the
        /// callback.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct LOGFONTW
        {
            public int lfHeight;
            public int lfWidth;
            public int lfEscapement;
            public int lfOrientation;
            public int lfWeight;
            public byte lfItalic;
            public byte lfUnderline;
            public byte lfStrikeOut;
            public byte lfCharSet;
            public byte lfOutPrecision;
            public byte lfClipPrecision;
            public byte lfQuality;
            public byte lfPitchAndFamily;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string lfFaceName;
        }

        /// <summary>
        /// Callback signature that EnumFontFamiliesExW calls once per enumerated font. A non-zero
        /// return keeps the enumeration going.
        /// </summary>
        private delegate int EnumFontFamExProc(ref LOGFONTW font, IntPtr metric, uint fontType, IntPtr param);

        /// <summary>
        /// Enumerates fonts on a device context, filtered by the charset and face name in logFont.
        /// </summary>
        [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
        private static extern int EnumFontFamiliesExW(IntPtr hdc, ref LOGFONTW logFont, EnumFontFamExProc proc, IntPtr param, uint flags);

        /// <summary>
        /// With a null window handle this returns the screen device context, which must be given
        /// back through ReleaseDC.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr GetDC(IntPtr hwnd);

        [DllImport("user32.dll")]
        private static extern int ReleaseDC(IntPtr hwnd, IntPtr dc);

        #endregion

        /// <summary>
        /// Starts CorelDRAW of the configured version via COM and makes it visible.
        /// </summary>
        public static object StartCorelDraw()
        {
            try
            {
                // The setting's numeric value becomes the ProgID suffix, e.g. 24 gives
                // "CorelDRAW.Application.24". A ProgID that neither Windows nor a stand-in answers
                // yields a null type, CreateInstance throws, and the caller gets null.
                String version = Convert.ToString((int)SettingsContainer.Instance.CorelDrawVersion);
                // Resolves the ProgID to a COM type; the ProgID is built from the setting, so a
                // version that is not registered makes the following CreateInstance fail.
                Type type = Tellevio.Helpers.ComServer.TypeFromProgID("CorelDRAW.Application." + version);
                dynamic app = Activator.CreateInstance(type);
                app.Visible = true;
                return app;
            }
            catch (Exception ex)
            {
                Log.Error("StartCorelDraw error: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Checks the given .cdr file. An already opened document is used, otherwise the file is opened
        /// and closed again after the check.
        /// </summary>
        public static PreflightFileResult CheckFile(dynamic app, string filePath)
        {
            // The result is created first so that every early exit can still fill in Issues and
            // FontsText before Finish.
            PreflightFileResult result = new PreflightFileResult {FilePath = filePath};

            // A file without the RIFF or ZIP signature is never handed to OpenDocument; setting
            // FontsText to the no-check marker makes Finish rate it as Problem.
            if (!HasCdrFileHeader(filePath))
            {
                Log.Error("Preflight: " + filePath + " is not a valid CorelDRAW file (missing RIFF/ZIP header) - skipping Open");
                result.Issues.Add(Resources.Preflight_NotACdrFile);
                result.FontsText = PreflightNoCheck;
                Finish(result);
                return result;
            }

            // A document already open in CorelDRAW is reused and opened stays false, so the
            // finally block below leaves that document open for the user.
            dynamic doc = CorelDraw_Tasks.FindOpenDocument(app, filePath);
            bool opened = false;
            try
            {
                if (doc == null)
                {
                    doc = app.OpenDocument(filePath);
                    opened = true;
                }
            }
            catch (Exception ex)
            {
                // A failed open ends the check early with the no-check marker, which Finish turns
                // into a Problem status.
                Log.Error("Cannot open document: " + filePath + " - " + ex.Message);
                result.Issues.Add(String.Format(Resources.Preflight_OpenFailed, ex.Message));
                result.FontsText = PreflightNoCheck;
                Finish(result);
                return result;
            }

            try
            {
                // Technical data
                result.SavedWith = SavedWith(doc);

                // Fonts: installed ones (Windows + CorelDRAW registered names)
                HashSet<string> installed = InstalledFonts(app);

                Log.Info("Preflight: " + Path.GetFileName(filePath) + " - " + installed.Count + " installed fonts gathered");
                SortedSet<string> usedFonts = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
                List<string> oversetNames = new List<string>();
                int hiddenNotExported = 0;
                int lockedNotExported = 0;
                // COM collections here are 1-based, so the loops run from 1 to Count inclusive.
                for (int pageIndex = 1; pageIndex <= doc.Pages.Count; pageIndex++)
                {
                    dynamic page = doc.Pages[pageIndex];
                    foreach (dynamic shape in CorelDrawShapes.TextShapes(page))
                    {
                        result.TextShapes++;

                        string text = shape.Text.Story.Text;
                        bool isHidden = !(bool)shape.Visible || !(bool)shape.Layer.Visible;
                        bool isLocked = (bool)shape.Locked || !(bool)shape.Layer.Editable;

                        // Empty or whitespace-only text is counted once and skipped, so it never
                        // adds to the hidden, locked or overset counts and contributes no fonts.
                        if (string.IsNullOrWhiteSpace(text))
                        {
                            result.Empty++;
                            continue;
                        }

                        // Hidden and locked are checked independently, so one shape can raise both
                        // counters. They only become issues when the matching export setting is
                        // off.
                        if (isHidden)
                        {
                            result.Hidden++;
                            if(!SettingsContainer.Instance.ExportNotEditable) hiddenNotExported++;
                        }

                        if (isLocked)
                        {
                            result.Locked++;
                            if (!SettingsContainer.Instance.ExportLockedText) lockedNotExported++;
                        }

                        // Overset is only checked when Text.Type is not 0. Each hit is recorded as
                        // "#StaticID (first 30 chars...)" for the issue text.
                        if ((int)shape.Text.Type != 0 && (bool)shape.Text.Overflow)
                        {
                            result.Overset++;
                            oversetNames.Add("#" + (int)shape.StaticID + " (" + Shorten(text) + ")");
                        }

                        // font names of the text
                        foreach (string fontName in FontsOf(shape))
                        {
                            usedFonts.Add(fontName);
                        }
                    }

                    // Non-exportable shapes are counted per page across all layers, independent of
                    // the text shape loop above.
                    result.NotExportable += CountNotExportable(page);
                }

                // If neither GDI nor CorelDRAW delivered any font names, no font is reported
                // missing; FontsText then becomes FontsOK, because MissingFonts stays empty.
                if (installed.Count > 0)
                {
                    result.MissingFonts.AddRange(usedFonts.Where(f => !installed.Contains(f)));
                }

                if (result.TextShapes == 0)
                {
                    result.Issues.Add(Resources.Preflight_NoTextShapes);
                }

                if(result.Overset > 0)
                {
                    // At most 10 shape names are listed. For example, with 12 overset shapes the
                    // message shows the count 12, ten names, and then ", ...".
                    result.Issues.Add(string.Format(Resources.Preflight_OverflowShapes, result.Overset, String.Join(", ", oversetNames.Take(10)) + (oversetNames.Count > 10 ? ", ..." : String.Empty)));
                }

                if (result.Empty > 0)
                {
                    result.Issues.Add(string.Format(Resources.Preflight_EmptyShapes, result.Empty));
                }

                if (hiddenNotExported > 0)
                {
                    result.Issues.Add(string.Format(Resources.Preflight_HiddenNotExported, hiddenNotExported));
                }

                if (lockedNotExported > 0)
                {
                    result.Issues.Add(string.Format(Resources.Preflight_LockedNotExported, lockedNotExported));
                }

                if (result.NotExportable > 0)
                {
                    result.Issues.Add(string.Format(Resources.Preflight_NotExportable, result.NotExportable));
                }

                if (result.MissingFonts.Count > 0)
                {
                    result.Issues.Add(string.Format(Resources.Preflight_MissingFonts, string.Join(", ", result.MissingFonts)));
                }

                // FontsText is only set to a real result when the whole scan finished; the catch
                // below replaces it with the no-check marker instead.
                result.FontsText = result.MissingFonts.Count == 0 ? Resources.Preflight_FontsOK : string.Format(Resources.Preflight_FontsMissing, result.MissingFonts.Count);
            }
            catch (Exception ex)
            {
                Log.Error("Error checking document: " + filePath + " - " + ex);
                result.Issues.Add(String.Format(Resources.Preflight_CheckFailed, ex.Message));
                result.FontsText = PreflightNoCheck;
            }
            finally
            {
                // Only a document opened by CheckFile is closed. Clearing Dirty first makes Close
                // treat the document as unchanged. A failure while closing is only logged and does
                // not change the result.
                if (opened)
                {
                    try
                    {
                        doc.Dirty = false;
                        doc.Close();
                    }
                    catch (Exception ex)
                    {
                        Log.Error("Error closing document: " + ex.Message);
                    }
                }
            }

            // Finish runs after the document has been closed, so the status also covers issues
            // added in the catch block.
            Finish(result);
            return result;
        }

        /// <summary>
        /// Counts the not exportable shapes on all layers of a page.
        /// </summary>
        private static int CountNotExportable(dynamic page)
        {
            // Adds up NotExportableIn for every top-level shape on every layer of the page.
            int total = 0;
            dynamic layers = page.Layers;
            for (int i = 1; i <= layers.Count; i++)
            {
                dynamic shapes = layers[i].Shapes;
                for (int j = 1; j <= shapes.Count; j++)
                {
                    total += NotExportableIn(shapes[j]);
                }
            }
            return total;
        }

        /// <summary>
        /// Counts not exportable shapes: groups are searched recursively, unsupported shape types count,
        /// and text shapes inside a PowerClip count as well.
        /// </summary>
        private static int NotExportableIn(dynamic shape)
        {
            int total = 0;
            int type = (int)shape.Type;
            // A group contributes the sum of its children rather than counting itself.
            if (type == GroupShapeType)
            {
                dynamic children = shape.Shapes;
                for (int j = 1; j <= children.Count; j++)
                {
                    total += NotExportableIn(children[j]);
                }
            }
            else if (type == UnsupportedShapeTypeA || type == UnsupportedShapeTypeB)
            {
                total++;
            }

            // Reading PowerClip can throw for shapes that do not support it; the exception is
            // swallowed and the shape is treated as having no PowerClip.
            dynamic powerClip = null;
            try
            {
                powerClip = shape.PowerClip;
            }
            catch
            {
                // property not available for this shape type
            }
            // Text shapes inside a PowerClip are counted as non-exportable via TextIn, including
            // text nested in groups inside the clip.
            if (powerClip != null)
            {
                dynamic content = powerClip.Shapes;
                for (int j = 1; j <= content.Count; j++)
                {
                    total += TextIn(content[j]);
                }
            }
            return total;
        }

        /// <summary>
        /// Counts the text shapes in a shape, groups are searched recursively.
        /// </summary>
        private static int TextIn(dynamic shape)
        {
            // Text counts as 1, groups recurse, and any other shape type counts as 0.
            int type = (int)shape.Type;
            if (type == TextShapeType)
            {
                return 1;
            }
            if (type != GroupShapeType)
            {
                return 0;
            }

            int total = 0;
            dynamic children = shape.Shapes;
            for (int j = 1; j <= children.Count; j++)
            {
                total += TextIn(children[j]);
            }
            return total;
        }

        /// <summary>
        /// Collects all font names used in a text shape's story, read per text range;
        /// if that fails the fonts are read character by character.
        /// </summary>
        private static IEnumerable<string> FontsOf(dynamic shape)
        {
            // Case-insensitive, so the same font name written with different casing is collected
            // once.
            HashSet<string> stringSet = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            dynamic story = shape.Text.Story;
            try
            {
                // If reading the ranges succeeds, the method returns here and the character loop
                // is skipped.
                dynamic ranges = story.Ranges(4);
                for (int i = 1; i <= ranges.Count; i++)
                {
                    string font = ranges.Item(i).Font;
                    if (!string.IsNullOrEmpty(font))
                    {
                        stringSet.Add(font);
                    }
                }
                return stringSet;
            }
            catch (Exception ex)
            {
                // The set is not cleared, so fonts gathered from ranges before the failure stay in
                // it. An exception in the character loop below reaches CheckFile's catch and rates
                // the file as Problem.
                Log.Warn("Error reading font ranges for shape " + (int)shape.StaticID + ", reading single characters instead: " + ex.Message);
            }

            dynamic characters = story.Characters;
            for (int i = 1; i <= characters.Count; i++)
            {
                string font = characters.Item(i).Font;
                if (!string.IsNullOrEmpty(font))
                {
                    stringSet.Add(font);
                }
            }
            return stringSet;
        }

        /// <summary>
        /// Builds the set of font names treated as installed: CorelDRAW font list entries that GDI
        /// confirms, plus all GDI families.
        /// </summary>
        private static HashSet<string> InstalledFonts(dynamic app)
        {
            HashSet<string> stringSet = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            HashSet<string> windowsFonts = WindowsFontFamilies();
            try
            {
                dynamic fontList = app.FontList;
                for (int i = 1; i <= fontList.Count; i++)
                {
                    string name = (string)fontList.Item(i);
                    // A CorelDRAW name is accepted when GDI is empty, when it matches a family
                    // exactly, or when it is a prefix followed by a space. For example, "Arial" is
                    // accepted if GDI lists "Arial Black".
                    if (windowsFonts.Count == 0 || windowsFonts.Contains(name) || windowsFonts.Any(family => family.StartsWith(name + " ", StringComparison.OrdinalIgnoreCase)))
                    {
                        stringSet.Add(name);
                        continue;
                    }
                    Log.Info("Font present in document but not installed on Windows: " + name + " (example: localized Corel font names)");
                }
            }
            catch (Exception ex)
            {
                Log.Warn("Cannot enumerate installed fonts (CorelDRAW): " + ex.Message);
            }
            // The GDI families are always merged in, so a failing CorelDRAW font list still leaves
            // the Windows fonts available for comparison.
            stringSet.UnionWith(windowsFonts);
            return stringSet;
        }

        private static HashSet<string> WindowsFontFamilies()
        {
            HashSet<string> families = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            IntPtr dc = IntPtr.Zero;
            try
            {
                dc = GetDC(IntPtr.Zero);
                // An empty face name together with the default charset asks GDI for every font
                // family.
                LOGFONTW lf = new LOGFONTW
                {
                    lfCharSet = 1, // DEFAULT_CHARSET
                    lfFaceName = string.Empty // all families
                };
                EnumFontFamExProc enumFontFamExProc = (ref LOGFONTW font, IntPtr metric, uint fontType, IntPtr param) =>
                {
                    // The lambda captures families, so each callback adds one face name straight
                    // into the returned set.
                    families.Add(font.lfFaceName);
                    return 1;
                };
                EnumFontFamiliesExW(dc, ref lf, enumFontFamExProc, IntPtr.Zero, 0);
                // Keeps the delegate alive until the native enumeration has returned, so the
                // garbage collector cannot collect it while GDI may still call it.
                GC.KeepAlive(enumFontFamExProc);
            }
            catch (Exception ex)
            {
                Log.Warn("Cannot enumerate installed fonts (Windows): " + ex.Message);
                // On failure the set is emptied, which InstalledFonts reads as "no Windows data"
                // and then accepts every CorelDRAW name.
                families.Clear();
            }
            finally
            {
                // The screen DC is released in finally, so it is given back even when the
                // enumeration throws.
                if (dc != IntPtr.Zero)
                {
                    ReleaseDC(IntPtr.Zero, dc);
                }
            }
            return families;
        }

        private static string SavedWith(dynamic doc)
        {
            try
            {
                // CreatedByVersion is converted to an integer and formatted by SavedWithName; any
                // failure yields the no-check marker instead.
                return SavedWithName(Convert.ToInt32(doc.CreatedByVersion));
            }
            catch (Exception ex)
            {
                Log.Warn("Cannot read CreatedByVersion: " + ex.Message);
                return PreflightNoCheck;
            }
        }

        /// <summary>
        /// Converts the CorelDRAW internal version number to a display name.
        /// 1-12   : plain version number
        /// 13-18  : X3-X8
        /// 19-99  : release year
        /// 100+   : version with minor number
        /// </summary>
        public static string SavedWithName(int version)
        {
            // Worked values: 15 gives "X5", 20 gives "2018", 26 gives "2025", and 243 gives
            // "2023". Zero, negative numbers and any value of 100 or more other than 243 yield
            // null.
            string versionYear = version switch
            {
                >= 1 and < 13 => version.ToString(),
                >= 13 and < 19 => "X" + (version - 10).ToString(),
                >= 19 and < 25 => (1998 + version).ToString(),
                >= 25 and < 100 => (1999 + version).ToString(),
                243 => "2023",
                _ => null,
            };
            // Below 100 the number is shown as is, otherwise it is split into tens and units, e.g.
            // 243 becomes "24.3".
            string versionAbr = version < 100 ? version.ToString() : $"{version / 10}.{version%10}";

            // Results: 243 gives "CorelDRAW 2023 (24.3)", while 150 has no year and gives
            // "CorelDRAW (v15.0)".
            return versionYear != null ? $"CorelDRAW {versionYear} ({versionAbr})" : "CorelDRAW (v" + versionAbr + ")";
        }

        private static bool HasCdrFileHeader(string filePath)
        {
            try
            {
                byte[] buffer = new byte[4];
                int bytesRead;
                // FileShare.ReadWrite lets the header be read even while another process, such as
                // CorelDRAW itself, holds the file open for writing.
                using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    bytesRead = fs.Read(buffer, 0, buffer.Length);
                }
                if (bytesRead < 4)
                {
                    return false; // Too small to be a .cdr file
                }

                bool isRiff = buffer[0] == 0x52 && buffer[1] == 0x49 && buffer[2] == 0x46 && buffer[3] == 0x46; // "RIFF"
                bool isZip = buffer[0] == 0x50 && buffer[1] == 0x4B && buffer[2] == 0x03 && buffer[3] == 0x04; // "PK\x03\x04"
                
                return isRiff || isZip;
            }
            catch (Exception ex)
            {
                Log.Warn("Cannot verify file header for " + filePath + ": " + ex.Message);
                return true; // Optimistic fallback if reading fails
            }
        }

        /// <summary>
        /// Line breaks are flattened to spaces and the text is trimmed. Text longer than 30
        /// characters is cut to 30 plus "...", and null becomes an empty string.
        /// </summary>
        private static string Shorten(string text)
        {
            text = (text ?? string.Empty).Replace('\r', ' ').Replace('\n', ' ').Trim();
            return text.Length <= 30 ? text : text.Substring(0, 30) + "...";
        }

        private static void Finish(PreflightFileResult result)
        {
            // Missing fonts or an unfinished font check rank above all other issues; any other
            // issue only gives Warning.
            if (result.MissingFonts.Count > 0 || result.FontsText == PreflightNoCheck)
            {
                result.Status = PreflightStatus.Problem;
            }
            else if (result.Issues.Count > 0)
            {
                result.Status = PreflightStatus.Warning;
            }
            else
            {
                result.Status = PreflightStatus.OK;
            }

            // The "no problems" entry is added after the status has been chosen, so it never turns
            // an OK file into a Warning.
            if (result.Issues.Count == 0)
            {
                result.Issues.Add(Resources.Preflight_NoProblems);
            }

            result.StatusText = result.Status switch
            {
                PreflightStatus.Warning => Resources.Preflight_StatusWarning,
                PreflightStatus.Problem => Resources.Preflight_StatusProblem,
                _ => Resources.Preflight_StatusOK,
            };
        }
    }
}
