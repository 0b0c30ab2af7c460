/*
 * Holds the preflight findings for one Photoshop document: its path, layer counts per category,
 * missing fonts, free-form issue strings, the application it was saved with, and a status with its
 * display texts. Every scalar is a plain settable value with no validation or derivation. The two
 * lists are created once in the constructor and exposed only by reference, so callers fill them in
 * place. HasProblems is derived from Status alone.
 */
using System.Collections.Generic;
using System.IO;

namespace Tellevio.Photoshop.Export.Preflight
{
    public class PreflightFileResult
    {
        private string _filePath;
        private int _textLayers;
        private int _empty;
        private int _locked;
        private int _hidden;
        private int _overset;
        private int _vertical;
        private int _smartObjects;
        private readonly List<string> _missingFonts;
        private readonly List<string> _issues;
        private string _savedWith;
        private PreflightStatus _status;
        private string _fontsText;
        private string _statusText;

        public string FilePath
        {
            get
            {
                return _filePath;
            }
            set
            {
                _filePath = value;
            }
        }

        public string FileName
        {
            get
            {
                // A null FilePath is replaced with an empty string first, so FileName then returns
                // an empty string rather than null; for example, "C:\jobs\a.psd" gives "a.psd".
                return Path.GetFileName(FilePath ?? string.Empty);
            }
        }

        /// <summary>
        /// Each count is stored exactly as given; negative values are not rejected.
        /// </summary>
        public int TextLayers
        {
            get
            {
                return _textLayers;
            }
            set
            {
                _textLayers = value;
            }
        }

        public int Empty
        {
            get
            {
                return _empty;
            }
            set
            {
                _empty = value;
            }
        }

        public int Locked
        {
            get
            {
                return _locked;
            }
            set
            {
                _locked = value;
            }
        }

        public int Hidden
        {
            get
            {
                return _hidden;
            }
            set
            {
                _hidden = value;
            }
        }

        public int Overset
        {
            get
            {
                return _overset;
            }
            set
            {
                _overset = value;
            }
        }

        public int Vertical
        {
            get
            {
                return _vertical;
            }
            set
            {
                _vertical = value;
            }
        }

        public int SmartObjects
        {
            get
            {
                return _smartObjects;
            }
            set
            {
                _smartObjects = value;
            }
        }

        /// <summary>
        /// The backing field is readonly and there is no setter, so callers add to or clear this
        /// same list instead of replacing it.
        /// </summary>
        public List<string> MissingFonts
        {
            get
            {
                return _missingFonts;
            }
        }

        public List<string> Issues
        {
            get
            {
                return _issues;
            }
        }

        public string SavedWith
        {
            get
            {
                return _savedWith;
            }
            set
            {
                _savedWith = value;
            }
        }

        public PreflightStatus Status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
            }
        }

        /// <summary>
        /// Unlike SavedWith, FontsText and StatusText start as null and are not computed from
        /// MissingFonts or Status, so callers must keep them in step.
        /// </summary>
        public string FontsText
        {
            get
            {
                return _fontsText;
            }
            set
            {
                _fontsText = value;
            }
        }

        public string StatusText
        {
            get
            {
                return _statusText;
            }
            set
            {
                _statusText = value;
            }
        }

        /// <summary>
        /// Reads only Status: filling the counts or Issues without also setting Status leaves this
        /// result unchanged.
        /// </summary>
        public bool HasProblems
        {
            get
            {
                return Status != PreflightStatus.OK;
            }
        }

        public PreflightFileResult()
        {
            _missingFonts = new List<string>();
            _issues = new List<string>();
            // Starts as "-" so an unknown saving application shows a dash instead of null. Status
            // is not set here, so it begins at the enum's zero value.
            _savedWith = "-";
        }
    }
}
