/*
 * Keeps a versioned license record, and the machine-derived keys it caches, in several places at
 * once: registry keys under each view and four roots, a file beside the assembly, a lettered
 * folder under Documents and under each fixed drive root, and common application data. Every
 * reader merges into a caller's ref record and keeps the candidate with the larger
 * m_VisitorRegistry, so reading order decides ties. Writers serialize once and report success only
 * when read-back matches in enough places. Initialize and WriteAndVerifyRecord share the
 * classAdvisor lock. CompareKeyPattern checks a 29-character key group by group against keys
 * computed for this machine.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace Advisors {
    internal partial class AdvisorLicenseProvider : LicenseProvider {
        /// <summary>
        /// Loads the cached machine keys from the stored record, or computes them and saves them,
        /// then starts the background check once. The outer flag test runs without the lock and the
        /// inner one repeats it under classAdvisor. Once stateAdvisor is set, every later call
        /// returns at the inner test, whatever reinitialize is.
        /// </summary>
        internal static void Initialize(bool reinitialize) {
            if ((!stateAdvisor) || reinitialize) {
                lock (classAdvisor) {
                    if (stateAdvisor) {
                        return;
                    }
                    // The flag is set before any loading, so a failure further down does not cause
                    // a retry on a later call.
                    stateAdvisor = true;
                    string seed = Resources2.StringLookup.GetString(636);
                    string recordName = "";
                    bool loaded = false;
                    AdvisorLicenseProvider.LicenseClock record = null;
                    try {
                        // BuildHardwareKey supplies recordName. The three readers run in this
                        // order and only replace record when a candidate is newer. Registry and
                        // disk need a strictly larger version, while app data also wins a tie.
                        BuildHardwareKey(seed, out recordName);
                        ReadRecordFromRegistry(ref record, null, recordName);
                        ReadRecordFromDisk(ref record, typeof(AdvisorLicenseProvider), recordName);
                        ReadRecordFromAppData(ref record, null, recordName);
                        // Cached keys are reused only on a normal first call, never when
                        // reinitialize is true. The field holds at least three backslash-separated
                        // parts, and a fourth is optional. A shorter value or bad Base64 throws
                        // inside the try, the empty catch swallows it, and loaded stays false, so
                        // the keys are recomputed below.
                        if (!reinitialize && record != null && record.proxyRegistry != null && record.proxyRegistry.Length > 0) {
                            string[] parts = record.proxyRegistry.Split(new char[]{'\\'}, StringSplitOptions.RemoveEmptyEntries);
                            m_RefAdvisor = parts[0].Trim();
                            collectionAdvisor = parts[1].Trim();
                            importerAdvisor = parts[2].Trim();
                            if (parts.Length > 3) {
                                m_BaseAdvisor = parts[3].Trim();
                            }
                            // The companion field holds UTF-16 text encoded as Base64. It is
                            // decoded in the same way it is encoded in the save step below.
                            _DicAdvisor = System.Text.Encoding.Unicode.GetString(Convert.FromBase64String(record.m_RegistryRegistry));
                            loaded = true;
                        }
                    } catch {
                    }
                    // An empty name means the hardware key could not be built. Nothing is saved
                    // and no timer starts, yet stateAdvisor stays set.
                    if (String.IsNullOrEmpty(recordName)) {
                        return;
                    }
                    // When the filter value equals filterIssuer, the keys are recomputed even if a
                    // cached copy loaded.
                    if (GetFilterValue() == filterIssuer) {
                        loaded = false;
                    }
                    if (!loaded) {
                        // These are the four key builders that CompareKeyPattern also uses, here
                        // with the last argument false.
                        m_RefAdvisor = GetMachineKey(true, true, true, true, true, true, false);
                        collectionAdvisor = BuildLicenseKey(true, true, true, true, true, true, false);
                        importerAdvisor = BuildImportedLicenseKey(true, true, true, true, true, true, false);
                        m_BaseAdvisor = ComputeWindowsKey(true, true, true, true, true, true, false);
                        // _DicAdvisor takes the first non-empty value of the three candidates in
                        // this order. If all three are empty, it keeps whatever value it already
                        // had.
                        if (m_MessageAdvisor != null && m_MessageAdvisor.Length > 0) {
                            _DicAdvisor = m_MessageAdvisor;
                        } else if (_DatabaseAdvisor != null && _DatabaseAdvisor.Length > 0) {
                            _DicAdvisor = _DatabaseAdvisor;
                        } else if (exceptionAdvisor != null && exceptionAdvisor.Length > 0) {
                            _DicAdvisor = exceptionAdvisor;
                        }
                        if (record == null) {
                            record = new AdvisorLicenseProvider.LicenseClock();
                        }
                        // The four keys are joined with the separator from string 706. The load
                        // step above splits them on backslash.
                        record.proxyRegistry = m_RefAdvisor+Resources2.StringLookup.GetString(706)+collectionAdvisor+Resources2.StringLookup.GetString(706)+importerAdvisor+Resources2.StringLookup.GetString(706)+m_BaseAdvisor;
                        record.m_RegistryRegistry = System.Convert.ToBase64String(System.Text.Encoding.Unicode.GetBytes(_DicAdvisor));
                        // SaveRecord demands a verified registry write on Windows. Its result is
                        // not checked here, so a failed save only means the keys are recomputed on
                        // the next run.
                        SaveRecord(ref record, typeof(AdvisorLicenseProvider), recordName);
                    }
                    // The timer and the event handler are attached only when cached keys were
                    // loaded on a first call. _CustomerAdvisor makes sure this happens at most
                    // once. A run that had to compute and save the keys starts neither.
                    lock (m_DispatcherAdvisor) {
                        if (!reinitialize && loaded && !_CustomerAdvisor) {
                            _CustomerAdvisor = true;
                            // CheckScheduler.OnExpiry first fires after 500 ms and then every 500
                            // ms. The Timer is stored in _BasePolicy.
                            AdvisorLicenseProvider.CheckScheduler._BasePolicy = new System.Threading.Timer(new System.Threading.TimerCallback(AdvisorLicenseProvider.CheckScheduler.OnExpiry), (object)null, 500, 500);
                            IntelliLock.Licensing.EvaluationMonitor.LicenseCheckFinishedHID += new IntelliLock.Licensing.EvaluationMonitor.LicenseCheckFinishedEventHandler(OnLicenseCheckFinished);
                        }
                        return;
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Runs its body only once, guarded by itemAdvisor. Removing a new delegate built from the
        /// same static method detaches the earlier subscription, because delegates with the same
        /// target and method compare equal. Any error during removal is swallowed.
        /// </summary>
        static void OnLicenseCheckFinished() {
            if (itemAdvisor == false) {
                itemAdvisor = true;
                try {
                    IntelliLock.Licensing.EvaluationMonitor.LicenseCheckFinishedHID -= new IntelliLock.Licensing.EvaluationMonitor.LicenseCheckFinishedEventHandler(OnLicenseCheckFinished);
                } catch {
                }
            }

        }

        /// <summary>
        /// Returns whether the license key in _IndexerRegistry fits this machine within tolerance.
        /// Each ref flag reports whether its group matched, whether or not that group is enabled.
        /// Off Windows only an exact match with the whole imported key counts, and then all six
        /// flags are set. On Windows the key must be at least 29 characters long, or Substring
        /// throws out of this method.
        /// </summary>
        internal static bool CompareKeyPattern(int tolerance, AdvisorLicenseProvider.LicenseSettings settings, ref bool stateMatch, ref bool customerMatch, ref bool comparatorMatch, ref bool dicMatch, ref bool dispatcherMatch, ref bool itemMatch) {
            stateMatch = false;
            customerMatch = false;
            comparatorMatch = false;
            dicMatch = false;
            dispatcherMatch = false;
            itemMatch = false;
            // expected and alternate are the two keys every group is first checked against. A
            // group matching either one counts as matched.
            string expected = BuildImportedLicenseKey(settings.stateRegistry, settings.m_CustomerRegistry, settings._ComparatorRegistry, settings.m_DicRegistry, settings.dispatcherRegistry, settings.itemRegistry, true);
            string alternate = ComputeWindowsKey(settings.stateRegistry, settings.m_CustomerRegistry, settings._ComparatorRegistry, settings.m_DicRegistry, settings.dispatcherRegistry, settings.itemRegistry, true);
            if (!System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows)) {
                if (settings._IndexerRegistry == expected) {
                    stateMatch = true;
                    customerMatch = true;
                    comparatorMatch = true;
                    dicMatch = true;
                    dispatcherMatch = true;
                    itemMatch = true;
                    return true;
                }
                return false;
            }
            // A 29-character key holds six 4-character groups at offsets 0, 5, 10, 15, 20 and 25,
            // with one character between groups (6×4+5=29). A computed key of any other length
            // makes the method return false.
            if (expected.Length == 29) {
                int mismatches = 0;
                // A group adds a mismatch only when its settings flag is enabled and it differs
                // from both expected and alternate.
                if (settings.dispatcherRegistry && settings._IndexerRegistry.Substring(0, 4) != expected.Substring(0, 4)) {
                    if (settings._IndexerRegistry.Substring(0, 4) != alternate.Substring(0, 4)) {
                        mismatches += 1;
                    }
                }
                if (settings._IndexerRegistry.Substring(0, 4) == expected.Substring(0, 4) || settings._IndexerRegistry.Substring(0, 4) == alternate.Substring(0, 4)) {
                    dispatcherMatch = true;
                }
                if (settings.stateRegistry && settings._IndexerRegistry.Substring(5, 4) != expected.Substring(5, 4)) {
                    if (settings._IndexerRegistry.Substring(5, 4) != alternate.Substring(5, 4)) {
                        mismatches += 1;
                    }
                }
                if (settings._IndexerRegistry.Substring(5, 4) == expected.Substring(5, 4) || settings._IndexerRegistry.Substring(5, 4) == alternate.Substring(5, 4)) {
                    stateMatch = true;
                }
                // The third group is also forgiven when IsKnownMacKey accepts it. That same test
                // sets customerMatch below even if the group differs from both keys.
                if (settings.m_CustomerRegistry && settings._IndexerRegistry.Substring(10, 4) != expected.Substring(10, 4) && (!IsKnownMacKey(settings._IndexerRegistry.Substring(10, 4)))) {
                    if (settings._IndexerRegistry.Substring(10, 4) != alternate.Substring(10, 4)) {
                        mismatches += 1;
                    }
                }
                if (settings._IndexerRegistry.Substring(10, 4) == expected.Substring(10, 4) || settings._IndexerRegistry.Substring(10, 4) == alternate.Substring(10, 4)) {
                    customerMatch = true;
                } else if (IsKnownMacKey(settings._IndexerRegistry.Substring(10, 4))) {
                    customerMatch = true;
                }
                if (settings._ComparatorRegistry && settings._IndexerRegistry.Substring(15, 4) != expected.Substring(15, 4)) {
                    if (settings._IndexerRegistry.Substring(15, 4) != alternate.Substring(15, 4)) {
                        mismatches += 1;
                    }
                }
                if (settings._IndexerRegistry.Substring(15, 4) == expected.Substring(15, 4) || settings._IndexerRegistry.Substring(15, 4) == alternate.Substring(15, 4)) {
                    comparatorMatch = true;
                }
                // The fifth group is likewise exempt when IsBlockedKey accepts it, and that also
                // sets dicMatch.
                if (settings.m_DicRegistry && settings._IndexerRegistry.Substring(20, 4) != expected.Substring(20, 4) && (!IsBlockedKey(settings._IndexerRegistry.Substring(20, 4)))) {
                    if (settings._IndexerRegistry.Substring(20, 4) != alternate.Substring(20, 4)) {
                        mismatches += 1;
                    }
                }
                if (settings._IndexerRegistry.Substring(20, 4) == expected.Substring(20, 4) || settings._IndexerRegistry.Substring(20, 4) == alternate.Substring(20, 4)) {
                    dicMatch = true;
                } else if (IsBlockedKey(settings._IndexerRegistry.Substring(20, 4))) {
                    dicMatch = true;
                }
                if (settings.itemRegistry && settings._IndexerRegistry.Substring(25, 4) != expected.Substring(25, 4)) {
                    if (settings._IndexerRegistry.Substring(25, 4) != alternate.Substring(25, 4)) {
                        mismatches += 1;
                    }
                }
                if (settings._IndexerRegistry.Substring(25, 4) == expected.Substring(25, 4) || settings._IndexerRegistry.Substring(25, 4) == alternate.Substring(25, 4)) {
                    itemMatch = true;
                }
                // managerRegistry decides whether fallback keys are tried, while tolerance decides
                // the final result. Example: managerRegistry 1 and two enabled groups wrong gives
                // 1-2<0, so BuildLicenseKey is tried. If that key leaves one mismatch, 1-1=0 stops
                // the chain. With tolerance 1 the method then returns true.
                if (settings.managerRegistry - mismatches < 0) {
                    // The fallback passes recount mismatches from zero against a single key. They
                    // skip alternate and the two special-key exemptions and leave the match flags
                    // unchanged. If a fallback key is not 29 characters long, the previous count
                    // stands.
                    expected = BuildLicenseKey(settings.stateRegistry, settings.m_CustomerRegistry, settings._ComparatorRegistry, settings.m_DicRegistry, settings.dispatcherRegistry, settings.itemRegistry, true);
                    if (expected.Length == 29) {
                        mismatches = 0;
                        if (settings.dispatcherRegistry && settings._IndexerRegistry.Substring(0, 4) != expected.Substring(0, 4)) {
                            mismatches += 1;
                        }
                        if (settings.stateRegistry && settings._IndexerRegistry.Substring(5, 4) != expected.Substring(5, 4)) {
                            mismatches += 1;
                        }
                        if (settings.m_CustomerRegistry && settings._IndexerRegistry.Substring(10, 4) != expected.Substring(10, 4)) {
                            mismatches += 1;
                        }
                        if (settings._ComparatorRegistry && settings._IndexerRegistry.Substring(15, 4) != expected.Substring(15, 4)) {
                            mismatches += 1;
                        }
                        if (settings.m_DicRegistry && settings._IndexerRegistry.Substring(20, 4) != expected.Substring(20, 4)) {
                            mismatches += 1;
                        }
                        if (settings.itemRegistry && settings._IndexerRegistry.Substring(25, 4) != expected.Substring(25, 4)) {
                            mismatches += 1;
                        }
                    }
                    if (settings.managerRegistry - mismatches < 0) {
                        expected = GetMachineKey(settings.stateRegistry, settings.m_CustomerRegistry, settings._ComparatorRegistry, settings.m_DicRegistry, settings.dispatcherRegistry, settings.itemRegistry, true);
                        if (expected.Length == 29) {
                            mismatches = 0;
                            if (settings.dispatcherRegistry && settings._IndexerRegistry.Substring(0, 4) != expected.Substring(0, 4)) {
                                mismatches += 1;
                            }
                            if (settings.stateRegistry && settings._IndexerRegistry.Substring(5, 4) != expected.Substring(5, 4)) {
                                mismatches += 1;
                            }
                            if (settings.m_CustomerRegistry && settings._IndexerRegistry.Substring(10, 4) != expected.Substring(10, 4)) {
                                mismatches += 1;
                            }
                            if (settings._ComparatorRegistry && settings._IndexerRegistry.Substring(15, 4) != expected.Substring(15, 4)) {
                                mismatches += 1;
                            }
                            if (settings.m_DicRegistry && settings._IndexerRegistry.Substring(20, 4) != expected.Substring(20, 4)) {
                                mismatches += 1;
                            }
                            if (settings.itemRegistry && settings._IndexerRegistry.Substring(25, 4) != expected.Substring(25, 4)) {
                                mismatches += 1;
                            }
                        }
                        if (settings.managerRegistry - mismatches < 0) {
                            // The last fallback clears every mismatch only when the whole key
                            // equals GetAppIdentifier and that identifier differs from string 576.
                            expected = GetAppIdentifier();
                            if (settings._IndexerRegistry == expected) {
                                if (expected != Resources2.StringLookup.GetString(576)) {
                                    mismatches = 0;
                                }
                            }
                        }
                    }
                }
                // Returns true when mismatches does not exceed tolerance. Example: tolerance 0
                // with one mismatch gives 0-1<0, so the method returns false.
                if (tolerance - mismatches < 0) {
                    return false;
                }
            } else {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The secondary name is read first. The registry reader replaces only on a strictly newer
        /// version, so on a tie the secondary record is kept.
        /// </summary>
        internal static void ReadRecordFromPaths(ref AdvisorLicenseProvider.LicenseClock record, string keyPath, string primaryName, string secondaryName) {
            if (secondaryName != null) {
                ReadRecordFromRegistry(ref record, keyPath, secondaryName);
            }
            ReadRecordFromRegistry(ref record, keyPath, primaryName);
        }

        /// <summary>
        /// Reads the value named by string 712 from every root that CreateSecurityHandle gives for
        /// each view index: two views on a 64-bit OS, one otherwise, times four roots. It does
        /// nothing off Windows. With a null keyPath it tries callbackAdvisor and falls back to
        /// m_SchemaAdvisor only when that key is missing. Each root has its own try, so one failing
        /// root does not stop the others.
        /// </summary>
        internal static void ReadRecordFromRegistry(ref AdvisorLicenseProvider.LicenseClock record, string keyPath, string recordName) {
            if (!System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows)) {
                return;
            }
            int views = (Environment.Is64BitOperatingSystem ? 2 : 1);
            for (int view = 0; view < views; view++) {
                for (int hive = 0; hive < 4; hive++) {
                    try {
                        string suffix = recordName + Resources2.StringLookup.GetString(706);
                        using (AdvisorLicenseProvider.RegistryKeyHandle root = CreateSecurityHandle(hive, GetBufferSize(view))) {
                            string path = (keyPath == null ? AdvisorLicenseProvider.LookupStrings.callbackAdvisor + suffix : keyPath + suffix);
                            AdvisorLicenseProvider.RegistryKeyHandle key;
                            if (keyPath == null) {
                                key = root.OpenSubKey(path, false);
                                if (key == null) {
                                    path = AdvisorLicenseProvider.LookupStrings.m_SchemaAdvisor + suffix;
                                    key = root.OpenSubKey(path, false);
                                }
                            } else {
                                key = root.OpenSubKey(path, false);
                            }
                            using (key) {
                                if (key != null) {
                                    AdvisorLicenseProvider.LicenseClock candidate = new AdvisorLicenseProvider.LicenseClock();
                                    candidate.Deserialize(key.GetValue(Resources2.StringLookup.GetString(712)), _PolicyAdvisor, getterAdvisor);
                                    // Only a strictly newer version replaces the current record,
                                    // so the first of several equal copies wins.
                                    if (record == null || candidate.m_VisitorRegistry > record.m_VisitorRegistry) {
                                        record = candidate;
                                    }
                                }
                            }
                        }
                    } catch {
                    }
                }
            }
        }

        /// <summary>
        /// First reads the file named recordName in the directory of type's assembly. Then it
        /// searches a lettered folder under Documents and under each fixed drive root. The two
        /// stages have separate try blocks, so a failure in the first does not skip the second.
        /// </summary>
        internal static void ReadRecordFromDisk(ref AdvisorLicenseProvider.LicenseClock record, System.Type type, string recordName) {
            string name = recordName;
            try {
                if (Resources2.StringLookup.GetAssemblyPath(type.Assembly).ToString().Length > 0 && File.Exists(Resources2.StringLookup.GetAssemblyPath(type.Assembly).ToString())) {
                    AdvisorLicenseProvider.LicenseClock candidate = new AdvisorLicenseProvider.LicenseClock();
                    string text = TryReadFileText(Path.GetDirectoryName(Resources2.StringLookup.GetAssemblyPath(type.Assembly).ToString()), name);
                    if (text != null && text.Length > 0) {
                        candidate.Deserialize(text, _PolicyAdvisor, getterAdvisor);
                        if (record == null) {
                            record = candidate;
                        }
                        if (candidate.m_VisitorRegistry > record.m_VisitorRegistry) {
                            record = candidate;
                        }
                    }
                }
            } catch {
            }
            try {
                // The start letter comes from the first UTF-8 byte of the name. A byte above 26
                // keeps only its low four bits before 64 is added, giving 64 to 79. Example: 'K'
                // is 75, 75&15=11, and 11+64=75. An empty name throws here and skips the folder
                // search.
                int startLetter = System.Text.Encoding.UTF8.GetBytes(name)[0];
                startLetter &= 255;
                if (startLetter > 26) {
                    startLetter &= 15;
                }
                startLetter += 64;
                ReadRecordFromRootFolders(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), name, startLetter, ref record);
                // Each drive has its own try, so an unreadable drive does not stop the search of
                // later drives.
                foreach (DriveInfo drive in GetFixedDrives()) {
                    try {
                        ReadRecordFromRootFolders(drive.Name, name, startLetter, ref record);
                    } catch {
                    }
                }
            } catch {
            }
        }

        /// <summary>
        /// Builds the drive list once per process, using m_RulesAdvisor as the flag and
        /// propertyAdvisor as the cache, and returns the same list on later calls. Drives attached
        /// after the first call are not seen. A drive that throws during the check is left out.
        /// </summary>
        internal static List<DriveInfo> GetFixedDrives() {
            if (!m_RulesAdvisor) {
                m_RulesAdvisor = true;
                foreach (DriveInfo drive in DriveInfo.GetDrives()) {
                    try {
                        if (IsFixedDriveAccessible(drive)) {
                            propertyAdvisor.Add(drive);
                        }
                    } catch {
                    }
                }
            }
            return propertyAdvisor;
        }

        /// <summary>
        /// Passed as the state of a Task. A drive qualifies only when it is ready, its format
        /// equals string 718, and its upper-cased DriveType name equals string 730.
        /// </summary>
        internal static bool IsFixedDriveReady(object state) {
            DriveInfo drive = (DriveInfo)state;
            if ((drive.IsReady) && drive.DriveFormat == Resources2.StringLookup.GetString(718)) {
                if (drive.DriveType.ToString().ToUpper() == Resources2.StringLookup.GetString(730)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Waits at most 100 ms, so a slow drive counts as not accessible while its task keeps
        /// running in the background. If the task faulted, reading Result throws. GetFixedDrives
        /// catches that and leaves the drive out.
        /// </summary>
        internal static bool IsFixedDriveAccessible(DriveInfo drive) {
            System.Threading.Tasks.Task<bool> check = System.Threading.Tasks.Task<bool>.Factory.StartNew(new Func<object, bool>(IsFixedDriveReady), drive);
            check.Wait(100);
            if ((check.IsCompleted) && check.Result) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Walks all 26 letters, starting one past startLetter and wrapping from 'Z' (90) to 'A'
        /// (65). Example: a start of 75 tries 76 to 90 and then 65 to 75. It uses only the first
        /// letter whose search pattern (the letter plus string 744) matches a directory, and reads
        /// from the first match. It stops there even when that read fails.
        /// </summary>
        static void ReadRecordFromRootFolders(string root, string recordName, int startLetter, ref AdvisorLicenseProvider.LicenseClock record) {
            try {
                byte letter =(byte)startLetter;
                for (int i = 0; i < 26; i++) {
                    letter++;
                    if (letter > 90) {
                        letter = 65;
                    }
                    string[] folders = System.IO.Directory.GetDirectories(root, System.Text.Encoding.ASCII.GetString(new byte[]{letter})+Resources2.StringLookup.GetString(744));
                    if (folders != null && folders.Length > 0) {
                        try {
                            AdvisorLicenseProvider.LicenseClock candidate = new AdvisorLicenseProvider.LicenseClock();
                            string text = TryReadFileText(folders[0], recordName);
                            if (text != null && text.Length > 0) {
                                candidate.Deserialize(text, _PolicyAdvisor, getterAdvisor);
                                if (record == null) {
                                    record = candidate;
                                }
                                // Here an equal version also replaces the record, so a tie goes to
                                // the folder copy.
                                if (candidate.m_VisitorRegistry >= record.m_VisitorRegistry) {
                                    record = candidate;
                                }
                            }
                        } catch {
                        }
                        break;
                    }
                }
            } catch {
            }
        }

        /// <summary>
        /// Primary is read before secondary. App data replaces on equal versions, so a non-empty
        /// secondary wins a tie.
        /// </summary>
        internal static void ReadRecordFromCommonData(ref AdvisorLicenseProvider.LicenseClock record, string folder, string primaryName, string secondaryName) {
            ReadRecordFromAppData(ref record, folder, primaryName);
            if (!String.IsNullOrEmpty(secondaryName)) {
                ReadRecordFromAppData(ref record, folder, secondaryName);
            }
        }

        /// <summary>
        /// The path is built by plain concatenation, so the subfolder string has to carry its own
        /// separators. A null folder falls back to _GlobalAdvisor. The file holds UTF-16 text.
        /// </summary>
        internal static void ReadRecordFromAppData(ref AdvisorLicenseProvider.LicenseClock record, string folder, string recordName) {
            try {
                string subFolder = AdvisorLicenseProvider.LookupStrings._GlobalAdvisor;
                if (folder != null) {
                    subFolder = folder;
                }
                string path = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)+subFolder+recordName;
                if (File.Exists(path)) {
                    AdvisorLicenseProvider.LicenseClock candidate = new AdvisorLicenseProvider.LicenseClock();
                    candidate.Deserialize(System.Text.Encoding.Unicode.GetString(ReadFileBytes(path)), _PolicyAdvisor, getterAdvisor);
                    if (record == null) {
                        record = candidate;
                    }
                    if (candidate.m_VisitorRegistry >= record.m_VisitorRegistry) {
                        record = candidate;
                    }
                }
            } catch {
            }
        }

        /// <summary>
        /// Raises record's version to the stored one before a write, so saving does not move the
        /// version backwards. This happens only when recordName equals the hardware name built with
        /// an empty seed. The stored record is named with seed string 750 and merged from every
        /// location.
        /// </summary>
        static void SyncRecordFromStore(ref AdvisorLicenseProvider.LicenseClock record, Type type, string recordName) {
            if (record == null || type == null || String.IsNullOrEmpty(recordName)) {
                return;
            }
            string currentName;
            BuildHardwareKey(string.Empty, out currentName);
            if (!String.Equals(recordName, currentName, StringComparison.Ordinal)) {
                return;
            }
            string storeName;
            BuildHardwareKey(Resources2.StringLookup.GetString(750), out storeName);
            AdvisorLicenseProvider.LicenseClock stored = null;
            LoadAllRecords(ref stored, type, storeName);
            if (stored != null) {
                // A stored version of zero never wins. Both serviceRegistry and m_ErrorRegistry
                // take the stored serviceRegistry.
                if (stored.m_VisitorRegistry > 0 && stored.m_VisitorRegistry > record.m_VisitorRegistry) {
                    record.m_VisitorRegistry = stored.m_VisitorRegistry;
                    record.serviceRegistry = stored.serviceRegistry;
                    record.m_ErrorRegistry = stored.serviceRegistry;
                }
            }
        }

        /// <summary>
        /// Requires the registry write to be verified, on Windows, as well as at least one verified
        /// file.
        /// </summary>
        internal static bool SaveRecord(ref AdvisorLicenseProvider.LicenseClock record, System.Type type, string recordName) {
            return WriteAndVerifyRecord(ref record, type, recordName, true);
        }

        /// <summary>
        /// Holds classAdvisor for the whole write. Initialize calls in while already holding that
        /// lock, which works because Monitor locks are re-entrant. If the record cannot be
        /// serialized, nothing is written and the method returns false.
        /// </summary>
        static bool WriteAndVerifyRecord(ref AdvisorLicenseProvider.LicenseClock record, System.Type type, string recordName, bool requireVerification) {
            lock (classAdvisor) {
                try {
                    SyncRecordFromStore(ref record, type, recordName);
                } catch {
                }
                string data;
                try {
                    data = record.Serialize(_PolicyAdvisor, getterAdvisor);
                } catch {
                    return false;
                }
                // Off Windows there is no registry step, so registryOk starts true.
                bool registryOk = !System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows);
                bool filesOk = false;
                bool appDataOk = false;
                if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows)) {
                    int views = (Environment.Is64BitOperatingSystem ? 2 : 1);
                    for (int view = 0; view < views; view++) {
                        for (int hive = 0; hive < 4; hive++) {
                            try {
                                // Writes go only under callbackAdvisor, never under the
                                // m_SchemaAdvisor path that the readers also try. A missing key is
                                // created, then reopened for writing.
                                string keyPath = AdvisorLicenseProvider.LookupStrings.callbackAdvisor+recordName+Resources2.StringLookup.GetString(706);
                                using (AdvisorLicenseProvider.RegistryKeyHandle root = CreateSecurityHandle(hive, GetBufferSize(view))) {
                                    using(AdvisorLicenseProvider.RegistryKeyHandle existing = root.OpenSubKey(keyPath, false)) {
                                        if (existing == null) {
                                            using (root.CreateSubKey(keyPath)) {
                                            }
                                        }
                                    }
                                    using (AdvisorLicenseProvider.RegistryKeyHandle key = root.OpenSubKey(keyPath, true)) {
                                       if (key != null) {
                                           key.SetValue(Resources2.StringLookup.GetString(712), data);
                                           // One root whose read-back compares equal to data is
                                           // enough to set registryOk.
                                           if (key.GetValue(Resources2.StringLookup.GetString(712)) == data) {
                                               registryOk = true;
                                           }
                                       }
                                    }
                                }
                            } catch {
                            }
                        }
                    }
                }
                try {
                    string assemblyPath = Resources2.StringLookup.GetAssemblyPath(type.Assembly).ToString();
                    if (assemblyPath.Length > 0 && File.Exists(assemblyPath)) {
                        // filesOk comes first from the assembly directory copy and is then ORed
                        // with the lettered-folder copies. Any single verified file is enough.
                        filesOk = VerifyRecordFile(Path.GetDirectoryName(assemblyPath), recordName, data);
                    }
                } catch {
                }
                try {
                    // Uses the same start-letter rule as ReadRecordFromDisk, so the writer picks
                    // the folder the reader will search.
                    int startLetter =System.Text.Encoding.UTF8.GetBytes(recordName)[0];
                    startLetter &= 255;
                    if (startLetter > 26) {
                        startLetter &= 15;
                    }
                    startLetter += 64;
                    filesOk |= VerifyRecordInRootFolders(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), recordName, data, startLetter);
                    foreach (DriveInfo drive in GetFixedDrives()) {
                        try {
                            filesOk |= VerifyRecordInRootFolders(drive.Name, recordName, data, startLetter);
                        } catch {
                        }
                    }
                } catch {
                }
                try {
                    // Always writes under _GlobalAdvisor, even though LoadAllRecords also reads
                    // filterAdvisor. FileMode.Create overwrites an existing file.
                    string folder = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)+AdvisorLicenseProvider.LookupStrings._GlobalAdvisor;
                    Directory.CreateDirectory(folder);
                    string filePath = folder+recordName;
                    byte[] bytes = System.Text.Encoding.Unicode.GetBytes(data);
                    using (System.IO.FileStream stream = new FileStream(filePath, System.IO.FileMode.Create, System.IO.FileAccess.Write)) {
                         stream.Write(bytes, 0, bytes.Length);
                    }
                    byte[] readBack = ReadFileBytes(filePath);
                    appDataOk = (System.Text.Encoding.Unicode.GetString(readBack, 0, readBack.Length) == data);
                } catch {
                }
                // Example: on Windows with every registry write failing, a verified save returns
                // false. The unverified mirror write in UpdateRecordVersion still succeeds if any
                // file verified.
                return (!requireVerification || registryOk) && (filesOk || appDataOk);
            }
        }

        /// <summary>
        /// ASCII.GetByteCount counts one byte per character. The writer must therefore report
        /// data's length in characters, and the file must read back equal to data.
        /// </summary>
        static bool VerifyRecordFile(string folder, string recordName, string data) {
            try {
                return ((int)TryWriteBytesToPath(folder, recordName, data) == System.Text.Encoding.ASCII.GetByteCount(data) && TryReadFileText(folder, recordName) == data);
            } catch {
                return false;
            }
        }

        /// <summary>
        /// Only the first letter whose pattern matches is used, and its result is returned. A
        /// failed write there is not retried in a later letter's folder.
        /// </summary>
        static bool VerifyRecordInRootFolders(string root, string recordName, string data, int startLetter) {
            try {
                byte letter = (byte)startLetter;
                for (int i = 0; i < 26; i++) {
                    letter++;
                    if (letter > 90) {
                        letter = 65;
                    }
                    string[] folders = Directory.GetDirectories(root, System.Text.Encoding.ASCII.GetString(new byte[]{letter})+Resources2.StringLookup.GetString(744));
                    if (folders != null && folders.Length > 0) {
                        return VerifyRecordFile(folders[0], recordName, data);
                    }
                }
            } catch {
            }
            return false;
        }

        /// <summary>
        /// Merges every location into record in a fixed order: both registry paths, with no
        /// fallback because keyPath is given; then the disk locations; then both app-data folders.
        /// </summary>
        static void LoadAllRecords(ref AdvisorLicenseProvider.LicenseClock record, Type type, string recordName) {
            ReadRecordFromPaths(ref record, AdvisorLicenseProvider.LookupStrings.callbackAdvisor, recordName, null);
            ReadRecordFromPaths(ref record, AdvisorLicenseProvider.LookupStrings.m_SchemaAdvisor, recordName, null);
            ReadRecordFromDisk(ref record, type, recordName);
            ReadRecordFromAppData(ref record, AdvisorLicenseProvider.LookupStrings._GlobalAdvisor, recordName);
            ReadRecordFromAppData(ref record, AdvisorLicenseProvider.LookupStrings.filterAdvisor, recordName);
        }

        /// <summary>
        /// Combines the record under the store name (seed string 750) with the newest of the
        /// primary and secondary records. The pair wins a tie.
        /// </summary>
        static AdvisorLicenseProvider.LicenseClock ResolveRecord(System.Type type) {
            string storeName;
            BuildHardwareKey(Resources2.StringLookup.GetString(750), out storeName);
            AdvisorLicenseProvider.LicenseClock record = null;
            LoadAllRecords(ref record, type, storeName);
            string primaryName;
            string secondaryName;
            GetRecordNames(out primaryName, out secondaryName);
            AdvisorLicenseProvider.LicenseClock pair = LoadRecordPair(type, primaryName, secondaryName);
            if (pair != null) {
                if (record == null || pair.m_VisitorRegistry >= record.m_VisitorRegistry) {
                    record = pair;
                }
            }
            return record;
        }

        /// <summary>
        /// The primary name comes from the hardware key with an empty seed, and the secondary name
        /// from BuildKey.
        /// </summary>
        static void GetRecordNames(out string primaryName, out string secondaryName) {
            BuildHardwareKey(string.Empty, out primaryName);
            BuildKey(string.Empty, false, out secondaryName);
        }

        /// <summary>
        /// The secondary name is merged before the primary, so tie handling follows each source's
        /// rule.
        /// </summary>
        static AdvisorLicenseProvider.LicenseClock LoadRecordPair(Type type, string primaryName, string secondaryName) {
            AdvisorLicenseProvider.LicenseClock record = null;
            LoadAllRecords(ref record, type, secondaryName);
            LoadAllRecords(ref record, type, primaryName);
            return record;
        }

        /// <summary>
        /// Sets the version to one above the larger of record's own and the stored pair's, then
        /// saves it. Example: record at 4 and pair at 7 gives 8. Overflow at ulong.MaxValue throws,
        /// and this method does not catch it. It returns true only if both writes succeed and both
        /// reloads show the new version and serviceRegistry.
        /// </summary>
        static bool UpdateRecordVersion(ref AdvisorLicenseProvider.LicenseClock record, Type type, string recordName) {
            ulong version = record.m_VisitorRegistry;
            string primaryName;
            string secondaryName;
            GetRecordNames(out primaryName, out secondaryName);
            AdvisorLicenseProvider.LicenseClock existing = LoadRecordPair(type, primaryName, secondaryName);
            if (existing != null && existing.m_VisitorRegistry > version) {
                version = existing.m_VisitorRegistry;
            }
            record.m_VisitorRegistry = checked(version + 1);
            bool saved = SaveRecord(ref record, type, recordName);
            if (existing == null) {
                existing = new AdvisorLicenseProvider.LicenseClock();
            }
            existing.m_VisitorRegistry = record.m_VisitorRegistry;
            existing.serviceRegistry = record.serviceRegistry;
            existing.m_ErrorRegistry = record.serviceRegistry;
            // The primary-name copy carries the new version and serviceRegistry. It is written
            // without requiring the registry. When the pair was missing, a fresh record holding
            // only these fields is created.
            bool mirrored = WriteAndVerifyRecord(ref existing, type, primaryName, false);
            AdvisorLicenseProvider.LicenseClock reloaded = LoadRecordPair(type, primaryName, secondaryName);
            bool ok = (saved && mirrored && reloaded != null && reloaded.m_VisitorRegistry == record.m_VisitorRegistry && reloaded.serviceRegistry == record.serviceRegistry);
            AdvisorLicenseProvider.LicenseClock current = null;
            LoadAllRecords(ref current, type, recordName);
            return ok && current != null && current.m_VisitorRegistry == record.m_VisitorRegistry && current.serviceRegistry == record.serviceRegistry;
        }

        /// <summary>
        /// Under m_AnnotationIssuer, marks all three status fields of
        /// EvaluationMonitor.CurrentLicense as Deactivated when the resolved record has a positive
        /// deactivation count. It never sets any other status. Every error is swallowed.
        /// </summary>
        internal static void ApplyLicenseStatus() {
            lock (m_AnnotationIssuer) {
                try {
                    AdvisorLicenseProvider.LicenseClock record = ResolveRecord(typeof(AdvisorLicenseProvider));
                    if (record != null && record.GetDeactivationCount() > 0) {
                        IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus = IntelliLock.Licensing.LicenseStatus.Deactivated;
                        IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus_ExternalAssembly = IntelliLock.Licensing.LicenseStatus.Deactivated;
                        IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus_HDD = IntelliLock.Licensing.LicenseStatus.Deactivated;
                    }
                    return;
                } catch {
                    return;
                }
            }
        }

        /// <summary>
        /// Its signature fits TimerCallback. The state argument is ignored and any exception is
        /// swallowed.
        /// </summary>
        static void OnTimerTick(object state) {
            try {
                ApplyLicenseStatus();
            } catch {
            }
        }
    }
}
