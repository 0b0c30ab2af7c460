using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Tellevio.Photoshop.Settings;

namespace Tellevio.Photoshop.Base;

/// <summary>
/// Result of one import run under a font mapping.
/// </summary>
public class FontReplaceResult
{
    /// <summary>
    /// Replacements that were performed: search font, used font, character
    /// count. Equal entries are merged.
    /// </summary>
    public List<(string SearchFont, string UsedFont, int Characters)> Replaced { get; } = new();

    /// <summary>
    /// Replacement fonts that are not installed, the mapping was ignored for these fonts.
    /// </summary>
    public List<string> MissingTargets { get; } = new();

    /// <summary>
    /// Search fonts from the mapping that did not occur in the imported document.
    /// </summary>
    public List<string> NotFound { get; } = new();

    /// <summary>
    /// Total number of replaced characters.
    /// </summary>
    public int TotalReplaced => Replaced.Sum(r => r.Characters);
}

/// <summary>
/// Applies the font mapping configured in the settings to the font names
/// read during import.
/// </summary>
public static class FontMapping
{
    private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// Case-sensitive search font -> replacement font. Case-sensitive, since
    /// "Arial" and "ARIAL" are different entries.
    /// </summary>
    private static Dictionary<string, string> _activeMap = new(StringComparer.Ordinal);

    private static HashSet<string>? _installedFontNames;

    private static FontReplaceResult? _lastPage;

    /// <summary>
    /// Result of the most recently completed import run.
    /// </summary>
    public static FontReplaceResult? LastResult { get; private set; }

    /// <summary>
    /// The active mapping from the persisted settings: enabled rows with both
    /// names filled in, case-sensitive 1:1 dictionary.
    /// </summary>
    public static Dictionary<string, string> ActiveMap()
    {
        var map = new Dictionary<string, string>(StringComparer.Ordinal);
        var rows = SettingsContainer.Instance.FontMappings;
        if (rows is null)
        {
            return map;
        }

        foreach (var row in rows.ToList())
        {
            // Both names are trimmed before comparing, so surrounding spaces do not create
            // separate entries.
            var search = row.SearchFont?.Trim();
            var replace = row.ReplaceFont?.Trim();
            // A font mapped to itself is skipped, so it is never counted as replaced.
            if (!row.Enabled
                || String.IsNullOrEmpty(search)
                || String.IsNullOrEmpty(replace)
                || search == replace)
            {
                continue;
            }
            // A later enabled row with the same search font overwrites an earlier one.
            map[search] = replace;
        }

        return map;
    }

    /// <summary>
    /// Starts an import run: loads the active mapping from the settings, starts a
    /// result page and, if the mapping is not empty, reads the installed fonts.
    /// </summary>
    public static void StartImport(dynamic psApp)
    {
        LastResult = null;
        // With the setting off, the map is empty, so MapForImport returns names unchanged and
        // FinishImport returns null.
        _activeMap = SettingsContainer.Instance.UseFontMappingOnImport ? ActiveMap() : new Dictionary<string, string>(StringComparer.Ordinal);
        _lastPage = new FontReplaceResult();
        // Reset so a font list from a previous run is never reused.
        _installedFontNames = null;
        if (_activeMap.Count == 0)
        {
            return;
        }
        List<string> installed = ReadInstalledFontNames(psApp);
        // If reading fails or yields no names, the set stays null and MapForImport treats every
        // replacement font as installed.
        if (installed.Count > 0)
        {
            _installedFontNames = new HashSet<string>(installed, StringComparer.Ordinal);
        }
    }

    /// <summary>
    /// Returns the replacement font for an imported font name, and records
    /// the replacement in the result page. Unchanged when no mapping exists or
    /// the name is empty. If the replacement font is not installed,
    /// the mapping is ignored.
    /// </summary>
    public static string? MapForImport(string? fontName, int characters)
    {
        if (String.IsNullOrEmpty(fontName) || _activeMap.Count == 0 || !_activeMap.TryGetValue(fontName, out var mapped))
        {
            return fontName;
        }
        // Creates a fresh page when FinishImport has already taken the previous one or StartImport
        // was not called.
        _lastPage ??= new FontReplaceResult();
        if (_installedFontNames is not null && !_installedFontNames.Contains(mapped))
        {
            if (!_lastPage.MissingTargets.Contains(mapped))
            {
                // Each missing replacement font is recorded and logged once.
                _lastPage.MissingTargets.Add(mapped);
                Log.Warn($"Font mapping: replacement font '{mapped}' (for '{fontName}') is not installed, '{fontName}' is kept.");
            }
            return fontName;
        }
        // One entry per search/used pair. For example, 12 and then 30 characters give one entry
        // with 42.
        var index = _lastPage.Replaced.FindIndex(r => r.SearchFont == fontName && r.UsedFont == mapped);
        if (index >= 0)
        {
            // Negative counts are added as 0.
            _lastPage.Replaced[index] = (fontName, mapped, _lastPage.Replaced[index].Characters + Math.Max(0, characters));
        }
        else
        {
            _lastPage.Replaced.Add((fontName, mapped, Math.Max(0, characters)));
        }
        return mapped;
    }

    /// <summary>
    /// Completes the result page after the document was read: lists the search fonts
    /// that were not replaced and whose replacement font is not missing. The page
    /// becomes <see cref="LastResult"/>.
    /// </summary>
    public static FontReplaceResult? FinishImport()
    {
        // LastResult stays null here, because StartImport already cleared it.
        if (_activeMap.Count == 0 || _lastPage is null)
        {
            return null;
        }
        // Case-insensitive order keeps the NotFound list stable between runs.
        foreach (var searchFont in _activeMap.Keys.OrderBy(k => k, StringComparer.OrdinalIgnoreCase))
        {
            // A search font whose replacement is missing is reported under MissingTargets instead.
            // This also applies to a search font that never occurred, if its replacement font is
            // in MissingTargets.
            if (!_lastPage.Replaced.Any(r => r.SearchFont == searchFont) && !_lastPage.MissingTargets.Contains(_activeMap[searchFont]))
            {
                _lastPage.NotFound.Add(searchFont);
            }
        }

        var result = _lastPage;
        // A second call without a new StartImport returns null; LastResult keeps the page.
        _lastPage = null;
        LastResult = result;
        return result;
    }

    /// <summary>
    /// All active search fonts that map to the given replacement font,
    /// sorted.
    /// </summary>
    public static IEnumerable<string> SearchFontsFor(string replacementFont)
    {
        // Reads the map from the most recent StartImport.
        return _activeMap
            .Where(m => m.Value == replacementFont)
            .Select(m => m.Key)
            .OrderBy(k => k, StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Reads all installed PostScript font names of the Photoshop
    /// process from <c>app.fonts</c>.
    /// </summary>
    public static List<string> ReadInstalledFontNames(dynamic psApp)
    {
        try
        {
            // A busy Photoshop is retried. If it is still busy after the last attempt, the
            // exception falls to the catch below and the list comes back empty.
            object names = ComRetry.Run(() => psApp.DoJavaScript(FontNamesScript,
                null,
                global::Photoshop.PsJavaScriptExecutionMode.psNeverShowDebugger));
            var raw = Convert.ToString(names);
            if (String.IsNullOrEmpty(raw))
            {
                return new List<string>();
            }
            // The script joins with '\n'. Splitting on '\r' as well and dropping empty entries
            // tolerates either line ending.
            return raw.Split(['\r', '\n'], StringSplitOptions.RemoveEmptyEntries)
                .Distinct(StringComparer.Ordinal)
                .OrderBy(n => n, StringComparer.OrdinalIgnoreCase)
                .ToList();
        }
        catch (Exception ex)
        {
            // Any failure gives an empty list, which StartImport treats as an unknown font list,
            // not as no fonts installed.
            Log.Warn("Font mapping: font names could not be read. " + ex.Message);
            return new List<string>();
        }
    }

    private const string FontNamesScript = "\r\n"
                                 + "(function () {\r\n"
                                 + "    var n = [], f = app.fonts;\r\n"
                                 + "    for (var i = 0; i < f.length; i++) n.push(f[i].postScriptName);\r\n"
                                 + "    return n.join('\\n');\r\n"
                                 + "})();";
}
