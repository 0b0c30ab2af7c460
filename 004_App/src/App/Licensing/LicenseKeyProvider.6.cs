/*
 * Collects pieces a license provider uses. A builder opens TCP listeners on the local addresses of
 * network interfaces that are up and forwards listener errors, accepted sessions and closed
 * sessions to its handlers. A TcpListener subclass exposes its active flag. A macOS reader gets a
 * hardware serial number through IOKit and CoreFoundation, falls back to an external command, and
 * caches whatever it finds. The file also holds a table of static strings filled at type
 * initialization and a wrapper for raw Windows registry handles. StartListening and ListenOnFamily
 * fill the shared rule list through AddEndpoint, AnyListenerActive and ConnectionCount read it,
 * and StopListeners empties it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Net.NetworkInformation;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Xml.Schema;
using System.ComponentModel;
using System.Net;
using System.Runtime.InteropServices;
using System.Diagnostics;
namespace App.Licensing
{
    internal partial class LicenseKeyProvider : LicenseProvider
    {
        internal partial class ListenerBuilder
        {
            /// <summary>
            /// Builds a list of distinct unicast addresses from interfaces whose status is Up,
            /// sorted by ScoreAddress with the highest first. The list is empty when no interface
            /// is up.
            /// </summary>
            public IEnumerable<IPAddress> GetLocalAddresses()
            {
                var localIPs = new List<IPAddress>();

                var nics = NetworkInterface.GetAllNetworkInterfaces().Where(ni => ni.OperationalStatus == OperationalStatus.Up);
                foreach (var nic in nics)
                {
                    var unicastAddresses = nic.GetIPProperties().UnicastAddresses;
                    foreach (var ip in unicastAddresses)
                    {
                        // IPAddress compares by value, so an address reported by two interfaces is
                        // added only once.
                        if (!localIPs.Contains(ip.Address))
                            localIPs.Add(ip.Address);
                    }
                }

                // OrderByDescending is a stable sort, so addresses with equal scores keep the
                // order in which interfaces were found. ToList hands callers a fixed snapshot.
                return localIPs.OrderByDescending(ScoreAddress).ToList();
            }

            /// <summary>
            /// Tries the same port on every local address. A SocketException from one address only
            /// sets the failure flag, while other exception types reach the caller. Returns this so
            /// calls can be chained.
            /// </summary>
            public ListenerBuilder StartListening(int port, bool allowPartialFailure = true)
            {
                var addresses = GetLocalAddresses();

                bool failed = false;
                foreach (var addr in addresses)
                {
                    try
                    {
                        AddEndpoint(addr, port);
                    }
                    catch (SocketException)
                    {
                        failed = true;
                    }
                }

                // This check runs before the partial-failure test. If every address failed, this
                // exception is thrown whatever allowPartialFailure says.
                if (AnyListenerActive() == false)
                    throw new InvalidOperationException(CryptoHelpers.AlgorithmFactory.KqT1ttjTA(3816));

                // Example: two of three addresses bind and one fails, with the flag false.
                // StopListeners(false) closes the two and clears the list, then the call throws
                // and leaves the builder with no rules.
                if (failed && allowPartialFailure == false)
                {
                    StopListeners(false);
                    throw new InvalidOperationException(CryptoHelpers.AlgorithmFactory.KqT1ttjTA(3816));
                }

                return this;
            }


            /// <summary>
            /// A rule is appended only after its constructor returns. If the constructor throws,
            /// the exception reaches the caller and the list is unchanged.
            /// </summary>
            public ListenerBuilder AddEndpoint(IPAddress address, int port)
            {
                var rule = new ListenerRule(this, address, port);
                m_RulesModel.Add(rule);
                return this;
            }

            /// <summary>
            /// Unlike StartListening, this method catches every exception, never throws, and does
            /// not check whether any listener ended up active. It does nothing when no local
            /// address has the requested family.
            /// </summary>
            public ListenerBuilder ListenOnFamily(int port, AddressFamily family)
            {
                var addressFamilyFilter = family;
                var addresses = GetLocalAddresses().Where(ip => ip.AddressFamily == addressFamilyFilter);
                foreach (var addr in addresses)
                {
                    try
                    {
                        AddEndpoint(addr, port);
                    }
                    catch (Exception ex)
                    {
                        // The text is overwritten on each failure, so only the last failure's text
                        // remains.
                        modelModel = ex.ToString();
                    }
                }
                return this;
            }

            /// <summary>
            /// Returns false for an empty rule list. Returns true as soon as one rule reports an
            /// active listener.
            /// </summary>
            public bool AnyListenerActive()
            {
                return m_RulesModel.Any(rule => rule.lF1V8F017F().IsActive());
            }

            /// <summary>
            /// With closeSessions true, pending sessions are passed to tX0VzB3Ecn before the rules
            /// are shut down. The rule list is cleared only after every listener reports inactive.
            /// </summary>
            public void StopListeners(bool closeSessions)
            {
                if (closeSessions == true)
                {
                    foreach (var rule in m_RulesModel)
                    {
                        // Loops over a copy, so any change the call makes to the pending
                        // collection cannot break the enumeration.
                        foreach (var session in rule.GetPending().ToArray())
                        {
                            session.tX0VzB3Ecn();
                        }
                    }
                }

                // All is used here as a for-each loop. The lambda always returns true, so every
                // rule gets bWRVum0Rsl(true). The polling loop that follows checks every 100 ms
                // and has no timeout.
                m_RulesModel.All(rule =>
                {
                    rule.bWRVum0Rsl(true);
                    return true;
                });
                while (m_RulesModel.Any(rule => rule.lF1V8F017F().IsActive())) Thread.Sleep(100);

                // Clearing only after the wait means rules whose listeners are still active are
                // never dropped from the list.
                m_RulesModel.Clear();
            }

            /// <summary>
            /// Adds up the pending counts of all rules, so it returns 0 when there are no rules.
            /// </summary>
            public int ConnectionCount()
            {
                return m_RulesModel.Sum(rule => rule.GetPendingCount());
            }

            /// <summary>
            /// Each Raise method calls its handler only when one is subscribed and passes the
            /// builder as sender.
            /// </summary>
            internal void RaiseListenerError(ListenerErrorEventArgs args)
            {
                if (_ExceptionModel != null)
                {
                    _ExceptionModel.Invoke(this, args);
                }
            }


            /// <summary>
            /// The rule argument is not passed on. Handlers receive only the session.
            /// </summary>
            internal void RaiseConnectionAccepted(ListenerRule rule, ListenerSession session)
            {
                if (_HelperModel != null)
                {
                    _HelperModel.Invoke(this, session);
                }
            }

            internal void RaiseConnectionClosed(ListenerRule rule, ListenerSession session)
            {
                if (configurationModel != null)
                {
                    configurationModel.Invoke(this, session);
                }
            }

            /// <summary>
            /// Gives the sort key for GetLocalAddresses. A higher value from DbS6EwGwsJ puts the
            /// address earlier.
            /// </summary>
            int ScoreAddress(IPAddress address)
            {
                return DbS6EwGwsJ(address);
            }

        }

        /// <summary>
        /// TcpListener.Active is protected. This subclass makes it readable from outside through
        /// IsActive.
        /// </summary>
        internal class PortProbeListener : TcpListener
        {
            public PortProbeListener(IPEndPoint endpoint) : base(endpoint)
            {
            }

            public PortProbeListener(IPAddress address, int port) : base(address, port)
            {
            }

            public bool IsActive()
            {
                return Active;
            }
        }

        /// <summary>
        /// Uses two pointer-sized fields in location-then-length order to match CoreFoundation's
        /// CFRange of two CFIndex values. It is passed by value to CFStringGetCharacters, so the
        /// field order and sizes must not change.
        /// </summary>
        internal struct CharacterRange
        {
            readonly IntPtr reponseModel;
            readonly IntPtr localModel;

            /// <summary>
            /// On a 64-bit process, ToInt32 throws OverflowException if the stored value does not
            /// fit in an int.
            /// </summary>
            public int Location { get { return reponseModel.ToInt32(); } }

            public int Length()
            {
                return localModel.ToInt32();
            }

            /// <summary>
            /// On a 32-bit process, new IntPtr(long) throws OverflowException for values outside
            /// the int range.
            /// </summary>
            public CharacterRange(long location, long length)
            {
                this.reponseModel = new IntPtr(location);
                this.localModel = new IntPtr(length);
            }
        };


        /// <summary>
        /// Uses native macOS frameworks loaded from their fixed system paths, so these calls work
        /// only on macOS.
        /// </summary>
        internal class MacOsLicenseReader
        {
            const string m_InitializerModel =
            "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";

            const string _MappingModel =
                "/System/Library/Frameworks/IOKit.framework/IOKit";

            /// <summary>
            /// serviceModel records that a lookup was attempted, valueModel caches the result, and
            /// m_GetterModel is the lock that serializes GetSerialNumber.
            /// </summary>
            static bool serviceModel = false;
            static string valueModel = "";
            static object m_GetterModel = new object();

            [DllImport (_MappingModel)]
            static extern uint IOServiceGetMatchingService(uint masterPort, IntPtr matching);

            [DllImport (_MappingModel)]
            static extern IntPtr IOServiceMatching(string s);

            [DllImport (_MappingModel)]
            static extern IntPtr IORegistryEntryCreateCFProperty(uint entry, IntPtr key, IntPtr allocator, uint options);

            [DllImport (_MappingModel)]
            static extern int IOObjectRelease(uint o);

            [DllImport (m_InitializerModel, CharSet = CharSet.Unicode)]
            static extern IntPtr CFStringCreateWithCharacters (IntPtr alloc, string value, int numChars );


            [DllImport (m_InitializerModel, CharSet = CharSet.Unicode)]
            static extern IntPtr CFStringGetCharacters (IntPtr handle, CharacterRange range, IntPtr buffer);

            [DllImport (m_InitializerModel, CharSet = CharSet.Unicode)]
            static extern IntPtr CFStringGetCharactersPtr (IntPtr handle);

            [DllImport (m_InitializerModel)]
            public extern static uint CFGetTypeID (IntPtr handle);

            [DllImport (m_InitializerModel)]
            public extern static uint CFStringGetTypeID ();

            [DllImport (m_InitializerModel, CharSet = CharSet.Unicode)]
            static extern int CFStringGetLength (IntPtr handle);

            /// <summary>
            /// Passing a zero allocator selects the default allocator. value.Length counts UTF-16
            /// units, which matches the Unicode marshaling, and a null value throws
            /// NullReferenceException.
            /// </summary>
            public static IntPtr CreateCFString(string value)
            {
                return CFStringCreateWithCharacters(System.IntPtr.Zero, value, value.Length);
            }


            /// <summary>
            /// Returns null for a zero handle. It first asks CoreFoundation for a direct UTF-16
            /// pointer. If none is available, it copies the characters into len*2 bytes of
            /// unmanaged memory, for example 24 bytes for 12 characters. Needs the unsafe compiler
            /// option.
            /// </summary>
            static unsafe string ReadCFString(IntPtr handle)
            {
                if (handle == System.IntPtr.Zero)
                    return null;

                int len = CFStringGetLength(handle);
                IntPtr s = CFStringGetCharactersPtr(handle);
                IntPtr free = System.IntPtr.Zero;

                if (s == System.IntPtr.Zero) {
                    CharacterRange r = new CharacterRange (0, len);
                    free = Marshal.AllocCoTaskMem (len * 2);
                    CFStringGetCharacters (handle, r, free);
                    s = free;
                }
                // new string copies the characters, so freeing the temporary buffer afterward does
                // not affect the result.
                string p = new string ((char*) s, 0, len);

                if (free != System.IntPtr.Zero)
                    Marshal.FreeCoTaskMem (free);

                return p;
            }

            /// <summary>
            /// Only the first call does any work. It queries the IOKit registry, falls back to
            /// parsing an external command's output, and finally falls back to a fixed string. The
            /// result is cached under the lock.
            /// </summary>
            public static string GetSerialNumber()
            {
                lock (m_GetterModel)
                {
                    // Later callers get the cached value, even when the first call ended with the
                    // fixed fallback string.
                    if (serviceModel == true)
                        return valueModel;

                    // The flag is set before the lookup, so a lookup that throws is never retried.
                    serviceModel = true;

                    try
                    {
                        string serial = string.Empty;
                        // IOServiceGetMatchingService consumes the matching dictionary from
                        // IOServiceMatching and returns 0 when no service matches.
                        uint pltExpertRoot = IOServiceGetMatchingService(0, IOServiceMatching(CryptoHelpers.AlgorithmFactory.KqT1ttjTA(3870)));

                        if (pltExpertRoot != 0)
                        {
                            IntPtr serialNumAsCFString = IORegistryEntryCreateCFProperty(pltExpertRoot, CreateCFString(CryptoHelpers.AlgorithmFactory.KqT1ttjTA(3918)), System.IntPtr.Zero, 0);
                            if (serialNumAsCFString != System.IntPtr.Zero)
                            {
                                serial = ReadCFString(serialNumAsCFString);
                            }
                            // The service object is released whether or not the property was
                            // found.
                            IOObjectRelease(pltExpertRoot);
                        }

                        valueModel = serial;

                        // A null or empty serial is thrown on purpose so control reaches the
                        // fallback in the catch block.
                        if (valueModel == null || valueModel.Length == 0)
                        {
                            throw new Exception();
                        }

                        return serial;
                    }
                    catch
                    {
                        try
                        {
                            // Runs an external program without a window and with all streams
                            // redirected. Standard output is read to the end before standard
                            // error.
                            var process = Process.Start(new System.Diagnostics.ProcessStartInfo(CryptoHelpers.AlgorithmFactory.KqT1ttjTA(3966))
                            {
                                Arguments = CryptoHelpers.AlgorithmFactory.KqT1ttjTA(3974),
                                CreateNoWindow = true,
                                RedirectStandardOutput = true,
                                RedirectStandardError = true,
                                RedirectStandardInput = true,
                                UserName = System.Environment.UserName,
                                UseShellExecute = false
                            });

                            var outpt = process.StandardOutput.ReadToEnd();
                            var err = process.StandardError.ReadToEnd();

                            if (outpt == null)
                                outpt = "";

                            // Only output that contains the same text used as the IOKit property
                            // key counts as a match. The last space-separated token of the whole
                            // output is kept, and quotes and line breaks are trimmed from its
                            // ends. Example: output ending in `= "xyz"\n` yields xyz.
                            if (outpt.IndexOf(CryptoHelpers.AlgorithmFactory.KqT1ttjTA(3918)) >= 0)
                            {
                                valueModel = outpt.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Last().Trim(new char[] { '"', '\r', '\n' });

                                return valueModel;
                            }
                        }
                        catch
                        {

                        }

                        // Reached when the command fails or its output has no match. This fixed
                        // value is then cached for the rest of the process.
                        valueModel = CryptoHelpers.AlgorithmFactory.KqT1ttjTA(4120);

                        return valueModel;
                    }
                }
            }
        }

        /// <summary>
        /// All fields are computed once by the type initializer, in declaration order. If the
        /// helper throws during initialization, a TypeInitializationException makes this class
        /// unusable for the rest of the process.
        /// </summary>
        internal class LicenseKeys
        {
            internal static string m_PageModel = CryptoHelpers.AlgorithmFactory.KqT1ttjTA(4128);
            internal static string messageModel = CryptoHelpers.AlgorithmFactory.KqT1ttjTA(4174);
            internal static string m_DescriptorModel = CryptoHelpers.AlgorithmFactory.KqT1ttjTA(4190);
            internal static string _TagModel = CryptoHelpers.AlgorithmFactory.KqT1ttjTA(4240);
            internal static string _RequestModel = CryptoHelpers.AlgorithmFactory.KqT1ttjTA(4280);
            internal static string baseModel = CryptoHelpers.AlgorithmFactory.KqT1ttjTA(4318);
            internal static string m_InterpreterModel = CryptoHelpers.AlgorithmFactory.KqT1ttjTA(4350);
            internal static string _DicModel = CryptoHelpers.AlgorithmFactory.KqT1ttjTA(4388);
            internal static string m_EventModel = CryptoHelpers.AlgorithmFactory.KqT1ttjTA(4434);
            internal static string m_GlobalModel = CryptoHelpers.AlgorithmFactory.KqT1ttjTA(4476);
            internal static string errorModel = CryptoHelpers.AlgorithmFactory.KqT1ttjTA(4518);
            internal static string _VisitorModel = CryptoHelpers.AlgorithmFactory.KqT1ttjTA(4556);
            internal static string tokenModel = CryptoHelpers.AlgorithmFactory.KqT1ttjTA(4594);
            internal static string m_AnnotationModel = CryptoHelpers.AlgorithmFactory.KqT1ttjTA(4640);
            internal static string _ProccesorModel = CryptoHelpers.AlgorithmFactory.KqT1ttjTA(4674);
            internal static string _CandidateModel = CryptoHelpers.AlgorithmFactory.KqT1ttjTA(4736);
            internal static string _StateModel = CryptoHelpers.AlgorithmFactory.KqT1ttjTA(4768);
            internal static string _ServiceModel = CryptoHelpers.AlgorithmFactory.KqT1ttjTA(4794);
            internal static string m_AttrModel = CryptoHelpers.AlgorithmFactory.KqT1ttjTA(4824);
            internal static string composerModel = CryptoHelpers.AlgorithmFactory.KqT1ttjTA(4848);
            internal static string m_SystemModel = CryptoHelpers.AlgorithmFactory.KqT1ttjTA(4886);
            internal static string m_MapperModel = CryptoHelpers.AlgorithmFactory.KqT1ttjTA(4918);
            internal static string _PoolModel = CryptoHelpers.AlgorithmFactory.KqT1ttjTA(4960);
            internal static string m_StrategyModel = CryptoHelpers.AlgorithmFactory.KqT1ttjTA(4996);
            internal static string m_InstanceModel = CryptoHelpers.AlgorithmFactory.KqT1ttjTA(5034);
            internal static string m_ServerModel = CryptoHelpers.AlgorithmFactory.KqT1ttjTA(5068);
            internal static string _ListModel = CryptoHelpers.AlgorithmFactory.KqT1ttjTA(5104);
            internal static string customerModel = CryptoHelpers.AlgorithmFactory.KqT1ttjTA(5132);
            internal static string merchantModel = CryptoHelpers.AlgorithmFactory.KqT1ttjTA(5138);
            internal static string setterModel = CryptoHelpers.AlgorithmFactory.KqT1ttjTA(5144);
            internal static string m_IteratorModel = CryptoHelpers.AlgorithmFactory.KqT1ttjTA(5150);
            internal static string _AttributeModel = CryptoHelpers.AlgorithmFactory.KqT1ttjTA(2242);
            internal static string _DefinitionModel = CryptoHelpers.AlgorithmFactory.KqT1ttjTA(2248);
            internal static string templateModel = CryptoHelpers.AlgorithmFactory.KqT1ttjTA(5156);
            internal static string _ListenerModel = CryptoHelpers.AlgorithmFactory.KqT1ttjTA(5162);
            internal static string expressionModel = CryptoHelpers.AlgorithmFactory.KqT1ttjTA(5168);
            internal static string m_RoleModel = CryptoHelpers.AlgorithmFactory.KqT1ttjTA(5174);
            internal static string connectionModel = CryptoHelpers.AlgorithmFactory.KqT1ttjTA(5180);
            internal static string consumerModel = CryptoHelpers.AlgorithmFactory.KqT1ttjTA(5186);
            internal static string creatorModel = CryptoHelpers.AlgorithmFactory.KqT1ttjTA(5192);
            internal static string _DatabaseModel = CryptoHelpers.AlgorithmFactory.KqT1ttjTA(5200);
        }

        internal sealed partial class RegistryKeyHandle : IDisposable
        {
            /// <summary>
            /// Holds the raw key handle, the options passed at creation, and whether the handle is
            /// marked as owned.
            /// </summary>
            UIntPtr _ClientModel;
            readonly int m_FilterModel;
            readonly bool _ProcessModel;

            /// <summary>
            /// Unicode marshaling binds these imports to the wide-character registry functions and
            /// passes strings as UTF-16.
            /// </summary>
            [DllImport("advapi32.dll", EntryPoint = "RegOpenKeyEx", CharSet = CharSet.Unicode)]
            static extern uint RegOpenKeyEx(UIntPtr p0, string p1, uint p2, Int32 p3, out UIntPtr p4);

            [DllImport("advapi32.dll", EntryPoint = "RegCreateKeyEx", CharSet = CharSet.Unicode)]
            static extern Int32 RegCreateKeyEx(UIntPtr p0, string p1, UInt32 p2, string p3, UInt32 p4, Int32 p5, IntPtr p6, out UIntPtr p7, out UInt32 p8);

            [DllImport("advapi32.dll", EntryPoint = "RegQueryValueEx", CharSet = CharSet.Unicode)]
            static extern Int32 RegQueryValueEx(UIntPtr p0, string p1, IntPtr p2, out UInt32 p3, IntPtr p4, ref uint p5);

            [DllImport("advapi32.dll", EntryPoint = "RegSetValueEx", CharSet = CharSet.Unicode)]
            static extern Int32 RegSetValueEx(UIntPtr p0, string p1, uint p2, uint p3, IntPtr p4, uint p5);

            [DllImport("advapi32.dll", EntryPoint = "RegCloseKey")]
            static extern Int32 RegCloseKey(UIntPtr key);


            RegistryKeyHandle(UIntPtr handle, int options, bool owned)
            {
                _ClientModel = handle;
                m_FilterModel = options;
                _ProcessModel = owned;
            }

            /// <summary>
            /// Predefined root keys are 32-bit values with the high bit set. Casting to int and
            /// then to ulong sign-extends them on 64-bit, so 0x80000001 becomes 0xFFFFFFFF80000001,
            /// which is how Windows represents these handles. On 32-bit the value is used as is.
            /// The handle is marked as not owned.
            /// </summary>
            internal static RegistryKeyHandle FromHandle(uint key, int dwOptions)
            {
                return new RegistryKeyHandle(UIntPtr.Size == 8 ? new UIntPtr(unchecked((ulong)(int)key)) : new UIntPtr(key), dwOptions, false);
            }

            internal static RegistryKeyHandle CurrentUser()
            {
                // 0x80000001 is the predefined HKEY_CURRENT_USER value.
                var hkcu = 0x80000001u;
                return FromHandle(hkcu, 0);
            }

            internal static RegistryKeyHandle DefaultRoot()
            {
                // Uses m_PrototypeSerializer as the root handle value, with options 0, through the
                // same sign-extension as CurrentUser.
                return FromHandle(m_PrototypeSerializer, 0);
            }

        }
    }
}
