/*
 * Finds, loads and saves license records kept as text files in three kinds of place: the directory
 * of a file path derived from a type's assembly, lettered subfolders under the user's Documents
 * folder and under drives that pass a format and type check, and the common application data
 * folder. Each load parses text into a fresh LicenseRecord and keeps it only if the caller's
 * record is null or the new `_ConnectionSetter` is larger. Saving writes the text from
 * `kVB6URyLS8` to the same places. Every location has its own empty catch, so one failure never
 * stops the rest.
 */
using System;
using System.IO;
using System.Text;
using System.ComponentModel;

namespace Licensing {
    internal partial class LicenseFileProvider : LicenseProvider {

        /// <summary>
        /// Updates the caller's record in place and never throws; if nothing is found, license
        /// stays as passed, including null.
        /// </summary>
        internal static void FindLicense(
            ref LicenseRecord license, Type type, string fileName) {
            string licenseFileName = composerManager;
            // A null or empty fileName keeps the default name from composerManager.
            if (fileName != null && fileName.Length > 0) {
                licenseFileName = fileName;
            }
            try {
                // The assembly-derived value is treated as a file path, and the license is read
                // from its directory; the Length test skips File.Exists for an empty path.
                if (ResourceStrings.LicenseUtil.EHasqlwkw(
                    type.Assembly).ToString().Length > 0 &&
                    File.Exists(ResourceStrings.LicenseUtil.EHasqlwkw(
                    type.Assembly).ToString())) {
                    LicenseRecord candidate =
                        new LicenseRecord();
                    string content = gQebEoFjHc(
                        Path.GetDirectoryName(
                        ResourceStrings.LicenseUtil.EHasqlwkw(
                        type.Assembly).ToString()), licenseFileName);
                    if (content != null && content.Length > 0) {
                        candidate.dge6BjVBvG(content, _FacadeManager, m_ServiceManager);
                        if (license == null) {
                            license = candidate;
                        }
                        // The comparison is strictly greater, so on a tie the record already held
                        // wins; right after license is set to candidate, this compares the record
                        // with itself and changes nothing.
                        if (candidate._ConnectionSetter >
                            license._ConnectionSetter) {
                            license = candidate;
                        }
                    }
                }
            }
            catch {
            }
            try {
                // The first UTF-8 byte picks where the letter scan starts: for 'L' (76), 76 is
                // above 26, so 76 & 0xF gives 12, then 12 + 64 gives 76, and the scan begins at
                // 'M'. A name with no bytes throws here, and the catch skips the Documents and
                // drive searches.
                int startLetter = Encoding.UTF8.GetBytes(licenseFileName)[0];
                startLetter = startLetter & 0xFF;
                if (startLetter > 26) {
                    startLetter = startLetter & 0xF;
                }
                startLetter += 64;
                // Documents is searched first, then drives in GetDrives order; a later hit
                // replaces the record only with a larger `_ConnectionSetter`.
                SearchDirectoryForLicense(Environment.GetFolderPath(
                    Environment.SpecialFolder.MyDocuments),
                    licenseFileName, startLetter, ref license);
                foreach (DriveInfo drive in DriveInfo.GetDrives()) {
                    try {
                        // IsReady is checked before DriveFormat because reading the format of a
                        // drive that is not ready throws; the per-drive try keeps one bad drive
                        // from ending the loop.
                        if (drive.IsReady && drive.DriveFormat ==
                            ResourceStrings.LicenseUtil.iBev22u43(0x154)) {
                            if (drive.DriveType.ToString().ToUpper() ==
                                ResourceStrings.LicenseUtil.iBev22u43(0x160)) {
                                SearchDirectoryForLicense(drive.Name, licenseFileName, startLetter, ref license);
                            }
                        }
                    }
                    catch {
                    }
                }
            }
            catch {
            }
        }

        /// <summary>
        /// Scans subfolders of root whose names start with a letter and end with a fixed suffix,
        /// and reads fileName from the first one found.
        /// </summary>
        private static void SearchDirectoryForLicense(
            string root, string fileName, int startLetter, ref LicenseRecord license) {
            try {
                byte letter = (byte)startLetter;
                // startLetter is always between 64 and 90, so with the wrap to 'A' the 26 passes
                // try each letter A to Z exactly once; from 76 the order is M to Z, then A to L.
                for (int i = 0; i < 0x1A; i++) {
                    letter++;
                    if (letter > 0x5A) {
                        letter = 0x41;
                    }
                    // Only the first matching directory for a letter is used.
                    string[] directories = Directory.GetDirectories(root,
                        Encoding.ASCII.GetString(new byte[] { letter }) +
                        ResourceStrings.LicenseUtil.iBev22u43(0x16E));
                    if (directories != null && directories.Length > 0) {
                        try {
                            LicenseRecord candidate =
                                new LicenseRecord();
                            string content = gQebEoFjHc(directories[0], fileName);
                            if (content != null && content.Length > 0) {
                                candidate.dge6BjVBvG(content,
                                    _FacadeManager, m_ServiceManager);
                                if (license == null) {
                                    license = candidate;
                                }
                                if (candidate._ConnectionSetter >
                                    license._ConnectionSetter) {
                                    license = candidate;
                                }
                            }
                            // The scan stops at the first letter with a matching subfolder,
                            // whether or not a readable license was found there.
                            break;
                        }
                        catch {
                            break;
                        }
                    }
                }
            }
            catch {
            }
        }

        /// <summary>
        /// Reads the composerManager file and, when includeSecondary is set, the eventManager file,
        /// letting the second replace the first only if its `_ConnectionSetter` is larger.
        /// </summary>
        internal static void LoadLicenseFiles(
            ref LicenseRecord license, string folder, bool includeSecondary) {
            LoadLicenseFromCommonData(ref license, folder, composerManager);
            if (includeSecondary) {
                LoadLicenseFromCommonData(ref license, folder, eventManager);
            }
        }

        internal static void LoadLicenseFromCommonData(
            ref LicenseRecord license, string folder, string fileName) {
            try {
                // A null folder uses `LicenseSettings.m_RulesSetter`, while an empty string is
                // used as given. The path is plain concatenation with no separator added, so
                // subFolder must supply its own.
                string subFolder = LicenseSettings.m_RulesSetter;
                if (folder != null) {
                    subFolder = folder;
                }
                if (File.Exists(
                    Environment.GetFolderPath(
                    Environment.SpecialFolder.CommonApplicationData) +
                    subFolder + fileName)) {
                    LicenseRecord candidate =
                        new LicenseRecord();
                    // The file bytes are decoded as UTF-16 little-endian, matching how SaveLicense
                    // writes this location.
                    candidate.dge6BjVBvG(Encoding.Unicode.GetString(
                        GbJb3Hd6xM(
                        Environment.GetFolderPath(
                        Environment.SpecialFolder.CommonApplicationData) +
                        subFolder + fileName)), _FacadeManager, m_ServiceManager);
                    if (license == null) {
                        license = candidate;
                    }
                    if (candidate._ConnectionSetter >
                        license._ConnectionSetter) {
                        license = candidate;
                    }
                }
            }
            catch {
            }
        }

        /// <summary>
        /// Writes the license to every location FindLicense and LoadLicenseFromCommonData search,
        /// each in its own try so one failure leaves the others unaffected.
        /// </summary>
        internal static void SaveLicense(
            ref LicenseRecord license, Type type, bool flag, string fileName) {
            string licenseFileName = composerManager;
            if (fileName != null && fileName.Length > 0) {
                licenseFileName = fileName;
            }
            try {
                if (ResourceStrings.LicenseUtil.EHasqlwkw(
                    type.Assembly).ToString().Length > 0 &&
                    File.Exists(ResourceStrings.LicenseUtil.EHasqlwkw(
                    type.Assembly).ToString())) {
                    U6EbWKIAaD(
                        Path.GetDirectoryName(
                        ResourceStrings.LicenseUtil.EHasqlwkw(
                        type.Assembly).ToString()), licenseFileName, license.kVB6URyLS8(
                        _FacadeManager, m_ServiceManager));
                }
            }
            catch {
            }
            try {
                int startLetter = Encoding.UTF8.GetBytes(licenseFileName)[0];
                startLetter = startLetter & 0xFF;
                if (startLetter > 26) {
                    startLetter = startLetter & 0xF;
                }
                startLetter += 64;
                // The text is serialized once here and reused for Documents and every matching
                // drive.
                string content = license.kVB6URyLS8(_FacadeManager, m_ServiceManager);
                SaveLicenseToDrives(Environment.GetFolderPath(
                    Environment.SpecialFolder.MyDocuments),
                    licenseFileName, content, startLetter);
                foreach (DriveInfo drive in DriveInfo.GetDrives()) {
                    try {
                        if (drive.IsReady && drive.DriveFormat ==
                            ResourceStrings.LicenseUtil.iBev22u43(0x154)) {
                            if (drive.DriveType.ToString().ToUpper() ==
                                ResourceStrings.LicenseUtil.iBev22u43(0x160)) {
                                SaveLicenseToDrives(drive.Name, licenseFileName, content, startLetter);
                            }
                        }
                    }
                    catch {
                    }
                }
            }
            catch {
            }
            try {
                // FileMode.Create replaces any existing file. With the default subfolder, this is
                // the path LoadLicenseFromCommonData reads when folder is null and the same name
                // is given.
                FileStream stream = new FileStream(
                    Environment.GetFolderPath(
                    Environment.SpecialFolder.CommonApplicationData) +
                    LicenseSettings.m_RulesSetter + licenseFileName,
                    FileMode.Create, FileAccess.ReadWrite);
                byte[] data = Encoding.Unicode.GetBytes(
                    license.kVB6URyLS8(_FacadeManager, m_ServiceManager));
                stream.Write(data, 0, data.Length);
                stream.Close();
            }
            catch {
            }
        }

        /// <summary>
        /// Same letter order and folder pattern as SearchDirectoryForLicense, so a later search
        /// finds the folder written here.
        /// </summary>
        private static void SaveLicenseToDrives(
            string root, string fileName, string content, int startLetter) {
            try {
                byte letter = (byte)startLetter;
                for (int i = 0; i < 0x1A; i++) {
                    letter++;
                    if (letter > 0x5A) {
                        letter = 0x41;
                    }
                    string[] directories = Directory.GetDirectories(root,
                        Encoding.ASCII.GetString(new byte[] { letter }) +
                        ResourceStrings.LicenseUtil.iBev22u43(0x16E));
                    if (directories != null && directories.Length > 0) {
                        try {
                            // Unlike the search, a failed write moves on to the next letter; the
                            // scan stops only after one successful write.
                            U6EbWKIAaD(directories[0], fileName, content);
                            break;
                        }
                        catch {
                        }
                    }
                }
            }
            catch {
            }
        }
    }
}
