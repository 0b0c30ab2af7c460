/*
 * Implements the licence provider's helpers for reading machine properties through COM-based WMI
 * and for keeping an online licence alive with periodic server checks. WrapUnmanagedPointer opens
 * a namespace from a raw locator, WmiQuery holds query text, and FeatureEnumerator walks a COM
 * enumerator, wrapping each returned object in a LazyFeatureSet that fetches and caches properties
 * on demand. ActivationClient posts raw bytes over HTTP. LicenseValidator and ProviderRegistry
 * each build a request from a licence id, a fresh nonce, a session GUID and a payload, and refresh
 * a last-success timestamp when the reply echoes the nonce. A timer callback compares that
 * timestamp with a timeout; once it is exceeded, it records status 13, stops the timer and calls
 * HandleExpired, which can show a message, disable the main window and terminate the process.
 */
using IntelliLock.Licensing;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Runtime.Loader;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace Licensing
{
    internal partial class AccountLicenseProvider : LicenseProvider
    {
        internal partial class WmiQuery
        {
            /// <summary>
            /// Calls the fourth entry of the locator's COM vtable as ConnectServer and wraps the
            /// services pointer it returns. The result is null on a negative HRESULT, on a null
            /// services pointer, or on any exception. The finally block releases one reference on
            /// locator in every path, including success, so callers hand over their reference and
            /// must not release it again.
            /// </summary>
            internal static unsafe ComNamespace WrapUnmanagedPointer(nint locator)
            {
                try
                {
                    nint* instance = (nint*)locator.ToPointer();
                    // The object's first word points to its vtable. Offset 3 * pointer size
                    // selects the entry right after the three IUnknown methods, which is byte 24
                    // in a 64-bit process.
                    NativeMethods.ConnectServerDelegate connectServer = Marshal.GetDelegateForFunctionPointer<NativeMethods.ConnectServerDelegate>(Marshal.ReadIntPtr(*instance, sizeof(nint) * 3));
                    // The resource name is passed as a BSTR, so it is allocated with
                    // SysAllocString and freed with SysFreeString once the call returns.
                    nint resource = NativeMethods.SysAllocString(Helpers.AesAlgorithmFactory.DecodeString(11282));
                    // User, password, locale, authority and context are all passed as null
                    // pointers, and the flags argument below is 0.
                    nint user = IntPtr.Zero;
                    nint password = IntPtr.Zero;
                    nint locale = IntPtr.Zero;
                    nint authority = IntPtr.Zero;
                    nint context = IntPtr.Zero;
                    nint services;
                    int result = connectServer(locator, resource, user, password, locale, 0, authority, context, out services);
                    NativeMethods.SysFreeString(resource);
                    // A negative HRESULT means failure. A zero services pointer is also rejected,
                    // so ComNamespace is never built around a null pointer.
                    if (result < 0 || services == IntPtr.Zero)
                    {
                        return null;
                    }
                    return new ComNamespace(services);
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
            /// Keeps the query text and prepends a decoded prefix unless the text already contains
            /// a second decoded marker. Query text that already carries the marker is therefore
            /// never prefixed twice.
            /// </summary>
            public WmiQuery(string query)
            {
                // Both later fields start as empty strings, so the single-argument form leaves
                // them "" rather than null.
                _IdentifierWriter = "";
                m_ConsumerWriter = "";
                _PrototypeWriter = "";
                _IdentifierWriter = query;
                if (!_IdentifierWriter.Contains(Helpers.AesAlgorithmFactory.DecodeString(11266)))
                {
                    _IdentifierWriter = Helpers.AesAlgorithmFactory.DecodeString(11306) + _IdentifierWriter;
                }
            }
            /// <summary>
            /// Chains to the one-argument constructor, so the prefix rule runs before the consumer
            /// is stored.
            /// </summary>
            public WmiQuery(string query, string consumer)
            : this(query)
            {
                m_ConsumerWriter = consumer;
            }
            /// <summary>
            /// Chains through both shorter constructors, so the query and consumer are set exactly
            /// as they would be there.
            /// </summary>
            public WmiQuery(string query, string consumer, string prototype)
            : this(query, consumer)
            {
                _PrototypeWriter = prototype;
            }
        }
        /// <summary>
        /// Property source backed by an in-memory string dictionary, exposing the same indexer
        /// shape as LazyFeatureSet.
        /// </summary>
        internal class SettingsCollection : IFeatureSource
        {
            internal Dictionary<string, string> m_AuthenticationWriter;
            public ComValueWrapper this[string key]
            {
                get
                {
                    string value = "";
                    // Tries an exact, case-sensitive match first. The upper-cased scan below runs
                    // only when this misses.
                    if (m_AuthenticationWriter.TryGetValue(key, out value))
                    {
                        return new ComValueWrapper(value);
                    }
                    // Fallback is a linear scan that compares upper-cased keys. A lookup for
                    // "name" finds an entry stored as "Name", and if several keys differ only in
                    // case, the first one in enumeration order wins. It returns null when nothing
                    // matches.
                    string upperKey = key.ToUpper();
                    foreach (KeyValuePair<string, string> pair in m_AuthenticationWriter)
                    {
                        if (pair.Key.ToUpper() == upperKey)
                        {
                            return new ComValueWrapper(pair.Value);
                        }
                    }
                    return null;
                }
            }
            /// <summary>
            /// Returns the object itself, so callers can reach the indexer through Properties on
            /// either property-source type.
            /// </summary>
            public IFeatureSource Properties
            {
                get
                {
                    return this;
                }
            }
            public SettingsCollection()
            {
                m_AuthenticationWriter = new Dictionary<string, string>();
            }
        }
        /// <summary>
        /// Property source that reads each value from a COM property reader the first time its name
        /// is requested and caches the wrapper. Later reads of the same name return the same
        /// wrapper without touching COM.
        /// </summary>
        internal class LazyFeatureSet : IFeatureSource, IDisposable
        {
            internal Dictionary<string, ComValueWrapper> _PredicateWriter;
            private readonly ComPropertyReader definitionWriter;
            /// <summary>
            /// Set by Dispose. Afterwards, names that are not yet cached resolve to null, while
            /// cached wrappers are still returned.
            /// </summary>
            private bool _ParamWriter;
            public LazyFeatureSet(ComPropertyReader reader)
            {
                _PredicateWriter = new Dictionary<string, ComValueWrapper>();
                definitionWriter = reader;
            }
            public ComValueWrapper this[string name]
            {
                get
                {
                    ComValueWrapper cached = null;
                    if (_PredicateWriter.TryGetValue(name, out cached))
                    {
                        return cached;
                    }
                    object value = LoadDefinition(name);
                    // A null value is returned without being cached, so every later request for
                    // that name queries the reader again.
                    if (value == null)
                    {
                        return null;
                    }
                    cached = new ComValueWrapper(value);
                    // Add runs only after TryGetValue missed, so it cannot hit a duplicate key
                    // unless two threads race on the same name.
                    _PredicateWriter.Add(name, cached);
                    return cached;
                }
            }
            private object LoadDefinition(string name)
            {
                if (_ParamWriter || definitionWriter == null)
                {
                    return null;
                }
                return InvokeDefinition(definitionWriter, name);
            }
            internal static object InvokeDefinition(ComPropertyReader reader, string name)
            {
                return reader.GetPropertyValue(name);
            }
            /// <summary>
            /// Only sets the disposed flag. The finalizer calls the same method, so calling it more
            /// than once is harmless.
            /// </summary>
            public void Dispose()
            {
                if (!_ParamWriter)
                {
                    _ParamWriter = true;
                }
            }
            ~LazyFeatureSet()
            {
                Dispose();
            }
            public IFeatureSource Properties
            {
                get
                {
                    return this;
                }
            }
        }
        /// <summary>
        /// Result set whose objects are already held in a List, so it can be enumerated any number
        /// of times.
        /// </summary>
        internal class FeatureList : WmiResultSet, IEnumerable<IFeatureSource>, IEnumerable
        {
            internal List<IFeatureSource> m_ComposerWriter;
            public IEnumerator<IFeatureSource> GetEnumerator()
            {
                // The List enumerator struct is boxed by the cast and handed out as the interface.
                return (IEnumerator<IFeatureSource>)m_ComposerWriter.GetEnumerator();
            }
            IEnumerator IEnumerable.GetEnumerator()
            {
                return (IEnumerator)m_ComposerWriter.GetEnumerator();
            }
            public FeatureList()
            {
                m_ComposerWriter = new List<IFeatureSource>();
            }
        }
        /// <summary>
        /// Result set that streams objects from a shared COM enumerator instead of holding them in
        /// memory.
        /// </summary>
        internal class FeatureEnumerable : WmiResultSet, IEnumerable<IFeatureSource>, IEnumerable, IDisposable
        {
            internal ComEnumerator _MapperWriter;
            private bool contextWriter;
            public IEnumerator<IFeatureSource> GetEnumerator()
            {
                // Each call builds a new FeatureEnumerator over the same COM enumerator, and that
                // constructor resets it. Starting a second enumeration therefore rewinds any
                // enumeration still in progress.
                return new FeatureEnumerator(_MapperWriter);
            }
            IEnumerator IEnumerable.GetEnumerator()
            {
                return new FeatureEnumerator(_MapperWriter);
            }
            public void Dispose()
            {
                if (!contextWriter)
                {
                    contextWriter = true;
                }
            }
            ~FeatureEnumerable()
            {
                Dispose();
            }
        }
        /// <summary>
        /// Adapts the COM enumerator to IEnumerator, producing one LazyFeatureSet per COM object.
        /// </summary>
        internal class FeatureEnumerator : IEnumerator<IFeatureSource>, IEnumerator, IDisposable
        {
            private readonly ComEnumerator _InterceptorWriter;
            private bool m_MappingWriter;
            private IFeatureSource _TestsWriter;
            internal FeatureEnumerator(ComEnumerator enumerator)
            {
                Current = null;
                _InterceptorWriter = enumerator;
                // A null enumerator is allowed. MoveNext then returns false at once.
                if (enumerator != null)
                {
                    enumerator.Reset();
                }
            }
            public IFeatureSource Current
            {
                get
                {
                    return _TestsWriter;
                }
                private set
                {
                    _TestsWriter = value;
                }
            }
            object IEnumerator.Current
            {
                get
                {
                    return Current;
                }
            }
            /// <summary>
            /// Returns false after Dispose or once NextDefinition yields no reader. Current is not
            /// cleared at the end and keeps the last object returned.
            /// </summary>
            public bool MoveNext()
            {
                if (!m_MappingWriter)
                {
                    ComPropertyReader reader = NextDefinition(_InterceptorWriter);
                    if (reader != null)
                    {
                        Current = new LazyFeatureSet(reader);
                        return true;
                    }
                }
                return false;
            }
            internal static ComPropertyReader NextDefinition(ComEnumerator enumerator)
            {
                if (enumerator == null)
                {
                    return null;
                }
                ComPropertyReader reader = null;
                uint returned;
                // Requests exactly one object per call with a timeout argument of -1. The status
                // result is ignored, so a null reader is the only signal that ends the
                // enumeration.
                enumerator.Next(-1, 1u, out reader, out returned);
                return reader;
            }
            /// <summary>
            /// After Dispose, Reset does nothing and leaves the COM enumerator where it is.
            /// </summary>
            public void Reset()
            {
                if (!m_MappingWriter && _InterceptorWriter != null)
                {
                    _InterceptorWriter.Reset();
                }
            }
            public void Dispose()
            {
                if (!m_MappingWriter)
                {
                    m_MappingWriter = true;
                }
            }
        }
        /// <summary>
        /// Posts byte arrays to one server URL fixed in the constructor.
        /// </summary>
        internal class ActivationClient
        {
            private string recordWriter;
            public ActivationClient(string url)
            {
                recordWriter = string.Empty;
                recordWriter = url;
                // When the URL ends with a decoded suffix, the last five characters are cut off
                // and a second decoded string is appended.
                if (recordWriter.EndsWith(Helpers.AesAlgorithmFactory.DecodeString(11338)))
                {
                    recordWriter = recordWriter.Substring(0, recordWriter.Length - 5) + Helpers.AesAlgorithmFactory.DecodeString(11352);
                }
            }
            /// <summary>
            /// Returns an empty array on any failure, which looks the same as an empty reply.
            /// TrySend reports the failure separately through its return value.
            /// </summary>
            public byte[] Send(byte[] data)
            {
                return PostSafe(recordWriter, data);
            }
            public bool TrySend(byte[] data, out byte[] response)
            {
                try
                {
                    response = Post(recordWriter, data);
                    return true;
                }
                catch
                {
                    response = new byte[0];
                    return false;
                }
            }
            private static byte[] PostSafe(string url, byte[] data)
            {
                try
                {
                    return Post(url, data);
                }
                catch
                {
                    return new byte[0];
                }
            }
            /// <summary>
            /// Creates a new WebClient for each call, adds one header and uploads with a decoded
            /// method name. UploadData throws on network or HTTP errors, and those exceptions reach
            /// the callers' catch blocks.
            /// </summary>
            private static byte[] Post(string url, byte[] data)
            {
                using (WebClient client = new WebClient())
                {
                    client.Headers.Add(Helpers.AesAlgorithmFactory.DecodeString(11366), Helpers.AesAlgorithmFactory.DecodeString(11394));
                    return client.UploadData(new Uri(url), Helpers.AesAlgorithmFactory.DecodeString(11464), data);
                }
            }
        }
        /// <summary>
        /// Runs the provider's timeout handling at most once per process from a timer callback.
        /// </summary>
        private class TimerGuard
        {
            internal static Timer advisorWriter;
            private static bool _RequestWriter;
            private static object classWriter = new object();
            internal static void OnTimerElapsed(object state)
            {
                lock (classWriter)
                {
                    // The lock plus the _RequestWriter flag keep overlapping callbacks from
                    // calling HandleTimeout twice. While _ExporterAccount is false, the callback
                    // does nothing and the timer keeps firing.
                    if (!_RequestWriter && AccountLicenseProvider._ExporterAccount)
                    {
                        _RequestWriter = true;
                        AccountLicenseProvider.HandleTimeout(true);
                        StopTimer();
                    }
                }
            }
            /// <summary>
            /// Disposes the timer and clears the field. This method takes no lock itself, and
            /// calling it again is harmless.
            /// </summary>
            public static void StopTimer()
            {
                if (advisorWriter != null)
                {
                    advisorWriter.Dispose();
                }
                advisorWriter = null;
            }
        }
        /// <summary>
        /// Keeps one online licence alive: it sends requests on a timer and expires the licence
        /// when no valid reply arrives within the timeout.
        /// </summary>
        internal class LicenseValidator
        {
            /// <summary>
            /// Static slot for the current validator, which StopCheck clears.
            /// </summary>
            internal static LicenseValidator m_ModelWriter;
            internal Timer m_ConnectionWriter;
            private ulong m_AnnotationWriter;
            private byte[] merchantWriter;
            private int m_PropertyWriter;
            private string m_ErrorWriter;
            private DateTime m_InfoWriter;
            private Guid m_ParameterWriter;
            private int _DicWriter;
            private DateStampParser mockWriter;
            /// <summary>
            /// Expiry handling. When _ResolverWriter is set, it shows the message; if _ServerTag is
            /// also set, it first may start a reminder timer and disables the main window.
            /// LicenseExpiredCall always runs. When _ServerTag is set, the process is then
            /// terminated with exit code 1, after the message has been shown.
            /// </summary>
            internal static void HandleExpired(DateStampParser license)
            {
                if (license._ResolverWriter)
                {
                    string message = license.schemaWriter;
                    if (license._ServerTag)
                    {
                        if (AccountLicenseProvider._IndexerAccount)
                        {
                            // The reminder timer waits _SpecificationAccount milliseconds first
                            // and then repeats every 0x7530 ms, which is 30 seconds.
                            DelayedNotifier._RoleWriter = new Timer(new TimerCallback(new DelayedNotifier().OnReminder), null, AccountLicenseProvider._SpecificationAccount, 0x7530);
                        }
                        try
                        {
                            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                            {
                                // Disables input to the main window. The call sits inside a try,
                                // so a process without a window or an interop failure does not
                                // stop the steps that follow.
                                EnableWindow(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, false);
                            }
                        }
                        catch
                        {
                        }
                    }
                    ShowMessage(message);
                }
                EvaluationMonitor.LicenseExpiredCall();
                if (license._ServerTag)
                {
                    try
                    {
                        // TerminateProcess ends the process at once with exit code 1, so no code
                        // after this call, including finally blocks or finalizers, gets to run.
                        TerminateProcess(GetCurrentProcess(), 1);
                    }
                    catch
                    {
                    }
                }
            }
            /// <summary>
            /// The last-success time starts at construction, so the first timeout window is
            /// measured from this moment.
            /// </summary>
            public LicenseValidator(ulong licenseId, byte[] payload, Guid sessionId, int timeoutSeconds, string serverUrl, int interval, DateStampParser license)
            {
                m_AnnotationWriter = licenseId;
                merchantWriter = payload;
                m_ParameterWriter = sessionId;
                m_PropertyWriter = timeoutSeconds;
                m_ErrorWriter = serverUrl;
                _DicWriter = interval;
                mockWriter = license;
                m_InfoWriter = DateTime.Now;
            }
            /// <summary>
            /// Change(-1, -1) stops further callbacks before the timer is disposed. The static slot
            /// is cleared even when no timer was set.
            /// </summary>
            public void StopCheck()
            {
                if (m_ConnectionWriter != null)
                {
                    try
                    {
                        m_ConnectionWriter.Change(-1, -1);
                        m_ConnectionWriter.Dispose();
                        m_ConnectionWriter = null;
                    }
                    catch
                    {
                    }
                }
                m_ModelWriter = null;
            }
            /// <summary>
            /// Sends a type-2 request. Byte 0 is the type, bytes 1–8 hold the licence id in
            /// BitConverter order, bytes 9–16 a random nonce, bytes 17–32 the session GUID, and the
            /// payload follows from byte 33. A 10-byte payload gives a 43-byte request. Any
            /// exception is swallowed and leaves the last-success time unchanged.
            /// </summary>
            internal void SendHeartbeat()
            {
                try
                {
                    byte[] idBytes = BitConverter.GetBytes(m_AnnotationWriter);
                    byte[] nonce = new byte[8];
                    RandomNumberGenerator.Fill(nonce);
                    byte[] request = new byte[33 + merchantWriter.Length];
                    request[0] = 2;
                    Array.Copy(idBytes, 0, request, 1, 8);
                    Array.Copy(nonce, 0, request, 9, 8);
                    Array.Copy(m_ParameterWriter.ToByteArray(), 0, request, 17, 16);
                    Array.Copy(merchantWriter, 0, request, 33, merchantWriter.Length);
                    ActivationClient client = new ActivationClient(m_ErrorWriter);
                    byte[] response = client.Send(request);
                    // Replies shorter than 8 bytes are ignored. A reply that fails CBC decryption
                    // with the shared key and IV throws into the empty catch.
                    if (response != null && response.Length >= 8)
                    {
                        byte[] decrypted = new byte[0];
                        SymmetricAlgorithm algorithm = Helpers.AesAlgorithmFactory.Create();
                        algorithm.Mode = CipherMode.CBC;
                        ICryptoTransform decryptor = algorithm.CreateDecryptor(AccountLicenseProvider.bridgeAccount, AccountLicenseProvider.rulesAccount);
                        MemoryStream output = new MemoryStream();
                        CryptoStream cryptoStream = new CryptoStream(output, decryptor, CryptoStreamMode.Write);
                        cryptoStream.Write(response, 0, response.Length);
                        cryptoStream.FlushFinalBlock();
                        decrypted = output.ToArray();
                        output.Close();
                        cryptoStream.Close();
                        // The reply counts only if it decrypts to exactly the 8 nonce bytes.
                        // Because the nonce is new each time, a reply to an earlier request does
                        // not match.
                        if (decrypted != null && decrypted.Length == 8 && BytesEqual(decrypted, nonce, 0, 0, 8))
                        {
                            m_InfoWriter = DateTime.Now;
                        }
                    }
                }
                catch
                {
                }
            }
            /// <summary>
            /// Timer callback. If more than m_PropertyWriter seconds have passed since the last
            /// valid reply, the licence expires; otherwise a type-1 check is sent. With a
            /// 300-second timeout and a last success 301 seconds ago, the expiry branch runs. A
            /// reply received during this call is only seen by the next tick.
            /// </summary>
            internal void OnCheckDue(object state)
            {
                if ((DateTime.Now - m_InfoWriter).TotalSeconds > (double)m_PropertyWriter)
                {
                    // Status 13 goes either into a field on the monitor or, depending on where the
                    // licence is stored (disk or an external assembly), through the matching
                    // update method.
                    if (EvaluationMonitor.AwakeAccount().filterResolver)
                    {
                        EvaluationMonitor.AwakeAccount().m_ParserResolver = (LicenseStatus)13;
                    }
                    else
                    {
                        if (EvaluationMonitor.AwakeAccount().MoveRule() == LicenseLocation.HDD)
                        {
                            EvaluationMonitor.AwakeAccount().CustomizeRule((LicenseStatus)13);
                        }
                        if (EvaluationMonitor.AwakeAccount().MoveRule() == LicenseLocation.ExternalAssembly)
                        {
                            EvaluationMonitor.AwakeAccount().ResolveRule((LicenseStatus)13);
                        }
                    }
                    // The timer is stopped before expiry handling, so a terminating HandleExpired
                    // is not re-entered by another tick.
                    StopCheck();
                    EvaluationMonitor.ServerTimeout();
                    HandleExpired(mockWriter);
                }
                else
                {
                    try
                    {
                        byte[] idBytes = BitConverter.GetBytes(m_AnnotationWriter);
                        byte[] nonce = new byte[8];
                        RandomNumberGenerator.Fill(nonce);
                        byte[] request = new byte[33 + merchantWriter.Length];
                        // Same layout as SendHeartbeat, but with type byte 1.
                        request[0] = 1;
                        Array.Copy(idBytes, 0, request, 1, 8);
                        Array.Copy(nonce, 0, request, 9, 8);
                        Array.Copy(m_ParameterWriter.ToByteArray(), 0, request, 17, 16);
                        Array.Copy(merchantWriter, 0, request, 33, merchantWriter.Length);
                        ActivationClient client = new ActivationClient(m_ErrorWriter);
                        byte[] response = client.Send(request);
                        if (response != null && response.Length >= 8)
                        {
                            byte[] decrypted = new byte[0];
                            SymmetricAlgorithm algorithm = Helpers.AesAlgorithmFactory.Create();
                            algorithm.Mode = CipherMode.CBC;
                            ICryptoTransform decryptor = algorithm.CreateDecryptor(AccountLicenseProvider.bridgeAccount, AccountLicenseProvider.rulesAccount);
                            MemoryStream output = new MemoryStream();
                            CryptoStream cryptoStream = new CryptoStream(output, decryptor, CryptoStreamMode.Write);
                            cryptoStream.Write(response, 0, response.Length);
                            cryptoStream.FlushFinalBlock();
                            decrypted = output.ToArray();
                            output.Close();
                            cryptoStream.Close();
                            if (decrypted != null && decrypted.Length == 8 && BytesEqual(decrypted, nonce, 0, 0, 8))
                            {
                                m_InfoWriter = DateTime.Now;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }
        internal partial class ProviderRegistry
        {
            /// <summary>
            /// Static map of active checkers, keyed by caller-chosen strings. Most static members
            /// lock on it while they iterate or change it.
            /// </summary>
            private static Dictionary<string, ProviderRegistry> _RegWriter;
            internal Timer m_CollectionWriter;
            private ulong _ClientWriter;
            private byte[] m_ConfigurationWriter;
            private int serializerWriter;
            private string m_AdapterWriter;
            private DateTime _WrapperWriter;
            private Guid m_FilterWriter;
            private int parserWriter;
            /// <summary>
            /// Channel that carries requests. When it is null, Notify sends nothing but still runs
            /// the timeout check.
            /// </summary>
            private CryptoChannel singletonWriter;
            private DateStampParser _MethodWriter;
            internal NetworkCredential valueWriter;
            internal string observerWriter;
            internal string _InitializerWriter;
            /// <summary>
            /// When true, Notify returns at once, so neither a request nor a timeout check runs.
            /// </summary>
            private bool m_ServiceWriter;
            private static void HandleExpiredLicense(DateStampParser license)
            {
                LicenseValidator.HandleExpired(license);
            }
            /// <summary>
            /// Stops every entry's timer but keeps the entries in the map.
            /// </summary>
            internal static void StopAll()
            {
                lock (_RegWriter)
                {
                    foreach (KeyValuePair<string, ProviderRegistry> entry in _RegWriter)
                    {
                        entry.Value.StopTimer();
                    }
                }
            }
            internal static void StopOne(string key)
            {
                lock (_RegWriter)
                {
                    if (_RegWriter.ContainsKey(key))
                    {
                        _RegWriter[key].StopTimer();
                    }
                }
            }
            /// <summary>
            /// Reads the count without taking the lock.
            /// </summary>
            internal static int Count()
            {
                return _RegWriter.Count;
            }
            /// <summary>
            /// Calls Shutdown on each entry and then empties the map while holding the lock.
            /// </summary>
            internal static void StopAndClearAll()
            {
                lock (_RegWriter)
                {
                    foreach (KeyValuePair<string, ProviderRegistry> entry in _RegWriter)
                    {
                        entry.Value.Shutdown();
                    }
                    _RegWriter.Clear();
                }
            }
            internal static void Remove(string key)
            {
                lock (_RegWriter)
                {
                    if (_RegWriter.ContainsKey(key))
                    {
                        _RegWriter[key].Shutdown();
                        _RegWriter.Remove(key);
                    }
                }
            }
            internal static void Clear()
            {
                lock (_RegWriter)
                {
                    _RegWriter.Clear();
                }
            }
            /// <summary>
            /// Adds without taking the lock. Dictionary.Add throws if the key is already
            /// registered.
            /// </summary>
            internal static void Register(string key, ProviderRegistry registry)
            {
                _RegWriter.Add(key, registry);
            }
            /// <summary>
            /// Each instance gets a new GUID string that identifies it to
            /// EvaluationMonitor.ServerTimeout when it expires.
            /// </summary>
            internal ProviderRegistry(ulong licenseId, byte[] payload, Guid sessionId, int timeoutSeconds, string serverUrl, int interval, DateStampParser license, CryptoChannel channel)
            {
                _InitializerWriter = Guid.NewGuid().ToString();
                _ClientWriter = licenseId;
                m_ConfigurationWriter = payload;
                m_FilterWriter = sessionId;
                serializerWriter = timeoutSeconds;
                m_AdapterWriter = serverUrl;
                parserWriter = interval;
                _MethodWriter = license;
                singletonWriter = channel;
                _WrapperWriter = DateTime.Now;
            }
            /// <summary>
            /// Stops callbacks with Change(-1, -1), then disposes the timer. A second call finds
            /// the field null and does nothing.
            /// </summary>
            public void StopTimer()
            {
                if (m_CollectionWriter != null)
                {
                    try
                    {
                        m_CollectionWriter.Change(-1, -1);
                        m_CollectionWriter.Dispose();
                        m_CollectionWriter = null;
                    }
                    catch
                    {
                    }
                }
            }
            internal void Shutdown()
            {
            }
            internal void ResetState()
            {
            }
            /// <summary>
            /// Runs Notify for every registered entry while holding the map lock, so Register,
            /// Remove and Clear wait until it finishes.
            /// </summary>
            internal static void NotifyAll(object state)
            {
                lock (_RegWriter)
                {
                    foreach (KeyValuePair<string, ProviderRegistry> entry in _RegWriter)
                    {
                        entry.Value.Notify(state);
                    }
                }
            }
            internal static void NotifyOne(object state, string key)
            {
                lock (_RegWriter)
                {
                    if (_RegWriter.ContainsKey(key))
                    {
                        _RegWriter[key].Notify(state);
                    }
                }
            }
            /// <summary>
            /// One check cycle: send a request over the channel, refresh the last-success time on a
            /// valid reply, then expire the licence if it is overdue.
            /// </summary>
            internal void Notify(object state)
            {
                if (m_ServiceWriter)
                {
                    return;
                }
                if (singletonWriter == null)
                {
                    ResetState();
                }
                if (singletonWriter != null)
                {
                    try
                    {
                        byte[] idBytes = BitConverter.GetBytes(_ClientWriter);
                        byte[] nonce = new byte[8];
                        RandomNumberGenerator.Fill(nonce);
                        byte[] request = new byte[33 + m_ConfigurationWriter.Length];
                        // A boxed true selects request type 2. Any other state, including null,
                        // selects type 1. The layout is the same as in LicenseValidator.
                        if (state is bool && (bool)state)
                        {
                            request[0] = 2;
                        }
                        else
                        {
                            request[0] = 1;
                        }
                        Array.Copy(idBytes, 0, request, 1, 8);
                        Array.Copy(nonce, 0, request, 9, 8);
                        Array.Copy(m_FilterWriter.ToByteArray(), 0, request, 17, 16);
                        Array.Copy(m_ConfigurationWriter, 0, request, 33, m_ConfigurationWriter.Length);
                        byte[] response = singletonWriter.Exchange(request, 13);
                        if (response != null && response.Length >= 8)
                        {
                            byte[] data = response;
                            // The reply must pass LoadWriter. It is then read as an Int32 length,
                            // that many header bytes, and the rest as body. A 48-byte reply whose
                            // length field is 20 gives a 20-byte header and a 24-byte body.
                            if (DateStampParser.LoadWriter(data))
                            {
                                MemoryStream stream = new MemoryStream(data);
                                BinaryReader reader = new BinaryReader(stream);
                                stream.Position = 0L;
                                byte[] header = reader.ReadBytes(reader.ReadInt32());
                                byte[] body = reader.ReadBytes((int)(stream.Length - 4L - header.Length));
                                reader.Close();
                                // BytesEqual is called with offsets 0 and 8 and lengths 8 and 16,
                                // which places the nonce and then the session GUID at the start of
                                // the body. Only when both match is the reply accepted.
                                if (BytesEqual(nonce, body, 0, 0, 8) && BytesEqual(m_FilterWriter.ToByteArray(), body, 0, 8, 16))
                                {
                                    _WrapperWriter = DateTime.Now;
                                }
                            }
                        }
                    }
                    catch
                    {
                        // On any failure, Shutdown and ResetState are each tried in their own try,
                        // so a failure in one does not skip the other or the timeout check below.
                        try
                        {
                            Shutdown();
                        }
                        catch
                        {
                        }
                        try
                        {
                            ResetState();
                        }
                        catch
                        {
                        }
                    }
                }
                // Runs whether or not a request was sent. An entry without a channel therefore
                // expires once serializerWriter seconds pass after construction.
                if ((DateTime.Now - _WrapperWriter).TotalSeconds > (double)serializerWriter)
                {
                    if (EvaluationMonitor.AwakeAccount().filterResolver)
                    {
                        EvaluationMonitor.AwakeAccount().m_ParserResolver = (LicenseStatus)13;
                    }
                    else
                    {
                        if (EvaluationMonitor.AwakeAccount().MoveRule() == LicenseLocation.HDD)
                        {
                            EvaluationMonitor.AwakeAccount().CustomizeRule((LicenseStatus)13);
                        }
                        if (EvaluationMonitor.AwakeAccount().MoveRule() == LicenseLocation.ExternalAssembly)
                        {
                            EvaluationMonitor.AwakeAccount().ResolveRule((LicenseStatus)13);
                        }
                    }
                    StopTimer();
                    // The timeout is reported twice, once with this instance's id and once without
                    // it, before the expiry handling that may end the process.
                    EvaluationMonitor.ServerTimeout(_InitializerWriter);
                    EvaluationMonitor.ServerTimeout();
                    HandleExpiredLicense(_MethodWriter);
                }
            }
        }
    }
}
