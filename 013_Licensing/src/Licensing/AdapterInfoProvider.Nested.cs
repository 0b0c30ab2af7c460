/*
 * Nested helper types for the license provider: property catalogs over license sources,
 * enumerators that walk a license store, and timers that repeatedly confirm a license or
 * activation with a server and shut the application down when confirmation stops. A
 * LicenseEnumerator pulls one LicenseSource at a time from a LicenseStore and wraps each in a
 * LicenseBridgeCache, which looks up and caches property values on demand. ActiveLicense and
 * ActiveActivation send a request of a random nonce plus identifying bytes, and accept only a
 * reply that echoes that nonce. Each accepted reply moves a "last confirmed" timestamp forward.
 * Once that timestamp is older than the configured timeout, the status is marked
 * ServerValidationFailed and ActiveLicense.HandleExpiration runs. ActiveActivation instances live
 * in a static registry guarded by locking on the dictionary itself.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Security.Cryptography;
using System.Collections;
using Microsoft.Win32;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Net;
using System.Security;
using System.Threading;
using ResourceLookup;

namespace Licensing
{
    internal partial class AdapterInfoProvider : System.ComponentModel.LicenseProvider
    {
        internal partial class ServerEndpoint
        {
            /// <summary>
            /// Stores the address and, when it does not contain the resource string looked up by
            /// GetString2(2046), prefixes it with another resource string, so a bare address gets a
            /// fixed leading part added. The other two fields start empty and are filled only by
            /// the chained overloads below.
            /// </summary>
            public ServerEndpoint(string address)
            {
                m_PrototypeIterator = "";
                _CallbackIterator = "";
                poolIterator = "";

                m_PrototypeIterator = address;

                if (!m_PrototypeIterator.Contains(AesFactory.GetString2(2046)))
                {
                    m_PrototypeIterator = AesFactory.GetString2(13098) + m_PrototypeIterator;
                }
            }

            /// <summary>
            /// Chains to the address constructor first, so the prefix rule runs before the callback
            /// is stored.
            /// </summary>
            public ServerEndpoint(string address, string callback) : this(address)
            {
                _CallbackIterator = callback;
            }

            /// <summary>
            /// Chains through both shorter constructors, so address normalisation and the callback
            /// assignment happen before the pool value is set.
            /// </summary>
            public ServerEndpoint(string address, string callback, string pool) : this(address, callback)
            {
                poolIterator = pool;
            }
        }

        /// <summary>
        /// String-to-string property catalog backed by a plain dictionary that callers fill
        /// directly through the internal field.
        /// </summary>
        internal class SettingsCollection : ILicenseCatalog
        {
            internal Dictionary<string, string> _HelperIterator;

            /// <summary>
            /// Tries an exact key match first, then falls back to a linear scan comparing
            /// upper-cased keys, so "Name" finds "NAME". If several keys differ only by case, the
            /// first one the dictionary enumerates wins. It returns null when nothing matches, and
            /// every hit creates a new LicenseEntry.
            /// </summary>
            public LicenseEntry this[string name]
            {
                get
                {
                    string value = "";
                    if (_HelperIterator.TryGetValue(name, out value))
                    {
                        return new LicenseEntry(value);
                    }

                    // The upper-cased name is computed once here rather than inside the loop; each
                    // key is still upper-cased per comparison.
                    string upperName = name.ToUpper();
                    foreach (KeyValuePair<string, string> pair in _HelperIterator)
                    {
                        if (pair.Key.ToUpper() == upperName)
                        {
                            return new LicenseEntry(pair.Value);
                        }
                    }

                    return null;
                }
            }

            public ILicenseCatalog Properties
            {
                get
                {
                    return this;
                }
            }

            public SettingsCollection()
            {
                _HelperIterator = new Dictionary<string, string>();
            }
        }

        /// <summary>
        /// Lazy, caching property catalog over a single LicenseSource. Values are fetched from the
        /// source the first time a name is asked for and then kept in the dictionary for later
        /// lookups.
        /// </summary>
        internal class LicenseBridgeCache : ILicenseCatalog, IDisposable
        {
            internal Dictionary<string, LicenseEntry> specificationIterator;
            private readonly LicenseSource bridgeIterator;
            private bool m_ConfigurationIterator;

            public LicenseBridgeCache(LicenseSource source)
            {
                specificationIterator = new Dictionary<string, LicenseEntry>();
                bridgeIterator = source;
            }

            /// <summary>
            /// Cached entries are returned directly. Otherwise the value is resolved from the
            /// source, and only non-null results are cached. A name the source does not know is
            /// therefore asked for again on every lookup, and adding an already-present name cannot
            /// happen because the cache check comes first.
            /// </summary>
            public LicenseEntry this[string name]
            {
                get
                {
                    LicenseEntry entry = null;
                    if (specificationIterator.TryGetValue(name, out entry))
                    {
                        return entry;
                    }

                    object value = ResolveValue(name);
                    if (value == null)
                    {
                        return null;
                    }

                    entry = new LicenseEntry(value);
                    specificationIterator.Add(name, entry);
                    return entry;
                }
            }

            /// <summary>
            /// Returns null once Dispose has set the flag or when there is no source. After
            /// disposal, names cached earlier still resolve through the indexer, but new ones do
            /// not.
            /// </summary>
            private object ResolveValue(string name)
            {
                if (m_ConfigurationIterator || bridgeIterator == null)
                {
                    return null;
                }

                return FetchValue(bridgeIterator, name);
            }

            /// <summary>
            /// Static so the source call can be made without an instance; it simply forwards the
            /// name to GetProperty.
            /// </summary>
            internal static object FetchValue(LicenseSource source, string name)
            {
                return source.GetProperty(name);
            }

            /// <summary>
            /// Disposal only raises the flag that blocks further source lookups; the source itself
            /// and the cached entries are left as they are.
            /// </summary>
            public void Dispose()
            {
                if (!m_ConfigurationIterator)
                {
                    m_ConfigurationIterator = true;
                }
            }

            /// <summary>
            /// The finalizer runs the same flag-setting Dispose, so it has no effect beyond that
            /// flag.
            /// </summary>
            ~LicenseBridgeCache()
            {
                Dispose();
            }

            public ILicenseCatalog Properties
            {
                get
                {
                    return this;
                }
            }
        }

        /// <summary>
        /// Enumerable view over an in-memory list of catalogs, filled through the internal field.
        /// </summary>
        internal class ProviderList : IProviderCollection, IEnumerable<ILicenseCatalog>, IEnumerable
        {
            internal List<ILicenseCatalog> m_ProccesorIterator;

            public IEnumerator<ILicenseCatalog> GetEnumerator()
            {
                // List<T>.Enumerator is a struct, so this cast boxes it. Changing the list while
                // an enumeration is running makes the enumerator throw, as List<T> does.
                return (IEnumerator<ILicenseCatalog>)m_ProccesorIterator.GetEnumerator();
            }

            IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return (IEnumerator)m_ProccesorIterator.GetEnumerator();
            }

            public ProviderList()
            {
                m_ProccesorIterator = new List<ILicenseCatalog>();
            }
        }

        /// <summary>
        /// Enumerable over a LicenseStore. Each call to GetEnumerator builds a fresh
        /// LicenseEnumerator on the same store.
        /// </summary>
        internal class LicenseEnumerable : IProviderCollection, IEnumerable<ILicenseCatalog>, IEnumerable, IDisposable
        {
            internal LicenseStore codeIterator;
            private bool m_PropertyIterator;

            public IEnumerator<ILicenseCatalog> GetEnumerator()
            {
                // The new enumerator rewinds the shared store in its constructor. Starting a
                // second enumeration therefore resets the position of any enumeration still in
                // progress over the same store.
                return new LicenseEnumerator(codeIterator);
            }

            IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return new LicenseEnumerator(codeIterator);
            }

            /// <summary>
            /// Only sets a flag; the store is not released here.
            /// </summary>
            public void Dispose()
            {
                if (!m_PropertyIterator)
                {
                    m_PropertyIterator = true;
                }
            }

            ~LicenseEnumerable()
            {
                Dispose();
            }

            public LicenseEnumerable()
            {
            }
        }

        /// <summary>
        /// Forward-only enumerator that takes sources from a LicenseStore one at a time and
        /// presents each as a LicenseBridgeCache.
        /// </summary>
        internal class LicenseEnumerator : IEnumerator<ILicenseCatalog>, IEnumerator, IDisposable
        {
            private readonly LicenseStore m_FacadeIterator;
            private bool strategyIterator;
            private ILicenseCatalog _ConfigIterator;

            /// <summary>
            /// Current starts as null. The store is rewound immediately (a null store is
            /// tolerated), so enumeration always begins from the store's start.
            /// </summary>
            internal LicenseEnumerator(LicenseStore store)
            {
                Current = null;
                m_FacadeIterator = store;
                store?.Reset2();
            }

            public ILicenseCatalog Current
            {
                get
                {
                    return _ConfigIterator;
                }
                private set
                {
                    _ConfigIterator = value;
                }
            }

            object System.Collections.IEnumerator.Current
            {
                get
                {
                    return Current;
                }
            }

            /// <summary>
            /// Returns false once disposed or when the store yields no further source. Each
            /// successful step wraps the source in a new LicenseBridgeCache, so values cached for
            /// one item are not shared with the next.
            /// </summary>
            public bool MoveNext()
            {
                if (!strategyIterator)
                {
                    LicenseSource source = GetNextSource(m_FacadeIterator);
                    if (source != null)
                    {
                        Current = new LicenseBridgeCache(source);
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Requests a single source per call. The fetched count is not inspected; the end of
            /// the store is detected only by the returned source being null. A null store behaves
            /// as an empty one.
            /// </summary>
            internal static LicenseSource GetNextSource(LicenseStore store)
            {
                if (store == null)
                {
                    return null;
                }

                LicenseSource source = null;
                uint fetched;

                store.Next(-1, 1, out source, out fetched);

                return source;
            }

            /// <summary>
            /// Rewinds the underlying store unless disposed, so the next MoveNext starts again from
            /// the first source.
            /// </summary>
            public void Reset()
            {
                if (!strategyIterator && m_FacadeIterator != null)
                {
                    m_FacadeIterator.Reset2();
                }
            }

            /// <summary>
            /// After this, MoveNext always returns false and Reset does nothing.
            /// </summary>
            public void Dispose()
            {
                if (!strategyIterator)
                {
                    strategyIterator = true;
                }
            }
        }

        /// <summary>
        /// Holds a single static timer and runs its one-shot evaluation callback.
        /// </summary>
        private class EvaluationTimerHolder
        {
            internal static Timer pageIterator;
            private static bool m_ConnectionIterator;
            private static object rulesIterator;

            /// <summary>
            /// The lock plus the flag make the callback's action happen at most once, even if timer
            /// callbacks overlap on thread-pool threads. It acts only while the outer m_MapperUtils
            /// is true. It then calls gMvQlaXvHe(true) and disposes the timer so no further ticks
            /// arrive.
            /// </summary>
            internal static void OnEvaluationTimer(object state)
            {
                lock (rulesIterator)
                {
                    if (!m_ConnectionIterator && m_MapperUtils)
                    {
                        m_ConnectionIterator = true;
                        gMvQlaXvHe(true);
                        DisposeTimer();
                    }
                }
            }

            /// <summary>
            /// Safe to call repeatedly: the field is nulled whether or not a timer existed.
            /// </summary>
            public static void DisposeTimer()
            {
                if (pageIterator != null)
                {
                    pageIterator.Dispose();
                }

                pageIterator = null;
            }

            public EvaluationTimerHolder()
            {
            }

            /// <summary>
            /// Creates the lock object before any callback can run, since lock on a null object
            /// would throw.
            /// </summary>
            static EvaluationTimerHolder()
            {
                m_ConnectionIterator = false;
                rulesIterator = new object();
            }
        }

        /// <summary>
        /// Periodic server check for a single license. The static field holds the current instance,
        /// and StopTimer clears it.
        /// </summary>
        internal class ActiveLicense
        {
            internal static ActiveLicense tagIterator;
            internal Timer m_AttrIterator;
            private ulong listIterator;
            private byte[] _AdvisorIterator;
            private int _CollectionIterator;
            private string threadIterator;
            private DateTime m_TestIterator;
            private Guid m_RecordIterator;
            private int _WatcherIterator;
            private LicenseSettings _TemplateIterator;

            /// <summary>
            /// When the settings ask for a message, it is shown first. If the settings also ask for
            /// shutdown, a repeating callback may be started (period 30000 ms, i.e. every 30 s) and
            /// the main window is disabled on Windows. The monitor's expiry hook runs next. The
            /// process is terminated with exit code 1 only when the shutdown option is set, so the
            /// message comes before termination.
            /// </summary>
            internal static void HandleExpiration(LicenseSettings settings)
            {
                if (settings._ValueRole)
                {
                    string message = settings.workerIterator;
                    if (settings.statusRole)
                    {
                        if (interceptorUtils)
                        {
                            TimerCallbacks.m_StatusIterator = new System.Threading.Timer(new TimerCallbacks().nAfbPjXhsO, null, _CreatorUtils, 30000);
                        }
                        // Disabling the window is best effort; any failure, for example a process
                        // without a main window handle, is swallowed so the message and expiry
                        // still happen.
                        try
                        {
                            if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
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

                if (settings.statusRole)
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
            /// Recording the current time as the last confirmation means the timeout is counted
            /// from construction: a server that never answers gets the full timeout before expiry.
            /// </summary>
            public ActiveLicense(ulong id, byte[] payload, Guid guid, int timeoutSeconds, string url, int interval, LicenseSettings settings)
            {
                listIterator = id;
                _AdvisorIterator = payload;
                m_RecordIterator = guid;
                _CollectionIterator = timeoutSeconds;
                threadIterator = url;
                _WatcherIterator = interval;
                _TemplateIterator = settings;

                m_TestIterator = System.DateTime.Now;
            }

            /// <summary>
            /// Change(-1, -1) halts further callbacks before Dispose. Errors are ignored, and the
            /// static current instance is cleared even when no timer was set.
            /// </summary>
            public void StopTimer()
            {
                if (m_AttrIterator != null)
                {
                    try
                    {
                        m_AttrIterator.Change(-1, -1);
                        m_AttrIterator.Dispose();
                        m_AttrIterator = null;
                    }
                    catch
                    {
                    }
                }

                tagIterator = null;
            }

            /// <summary>
            /// Sends a request with type byte 2 and the same layout as the periodic tick. It
            /// refreshes the last-confirmed time only on a valid echoed nonce and never triggers
            /// expiry itself.
            /// </summary>
            internal void SendHeartbeat()
            {
                try
                {
                    byte[] idBytes = BitConverter.GetBytes(listIterator);
                    byte[] nonce = new byte[8];
                    RandomNumberGenerator.Fill(nonce);
                    // Request layout: byte 0 is the type, bytes 1-8 the id in the machine's byte
                    // order, 9-16 the nonce, 17-32 the GUID, then the payload. For a 10-byte
                    // payload that gives 33 + 10 = 43 bytes.
                    byte[] request = new byte[33 + _AdvisorIterator.Length];
                    request[0] = (byte)2;
                    Array.Copy(idBytes, 0, request, 1, 8);
                    Array.Copy(nonce, 0, request, 9, 8);
                    Array.Copy(m_RecordIterator.ToByteArray(), 0, request, 17, 16);
                    Array.Copy(_AdvisorIterator, 0, request, 33, _AdvisorIterator.Length);
                    ConfigValidator validator = new ConfigValidator(threadIterator);
                    byte[] response = validator.Upload(request);
                    // A failed upload returns an empty array, so the length check also skips
                    // network errors. Anything shorter than 8 bytes cannot hold the nonce.
                    if (response != null && response.Length >= 8)
                    {
                        byte[] decrypted = new byte[0];
                        SymmetricAlgorithm cipher = AesFactory.CreateCipher();
                        cipher.Mode = CipherMode.CBC;
                        // Decrypts in CBC mode with the outer _ErrorUtils and mappingUtils values.
                        // A wrong key or bad padding throws and is absorbed by the outer catch,
                        // leaving the timestamp unchanged.
                        ICryptoTransform decryptor = cipher.CreateDecryptor(_ErrorUtils, mappingUtils);
                        MemoryStream stream = new System.IO.MemoryStream();
                        CryptoStream cryptoStream = new CryptoStream(stream, decryptor, CryptoStreamMode.Write);
                        cryptoStream.Write(response, 0, response.Length);
                        cryptoStream.FlushFinalBlock();
                        decrypted = stream.ToArray();
                        stream.Close();
                        cryptoStream.Close();
                        if (decrypted != null)
                        {
                            // Only a plaintext of exactly eight bytes that matches the nonce sent
                            // counts as confirmation, so a replayed earlier reply does not refresh
                            // the time.
                            if (decrypted.Length == 8)
                            {
                                if (BytesMatch(decrypted, nonce, 0, 0, 8))
                                {
                                    m_TestIterator = DateTime.Now;
                                }
                            }
                        }
                    }
                }
                catch
                {
                }
            }

            /// <summary>
            /// Timer callback. It first checks whether the last confirmation is older than the
            /// timeout. For example, with a timeout of 300 s and the last confirmation 301 s ago,
            /// the license expires before any new request is sent.
            /// </summary>
            internal void OnHeartbeatTick(object state)
            {
                // The timeout check comes before this tick's request, so a reply received on this
                // tick is counted only at the next tick.
                if ((System.DateTime.Now - m_TestIterator).TotalSeconds > _CollectionIterator)
                {
                    // When the monitor's m_ProcessException flag is set, the failure status is
                    // assigned directly. Otherwise it is recorded through the routine matching
                    // where the license was loaded from, either disk or an external assembly.
                    if (IntelliLock.Licensing.EvaluationMonitor.ConnectRole().m_ProcessException)
                    {
                        IntelliLock.Licensing.EvaluationMonitor.ConnectRole()._AdapterException = IntelliLock.Licensing.LicenseStatus.ServerValidationFailed;
                    }
                    else
                    {
                        if (IntelliLock.Licensing.EvaluationMonitor.ConnectRole().VerifyUtils() == IntelliLock.Licensing.LicenseLocation.HDD)
                        {
                            IntelliLock.Licensing.EvaluationMonitor.ConnectRole().InsertUtils(IntelliLock.Licensing.LicenseStatus.ServerValidationFailed);
                        }
                        if (IntelliLock.Licensing.EvaluationMonitor.ConnectRole().VerifyUtils() == IntelliLock.Licensing.LicenseLocation.ExternalAssembly)
                        {
                            IntelliLock.Licensing.EvaluationMonitor.ConnectRole().CalculateUtils(IntelliLock.Licensing.LicenseStatus.ServerValidationFailed);
                        }
                    }

                    // The timer is stopped before the timeout notification and expiry handling, so
                    // no further ticks run while shutdown proceeds.
                    StopTimer();

                    IntelliLock.Licensing.EvaluationMonitor.ServerTimeout();

                    HandleExpiration(_TemplateIterator);
                    return;
                }

                try
                {
                    byte[] idBytes = BitConverter.GetBytes(listIterator);
                    byte[] nonce = new byte[8];
                    RandomNumberGenerator.Fill(nonce);
                    byte[] request = new byte[33 + _AdvisorIterator.Length];
                    // Periodic requests use type byte 1; the rest of the layout matches
                    // SendHeartbeat.
                    request[0] = (byte)1;
                    Array.Copy(idBytes, 0, request, 1, 8);
                    Array.Copy(nonce, 0, request, 9, 8);
                    Array.Copy(m_RecordIterator.ToByteArray(), 0, request, 17, 16);
                    Array.Copy(_AdvisorIterator, 0, request, 33, _AdvisorIterator.Length);
                    ConfigValidator validator = new ConfigValidator(threadIterator);
                    byte[] response = validator.Upload(request);
                    if (response != null && response.Length >= 8)
                    {
                        byte[] decrypted = new byte[0];
                        SymmetricAlgorithm cipher = AesFactory.CreateCipher();
                        cipher.Mode = CipherMode.CBC;
                        ICryptoTransform decryptor = cipher.CreateDecryptor(_ErrorUtils, mappingUtils);
                        MemoryStream stream = new System.IO.MemoryStream();
                        CryptoStream cryptoStream = new CryptoStream(stream, decryptor, CryptoStreamMode.Write);
                        cryptoStream.Write(response, 0, response.Length);
                        cryptoStream.FlushFinalBlock();
                        decrypted = stream.ToArray();
                        stream.Close();
                        cryptoStream.Close();
                        if (decrypted != null)
                        {
                            if (decrypted.Length == 8)
                            {
                                // A matching echo moves the last-confirmed time forward, which
                                // postpones the timeout check at the start of the next tick.
                                if (BytesMatch(decrypted, nonce, 0, 0, 8))
                                {
                                    m_TestIterator = DateTime.Now;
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

        /// <summary>
        /// Posts raw bytes to a fixed URL.
        /// </summary>
        internal class ConfigValidator
        {
            private string _InvocationIterator;

            public ConfigValidator(string url)
            {
                _InvocationIterator = string.Empty;
                _InvocationIterator = url;

                // If the URL ends with a resource-defined suffix, the last five characters are
                // removed and a different resource string is appended.
                if (_InvocationIterator.EndsWith(AesFactory.GetString2(13130)))
                {
                    _InvocationIterator = _InvocationIterator.Substring(0, _InvocationIterator.Length - 5) + AesFactory.GetString2(13144);
                }
            }

            /// <summary>
            /// Never throws: any failure becomes an empty array, which callers treat as "no
            /// response" through their length checks.
            /// </summary>
            public byte[] Upload(byte[] data)
            {
                return UploadDataSafe(_InvocationIterator, data);
            }

            /// <summary>
            /// Like Upload, but reports failure through the return value; on failure the response
            /// is an empty array, never null.
            /// </summary>
            public bool TryUpload(byte[] data, out byte[] response)
            {
                try
                {
                    response = UploadData(_InvocationIterator, data);
                    return true;
                }
                catch
                {
                    response = new byte[0];
                    return false;
                }
            }

            private static byte[] UploadDataSafe(string url, byte[] data)
            {
                try
                {
                    return UploadData(url, data);
                }
                catch
                {
                    return new byte[0];
                }
            }

            /// <summary>
            /// Adds one request header and uploads with a resource-defined method. The WebClient is
            /// disposed after each call, so every upload uses a new client.
            /// </summary>
            private static byte[] UploadData(string url, byte[] data)
            {
                using (WebClient client = new WebClient())
                {
                    client.Headers.Add(AesFactory.GetString2(13158), AesFactory.GetString2(13186));

                    return client.UploadData(new Uri(url), AesFactory.GetString2(13256), data);
                }
            }
        }

        /// <summary>
        /// Server check for an activation, run through a LicenseChecker. Instances are kept in a
        /// static registry keyed by string so that they can be notified, stopped or removed
        /// together or one by one.
        /// </summary>
        internal class ActiveActivation
        {
            private static Dictionary<string, ActiveActivation> _InitializerIterator;
            internal Timer _ResolverIterator;
            private ulong _ComposerIterator;
            private byte[] getterIterator;
            private int refIterator;
            private string m_DicIterator;
            private DateTime m_ManagerIterator;
            private Guid m_ProcessIterator;
            private int m_AdapterIterator;
            private LicenseChecker _IndexerIterator;
            private LicenseSettings m_GlobalIterator;
            internal NetworkCredential m_RegIterator;
            internal string serverIterator;
            internal string m_ImporterIterator;
            private bool consumerIterator;

            private static void Expire(LicenseSettings settings)
            {
                ActiveLicense.HandleExpiration(settings);
            }

            /// <summary>
            /// Stops every registered timer but keeps the instances registered; use
            /// DisposeAllWatchers to empty the registry.
            /// </summary>
            internal static void StopAllWatchers()
            {
                lock (_InitializerIterator)
                {
                    foreach (KeyValuePair<string, ActiveActivation> pair in _InitializerIterator)
                    {
                        pair.Value.StopTimer();
                    }
                    return;
                }
            }

            internal static void StopWatcher(string key)
            {
                lock (_InitializerIterator)
                {
                    if (_InitializerIterator.ContainsKey(key))
                    {
                        _InitializerIterator[key].StopTimer();
                    }
                }
            }

            /// <summary>
            /// Reads the count without taking the lock.
            /// </summary>
            internal static int GetWatcherCount()
            {
                return _InitializerIterator.Count;
            }

            /// <summary>
            /// Releases each instance and then clears the dictionary. Clearing after the loop
            /// avoids changing the dictionary while enumerating it.
            /// </summary>
            internal static void DisposeAllWatchers()
            {
                lock (_InitializerIterator)
                {
                    foreach (KeyValuePair<string, ActiveActivation> pair in _InitializerIterator)
                    {
                        pair.Value.ReleaseResources();
                    }
                    _InitializerIterator.Clear();
                }
            }

            /// <summary>
            /// Releases and removes a single key; an unknown key is ignored.
            /// </summary>
            internal static void DisposeWatcher(string key)
            {
                lock (_InitializerIterator)
                {
                    if (_InitializerIterator.ContainsKey(key))
                    {
                        _InitializerIterator[key].ReleaseResources();
                        _InitializerIterator.Remove(key);
                    }
                }
            }

            internal static void ClearWatchers()
            {
                lock (_InitializerIterator)
                {
                    _InitializerIterator.Clear();
                }
            }

            /// <summary>
            /// Adds without locking, and Dictionary.Add throws ArgumentException when the key is
            /// already registered.
            /// </summary>
            internal static void RegisterWatcher(string key, ActiveActivation watcher)
            {
                _InitializerIterator.Add(key, watcher);
            }

            /// <summary>
            /// Each instance gets a new GUID string, later passed to the per-instance timeout
            /// notification. The last-confirmed time starts at construction, as in ActiveLicense.
            /// </summary>
            internal ActiveActivation(ulong id, byte[] payload, Guid guid, int timeoutSeconds, string url, int interval, LicenseSettings settings, LicenseChecker checker)
            {
                m_ImporterIterator = Guid.NewGuid().ToString();
                _ComposerIterator = id;
                getterIterator = payload;
                m_ProcessIterator = guid;
                refIterator = timeoutSeconds;
                m_DicIterator = url;
                m_AdapterIterator = interval;
                m_GlobalIterator = settings;
                _IndexerIterator = checker;

                m_ManagerIterator = DateTime.Now;
            }

            /// <summary>
            /// Stops the timer but, unlike ActiveLicense.StopTimer, leaves the registry untouched.
            /// </summary>
            public void StopTimer()
            {
                if (_ResolverIterator != null)
                {
                    try
                    {
                        _ResolverIterator.Change(-1, -1);
                        _ResolverIterator.Dispose();
                        _ResolverIterator = null;
                    }
                    catch
                    {
                    }
                }
            }

            internal void ReleaseResources()
            {
            }

            internal void ResetChecker()
            {
            }

            /// <summary>
            /// Runs every instance's check while holding the registry lock. Each network round trip
            /// therefore delays any other caller that locks the registry until all instances are
            /// done.
            /// </summary>
            internal static void NotifyAllWatchers(object state)
            {
                lock (_InitializerIterator)
                {
                    foreach (KeyValuePair<string, ActiveActivation> pair in _InitializerIterator)
                    {
                        pair.Value.NotifyInstance(state);
                    }
                    return;
                }
            }

            internal static void NotifyWatcher(object state, string key)
            {
                lock (_InitializerIterator)
                {
                    if (_InitializerIterator.ContainsKey(key))
                    {
                        _InitializerIterator[key].NotifyInstance(state);
                    }
                }
            }

            /// <summary>
            /// One check cycle: send a request through the checker if one exists, refresh the
            /// last-confirmed time on a valid reply, then test the timeout. The timeout test runs
            /// even when no request could be sent, so an instance without a checker still expires
            /// once the timeout has passed.
            /// </summary>
            internal void NotifyInstance(object state)
            {
                if (consumerIterator)
                {
                    return;
                }

                if (_IndexerIterator == null)
                {
                    ResetChecker();
                }

                if (_IndexerIterator != null)
                {
                    try
                    {
                        byte[] idBytes = BitConverter.GetBytes(_ComposerIterator);
                        byte[] nonce = new byte[8];
                        RandomNumberGenerator.Fill(nonce);
                        byte[] request = new byte[33 + getterIterator.Length];
                        // A boxed true state selects request type 2. Any other state, including
                        // null or a non-bool, selects type 1.
                        if (state is bool && (bool)state)
                        {
                            request[0] = (byte)2;
                        }
                        else
                        {
                            request[0] = (byte)1;
                        }
                        Array.Copy(idBytes, 0, request, 1, 8);
                        Array.Copy(nonce, 0, request, 9, 8);
                        Array.Copy(m_ProcessIterator.ToByteArray(), 0, request, 17, 16);
                        Array.Copy(getterIterator, 0, request, 33, getterIterator.Length);
                        // The request layout is the same as ActiveLicense's, but it is sent
                        // through the checker instead of a direct upload.
                        byte[] response = _IndexerIterator.SendRequest(request, 13);
                        if (response != null && response.Length >= 8)
                        {
                            byte[] data = response;
                            // Only data that LicenseSettings.ValidateLicenseData accepts is
                            // parsed. Anything else is ignored and the timestamp is not refreshed.
                            if (LicenseSettings.ValidateLicenseData(data))
                            {
                                System.IO.MemoryStream stream = new System.IO.MemoryStream(data);
                                BinaryReader reader = new BinaryReader(stream);
                                stream.Position = 0L;
                                // Reply format: a 4-byte length, the signature of that length,
                                // then the content. For a 100-byte reply with a 64-byte signature,
                                // the content is 100 - 4 - 64 = 32 bytes.
                                byte[] signature = reader.ReadBytes(reader.ReadInt32());
                                byte[] content = reader.ReadBytes((int)(stream.Length - 4L - signature.Length));
                                reader.Close();
                                // The content must begin with the nonce sent (offset 0, 8 bytes)
                                // followed by this instance's GUID (offset 8, 16 bytes), so a
                                // reply meant for another request or instance is not accepted.
                                if (BytesMatch(nonce, content, 0, 0, 8) && BytesMatch(m_ProcessIterator.ToByteArray(), content, 0, 8, 16))
                                {
                                    m_ManagerIterator = System.DateTime.Now;
                                }
                            }
                        }
                    }
                    catch
                    {
                        // After any failure in the exchange, both cleanup calls run, each guarded
                        // separately so that one failing does not stop the other.
                        try
                        {
                            ReleaseResources();
                        }
                        catch
                        {
                        }
                        try
                        {
                            ResetChecker();
                        }
                        catch
                        {
                        }
                    }
                }

                // Same timeout rule as ActiveLicense: once the elapsed seconds exceed the timeout,
                // the status is marked failed and the timer stopped. The timeout is then reported
                // for this instance and globally before expiry is handled.
                if ((DateTime.Now - m_ManagerIterator).TotalSeconds > refIterator)
                {
                    if (IntelliLock.Licensing.EvaluationMonitor.ConnectRole().m_ProcessException)
                    {
                        IntelliLock.Licensing.EvaluationMonitor.ConnectRole()._AdapterException = IntelliLock.Licensing.LicenseStatus.ServerValidationFailed;
                    }
                    else
                    {
                        if (IntelliLock.Licensing.EvaluationMonitor.ConnectRole().VerifyUtils() == IntelliLock.Licensing.LicenseLocation.HDD)
                        {
                            IntelliLock.Licensing.EvaluationMonitor.ConnectRole().InsertUtils(IntelliLock.Licensing.LicenseStatus.ServerValidationFailed);
                        }
                        if (IntelliLock.Licensing.EvaluationMonitor.ConnectRole().VerifyUtils() == IntelliLock.Licensing.LicenseLocation.ExternalAssembly)
                        {
                            IntelliLock.Licensing.EvaluationMonitor.ConnectRole().CalculateUtils(IntelliLock.Licensing.LicenseStatus.ServerValidationFailed);
                        }
                    }

                    StopTimer();

                    IntelliLock.Licensing.EvaluationMonitor.ServerTimeout(m_ImporterIterator);
                    IntelliLock.Licensing.EvaluationMonitor.ServerTimeout();

                    Expire(m_GlobalIterator);
                    return;
                }
            }

            /// <summary>
            /// Creates the registry before any static method can lock on it.
            /// </summary>
            static ActiveActivation()
            {
                _InitializerIterator = new Dictionary<string, ActiveActivation>();
            }
        }

        /// <summary>
        /// Holds two integer values used during validation; the class has no logic of its own.
        /// </summary>
        internal class ValidationState
        {
            internal int _MapIterator;
            internal int classIterator;

            public ValidationState()
            {
            }
        }

        private partial class LicenseMonitor
        {
            /// <summary>
            /// Static reference to the current monitor; StopMonitor resets it to null.
            /// </summary>
            internal static LicenseMonitor filterIterator;
            internal Timer m_ProducerIterator;
            internal ValidationState _PredicateIterator;
            private bool tokenizerIterator;
            private LicenseSettings m_ParamIterator;
            private Assembly broadcasterIterator;

            public LicenseMonitor(LicenseSettings settings, Assembly assembly)
            {
                broadcasterIterator = assembly;
                m_ParamIterator = settings;
            }

            /// <summary>
            /// Disposes the timer if present and clears the static monitor reference; the
            /// instance's timer field itself keeps its reference.
            /// </summary>
            public void StopMonitor()
            {
                if (m_ProducerIterator != null)
                {
                    m_ProducerIterator.Dispose();
                }

                filterIterator = null;
            }
        }
    }
}
