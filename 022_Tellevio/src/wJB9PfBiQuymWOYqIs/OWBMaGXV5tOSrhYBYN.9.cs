/*
 * Helper types for a license provider: string holders, property bags, enumerators, an HTTP poster
 * and timer-driven server checks. Property bags either wrap a string dictionary or lazily read and
 * cache values from a JkbsdvYOWuWSAVsBc0 source, and enumerators pull those sources one at a time
 * from a wd9bBTtD5kUEaeaE4v. The periodic checks send a request made of an id, a fresh 8-byte
 * random nonce, a session GUID and a payload, and accept a reply that echoes the nonce. Each
 * accepted reply refreshes a last-success time. Once that time is older than the configured number
 * of seconds, a check marks the license status Insufficient, stops its timer and runs the shared
 * expiry routine Fe22dNj0ad.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Net;

using System.Diagnostics;
using System.Reflection;
using System.Text;

using System.Security.Cryptography;

using System.Runtime.InteropServices;

using System.Net.Security;

using System.Threading;

using System.IO;

using Microsoft.Win32;

namespace wJB9PfBiQuymWOYqIs
{
    internal partial class OWBMaGXV5tOSrhYBYN : LicenseProvider
    {
        internal partial class DWAVFtRE6TYeXcfdJq
        {
            /// <summary>
            /// Stores the first value and prepends one fixed string unless the value already
            /// contains another fixed string. A value that has the marker is kept unchanged; any
            /// other value becomes prefix plus value. The value must not be null, because Contains
            /// is called on it.
            /// </summary>
            public DWAVFtRE6TYeXcfdJq(string registryValue)
            {
                // Every constructor in this file makes this same static call before it sets any
                // field.
                global::XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
                // The other two fields start empty rather than null, so an object built with the
                // one-argument constructor still has non-null strings in them.
                _RegistryParameter = "";
                consumerParameter = "";
                m_StructParameter = "";
                _RegistryParameter = registryValue;
                string referenceParameter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(3818);
                if (!_RegistryParameter.Contains(referenceParameter))
                {
                    string messageParameter = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(17510);
                    _RegistryParameter = messageParameter + _RegistryParameter;
                }
            }
            /// <summary>
            /// Chains to the one-argument constructor, so the prefix rule runs before the second
            /// value is stored; the static call above therefore runs once per constructor in the
            /// chain.
            /// </summary>
            public DWAVFtRE6TYeXcfdJq(string registryValue, string consumerValue)
                : this(registryValue)
            {
                global::XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
                consumerParameter = consumerValue;
            }
            /// <summary>
            /// Chains through both shorter constructors, so the prefix rule and the second value
            /// are applied before the third value is set.
            /// </summary>
            public DWAVFtRE6TYeXcfdJq(string registryValue, string consumerValue, string structValue)
                : this(registryValue, consumerValue)
            {
                global::XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
                m_StructParameter = structValue;
            }
        }
        /// <summary>
        /// Read-only property bag over a string-to-string dictionary; each value found is returned
        /// wrapped in a new mSx4Vtu6Xu9OT41rGY.
        /// </summary>
        internal class AYhknWneaS463yLWPg : pUjarH3628ucsRw6N3
        {
            /// <summary>
            /// Dictionary of key/value string-string.
            /// </summary>
            internal Dictionary<string, string> m_ProducerParameter;
            /// <summary>
            /// Default constructor of the class.
            /// </summary>
            public AYhknWneaS463yLWPg()
            {
                global::XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
                m_ProducerParameter = new Dictionary<string, string>();
            }
            /// <summary>
            /// Gets string values from their keys, matching the key case-insensitively when there is no exact match. Returns null if the key is not found.
            /// </summary>
            /// <param name="key">Name</param>
            /// <returns>String Value object.</returns>
            public mSx4Vtu6Xu9OT41rGY this[string key]
            {
                get
                {
                    string value = "";
                    // Exact, case-sensitive lookup is tried first because it is a single hash
                    // lookup; a null key makes Dictionary throw ArgumentNullException.
                    if (m_ProducerParameter.TryGetValue(key, out value))
                    {
                        return new mSx4Vtu6Xu9OT41rGY(value);
                    }
                    else
                    {
                        // The fallback compares upper-cased keys in a linear scan, using
                        // current-culture rules. If keys "Name" and "NAME" both exist and "name"
                        // is requested, there is no exact match; both keys upper-case to "NAME",
                        // so the one met first in enumeration order wins.
                        string upperKey = key.ToUpper();
                        foreach (KeyValuePair<string, string> entry in m_ProducerParameter)
                        {
                            if (entry.Key.ToUpper() == upperKey)
                            {
                                return new mSx4Vtu6Xu9OT41rGY(entry.Value);
                            }
                        }
                        // A missing key yields null, not an exception, so callers must test the
                        // result.
                        return null;
                    }
                }
            }
            /// <summary>
            /// Gets a reference of the current instance of the class.
            /// </summary>
            /// <value>The current instance.</value>
            public pUjarH3628ucsRw6N3 Properties
            {
                get
                {
                    // Returns the same object, so callers that only hold the base type reach the
                    // same indexer and dictionary.
                    return this;
                }
            }
        }
        /// <summary>
        /// Property bag that reads each key from a JkbsdvYOWuWSAVsBc0 source on first use and keeps
        /// the wrapped result. After Dispose, keys already cached still resolve, but keys not yet
        /// cached return null.
        /// </summary>
        internal class mHLU0ivJkw4oK1QIJH : pUjarH3628ucsRw6N3, IDisposable
        {
            /// <summary>
            /// Cache of the values read so far, by key.
            /// </summary>
            internal Dictionary<string, mSx4Vtu6Xu9OT41rGY> _ListParameter;
            private readonly JkbsdvYOWuWSAVsBc0 m_ErrorParameter;
            /// <summary>
            /// Default constructor of the class.
            /// </summary>
            public mHLU0ivJkw4oK1QIJH(JkbsdvYOWuWSAVsBc0 source)
            {
                global::XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
                _ListParameter = new Dictionary<string, mSx4Vtu6Xu9OT41rGY>();
                m_ErrorParameter = source;
            }
            /// <summary>
            /// Gets values from their keys. A value not yet cached is read from the source and cached; null is returned if the source has none.
            /// </summary>
            /// <param name="key">Name</param>
            /// <returns>String Value object.</returns>
            public mSx4Vtu6Xu9OT41rGY this[string key]
            {
                get
                {
                    mSx4Vtu6Xu9OT41rGY value = null;
                    // The cache uses the default, case-sensitive comparer, so "a" and "A" are
                    // fetched and cached separately.
                    if (_ListParameter.TryGetValue(key, out value))
                    {
                        return value;
                    }
                    else
                    {
                        object rawValue = ReadValue(key);
                        // Null results are not cached, so each later request for a missing key
                        // goes back to the source.
                        if (rawValue == null)
                        {
                            return null;
                        }
                        else
                        {
                            value = new mSx4Vtu6Xu9OT41rGY(rawValue);
                            _ListParameter.Add(key, value);
                            return value;
                        }
                    }
                }
            }
            private object ReadValue(string key)
            {
                // The source is not consulted after Dispose or when the constructor received null;
                // both cases behave like a missing key.
                if (m_ClassParameter || m_ErrorParameter == null)
                {
                    return null;
                }
                else
                {
                    return mHLU0ivJkw4oK1QIJH.tGN2hq7kev(m_ErrorParameter, key);
                }
            }
            /// <summary>
            /// Static pass-through to the source's mmaSzrS5ts; any exception it throws reaches the
            /// indexer's caller.
            /// </summary>
            internal static object tGN2hq7kev(JkbsdvYOWuWSAVsBc0 source, string name)
            {
                return source.mmaSzrS5ts(name);
            }
            /// <summary>
            /// Set once by Dispose and never cleared.
            /// </summary>
            bool m_ClassParameter;
            /// <summary>
            /// Only sets the flag; the source object itself is left untouched.
            /// </summary>
            public void Dispose()
            {
                if (!m_ClassParameter)
                {
                    m_ClassParameter = true;
                }
            }
            /// <summary>
            /// Gets a reference of the current instance of the class.
            /// </summary>
            /// <value>The current instance.</value>
            public pUjarH3628ucsRw6N3 Properties
            {
                get
                {
                    return this;
                }
            }
            /// <summary>
            /// The finalizer only repeats the flag change made by Dispose.
            /// </summary>
            ~mHLU0ivJkw4oK1QIJH()
            {
                Dispose();
            }
        }
        /// <summary>
        /// Collection of property bags backed by a list. The list starts empty here and is filled
        /// through the internal field.
        /// </summary>
        internal class xy8PtLZi6SIJ9RDM8k : DvBbypcVpxiOkLsNA8, IEnumerable<pUjarH3628ucsRw6N3>
        {
            internal List<pUjarH3628ucsRw6N3> _VisitorParameter;
            public IEnumerator<pUjarH3628ucsRw6N3> GetEnumerator()
            {
                return _VisitorParameter.GetEnumerator();
            }
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return _VisitorParameter.GetEnumerator();
            }
            public xy8PtLZi6SIJ9RDM8k()
            {
                global::XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
                _VisitorParameter = new List<pUjarH3628ucsRw6N3>();
            }
        }
        /// <summary>
        /// Enumerable view over a wd9bBTtD5kUEaeaE4v source. Every GetEnumerator call builds a new
        /// c1rhA4Jf1ZdGObI0qe, which rewinds the shared source, so two enumerations at once share
        /// one position in it.
        /// </summary>
        internal class R09YQoe4rOFuQV8JSc : DvBbypcVpxiOkLsNA8, IEnumerable<pUjarH3628ucsRw6N3>, IDisposable
        {
            /// <summary>
            /// Not set by the constructor. While it is null, enumerators are created with a null
            /// source and MoveNext returns false at once.
            /// </summary>
            internal wd9bBTtD5kUEaeaE4v _InterceptorParameter;
            public IEnumerator<pUjarH3628ucsRw6N3> GetEnumerator()
            {
                return new c1rhA4Jf1ZdGObI0qe(_InterceptorParameter);
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return new c1rhA4Jf1ZdGObI0qe(_InterceptorParameter);
            }
            bool advisorParameter;
            /// <summary>
            /// Only sets the flag; enumeration keeps working after Dispose because the source is
            /// not touched.
            /// </summary>
            public void Dispose()
            {
                if (!advisorParameter)
                {
                    advisorParameter = true;
                }
            }
            ~R09YQoe4rOFuQV8JSc()
            {
                Dispose();
            }
            public R09YQoe4rOFuQV8JSc()
            {
                global::XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
            }
        }
        /// <summary>
        /// Enumerator that pulls one JkbsdvYOWuWSAVsBc0 at a time from the source and exposes each
        /// as a caching property bag.
        /// </summary>
        internal class c1rhA4Jf1ZdGObI0qe : IEnumerator<pUjarH3628ucsRw6N3>, IDisposable
        {
            private readonly wd9bBTtD5kUEaeaE4v _ProcParameter;
            private bool valDatabase;
            private pUjarH3628ucsRw6N3 _ComposerDatabase;
            internal c1rhA4Jf1ZdGObI0qe(wd9bBTtD5kUEaeaE4v source)
            {
                global::XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
                // Current is null until the first successful MoveNext.
                Current = null;
                _ProcParameter = source;
                if (source != null)
                {
                    // Calls the same method that Reset uses, so each new enumerator starts from
                    // the source's beginning.
                    source.zemSMiHxFx();
                }
            }
            public pUjarH3628ucsRw6N3 Current
            {
                get
                {
                    return _ComposerDatabase;
                }
                private set
                {
                    _ComposerDatabase = value;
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
            /// Each call fetches one item and wraps it in a new mHLU0ivJkw4oK1QIJH. A null fetch
            /// ends the sequence and leaves Current at the last item. After Dispose the method
            /// returns false without fetching.
            /// </summary>
            public bool MoveNext()
            {
                if (!valDatabase)
                {
                    JkbsdvYOWuWSAVsBc0 mortgageDatabase = OWBMaGXV5tOSrhYBYN.c1rhA4Jf1ZdGObI0qe.Ryy2YmBQQm(_ProcParameter);
                    if (mortgageDatabase != null)
                    {
                        Current = new mHLU0ivJkw4oK1QIJH(mortgageDatabase);
                        return true;
                    }
                }
                return false;
            }
            /// <summary>
            /// Requests one item via usRSfPFxM8(-1, 1, ...); the fetched count is ignored, and
            /// whether the out object is null alone decides if an item came back.
            /// </summary>
            internal static JkbsdvYOWuWSAVsBc0 Ryy2YmBQQm(wd9bBTtD5kUEaeaE4v source)
            {
                if (source == null)
                {
                    return null;
                }
                JkbsdvYOWuWSAVsBc0 conditionDatabase = null;
                UInt32 fetchedCount;
                source.usRSfPFxM8(-1, 1, out conditionDatabase, out fetchedCount);
                return conditionDatabase;
            }
            /// <summary>
            /// After Dispose, or with no source, Reset does nothing.
            /// </summary>
            public void Reset()
            {
                if (!valDatabase && _ProcParameter != null)
                {
                    _ProcParameter.zemSMiHxFx();
                }
            }
            /// <summary>
            /// Sets the flag that makes MoveNext and Reset stop working; the source is not
            /// released.
            /// </summary>
            public void Dispose()
            {
                if (!valDatabase)
                {
                    valDatabase = true;
                }
            }
        }
        /// <summary>
        /// Posts a byte array to a URL and returns the response body.
        /// </summary>
        internal class zZt4N4dRhx0luDoZP8
        {
            private string parameterDatabase;
            /// <summary>
            /// If the URL ends with one fixed string, its last five characters are cut and another
            /// fixed string is appended. A null URL throws at EndsWith.
            /// </summary>
            public zZt4N4dRhx0luDoZP8(string url)
            {
                global::XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
                parameterDatabase = string.Empty;
                parameterDatabase = url;
                if (parameterDatabase.EndsWith(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(17542)))
                {
                    parameterDatabase = parameterDatabase.Substring(0, parameterDatabase.Length - 5) + VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(17556);
                }
            }
            /// <summary>
            /// Never throws for a failed upload; failure and an empty reply both give an empty
            /// array.
            /// </summary>
            public byte[] Mhx2uUyM0v(byte[] data)
            {
                return OWBMaGXV5tOSrhYBYN.zZt4N4dRhx0luDoZP8.UploadOrEmpty(parameterDatabase, data);
            }
            /// <summary>
            /// Unlike Mhx2uUyM0v, this reports failure through the return value, so an empty reply
            /// from a successful call can be told apart from an error.
            /// </summary>
            public bool UOC2PvlHRN(byte[] data, out byte[] response)
            {
                try
                {
                    response = OWBMaGXV5tOSrhYBYN.zZt4N4dRhx0luDoZP8.Upload(parameterDatabase, data);
                    return true;
                }
                catch
                {
                    response = new byte[0];
                    return false;
                }
            }
            private static byte[] UploadOrEmpty(string url, byte[] data)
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
            /// A new WebClient is made and disposed for each call. One fixed header is added and
            /// the data is sent with a fixed method string. A malformed URL makes the Uri
            /// constructor throw, which both callers catch.
            /// </summary>
            private static byte[] Upload(string url, byte[] data)
            {
                using (WebClient client = new System.Net.WebClient())
                {
                    client.Headers.Add(VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(17570), VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(17598));
                    return client.UploadData(new Uri(url), VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.KqT1ttjTA(17668), data);
                }
            }
        }
        /// <summary>
        /// One-shot handler: the first timer tick that finds _Token set triggers gMvQlaXvHe(true)
        /// and then removes the timer.
        /// </summary>
        private class l6ni1289ZfphQrD2hn
        {
            /// <summary>
            /// Only ever disposed and set to null in this class.
            /// </summary>
            internal static System.Threading.Timer databaseDatabase;

            static private bool singletonDatabase;
            static private object m_PredicateDatabase;

            /// <summary>
            /// The lock plus the flag ensure the action runs at most once, even if ticks overlap.
            /// The flag is set before gMvQlaXvHe is called, so a re-entrant tick cannot repeat it.
            /// While _Token is false nothing changes and later ticks try again.
            /// </summary>
            internal static void mxQ2nJmIaY(object state)
            {
                lock (m_PredicateDatabase)
                {
                    if (!singletonDatabase)
                    {
                        if (OWBMaGXV5tOSrhYBYN._Token)
                        {
                            singletonDatabase = true;
                            OWBMaGXV5tOSrhYBYN.gMvQlaXvHe(true);
                            juU2vhCQ0E();
                        }
                    }
                }
            }

            /// <summary>
            /// Disposes the timer and clears the field; it does not take the lock itself.
            /// </summary>
            public static void juU2vhCQ0E()
            {
                if (databaseDatabase != null)
                {
                    databaseDatabase.Dispose();
                }
                databaseDatabase = null;
            }

            public l6ni1289ZfphQrD2hn()
            {
                global::XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
            }

            /// <summary>
            /// Creates the lock object before any callback can run; lock on a null object would
            /// throw.
            /// </summary>
            static l6ni1289ZfphQrD2hn()
            {
                global::XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
                singletonDatabase = false;
                m_PredicateDatabase = new object();
            }
        }
        // holds the data for a periodic license check at the server
        internal class PIaqV9Ws83UwdJJ7Cd
        {
            /// <summary>
            /// Cleared by BtC28qfp86 whenever the check is stopped.
            /// </summary>
            internal static OWBMaGXV5tOSrhYBYN.PIaqV9Ws83UwdJJ7Cd m_MapperDatabase;
            /// <summary>
            /// Main Timer.
            /// </summary>
            internal System.Threading.Timer m_PublisherDatabase;
            /// <summary>
            /// Id written into bytes 1–8 of every request.
            /// </summary>
            private ulong pageDatabase;
            /// <summary>
            /// Payload appended to each request from byte 33 onward.
            /// </summary>
            private byte[] propertyDatabase;
            /// <summary>
            /// Allowed number of seconds since the last accepted reply before the check expires.
            /// </summary>
            private int instanceDatabase;
            private string _AttributeDatabase;
            /// <summary>
            /// Time of the last accepted reply. Because the constructor sets it, the first timeout
            /// is counted from construction.
            /// </summary>
            private DateTime m_CodeDatabase;
            private Guid _HelperDatabase;
            private int containerDatabase;
            private UL74ma5H5OqpklK08X m_ExporterDatabase;
            /// <summary>
            /// Expiry routine shared by both kinds of check. If _ComparatorParameter is set it
            /// shows _ObserverParameter, first, when _GlobalParameter is also set, optionally
            /// starting a 30-second timer and calling uIuQEjF8je on Windows. LicenseExpiredCall
            /// always runs, and with _GlobalParameter TocQ0EiQA0 is called last.
            /// </summary>
            internal static void Fe22dNj0ad(UL74ma5H5OqpklK08X settings)
            {
                if (settings._ComparatorParameter)
                {
                    string message = settings._ObserverParameter;
                    if (settings._GlobalParameter)
                    {
                        if (OWBMaGXV5tOSrhYBYN._Decorator)
                        {
                            // Due time and period are both 30000 ms, so the first tick comes after
                            // 30 seconds and then every 30 seconds.
                            OWBMaGXV5tOSrhYBYN.Pje9uo0pXj4x98Rgqj.globalDatabase = new System.Threading.Timer(new Pje9uo0pXj4x98Rgqj().nAfbPjXhsO, null, 30000, 30000);
                        }
                        try
                        {
                            // The call is made only on Windows, and any exception it throws is
                            // swallowed so the message is still shown.
                            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                            {
                                OWBMaGXV5tOSrhYBYN.uIuQEjF8je(Process.GetCurrentProcess().MainWindowHandle, false);
                            }
                        }
                        catch { }
                    }
                    OWBMaGXV5tOSrhYBYN.ShowMessage(message);
                }
                // Runs whether or not a message was shown.
                IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
                if (settings._GlobalParameter)
                {
                    try
                    {
                        // Exceptions are swallowed because this is the routine's last step.
                        OWBMaGXV5tOSrhYBYN.TocQ0EiQA0(OWBMaGXV5tOSrhYBYN.g65QM0XRrA(), 1);
                    }
                    catch { }
                }
            }
            public PIaqV9Ws83UwdJJ7Cd(ulong id, byte[] payload, System.Guid session, int timeoutSeconds, string url, int containerValue, UL74ma5H5OqpklK08X settings)
            {
                global::XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
                pageDatabase = id;
                propertyDatabase = payload;
                _HelperDatabase = session;
                instanceDatabase = timeoutSeconds;
                _AttributeDatabase = url;
                containerDatabase = containerValue;
                m_ExporterDatabase = settings;
                m_CodeDatabase = System.DateTime.Now;
            }
            /// <summary>
            /// Change(-1, -1) stops further callbacks before the timer is disposed. The static
            /// m_MapperDatabase is cleared even when there was no timer.
            /// </summary>
            public void BtC28qfp86()
            {
                if (m_PublisherDatabase != null)
                {
                    try
                    {
                        m_PublisherDatabase.Change(-1, -1);
                        m_PublisherDatabase.Dispose();
                        m_PublisherDatabase = null;
                    }
                    catch { }
                }
                m_MapperDatabase = null;
            }
            /// <summary>
            /// Sends a single request with type byte 2, using the same layout and reply check as
            /// the timer tick but without the timeout test.
            /// </summary>
            internal void g1b2Wec9Jg()
            {
                try
                {
                    byte[] idBytes = BitConverter.GetBytes(pageDatabase);
                    byte[] nonce = new byte[8];
                    RandomNumberGenerator.Fill(nonce);
                    // Request layout: byte 0 type, bytes 1–8 id in machine byte order, 9–16 nonce,
                    // 17–32 session GUID, then the payload. A 10-byte payload gives 33 + 10 = 43
                    // bytes.
                    byte[] request = new byte[33 + propertyDatabase.Length];
                    request[0] = 2;
                    Array.Copy(idBytes, 0, request, 1, 8);
                    Array.Copy(nonce, 0, request, 9, 8);
                    Array.Copy(_HelperDatabase.ToByteArray(), 0, request, 17, 16);
                    Array.Copy(propertyDatabase, 0, request, 33, propertyDatabase.Length);
                    OWBMaGXV5tOSrhYBYN.zZt4N4dRhx0luDoZP8 client = new OWBMaGXV5tOSrhYBYN.zZt4N4dRhx0luDoZP8(_AttributeDatabase);
                    // A failed upload returns an empty array, which fails the length test, so the
                    // last-success time is unchanged.
                    byte[] response = client.Mhx2uUyM0v(request);
                    if (response != null && response.Length >= 8)
                    {
                        byte[] decrypted = new byte[0];
                        // The algorithm comes from TyTXRgSF4 and is forced to CBC; m_Server and
                        // m_Iterator are the key and IV passed to CreateDecryptor.
                        System.Security.Cryptography.SymmetricAlgorithm algorithm = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.TyTXRgSF4();
                        algorithm.Mode = System.Security.Cryptography.CipherMode.CBC;
                        System.Security.Cryptography.ICryptoTransform decryptor = algorithm.CreateDecryptor(OWBMaGXV5tOSrhYBYN.m_Server, OWBMaGXV5tOSrhYBYN.m_Iterator);
                        System.IO.MemoryStream memory = new System.IO.MemoryStream();
                        System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(memory, decryptor, System.Security.Cryptography.CryptoStreamMode.Write);
                        cryptoStream.Write(response, 0, response.Length);
                        // A reply with bad padding or length throws here, and the outer catch
                        // leaves the last-success time unchanged.
                        cryptoStream.FlushFinalBlock();
                        decrypted = memory.ToArray();
                        memory.Close();
                        cryptoStream.Close();
                        // Only an 8-byte plaintext is accepted. It is passed with the nonce to
                        // RLcQivBbyp (offsets 0 and 0, count 8), and only a true result refreshes
                        // the time.
                        if (decrypted != null && decrypted.Length == 8)
                        {
                            if (OWBMaGXV5tOSrhYBYN.RLcQivBbyp(decrypted, nonce, 0, 0, 8))
                            {
                                m_CodeDatabase = System.DateTime.Now;
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            /// <summary>
            /// Timer callback. It first checks whether the last accepted reply is too old; if not,
            /// it sends a type-1 request. With a 600-second timeout and a last success 601 seconds
            /// ago, the expiry path runs and no request is sent on this tick.
            /// </summary>
            internal void yGI2EVtEWE(object state)
            {
                if ((System.DateTime.Now - m_CodeDatabase).TotalSeconds > instanceDatabase)
                {
                    // With m_CallbackSingleton set the status field is written directly. Otherwise
                    // the status is changed only when the license location is HDD or
                    // ExternalAssembly, and any other location leaves it as it is.
                    if (IntelliLock.Licensing.EvaluationMonitor.ResetComposer().m_CallbackSingleton)
                    {
                        IntelliLock.Licensing.EvaluationMonitor.ResetComposer().definitionSingleton = IntelliLock.Licensing.LicenseStatus.Insufficient;
                    }
                    else
                    {
                        if (IntelliLock.Licensing.EvaluationMonitor.ResetComposer().CheckVal() == IntelliLock.Licensing.LicenseLocation.HDD)
                        {
                            IntelliLock.Licensing.EvaluationMonitor.ResetComposer().DefineVal(IntelliLock.Licensing.LicenseStatus.Insufficient);
                        }
                        if (IntelliLock.Licensing.EvaluationMonitor.ResetComposer().CheckVal() == IntelliLock.Licensing.LicenseLocation.ExternalAssembly)
                        {
                            IntelliLock.Licensing.EvaluationMonitor.ResetComposer().ReflectVal(IntelliLock.Licensing.LicenseStatus.Insufficient);
                        }
                    }
                    // The timer is stopped before the timeout and expiry calls, so later ticks do
                    // not repeat them.
                    BtC28qfp86();
                    IntelliLock.Licensing.EvaluationMonitor.ServerTimeout();
                    OWBMaGXV5tOSrhYBYN.PIaqV9Ws83UwdJJ7Cd.Fe22dNj0ad(m_ExporterDatabase);
                    return;
                }

                try
                {
                    byte[] idBytes = BitConverter.GetBytes(pageDatabase);
                    byte[] nonce = new byte[8];
                    RandomNumberGenerator.Fill(nonce);
                    byte[] request = new byte[33 + propertyDatabase.Length];
                    request[0] = 1;
                    Array.Copy(idBytes, 0, request, 1, 8);
                    Array.Copy(nonce, 0, request, 9, 8);
                    Array.Copy(_HelperDatabase.ToByteArray(), 0, request, 17, 16);
                    Array.Copy(propertyDatabase, 0, request, 33, propertyDatabase.Length);
                    OWBMaGXV5tOSrhYBYN.zZt4N4dRhx0luDoZP8 client = new OWBMaGXV5tOSrhYBYN.zZt4N4dRhx0luDoZP8(_AttributeDatabase);
                    byte[] response = client.Mhx2uUyM0v(request);
                    // Same reply handling as g1b2Wec9Jg: decrypt, require 8 bytes, check against
                    // the nonce, then refresh the time.
                    if (response != null && response.Length >= 8)
                    {

                        byte[] decrypted = new byte[0];
                        System.Security.Cryptography.SymmetricAlgorithm algorithm = VahtKfGsUfT5ndRneX.Jf4jnYQER5ND09sQ9p.TyTXRgSF4();
                        algorithm.Mode = System.Security.Cryptography.CipherMode.CBC;
                        System.Security.Cryptography.ICryptoTransform decryptor = algorithm.CreateDecryptor(OWBMaGXV5tOSrhYBYN.m_Server, OWBMaGXV5tOSrhYBYN.m_Iterator);
                        System.IO.MemoryStream memory = new System.IO.MemoryStream();
                        System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(memory, decryptor, System.Security.Cryptography.CryptoStreamMode.Write);
                        cryptoStream.Write(response, 0, response.Length);
                        cryptoStream.FlushFinalBlock();
                        decrypted = memory.ToArray();
                        memory.Close();
                        cryptoStream.Close();

                        if (decrypted != null && decrypted.Length == 8)
                        {
                            if (OWBMaGXV5tOSrhYBYN.RLcQivBbyp(decrypted, nonce, 0, 0, 8))
                            {
                                m_CodeDatabase = System.DateTime.Now;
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
        /// Variant of the periodic check that sends through a VXJPxnbQTwyk7ykB8o connection rather
        /// than HTTP. Instances are registered in a static dictionary by key so they can be ticked,
        /// stopped or removed one at a time or all together.
        /// </summary>
        internal class gj0iltEQC143M05o9a
        {
            internal System.Threading.Timer identifierDatabase;

            /// <summary>
            /// Shared registry and lock object for all instances. tCMbVaqpUc and MEdb9L9ifO use it
            /// without taking the lock, unlike the other static members.
            /// </summary>
            static private Dictionary<string, OWBMaGXV5tOSrhYBYN.gj0iltEQC143M05o9a> configurationDatabase;
            private ulong m_ItemDatabase;
            private byte[] m_ParamDatabase;
            private int m_RecordDatabase;
            private string m_AccountDatabase;
            private DateTime collectionDatabase;
            private Guid m_CallbackDatabase;
            /// <summary>
            /// When true, zrbb2vuU3e returns at once; the constructor leaves it false.
            /// </summary>
            private bool m_ModelDatabase;
            /// <summary>
            /// Fresh GUID string per instance, passed to ServerTimeout when this instance expires.
            /// </summary>
            internal string _MapDatabase;
            private VXJPxnbQTwyk7ykB8o m_FactoryDatabase;
            private UL74ma5H5OqpklK08X workerDatabase;
            internal NetworkCredential m_WriterDatabase;
            internal string m_RuleDatabase;
            /// <summary>
            /// Stored by the constructor; the shown methods do not read it.
            /// </summary>
            private int m_DefinitionDatabase;
            static gj0iltEQC143M05o9a()
            {
                global::XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
                configurationDatabase = new Dictionary<string, OWBMaGXV5tOSrhYBYN.gj0iltEQC143M05o9a>();
            }
            static private void OnExpired(UL74ma5H5OqpklK08X settings)
            {
                OWBMaGXV5tOSrhYBYN.PIaqV9Ws83UwdJJ7Cd.Fe22dNj0ad(settings);
            }
            /// <summary>
            /// Disposes the timers of all entries.
            /// </summary>
            internal static void qMIbQiDwiG()
            {
                // Only stops the timers; entries stay in the dictionary and can still be ticked by
                // H1Obia1MDC.
                lock (configurationDatabase)
                {

                    foreach (KeyValuePair<string, OWBMaGXV5tOSrhYBYN.gj0iltEQC143M05o9a> visitorDatabase in configurationDatabase)
                    {
                        visitorDatabase.Value.W4ub6BodUk();
                    }
                    return;
                }
            }
            /// <summary>
            /// Stops one entry's timer but keeps it registered; an unknown key is ignored.
            /// </summary>
            internal static void rZVbGE3SyW(string key)
            {
                lock (configurationDatabase)
                {
                    if (configurationDatabase.ContainsKey(key))
                    {
                        configurationDatabase[key].W4ub6BodUk();
                    }
                }
            }
            internal static int MEdb9L9ifO()
            {
                return configurationDatabase.Count;
            }
            /// <summary>
            /// Calls ri2bXiXJli on each entry and then empties the registry. Timers are not stopped
            /// here, so call qMIbQiDwiG first if they must stop.
            /// </summary>
            internal static void dw3baL7t3E()
            {
                lock (configurationDatabase)
                {

                    foreach (KeyValuePair<string, OWBMaGXV5tOSrhYBYN.gj0iltEQC143M05o9a> visitorDatabase in configurationDatabase)
                    {
                        visitorDatabase.Value.ri2bXiXJli();
                    }
                    configurationDatabase.Clear();
                }
            }
            /// <summary>
            /// Removes one entry after calling ri2bXiXJli on it; its timer is not stopped, and an
            /// unknown key is ignored.
            /// </summary>
            internal static void UAmbwrswsI(string key)
            {
                lock (configurationDatabase)
                {
                    if (configurationDatabase.ContainsKey(key))
                    {
                        configurationDatabase[key].ri2bXiXJli();
                        configurationDatabase.Remove(key);
                    }
                }
            }
            /// <summary>
            /// Empties the registry without calling anything on the entries.
            /// </summary>
            internal static void Lb9bHgl3Qc()
            {
                lock (configurationDatabase)
                {
                    configurationDatabase.Clear();
                }
            }
            /// <summary>
            /// Dictionary.Add throws ArgumentException for a key that is already registered.
            /// </summary>
            internal static void tCMbVaqpUc(string key, OWBMaGXV5tOSrhYBYN.gj0iltEQC143M05o9a entry)
            {
                configurationDatabase.Add(key, entry);
            }
            /// <summary>
            /// The constructor does not register the instance or create its timer; callers add it
            /// with tCMbVaqpUc and assign identifierDatabase. The last-success time starts now.
            /// </summary>
            internal gj0iltEQC143M05o9a(ulong id, byte[] payload, System.Guid session, int timeoutSeconds, string account, int definitionValue, UL74ma5H5OqpklK08X settings, VXJPxnbQTwyk7ykB8o connection)
            {
                global::XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
                _MapDatabase = System.Guid.NewGuid().ToString();
                m_ItemDatabase = id;
                m_ParamDatabase = payload;
                m_CallbackDatabase = session;
                m_RecordDatabase = timeoutSeconds;
                m_AccountDatabase = account;
                m_DefinitionDatabase = definitionValue;
                workerDatabase = settings;
                m_FactoryDatabase = connection;
                collectionDatabase = System.DateTime.Now;
            }
            /// <summary>
            /// Same stop sequence as BtC28qfp86; exceptions while stopping are swallowed and leave
            /// the field as it was.
            /// </summary>
            public void W4ub6BodUk()
            {
                if (identifierDatabase != null)
                {
                    try
                    {
                        identifierDatabase.Change(-1, -1);
                        identifierDatabase.Dispose();
                        identifierDatabase = null;
                    }
                    catch
                    {
                    }
                }
            }
            internal void ri2bXiXJli()
            {
            }
            internal void ywJbBSPKaB()
            {
            }
            /// <summary>
            /// Ticks every registered entry under the registry lock, so registration changes wait
            /// until the round ends.
            /// </summary>
            internal static void H1Obia1MDC(object state)
            {
                lock (configurationDatabase)
                {

                    foreach (KeyValuePair<string, OWBMaGXV5tOSrhYBYN.gj0iltEQC143M05o9a> visitorDatabase in configurationDatabase)
                    {
                        visitorDatabase.Value.zrbb2vuU3e(state);
                    }
                    return;
                }
            }
            /// <summary>
            /// Ticks only the entry with this key; an unknown key is ignored.
            /// </summary>
            internal static void cHibScK2mw(object state, string key)
            {
                lock (configurationDatabase)
                {
                    if (configurationDatabase.ContainsKey(key))
                    {
                        configurationDatabase[key].zrbb2vuU3e(state);
                    }
                }
            }
            /// <summary>
            /// One check round: send a request if a connection exists, then apply the timeout test.
            /// Unlike PIaqV9Ws83UwdJJ7Cd, the test runs after the request, so a good reply on this
            /// tick refreshes the time before it is tested.
            /// </summary>
            internal void zrbb2vuU3e(object state)
            {
                if (m_ModelDatabase)
                {
                    return;
                }
                if (m_FactoryDatabase == null)
                {
                    ywJbBSPKaB();
                }

                if (m_FactoryDatabase != null)
                {
                    try
                    {
                        byte[] idBytes = BitConverter.GetBytes(m_ItemDatabase);
                        byte[] nonce = new byte[8];
                        RandomNumberGenerator.Fill(nonce);
                        byte[] request = new byte[33 + m_ParamDatabase.Length];
                        // A boxed true as timer state selects type byte 2; null, false or any
                        // other value selects 1.
                        if (state is Boolean && (Boolean)state == true)
                            request[0] = 2;
                        else
                            request[0] = 1;
                        Array.Copy(idBytes, 0, request, 1, 8);
                        Array.Copy(nonce, 0, request, 9, 8);
                        Array.Copy(m_CallbackDatabase.ToByteArray(), 0, request, 17, 16);
                        Array.Copy(m_ParamDatabase, 0, request, 33, m_ParamDatabase.Length);
                        // The connection's OkfHCoOnPU receives the request and the constant 13.
                        byte[] response = m_FactoryDatabase.OkfHCoOnPU(request, 13);
                        if (response != null && response.Length >= 8)
                        {
                            byte[] data = response;
                            // After ITIiiptKSb accepts the data, it is parsed as a little-endian
                            // Int32 length L, L header bytes, then the rest as payload. For 40
                            // bytes with L = 12, the payload is 40 − 4 − 12 = 24 bytes.
                            if (OWBMaGXV5tOSrhYBYN.UL74ma5H5OqpklK08X.ITIiiptKSb(data))
                            {
                                System.IO.MemoryStream memory = new System.IO.MemoryStream(data);
                                System.IO.BinaryReader reader = new System.IO.BinaryReader(memory);
                                memory.Position = 0;
                                var header = reader.ReadBytes(reader.ReadInt32());
                                var payload = reader.ReadBytes((int)(memory.Length - 4 - header.Length));
                                reader.Close();
                                // The nonce goes to RLcQivBbyp with the payload at offsets 0 and
                                // 0, count 8; then the session GUID goes with offsets 0 and 8,
                                // count 16. Both must pass to refresh the time.
                                if (OWBMaGXV5tOSrhYBYN.RLcQivBbyp(nonce, payload, 0, 0, 8))
                                {
                                    if (OWBMaGXV5tOSrhYBYN.RLcQivBbyp(m_CallbackDatabase.ToByteArray(), payload, 0, 8, 16))
                                    {
                                        collectionDatabase = System.DateTime.Now;
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                        try
                        {
                            ri2bXiXJli();
                        }
                        catch
                        {
                        }
                        try
                        {
                            ywJbBSPKaB();
                        }
                        catch
                        {
                        }
                    }
                }

                // Expiry path, as in PIaqV9Ws83UwdJJ7Cd.yGI2EVtEWE. It stops only this instance's
                // timer, reports the timeout with this instance's id and then without one, and
                // runs the shared expiry routine.
                if ((System.DateTime.Now - collectionDatabase).TotalSeconds > m_RecordDatabase)
                {
                    if (IntelliLock.Licensing.EvaluationMonitor.ResetComposer().m_CallbackSingleton)
                    {
                        IntelliLock.Licensing.EvaluationMonitor.ResetComposer().definitionSingleton = IntelliLock.Licensing.LicenseStatus.Insufficient;
                    }
                    else
                    {
                        if (IntelliLock.Licensing.EvaluationMonitor.ResetComposer().CheckVal() == IntelliLock.Licensing.LicenseLocation.HDD)
                        {
                            IntelliLock.Licensing.EvaluationMonitor.ResetComposer().DefineVal(IntelliLock.Licensing.LicenseStatus.Insufficient);
                        }
                        if (IntelliLock.Licensing.EvaluationMonitor.ResetComposer().CheckVal() == IntelliLock.Licensing.LicenseLocation.ExternalAssembly)
                        {
                            IntelliLock.Licensing.EvaluationMonitor.ResetComposer().ReflectVal(IntelliLock.Licensing.LicenseStatus.Insufficient);
                        }
                    }
                    W4ub6BodUk();
                    IntelliLock.Licensing.EvaluationMonitor.ServerTimeout(_MapDatabase);
                    IntelliLock.Licensing.EvaluationMonitor.ServerTimeout();
                    OWBMaGXV5tOSrhYBYN.gj0iltEQC143M05o9a.OnExpired(workerDatabase);
                    return;
                }
            }
        }
        /// <summary>
        /// Holds two integers and has no logic of its own.
        /// </summary>
        internal class lrdx8SCW3mAs7sudY8
        {
            internal Int32 dispatcherDatabase;
            internal Int32 prototypeDatabase;
            public lrdx8SCW3mAs7sudY8()
            {
                global::XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
            }
        }
        private partial class fBmH8QOU6A5Z1kIujF
        {
            /// <summary>
            /// Static slot cleared by rlBbqLQRvG.
            /// </summary>
            internal static fBmH8QOU6A5Z1kIujF m_UtilsDatabase;
            internal System.Threading.Timer statusDatabase;
            internal lrdx8SCW3mAs7sudY8 infoDatabase;
            private UL74ma5H5OqpklK08X configDatabase;
            private Assembly m_StrategyDatabase;
            private bool m_AnnotationDatabase;
            /// <summary>
            /// Keeps the settings and assembly; the timer and infoDatabase are assigned by other
            /// members.
            /// </summary>
            public fBmH8QOU6A5Z1kIujF(UL74ma5H5OqpklK08X settings, Assembly assembly)
            {
                global::XrqtK1aQWex0cK0yTR.DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
                m_StrategyDatabase = assembly;
                configDatabase = settings;
            }
            /// <summary>
            /// Disposes the timer without first calling Change(-1, -1) and leaves the field set,
            /// then clears the static slot.
            /// </summary>
            public void rlBbqLQRvG()
            {
                if (statusDatabase != null)
                {
                    statusDatabase.Dispose();
                }
                m_UtilsDatabase = null;
            }
        }
    }
}
