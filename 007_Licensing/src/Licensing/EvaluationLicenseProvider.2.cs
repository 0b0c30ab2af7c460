/*
 * Checks a license against a remote server and keeps a locally stored license record in several
 * places at once. TryValidateLicense sends the server a packet holding a random 8-byte nonce, a
 * hardware ID and the machine name. If the reply parses and echoes that nonce, it starts a
 * LicenseHeartbeat with a repeating timer. RefreshLicenseData loads the stored LicenseRecord from
 * the registry, from folders beside the assembly or on drive roots, and from common application
 * data, keeping the copy with the highest _ThreadWriter; it rebuilds and saves the record when it
 * cannot be used. ComputeMatchFlags compares a license's hardware ID with locally computed IDs,
 * one 4-character group at a time, within a tolerance. PersistRecord writes the encrypted record
 * back to all those places under the m_MethodPage lock that RefreshLicenseData also holds.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Security.Cryptography;
using IntelliLock.Licensing;


namespace Licensing
{

    partial class EvaluationLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// Status values with no named member, cast from integers. ServerRejectedStatus is set when
        /// the server's reply or its signature marker reports a refusal. ServerFailedStatus covers
        /// an empty reply, a reply that fails to parse, a nonce mismatch and any exception.
        /// </summary>
        private const LicenseStatus ServerRejectedStatus = (LicenseStatus)10;
        private const LicenseStatus ServerFailedStatus = (LicenseStatus)11;

        /// <summary>
        /// Returns true only on the path where the reply's signature block echoes this call's
        /// nonce; every other path returns false and sets status. The silent flag suppresses the
        /// failure messages. The credential is stored on the heartbeat that is created on success.
        /// </summary>
        internal static bool TryValidateLicense(byte[] publicKey, byte[] privateKey, DateStampParser serverSettings, DateStampParser messageSettings, ref LicenseStatus status, Boolean silent, Boolean resetHeartbeat, out string sessionId, NetworkCredential credential)
        {
            // Only the success path assigns sessionId again, so it is empty whenever the method
            // returns false.
            sessionId = "";
            try
            {

                // The ProcessExit handler is attached the first time this runs, and the paramsPage
                // flag stops it being attached again on later calls.
                if (!paramsPage)
                {
                    paramsPage = true;
                    AppDomain.CurrentDomain.ProcessExit += new EventHandler(OnResetRequested);
                }

                // Fresh random bytes act as a per-request nonce that the server must send back.
                // The same 8 bytes are also read as a UInt64 and passed to the heartbeat.
                byte[] hwidModifierPage = new byte[8];
                RandomNumberGenerator.Fill(hwidModifierPage);

                UInt64 publicHardwareIDPage = System.BitConverter.ToUInt64(hwidModifierPage, 0);

                // The default ID comes from BuildProductKey with every flag set. A non-empty
                // GetKeyPrefix result replaces it unless it equals the resource string compared
                // against below.
                byte[] hardwareIDPage = Encoding.Unicode.GetBytes(BuildProductKey(true, true, true, true, true, true, true));
                string claimedHWIDPage = GetKeyPrefix();
                if (claimedHWIDPage != null && claimedHWIDPage.Length > 0 && claimedHWIDPage != ResourceStrings.StringLookup.KqT1ttjTA(576))
                {
                    hardwareIDPage = Encoding.Unicode.GetBytes(claimedHWIDPage);
                }
                byte[] computerNamePage = Encoding.Unicode.GetBytes(System.Environment.MachineName);

                // Layout: byte 0 is 0, bytes 1–8 are the nonce, byte 9 is the hardware-ID length,
                // then the ID, then a length byte, then the machine name. Example: a 29-character
                // ID is 58 UTF-16 bytes and "PC01" is 8 bytes, so the size is 1+8+1+58+1+8 = 77,
                // the name length sits at index 68 and the name fills 69..76. Either text longer
                // than 127 characters exceeds 255 bytes, so Convert.ToByte throws and the catch
                // reports ServerFailedStatus.
                byte[] diskSerialStagePage = new byte[1 + 8 + 1 + hardwareIDPage.Length + 1 + computerNamePage.Length];


                diskSerialStagePage[0] = (byte)0;

                System.Array.Copy(hwidModifierPage, 0, diskSerialStagePage, 1, 8);
                diskSerialStagePage[9] = Convert.ToByte(hardwareIDPage.Length);
                System.Array.Copy(hardwareIDPage, 0, diskSerialStagePage, 10, hardwareIDPage.Length);

                diskSerialStagePage[10 + hardwareIDPage.Length] = Convert.ToByte(computerNamePage.Length);
                System.Array.Copy(computerNamePage, 0, diskSerialStagePage, 11 + hardwareIDPage.Length, computerNamePage.Length);


                // Host and port are both parsed from serverSettings.m_PolicyAnnotation. The
                // connected cipher object is later handed to the heartbeat, so the heartbeat works
                // with this same instance.
                LicenseCipher registryKeyServicePage = new LicenseCipher(KeyProvider.ParseHost(serverSettings.m_PolicyAnnotation), KeyProvider.ParsePort(serverSettings.m_PolicyAnnotation));
                registryKeyServicePage.Connect();
                byte[] responseServicePage = registryKeyServicePage.ProcessData(diskSerialStagePage, 13);
                // A first reply byte of 1 means rejection and is tested before the empty check.
                // The null guard inside the condition lets a null reply fall through to the
                // failure branch instead of throwing.
                if (responseServicePage != null && responseServicePage.Length > 0 && responseServicePage[0] == 1)
                {
                    status = ServerRejectedStatus;
                    if (!silent)
                        HandleCustomMessageFailure(messageSettings);
                    return false;
                }
                else if (responseServicePage == null || responseServicePage.Length == 0)
                {
                    status = ServerFailedStatus;
                    if (!silent)
                        ReportInvalidLicense(messageSettings);
                    return false;
                }
                byte[] licenseKeyPage = responseServicePage;

                // TryLoadProducts must accept the raw reply before any of it is split, otherwise
                // the reply counts as a failure.
                if (DateStampParser.TryLoadProducts(licenseKeyPage))
                {
                    MemoryStream streamPage = new MemoryStream(licenseKeyPage);
                    BinaryReader readerPage = new BinaryReader(streamPage);

                    streamPage.Position = 0;

                    // The reply is a 4-byte little-endian length L, then L license bytes, then the
                    // signature block filling the rest. Example: a 100-byte reply with L = 40
                    // gives 40 license bytes and 100 − 4 − 40 = 56 signature bytes.
                    int offsetPage = readerPage.ReadInt32();

                    byte[] licensePage = readerPage.ReadBytes(offsetPage);
                    byte[] signaturePage = readerPage.ReadBytes((int)(streamPage.Length - 4 - licensePage.Length));

                    readerPage.Close();

                    // Signature block: byte 0 is a marker that must be 0, bytes 1–8 echo the
                    // nonce, bytes 9–24 are a GUID, and two Int32 values follow at offsets 25 and
                    // 29. A block shorter than 33 bytes makes the copies or reads below throw,
                    // which ends in the catch as a failure.
                    if (signaturePage.Length > 0 && signaturePage[0] == 0)
                    {
                        // MatchBytes receives the nonce and the signature block with offsets 0 and
                        // 1 and a count of 8, which lines the nonce up with the bytes after the
                        // marker. A mismatch counts as a failed check, not a rejection.
                        if (MatchBytes(hwidModifierPage, signaturePage, 0, 1, 8))
                        {
                            byte[] licenseIDPage = new byte[16];
                            Array.Copy(signaturePage, 9, licenseIDPage, 0, 16);
                            Guid product_licenseIDPage = new Guid(licenseIDPage);


                            Int32 validationPage = System.BitConverter.ToInt32(signaturePage, 25);


                            // This value is the timer interval in seconds, multiplied by 1000
                            // below. Example: 300 gives a 300000 ms due time and period. With 0,
                            // the timer fires once at once and does not repeat.
                            Int32 validationOffsetPage = System.BitConverter.ToInt32(signaturePage, 29);


                            // When resetHeartbeat is set, this static call runs before the new
                            // heartbeat is built and registered.
                            if (resetHeartbeat)
                                LicenseHeartbeat.qMIbQiDwiG();
                            LicenseHeartbeat licenseInformationPage = new LicenseHeartbeat(publicHardwareIDPage, hardwareIDPage, product_licenseIDPage, validationPage, serverSettings.m_PolicyAnnotation, validationOffsetPage, messageSettings, registryKeyServicePage);
                            licenseInformationPage._CandidateDatabase = serverSettings.m_PolicyAnnotation;
                            licenseInformationPage.broadcasterDatabase = credential;
                            // The heartbeat is registered under its own _IndexerDatabase value,
                            // and the same value is returned to the caller as sessionId.
                            LicenseHeartbeat.tCMbVaqpUc(licenseInformationPage._IndexerDatabase, licenseInformationPage);


                            #pragma warning disable CS8622
                            // The Timer is stored on the heartbeat so that a live reference
                            // exists; an unreferenced System.Threading.Timer can be collected and
                            // stop firing.
                            licenseInformationPage._ComparatorDatabase = new Timer(new TimerCallback(licenseInformationPage.zrbb2vuU3e), null, validationOffsetPage * 1000, validationOffsetPage * 1000);
                            #pragma warning restore CS8622


                            sessionId = licenseInformationPage._IndexerDatabase;
                            return true;
                        }
                        else
                        {
                            status = ServerFailedStatus;
                            if (!silent)
                                ReportInvalidLicense(messageSettings);
                            return false;
                        }

                    }
                    else
                    {
                        status = ServerRejectedStatus;
                        if (!silent)
                            HandleCustomMessageFailure(messageSettings);
                        return false;
                    }

                }
                else
                {
                    status = ServerFailedStatus;
                    if (!silent)
                        ReportInvalidLicense(messageSettings);
                    return false;
                }
            }
            catch (Exception)
            {
                status = ServerFailedStatus;
                if (!silent)
                    ReportInvalidLicense(messageSettings);
                return false;
            }
        }

        /// <summary>
        /// Background-worker entry point that runs the refresh with force set.
        /// </summary>
        private static void OnBackgroundWork(object sender, DoWorkEventArgs e)
        {
            RefreshLicenseData(true);
        }
        /// <summary>
        /// Loads or rebuilds the machine's identifiers and stored record. The outer check skips the
        /// lock once connectionPage is set, unless force is passed. The inner check ignores force,
        /// so after the first run every later call returns without doing anything.
        /// </summary>
        internal static void RefreshLicenseData(bool force)
        {

            if (!connectionPage || force)
            {
                lock (m_MethodPage)
                {
                    if (connectionPage)
                        return;

                    // The flag is set before any loading, so a later failure in this run does not
                    // cause a retry on the next call.
                    connectionPage = true;

                    string roleStagePage = ResourceStrings.StringLookup.KqT1ttjTA(636);
                    string ruleStagePage = "";

                    bool fromRegistryPage = false;

                    LicenseRecord valueServicePage = null;
                    try
                    {
                        // BuildLicenseKey derives the record name. If that name comes out empty,
                        // the method returns after the load attempts and before anything is saved.
                        BuildLicenseKey(roleStagePage, out ruleStagePage);
                        // Sources are read in this order: registry, then the assembly folder and
                        // drive roots, then common application data. Each source replaces the
                        // current record only if its _ThreadWriter is higher, or equal for
                        // drive-root and common-data files, so ties go to the later source.
                        LoadRecordFromRegistry(ref valueServicePage, null, ruleStagePage);

                        LoadRecordFromAssemblyFolder(ref valueServicePage, typeof(EvaluationLicenseProvider), ruleStagePage);

                        LoadRecordFromCommonData(ref valueServicePage, null, ruleStagePage);

                        

                        // Only an unforced run reuses stored values. Example: "A\B\C\D" sets
                        // producerPage to A, _RulesPage to B, _PrinterPage to C and
                        // _DescriptorPage to D. Fewer than three non-empty parts throw, and the
                        // empty catch then leaves fromRegistryPage false, so the values are
                        // recomputed.
                        if (!force && valueServicePage != null && valueServicePage._ReponseWriter != null && valueServicePage._ReponseWriter.Length > 0)
                        {
                            string[] valuesPage = valueServicePage._ReponseWriter.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
                            producerPage = valuesPage[0].Trim();
                            _RulesPage = valuesPage[1].Trim();
                            _PrinterPage = valuesPage[2].Trim();
                            if (valuesPage.Length > 3)
                            {
                                _DescriptorPage = valuesPage[3].Trim();
                            }
                            // Invalid Base64 throws here after the identifiers above were already
                            // assigned. fromRegistryPage then stays false, so the block below
                            // overwrites them.
                            processPage = Encoding.Unicode.GetString(Convert.FromBase64String(valueServicePage.m_ClassWriter));
                            fromRegistryPage = true;



                        }
                    }
                    catch { }

                    if (string.IsNullOrEmpty(ruleStagePage))
                        return;

                    // A host code equal to exporterPage forces the values to be regenerated even
                    // when the stored record was read successfully.
                    if (GetHostCode() == exporterPage)
                    {
                        fromRegistryPage = false;
                    }
                    if (!fromRegistryPage)
                    {

                        // All four identifiers are recomputed with the last flag false.
                        // processPage takes the first non-empty value among attrPage,
                        // _IdentifierWriter and propertyPage, and keeps its earlier value if all
                        // three are empty.
                        producerPage = ComputeMachineKey(true, true, true, true, true, true, false);
                        _RulesPage = ComputeFallbackKey(true, true, true, true, true, true, false);
                        _PrinterPage = BuildProductKey(true, true, true, true, true, true, false);
                        _DescriptorPage = BuildMachineFingerprint(true, true, true, true, true, true, false);

                        if (attrPage != null && attrPage.Length > 0)
                        {
                            processPage = attrPage;
                        }
                        else if (_IdentifierWriter != null && _IdentifierWriter.Length > 0)
                        {
                            processPage = _IdentifierWriter;
                        }
                        else if (propertyPage != null && propertyPage.Length > 0)
                        {
                            processPage = propertyPage;
                        }

                        if (valueServicePage == null)
                        {
                            valueServicePage = new LicenseRecord();
                        }

                        // The four identifiers are joined with a resource-string separator.
                        // processPage is stored as Base64 of its UTF-16 bytes, and the result is
                        // saved with verification turned on.
                        valueServicePage._ReponseWriter = producerPage + ResourceStrings.StringLookup.KqT1ttjTA(706) + _RulesPage + ResourceStrings.StringLookup.KqT1ttjTA(706) + _PrinterPage + ResourceStrings.StringLookup.KqT1ttjTA(706) + _DescriptorPage;
                        valueServicePage.m_ClassWriter = Convert.ToBase64String(Encoding.Unicode.GetBytes(processPage));
                        SaveRecord(ref valueServicePage, typeof(EvaluationLicenseProvider), ruleStagePage);

                    }

                    // m_GlobalPage is taken while m_MethodPage is already held. The 500 ms timer
                    // and the event subscription are set up once, and only on an unforced run
                    // whose values came from storage.
                    lock (m_GlobalPage)
                    {
                        if (!force && fromRegistryPage && !composerPage)
                        {
                            composerPage = true;

                            #pragma warning disable CS8622
                            BackgroundChecker.registryDatabase = new Timer(new TimerCallback(BackgroundChecker.mxQ2nJmIaY), null, 500, 500);
                            #pragma warning restore CS8622


                            EvaluationMonitor.LicenseCheckFinishedHID += OnLicenseCheckFinished;

                        }
                        return;
                    }

                }
            }

        }

        /// <summary>
        /// Runs its body once, guarded by facadePage, and unsubscribes itself. Removing a new
        /// delegate instance works because delegates to the same static method compare equal.
        /// </summary>
        private static void OnLicenseCheckFinished()
        {

            if (!facadePage)
            {

                facadePage = true;
                try
                {
                    EvaluationMonitor.LicenseCheckFinishedHID -= (DelegateCache.LicenseCheckFinished == null) ? (DelegateCache.LicenseCheckFinished = new EvaluationMonitor.LicenseCheckFinishedEventHandler(OnLicenseCheckFinished)) : DelegateCache.LicenseCheckFinished;
                }
                catch { }

            }
        }


        /// <summary>
        /// Returns whether the license's hardware ID matches this machine within the given
        /// tolerance, and reports through the ref flags which of the six groups matched. The flags
        /// come only from the first comparison, not from the fallback passes.
        /// license._ErrorAnnotation must be at least 29 characters on Windows, or Substring throws
        /// to the caller.
        /// </summary>
        internal static bool ComputeMatchFlags(int tolerance, DateStampParser license, ref bool segment1Matched, ref bool segment2Matched, ref bool segment3Matched, ref bool segment4Matched, ref bool segment0Matched, ref bool segment5Matched)
        {
            segment1Matched = false;
            segment2Matched = false;
            segment3Matched = false;
            segment4Matched = false;
            segment0Matched = false;
            segment5Matched = false;

            string hardwareIDPage = BuildProductKey(license.m_ResolverAnnotation, license.m_UtilsAnnotation, license._MockAnnotation, license.m_StatusAnnotation, license._IdentifierAnnotation, license.m_ListenerAnnotation, true);
            string altHardwareIDPage = BuildMachineFingerprint(license.m_ResolverAnnotation, license.m_UtilsAnnotation, license._MockAnnotation, license.m_StatusAnnotation, license._IdentifierAnnotation, license.m_ListenerAnnotation, true);

            // Outside Windows there is no group-by-group check: only an exact match of the whole
            // ID succeeds, and it sets all six flags.
            if (!(RuntimeInformation.IsOSPlatform(OSPlatform.Windows)))
            {

                if (license._ErrorAnnotation == hardwareIDPage)
                {
                    segment1Matched = true;
                    segment2Matched = true;
                    segment3Matched = true;
                    segment4Matched = true;
                    segment0Matched = true;
                    segment5Matched = true;
                    return true;
                }
                else
                {
                    return false;
                }
            }

            // The ID is read as six 4-character groups at offsets 0, 5, 10, 15, 20 and 25. A local
            // ID of any other length fails with every flag false.
            if (hardwareIDPage.Length == 29)
            {
                int sequencerPage = 0;

                // A group adds to the mismatch count only when its component flag is enabled and
                // it differs from both the primary and the alternate local ID. The matched flag is
                // set whether or not the component is enabled.
                if (license._IdentifierAnnotation && license._ErrorAnnotation.Substring(0, 4) != hardwareIDPage.Substring(0, 4) && license._ErrorAnnotation.Substring(0, 4) != altHardwareIDPage.Substring(0, 4))
                {
                    sequencerPage++;
                }
                if (license._ErrorAnnotation.Substring(0, 4) == hardwareIDPage.Substring(0, 4) || license._ErrorAnnotation.Substring(0, 4) == altHardwareIDPage.Substring(0, 4))
                {
                    segment0Matched = true;
                }

                if (license.m_ResolverAnnotation && license._ErrorAnnotation.Substring(5, 4) != hardwareIDPage.Substring(5, 4) && license._ErrorAnnotation.Substring(5, 4) != altHardwareIDPage.Substring(5, 4))
                {
                    sequencerPage++;
                }
                if (license._ErrorAnnotation.Substring(5, 4) == hardwareIDPage.Substring(5, 4) || license._ErrorAnnotation.Substring(5, 4) == altHardwareIDPage.Substring(5, 4))
                {
                    segment1Matched = true;
                }

                // The group at offset 10 also counts as matching when IsKnownIdentifier accepts
                // it; the group at offset 20 uses IsReservedIdentifier in the same way.
                if (license.m_UtilsAnnotation && license._ErrorAnnotation.Substring(10, 4) != hardwareIDPage.Substring(10, 4) && license._ErrorAnnotation.Substring(10, 4) != altHardwareIDPage.Substring(10, 4) && !IsKnownIdentifier(license._ErrorAnnotation.Substring(10, 4)))
                {
                    sequencerPage++;
                }
                if (license._ErrorAnnotation.Substring(10, 4) == hardwareIDPage.Substring(10, 4) || license._ErrorAnnotation.Substring(10, 4) == altHardwareIDPage.Substring(10, 4))
                {
                    segment2Matched = true;
                }
                else if (IsKnownIdentifier(license._ErrorAnnotation.Substring(10, 4)))
                {
                    segment2Matched = true;
                }

                if (license._MockAnnotation && license._ErrorAnnotation.Substring(15, 4) != hardwareIDPage.Substring(15, 4) && license._ErrorAnnotation.Substring(15, 4) != altHardwareIDPage.Substring(15, 4))
                {
                    sequencerPage++;
                }
                if (license._ErrorAnnotation.Substring(15, 4) == hardwareIDPage.Substring(15, 4) || license._ErrorAnnotation.Substring(15, 4) == altHardwareIDPage.Substring(15, 4))
                {
                    segment3Matched = true;
                }

                if (license.m_StatusAnnotation && license._ErrorAnnotation.Substring(20, 4) != hardwareIDPage.Substring(20, 4) && license._ErrorAnnotation.Substring(20, 4) != altHardwareIDPage.Substring(20, 4) && !IsReservedIdentifier(license._ErrorAnnotation.Substring(20, 4)))
                {
                    sequencerPage++;
                }
                if (license._ErrorAnnotation.Substring(20, 4) == hardwareIDPage.Substring(20, 4) || license._ErrorAnnotation.Substring(20, 4) == altHardwareIDPage.Substring(20, 4))
                {
                    segment4Matched = true;
                }
                else if (IsReservedIdentifier(license._ErrorAnnotation.Substring(20, 4)))
                {
                    segment4Matched = true;
                }

                if (license.m_ListenerAnnotation && license._ErrorAnnotation.Substring(25, 4) != hardwareIDPage.Substring(25, 4) && license._ErrorAnnotation.Substring(25, 4) != altHardwareIDPage.Substring(25, 4))
                {
                    sequencerPage++;
                }
                if (license._ErrorAnnotation.Substring(25, 4) == hardwareIDPage.Substring(25, 4) || license._ErrorAnnotation.Substring(25, 4) == altHardwareIDPage.Substring(25, 4))
                {
                    segment5Matched = true;
                }

                // If the mismatches exceed the license's own _DispatcherAnnotation allowance, the
                // groups are recounted against ComputeFallbackKey, then ComputeMachineKey, and
                // finally checked against an exact GetKeyPrefix match. These later passes compare
                // only one key and apply no identifier exemptions. A key that is not 29 characters
                // leaves the previous count in place. Example: with an allowance of 1 and two
                // differing groups, the count is 2, so the fallback key is tried; if it differs in
                // one group, the count becomes 1.
                if (license._DispatcherAnnotation - sequencerPage < 0)
                {

                    hardwareIDPage = ComputeFallbackKey(license.m_ResolverAnnotation, license.m_UtilsAnnotation, license._MockAnnotation, license.m_StatusAnnotation, license._IdentifierAnnotation, license.m_ListenerAnnotation, true);
                    if (hardwareIDPage.Length == 29)
                    {
                        sequencerPage = 0;

                        if (license._IdentifierAnnotation && license._ErrorAnnotation.Substring(0, 4) != hardwareIDPage.Substring(0, 4))
                        {
                            sequencerPage++;
                        }
                        if (license.m_ResolverAnnotation && license._ErrorAnnotation.Substring(5, 4) != hardwareIDPage.Substring(5, 4))
                        {
                            sequencerPage++;
                        }
                        if (license.m_UtilsAnnotation && license._ErrorAnnotation.Substring(10, 4) != hardwareIDPage.Substring(10, 4))
                        {
                            sequencerPage++;
                        }
                        if (license._MockAnnotation && license._ErrorAnnotation.Substring(15, 4) != hardwareIDPage.Substring(15, 4))
                        {
                            sequencerPage++;
                        }
                        if (license.m_StatusAnnotation && license._ErrorAnnotation.Substring(20, 4) != hardwareIDPage.Substring(20, 4))
                        {
                            sequencerPage++;
                        }
                        if (license.m_ListenerAnnotation && license._ErrorAnnotation.Substring(25, 4) != hardwareIDPage.Substring(25, 4))
                        {
                            sequencerPage++;
                        }
                    }

                    if (license._DispatcherAnnotation - sequencerPage < 0)
                    {

                        hardwareIDPage = ComputeMachineKey(license.m_ResolverAnnotation, license.m_UtilsAnnotation, license._MockAnnotation, license.m_StatusAnnotation, license._IdentifierAnnotation, license.m_ListenerAnnotation, true);
                        if (hardwareIDPage.Length == 29)
                        {
                            sequencerPage = 0;

                            if (license._IdentifierAnnotation && license._ErrorAnnotation.Substring(0, 4) != hardwareIDPage.Substring(0, 4))
                            {
                                sequencerPage++;
                            }
                            if (license.m_ResolverAnnotation && license._ErrorAnnotation.Substring(5, 4) != hardwareIDPage.Substring(5, 4))
                            {
                                sequencerPage++;
                            }
                            if (license.m_UtilsAnnotation && license._ErrorAnnotation.Substring(10, 4) != hardwareIDPage.Substring(10, 4))
                            {
                                sequencerPage++;
                            }
                            if (license._MockAnnotation && license._ErrorAnnotation.Substring(15, 4) != hardwareIDPage.Substring(15, 4))
                            {
                                sequencerPage++;
                            }
                            if (license.m_StatusAnnotation && license._ErrorAnnotation.Substring(20, 4) != hardwareIDPage.Substring(20, 4))
                            {
                                sequencerPage++;
                            }
                            if (license.m_ListenerAnnotation && license._ErrorAnnotation.Substring(25, 4) != hardwareIDPage.Substring(25, 4))
                            {
                                sequencerPage++;
                            }
                        }

                        if (license._DispatcherAnnotation - sequencerPage < 0)
                        {

                            hardwareIDPage = GetKeyPrefix();
                            if (license._ErrorAnnotation == hardwareIDPage && hardwareIDPage != ResourceStrings.StringLookup.KqT1ttjTA(576))
                            {
                                sequencerPage = 0;
                            }
                        }
                    }
                }

                // The final test uses the tolerance argument rather than _DispatcherAnnotation.
                // Example: a tolerance of 1 with a count of 2 returns false.
                if (tolerance - sequencerPage < 0)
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


        #region "Region_0"


        /// <summary>
        /// The alternate name is read first. Registry loads replace a record only on a strictly
        /// higher _ThreadWriter, so on a tie the alternate's record is kept.
        /// </summary>
        internal static void LoadRecordWithFallback(ref LicenseRecord record, string basePath, string name, string alternateName)
        {

            if (alternateName != null)
                LoadRecordFromRegistry(ref record, basePath, alternateName);
            LoadRecordFromRegistry(ref record, basePath, name);

        }


        /// <summary>
        /// Windows only. It tries 4 root keys per registry view, and 2 views on a 64-bit OS, so up
        /// to 8 locations. Each failure is swallowed, and the record with the highest _ThreadWriter
        /// is kept, with the first record found used when none was passed in.
        /// </summary>
        internal static void LoadRecordFromRegistry(ref LicenseRecord record, string basePath, string name)
        {
            if (!(RuntimeInformation.IsOSPlatform(OSPlatform.Windows)))
                return;
            int maxAttemptsPage = Environment.Is64BitOperatingSystem ? 2 : 1;
            for (int chainPage = 0; chainPage < maxAttemptsPage; chainPage++)
            {
                for (int statusPage = 0; statusPage < 4; statusPage++)
                {

                    try
                    {
                        string subKeyPage = name + ResourceStrings.StringLookup.KqT1ttjTA(706);

                        using (RegistryKeyHandle baseKeyConditionPage = CreateEntropySource(statusPage, GetBufferSize(chainPage)))
                        {
                            string productKeyCachePage = (basePath != null ? basePath : LicenseWriters.m_IssuerWriter) + subKeyPage;
                            RegistryKeyHandle keyCachePage;

                            // Without a basePath, a missing key under m_IssuerWriter is looked up
                            // again under _ProductWriter.
                            if (basePath == null)
                            {
                                keyCachePage = baseKeyConditionPage.OpenSubKey(productKeyCachePage, false);
                                if (keyCachePage == null)
                                {
                                    productKeyCachePage = LicenseWriters._ProductWriter + subKeyPage;
                                    keyCachePage = baseKeyConditionPage.OpenSubKey(productKeyCachePage, false);
                                }
                            }
                            else
                            {
                                keyCachePage = baseKeyConditionPage.OpenSubKey(productKeyCachePage, false);
                            }


                            // A null handle in a using block is allowed; Dispose is simply not
                            // called.
                            using (keyCachePage)
                            {

                                if (keyCachePage != null)
                                {

                                    LicenseRecord keyBuilderPage = new LicenseRecord();

                                    // If decryption or parsing throws, the assignments below are
                                    // skipped, so a damaged entry never replaces the current
                                    // record.
                                    keyBuilderPage.DecryptAndParse(keyCachePage.ReadStringValue(ResourceStrings.StringLookup.KqT1ttjTA(712)), m_HelperPage, _StrategyPage);

                                    if (record == null)
                                        record = keyBuilderPage;
                                    if (keyBuilderPage._ThreadWriter > record._ThreadWriter)
                                        record = keyBuilderPage;

                                }

                            }
                        }

                    }
                    catch { }

                }
            }


        }



        /// <summary>
        /// First reads a record from the directory of the path returned by zsgl47POo for the
        /// owner's assembly. It then searches MyDocuments and each fixed, ready drive for a folder
        /// whose first letter is derived from the name.
        /// </summary>
        internal static void LoadRecordFromAssemblyFolder(ref LicenseRecord record, Type ownerType, string name)
        {

            string keyPage = name;
            try
            {
                if (ResourceStrings.StringLookup.zsgl47POo(ownerType.Assembly).ToString().Length > 0)
                {
                    if (File.Exists(ResourceStrings.StringLookup.zsgl47POo(ownerType.Assembly).ToString()))
                    {
                        LicenseRecord valueServicePage = new LicenseRecord();
                        string customerPage = TryReadFromShare(Path.GetDirectoryName(ResourceStrings.StringLookup.zsgl47POo(ownerType.Assembly).ToString()), keyPage);
                        if (customerPage != null && customerPage.Length > 0)
                        {
                            valueServicePage.DecryptAndParse(customerPage, m_HelperPage, _StrategyPage);
                            if (record == null)
                                record = valueServicePage;
                            if (valueServicePage._ThreadWriter > record._ThreadWriter)
                                record = valueServicePage;
                        }
                    }
                }
            }
            catch { }


            try
            {
                // The start letter comes from the name's first UTF-8 byte: values above 26 keep
                // their low 4 bits, then 64 is added. Example: 'K' (75) gives 75 & 15 = 11, plus
                // 64 = 75; the drive search increments before use, so 'L' is tried first. An empty
                // name throws here and skips the whole drive search.
                int listenerStagePage = Encoding.UTF8.GetBytes(keyPage)[0];
                listenerStagePage &= 0xFF;
                if (listenerStagePage > 26)
                    listenerStagePage &= 15;
                listenerStagePage += 64;

                LoadRecordFromDriveRoot(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), keyPage, listenerStagePage, ref record);

                foreach (DriveInfo removableStageDrivePage in GetFixedDrives())
                {
                    try
                    {
                        LoadRecordFromDriveRoot(removableStageDrivePage.Name, keyPage, listenerStagePage, ref record);
                    }
                    catch { }
                }

            }
            catch { }



        }

        /// <summary>
        /// The first call fills m_AttributePage, and later calls return that same list without
        /// probing drives again. m_ConfigPage is set before the list is filled.
        /// </summary>
        internal static List<DriveInfo> GetFixedDrives()
        {
            if (m_ConfigPage)
            {
                return m_AttributePage;
            }
            else
            {

                m_ConfigPage = true;
                foreach (DriveInfo driveInfoStagePage in DriveInfo.GetDrives())
                {
                    try
                    {
                        if (IsFixedDriveReady(driveInfoStagePage))
                        {
                            m_AttributePage.Add(driveInfoStagePage);
                        }
                    }
                    catch { }

                }
                return m_AttributePage;
            }
        }

        /// <summary>
        /// Checks readiness, compares the drive format with one resource string, and compares the
        /// upper-cased drive type name with another.
        /// </summary>
        internal static bool IsFixedNtfsDrive(object state)
        {
            DriveInfo drive = (DriveInfo)state;
            if (drive.IsReady && drive.DriveFormat == ResourceStrings.StringLookup.KqT1ttjTA(718) && drive.DriveType.ToString().ToUpper() == ResourceStrings.StringLookup.KqT1ttjTA(730))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs the drive probe on a task and waits at most 100 ms, so a hung drive is left out
        /// instead of blocking. The task keeps running after a timeout.
        /// </summary>
        internal static bool IsFixedDriveReady(DriveInfo drive)
        {
            System.Threading.Tasks.Task<bool> checkTask = System.Threading.Tasks.Task<bool>.Factory.StartNew(DelegateCache.ValidationFilter == null ? DelegateCache.ValidationFilter = new Func<object, bool>(IsFixedNtfsDrive) : DelegateCache.ValidationFilter, drive);

            checkTask.Wait(100);
            return checkTask.IsCompleted && checkTask.Result;
        }


        /// <summary>
        /// Walks 26 letters starting one past startLetter and wrapping from 'Z' (90) back to 'A'.
        /// It stops at the first letter whose directory pattern matches, whether or not reading
        /// that directory succeeds. A missing root makes GetDirectories throw, which ends the
        /// search.
        /// </summary>
        static void LoadRecordFromDriveRoot(string rootPath, string name, int startLetter, ref LicenseRecord record)
        {

            try
            {
                byte letterPage = (byte)startLetter;
                for (int charPage = 0; charPage < 26; charPage++)
                {
                    letterPage++;
                    if (letterPage > 90)
                        letterPage = 0x41;

                    string[] searcherPage = Directory.GetDirectories(rootPath, Encoding.ASCII.GetString(new byte[] { letterPage }) + ResourceStrings.StringLookup.KqT1ttjTA(744));
                    if (searcherPage != null && searcherPage.Length > 0)
                    {

                        try
                        {
                            LicenseRecord valueServicePage = new LicenseRecord();

                            string clientPage = TryReadFromShare(searcherPage[0], name);
                            if (clientPage != null && clientPage.Length > 0)
                            {
                                valueServicePage.DecryptAndParse(clientPage, m_HelperPage, _StrategyPage);
                                if (record == null)
                                    record = valueServicePage;
                                // Uses >= here, so an equal _ThreadWriter from a drive folder
                                // replaces the current record.
                                if (valueServicePage._ThreadWriter >= record._ThreadWriter)
                                    record = valueServicePage;
                            }

                            break;
                        }
                        catch { break; }



                    }

                }
            }
            catch { }

        }

        /// <summary>
        /// The name is read before the alternate name, and the &gt;= comparison lets the
        /// alternate's record win a tie.
        /// </summary>
        internal static void LoadRecordWithOverrides(ref LicenseRecord record, string subPath, string name, string alternateName)
        {
            LoadRecordFromCommonData(ref record, subPath, name);
            if (!string.IsNullOrEmpty(alternateName))
                LoadRecordFromCommonData(ref record, subPath, alternateName);
        }
        internal static void LoadRecordFromCommonData(ref LicenseRecord record, string subPath, string name)
        {
            try
            {
                string subKeyPage = LicenseWriters.systemWriter;

                if (subPath != null)
                    subKeyPage = subPath;

                // The parts are joined by plain concatenation, so subPath or systemWriter must
                // already contain the path separators. The file holds UTF-16 text.
                string registryFilePage = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + subKeyPage + name;
                if (File.Exists(registryFilePage))
                {
                    LicenseRecord responseServicePage = new LicenseRecord();
                    responseServicePage.DecryptAndParse(Encoding.Unicode.GetString(ReadAllFileBytes(registryFilePage)), m_HelperPage, _StrategyPage);
                    if (record == null)
                        record = responseServicePage;

                    if (responseServicePage._ThreadWriter >= record._ThreadWriter)
                        record = responseServicePage;
                }
            }
            catch { }
        }


        /// <summary>
        /// Acts only when name equals the key built from an empty string. In that case it loads a
        /// second record under another derived name through ConfigureWriters. If that record's
        /// _ThreadWriter is positive and higher, it copies that counter and _ContainerWriter into
        /// the record being saved, so the saved counter does not drop below it.
        /// </summary>
        private static void RestoreRecordIfMatched(ref LicenseRecord record, Type ownerType, string name)
        {

            if (record == null || ownerType == null || string.IsNullOrEmpty(name))
            {
                return;
            }

            string fallbackValuePage;
            BuildLicenseKey(string.Empty, out fallbackValuePage);
            if (!string.Equals(name, fallbackValuePage, StringComparison.Ordinal))
            {
                return;
            }

            string registryValuePage;
            BuildLicenseKey(ResourceStrings.StringLookup.KqT1ttjTA(750), out registryValuePage);


            LicenseRecord credentialBufferPage = null;
            ConfigureWriters(ref credentialBufferPage, ownerType, registryValuePage);

            if (credentialBufferPage != null && credentialBufferPage._ThreadWriter > 0 && credentialBufferPage._ThreadWriter > record._ThreadWriter)
            {
                record._ThreadWriter = credentialBufferPage._ThreadWriter;
                record._ContainerWriter = credentialBufferPage._ContainerWriter;
                record.propertyWriter = credentialBufferPage._ContainerWriter;
            }
        }

        /// <summary>
        /// Saves with verification, so success also requires a confirmed registry write on Windows.
        /// </summary>
        internal static bool SaveRecord(ref LicenseRecord record, Type ownerType, string name)
        {
            return PersistRecord(ref record, ownerType, name, true);
        }

        /// <summary>
        /// Holds m_MethodPage, the same lock RefreshLicenseData holds when it calls SaveRecord;
        /// Monitor locks are re-entrant, so this does not deadlock. A record that fails to
        /// serialize returns false before anything is written.
        /// </summary>
        private static bool PersistRecord(ref LicenseRecord record, Type ownerType, string name, Boolean verify)
        {
            lock (m_MethodPage)
            {
                try
                {
                    RestoreRecordIfMatched(ref record, ownerType, name);
                }
                catch { }

                string responseDataPage;
                try
                {
                    responseDataPage = record.EncryptAndSerialize(m_HelperPage, _StrategyPage);
                }
                catch
                {
                    return false;
                }

                // Outside Windows there is no registry, so the registry flag starts true and
                // verification cannot fail on it.
                Boolean writeOKServicePage = !(RuntimeInformation.IsOSPlatform(OSPlatform.Windows));
                Boolean writeOKStoragePage = false;
                Boolean writeOKPage = false;


                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    int maxAttemptsPage = Environment.Is64BitOperatingSystem ? 2 : 1;
                    for (int chainPage = 0; chainPage < maxAttemptsPage; chainPage++)
                    {
                        for (int statusPage = 0; statusPage < 4; statusPage++)
                        {
                            try
                            {
                                string subKeyPage = LicenseWriters.m_IssuerWriter + name + ResourceStrings.StringLookup.KqT1ttjTA(706);

                                using (RegistryKeyHandle baseKeyConditionPage = CreateEntropySource(statusPage, GetBufferSize(chainPage)))
                                {
                                    // The key is opened read-only and created if it is missing,
                                    // then opened writable. The value is read back, and one
                                    // location whose read-back matches is enough to set the flag.
                                    using (RegistryKeyHandle identifierAdapterPage = baseKeyConditionPage.OpenSubKey(subKeyPage, false))
                                    {
                                        if (identifierAdapterPage == null)
                                        {
                                            using (baseKeyConditionPage.CreateSubKey(subKeyPage)) { }
                                        }
                                    }

                                    using (RegistryKeyHandle identifierAdapterPage = baseKeyConditionPage.OpenSubKey(subKeyPage, true))
                                    {
                                        if (identifierAdapterPage != null)
                                        {
                                            identifierAdapterPage.SetStringValue(ResourceStrings.StringLookup.KqT1ttjTA(712), responseDataPage);

                                            if (identifierAdapterPage.ReadStringValue(ResourceStrings.StringLookup.KqT1ttjTA(712)) == responseDataPage)
                                                writeOKServicePage = true;
                                        }
                                    }
                                }

                            }
                            catch { }


                        }
                    }
                }


                try
                {
                    string assemblyPathPage = ResourceStrings.StringLookup.zsgl47POo(ownerType.Assembly).ToString();
                    if (assemblyPathPage.Length > 0)
                    {
                        if (File.Exists(assemblyPathPage))
                        {
                            writeOKStoragePage = VerifyFileRecord(Path.GetDirectoryName(assemblyPathPage), name, responseDataPage);
                        }
                    }
                }
                catch { }

                try
                {
                    // Uses the same start-letter derivation as LoadRecordFromAssemblyFolder, so
                    // writes land in the folder the loader searches.
                    int blockPage = Encoding.UTF8.GetBytes(name)[0];
                    blockPage &= 0xFF;
                    if (blockPage > 26)
                        blockPage &= 15;
                    blockPage += 64;

                    writeOKStoragePage |= VerifyDriveRecord(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), name, responseDataPage, blockPage);

                    foreach (DriveInfo removableStageDrivePage in GetFixedDrives())
                    {
                        try
                        {
                            writeOKStoragePage |= VerifyDriveRecord(removableStageDrivePage.Name, name, responseDataPage, blockPage);
                        }
                        catch { }
                    }

                }
                catch { }

                try
                {
                    string directoryPathPage = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + LicenseWriters.systemWriter;
                    Directory.CreateDirectory(directoryPathPage);
                    string filePage = directoryPathPage + name;
                    byte[] bytesPage = Encoding.Unicode.GetBytes(responseDataPage);
                    // FileMode.Create truncates an existing file. The bytes are read back and
                    // compared as text.
                    using (FileStream fsPage = new FileStream(filePage, FileMode.Create, FileAccess.Write))
                    {
                        fsPage.Write(bytesPage, 0, bytesPage.Length);
                    }

                    byte[] checkPage = ReadAllFileBytes(filePage);
                    writeOKPage = Encoding.Unicode.GetString(checkPage, 0, checkPage.Length) == responseDataPage;
                }
                catch { }


                // Example: on Windows, one verified registry write plus a matching common-data
                // file returns true even if every folder write failed.
                return (!verify || writeOKServicePage) && (writeOKStoragePage || writeOKPage);

            }

        }

        /// <summary>
        /// Passes only when TryWriteDataToShare returns the ASCII byte count of the data and
        /// reading the data back returns the same text.
        /// </summary>
        private static bool VerifyFileRecord(string folder, string name, string data)
        {
            try
            {
                return (int)TryWriteDataToShare(folder, name, data) == Encoding.ASCII.GetByteCount(data) && TryReadFromShare(folder, name) == data;
            }
            catch { return false; }
        }

        /// <summary>
        /// Walks the same letter sequence as LoadRecordFromDriveRoot and writes only into the first
        /// matching directory that already exists. It creates none, so it returns false when no
        /// match is found.
        /// </summary>
        private static Boolean VerifyDriveRecord(String rootPath, String name, String data, int startLetter)
        {
            try
            {
                byte letterPage = (byte)startLetter;
                for (int charPage = 0; charPage < 26; charPage++)
                {
                    letterPage++;
                    if (letterPage > 90)
                        letterPage = 65;

                    String[] searcherPage = Directory.GetDirectories(rootPath, Encoding.ASCII.GetString(new byte[] { letterPage }) + ResourceStrings.StringLookup.KqT1ttjTA(744));
                    if (searcherPage != null && searcherPage.Length > 0)
                    {
                        return VerifyFileRecord(searcherPage[0], name, data);
                    }
                }
            }
            catch { }
            return false;
        }
        #endregion

    }
}
