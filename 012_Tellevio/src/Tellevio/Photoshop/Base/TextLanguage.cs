using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Tellevio.Photoshop.Settings;

namespace Tellevio.Photoshop.Base
{
    /// <summary>
    /// One entry in the import-language dropdown: the PostScript language id and the label shown for it.
    /// </summary>
    public class TextLanguageChoice
    {
        /// <summary>
        /// Empty for the leading no-fixed-language entry.
        /// </summary>
        public string Id { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// The fixed set of PostScript language ids offered on the import-language dropdown, with the label shown for
    /// each (the language's own native name, first letter capitalised).
    /// </summary>
    public static class TextLanguages
    {
        /// <summary>
        /// (id, BCP-47 culture tag, optional variant tag appended to the label). Variant is null for ordinary
        /// languages. The old-orthography German entry shares its culture with standard German and is told apart
        /// by its tag.
        /// </summary>
        private static readonly (string Id, string Culture, string Variant)[] m_Entries = new[]
        {
            ("englishLanguage",              "en-US", null),
            ("ukenglishLanguage",            "en-GB", null),
            ("canadianEnglishLanguage",      "en-CA", null),
            ("standardGermanLanguage",       "de-DE", null),
            ("oldGermanLanguage",            "de-DE", "1901"),
            ("swissGermanLanguage",          "de-CH", null),
            ("standardFrenchLanguage",       "fr-FR", null),
            ("canadianFrenchLanguage",       "fr-CA", null),
            ("spanishLanguage",              "es-ES", null),
            ("italianLanguage",              "it-IT", null),
            ("standardPortugueseLanguage",   "pt-PT", null),
            ("brazilianPortugueseLanguage",  "pt-BR", null),
            ("dutchLanguage",                "nl-NL", null),
            ("danishLanguage",               "da-DK", null),
            ("swedishLanguage",              "sv-SE", null),
            ("bokmalNorwegianLanguage",      "nb-NO", null),
            ("nynorskNorwegianLanguage",     "nn-NO", null),
            ("finnishLanguage",              "fi-FI", null),
            ("icelandicLanguage",            "is-IS", null),
            ("catalanLanguage",              "ca-ES", null),
            ("polishLanguage",               "pl-PL", null),
            ("czechLanguage",                "cs-CZ", null),
            ("slovakLanguage",               "sk-SK", null),
            ("slovenianLanguage",            "sl-SI", null),
            ("croatianLanguage",             "hr-HR", null),
            ("serbianLanguage",              "sr-Latn-RS", null),
            ("hungarianLanguage",            "hu-HU", null),
            ("romanianLanguage",             "ro-RO", null),
            ("bulgarianLanguage",            "bg-BG", null),
            ("estonianLanguage",             "et-EE", null),
            ("latvianLanguage",              "lv-LV", null),
            ("lithuanianLanguage",           "lt-LT", null),
            ("greekLanguage",                "el-GR", null),
            ("turkishLanguage",              "tr-TR", null),
            ("russianLanguage",              "ru-RU", null),
            ("ukranianLanguage",             "uk-UA", null),
            ("hebrewLanguage",               "he-IL", null),
            ("arabicLanguage",               "ar-SA", null),
            ("hindiLanguage",                "hi-IN", null),
            ("tamilLanguage",                "ta-IN", null),
            ("thaiLanguage",                 "th-TH", null),
            ("vietnameseLanguage",           "vi-VN", null),
            ("indonesianLanguage",           "id-ID", null),
            ("japaneseLanguage",             "ja-JP", null),
            ("chineseLanguage",              "zh-CN", null),
            ("koreanLanguage",               "ko-KR", null),
        };

        /// <summary>
        /// The ids in list order.
        /// </summary>
        public static IReadOnlyList<string> Ids { get; } = m_Entries.Select(t => t.Id).ToList();

        /// <summary>
        /// The full dropdown list: a first entry with an empty id labelled <paramref name="keepText"/>, then the
        /// languages sorted by their labels.
        /// </summary>
        public static List<TextLanguageChoice> Choices(string keepText)
        {
            // Sort order follows the current UI culture and ignores case, so the order can differ
            // between users.
            var l = m_Entries
                .Select(t => new TextLanguageChoice { Id = t.Id, Name = DisplayName(t.Id) })
                .OrderBy(c => c.Name, StringComparer.CurrentCultureIgnoreCase)
                .ToList();
            // Leading entry with an empty id stands for no fixed language.
            l.Insert(0, new TextLanguageChoice() { Id = string.Empty, Name = keepText });
            // The leading entry is inserted after sorting, so it stays first whatever its text.
            return l;
        }

        /// <summary>
        /// Returns the label for an id: the culture's native name with its first letter
        /// upper-cased, plus the variant tag if the entry has one.
        /// </summary>
        public static string DisplayName(string id)
        {
            var t = m_Entries.FirstOrDefault(x => x.Id == id);
            // When no entry matches, FirstOrDefault yields the default tuple, whose Id is null, so
            // an unknown id becomes its own label.
            if (t.Id == null)
                return id;
            string n;
            try
            {
                n = new CultureInfo(t.Culture).NativeName;
            }
            catch (CultureNotFoundException)
            {
                // If the runtime has no data for the tag, the tag itself is used as the label, so
                // the entry still appears in the list.
                n = t.Culture;
            }
            // The empty check guards the n[0] index. Upper-casing uses the entry's own culture, so
            // casing rules that differ by language follow that language.
            if (n.Length > 0)
                n = char.ToUpper(n[0], new CultureInfo(t.Culture)) + n.Substring(1);
            // The two de-DE entries would get identical labels without the variant tag.
            return t.Variant == null ? n : n + " " + t.Variant;
        }

        /// <summary>
        /// The remembered import language, when one is saved and still one of the listed ids; null otherwise.
        /// </summary>
        public static string ImportLanguage
        {
            get
            {
                var sz = SettingsContainer.Instance.TextLanguageOnImport;
                // An empty setting counts as unset. The match is exact and case-sensitive, and a
                // saved id no longer on the list gives null.
                if (!string.IsNullOrEmpty(sz) && Ids.Contains(sz))
                    return sz;
                return null;
            }
        }
    }
}
