/*
 * Supporting types for the evaluation license provider: a WMI connection helper, feature
 * collections that read property values from a dictionary or lazily from providers in a handle
 * store, an HTTP poster, and the timers that drive license checks. LicenseHeartbeat and
 * LicenseMonitor build the same request (type byte, id, random nonce, session Guid, payload), send
 * it over HTTP or a remote channel, and refresh a last-success time only when the reply carries
 * the nonce back. A periodic check compares that time with a timeout in seconds. Once the timeout
 * passes, the license status becomes ServerTimeout, the timer stops and HandleExpiry may show a
 * message, disable the main window and end the process. EvaluationTimer performs a one-shot
 * license load under a lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Threading;
using System.Security.Cryptography;
using System.IO;
using System.Net;
using System.ComponentModel;

namespace Licensing
{
    #region License Helper Classes
    internal partial class EvaluationLicenseProvider : LicenseProvider
    {
        #region Release Collection

        internal partial class WmiQuery
        {
            /// <summary>
            /// Takes a COM locator pointer, calls ConnectServer through its vtable and wraps the
            /// resulting services pointer. Returns null on a failed HRESULT, a zero services
            /// pointer or any exception. The locator reference is released in every case, so the
            /// caller gives up ownership of it.
            /// </summary>
            internal unsafe static NativeObject TryCreateFromPointer(IntPtr locator)
            {
                try
                {
                    // A COM interface pointer points at a vtable pointer; dereferencing it once
                    // gives the table whose entries are function pointers.
                    IntPtr* instance = (IntPtr*)(locator).ToPointer();
                    // Reads the function pointer at vtable index 3 (offset 3 * pointer size, so 24
                    // bytes on a 64-bit process) and binds it to the ConnectServer delegate
                    // signature.
                    NativeMethods.ConnectServerDelegate connectServer = (NativeMethods.ConnectServerDelegate)Marshal.GetDelegateForFunctionPointer(Marshal.ReadIntPtr(*(instance), (sizeof(IntPtr)) * ((int)(3U))), typeof(NativeMethods.ConnectServerDelegate));
                    // The resource path is passed as a BSTR, so it is allocated with
                    // SysAllocString and must be freed after the call.
                    IntPtr resource = NativeMethods.SysAllocString(ResourceStrings.StringTable.GetString(69482));
                    // User, password, locale, authority and context are all passed as null
                    // pointers, and the security flags argument below is 0.
                    IntPtr user = IntPtr.Zero;
                    IntPtr password = IntPtr.Zero;
                    IntPtr locale = IntPtr.Zero;
                    IntPtr authority = IntPtr.Zero;
                    IntPtr context = IntPtr.Zero;
                    IntPtr services;
                    // The locator itself is passed first as the implicit this pointer that COM
                    // methods expect.
                    int hr = connectServer((IntPtr)(locator), (IntPtr)(resource), (IntPtr)(user), (IntPtr)(password), (IntPtr)(locale), 0, (IntPtr)(authority), (IntPtr)(context), out services);
                    // Frees the BSTR right after the call and before the result is checked, so it
                    // is released on both the success and failure paths.
                    NativeMethods.SysFreeString((IntPtr)(resource));
                    // A negative HRESULT means failure. A success code with no services pointer is
                    // treated the same way.
                    if (((int)(hr)) < ((int)(((uint)(0)))) || ((IntPtr)((IntPtr)(services))) == ((IntPtr)(((uint)(0)))))
                    {
                        return null;
                    }
                    return new NativeObject((IntPtr)((IntPtr)(services)));
                }
                catch
                {
                    return null;
                }
                finally
                {
                    // Runs even after a successful connect, because only the services pointer is
                    // kept by the returned wrapper.
                    if (((IntPtr)((IntPtr)(locator))) != ((IntPtr)(((uint)(0)))))
                    {
                        Marshal.Release((IntPtr)(locator));
                    }
                }
            }
            /// <summary>
            /// Stores the scope and, if it lacks a marker string from the string table, puts a
            /// prefix string in front of it. A null scope becomes an empty string through
            /// string.Concat, so it fails the Contains test and ends up as the prefix alone.
            /// </summary>
            public WmiQuery(string scope)
            {
                #region Compiler-generated variable initializations
                this._IssuerStruct = "";
                this.bridgeStruct = "";
                this.m_PredicateStruct = "";
                #endregion                
                // Overwrites the empty defaults set just above. The query and condition fields
                // stay empty unless a longer constructor sets them.
                this._IssuerStruct = (String)(scope);
                if (!string.Concat(this._IssuerStruct).Contains((String)(ResourceStrings.StringTable.GetString(69466))))
                {
                    this._IssuerStruct = (String)(string.Concat((ResourceStrings.StringTable.GetString(69506)), (this._IssuerStruct)));
                }
            }

            /// <summary>
            /// Chains to the scope constructor first, so the scope prefixing happens before the
            /// query is stored.
            /// </summary>
            public WmiQuery(string scope, string query) : this((scope))
            {
                this.bridgeStruct = (String)(query);
            }

            /// <summary>
            /// Builds on the two-argument form and then records the condition string.
            /// </summary>
            public WmiQuery(string scope, string query, string condition) : this((scope), (query))
            {
                this.m_PredicateStruct = (String)(condition);
            }
        }

        /// <summary>
        /// Feature collection backed by a string-to-string dictionary. Each lookup returns a fresh
        /// Feature that wraps the stored string.
        /// </summary>
        internal class FeatureDictionary : IFeatureCollection
        {
            /// <summary>
            /// Starts null, but the constructor always replaces it with an empty dictionary, so the
            /// indexer can rely on it being set.
            /// </summary>
            internal Dictionary<string, string> _EventStruct = null;
            /// <summary>
            /// Tries an exact key match first and then a case-insensitive scan. For example, with
            /// key "Edition" stored, a lookup of "EDITION" misses the first step but matches in the
            /// scan. Returns null when neither matches; a null name throws.
            /// </summary>
            public Feature this[string name]
            {
                get
                {
                    string value = "";
                    if (this._EventStruct.TryGetValue((string)(name), out value))
                    {
                        return new Feature((string)(value));
                    }                    
                    // The upper-cased name is computed once. Each key is upper-cased per
                    // comparison, and the first match in enumeration order wins.
                    string upperName = name.ToUpper();
                    foreach (KeyValuePair<string, string> entry in (this._EventStruct))
                    {
                        if (entry.Key.ToUpper() == (String)((string)(upperName)))
                        {
                            return new Feature((string)(entry.Value));
                        }
                    }
                    return null;
                }
            }

            /// <summary>
            /// Returns the collection itself, so Properties and the indexer read the same data.
            /// </summary>
            public IFeatureCollection Properties
            {
                get
                {
                    return (IFeatureCollection)(this);
                }
            }
            public FeatureDictionary()
            {
                #region Compiler-generated variable initializations
                this._EventStruct = null;
                #endregion

                this._EventStruct = new Dictionary<string, string>();
            }
        }

        /// <summary>
        /// Feature collection that asks a provider for values on first use and caches them by name.
        /// After Dispose, names that are not yet cached resolve to null, but names already cached
        /// are still returned.
        /// </summary>
        internal class LazyFeatureCache : IFeatureCollection, IDisposable
        {
            /// <summary>
            /// Cache of features already resolved. Only non-null results are stored, so a missing
            /// name is asked for again on every lookup.
            /// </summary>
            internal Dictionary<string, Feature> m_HelperStruct = null;
            private readonly FeatureProvider threadStruct = null;
            /// <summary>
            /// Disposed flag. Once set, Load stops calling the provider.
            /// </summary>
            private bool _CandidateStruct = false;
            public LazyFeatureCache(FeatureProvider provider)
            {
                #region Compiler-generated variable initializations
                this.m_HelperStruct = null;
                this.threadStruct = null;
                this._CandidateStruct = false;
                #endregion
                this.m_HelperStruct = new Dictionary<string, Feature>();
                this.threadStruct = (FeatureProvider)(provider);
            }
            /// <summary>
            /// On a cache miss, loads the value, wraps it in a Feature and caches it under the
            /// exact name given. Lookups here are case-sensitive, unlike FeatureDictionary.
            /// </summary>
            public Feature this[string name]
            {
                get
                {
                    Feature feature = null;
                    if (!this.m_HelperStruct.TryGetValue((string)(name), out feature))
                    {
                        object value = this.Load((string)(name));
                        // A null value is not cached, so a later lookup retries the provider.
                        if (value == null)
                        {
                            return null;
                        }                        
                        feature = (Feature)(new Feature((object)(value)));
                        this.m_HelperStruct.Add((string)(name), (Feature)(feature));
                    }
                    return feature;
                }
            }

            /// <summary>
            /// Returns null when disposed or when no provider was given; otherwise asks the
            /// provider.
            /// </summary>
            private object Load(string name)
            {
                if (this._CandidateStruct)
                {
                    return null;
                }
                if (this.threadStruct != null)
                {
                    return LazyFeatureCache.Fetch((FeatureProvider)(this.threadStruct), (string)(name));
                }
                return null;
            }
            /// <summary>
            /// Calls GetProperty directly; any exception it throws reaches the indexer's caller.
            /// </summary>
            internal static object Fetch(FeatureProvider provider, string name)
            {
                return provider.GetProperty((string)(name));
            }

            /// <summary>
            /// Only marks the instance disposed. Nothing else is released, and repeated calls have
            /// no further effect.
            /// </summary>
            public void Dispose()
            {
                if (!this._CandidateStruct)
                {

                    this._CandidateStruct = true;
                }
            }
            /// <summary>
            /// The finalizer only calls Dispose, which sets the flag.
            /// </summary>
            ~LazyFeatureCache()
            {
                this.Dispose();
            }

            public IFeatureCollection Properties
            {
                get
                {
                    return (IFeatureCollection)(this);
                }
            }

        }

        /// <summary>
        /// Sequence of feature collections kept in a list, enumerated in insertion order through
        /// the list's own enumerator.
        /// </summary>
        internal class FeatureList : IFeatureSequence, IEnumerable<IFeatureCollection>
        {
            /// <summary>
            /// Set to an empty list by the constructor. Callers add collections through this field
            /// directly.
            /// </summary>
            internal List<IFeatureCollection> m_CollectionStruct = null;
            public IEnumerator<IFeatureCollection> GetEnumerator()
            {
                return (IEnumerator<IFeatureCollection>)(this.m_CollectionStruct.GetEnumerator());
            }
            System.Collections.IEnumerator
            System.Collections.IEnumerable.GetEnumerator()
            {
                return (System.Collections.IEnumerator)(this.m_CollectionStruct.GetEnumerator());
            }            
            public FeatureList()
            {
                #region Compiler-generated variable initializations
                this.m_CollectionStruct = null;
                #endregion
                
                this.m_CollectionStruct = new List<IFeatureCollection>();
            }
        }

        /// <summary>
        /// Sequence whose enumerator walks a handle store. With the store field left null, as the
        /// constructor leaves it, enumeration yields nothing, because the enumerator gets no
        /// provider from a null store.
        /// </summary>
        internal class EmptyWmiQueryResult : IFeatureSequence, IEnumerable<IFeatureCollection>, System.IDisposable
        {
            /// <summary>
            /// Store handed to each new enumerator. Every GetEnumerator call resets it, so
            /// concurrent enumerations of one instance share its position.
            /// </summary>
            internal HandleStore _InterpreterStruct = null;
            private bool m_InvocationStruct = false;
            public IEnumerator<IFeatureCollection> GetEnumerator()
            {
                return new FeatureEnumerator((HandleStore)(this._InterpreterStruct));
            }
            System.Collections.IEnumerator
            System.Collections.IEnumerable.GetEnumerator()
            {
                return this.GetEnumerator();
            }

            /// <summary>
            /// Sets the disposed flag only. GetEnumerator does not check it.
            /// </summary>
            public void Dispose()
            {
                if (!this.m_InvocationStruct)
                {
                    this.m_InvocationStruct = true;
                }
            }
            ~EmptyWmiQueryResult()
            {
                this.Dispose();
            }

            public EmptyWmiQueryResult()
            {
                #region Compiler-generated variable initializations
                this._InterpreterStruct = null;
                #endregion

            }
        }

        /// <summary>
        /// Enumerates providers from a handle store one at a time and exposes each one as a lazily
        /// loading feature collection.
        /// </summary>
        internal class FeatureEnumerator : IEnumerator<IFeatureCollection>
        {
            private readonly HandleStore regStruct = null;            
            private bool m_WorkerStruct = false;
            private IFeatureCollection _ParameterStruct = null;
            /// <summary>
            /// Resets the store at construction, so enumeration starts from its beginning even if
            /// an earlier enumerator advanced it.
            /// </summary>
            internal FeatureEnumerator(HandleStore store)
            {
                #region Compiler-generated variable initializations
                this.regStruct = null;
                this._ParameterStruct = null;
                this.m_WorkerStruct = false;
                #endregion
                // Current stays null until the first successful MoveNext.
                this.Current = null;
                this.regStruct = (HandleStore)(store);
                if (store != null)
                {
                    store.Reset2();
                }
            }
            public IFeatureCollection Current
            {
                get
                {
                    return (IFeatureCollection)(this._ParameterStruct);
                }
                private set
                {
                    this._ParameterStruct = (IFeatureCollection)(value);
                }
            }

            object IEnumerator.Current
            {
                get { return this.Current; }
            }

            /// <summary>
            /// Fetches the next provider and wraps it in a new LazyFeatureCache. Returns false when
            /// disposed, when the store is null or when the store returns no provider. On false,
            /// Current keeps the last item.
            /// </summary>
            public bool MoveNext()
            {
                if (!this.m_WorkerStruct)
                {
                    FeatureProvider provider = FeatureEnumerator.NextProvider((HandleStore)(this.regStruct));
                    if (provider != null)
                    {
                        this.Current = (IFeatureCollection)(new LazyFeatureCache((FeatureProvider)(provider)));
                        return true;
                    }
                }
                return false;
            }
            /// <summary>
            /// Requests one item per call from the store, passing -1 and a count of 1. The count of
            /// items actually returned is ignored, and the provider out value decides whether there
            /// was one.
            /// </summary>
            internal static FeatureProvider NextProvider(HandleStore store)
            {
                if (store == null)
                {
                    return null;
                }                
                FeatureProvider provider = null;
                uint returned;
                store.Next((int)(-1), (uint)(1U), out provider, out returned);
                return (FeatureProvider)(provider);
            }

            /// <summary>
            /// Rewinds the shared store unless this enumerator has been disposed.
            /// </summary>
            public void Reset()
            {
                if (!this.m_WorkerStruct && this.regStruct != null)
                {
                    this.regStruct.Reset2();
                }
            }

            /// <summary>
            /// Sets the disposed flag, after which MoveNext always returns false and Reset does
            /// nothing.
            /// </summary>
            public void Dispose()
            {
                if (!this.m_WorkerStruct)
                {
                    this.m_WorkerStruct = true;
                }
            }
        }

        /// <summary>
        /// Posts byte arrays to a fixed URL over HTTP and returns the response body.
        /// </summary>
        internal class ServerClient
        {
            private string m_AuthenticationStruct = String.Empty;
            /// <summary>
            /// If the URL ends with a suffix from the string table, drops its last five characters
            /// and appends another table string. Five is a fixed count, independent of the suffix's
            /// actual length.
            /// </summary>
            public ServerClient(string url)
            {
                #region Compiler-generated variable initializations
                this.m_AuthenticationStruct = String.Empty;
                #endregion

                this.m_AuthenticationStruct = (String)(url);
                if (this.m_AuthenticationStruct.EndsWith((String)(ResourceStrings.StringTable.GetString(69538))))
                {                    
                    this.m_AuthenticationStruct = (String)(string.Concat(this.m_AuthenticationStruct.Substring((Int32)(0), (Int32)(this.m_AuthenticationStruct.Length - (int)(5))), (ResourceStrings.StringTable.GetString(69552))));
                }
            }

            /// <summary>
            /// Never throws from the upload. Any failure comes back as an empty array, which
            /// callers reject because it is shorter than 8 bytes.
            /// </summary>
            public byte[] Post(byte[] data)
            {
                return ServerClient.PostSafe((String)(this.m_AuthenticationStruct), (byte[])(data));
            }

            /// <summary>
            /// Same upload, but it reports failure through the return value and sets the response
            /// to an empty array on any exception.
            /// </summary>
            public bool TryPost(byte[] data, out byte[] response)
            {
                try
                {
                    response = ServerClient.UploadPayload((String)(this.m_AuthenticationStruct), (byte[])(data));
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
                    return ServerClient.UploadPayload((String)(url), (byte[])(data));
                }
                catch
                {
                    return new byte[0];
                }
            }
            /// <summary>
            /// Uses a new WebClient for each call, adds one header, uploads with the method string
            /// from the table and returns the raw response. Exceptions propagate to the two
            /// wrappers above.
            /// </summary>
            private static byte[] UploadPayload(string url, byte[] data)
            {
                using (WebClient client = new WebClient())
                {
                    client.Headers.Add((String)(ResourceStrings.StringTable.GetString(69566)), (String)(ResourceStrings.StringTable.GetString(69594)));
                    return (Byte[])(client.UploadData((Uri)(new Uri((String)(url))), (String)(ResourceStrings.StringTable.GetString(69664)), (byte[])(data)));
                }
            }


        }

        #endregion
        #region Advisor Collection

        /// <summary>
        /// Static one-shot timer handler that loads the license once and then stops its own timer.
        /// </summary>
        private class EvaluationTimer
        {
            internal static System.Threading.Timer valueStruct = null;
            private static bool m_TemplateStruct = false;
            /// <summary>
            /// Lock object that serializes ticks, so overlapping timer callbacks cannot both pass
            /// the once-only check.
            /// </summary>
            private static readonly Object recordStruct = new Object();
            internal static void OnTimerTick(Object state)
            {
                lock (recordStruct)
                {
                    // Runs only the first time a tick sees the provider flag set. Earlier ticks
                    // with the flag clear do nothing and leave the timer running.
                    if (!EvaluationTimer.m_TemplateStruct && EvaluationLicenseProvider._ExpressionWrapper)
                    {
                        EvaluationTimer.m_TemplateStruct = true;
                        // Marks the work as done before calling the loader, so a later tick does
                        // not repeat it even if the load throws.
                        EvaluationLicenseProvider.EnsureLicenseLoaded((bool)(true));
                        EvaluationTimer.StopTimer();
                    }
                }
            }
            /// <summary>
            /// Disposes the shared timer, if any, and clears the field. Calling it again is
            /// harmless.
            /// </summary>
            public static void StopTimer()
            {
                if (EvaluationTimer.valueStruct != null)
                {
                    EvaluationTimer.valueStruct.Dispose();
                }
                EvaluationTimer.valueStruct = null;
            }

        }
        #endregion
        #region Backup Collection

        /// <summary>
        /// Periodic HTTP heartbeat for a license session. Each successful echoed nonce refreshes a
        /// timestamp, and OnHeartbeat declares a server timeout when that timestamp gets older than
        /// the allowed number of seconds.
        /// </summary>
        internal class LicenseHeartbeat
        {
            /// <summary>
            /// Static slot for the current heartbeat instance. StopTimer clears it.
            /// </summary>
            internal static EvaluationLicenseProvider.LicenseHeartbeat m_ErrorStruct = null;
            internal System.Threading.Timer m_ManagerStruct = null;
            /// <summary>
            /// Session id sent in request bytes 1-8 in the machine's byte order.
            /// </summary>
            private ulong definitionStruct;
            /// <summary>
            /// Payload appended after the 33-byte header of each request.
            /// </summary>
            private byte[] attributeStruct;
            /// <summary>
            /// Allowed seconds since the last confirmed reply before expiry.
            /// </summary>
            private int repositoryStruct;
            private string _UtilsStruct;
            /// <summary>
            /// Time of the last confirmed reply, or of construction if no reply has been confirmed
            /// yet.
            /// </summary>
            private DateTime specificationStruct;
            private Guid getterStruct;
            private int _RoleStruct;            
            private EvaluationLicenseProvider.ClientInfo _ConfigurationStruct;

            /// <summary>
            /// Handles expiry according to two flags on the client info: one shows a message, the
            /// other also disables the main window and later terminates the process with exit code
            /// 1. The expiry callback in between runs in every case.
            /// </summary>
            internal static void HandleExpiry(EvaluationLicenseProvider.ClientInfo info)
            {
                if (info.m_PublisherVisitor)
                {
                    string message = info.creatorStruct;
                    if (info._ContextVisitor)
                    {
                        if (EvaluationLicenseProvider._TaskWrapper)
                        {
                            // Optionally starts a reminder timer that first fires after the
                            // configured due time and then every 30000 ms (30 seconds).
                            EvaluationLicenseProvider.DelayedNotifier.contextStruct = new System.Threading.Timer(new System.Threading.TimerCallback(new EvaluationLicenseProvider.DelayedNotifier().OnReminderElapsed), (object)(null), EvaluationLicenseProvider.filterWrapper, (int)(30000));
                        }
                        try
                        {
                            // Window disabling uses a Windows API, so it runs only on Windows, and
                            // any failure there is ignored.
                            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                            {
                                EvaluationLicenseProvider.EnableWindow((IntPtr)(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle), (bool)(false));
                            }
                        }
                        catch
                        { }
                    }
                    // The message is shown after the window is disabled and before the process is
                    // terminated.
                    EvaluationLicenseProvider.ShowMessage(message);
                }                               
                IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();

                if (info._ContextVisitor)
                {
                    try
                    {
                        // Exit code 1. Failures are swallowed, so if termination does not happen,
                        // execution simply returns.
                        EvaluationLicenseProvider.TerminateProcess((Int32)(EvaluationLicenseProvider.GetCurrentProcess()), (Int32)(1));
                    }
                    catch
                    { }
                }
            }

            /// <summary>
            /// Copies all settings and sets the last-success time to now, so the first timeout is
            /// measured from construction.
            /// </summary>
            public LicenseHeartbeat(ulong id, byte[] payload, Guid sessionId, int timeoutSeconds, string serverUrl, int interval, EvaluationLicenseProvider.ClientInfo info)
            {
                #region Compiler-generated variable initializations
                this.definitionStruct = 0U;
                this.attributeStruct = null;
                this.repositoryStruct = 0;
                this._UtilsStruct = null;
                this.specificationStruct = default(DateTime);
                this.getterStruct = default(Guid);
                this._RoleStruct = 0;
                this._ConfigurationStruct = null;
                #endregion
                this.definitionStruct = (ulong)(id);
                this.attributeStruct = (byte[])(payload);
                this.getterStruct = (Guid)(sessionId);
                this.repositoryStruct = (int)(timeoutSeconds);
                this._UtilsStruct = (String)(serverUrl);
                this._RoleStruct = (int)(interval);
                this._ConfigurationStruct = (EvaluationLicenseProvider.ClientInfo)(info);
                this.specificationStruct = DateTime.Now;
            }
            /// <summary>
            /// Disarms the timer with infinite due time and period before disposing it, and
            /// swallows errors. Clears the static instance slot even when there was no timer.
            /// </summary>
            public void StopTimer()
            {
                if (this.m_ManagerStruct != null)
                {
                    try
                    {
                        this.m_ManagerStruct.Change((int)(-1), (int)(-1));
                        this.m_ManagerStruct.Dispose();
                        this.m_ManagerStruct = (System.Threading.Timer)(null);
                    }
                    catch
                    { }
                }
                m_ErrorStruct = (EvaluationLicenseProvider.LicenseHeartbeat)(null);
            }

            /// <summary>
            /// Sends one request of type 2 and refreshes the last-success time when the reply
            /// proves the server saw this nonce. Unlike OnHeartbeat, it never checks for timeout,
            /// and every failure is ignored.
            /// </summary>
            internal void ValidateRemote()
            {
                try
                {
                    // Request layout: byte 0 type, bytes 1-8 id, bytes 9-16 nonce, bytes 17-32
                    // session Guid, then the payload. For example, a 10-byte payload gives a
                    // 43-byte request.
                    byte[] idBytes = BitConverter.GetBytes((ulong)(this.definitionStruct));
                    RandomNumberGenerator random = RandomNumberGenerator.Create();
                    byte[] nonce = new byte[]
                    {
                        (byte)(0U), (byte)(0U), (byte)(0U), (byte)(0U), (byte)(0U), (byte)(0U), (byte)(0U), (byte)(0U)
                    };
                    // Fresh random nonce per request, so a replayed older reply does not match.
                    random.GetBytes((byte[])(nonce));
                    byte[] request = new byte[33 + this.attributeStruct.Length];
                    request[(int)(0)] = (byte)(2U);
                    Array.Copy((Array)(idBytes), (Int32)(0), (Array)(request), (Int32)(1), (Int32)(8));
                    Array.Copy((Array)(nonce), (Int32)(0), (Array)(request), (Int32)(9), (Int32)(8));
                    Array.Copy((Array)(this.getterStruct.ToByteArray()), (Int32)(0), (Array)(request), (Int32)(17), (Int32)(16));
                    Array.Copy((Array)(this.attributeStruct), (Int32)(0), (Array)(request), (Int32)(33), (Int32)(this.attributeStruct.Length));
                    ServerClient client = new EvaluationLicenseProvider.ServerClient((String)(this._UtilsStruct));
                    byte[] response = (Byte[])(client.Post((byte[])(request)));
                    // An 8-byte minimum also rejects the empty array that Post returns on failure.
                    if (response != null && ((Int32)(response.Length)) >= 8)
                    {
                        byte[] decrypted = new byte[]
                        {
                        }
                        ;
                        // Decrypts in CBC mode with the provider's stored key and IV. A wrong key
                        // or bad padding throws at FlushFinalBlock and lands in the catch.
                        SymmetricAlgorithm algorithm = (SymmetricAlgorithm)(ResourceStrings.StringTable.CreateAlgorithm());
                        algorithm.Mode = CipherMode.CBC;
                        ICryptoTransform decryptor = algorithm.CreateDecryptor((System.Byte[])(EvaluationLicenseProvider._CallbackWrapper), (System.Byte[])(EvaluationLicenseProvider._BroadcasterWrapper));
                        MemoryStream stream = new MemoryStream();
                        CryptoStream cryptoStream = new CryptoStream((Stream)(stream), (ICryptoTransform)(decryptor), CryptoStreamMode.Write);
                        cryptoStream.Write((byte[])(response), (Int32)(0), (Int32)(response.Length));
                        cryptoStream.FlushFinalBlock();
                        decrypted = (Byte[])(stream.ToArray());
                        stream.Close();
                        cryptoStream.Close();
                        // The decrypted reply must be exactly the 8-byte nonce; any other length
                        // or value leaves the timestamp unchanged.
                        if (decrypted != null && ((Int32)(decrypted.Length)) == 8)
                        {
                            if (EvaluationLicenseProvider.CompareBytes((byte[])(decrypted), (byte[])(nonce), (Int32)(0), (Int32)(0), (Int32)(8)))
                            {
                                this.specificationStruct = DateTime.Now;
                            }
                        }
                    }
                }
                catch
                { }
            }

            /// <summary>
            /// Timer callback. Checks for timeout first; otherwise sends a type 1 request and
            /// refreshes the timestamp on a matching reply, in the same way as ValidateRemote.
            /// </summary>
            internal void OnHeartbeat(Object state)
            {
                // Expiry fires when more whole-and-fractional seconds than the timeout have
                // passed. With a timeout of 60 and a last success 60.5 seconds ago, this branch
                // runs.
                if ((DateTime.Now - (DateTime)(this.specificationStruct)).TotalSeconds > ((Int32)(this.repositoryStruct)))
                {
                    #region License Block
                    // Records ServerTimeout in one of several ways. If the monitor's flag is set,
                    // it is stored in a field; otherwise it is written according to where the
                    // license lives (HDD or an external assembly), and other locations get no
                    // write here.
                    if (IntelliLock.Licensing.EvaluationMonitor.NewWrapper()._DispatcherRequest)
                    {
                        IntelliLock.Licensing.EvaluationMonitor.NewWrapper().printerRequest = IntelliLock.Licensing.LicenseStatus.ServerTimeout;
                    }
                    else
                    {
                        if (IntelliLock.Licensing.EvaluationMonitor.NewWrapper().ResetMethod() == IntelliLock.Licensing.LicenseLocation.HDD)
                        {
                            IntelliLock.Licensing.EvaluationMonitor.NewWrapper().InvokeMethod(IntelliLock.Licensing.LicenseStatus.ServerTimeout);
                        }
                        if (IntelliLock.Licensing.EvaluationMonitor.NewWrapper().ResetMethod() == IntelliLock.Licensing.LicenseLocation.ExternalAssembly)
                        {
                            IntelliLock.Licensing.EvaluationMonitor.NewWrapper().FlushMethod(IntelliLock.Licensing.LicenseStatus.ServerTimeout);
                        }
                    }
                    #endregion

                    // Stops the heartbeat before notifying, so no further ticks run during expiry
                    // handling, which may end the process.
                    this.StopTimer();
                    IntelliLock.Licensing.EvaluationMonitor.ServerTimeout();

                    EvaluationLicenseProvider.LicenseHeartbeat.HandleExpiry((EvaluationLicenseProvider.ClientInfo)(this._ConfigurationStruct));

                    // A timed-out session sends no further request.
                    return;
                }
                try
                {
                    byte[] idBytes = BitConverter.GetBytes((ulong)(this.definitionStruct));
                    RandomNumberGenerator random = RandomNumberGenerator.Create();
                    byte[] nonce = new byte[]
                    {
                        (byte)(0U), (byte)(0U), (byte)(0U), (byte)(0U), (byte)(0U), (byte)(0U), (byte)(0U), (byte)(0U)
                    };
                    random.GetBytes((byte[])(nonce));
                    byte[] request = new byte[33 + this.attributeStruct.Length];
                    // Type byte 1 marks a routine heartbeat; ValidateRemote sends 2.
                    request[(int)(0)] = (byte)(1U);
                    Array.Copy((Array)(idBytes), (Int32)(0), (Array)(request), (Int32)(1), (Int32)(8));
                    Array.Copy((Array)(nonce), (Int32)(0), (Array)(request), (Int32)(9), (Int32)(8));
                    Array.Copy((Array)(this.getterStruct.ToByteArray()), (Int32)(0), (Array)(request), (Int32)(17), (Int32)(16));
                    Array.Copy((Array)(this.attributeStruct), (Int32)(0), (Array)(request), (Int32)(33), (Int32)(this.attributeStruct.Length));
                    ServerClient client = new EvaluationLicenseProvider.ServerClient((String)(this._UtilsStruct));
                    byte[] response = (Byte[])(client.Post((byte[])(request)));
                    if (response != null && ((Int32)(response.Length)) >= 8)
                    {
                        byte[] decrypted = new byte[]
                        {
                        }
                        ;
                        SymmetricAlgorithm algorithm = (SymmetricAlgorithm)(ResourceStrings.StringTable.CreateAlgorithm());
                        algorithm.Mode = CipherMode.CBC;
                        ICryptoTransform decryptor = algorithm.CreateDecryptor((System.Byte[])(EvaluationLicenseProvider._CallbackWrapper), (System.Byte[])(EvaluationLicenseProvider._BroadcasterWrapper));
                        MemoryStream stream = new MemoryStream();
                        CryptoStream cryptoStream = new CryptoStream((Stream)(stream), (ICryptoTransform)(decryptor), CryptoStreamMode.Write);
                        cryptoStream.Write((byte[])(response), (Int32)(0), (Int32)(response.Length));
                        cryptoStream.FlushFinalBlock();
                        decrypted = (Byte[])(stream.ToArray());
                        stream.Close();
                        cryptoStream.Close();
                        if (decrypted != null && ((Int32)(decrypted.Length)) == 8)
                        {
                            if (EvaluationLicenseProvider.CompareBytes((byte[])(decrypted), (byte[])(nonce), (Int32)(0), (Int32)(0), (Int32)(8)))
                            {
                                this.specificationStruct = (DateTime)(DateTime.Now);
                            }
                        }
                    }
                }
                catch
                { }
            }
        }
        #endregion
        #region Dialect Collection

        internal partial class LicenseMonitor
        {
            /// <summary>
            /// Registry of monitors by key. Every static helper except Count and Register locks
            /// this dictionary itself, so it must be assigned before they are called.
            /// </summary>
            private static Dictionary<string, EvaluationLicenseProvider.LicenseMonitor> _ProccesorStruct = null;
            /// <summary>
            /// Timer driving validation. StopTimer disarms and clears it.
            /// </summary>
            internal System.Threading.Timer dicStruct = null;
            private ulong decoratorStruct;
            private byte[] paramStruct;
            private int classStruct;
            private string m_SchemaStruct;
            private DateTime m_SerializerStruct;
            private Guid dispatcherStruct;
            private int _PrinterStruct;            
            /// <summary>
            /// Channel used to send requests. When it is null, Validate skips sending, but the
            /// timeout check still runs.
            /// </summary>
            private EvaluationLicenseProvider.IRemoteChannel m_MockStruct;
            private EvaluationLicenseProvider.ClientInfo m_SetterStruct;            
            internal NetworkCredential _ServerStruct = null;
            internal string _ObjectStruct = null;
            /// <summary>
            /// Random Guid string created per instance and passed to the per-session timeout
            /// notification.
            /// </summary>
            internal string m_AccountStruct = null;            
            /// <summary>
            /// When set, Validate returns immediately without sending or checking for timeout.
            /// </summary>
            private bool mappingStruct = false;
            private static void NotifyExpired(EvaluationLicenseProvider.ClientInfo info)
            {
                EvaluationLicenseProvider.LicenseHeartbeat.HandleExpiry(info);
            }

            /// <summary>
            /// Stops every registered monitor's timer but keeps them all registered.
            /// </summary>
            internal static void StopAllTimers()
            {
                lock (LicenseMonitor._ProccesorStruct)
                {
                    foreach (KeyValuePair<string, EvaluationLicenseProvider.LicenseMonitor> entry in LicenseMonitor._ProccesorStruct)
                    {
                        entry.Value.StopTimer();
                    }
                }
            }
            /// <summary>
            /// Stops one monitor's timer if the key is registered; unknown keys are ignored.
            /// </summary>
            internal static void StopTimerFor(string key)
            {
                lock (LicenseMonitor._ProccesorStruct)
                {
                    if (LicenseMonitor._ProccesorStruct.ContainsKey((string)(key)))
                    {
                        LicenseMonitor._ProccesorStruct[(string)(key)].StopTimer();
                    }
                }
            }
            /// <summary>
            /// Reads the count without taking the lock.
            /// </summary>
            internal static int Count()
            {
                return LicenseMonitor._ProccesorStruct.Count;
            }
            /// <summary>
            /// Shuts down every monitor and then empties the registry, all under one lock.
            /// </summary>
            internal static void ShutdownAll()
            {
                lock (LicenseMonitor._ProccesorStruct)
                {
                    foreach (KeyValuePair<string, EvaluationLicenseProvider.LicenseMonitor> entry in LicenseMonitor._ProccesorStruct)
                    {
                        entry.Value.Shutdown();
                    }
                    LicenseMonitor._ProccesorStruct.Clear();
                }
            }
            /// <summary>
            /// Shuts down the monitor and removes it, doing nothing for an unknown key.
            /// </summary>
            internal static void Unregister(string key)
            {
                lock (LicenseMonitor._ProccesorStruct)
                {
                    if (LicenseMonitor._ProccesorStruct.ContainsKey((string)(key)))
                    {
                        LicenseMonitor._ProccesorStruct[(string)(key)].Shutdown();
                        LicenseMonitor._ProccesorStruct.Remove((string)(key));
                    }
                }
            }
            /// <summary>
            /// Empties the registry without shutting the monitors down or stopping their timers.
            /// </summary>
            internal static void Clear()
            {
                lock (LicenseMonitor._ProccesorStruct)
                {
                    LicenseMonitor._ProccesorStruct.Clear();
                }
            }
            /// <summary>
            /// Uses Add, so registering an existing key throws.
            /// </summary>
            internal static void Register(string key, EvaluationLicenseProvider.LicenseMonitor monitor)
            {
                LicenseMonitor._ProccesorStruct.Add((string)(key), (EvaluationLicenseProvider.LicenseMonitor)(monitor));
            }

            /// <summary>
            /// Copies the settings and starts the timeout window at construction time.
            /// </summary>
            internal LicenseMonitor(ulong id, byte[] payload, Guid sessionId, int timeoutSeconds, string serverUrl, int interval, EvaluationLicenseProvider.ClientInfo info, EvaluationLicenseProvider.IRemoteChannel channel)
            {
                #region Compiler-generated variable initializations
                this.dicStruct = null;
                this.decoratorStruct = 0U;
                this.paramStruct = null;
                this.classStruct = 0;
                this.m_SchemaStruct = null;
                this.m_SerializerStruct = default(DateTime);
                this.dispatcherStruct = default(Guid);
                this._PrinterStruct = 0;
                this.m_MockStruct = null;
                this.m_SetterStruct = null;
                this._ServerStruct = null;
                this._ObjectStruct = null;
                this.m_AccountStruct = null;
                this.mappingStruct = false;
                #endregion
                this.m_AccountStruct = System.Guid.NewGuid().ToString();
                this.decoratorStruct = (ulong)(id);
                this.paramStruct = (byte[])(payload);
                this.dispatcherStruct = (Guid)(sessionId);
                this.classStruct = (int)(timeoutSeconds);
                this.m_SchemaStruct = (String)(serverUrl);
                this._PrinterStruct = (int)(interval);
                this.m_SetterStruct = (EvaluationLicenseProvider.ClientInfo)(info);
                this.m_MockStruct = (EvaluationLicenseProvider.IRemoteChannel)(channel);
                this.m_SerializerStruct = (DateTime)(DateTime.Now);
            }
            /// <summary>
            /// Disarms and disposes this monitor's timer, ignoring errors. Unlike
            /// LicenseHeartbeat.StopTimer, it touches no static state.
            /// </summary>
            public void StopTimer()
            {
                if (this.dicStruct != null)
                {
                    try
                    {
                        this.dicStruct.Change((int)(-1), (int)(-1));
                        this.dicStruct.Dispose();
                        this.dicStruct = (System.Threading.Timer)(null);
                    }
                    catch
                    { }
                }
            }                        

            internal void Shutdown()
            {
            }
            internal void Reconnect()
            {                
            }
            /// <summary>
            /// Validates every registered monitor in turn under the registry lock, so a slow
            /// channel call delays the others.
            /// </summary>
            internal static void ValidateAll(Object state)
            {
                lock (LicenseMonitor._ProccesorStruct)
                {
                    foreach (KeyValuePair<string, EvaluationLicenseProvider.LicenseMonitor> entry in LicenseMonitor._ProccesorStruct)
                    {
                        entry.Value.Validate((Object)(state));
                    }
                }
            }
            /// <summary>
            /// Validates only the monitor under the given key, if present.
            /// </summary>
            internal static void ValidateOne(Object state, string key)
            {
                lock (LicenseMonitor._ProccesorStruct)
                {
                    if (LicenseMonitor._ProccesorStruct.ContainsKey((string)(key)))
                    {
                        LicenseMonitor._ProccesorStruct[(string)(key)].Validate((Object)(state));
                    }
                }
            }
            /// <summary>
            /// Sends one request over the channel and refreshes the last-success time on a matching
            /// signed reply, then checks for timeout. Passing a boxed true as state sends type 2,
            /// and anything else sends type 1.
            /// </summary>
            internal void Validate(Object state)
            {
                if (this.mappingStruct)
                {
                    return;
                }
                // Tries to reconnect when there is no channel, then checks the channel again
                // before sending.
                if (this.m_MockStruct == null)
                {
                    this.Reconnect();
                }
                if (this.m_MockStruct != null)
                {
                    try
                    {
                        byte[] idBytes = BitConverter.GetBytes((ulong)(this.decoratorStruct));
                        RandomNumberGenerator random = RandomNumberGenerator.Create();
                        byte[] nonce = new byte[]
                        {
                            (byte)(((byte)(0))), (byte)(((byte)(0))), (byte)(((byte)(0))), (byte)(((byte)(0))), (byte)(((byte)(0))), (byte)(((byte)(0))), (byte)(((byte)(0))), (byte)(((byte)(0)))
                        };
                        random.GetBytes((byte[])(nonce));
                        // Same 33-byte header plus payload layout as the heartbeat requests.
                        byte[] request = new byte[33 + this.paramStruct.Length];
                        if (state is Boolean && (Boolean)(state))
                        {
                            request[(int)(0)] = (byte)(((byte)(2)));
                        }
                        else
                        {
                            request[(int)(0)] = (byte)(((byte)(1)));
                        }
                        Array.Copy((Array)(idBytes), (Int32)(0), (Array)(request), (Int32)(1), (Int32)(8));
                        Array.Copy((Array)(nonce), (Int32)(0), (Array)(request), (Int32)(9), (Int32)(8));
                        Array.Copy((Array)(this.dispatcherStruct.ToByteArray()), (Int32)(0), (Array)(request), (Int32)(17), (Int32)(16));
                        Array.Copy((Array)(this.paramStruct), (Int32)(0), (Array)(request), (Int32)(33), (Int32)(this.paramStruct.Length));
                        // The second argument, 13, is passed to the channel as given.
                        byte[] response = (Byte[])(this.m_MockStruct.SendRequest((byte[])(request), (Int32)(13)));
                        if (response != null && ((Int32)(response.Length)) >= 8)
                        {
                            byte[] data = (Byte[])(response);
                            // The reply must pass the policy check before it is parsed.
                            if (EvaluationLicenseProvider.ClientInfo.LoadPolicy((byte[])(data)))
                            {
                                MemoryStream stream = new MemoryStream((byte[])(data));
                                BinaryReader reader = new BinaryReader((Stream)(stream));
                                // Reply layout: a 4-byte length, that many signature bytes, then
                                // the content. For example, 100 bytes with a length of 64 leave
                                // 100 - 4 - 64 = 32 content bytes.
                                stream.Position = (long)(0);
                                byte[] signature = (Byte[])(reader.ReadBytes((int)(reader.ReadInt32())));
                                byte[] content = (Byte[])(reader.ReadBytes((int)(((Int32)(stream.Length)) - 4 - ((Int32)(signature.Length)))));
                                reader.Close();
                                // Given the offsets passed, the first 8 content bytes must equal
                                // the nonce and content bytes 8-23 must equal the session Guid
                                // bytes.
                                if (EvaluationLicenseProvider.CompareBytes((byte[])(nonce), (byte[])(content), (Int32)(0), (Int32)(0), (Int32)(8)) && EvaluationLicenseProvider.CompareBytes((byte[])(this.dispatcherStruct.ToByteArray()), (byte[])(content), (Int32)(0), (Int32)(8), (Int32)(16)))
                                {
                                    this.m_SerializerStruct = (DateTime)(DateTime.Now);
                                }
                            }
                        }
                    }
                    catch
                    {
                        try
                        {
                            this.Shutdown();
                        }
                        catch
                        { }
                        try
                        {
                            this.Reconnect();
                        }
                        catch
                        { }
                    }
                }
                // Checked after each attempt, whether it succeeded or not, so repeated failures
                // end in expiry once the timeout passes.
                if ((DateTime.Now - (DateTime)(this.m_SerializerStruct)).TotalSeconds > ((Int32)(this.classStruct)))
                {
                    #region License Block
                    if (IntelliLock.Licensing.EvaluationMonitor.NewWrapper()._DispatcherRequest)
                    {
                        IntelliLock.Licensing.EvaluationMonitor.NewWrapper().printerRequest = IntelliLock.Licensing.LicenseStatus.ServerTimeout;
                    }
                    else
                    {
                        if (IntelliLock.Licensing.EvaluationMonitor.NewWrapper().ResetMethod() == IntelliLock.Licensing.LicenseLocation.HDD)
                        {
                            IntelliLock.Licensing.EvaluationMonitor.NewWrapper().InvokeMethod(IntelliLock.Licensing.LicenseStatus.ServerTimeout);
                        }
                        if (IntelliLock.Licensing.EvaluationMonitor.NewWrapper().ResetMethod() == IntelliLock.Licensing.LicenseLocation.ExternalAssembly)
                        {
                            IntelliLock.Licensing.EvaluationMonitor.NewWrapper().FlushMethod(IntelliLock.Licensing.LicenseStatus.ServerTimeout);
                        }
                    }
                    #endregion

                    this.StopTimer();
                    // Reports the timeout for this monitor's own id and then the general timeout.
                    IntelliLock.Licensing.EvaluationMonitor.ServerTimeout((String)(this.m_AccountStruct));                    
                    IntelliLock.Licensing.EvaluationMonitor.ServerTimeout();

                    // Runs the same expiry handling as the heartbeat, which may end the process.
                    EvaluationLicenseProvider.LicenseMonitor.NotifyExpired((EvaluationLicenseProvider.ClientInfo)(this.m_SetterStruct));

                    return;
                }
            }
        }
        #endregion
    }
    #endregion
}
