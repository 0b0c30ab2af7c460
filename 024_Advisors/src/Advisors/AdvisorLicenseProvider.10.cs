/*
 * Nested helpers for a license provider. Error records carry a prefixed message. Policy lookups
 * come in two forms: a dictionary with a case-insensitive fallback, and a lazy, cached query
 * against a PolicyAdvisor; sequences pull those advisors one at a time from a PolicySource.
 * LicenseRenewer posts a request carrying a fresh random nonce and refreshes its last-confirmed
 * time only when the decrypted reply passes MatchesAt against that nonce; once the configured
 * timeout passes without confirmation, it runs the expiry path, which can end the process.
 * ActivationLicense keeps a static, lock-guarded registry of sessions that its static methods
 * walk.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using System.Linq;
using System.IO;
using System.Data;
using System.Xml.Serialization;
using System.Security.Principal;
using System.Threading;
using System.Security;
using System.Net;
using log4net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using Microsoft.Win32;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Tellevio.PDF.Models;
using System.ComponentModel.Design.Serialization;
using Tellevio.PDF.Language;
using Tellevio.Base.Settings;
using System.Diagnostics;
using System.Security.Cryptography;

namespace Advisors
{
    internal partial class AdvisorLicenseProvider : LicenseProvider
    {
        internal partial class ErrorInfo
        {
            /// <summary>
            /// Takes ownership of one reference on the COM pointer in locator: the finally block
            /// releases it on every path, so callers must not release it again. It calls the fourth
            /// vtable entry (index 3, just past the three IUnknown methods) as ConnectServer,
            /// passing a looked-up resource string and zero for all credentials, locale, authority,
            /// context and flags. It returns null on a failing HRESULT, a zero services pointer or
            /// any exception, and otherwise wraps the returned pointer.
            /// </summary>
            internal static unsafe LicenseResult TryCreateFromHandle(IntPtr locator)
            {
                try
                {
                    // A COM object's first pointer-sized field holds its vtable address, so
                    // dereferencing once gives the table. The method slot is then read at 3 ×
                    // pointer size.
                    IntPtr* vtable = (IntPtr*)locator.ToPointer();
                    NativeMethods.ConnectServerDelegate connectServer = Marshal.GetDelegateForFunctionPointer<NativeMethods.ConnectServerDelegate>(Marshal.ReadIntPtr(*vtable, sizeof(IntPtr) * 3));
                    IntPtr resource = NativeMethods.SysAllocString(Resources2.StringLookup.GetString(10862));
                    IntPtr user = IntPtr.Zero;
                    IntPtr password = IntPtr.Zero;
                    IntPtr locale = IntPtr.Zero;
                    IntPtr authority = IntPtr.Zero;
                    IntPtr context = IntPtr.Zero;
                    int hr = connectServer(locator, resource, user, password, locale, 0, authority, context, out IntPtr services);
                    // The BSTR is only needed for the call itself, so it is freed before the
                    // result is examined.
                    NativeMethods.SysFreeString(resource);
                    // A negative HRESULT means failure. Success codes such as zero or positive
                    // values still fail here if no services pointer came back.
                    if (hr < 0 || services == IntPtr.Zero)
                    {
                        return null;
                    }
                    return new LicenseResult(services);
                }
                catch
                {
                    return null;
                }
                finally
                {
                    if (locator != IntPtr.Zero)
                    {
                        Marshal.Release(locator);
                    }
                }
            }
            /// <summary>
            /// All three text fields start empty so the later constructors never leave them null.
            /// The message gets a looked-up prefix unless it already contains a second looked-up
            /// marker, so an already-prefixed message is not prefixed twice.
            /// </summary>
            public ErrorInfo(string message)
            {
                CoreRuntime.Bootstrap.Initialize();
                m_GlobalError = "";
                _ProcError = "";
                _MapPolicy = "";
                m_GlobalError = message;
                if (!m_GlobalError.Contains(Resources2.StringLookup.GetString(10846)))
                {
                    m_GlobalError = Resources2.StringLookup.GetString(10886) + m_GlobalError;
                }
            }
            /// <summary>
            /// The prefix logic runs first through this(message); only the details text is added
            /// here.
            /// </summary>
            public ErrorInfo(string message, string details) : this(message)
            {
                CoreRuntime.Bootstrap.Initialize();
                _ProcError = details;
            }
            /// <summary>
            /// Chains through both shorter constructors, so the message prefix and the details are
            /// set before the policy text.
            /// </summary>
            public ErrorInfo(string message, string details, string policy) : this(message, details)
            {
                CoreRuntime.Bootstrap.Initialize();
                _MapPolicy = policy;
            }
        }

        internal class PolicyCollection : IPolicyCollection
        {
            /// <summary>
            /// An exact, case-sensitive key match is tried first. Only then is every entry compared
            /// in upper case. For example, with a key "Serial", a lookup of "SERIAL" misses
            /// TryGetValue but matches in the loop. If several keys differ only by case, the first
            /// in dictionary enumeration order wins. Null means no match. A null name throws from
            /// TryGetValue.
            /// </summary>
            public PolicyValue this[string name]
            {
                get
                {
                    string value = "";
                    if (issuerPolicy.TryGetValue(name, out value))
                    {
                        return new PolicyValue(value);
                    }
                    string upperName = name.ToUpper();
                    foreach (KeyValuePair<string, string> entry in issuerPolicy)
                    {
                        if (entry.Key.ToUpper() == upperName)
                        {
                            return new PolicyValue(entry.Value);
                        }
                    }
                    return null;
                }
            }

            /// <summary>
            /// Returns the collection itself, so callers that go through Properties see the same
            /// indexer.
            /// </summary>
            public IPolicyCollection Properties
            {
                get
                {
                    return this;
                }
            }

            public PolicyCollection()
            {
                CoreRuntime.Bootstrap.Initialize();
                issuerPolicy = new Dictionary<string, string>();
            }
            internal Dictionary<string, string> issuerPolicy;
        }

        /// <summary>
        /// Wraps one PolicyAdvisor and fetches each property on first use, caching non-null results
        /// by name. After Dispose, only names already cached still resolve.
        /// </summary>
        internal class LazyServicePolicy : IPolicyCollection, IDisposable
        {
            internal static object QueryAdvisor(PolicyAdvisor advisor, string name)
            {
                return advisor.GetPropertyValue(name);
            }

            /// <summary>
            /// Disposal only sets a flag. ResolveService checks that flag, so later cache misses
            /// return null instead of querying the advisor.
            /// </summary>
            public void Dispose()
            {
                if (!m_MethodPolicy)
                {
                    m_MethodPolicy = true;
                }
            }

            ~LazyServicePolicy()
            {
                Dispose();
            }

            public IPolicyCollection Properties
            {
                get
                {
                    return this;
                }
            }

            public LazyServicePolicy(PolicyAdvisor advisor)
            {
                CoreRuntime.Bootstrap.Initialize();
                servicePolicy = new Dictionary<string, PolicyValue>();
                m_AdvisorPolicy = advisor;
            }

            /// <summary>
            /// Null results are not cached, so a name the advisor lacks is queried again on every
            /// access. Found values are stored under the exact name given, so lookups that differ
            /// only by case each query separately.
            /// </summary>
            public PolicyValue this[string name]
            {
                get
                {
                    PolicyValue value = null;
                    if (servicePolicy.TryGetValue(name, out value))
                    {
                        return value;
                    }
                    object raw = ResolveService(name);
                    if (raw == null)
                    {
                        return null;
                    }
                    value = new PolicyValue(raw);
                    servicePolicy.Add(name, value);
                    return value;
                }
            }

            private object ResolveService(string name)
            {
                if (m_MethodPolicy || m_AdvisorPolicy == null)
                {
                    return null;
                }
                return QueryAdvisor(m_AdvisorPolicy, name);
            }
            internal Dictionary<string, PolicyValue> servicePolicy;
            private readonly PolicyAdvisor m_AdvisorPolicy;
            private bool m_MethodPolicy;
        }

        /// <summary>
        /// A fixed list of collections. Enumeration goes straight to the underlying List, so
        /// changing proxyPolicy during enumeration throws, as List does.
        /// </summary>
        internal class PolicyList : IPolicySequence, IEnumerable<IPolicyCollection>, IEnumerable
        {
            public IEnumerator<IPolicyCollection> GetEnumerator()
            {
                return proxyPolicy.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return proxyPolicy.GetEnumerator();
            }

            public PolicyList()
            {
                CoreRuntime.Bootstrap.Initialize();
                proxyPolicy = new List<IPolicyCollection>();
            }
            internal List<IPolicyCollection> proxyPolicy;
        }

        /// <summary>
        /// Each GetEnumerator call builds a new PolicyEnumerator over prototypePolicy. The
        /// constructor does not set that field, so it must be assigned first; while it is null,
        /// every enumerator yields nothing.
        /// </summary>
        internal class PolicyEnumerable : IPolicySequence, IEnumerable<IPolicyCollection>, IEnumerable, IDisposable
        {
            public IEnumerator<IPolicyCollection> GetEnumerator()
            {
                return new PolicyEnumerator(prototypePolicy);
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return new PolicyEnumerator(prototypePolicy);
            }

            /// <summary>
            /// Only sets a flag. Enumerators already created are unaffected, and GetEnumerator does
            /// not check it.
            /// </summary>
            public void Dispose()
            {
                if (!getterPolicy)
                {
                    getterPolicy = true;
                }
            }

            ~PolicyEnumerable()
            {
                Dispose();
            }

            public PolicyEnumerable()
            {
                CoreRuntime.Bootstrap.Initialize();
            }
            internal PolicySource prototypePolicy;
            private bool getterPolicy;
        }

        internal class PolicyEnumerator : IEnumerator<IPolicyCollection>, IEnumerator, IDisposable
        {
            /// <summary>
            /// Asks the source for one object with the arguments -1 and 1. The returned count is
            /// discarded, and only the advisor matters. A null source or a null advisor ends the
            /// enumeration.
            /// </summary>
            internal static PolicyAdvisor ReadNextAdvisor(PolicySource source)
            {
                if (source == null)
                {
                    return null;
                }
                PolicyAdvisor advisor = null;
                source.NextObjects(-1, 1u, out advisor, out uint returned);
                return advisor;
            }

            /// <summary>
            /// Each call wraps the next advisor in a new LazyServicePolicy, so properties are
            /// fetched only when read. After Dispose, or once the source returns no advisor, this
            /// returns false and Current keeps its last value.
            /// </summary>
            public bool MoveNext()
            {
                if (!authenticationPolicy)
                {
                    PolicyAdvisor advisor = ReadNextAdvisor(m_SetterPolicy);
                    if (advisor != null)
                    {
                        Current = new LazyServicePolicy(advisor);
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Makes the same ReleaseServices call the constructor makes, and only while not
            /// disposed and a source exists. Current is not cleared.
            /// </summary>
            public void Reset()
            {
                if (!authenticationPolicy && m_SetterPolicy != null)
                {
                    m_SetterPolicy.ReleaseServices();
                }
            }

            public void Dispose()
            {
                if (!authenticationPolicy)
                {
                    authenticationPolicy = true;
                }
            }
            /// <summary>
            /// The source is already given ReleaseServices here, so the first MoveNext reads from
            /// the same state that Reset produces.
            /// </summary>
            internal PolicyEnumerator(PolicySource source)
            {
                CoreRuntime.Bootstrap.Initialize();
                Current = null;
                m_SetterPolicy = source;
                if (source != null)
                {
                    source.ReleaseServices();
                }
            }

            public IPolicyCollection Current
            {
                get
                {
                    return descriptorPolicy;
                }
                private set
                {
                    descriptorPolicy = value;
                }
            }

            object IEnumerator.Current
            {
                get
                {
                    return Current;
                }
            }
            private readonly PolicySource m_SetterPolicy;
            private bool authenticationPolicy;
            private IPolicyCollection descriptorPolicy;
        }

        internal class LicenseKeyReader
        {
            /// <summary>
            /// If the address ends with a looked-up suffix, its last five characters are cut off
            /// and a second looked-up string is appended. Any other address is kept as given.
            /// </summary>
            public LicenseKeyReader(string url)
            {
                CoreRuntime.Bootstrap.Initialize();
                m_CollectionPolicy = string.Empty;
                m_CollectionPolicy = url;
                if (m_CollectionPolicy.EndsWith(Resources2.StringLookup.GetString(10918)))
                {
                    m_CollectionPolicy = m_CollectionPolicy.Substring(0, m_CollectionPolicy.Length - 5) + Resources2.StringLookup.GetString(10932);
                }
            }

            /// <summary>
            /// Any failure yields an empty array, so a failed upload and an empty reply look the
            /// same to callers. Use TrySend when that difference matters.
            /// </summary>
            public byte[] Send(byte[] data)
            {
                return SendOrEmpty(m_CollectionPolicy, data);
            }

            /// <summary>
            /// Reports failure through the return value and still sets response to an empty array,
            /// never null.
            /// </summary>
            public bool TrySend(byte[] data, out byte[] response)
            {
                try
                {
                    response = Upload(m_CollectionPolicy, data);
                    return true;
                }
                catch
                {
                    response = new byte[0];
                    return false;
                }
            }

            private static byte[] SendOrEmpty(string url, byte[] data)
            {
                try
                {
                    return Upload(url, data);
                }
                catch
                {
                    return new byte[0];
                }
            }

            /// <summary>
            /// A new WebClient is created and disposed on each call. It sends one looked-up header
            /// and uses a looked-up HTTP method. Exceptions from the Uri constructor or the upload
            /// reach the caller, and both wrappers above catch them.
            /// </summary>
            private static byte[] Upload(string url, byte[] data)
            {
                byte[] result;
                using (WebClient webClient = new WebClient())
                {
                    webClient.Headers.Add(Resources2.StringLookup.GetString(10946), Resources2.StringLookup.GetString(10974));
                    result = webClient.UploadData(new Uri(url), Resources2.StringLookup.GetString(11044), data);
                }
                return result;
            }
            private string m_CollectionPolicy;
        }

        private class CheckScheduler
        {
            /// <summary>
            /// A timer callback. Under the shared lock it runs Initialize(true) and then stops the
            /// timer. It does this only while _DicPolicy is false and itemAdvisor is true. Setting
            /// _DicPolicy first makes this a one-time action, even if timer ticks overlap.
            /// </summary>
            internal static void OnExpiry(object state)
            {
                lock (m_ItemPolicy)
                {
                    if (!_DicPolicy && itemAdvisor)
                    {
                        _DicPolicy = true;
                        Initialize(true);
                        StopTimer();
                    }
                }
            }

            /// <summary>
            /// Disposes and clears the shared static timer. It takes no lock itself; OnExpiry calls
            /// it while already holding m_ItemPolicy.
            /// </summary>
            public static void StopTimer()
            {
                if (_BasePolicy != null)
                {
                    _BasePolicy.Dispose();
                }
                _BasePolicy = null;
            }

            /// <summary>
            /// Creates the lock object before any callback can run. OnExpiry locks on it, and a
            /// null lock target would throw.
            /// </summary>
            static CheckScheduler()
            {
                CoreRuntime.Bootstrap.Initialize();
                _DicPolicy = false;
                m_ItemPolicy = new object();
            }

            public CheckScheduler()
            {
                CoreRuntime.Bootstrap.Initialize();
            }
            internal static Timer _BasePolicy;
            private static bool _DicPolicy;
            private static object m_ItemPolicy;
        }

        internal class LicenseRenewer
        {
            /// <summary>
            /// The order is: optionally show a message, always report the expiry, then optionally
            /// terminate. With both flags set, an optional repeating reminder is created (first due
            /// after _RoleAdvisor, then every 30000 ms), and on Windows the main window is
            /// disabled. Both happen before the message is shown. The process then exits with code
            /// 1 through TerminateProcess, which skips normal shutdown code. Failures in disabling
            /// the window or terminating are ignored.
            /// </summary>
            internal static void HandleExpiry(LicenseSettings settings)
            {
                if (settings.m_RecordRegistry)
                {
                    string message = settings.m_ResolverRegistry;
                    if (settings.m_ContextRegistry)
                    {
                        if (proccesorAdvisor)
                        {
                            // The reminder timer is stored in a static field so that it remains
                            // referenced after this method returns.
                            ExpirationWatcher.composerPolicy = new Timer(new TimerCallback(new ExpirationWatcher().OnReminder), null, _RoleAdvisor, 30000);
                        }
                        try
                        {
                            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                            {
                                EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
                            }
                        }
                        catch
                        {
                        }
                    }
                    ShowMessage(message);
                }
                IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
                if (settings.m_ContextRegistry)
                {
                    try
                    {
                        TerminateProcess(GetCurrentProcess(), 1);
                    }
                    catch
                    {
                    }
                }
            }

            /// <summary>
            /// The last-confirmed time starts at construction, so the first timeout window is
            /// measured from here rather than from the first successful reply.
            /// </summary>
            public LicenseRenewer(ulong licenseId, byte[] payload, Guid machineId, int timeoutSeconds, string serverUrl, int interval, LicenseSettings settings)
            {
                CoreRuntime.Bootstrap.Initialize();
                _ClassPolicy = licenseId;
                m_AlgoPolicy = payload;
                watcherPolicy = machineId;
                observerPolicy = timeoutSeconds;
                queuePolicy = serverUrl;
                m_ManagerPolicy = interval;
                m_TaskPolicy = settings;
                proccesorPolicy = DateTime.Now;
            }

            /// <summary>
            /// Stops the timer before disposing it, and ignores errors from either step. The static
            /// m_RulesPolicy is cleared unconditionally, even when it refers to another instance.
            /// </summary>
            public void Stop()
            {
                if (_PropertyPolicy != null)
                {
                    try
                    {
                        _PropertyPolicy.Change(Timeout.Infinite, Timeout.Infinite);
                        _PropertyPolicy.Dispose();
                        _PropertyPolicy = null;
                    }
                    catch 
                    {
                    }
                }
                m_RulesPolicy = null;
            }

            /// <summary>
            /// Sends a type-2 request, which is otherwise identical to the one OnCheck sends. A
            /// confirmed reply moves the last-confirmed time forward. Every failure is swallowed
            /// and leaves that time unchanged, including network errors, bad padding and a wrong
            /// length.
            /// </summary>
            internal void SendExpiryNotice()
            {
                try
                {
                    // BitConverter uses the machine's byte order, which is little-endian on the
                    // usual .NET platforms.
                    byte[] idBytes = BitConverter.GetBytes(_ClassPolicy);
                    byte[] nonce = new byte[8];
                    RandomNumberGenerator.Fill(nonce);
                    // The layout is: byte 0 is the type; bytes 1–8 are the license id; bytes 9–16
                    // are the nonce; bytes 17–32 are the Guid; the payload starts at 33. A 10-byte
                    // payload gives 43 bytes.
                    byte[] request = new byte[33 + m_AlgoPolicy.Length];
                    request[0] = 2;
                    Array.Copy(idBytes, 0, request, 1, 8);
                    Array.Copy(nonce, 0, request, 9, 8);
                    Array.Copy(watcherPolicy.ToByteArray(), 0, request, 17, 16);
                    Array.Copy(m_AlgoPolicy, 0, request, 33, m_AlgoPolicy.Length);
                    LicenseKeyReader reader = new LicenseKeyReader(queuePolicy);
                    byte[] response = reader.Send(request);
                    // Shorter replies are skipped without decryption. Send returns an empty array
                    // on failure, so the null check is never the deciding case there.
                    if (response != null && response.Length >= 8)
                    {
                        byte[] plain = new byte[0];
                        SymmetricAlgorithm algorithm = Resources2.StringLookup.CreateAlgorithm();
                        algorithm.Mode = CipherMode.CBC;
                        ICryptoTransform decryptor = algorithm.CreateDecryptor(_PolicyAdvisor, getterAdvisor);
                        MemoryStream stream = new MemoryStream();
                        CryptoStream cryptoStream = new CryptoStream(stream, decryptor, CryptoStreamMode.Write);
                        cryptoStream.Write(response, 0, response.Length);
                        cryptoStream.FlushFinalBlock();
                        plain = stream.ToArray();
                        stream.Close();
                        cryptoStream.Close();
                        // Only a plaintext of exactly 8 bytes that passes MatchesAt against this
                        // call's nonce counts as confirmation. A reply produced for a different
                        // nonce does not count.
                        if (plain != null && plain.Length == 8 && MatchesAt(plain, nonce, 0, 0, 8))
                        {
                            proccesorPolicy = DateTime.Now;
                        }
                    }
                }
                catch
                {
                }
            }

            /// <summary>
            /// A timer callback. If more than timeoutSeconds have passed since the last
            /// confirmation, the license status is set to 13, the timer is stopped, the monitor is
            /// told of the server timeout, and the expiry path runs. For example, with a 300-second
            /// timeout, a check 310 s after confirmation expires, while one at 290 s sends a new
            /// request.
            /// </summary>
            internal void OnCheck(object state)
            {
                if ((DateTime.Now - proccesorPolicy).TotalSeconds > observerPolicy)
                {
                    // Which status field receives the value depends on this flag. Without it, only
                    // the field for the current location is set, and a location that is neither
                    // HDD nor ExternalAssembly changes nothing.
                    if (IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.m_StructGetter)
                    {
                        IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.m_CreatorGetter = (IntelliLock.Licensing.LicenseStatus)13;
                    }
                    else
                    {
                        if (IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseLocation == IntelliLock.Licensing.LicenseLocation.HDD)
                        {
                            IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus_HDD = (IntelliLock.Licensing.LicenseStatus)13;
                        }
                        if (IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseLocation == IntelliLock.Licensing.LicenseLocation.ExternalAssembly)
                        {
                            IntelliLock.Licensing.EvaluationMonitor.CurrentLicense.LicenseStatus_ExternalAssembly = (IntelliLock.Licensing.LicenseStatus)13;
                        }
                    }
                    Stop();
                    IntelliLock.Licensing.EvaluationMonitor.ServerTimeout();
                    HandleExpiry(m_TaskPolicy);
                    // No request is sent once expired, so a late reply cannot revive this
                    // instance.
                    return;
                }
                // The timeout test above runs before this request, so a confirmation received now
                // counts only from the next tick.
                try
                {
                    byte[] idBytes = BitConverter.GetBytes(_ClassPolicy);
                    byte[] nonce = new byte[8];
                    RandomNumberGenerator.Fill(nonce);
                    byte[] request = new byte[33 + m_AlgoPolicy.Length];
                    // Type byte 1 marks a routine check, whereas SendExpiryNotice sends 2. The
                    // layout and the reply check are otherwise the same.
                    request[0] = 1;
                    Array.Copy(idBytes, 0, request, 1, 8);
                    Array.Copy(nonce, 0, request, 9, 8);
                    Array.Copy(watcherPolicy.ToByteArray(), 0, request, 17, 16);
                    Array.Copy(m_AlgoPolicy, 0, request, 33, m_AlgoPolicy.Length);
                    LicenseKeyReader reader = new LicenseKeyReader(queuePolicy);
                    byte[] response = reader.Send(request);
                    if (response != null && response.Length >= 8)
                    {
                        byte[] plain = new byte[0];
                        SymmetricAlgorithm algorithm = Resources2.StringLookup.CreateAlgorithm();
                        algorithm.Mode = CipherMode.CBC;
                        ICryptoTransform decryptor = algorithm.CreateDecryptor(_PolicyAdvisor, getterAdvisor);
                        MemoryStream stream = new MemoryStream();
                        CryptoStream cryptoStream = new CryptoStream(stream, decryptor, CryptoStreamMode.Write);
                        cryptoStream.Write(response, 0, response.Length);
                        cryptoStream.FlushFinalBlock();
                        plain = stream.ToArray();
                        stream.Close();
                        cryptoStream.Close();
                        if (plain != null && plain.Length == 8 && MatchesAt(plain, nonce, 0, 0, 8))
                        {
                            proccesorPolicy = DateTime.Now;
                        }
                    }
                }
                catch
                {
                }
            }
            internal static LicenseRenewer m_RulesPolicy;
            internal Timer _PropertyPolicy;
            private ulong _ClassPolicy;
            private byte[] m_AlgoPolicy;
            private int observerPolicy;
            private string queuePolicy;
            private DateTime proccesorPolicy;
            private Guid watcherPolicy;
            private int m_ManagerPolicy;
            private LicenseSettings m_TaskPolicy;
        }

        internal partial class ActivationLicense
        {
            /// <summary>
            /// Delegates to the renewer's expiry handling with the same settings, including its
            /// possible process termination.
            /// </summary>
            private static void ForwardExpiry(LicenseSettings settings)
            {
                LicenseRenewer.HandleExpiry(settings);
            }

            /// <summary>
            /// Calls Renew on every registered session while holding the registry lock. Renew stops
            /// and disposes each session's own timer.
            /// </summary>
            internal static void RenewAll()
            {
                lock (valuePolicy)
                {
                    foreach (KeyValuePair<string, ActivationLicense> entry in valuePolicy)
                    {
                        entry.Value.Renew();
                    }
                    return;
                }
            }

            internal static void RenewSession(string key)
            {
                lock (valuePolicy)
                {
                    if (valuePolicy.ContainsKey(key))
                    {
                        valuePolicy[key].Renew();
                    }
                }
            }

            /// <summary>
            /// Reads the count without taking the lock, so it can be stale while another thread
            /// registers or removes sessions.
            /// </summary>
            internal static int SessionCount()
            {
                return valuePolicy.Count;
            }

            /// <summary>
            /// Calls Release on every session before emptying the registry. Removal happens after
            /// the loop, because changing the dictionary during foreach would throw.
            /// </summary>
            internal static void DisposeAll()
            {
                lock (valuePolicy)
                {
                    foreach (KeyValuePair<string, ActivationLicense> entry in valuePolicy)
                    {
                        entry.Value.Release();
                    }
                    valuePolicy.Clear();
                }
            }

            /// <summary>
            /// Does nothing for an unknown key. Otherwise it releases the session, then removes it.
            /// </summary>
            internal static void DisposeSession(string key)
            {
                lock (valuePolicy)
                {
                    if (valuePolicy.ContainsKey(key))
                    {
                        valuePolicy[key].Release();
                        valuePolicy.Remove(key);
                    }
                }
            }

            /// <summary>
            /// Empties the registry without calling Release on any session, unlike DisposeAll.
            /// </summary>
            internal static void ClearRegistry()
            {
                lock (valuePolicy)
                {
                    valuePolicy.Clear();
                }
            }

            /// <summary>
            /// Takes no lock, and Dictionary.Add throws ArgumentException for a key already
            /// present, so each key can be registered only once until removed.
            /// </summary>
            internal static void Register(string key, ActivationLicense license)
            {
                valuePolicy.Add(key, license);
            }

            /// <summary>
            /// Each instance gets a fresh Guid string in regPolicy. Its start time is set to the
            /// moment of construction.
            /// </summary>
            internal ActivationLicense(ulong licenseId, byte[] payload, System.Guid machineId, int timeoutSeconds, string serverUrl, int interval, LicenseSettings settings, CipherEngine cipher)
            {
                CoreRuntime.Bootstrap.Initialize();
                regPolicy = Guid.NewGuid().ToString();
                printerPolicy = licenseId;
                tagPolicy = payload;
                m_MessagePolicy = machineId;
                _ConsumerPolicy = timeoutSeconds;
                m_ExceptionPolicy = serverUrl;
                _PoolPolicy = interval;
                m_TokenPolicy = settings;
                m_ConnectionPolicy = cipher;
                m_ExporterPolicy = DateTime.Now;
            }

            /// <summary>
            /// Stops the timer before disposing it and then drops the reference, so a second call
            /// is a no-op. Errors in either step are ignored.
            /// </summary>
            public void Renew()
            {
                if (_TestPolicy != null)
                {
                    try
                    {
                        _TestPolicy.Change(Timeout.Infinite, Timeout.Infinite);
                        _TestPolicy.Dispose();
                        _TestPolicy = null;
                    }
                    catch
                    {
                    }
                }
            }

            internal void Release()
            {
            }

            internal void Flush()
            {
            }

            /// <summary>
            /// Runs CheckLicense for every session while the registry is locked and being
            /// enumerated. CheckLicense must not add or remove sessions, or the enumeration throws.
            /// </summary>
            internal static void CheckAll(object state)
            {
                lock (valuePolicy)
                {
                    foreach (KeyValuePair<string, ActivationLicense> entry in valuePolicy)
                    {
                        entry.Value.CheckLicense(state);
                    }
                    return;
                }
            }

            /// <summary>
            /// Checks only the named session. An unknown key is ignored.
            /// </summary>
            internal static void NotifySession(object state, string key)
            {
                lock (valuePolicy)
                {
                    if (valuePolicy.ContainsKey(key))
                    {
                        valuePolicy[key].CheckLicense(state);
                    }
                }
            }

            internal System.Threading.Timer _TestPolicy;

            private ulong printerPolicy;

            private byte[] tagPolicy;

            private int _ConsumerPolicy;

            private string m_ExceptionPolicy;

            private DateTime m_ExporterPolicy;

            private Guid m_MessagePolicy;

            private int _PoolPolicy;

            private LicenseSettings m_TokenPolicy;

            private CipherEngine m_ConnectionPolicy;

            internal NetworkCredential m_ValPolicy;

            internal string m_MappingPolicy;

            internal string regPolicy;

            /// <summary>
            /// Shared by all instances and keyed by caller-chosen strings. Every method except
            /// Register and SessionCount locks on this dictionary.
            /// </summary>
            private static Dictionary<string, ActivationLicense> valuePolicy = new Dictionary<string, ActivationLicense>();

            private bool _AttributePolicy;
        }
    }
}
