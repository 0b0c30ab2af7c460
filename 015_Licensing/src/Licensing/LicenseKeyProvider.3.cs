/*
 * Persists and recovers one encrypted license record per machine-derived name across Windows
 * registry hives and views, a folder beside the owning assembly, letter-named folders under
 * Documents and every fixed NTFS drive root, and a common application data folder. Each loader
 * decrypts what it finds and replaces the caller's record only when the candidate carries a
 * counter (_ProductReg) at least as high, so a chain of loads ends holding the copy with the
 * highest counter. Saving encrypts once, writes every store and reads each back, and success
 * depends on both the registry and at least one file store. InitializeLicense ties these together
 * under _ReaderSchema: it builds the machine key, loads the record, and either reuses the cached
 * identity strings or recomputes and saves them. A separate counter path increments _ProductReg,
 * mirrors it into a shared record and verifies both by reloading, while ApplyLicenseStatus and
 * SyncSystemCounterFromRecord read the newest record under prototypeSchema.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using IntelliLock.Licensing;

namespace Licensing
{
    internal partial class LicenseKeyProvider : System.ComponentModel.LicenseProvider
    {
        /// <summary>
        /// Loads or rebuilds the cached hardware identity strings once per process and persists
        /// them. The unlocked check is a fast path; the re-check inside the lock returns as soon as
        /// _ConsumerSchema is set, even when force is true. When force is true, any stored identity
        /// is ignored and fresh values are computed and saved. The timer and event hookup near the
        /// end happen only on a non-forced run that reused a stored identity.
        /// </summary>
        internal static void InitializeLicense(bool force)
        {
            if (!_ConsumerSchema | force)
            {
                lock (_ReaderSchema)
                {
                    if (_ConsumerSchema)
                    {
                        return;
                    }
                    // The flag is set before any work, so a failure in the steps below does not
                    // lead to a retry on the next call.
                    _ConsumerSchema = true;
                    string seed = Resources.StringLookup.KqT1ttjTA(1762);
                    string machineKey = "";
                    bool loaded = false;
                    LicenseData record = null;
                    try
                    {
                        // machineKey becomes the record name: the registry subkey under each store
                        // path and the file name in each folder. If it stays empty, the method
                        // returns below, before anything is computed or saved.
                        BuildMachineKey(seed, out machineKey);
                        // The three loads run in sequence on one record. Each replaces it only
                        // with a candidate whose _ProductReg is higher (registry: strictly higher;
                        // common data: equal or higher), so the most advanced copy across all
                        // stores wins.
                        LoadRecordFromRegistry(ref record, null, machineKey);
                        LoadRecordFromLocations(ref record, typeof(LicenseKeyProvider), machineKey);
                        LoadRecordFromCommonData(ref record, null, machineKey);
                        // The cached identity is reused only when this is not a forced run and the
                        // stored record actually holds a joined identity string.
                        if (!force && record != null && record._PropertyReg != null && record._PropertyReg.Length > 0)
                        {
                            // A value with fewer than three non-empty parts throws
                            // IndexOutOfRangeException. The empty catch swallows it, and loaded
                            // stays false, so the values are recomputed. Some fields may already
                            // have been assigned by then, but they are overwritten below. For
                            // example, "a\b\c" fills three fields and leaves _EventSchema as it
                            // was.
                            string[] parts = record._PropertyReg.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
                            _ProcessSchema = parts[0].Trim();
                            resolverSchema = parts[1].Trim();
                            _CandidateSchema = parts[2].Trim();
                            if (parts.Length > 3)
                            {
                                _EventSchema = parts[3].Trim();
                            }
                            // _DecoratorReg holds Base64 of UTF-16 text. A null or malformed value
                            // throws here before loaded is set, which forces regeneration.
                            _StructSchema = Encoding.Unicode.GetString(Convert.FromBase64String(record._DecoratorReg));
                            loaded = true;
                        }
                    }
                    catch
                    {
                    }
                    // Nothing is computed or saved without a record name, because every store path
                    // is built from it.
                    if (string.IsNullOrEmpty(machineKey))
                    {
                        return;
                    }
                    // Matching dicSchema discards a successfully loaded identity and forces the
                    // regeneration path.
                    if (Y590vuPUw() == dicSchema)
                    {
                        loaded = false;
                    }
                    if (!loaded)
                    {
                        // All four strings are produced with the same flag combination: the first
                        // six arguments true, the last false.
                        _ProcessSchema = gpTQD1Jhmi(true, true, true, true, true, true, false);
                        resolverSchema = BuildPrimaryKey(true, true, true, true, true, true, false);
                        _CandidateSchema = BuildAlternateKey(true, true, true, true, true, true, false);
                        _EventSchema = dBvQsgU3yU(true, true, true, true, true, true, false);
                        // _StructSchema takes the first non-empty of three candidate fields. If
                        // all three are null or empty, it keeps whatever value it already had,
                        // possibly one decoded from the record above.
                        if (_ExpressionSchema != null && _ExpressionSchema.Length > 0)
                        {
                            _StructSchema = _ExpressionSchema;
                        }
                        else if (m_InfoSchema != null && m_InfoSchema.Length > 0)
                        {
                            _StructSchema = m_InfoSchema;
                        }
                        else if (watcherSchema != null && watcherSchema.Length > 0)
                        {
                            _StructSchema = watcherSchema;
                        }
                        // A null record here means no store held a readable copy. A fresh record
                        // is created so the identity is still written out.
                        if (record == null)
                        {
                            record = new LicenseData();
                        }
                        string separator = Resources.StringLookup.KqT1ttjTA(1832);
                        // The parse step above splits on backslash. This separator and that split
                        // character must agree for the saved string to round-trip on the next
                        // start.
                        record._PropertyReg = _ProcessSchema + separator + resolverSchema + separator + _CandidateSchema + separator + _EventSchema;
                        record._DecoratorReg = Convert.ToBase64String(Encoding.Unicode.GetBytes(_StructSchema));
                        // SaveRecord needs the registry (on Windows) plus at least one file store.
                        // Its result is ignored here, so a failed save only means the values are
                        // recomputed next time.
                        SaveRecord(ref record, typeof(LicenseKeyProvider), machineKey);
                    }
                    // objectSchema makes sure the 500 ms timer and the event subscription are
                    // created at most once, even if this block is reached again.
                    lock (_GlobalSchema)
                    {
                        if (!force & loaded && !objectSchema)
                        {
                            objectSchema = true;
                            l6ni1289ZfphQrD2hn.m_DatabaseState = new Timer(l6ni1289ZfphQrD2hn.mxQ2nJmIaY, null, 500, 500);
                            EvaluationMonitor.LicenseCheckFinishedHID += DetachLicenseCheckHandler;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unsubscribes itself from LicenseCheckFinishedHID the first time it fires. threadSchema
        /// makes later invocations no-ops, and any failure while unsubscribing is ignored.
        /// </summary>
        private static void DetachLicenseCheckHandler()
        {
            if (!threadSchema)
            {
                threadSchema = true;
                try
                {
                    EvaluationMonitor.LicenseCheckFinishedHID -= DetachLicenseCheckHandler;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Decides whether the stored identity in state._ErrorReg still fits this machine, allowing
        /// up to tolerance differing components. On non-Windows platforms only an exact match of
        /// the whole string counts. On Windows the key must be 29 characters: six 4-character
        /// groups at offsets 0, 5, 10, 15, 20 and 25, split by single separator characters. The ref
        /// flags report which groups matched in the first comparison only; later comparisons change
        /// just the mismatch count. A stored string shorter than 29 characters throws from
        /// Substring, and nothing here catches it.
        /// </summary>
        internal static bool CompareHardwareIdentity(int tolerance, AdapterStateLoader state, ref bool boardMatch, ref bool cpuMatch, ref bool diskMatch, ref bool adapterMatch, ref bool biosMatch, ref bool systemMatch)
        {
            // All six outputs are reset first, so a caller never sees stale flags from an earlier
            // call, including on the false returns.
            boardMatch = false;
            cpuMatch = false;
            diskMatch = false;
            adapterMatch = false;
            biosMatch = false;
            systemMatch = false;
            // Two candidate keys are built from the same component selection. A group counts as
            // matching if it equals the same group in either key.
            string key = BuildAlternateKey(state._PageReg, state.valueReg, state.m_PoolReg, state._FacadeReg, state._InfoReg, state.m_FilterReg, true);
            string otherKey = dBvQsgU3yU(state._PageReg, state.valueReg, state.m_PoolReg, state._FacadeReg, state._InfoReg, state.m_FilterReg, true);
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                if (state._ErrorReg == key)
                {
                    boardMatch = true;
                    cpuMatch = true;
                    diskMatch = true;
                    adapterMatch = true;
                    biosMatch = true;
                    systemMatch = true;
                    return true;
                }
                return false;
            }
            // Any key length other than 29 goes to the final else and returns false without
            // comparing groups.
            if (key.Length == 29)
            {
                int mismatches = 0;
                // Each group adds a mismatch only when its component is enabled in state. Its
                // match flag, however, is set whenever the text agrees, whether or not the
                // component is enabled.
                if (state._InfoReg && state._ErrorReg.Substring(0, 4) != key.Substring(0, 4) && state._ErrorReg.Substring(0, 4) != otherKey.Substring(0, 4))
                {
                    mismatches++;
                }
                if (state._ErrorReg.Substring(0, 4) == key.Substring(0, 4) || state._ErrorReg.Substring(0, 4) == otherKey.Substring(0, 4))
                {
                    biosMatch = true;
                }
                if (state._PageReg && state._ErrorReg.Substring(5, 4) != key.Substring(5, 4) && state._ErrorReg.Substring(5, 4) != otherKey.Substring(5, 4))
                {
                    mismatches++;
                }
                if (state._ErrorReg.Substring(5, 4) == key.Substring(5, 4) || state._ErrorReg.Substring(5, 4) == otherKey.Substring(5, 4))
                {
                    boardMatch = true;
                }
                // The CPU group gets a third way to match: a group accepted by pxDGrFZVPb neither
                // counts as a mismatch nor leaves cpuMatch false.
                if (state.valueReg && state._ErrorReg.Substring(10, 4) != key.Substring(10, 4) && state._ErrorReg.Substring(10, 4) != otherKey.Substring(10, 4) && !pxDGrFZVPb(state._ErrorReg.Substring(10, 4)))
                {
                    mismatches++;
                }
                if (state._ErrorReg.Substring(10, 4) == key.Substring(10, 4) || state._ErrorReg.Substring(10, 4) == otherKey.Substring(10, 4))
                {
                    cpuMatch = true;
                }
                else if (pxDGrFZVPb(state._ErrorReg.Substring(10, 4)))
                {
                    cpuMatch = true;
                }
                if (state.m_PoolReg && state._ErrorReg.Substring(15, 4) != key.Substring(15, 4) && state._ErrorReg.Substring(15, 4) != otherKey.Substring(15, 4))
                {
                    mismatches++;
                }
                if (state._ErrorReg.Substring(15, 4) == key.Substring(15, 4) || state._ErrorReg.Substring(15, 4) == otherKey.Substring(15, 4))
                {
                    diskMatch = true;
                }
                // The adapter group likewise has a third way to match, through tnFG7wEvq0, which
                // suppresses the mismatch and sets adapterMatch.
                if (state._FacadeReg && state._ErrorReg.Substring(20, 4) != key.Substring(20, 4) && state._ErrorReg.Substring(20, 4) != otherKey.Substring(20, 4) && !tnFG7wEvq0(state._ErrorReg.Substring(20, 4)))
                {
                    mismatches++;
                }
                if (state._ErrorReg.Substring(20, 4) == key.Substring(20, 4) || state._ErrorReg.Substring(20, 4) == otherKey.Substring(20, 4))
                {
                    adapterMatch = true;
                }
                else if (tnFG7wEvq0(state._ErrorReg.Substring(20, 4)))
                {
                    adapterMatch = true;
                }
                if (state.m_FilterReg && state._ErrorReg.Substring(25, 4) != key.Substring(25, 4) && state._ErrorReg.Substring(25, 4) != otherKey.Substring(25, 4))
                {
                    mismatches++;
                }
                if (state._ErrorReg.Substring(25, 4) == key.Substring(25, 4) || state._ErrorReg.Substring(25, 4) == otherKey.Substring(25, 4))
                {
                    systemMatch = true;
                }
                // state._MappingReg is the allowance for this first comparison. Fallback keys are
                // tried only when mismatches exceed it. For example, with _MappingReg 1 and two
                // mismatches, 1 - 2 < 0 triggers the BuildPrimaryKey retry.
                if (state._MappingReg - mismatches < 0)
                {
                    key = BuildPrimaryKey(state._PageReg, state.valueReg, state.m_PoolReg, state._FacadeReg, state._InfoReg, state.m_FilterReg, true);
                    // In this retry each group is compared against one key only, with no alternate
                    // key and no special acceptance for CPU or adapter. The count is reset only if
                    // the key has the expected length; otherwise the earlier count carries
                    // forward.
                    if (key.Length == 29)
                    {
                        mismatches = 0;
                        if (state._InfoReg && state._ErrorReg.Substring(0, 4) != key.Substring(0, 4))
                        {
                            mismatches++;
                        }
                        if (state._PageReg && state._ErrorReg.Substring(5, 4) != key.Substring(5, 4))
                        {
                            mismatches++;
                        }
                        if (state.valueReg && state._ErrorReg.Substring(10, 4) != key.Substring(10, 4))
                        {
                            mismatches++;
                        }
                        if (state.m_PoolReg && state._ErrorReg.Substring(15, 4) != key.Substring(15, 4))
                        {
                            mismatches++;
                        }
                        if (state._FacadeReg && state._ErrorReg.Substring(20, 4) != key.Substring(20, 4))
                        {
                            mismatches++;
                        }
                        if (state.m_FilterReg && state._ErrorReg.Substring(25, 4) != key.Substring(25, 4))
                        {
                            mismatches++;
                        }
                    }
                    if (state._MappingReg - mismatches < 0)
                    {
                        // A third key format is tried with the same strict per-group comparison,
                        // again only while the count still exceeds _MappingReg.
                        key = gpTQD1Jhmi(state._PageReg, state.valueReg, state.m_PoolReg, state._FacadeReg, state._InfoReg, state.m_FilterReg, true);
                        if (key.Length == 29)
                        {
                            mismatches = 0;
                            if (state._InfoReg && state._ErrorReg.Substring(0, 4) != key.Substring(0, 4))
                            {
                                mismatches++;
                            }
                            if (state._PageReg && state._ErrorReg.Substring(5, 4) != key.Substring(5, 4))
                            {
                                mismatches++;
                            }
                            if (state.valueReg && state._ErrorReg.Substring(10, 4) != key.Substring(10, 4))
                            {
                                mismatches++;
                            }
                            if (state.m_PoolReg && state._ErrorReg.Substring(15, 4) != key.Substring(15, 4))
                            {
                                mismatches++;
                            }
                            if (state._FacadeReg && state._ErrorReg.Substring(20, 4) != key.Substring(20, 4))
                            {
                                mismatches++;
                            }
                            if (state.m_FilterReg && state._ErrorReg.Substring(25, 4) != key.Substring(25, 4))
                            {
                                mismatches++;
                            }
                        }
                        if (state._MappingReg - mismatches < 0)
                        {
                            // The last fallback compares whole strings. An exact match, other than
                            // against one fixed lookup value, clears all mismatches.
                            key = BqFQj7erFt();
                            if (state._ErrorReg == key && key != Resources.StringLookup.KqT1ttjTA(1702))
                            {
                                mismatches = 0;
                            }
                        }
                    }
                }
                // The final verdict uses the caller's tolerance, not _MappingReg. For example,
                // tolerance 2 with two mismatches gives 2 - 2 = 0, which is accepted; three
                // mismatches gives -1, which is rejected.
                if (tolerance - mismatches < 0)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Loads the alternate name first and then the primary name into the same record. Registry
        /// loads replace only on a strictly higher counter, so on a tie the alternate's copy stays.
        /// </summary>
        internal static void LoadRecordFromPaths(ref LicenseData record, string basePath, string name, string alternateName)
        {
            if (alternateName != null)
            {
                LoadRecordFromRegistry(ref record, basePath, alternateName);
            }
            LoadRecordFromRegistry(ref record, basePath, name);
        }

        /// <summary>
        /// Searches every registry view and hive for the name and keeps the record with the highest
        /// counter. It does nothing outside Windows. With a null basePath it first tries
        /// m_RequestReg and falls back to _AdapterReg if that key is absent. Errors in one hive or
        /// view are swallowed so the rest are still searched.
        /// </summary>
        internal static void LoadRecordFromRegistry(ref LicenseData record, string basePath, string name)
        {
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return;
            }
            // On a 64-bit OS both view indexes 0 and 1 are visited; otherwise only index 0. Each
            // view is combined with hive indexes 0 through 3, giving at most eight opens.
            for (int viewCount = Environment.Is64BitOperatingSystem ? 2 : 1, view = 0; view < viewCount; view++)
            {
                for (int hive = 0; hive < 4; hive++)
                {
                    try
                    {
                        string subPath = name + Resources.StringLookup.KqT1ttjTA(1832);
                        using (RegistryHandle root = X38C6QiMi(hive, xGbO9lnI8(view)))
                        {
                            string keyPath = (basePath ?? LicenseStorePaths.m_RequestReg) + subPath;
                            RegistryHandle key;
                            if (basePath == null)
                            {
                                key = root.OpenSubKey(keyPath, false);
                                if (key == null)
                                {
                                    keyPath = LicenseStorePaths._AdapterReg + subPath;
                                    key = root.OpenSubKey(keyPath, false);
                                }
                            }
                            else
                            {
                                key = root.OpenSubKey(keyPath, false);
                            }
                            // A null key is allowed in a using statement, so a missing subkey just
                            // skips the read.
                            using (key)
                            {
                                if (key != null)
                                {
                                    LicenseData candidate = new LicenseData();
                                    candidate.LoadEncryptedData(key.GetStringValue(Resources.StringLookup.KqT1ttjTA(1838)), m_ParserSchema, m_BroadcasterSchema);
                                    // Strictly greater means that among copies with equal
                                    // counters, the first one found in view and hive order is
                                    // kept.
                                    if (record == null || candidate._ProductReg > record._ProductReg)
                                    {
                                        record = candidate;
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Checks, in order, a file beside the owner type's assembly, then letter-named folders
        /// under the user's Documents folder, then the same under each fixed NTFS drive root. Each
        /// readable copy competes by counter with the record passed in. The two phases have
        /// separate catches, so a failure beside the assembly does not stop the drive search.
        /// </summary>
        internal static void LoadRecordFromLocations(ref LicenseData record, Type ownerType, string name)
        {
            string fileName = name;
            try
            {
                if (Resources.StringLookup.zsgl47POo(ownerType.Assembly).ToString().Length > 0 && File.Exists(Resources.StringLookup.zsgl47POo(ownerType.Assembly).ToString()))
                {
                    LicenseData candidate = new LicenseData();
                    string content = TryReadFileText(Path.GetDirectoryName(Resources.StringLookup.zsgl47POo(ownerType.Assembly).ToString()), fileName);
                    if (content != null && content.Length > 0)
                    {
                        candidate.LoadEncryptedData(content, m_ParserSchema, m_BroadcasterSchema);
                        // A null record is first set to the candidate so the comparison below has
                        // something to compare against. That comparison then replaces only on a
                        // strictly higher counter.
                        if (record == null)
                        {
                            record = candidate;
                        }
                        if (candidate._ProductReg > record._ProductReg)
                        {
                            record = candidate;
                        }
                    }
                }
            }
            catch
            {
            }
            try
            {
                // The starting folder letter comes from the name's first UTF-8 byte. Values above
                // 26 keep only their low four bits, and 64 is added, so the result lies between 64
                // and 90. For example, a first byte of 55 gives 55 & 15 = 7 and then 71. An empty
                // name throws IndexOutOfRangeException here, which the catch swallows, and the
                // drive search is skipped.
                int startLetter = Encoding.UTF8.GetBytes(fileName)[0];
                startLetter &= 255;
                if (startLetter > 26)
                {
                    startLetter &= 15;
                }
                startLetter += 64;
                LoadRecordFromDriveRoot(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), fileName, startLetter, ref record);
                // Drive failures are caught one drive at a time, so an unreadable drive does not
                // stop the others from being searched.
                foreach (DriveInfo drive in GetFixedDrives())
                {
                    try
                    {
                        LoadRecordFromDriveRoot(drive.Name, fileName, startLetter, ref record);
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The drive list is built once and cached. m_RefSchema is set first, and later calls
        /// return the same list without rescanning, so drives added afterwards are never searched.
        /// </summary>
        internal static List<DriveInfo> GetFixedDrives()
        {
            if (m_RefSchema)
            {
                return m_StrategySchema;
            }
            m_RefSchema = true;
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                try
                {
                    // A drive that throws or takes longer than the timeout is simply left out of
                    // the cached list.
                    if (IsFixedDriveWithTimeout(drive))
                    {
                        m_StrategySchema.Add(drive);
                    }
                }
                catch
                {
                }
            }
            return m_StrategySchema;
        }

        /// <summary>
        /// Takes object state so it can be passed directly to Task.Factory.StartNew. Returns true
        /// only for a ready drive whose format and uppercased drive type both equal fixed lookup
        /// strings.
        /// </summary>
        internal static bool IsFixedNtfsDrive(object state)
        {
            DriveInfo drive = (DriveInfo)state;
            if (drive.IsReady && drive.DriveFormat == Resources.StringLookup.KqT1ttjTA(1844))
            {
                if (drive.DriveType.ToString().ToUpper() == Resources.StringLookup.KqT1ttjTA(1856))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Bounds slow drive queries to about 100 ms. If the task has not finished by then, the
        /// drive is treated as unsuitable while the task keeps running. A task that faulted counts
        /// as completed, so reading Result rethrows, and GetFixedDrives catches that.
        /// </summary>
        internal static bool IsFixedDriveWithTimeout(DriveInfo drive)
        {
            Task<bool> check = Task<bool>.Factory.StartNew(IsFixedNtfsDrive, drive);
            check.Wait(100);
            return check.IsCompleted && check.Result;
        }

        /// <summary>
        /// Walks up to 26 folder letters after startLetter, searching for directories in root that
        /// match the letter plus a fixed suffix pattern. It stops at the first letter that has any
        /// match and reads the file only from the first such directory, whether or not the read
        /// succeeds.
        /// </summary>
        private static void LoadRecordFromDriveRoot(string root, string fileName, int startLetter, ref LicenseData record)
        {
            try
            {
                byte letter = (byte)startLetter;
                for (int i = 0; i < 26; i++)
                {
                    // The letter is incremented before its first use, so the first letter tried is
                    // startLetter + 1. Going past 90 wraps back to 65. For example, starting at
                    // 90, the first letter searched is 65.
                    letter++;
                    if (letter > 90)
                    {
                        letter = 65;
                    }
                    string[] directories = Directory.GetDirectories(root, Encoding.ASCII.GetString(new byte[] { letter }) + Resources.StringLookup.KqT1ttjTA(1870));
                    if (directories != null && directories.Length != 0)
                    {
                        try
                        {
                            LicenseData candidate = new LicenseData();
                            string content = TryReadFileText(directories[0], fileName);
                            if (content != null && content.Length > 0)
                            {
                                candidate.LoadEncryptedData(content, m_ParserSchema, m_BroadcasterSchema);
                                if (record == null)
                                {
                                    record = candidate;
                                }
                                // Here a candidate with an equal counter also replaces the record,
                                // so a copy on a later drive wins ties against an earlier one.
                                if (candidate._ProductReg >= record._ProductReg)
                                {
                                    record = candidate;
                                }
                            }
                            break;
                        }
                        catch
                        {
                            break;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Loads the primary name first, then the alternate if there is one. Common-data loads
        /// replace on an equal counter, so the alternate wins ties here, the reverse of
        /// LoadRecordFromPaths.
        /// </summary>
        internal static void LoadRecordFromFiles(ref LicenseData record, string basePath, string name, string alternateName)
        {
            LoadRecordFromCommonData(ref record, basePath, name);
            if (!string.IsNullOrEmpty(alternateName))
            {
                LoadRecordFromCommonData(ref record, basePath, alternateName);
            }
        }

        /// <summary>
        /// Reads one UTF-16 file from the common application data folder. basePath overrides the
        /// default subfolder. A missing file or any read or decrypt failure leaves the record
        /// unchanged.
        /// </summary>
        internal static void LoadRecordFromCommonData(ref LicenseData record, string basePath, string name)
        {
            try
            {
                string folder = LicenseStorePaths.m_BaseReg;
                if (basePath != null)
                {
                    folder = basePath;
                }
                // The path is built by plain concatenation with no separator added, so folder must
                // supply its own leading and trailing separators.
                string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + folder + name;
                if (File.Exists(path))
                {
                    LicenseData candidate = new LicenseData();
                    candidate.LoadEncryptedData(Encoding.Unicode.GetString(ReadFileBytes(path)), m_ParserSchema, m_BroadcasterSchema);
                    if (record == null)
                    {
                        record = candidate;
                    }
                    if (candidate._ProductReg >= record._ProductReg)
                    {
                        record = candidate;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Before a save, raises the record's counter to the one stored under the counter key. It
        /// acts only when the record's name is the machine key built from an empty seed. In that
        /// case it copies the stored counter and its _SystemReg into both _SystemReg and
        /// watcherReg, but only when the stored counter is non-zero and strictly higher.
        /// </summary>
        private static void SyncCountersFromRegistry(ref LicenseData record, Type ownerType, string name)
        {
            if (record == null || ownerType == null || string.IsNullOrEmpty(name))
            {
                return;
            }
            string defaultKey;
            BuildMachineKey(string.Empty, out defaultKey);
            if (!string.Equals(name, defaultKey, StringComparison.Ordinal))
            {
                return;
            }
            string counterKey;
            BuildMachineKey(Resources.StringLookup.KqT1ttjTA(1876), out counterKey);
            LicenseData stored = null;
            LoadAllRecords(ref stored, ownerType, counterKey);
            if (stored != null && stored._ProductReg > 0UL && stored._ProductReg > record._ProductReg)
            {
                record._ProductReg = stored._ProductReg;
                record._SystemReg = stored._SystemReg;
                record.watcherReg = stored._SystemReg;
            }
        }

        /// <summary>
        /// Saves with the registry required on Windows. See SaveRecordToAllLocations for how the
        /// result is decided.
        /// </summary>
        internal static bool SaveRecord(ref LicenseData record, Type ownerType, string name)
        {
            return SaveRecordToAllLocations(ref record, ownerType, name, true);
        }

        /// <summary>
        /// Encrypts the record once and writes the same text to every store, confirming each write
        /// by reading it back. It holds _ReaderSchema, which is the same lock InitializeLicense
        /// holds when it calls in; Monitor locks are re-entrant, so this does not deadlock.
        /// </summary>
        private static bool SaveRecordToAllLocations(ref LicenseData record, Type ownerType, string name, bool requireRegistry)
        {
            lock (_ReaderSchema)
            {
                try
                {
                    // The counter sync runs before encryption so the stored text carries the
                    // raised counter. If the sync fails, the save goes ahead with the counter as
                    // given.
                    SyncCountersFromRegistry(ref record, ownerType, name);
                }
                catch
                {
                }
                string encrypted;
                try
                {
                    // If encryption fails, false is returned before any store is touched.
                    encrypted = record.EncryptContext(m_ParserSchema, m_BroadcasterSchema);
                }
                catch
                {
                    return false;
                }
                // Outside Windows there is no registry to write, so that requirement counts as
                // already met.
                bool registrySaved = !RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
                bool folderSaved = false;
                bool commonDataSaved = false;
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    for (int viewCount = Environment.Is64BitOperatingSystem ? 2 : 1, view = 0; view < viewCount; view++)
                    {
                        for (int hive = 0; hive < 4; hive++)
                        {
                            try
                            {
                                string keyPath = LicenseStorePaths.m_RequestReg + name + Resources.StringLookup.KqT1ttjTA(1832);
                                using (RegistryHandle root = X38C6QiMi(hive, xGbO9lnI8(view)))
                                {
                                    using (RegistryHandle existing = root.OpenSubKey(keyPath, false))
                                    {
                                        // The subkey is created if it is missing and then reopened
                                        // for writing, because the first handle was opened
                                        // read-only.
                                        if (existing == null)
                                        {
                                            using (root.CreateSubKey(keyPath))
                                            {
                                            }
                                        }
                                    }
                                    using (RegistryHandle writable = root.OpenSubKey(keyPath, true))
                                    {
                                        if (writable != null)
                                        {
                                            writable.SetStringValue(Resources.StringLookup.KqT1ttjTA(1838), encrypted);
                                            // One hive and view whose value reads back identically
                                            // is enough to mark the registry as saved.
                                            if (writable.GetStringValue(Resources.StringLookup.KqT1ttjTA(1838)) == encrypted)
                                            {
                                                registrySaved = true;
                                            }
                                        }
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                try
                {
                    string assemblyPath = Resources.StringLookup.zsgl47POo(ownerType.Assembly).ToString();
                    if (assemblyPath.Length > 0 && File.Exists(assemblyPath))
                    {
                        folderSaved = VerifyRecordFile(Path.GetDirectoryName(assemblyPath), name, encrypted);
                    }
                }
                catch
                {
                }
                try
                {
                    // Uses the same letter derivation as LoadRecordFromLocations, so saves and
                    // loads probe the same folder sequence for a given name.
                    int startLetter = Encoding.UTF8.GetBytes(name)[0];
                    startLetter &= 255;
                    if (startLetter > 26)
                    {
                        startLetter &= 15;
                    }
                    startLetter += 64;
                    folderSaved |= VerifyRecordInDrive(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), name, encrypted, startLetter);
                    foreach (DriveInfo drive in GetFixedDrives())
                    {
                        try
                        {
                            folderSaved |= VerifyRecordInDrive(drive.Name, name, encrypted, startLetter);
                        }
                        catch
                        {
                        }
                    }
                }
                catch
                {
                }
                try
                {
                    string folder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + LicenseStorePaths.m_BaseReg;
                    Directory.CreateDirectory(folder);
                    string path = folder + name;
                    byte[] data = Encoding.Unicode.GetBytes(encrypted);
                    byte[] written;
                    // FileMode.Create truncates any existing file, so a shorter new record leaves
                    // no old bytes behind.
                    using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write))
                    {
                        stream.Write(data, 0, data.Length);
                    }
                    written = ReadFileBytes(path);
                    commonDataSaved = Encoding.Unicode.GetString(written, 0, written.Length) == encrypted;
                }
                catch
                {
                }
                // Operator precedence makes this (!requireRegistry | registrySaved) &&
                // (folderSaved | commonDataSaved). For example, on Windows with every registry
                // write failed, the result is false unless requireRegistry is false; with the
                // registry saved, one file store succeeding is enough.
                return !requireRegistry | registrySaved && folderSaved | commonDataSaved;
            }
        }

        /// <summary>
        /// Counts as success only when WritePolicyFile returns the ASCII byte count of the content
        /// and reading the file back returns identical text. Any exception counts as failure.
        /// </summary>
        private static bool VerifyRecordFile(string folder, string name, string content)
        {
            try
            {
                return WritePolicyFile(folder, name, content) == Encoding.ASCII.GetByteCount(content) && TryReadFileText(folder, name) == content;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Uses the same letter walk as LoadRecordFromDriveRoot and writes only into the first
        /// directory of the first letter that has a match, returning that write's result. If no
        /// letter matches, it returns false.
        /// </summary>
        private static bool VerifyRecordInDrive(string root, string name, string content, int startLetter)
        {
            try
            {
                byte letter = (byte)startLetter;
                for (int i = 0; i < 26; i++)
                {
                    letter++;
                    if (letter > 90)
                    {
                        letter = 65;
                    }
                    string[] directories = Directory.GetDirectories(root, Encoding.ASCII.GetString(new byte[] { letter }) + Resources.StringLookup.KqT1ttjTA(1870));
                    if (directories != null && directories.Length != 0)
                    {
                        return VerifyRecordFile(directories[0], name, content);
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Collects the best copy of one name from both registry roots, the assembly, Documents and
        /// drive folders, and two common-data subfolders. The tie rules of each loader decide which
        /// copy survives when counters are equal.
        /// </summary>
        private static void LoadAllRecords(ref LicenseData record, Type ownerType, string name)
        {
            LoadRecordFromPaths(ref record, LicenseStorePaths.m_RequestReg, name, null);
            LoadRecordFromPaths(ref record, LicenseStorePaths._AdapterReg, name, null);
            LoadRecordFromLocations(ref record, ownerType, name);
            LoadRecordFromCommonData(ref record, LicenseStorePaths.m_BaseReg, name);
            LoadRecordFromCommonData(ref record, LicenseStorePaths.m_DicReg, name);
        }

        /// <summary>
        /// Returns whichever is newer: the record stored under the counter key, or the newest of
        /// the two machine-key records. On equal counters the machine-key record is preferred.
        /// </summary>
        private static LicenseData LoadLatestRecord(Type ownerType)
        {
            string counterKey;
            BuildMachineKey(Resources.StringLookup.KqT1ttjTA(1876), out counterKey);
            LicenseData latest = null;
            LoadAllRecords(ref latest, ownerType, counterKey);
            string primaryKey, secondaryKey;
            GetCounterKeys(out primaryKey, out secondaryKey);
            // A null result from the machine-key search keeps the counter-key record, which may
            // itself be null.
            LicenseData newest = LoadNewestRecord(ownerType, primaryKey, secondaryKey);
            if (newest != null)
            {
                if (latest == null || newest._ProductReg >= latest._ProductReg)
                {
                    latest = newest;
                }
            }
            return latest;
        }

        /// <summary>
        /// primaryKey is also the name that SyncCountersFromRegistry reacts to, since both come
        /// from BuildMachineKey with an empty seed.
        /// </summary>
        private static void GetCounterKeys(out string primaryKey, out string secondaryKey)
        {
            BuildMachineKey(string.Empty, out primaryKey);
            ComputeMachineKey(string.Empty, false, out secondaryKey);
        }

        /// <summary>
        /// The secondary name is loaded first. In the file stores that replace on equal counters,
        /// the primary name's copy therefore wins ties.
        /// </summary>
        private static LicenseData LoadNewestRecord(Type ownerType, string primaryKey, string secondaryKey)
        {
            LicenseData record = null;
            LoadAllRecords(ref record, ownerType, secondaryKey);
            LoadAllRecords(ref record, ownerType, primaryKey);
            return record;
        }

        /// <summary>
        /// Advances the usage counter and persists it under two names, then reloads both to
        /// confirm. The new counter is one above the larger of the record's counter and the shared
        /// record's counter. For example, a record at 5 and a shared copy at 7 give 8. checked
        /// arithmetic throws OverflowException at ulong.MaxValue, and nothing here catches it.
        /// </summary>
        private static bool IncrementAndSaveRecord(ref LicenseData record, Type ownerType, string name)
        {
            ulong counter = record._ProductReg;
            string primaryKey, secondaryKey;
            GetCounterKeys(out primaryKey, out secondaryKey);
            LicenseData shared = LoadNewestRecord(ownerType, primaryKey, secondaryKey);
            if (shared != null && shared._ProductReg > counter)
            {
                counter = shared._ProductReg;
            }
            record._ProductReg = checked(counter + 1UL);
            bool saved = SaveRecord(ref record, ownerType, name);
            if (shared == null)
            {
                shared = new LicenseData();
            }
            shared._ProductReg = record._ProductReg;
            shared._SystemReg = record._SystemReg;
            shared.watcherReg = record._SystemReg;
            // The non-short-circuit & makes the shared save run even when the first save failed,
            // but the result stays false in that case. The shared copy does not require the
            // registry.
            bool sharedSaved = saved & SaveRecordToAllLocations(ref shared, ownerType, primaryKey, false);
            LicenseData reloadedShared = LoadNewestRecord(ownerType, primaryKey, secondaryKey);
            // Verification reloads rather than trusting the save result. A store holding an even
            // higher counter under these names makes the newest copy differ, and the method
            // returns false.
            bool sharedVerified = sharedSaved & (reloadedShared != null && reloadedShared._ProductReg == record._ProductReg && reloadedShared._SystemReg == record._SystemReg);
            LicenseData reloaded = null;
            LoadAllRecords(ref reloaded, ownerType, name);
            return sharedVerified && reloaded != null && reloaded._ProductReg == record._ProductReg && reloaded._SystemReg == record._SystemReg;
        }

        /// <summary>
        /// Pushes the EvaluationExpired status into the evaluation monitor when the newest stored
        /// record has an effective level above zero. Lookup and status failures are swallowed, and
        /// prototypeSchema keeps this from overlapping SyncSystemCounterFromRecord.
        /// </summary>
        internal static void ApplyLicenseStatus()
        {
            lock (prototypeSchema)
            {
                try
                {
                    LicenseData latest = LoadLatestRecord(typeof(LicenseKeyProvider));
                    if (latest != null && latest.EffectiveLevel() > 0)
                    {
                        EvaluationMonitor.ReflectSchema().UpdatePredicate(LicenseStatus.EvaluationExpired);
                        EvaluationMonitor.ReflectSchema().CallPredicate(LicenseStatus.EvaluationExpired);
                        EvaluationMonitor.ReflectSchema().CustomizePredicate(LicenseStatus.EvaluationExpired);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Matches the TimerCallback shape and swallows every exception, so a failed status check
        /// never escapes onto a timer thread.
        /// </summary>
        private static void OnTimerTick(object state)
        {
            try
            {
                ApplyLicenseStatus();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Copies the newest record's _SystemReg into watcherReg, and resets the record's own
        /// _SystemReg to zero when the newest copy has zero there. A null record, or no record
        /// found in any store, leaves everything unchanged.
        /// </summary>
        private static void SyncSystemCounterFromRecord(ref LicenseData record, Type ownerType)
        {
            if (record == null)
            {
                return;
            }
            lock (prototypeSchema)
            {
                try
                {
                    LicenseData latest = LoadLatestRecord(ownerType);
                    if (latest != null)
                    {
                        record.watcherReg = latest._SystemReg;
                        if (latest._SystemReg == 0)
                        {
                            record._SystemReg = 0;
                        }
                    }
                }
                catch
                {
                }
            }
        }
    }
}
