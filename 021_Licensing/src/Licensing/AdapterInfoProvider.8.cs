/*
 * Keeps a licence alive by checking in with a server and shuts the application down when those
 * checks stop succeeding. ManagementSearcher obtains a COM services pointer from a locator.
 * ConfigurationLookup, CachingPropertySource, PropertySetCollection, EnumeratedLicenseResult and
 * ProviderEnumerator expose property bags read from dictionaries or provider objects.
 * LicenseChecker and BackgroundLicenseSession run on timers: each builds a packet with a fresh
 * nonce, sends it over HttpTransport or a ChannelSession, and moves a last-success timestamp
 * forward only when the reply echoes that nonce. When the timestamp grows older than the allowed
 * seconds, both mark the licence status as failed, stop their timer and go through HandleExpired.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Licensing
{
    internal partial class AdapterInfoProvider : LicenseProvider
    {
        internal partial class ManagementSearcher
        {
            /// <summary>
            /// Takes ownership of the locator pointer: the finally block releases it on success, on
            /// failure and on exception, so callers must not release it again. Returns null rather
            /// than throwing when anything goes wrong, and on success wraps the services pointer
            /// returned by the connect call.
            /// </summary>
            internal static unsafe ComInterfaceHandle ResolveComInterface(IntPtr locator)
            {
                try
                {
                    // The object pointer is read as a pointer to its vtable pointer, so
                    // dereferencing it once gives the vtable address.
                    var vtable = (IntPtr*)locator.ToPointer();
                    // Reads the fourth vtable entry, the first one after IUnknown's
                    // QueryInterface, AddRef and Release. The offset is three pointer sizes, which
                    // is 24 bytes in a 64-bit process and 12 in a 32-bit one.
                    var connect = Marshal.GetDelegateForFunctionPointer<NativeComMethods.ComCallDelegate>(Marshal.ReadIntPtr(*vtable, sizeof(nint) * 3));
                    // The resource name goes to native code as a BSTR, so it is allocated here and
                    // freed right after the call returns.
                    var resource = NativeComMethods.SysAllocString(StringResources.StringLookup.KqT1ttjTA(11258));
                    var user = IntPtr.Zero;
                    var password = IntPtr.Zero;
                    var locale = IntPtr.Zero;
                    var authority = IntPtr.Zero;
                    var context = IntPtr.Zero;
                    var result = connect(locator, resource, user, password, locale, 0, authority, context, out var services);
                    NativeComMethods.SysFreeString(resource);
                    // A negative return is a failing HRESULT. A null services pointer is also
                    // treated as failure, even when the HRESULT reports success.
                    if (result < 0 || services == IntPtr.Zero)
                    {
                        return null;
                    }
                    return new ComInterfaceHandle(services);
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
            /// Each of the three constructors calls Bootstrapper.SLV0fFIsptsZtjvFft17 in its own
            /// body. Because they chain, the three-argument form runs it three times. Query and
            /// options start as empty strings so that they are never null when a shorter overload
            /// is used.
            /// </summary>
            public ManagementSearcher(string scope)
            {
                Bootstrap.Bootstrapper.SLV0fFIsptsZtjvFft17();
                _TokenizerContainer = string.Empty;
                exporterContainer = string.Empty;
                m_SystemContainer = string.Empty;
                _TokenizerContainer = scope;
                // Prefixes the scope with the string from KqT1ttjTA(11282) only when the scope
                // does not already contain the KqT1ttjTA(11242) string. Passing an
                // already-prefixed scope therefore leaves it unchanged.
                if (!_TokenizerContainer.Contains(StringResources.StringLookup.KqT1ttjTA(11242)))
                {
                    _TokenizerContainer = StringResources.StringLookup.KqT1ttjTA(11282) + _TokenizerContainer;
                }
            }

            /// <summary>
            /// Runs the one-argument constructor first, so the scope is normalized before the query
            /// is stored.
            /// </summary>
            public ManagementSearcher(string scope, string query) : this(scope)
            {
                Bootstrap.Bootstrapper.SLV0fFIsptsZtjvFft17();
                exporterContainer = query;
            }

            /// <summary>
            /// Runs the two-argument chain first, so scope and query are set before the options are
            /// stored.
            /// </summary>
            public ManagementSearcher(string scope, string query, string options) : this(scope, query)
            {
                Bootstrap.Bootstrapper.SLV0fFIsptsZtjvFft17();
                m_SystemContainer = options;
            }

        }

        /// <summary>
        /// A property bag backed by a plain string dictionary that callers fill directly through
        /// utilsContainer. Properties returns the instance itself.
        /// </summary>
        internal class ConfigurationLookup : IPropertyBag
        {
            internal System.Collections.Generic.Dictionary<string, string> utilsContainer;

            public PropertyValue this[string name]
            {
                get
                {
                    // Tries an exact, case-sensitive key match first, which costs one hash lookup.
                    // Only when that misses does it fall back to a linear scan that compares
                    // upper-cased keys.
                    var value = string.Empty;
                    if (utilsContainer.TryGetValue(name, out value))
                    {
                        return new PropertyValue(value);
                    }
                    // ToUpper uses the current culture, so whether two keys match in the fallback
                    // can depend on the thread culture. When several keys differ only by case, the
                    // first one in dictionary enumeration order wins.
                    var upperName = name.ToUpper();
                    foreach (var entry in utilsContainer)
                    {
                        if (entry.Key.ToUpper() == upperName)
                        {
                            return new PropertyValue(entry.Value);
                        }
                    }
                    // No match in either pass yields null rather than an empty PropertyValue, so
                    // callers must check for null.
                    return null;
                }
            }

            public IPropertyBag Properties => this;

            public ConfigurationLookup()
            {
                Bootstrap.Bootstrapper.SLV0fFIsptsZtjvFft17();
                utilsContainer = new System.Collections.Generic.Dictionary<string, string>();
            }

        }

        /// <summary>
        /// Wraps a single IPropertySource and memoizes every value it has already fetched. After
        /// Dispose it stops reading from the source but keeps answering from the cache.
        /// </summary>
        internal class CachingPropertySource : IPropertyBag, IDisposable
        {


            internal System.Collections.Generic.Dictionary<string, PropertyValue> _AuthenticationContainer;

            private readonly IPropertySource _SetterContainer;

            private bool m_RecordContainer;

            public CachingPropertySource(IPropertySource source)
            {
                Bootstrap.Bootstrapper.SLV0fFIsptsZtjvFft17();
                _AuthenticationContainer = new System.Collections.Generic.Dictionary<string, PropertyValue>();
                _SetterContainer = source;
            }

            public PropertyValue this[string name]
            {
                get
                {
                    PropertyValue value = null;
                    // A cache hit skips the source entirely, so each name is fetched from the
                    // source at most once while it keeps returning non-null values.
                    if (_AuthenticationContainer.TryGetValue(name, out value))
                    {
                        return value;
                    }
                    var raw = FetchValue(name);
                    // Null results are not cached. A missing name is therefore asked of the source
                    // again on every access.
                    if (raw == null)
                    {
                        return null;
                    }
                    value = new PropertyValue(raw);
                    // Add cannot collide here for a single caller, because TryGetValue has just
                    // missed. Two threads filling the same name at once could both reach Add, and
                    // the second call would throw.
                    _AuthenticationContainer.Add(name, value);
                    return value;
                }
            }

            private object FetchValue(string name)
            {
                // A disposed instance, or one built with a null source, behaves as if every
                // uncached property were missing.
                if (m_RecordContainer || _SetterContainer == null)
                {
                    return null;
                }
                return ReadFromSource(_SetterContainer, name);
            }

            internal static object ReadFromSource(IPropertySource source, string name)
            {
                return source.GetPropertyValue(name);
            }

            /// <summary>
            /// Dispose only sets the flag, so calling it more than once, or calling it again from
            /// the finalizer, has no further effect.
            /// </summary>
            public void Dispose()
            {
                if (!m_RecordContainer)
                {
                    m_RecordContainer = true;
                }
            }

            ~CachingPropertySource()
            {
                Dispose();
            }

            public IPropertyBag Properties => this;
        }

        /// <summary>
        /// A fixed, list-backed collection of property bags. Both enumerators hand out the list's
        /// own enumerator, so changing dicContainer while enumerating throws.
        /// </summary>
        internal class PropertySetCollection : IEntryCollection, System.Collections.Generic.IEnumerable<IPropertyBag>, System.Collections.IEnumerable
        {


            internal System.Collections.Generic.List<IPropertyBag> dicContainer;

            public System.Collections.Generic.IEnumerator<IPropertyBag> GetEnumerator()
            {
                return dicContainer.GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return dicContainer.GetEnumerator();
            }

            public PropertySetCollection()
            {
                Bootstrap.Bootstrapper.SLV0fFIsptsZtjvFft17();
                dicContainer = new System.Collections.Generic.List<IPropertyBag>();
            }

        }

        /// <summary>
        /// A lazily enumerated result over an IProviderSource. Each GetEnumerator call creates a
        /// ProviderEnumerator, and that constructor calls Reset2 on the shared source. Starting a
        /// second enumeration therefore rewinds the first one, because both read from the same
        /// source.
        /// </summary>
        internal class EnumeratedLicenseResult : IEntryCollection, System.Collections.Generic.IEnumerable<IPropertyBag>, System.Collections.IEnumerable, IDisposable
        {


            internal IProviderSource m_MerchantContainer;

            private bool codeContainer;

            public System.Collections.Generic.IEnumerator<IPropertyBag> GetEnumerator()
            {
                return new ProviderEnumerator(m_MerchantContainer);
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return new ProviderEnumerator(m_MerchantContainer);
            }

            /// <summary>
            /// Dispose only sets a flag. Nothing in this class reads that flag, and GetEnumerator
            /// keeps working afterwards.
            /// </summary>
            public void Dispose()
            {
                if (!codeContainer)
                {
                    codeContainer = true;
                }
            }

            ~EnumeratedLicenseResult()
            {
                Dispose();
            }
            public EnumeratedLicenseResult() { Bootstrap.Bootstrapper.SLV0fFIsptsZtjvFft17(); }

        }

        /// <summary>
        /// Pulls one IPropertySource at a time from the provider source and wraps each in a
        /// CachingPropertySource. Current stays null until the first successful MoveNext.
        /// </summary>
        internal class ProviderEnumerator : System.Collections.Generic.IEnumerator<IPropertyBag>, System.Collections.IEnumerator, IDisposable
        {


            private readonly IProviderSource _RefContainer;

            private bool _AnnotationContainer;

            private IPropertyBag threadContainer;

            internal ProviderEnumerator(IProviderSource source)
            {
                Bootstrap.Bootstrapper.SLV0fFIsptsZtjvFft17();
                Current = null;
                _RefContainer = source;
                if (source != null)
                {
                    // Rewinds the source on construction, so every new enumerator starts from the
                    // first object. A null source is stored as is, and MoveNext then just returns
                    // false.
                    source.Reset2();
                }
            }

            public IPropertyBag Current { get { return threadContainer; } private set { threadContainer = value; } }

            object System.Collections.IEnumerator.Current => Current;

            public bool MoveNext()
            {
                // Once the enumerator is disposed, MoveNext always reports the end, whatever the
                // source still holds.
                if (!_AnnotationContainer)
                {
                    var next = NextProvider(_RefContainer);
                    if (next != null)
                    {
                        // Each step creates a new caching wrapper, so property values cached for
                        // one item are not shared with any other item.
                        Current = new CachingPropertySource(next);
                        return true;
                    }
                }
                return false;
            }

            internal static IPropertySource NextProvider(IProviderSource source)
            {
                if (source == null)
                {
                    return null;
                }
                IPropertySource result = null;
                // Requests one object at a time. The call's return value and the returned count
                // are discarded, so the end of the sequence is detected only by result staying
                // null.
                source.NextObject(-1, 1u, out result, out var returned);
                return result;
            }

            public void Reset()
            {
                // Reset rewinds the shared source and does not clear Current, which keeps the last
                // item until the next MoveNext.
                if (!_AnnotationContainer && _RefContainer != null)
                {
                    _RefContainer.Reset2();
                }
            }
            public void Dispose()
            {
                if (!_AnnotationContainer)
                {
                    _AnnotationContainer = true;
                }
            }
        }

        /// <summary>
        /// Posts raw bytes to a fixed URL. A URL ending in the KqT1ttjTA(11314) string has that
        /// ending rewritten when the transport is constructed.
        /// </summary>
        internal class HttpTransport
        {


            private string customerContainer;

            public HttpTransport(string url)
            {
                Bootstrap.Bootstrapper.SLV0fFIsptsZtjvFft17();
                customerContainer = string.Empty;
                customerContainer = url;
                if (customerContainer.EndsWith(StringResources.StringLookup.KqT1ttjTA(11314)))
                {
                    // Drops the last five characters and appends the KqT1ttjTA(11328) string, so
                    // the match and the cut must cover the same suffix.
                    customerContainer = customerContainer.Substring(0, customerContainer.Length - 5) + StringResources.StringLookup.KqT1ttjTA(11328);
                }
            }

            /// <summary>
            /// Never throws. Any network, HTTP or URI failure comes back as an empty array, which
            /// callers treat like a too-short reply.
            /// </summary>
            public byte[] Send(byte[] data)
            {
                return SendOrEmpty(customerContainer, data);
            }

            /// <summary>
            /// Same upload as Send, but reports failure through the return value, so callers can
            /// tell an empty reply apart from a failed request.
            /// </summary>
            public bool TrySend(byte[] data, out byte[] response)
            {
                try
                {
                    response = UploadRaw(customerContainer, data);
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
                    return UploadRaw(url, data);
                }
                catch
                {
                    return new byte[0];
                }
            }

            private static byte[] UploadRaw(string url, byte[] data)
            {
                // A new WebClient is created and disposed for every request. No connection state
                // is kept between checks.
                using (var client = new System.Net.WebClient())
                {
                    client.Headers.Add(StringResources.StringLookup.KqT1ttjTA(11342), StringResources.StringLookup.KqT1ttjTA(11370));
                    // WebClient throws a WebException for non-success HTTP status codes. The
                    // callers above turn that exception into an empty result.
                    return client.UploadData(new Uri(url), StringResources.StringLookup.KqT1ttjTA(11440), data);
                }
            }

        }
        /// <summary>
        /// Runs a single deferred Initialize(true) from a timer tick and then tears the timer down.
        /// All of its state is static.
        /// </summary>
        private class CheckScheduler
        {


            internal static System.Threading.Timer _GlobalContainer;

            private static bool m_DecoratorContainer = false;

            private static object m_ParamContainer = new object();

            internal static void OnCheckTimer(object state)
            {
                lock (m_ParamContainer)
                {
                    // m_DecoratorContainer is set before Initialize runs, so later or overlapping
                    // ticks skip the work even if Initialize throws. Initialize is therefore
                    // attempted at most once. The outer m_SingletonInterceptor flag must be true
                    // for anything to happen.
                    if (!m_DecoratorContainer && m_SingletonInterceptor)
                    {
                        m_DecoratorContainer = true;
                        Initialize(true);
                        // Called while still holding m_ParamContainer. StopTimer itself takes no
                        // lock.
                        StopTimer();
                    }
                }
            }

            public static void StopTimer()
            {
                // Disposing a null timer is skipped, and the field is cleared either way, so
                // calling this twice is harmless.
                if (_GlobalContainer != null)
                {
                    _GlobalContainer.Dispose();
                }
                _GlobalContainer = null;
            }

            public CheckScheduler() { Bootstrap.Bootstrapper.SLV0fFIsptsZtjvFft17(); }

            static CheckScheduler() { Bootstrap.Bootstrapper.SLV0fFIsptsZtjvFft17(); }

        }

        /// <summary>
        /// Periodic server check for one licence, using HTTP. proxyContainer holds the active
        /// instance, and StopTimer clears it. Validate is the timer callback, and
        /// m_ListenerContainer records the last time the server gave a verified reply.
        /// </summary>
        internal class LicenseChecker
        {
            internal static LicenseChecker proxyContainer;

            internal System.Threading.Timer m_RepositoryContainer;

            private ulong _ModelContainer;

            private byte[] _FilterContainer;

            private int _StubContainer;

            private string m_TestContainer;

            private System.DateTime m_ListenerContainer;

            private Guid _ProcessContainer;

            private int _WatcherContainer;

            private ActivationRequest indexerContainer;

            /// <summary>
            /// m_RegistryBase decides whether the message from m_PropertyContainer is shown.
            /// m_TaskBase decides whether the main window is disabled, a retry timer started and
            /// the process killed. LicenseExpiredCall runs in every case, after any message and
            /// before any termination.
            /// </summary>
            internal static void HandleExpired(ActivationRequest request)
            {
                if (request.m_RegistryBase)
                {
                    var message = request.m_PropertyContainer;
                    if (request.m_TaskBase)
                    {
                        if (m_ReaderInterceptor)
                        {
                            // The retry timer first fires after expressionInterceptor milliseconds
                            // and then every 30000 ms. A new RecheckScheduler instance supplies
                            // the callback.
                            RecheckScheduler._TaskContainer = new System.Threading.Timer(new RecheckScheduler().OnRetryElapsed, null, expressionInterceptor, 30000);
                        }
                        try
                        {
                            // EnableWindow is a Windows API, so it is only called on Windows. Any
                            // failure, such as a process without a main window handle, is
                            // swallowed so that the message and the shutdown still happen.
                            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                            {
                                EnableWindow(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, false);
                            }
                        }
                        catch
                        {
                        }
                    }
                    ShowMessage(message);
                }
                IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
                if (request.m_TaskBase)
                {
                    try
                    {
                        // Exit code 1 marks the abnormal end. Because it comes after the message
                        // call, the message is issued before the process goes away.
                        TerminateProcess(GetCurrentProcess(), 1);
                    }
                    catch
                    {
                    }
                }
            }

            public LicenseChecker(ulong licenseId, byte[] licenseData, Guid sessionId, int timeoutSeconds, string serverUrl, int interval, ActivationRequest request)
            {
                Bootstrap.Bootstrapper.SLV0fFIsptsZtjvFft17();
                _ModelContainer = licenseId;
                _FilterContainer = licenseData;
                _ProcessContainer = sessionId;
                _StubContainer = timeoutSeconds;
                m_TestContainer = serverUrl;
                _WatcherContainer = interval;
                indexerContainer = request;
                // The grace period starts at construction. With timeoutSeconds 300, the first
                // successful reply must arrive within 300 seconds of creating the checker.
                m_ListenerContainer = System.DateTime.Now;
            }

            public void StopTimer()
            {
                if (m_RepositoryContainer != null)
                {
                    try
                    {
                        // Change(-1, -1) stops further callbacks before the timer is disposed. Any
                        // error in this step is ignored so that proxyContainer is still cleared.
                        m_RepositoryContainer.Change(-1, -1);
                        m_RepositoryContainer.Dispose();
                        m_RepositoryContainer = null;
                    }
                    catch
                    {
                    }
                }
                // The static instance is cleared even when no timer was attached.
                proxyContainer = null;
            }

            /// <summary>
            /// Sends the same packet layout as Validate, but with type byte 2. A verified reply
            /// also refreshes the last-success time. Every failure, including network errors and
            /// bad padding, is swallowed.
            /// </summary>
            internal void SendReleaseRequest()
            {
                try
                {
                    byte[] idBytes = BitConverter.GetBytes(
                        _ModelContainer);
                    byte[] nonce = new byte[8];
                    System.Security.Cryptography.RandomNumberGenerator.Fill(nonce);
                    // Packet layout: byte 0 is the type, bytes 1–8 the licence id, bytes 9–16 a
                    // fresh random nonce, bytes 17–32 the session Guid, and licence data from byte
                    // 33 on. With 100 bytes of licence data the packet is 133 bytes.
                    byte[] packet = new byte[33 + _FilterContainer.Length];
                    packet[0] = 2;
                    Array.Copy(idBytes, 0, packet, 1, 8);
                    Array.Copy(nonce, 0, packet, 9, 8);
                    Array.Copy(_ProcessContainer.ToByteArray(), 0, packet, 17, 16);
                    Array.Copy(_FilterContainer, 0, packet, 33, _FilterContainer.Length);
                    HttpTransport transport = new HttpTransport(m_TestContainer);
                    byte[] response = transport.Send(packet);
                    // Replies shorter than 8 bytes, including the empty array HttpTransport
                    // returns on failure, are ignored without an attempt to decrypt them.
                    if (response != null && response.Length >= 8)
                    {
                        byte[] decrypted = new byte[0];
                        System.Security.Cryptography.SymmetricAlgorithm algorithm = StringResources.StringLookup.TyTXRgSF4();
                        algorithm.Mode = System.Security.Cryptography.CipherMode.CBC;
                        System.Security.Cryptography.ICryptoTransform
                        decryptor = algorithm.CreateDecryptor(_ComposerInterceptor, m_ErrorInterceptor);
                        System.IO.MemoryStream buffer = new System.IO.MemoryStream();
                        System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(buffer, decryptor, System.Security.Cryptography.CryptoStreamMode.Write);
                        cryptoStream.Write(response, 0, response.Length);
                        cryptoStream.FlushFinalBlock();
                        decrypted = buffer.ToArray();
                        buffer.Close();
                        cryptoStream.Close();
                        // Only a reply that decrypts to exactly the 8 nonce bytes counts. An old
                        // reply carries a different nonce, so replaying it cannot move the
                        // timestamp forward.
                        if (decrypted != null && decrypted.Length == 8 && BytesEqualAt(decrypted, nonce, 0, 0, 8))
                        {
                            m_ListenerContainer = System.DateTime.Now;
                        }
                    }
                }
                catch
                {
                }
            }

            /// <summary>
            /// Timer callback. The timeout is checked before this tick's request is sent, so a
            /// success in this tick only counts at the next tick. Example: timeoutSeconds 300 and a
            /// last success 301 seconds ago means expiry now, without another attempt.
            /// </summary>
            internal void Validate(object state)
            {
                if ((System.DateTime.Now - m_ListenerContainer).TotalSeconds >
                    _StubContainer)
                {
                    // The failed status is recorded in one of two ways: directly in
                    // m_CandidateImporter when interpreterImporter is set, or otherwise through
                    // the setter matching where the licence was loaded from.
                    if (IntelliLock.Licensing.EvaluationMonitor.CallInterceptor().interpreterImporter)
                    {
                        IntelliLock.Licensing.EvaluationMonitor.CallInterceptor().m_CandidateImporter =
                            IntelliLock.Licensing.LicenseStatus.ServerValidationFailed;
                    }
                    else
                    {
                        if (IntelliLock.Licensing.EvaluationMonitor.CallInterceptor().CompareCreator() == IntelliLock.Licensing.LicenseLocation.HDD)
                        {
                            IntelliLock.Licensing.EvaluationMonitor.CallInterceptor().ComputeCreator(IntelliLock.Licensing.LicenseStatus.ServerValidationFailed);
                        }
                        // CompareCreator is read again here rather than reused from the check
                        // above, so this test sees the state after the HDD branch has run.
                        if (IntelliLock.Licensing.EvaluationMonitor.CallInterceptor().CompareCreator() == IntelliLock.Licensing.LicenseLocation.ExternalAssembly)
                        {
                            IntelliLock.Licensing.EvaluationMonitor.CallInterceptor().ConnectCreator(
                            IntelliLock.Licensing.LicenseStatus.ServerValidationFailed);
                        }
                    }
                    // The timer is stopped before expiry handling, so no further ticks run while
                    // the expiry path shows a message or ends the process.
                    StopTimer();
                    IntelliLock.Licensing.EvaluationMonitor.ServerTimeout();
                    HandleExpired(indexerContainer);
                    return;
                }
                try
                {
                    byte[] idBytes = BitConverter.GetBytes(
                        _ModelContainer);
                    byte[] nonce = new byte[8];
                    System.Security.Cryptography.RandomNumberGenerator.Fill(nonce);
                    byte[] packet = new byte[33 + _FilterContainer.Length];
                    // Type byte 1. SendReleaseRequest builds the same layout with 2.
                    packet[0] = 1;
                    Array.Copy(idBytes, 0, packet, 1, 8);
                    Array.Copy(nonce, 0, packet, 9, 8);
                    Array.Copy(_ProcessContainer.ToByteArray(), 0, packet, 17, 16);
                    Array.Copy(_FilterContainer, 0, packet, 33, _FilterContainer.Length);
                    HttpTransport transport = new HttpTransport(m_TestContainer);
                    byte[] response = transport.Send(packet);
                    if (response != null && response.Length >= 8)
                    {
                        byte[] decrypted = new byte[0];
                        System.Security.Cryptography.SymmetricAlgorithm algorithm = StringResources.StringLookup.TyTXRgSF4();
                        algorithm.Mode = System.Security.Cryptography.CipherMode.CBC;
                        System.Security.Cryptography.ICryptoTransform
                        decryptor = algorithm.CreateDecryptor(_ComposerInterceptor, m_ErrorInterceptor);
                        System.IO.MemoryStream buffer = new System.IO.MemoryStream();
                        System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(buffer, decryptor, System.Security.Cryptography.CryptoStreamMode.Write);
                        cryptoStream.Write(response, 0, response.Length);
                        cryptoStream.FlushFinalBlock();
                        decrypted = buffer.ToArray();
                        buffer.Close();
                        cryptoStream.Close();
                        // The last-success time only moves forward on a verified echo. A failed or
                        // missing reply lets the elapsed time keep growing until the check at the
                        // top fires.
                        if (decrypted != null && decrypted.Length == 8 && BytesEqualAt(decrypted, nonce, 0, 0, 8))
                        {
                            m_ListenerContainer = System.DateTime.Now;
                        }
                    }
                }
                catch
                {
                }
            }

        }

        internal partial class BackgroundLicenseSession
        {


            /// <summary>
            /// Registry of live sessions keyed by string id. Most static helpers below lock on this
            /// dictionary itself while they walk or change it.
            /// </summary>
            private static System.Collections.Generic.Dictionary<string, BackgroundLicenseSession> m_TestsContainer = new System.Collections.Generic.Dictionary<string, BackgroundLicenseSession>();

            internal System.Threading.Timer _RoleContainer;

            private ulong facadeContainer;

            private byte[] definitionContainer;

            private int statusContainer;

            private string exceptionContainer;

            private System.DateTime _CollectionContainer;

            private Guid interpreterContainer;

            private int candidateContainer;

            private ChannelSession m_DispatcherContainer;

            private ActivationRequest _ProducerContainer;

            internal System.Net.NetworkCredential visitorContainer;

            internal string mapperContainer;

            internal string fieldContainer;

            private bool mapContainer;

            private static void HandleExpiry(ActivationRequest request)
            {
                LicenseChecker.HandleExpired(request);
            }

            /// <summary>
            /// Stops every registered session's timer but leaves the sessions registered, so they
            /// can still be notified or removed by id.
            /// </summary>
            internal static void StopAllTimers()
            {
                lock (m_TestsContainer)
                {
                    foreach (System.Collections.Generic.KeyValuePair<string, BackgroundLicenseSession> entry in m_TestsContainer)
                    {
                        entry.Value.StopTimer();
                    }
                    return;
                }
            }

            /// <summary>
            /// An unknown id is ignored, not treated as an error.
            /// </summary>
            internal static void StopSession(string id)
            {
                lock (m_TestsContainer)
                {
                    if (m_TestsContainer.ContainsKey(id))
                    {
                        m_TestsContainer[id].StopTimer();
                    }
                }
            }

            internal static int GetSessionCount()
            {
                return m_TestsContainer.Count;
            }

            /// <summary>
            /// Calls Cleanup on each session before emptying the registry. Clearing after the loop
            /// avoids changing the dictionary while it is being enumerated.
            /// </summary>
            internal static void DisposeAllSessions()
            {
                lock (m_TestsContainer)
                {
                    foreach (System.Collections.Generic.KeyValuePair<string, BackgroundLicenseSession> entry in m_TestsContainer)
                    {
                        entry.Value.Cleanup();
                    }
                    m_TestsContainer.Clear();
                }
            }

            /// <summary>
            /// Cleanup runs before Remove, so the session is finished while it can still be found.
            /// An unknown id does nothing.
            /// </summary>
            internal static void RemoveSession(string id)
            {
                lock (m_TestsContainer)
                {
                    if (m_TestsContainer.ContainsKey(id))
                    {
                        m_TestsContainer[id].Cleanup();
                        m_TestsContainer.Remove(id);
                    }
                }
            }

            /// <summary>
            /// Drops all entries without stopping timers or calling Cleanup on them.
            /// </summary>
            internal static void ClearSessions()
            {
                lock (m_TestsContainer)
                {
                    m_TestsContainer.Clear();
                }
            }

            /// <summary>
            /// Dictionary.Add throws ArgumentException when the id is already registered, so each
            /// id can be registered only once.
            /// </summary>
            internal static void RegisterSession(string id, BackgroundLicenseSession session)
            {
                m_TestsContainer.Add(id, session);
            }

            /// <summary>
            /// fieldContainer gets a fresh Guid string for each instance and is later passed to
            /// ServerTimeout to name this session. The grace period starts at construction.
            /// </summary>
            internal BackgroundLicenseSession(ulong licenseId, byte[] licenseData, Guid sessionId, int timeoutSeconds, string serverUrl, int interval, ActivationRequest request, ChannelSession channel)
            {
                Bootstrap.Bootstrapper.SLV0fFIsptsZtjvFft17();
                fieldContainer = System.Guid.NewGuid().ToString();
                facadeContainer = licenseId;
                definitionContainer = licenseData;
                interpreterContainer = sessionId;
                statusContainer = timeoutSeconds;
                exceptionContainer = serverUrl;
                candidateContainer = interval;
                _ProducerContainer = request;
                m_DispatcherContainer = channel;
                _CollectionContainer = System.DateTime.Now;
            }

            public void StopTimer()
            {
                if (_RoleContainer != null)
                {
                    try
                    {
                        // Same shutdown order as LicenseChecker.StopTimer, but no static instance
                        // is cleared here.
                        _RoleContainer.Change(-1, -1);
                        _RoleContainer.Dispose();
                        _RoleContainer = null;
                    }
                    catch
                    {
                    }
                }
            }

            internal void Cleanup()
            {
            }

            internal void Initialize()
            {
            }

            /// <summary>
            /// Meant to be used as a timer callback. The state object goes unchanged to every
            /// registered session while the registry lock is held, so sessions are notified one
            /// after another.
            /// </summary>
            internal static void NotifyAllSessions(object state)
            {
                lock (m_TestsContainer)
                {
                    foreach (System.Collections.Generic.KeyValuePair<string, BackgroundLicenseSession> entry in m_TestsContainer)
                    {
                        entry.Value.SendNotification(state);
                    }
                    return;
                }
            }

            internal static void NotifySession(object state, string id)
            {
                lock (m_TestsContainer)
                {
                    if (m_TestsContainer.ContainsKey(id))
                    {
                        m_TestsContainer[id].SendNotification(state);
                    }
                }
            }

            internal void SendNotification(object state)
            {
                // When mapContainer is set, both the exchange and the timeout check are skipped,
                // so this session can never expire through this path.
                if (mapContainer)
                {
                    return;
                }

                // A missing channel triggers Initialize, and the channel is checked again
                // afterwards. If it is still null, no request is sent, but the timeout check below
                // still runs.
                if (m_DispatcherContainer == null)
                {
                    Initialize();
                }
                if (m_DispatcherContainer != null)
                {
                    try
                    {
                        byte[] idBytes = BitConverter.GetBytes(
                            facadeContainer);
                        byte[] nonce = new byte[8];
                        System.Security.Cryptography.RandomNumberGenerator.Fill(nonce);
                        byte[] packet = new byte[33 + definitionContainer.Length];
                        // Only a boxed true selects type 2. Null, false or any other state, such
                        // as a timer started with null state, sends type 1.
                        if (state is bool && (bool)state)
                        {
                            packet[0] = 2;
                        }
                        else
                        {
                            packet[0] = 1;
                        }
                        Array.Copy(idBytes, 0, packet, 1, 8);
                        Array.Copy(nonce, 0, packet, 9, 8);
                        Array.Copy(interpreterContainer.ToByteArray(),
                            0, packet, 17, 16);
                        Array.Copy(definitionContainer, 0, packet, 33, definitionContainer.Length);
                        // Goes over the channel instead of HTTP and passes 13 as the second
                        // argument. A null or short reply counts like no reply.
                        byte[] response = m_DispatcherContainer.SendAndReceive(packet, 13);
                        if (response != null && response.Length >= 8)
                        {
                            byte[] reply = response;
                            if (ActivationRequest.ValidateLicense(reply))
                            {
                                System.IO.MemoryStream stream = new System.IO.MemoryStream(reply);
                                System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
                                stream.Position = 0;
                                // The reply is an Int32 length prefix, then that many payload
                                // bytes, then an echo that takes up the rest. Example: a 48-byte
                                // reply with prefix 20 leaves 48 − 4 − 20 = 24 echo bytes.
                                byte[] payload = reader.ReadBytes(reader.ReadInt32());
                                byte[] echo = reader.ReadBytes((int)(stream.Length - 4 - payload.Length));
                                reader.Close();
                                // The echo must hold the 8 nonce bytes at its start and the 16
                                // bytes of this session's Guid from offset 8, so a reply meant for
                                // another session or an earlier request is rejected.
                                if (BytesEqualAt(nonce, echo, 0, 0, 8) &&
                                    BytesEqualAt(interpreterContainer.ToByteArray(), echo, 0, 8, 16))
                                {
                                    _CollectionContainer = System.DateTime.Now;
                                }
                            }
                        }
                    }
                    catch
                    {
                        // Any failure in the exchange rebuilds the channel through Cleanup and
                        // then Initialize. Each step is guarded on its own, so a failing Cleanup
                        // does not prevent Initialize.
                        try { Cleanup(); }
                        catch { }
                        try { Initialize(); }
                        catch { }
                    }
                }
                // Unlike LicenseChecker.Validate, this check runs after the exchange, so a success
                // in this same call counts at once. It also runs when there is no channel at all.
                if ((System.DateTime.Now - _CollectionContainer).TotalSeconds >
                    statusContainer)
                {
                    if (IntelliLock.Licensing.EvaluationMonitor.CallInterceptor().interpreterImporter)
                    {
                        IntelliLock.Licensing.EvaluationMonitor.CallInterceptor().m_CandidateImporter =
                            IntelliLock.Licensing.LicenseStatus.ServerValidationFailed;
                    }
                    else
                    {
                        if (IntelliLock.Licensing.EvaluationMonitor.CallInterceptor().CompareCreator() == IntelliLock.Licensing.LicenseLocation.HDD)
                        {
                            IntelliLock.Licensing.EvaluationMonitor.CallInterceptor().ComputeCreator(IntelliLock.Licensing.LicenseStatus.ServerValidationFailed);
                        }
                        if (IntelliLock.Licensing.EvaluationMonitor.CallInterceptor().CompareCreator() == IntelliLock.Licensing.LicenseLocation.ExternalAssembly)
                        {
                            IntelliLock.Licensing.EvaluationMonitor.CallInterceptor().ConnectCreator(
                            IntelliLock.Licensing.LicenseStatus.ServerValidationFailed);
                        }
                    }
                    StopTimer();
                    // ServerTimeout is reported twice, first with this session's id and then
                    // without arguments. Expiry handling comes last and may end the process.
                    IntelliLock.Licensing.EvaluationMonitor.ServerTimeout(fieldContainer);
                    IntelliLock.Licensing.EvaluationMonitor.ServerTimeout();
                    HandleExpiry(_ProducerContainer);
                    return;
                }
            }

        }
    }
}
