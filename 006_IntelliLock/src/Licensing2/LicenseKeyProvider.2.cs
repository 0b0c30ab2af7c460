/*
 * Reads, merges and updates license records kept under several stored keys. It also offers helpers
 * for messages, the executable path, assembly attributes and a hardware-based fingerprint string.
 * GetLicense2 fills a record through PopulateLicense under a hashed policy key, then prefers the
 * record found under the default keys when its m_InstanceInfo counter is at least as high.
 * IncrementAndVerify raises that counter past both records, writes both locations and rereads them
 * to confirm the writes. CheckEvaluation and SyncLicenseToken read under the m_CollectionService
 * lock, and BuildMachineFingerprint on Windows runs under m_MapperService.
 */
using Tellevio.CorelDraw.Settings;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Net.NetworkInformation;
using System.IO;
using Microsoft.Win32;
using System.Reflection;
using Tellevio.CorelDraw.Base;

namespace Licensing2
{
    internal partial class LicenseKeyProvider : System.ComponentModel.LicenseProvider
    {

        /// <summary>
        /// Fills l from five sources in a fixed order, passing it by ref so each loader can set or
        /// replace it. Later sources therefore get the last say. u is the lookup key given to every
        /// source, while p is used only by LoadLicenseFromType.
        /// </summary>
        private static void PopulateLicense(ref LicenseData l, System.Type p, string u)
        {
            LoadLicenseFromKey(ref l, LicenseKeys._MapperInfo, u, null);
            LoadLicenseFromKey(ref l, LicenseKeys._ParameterInfo, u, null);
            LoadLicenseFromType(ref l, p, u);
            LoadLicenseFromStore(ref l, LicenseKeys.m_ConfigInfo, u);
            LoadLicenseFromStore(ref l, LicenseKeys.serverInfo, u);
        }

        /// <summary>
        /// Loads the record under a key derived from a fixed policy string, then the record under
        /// the default hashed and machine keys. The default-key record wins when there is no
        /// primary record or its m_InstanceInfo is greater or equal. For example, primary 4 and
        /// default 4 returns the default record, while primary 5 and default 4 keeps the primary.
        /// The result is null only when both lookups find nothing.
        /// </summary>
        private static LicenseData GetLicense2(System.Type l)
        {
            string p = Licensing.LicenseGuard.DecryptPolicyString(3840);
            // The hashed form overwrites p, so from here on p holds the derived key rather than
            // the plain policy string.
            BuildHashedKey(p, out p);
            LicenseData u = null;
            LicenseKeyProvider.PopulateLicense(ref u, l, p);
            string a, b;
            LicenseKeyProvider.GetDefaultKeys(out a, out b);
            LicenseData c = LicenseKeyProvider.FindLicense(l, a, b);
            if (c != null)
            {
                if (u == null || c.m_InstanceInfo >= u.m_InstanceInfo)
                {
                    u = c;
                }
            }
            return u;
        }

        /// <summary>
        /// Derives both default keys from an empty seed: l comes from BuildHashedKey and p from
        /// BuildMachineKey with its flag off. Callers pass these outputs on in this order, so
        /// swapping them changes which key FindLicense reads last.
        /// </summary>
        private static void GetDefaultKeys(out string l, out string p)
        {
            BuildHashedKey(string.Empty, out l);
            BuildMachineKey(string.Empty, false, out p);
        }

        /// <summary>
        /// Builds one record from a null start, reading under u first and then under p, so sources
        /// under p get the final chance to set or replace it. With GetDefaultKeys' outputs, u is
        /// the machine key and p is the hashed key.
        /// </summary>
        private static LicenseData FindLicense(System.Type l, string p, string u)
        {
            LicenseData result = null;
            LicenseKeyProvider.PopulateLicense(ref result, l, u);
            LicenseKeyProvider.PopulateLicense(ref result, l, p);
            return result;
        }

        /// <summary>
        /// Takes the larger of l's counter and the shared default-key record's counter, adds one,
        /// then saves l under u and the shared record under the hashed default key. It returns true
        /// only when both saves report success and rereading both locations gives back the new
        /// counter and _EventInfo. For example, l at 7 and shared at 9 gives 10 in both places.
        /// </summary>
        private static bool IncrementAndVerify(ref LicenseData l, System.Type p, string u)
        {
            ulong num = l.m_InstanceInfo;
            string a, b;
            LicenseKeyProvider.GetDefaultKeys(out a, out b);
            LicenseData sharedLicense = LicenseKeyProvider.FindLicense(p, a, b);
            if (sharedLicense != null && sharedLicense.m_InstanceInfo > num)
            {
                num = sharedLicense.m_InstanceInfo;
            }
            // checked makes a counter at ulong.MaxValue throw OverflowException instead of
            // wrapping to zero, which would then lose every counter comparison in GetLicense2.
            l.m_InstanceInfo = checked(num + 1uL);
            bool flag = SaveLicense(ref l, p, u);
            // When no shared record exists, one is created, so the first increment also seeds the
            // default-key location.
            if (sharedLicense == null)
            {
                sharedLicense = new LicenseData();
            }
            sharedLicense.m_InstanceInfo = l.m_InstanceInfo;
            sharedLicense._EventInfo = l._EventInfo;
            // tokenizerInfo gets _EventInfo too, matching what SyncLicenseToken copies into
            // records it refreshes.
            sharedLicense.tokenizerInfo = l._EventInfo;
            flag &= SaveLicenseToKey(ref sharedLicense, p, a, false);
            // Rereads through the same lookup GetLicense2 uses instead of relying on the save
            // results alone. A write that did not land shows up here as a counter or _EventInfo
            // mismatch.
            LicenseData sharedLicenseReloaded = LicenseKeyProvider.FindLicense(p, a, b);
            flag &= (sharedLicenseReloaded != null && sharedLicenseReloaded.m_InstanceInfo == l.m_InstanceInfo && sharedLicenseReloaded._EventInfo == l._EventInfo);
            LicenseData storedLicense = null;
            // The u-key record is rebuilt from a null start, so the check compares only what the
            // stores now hold, not the in-memory l.
            LicenseKeyProvider.PopulateLicense(ref storedLicense, p, u);
            return flag && storedLicense != null && storedLicense.m_InstanceInfo == l.m_InstanceInfo && storedLicense._EventInfo == l._EventInfo;
        }

        /// <summary>
        /// Under the m_CollectionService lock, loads the merged record for this class. When its
        /// Priority() is positive, it sets three monitor services to Running. Any exception ends
        /// the check without reaching the caller.
        /// </summary>
        internal static void CheckEvaluation()
        {
            lock (LicenseKeyProvider.m_CollectionService)
            {
                try
                {
                    LicenseData license = LicenseKeyProvider.GetLicense2(typeof(LicenseKeyProvider));
                    if (license != null && license.Priority() > 0)
                    {
                        IntelliLock.Licensing.EvaluationMonitor.ReadInfo().NewService(IntelliLock.Licensing.LicenseStatus.Running);
                        IntelliLock.Licensing.EvaluationMonitor.ReadInfo().CustomizeService(IntelliLock.Licensing.LicenseStatus.Running);
                        IntelliLock.Licensing.EvaluationMonitor.ReadInfo().LoginService(IntelliLock.Licensing.LicenseStatus.Running);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Its object parameter matches the delegate shape of WaitCallback and TimerCallback. The
        /// catch keeps any exception off the thread that invokes it.
        /// </summary>
        private static void CheckEvaluationQuietly(object l)
        {
            try
            {
                LicenseKeyProvider.CheckEvaluation();
            }
            catch { }
        }

        /// <summary>
        /// Refreshes l from the merged stored record: tokenizerInfo takes the stored _EventInfo,
        /// and a stored _EventInfo of zero also clears l's own _EventInfo. A null l returns before
        /// the lock is taken. A missing stored record or an exception from the lookup leaves l as
        /// it was.
        /// </summary>
        private static void SyncLicenseToken(ref LicenseData l, System.Type p)
        {
            if (l == null)
            {
                return;
            }
            lock (LicenseKeyProvider.m_CollectionService)
            {
                try
                {
                    LicenseData license = LicenseKeyProvider.GetLicense2(p);
                    if (license != null)
                    {
                        l.tokenizerInfo = license._EventInfo;
                        if (license._EventInfo == 0)
                        {
                            l._EventInfo = 0;
                        }
                    }
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Returns the text of the first attribute of exact type p declared on assembly l. An
        /// unrecognised type, an absent attribute (the [0] index throws) or any other exception
        /// yields an empty string.
        /// </summary>
        private string GetAssemblyAttribute(System.Reflection.Assembly l, System.Type p)
        {
            try
            {
                if (p == typeof(System.Reflection.AssemblyCompanyAttribute))
                {
                    return ((System.Reflection.AssemblyCompanyAttribute)l.GetCustomAttributes(p, false)[0]).Company.ToString();
                }
                if (p == typeof(System.Reflection.AssemblyCopyrightAttribute))
                {
                    return ((System.Reflection.AssemblyCopyrightAttribute)l.GetCustomAttributes(p, false)[0]).Copyright.ToString();
                }
                if (p == typeof(System.Reflection.AssemblyDescriptionAttribute))
                {
                    return ((System.Reflection.AssemblyDescriptionAttribute)l.GetCustomAttributes(p, false)[0]).Description.ToString();
                }
                if (p == typeof(System.Reflection.AssemblyProductAttribute))
                {
                    return ((System.Reflection.AssemblyProductAttribute)l.GetCustomAttributes(p, false)[0]).Product.ToString();
                }
                if (p == typeof(System.Reflection.AssemblyTitleAttribute))
                {
                    return ((System.Reflection.AssemblyTitleAttribute)l.GetCustomAttributes(p, false)[0]).Title.ToString();
                }
                if (p == typeof(System.Reflection.AssemblyTrademarkAttribute))
                {
                    return ((System.Reflection.AssemblyTrademarkAttribute)l.GetCustomAttributes(p, false)[0]).Trademark.ToString();
                }
                if (p == typeof(System.Reflection.AssemblyFileVersionAttribute))
                {
                    System.Reflection.AssemblyFileVersionAttribute assemblyFileVersionAttribute = l.GetCustomAttributes(p, false)[0] as System.Reflection.AssemblyFileVersionAttribute;
                    if (assemblyFileVersionAttribute == null)
                    {
                        return this.GetAssemblyAttribute(l, typeof(System.Reflection.AssemblyFileVersionAttribute));
                    }
                    // Two policy-derived substrings are removed from the formatted file version
                    // before it is returned.
                    return assemblyFileVersionAttribute.Version.ToString().Replace(Licensing.LicenseGuard.DecryptPolicyString(5128), "").Replace(Licensing.LicenseGuard.DecryptPolicyString(5136), "");
                } else
                {
                    if (p == typeof(System.Reflection.AssemblyVersionAttribute))
                    {
                        // The assembly version is not read as an attribute. It comes from the
                        // assembly identity through GetName() and gets the same two substrings
                        // removed as the file version.
                        return l.GetName().Version.ToString().Replace(Licensing.LicenseGuard.DecryptPolicyString(5128), "").Replace(Licensing.LicenseGuard.DecryptPolicyString(5136), "");
                    }
                    if (p == typeof(System.Reflection.AssemblyName))
                    {
                        // AssemblyName is accepted as a request key here even though it is not an
                        // attribute type, and returns the simple name.
                        return l.GetName().Name;
                    }
                }
            }
            catch
            {
                return "";
            }
            return "";
        }

        /// <summary>
        /// Only the Windows branch produces output: a MessageBox with no owner window, an empty
        /// caption and type 0. The other branches return without showing anything.
        /// </summary>
        internal static void ShowNativeMessage(string l)
        { 
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                LicenseKeyProvider.MessageBox(IntPtr.Zero, l, "", 0);
                return;
            }   
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                return;
            }
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
              return;
            }
            if (RuntimeInformation.OSDescription.ToLower().Contains(Licensing.LicenseGuard.DecryptPolicyString(5142)))
            {
                return;
            }
        }

        /// <summary>
        /// Searches this assembly's types for one carrying an attribute with a fixed full name, and
        /// invokes a static member on it by a policy-derived name, passing the message. On success
        /// it returns immediately. If no such type exists or the lookup throws, it falls back to
        /// ShowNativeMessage. Exceptions are swallowed at every level, so callers never see a
        /// failure.
        /// </summary>
        internal static void ShowMessage(string message)
        {
            try
            {
                try
                {
                    Type[] types = typeof(LicenseKeyProvider).Assembly.GetTypes();
                    for (int i = 0; i < types.Length; i++)
                    {
                        foreach (object customAttribute in types[i].GetCustomAttributes(false))
                        {
                            // The attribute is matched by its full-name string rather than by
                            // type, so no reference to the attribute's declaring assembly is
                            // needed.
                            if (customAttribute.GetType().FullName == "IntelliLock.DialogBoxAttribute")
                            {
                                types[i].InvokeMember(Licensing.LicenseGuard.DecryptPolicyString(5152), BindingFlags.InvokeMethod, null, null, new object[]
                                {
                                    message
                                });
                                return;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
                try
                {
                    LicenseKeyProvider.ShowNativeMessage(message);
                }
                catch (Exception)
                {
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Caches the path in creatorService, so later calls return it without recomputing. With an
        /// entry assembly, its escaped code base is parsed as a URI. It becomes a local path when
        /// the scheme equals a policy string, and otherwise stays as URI text. Without an entry
        /// assembly, GetModuleFileName with a null module handle fills a 260-character buffer with
        /// the running executable's path. Any escaping exception returns an empty string and leaves
        /// the cache unset, so the next call tries again.
        /// </summary>
        private static string GetExecutablePath()
        {
            try
            {
                if (LicenseKeyProvider.creatorService == null)
                {
                    Assembly entryAssembly = Assembly.GetEntryAssembly();
                    if (entryAssembly == null)
                    {
                        try
                        {
                            StringBuilder stringBuilder = new StringBuilder(260);
                            LicenseKeyProvider.GetModuleFileName(IntPtr.Zero, stringBuilder, stringBuilder.Capacity);
                            LicenseKeyProvider.creatorService = Path.GetFullPath(stringBuilder.ToString());
                        }
                        catch
                        {
                            string escapedCodeBase = entryAssembly.EscapedCodeBase;
                            Uri uri = new Uri(escapedCodeBase);
                            if (uri.Scheme == Licensing.LicenseGuard.DecryptPolicyString(5178))
                            {
                                LicenseKeyProvider.creatorService = LicenseKeyProvider.UriToLocalPath(escapedCodeBase);
                            }
                            else
                            {
                                LicenseKeyProvider.creatorService = uri.ToString();
                            }
                        }
                    }
                    else
                    {
                        string escapedCodeBase2 = entryAssembly.EscapedCodeBase;
                        Uri uri2 = new Uri(escapedCodeBase2);
                        if (uri2.Scheme == Licensing.LicenseGuard.DecryptPolicyString(5178))
                        {
                            LicenseKeyProvider.creatorService = LicenseKeyProvider.UriToLocalPath(escapedCodeBase2);
                        }
                        else
                        {
                            LicenseKeyProvider.creatorService = uri2.ToString();
                        }
                    }
                }
                return LicenseKeyProvider.creatorService;
            }
            catch
            {
                return "";
            }
        }

        internal static string UriToLocalPath(string l)
        {
            Uri uri = new Uri(l);
            return uri.LocalPath + uri.Fragment;
        }

        /// <summary>
        /// Builds six groups of two hash bytes, each formatted with a policy format string. A set
        /// flag hashes a hardware value: b GetBiosAlt, l GetBoardTag, p GetNetworkAddress, u
        /// GetProcessorAlt, a GetMacAddress, c GetSystemUuidAlt. A clear flag hashes the text built
        /// so far and picks different byte positions, so each group still depends on the groups
        /// before it. d reaches only BuildLicenseKey.
        /// </summary>
        internal static string BuildMachineFingerprint(bool l, bool p, bool u, bool a, bool b, bool c, bool d)
        {
            // Off Windows, all seven flags go to BuildLicenseKey, and the m_MapperService lock is
            // not taken.
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return LicenseKeyProvider.BuildLicenseKey(l, p, u, a, b, c, d);
            }
            string result;
            lock (LicenseKeyProvider.m_MapperService)
            {
                string text = "";
                if (b)
                {
                    byte[] array = Licensing.LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(LicenseKeyProvider.GetBiosAlt()));
                    text = array[3].ToString(Licensing.LicenseGuard.DecryptPolicyString(5190));
                    text += array[11].ToString(Licensing.LicenseGuard.DecryptPolicyString(5190));
                    text += Licensing.LicenseGuard.DecryptPolicyString(3194);
                } else
                {
                    // With b clear, the first group is a fixed policy string rather than hash
                    // bytes. When all six flags are clear, no hardware value is read at all.
                    text = Licensing.LicenseGuard.DecryptPolicyString(5198);
                }
                if (l)
                {
                    byte[] array2 = Licensing.LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(LicenseKeyProvider.GetBoardTag()));
                    text += array2[3].ToString(Licensing.LicenseGuard.DecryptPolicyString(5190));
                    text += array2[11].ToString(Licensing.LicenseGuard.DecryptPolicyString(5190));
                    text += Licensing.LicenseGuard.DecryptPolicyString(3194);
                } else
                {
                    // The fallback hashes the accumulated text, so a changed BIOS group also
                    // changes this group even though the board is not read.
                    byte[] array3 = Licensing.LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(text));
                    text += array3[6].ToString(Licensing.LicenseGuard.DecryptPolicyString(5190));
                    text += array3[7].ToString(Licensing.LicenseGuard.DecryptPolicyString(5190));
                    text += Licensing.LicenseGuard.DecryptPolicyString(3194);
                }
                if (p)
                {
                    byte[] array4 = Licensing.LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(LicenseKeyProvider.GetNetworkAddress()));
                    text += array4[3].ToString(Licensing.LicenseGuard.DecryptPolicyString(5190));
                    text += array4[11].ToString(Licensing.LicenseGuard.DecryptPolicyString(5190));
                    text += Licensing.LicenseGuard.DecryptPolicyString(3194);
                } else
                {
                    byte[] array5 = Licensing.LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(text));
                    text += array5[15].ToString(Licensing.LicenseGuard.DecryptPolicyString(5190));
                    text += array5[7].ToString(Licensing.LicenseGuard.DecryptPolicyString(5190));
                    text += Licensing.LicenseGuard.DecryptPolicyString(3194);
                }
                if (u)
                {
                    byte[] array6 = Licensing.LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(LicenseKeyProvider.GetProcessorAlt()));
                    text += array6[3].ToString(Licensing.LicenseGuard.DecryptPolicyString(5190));
                    text += array6[11].ToString(Licensing.LicenseGuard.DecryptPolicyString(5190));
                    text += Licensing.LicenseGuard.DecryptPolicyString(3194);
                } else
                {
                    byte[] array7 = Licensing.LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(text));
                    text += array7[2].ToString(Licensing.LicenseGuard.DecryptPolicyString(5190));
                    text += array7[14].ToString(Licensing.LicenseGuard.DecryptPolicyString(5190));
                    text += Licensing.LicenseGuard.DecryptPolicyString(3194);
                }
                if (a)
                {
                    byte[] array8 = Licensing.LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(LicenseKeyProvider.GetMacAddress()));
                    text += array8[3].ToString(Licensing.LicenseGuard.DecryptPolicyString(5190));
                    text += array8[11].ToString(Licensing.LicenseGuard.DecryptPolicyString(5190));
                    text += Licensing.LicenseGuard.DecryptPolicyString(3194);
                } else
                {
                    byte[] array9 = Licensing.LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(text));
                    text += array9[1].ToString(Licensing.LicenseGuard.DecryptPolicyString(5190));
                    text += array9[9].ToString(Licensing.LicenseGuard.DecryptPolicyString(5190));
                    text += Licensing.LicenseGuard.DecryptPolicyString(3194);
                }
                // The final group adds no separator, so the string ends in the UUID bytes or the
                // fallback bytes.
                if (c)
                {
                    byte[] array10 = Licensing.LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(LicenseKeyProvider.GetSystemUuidAlt()));
                    text += array10[3].ToString(Licensing.LicenseGuard.DecryptPolicyString(5190));
                    text += array10[11].ToString(Licensing.LicenseGuard.DecryptPolicyString(5190));
                } else
                {
                    byte[] array11 = Licensing.LicenseGuard.ComputeHashCompat(Encoding.Unicode.GetBytes(text));
                    text += array11[6].ToString(Licensing.LicenseGuard.DecryptPolicyString(5190));
                    text += array11[8].ToString(Licensing.LicenseGuard.DecryptPolicyString(5190));
                }
                result = text;
            }
            return result;
        }
    }
}
