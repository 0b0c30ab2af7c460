/*
 * Implements a LicenseProvider that runs one license check through Y9aQJ2rdx8, either inline or on
 * a BackgroundWorker, with every entry point holding the shared _TestWrapper lock and ending in
 * EvaluationMonitor.CheckFinished. The same class carries a xorshift-style generator whose four
 * state words (workerDic, eventDic, m_IdentifierDic, m_TestsDic) are set by Seed and advanced once
 * per draw by Next and its siblings. It also has path helpers built on the assembly or temp
 * directory, and two network validators. Each validator sends a random nonce and a hardware id,
 * checks the signed reply and its echoed nonce, and then starts a timer-driven session. Each
 * failure sets a LicenseStatus and, unless silent, goes through shared reporting helpers.
 */
using System.Linq;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Tellevio.Photoshop.Models;
using System.Security.Cryptography;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Security.Cryptography.X509Certificates;
using System.Reflection;
using IntelliLock.Licensing;
using VahtKfGsUfT5ndRneX;
using wJB9PfBiQuymWOYqIs;
using log4net;

namespace wJB9PfBiQuymWOYqIs
{
    internal partial class OWBMaGXV5tOSrhYBYN : LicenseProvider
    {
        /// <summary>
        /// On Windows, sets process-wide COM security with default authentication (level 0) and
        /// impersonation level 3. On other platforms it does nothing, because the call is a Win32
        /// entry point.
        /// </summary>
        internal static void InitializeComSecurity()
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                CoInitializeSecurity(IntPtr.Zero, -1, IntPtr.Zero, IntPtr.Zero, 0, 3, IntPtr.Zero, 0, IntPtr.Zero);
            }
        }

        /// <summary>
        /// Maps a small hive selector to a root value and opens it through
        /// y9vuPUhw12YVMofZ0e.YFyBItmGQi with the caller's options. Selector 1 takes the root from
        /// the m_OrderDic field, 2 and 3 take fixed constants, and any other value, including 0 or
        /// a negative number, takes the default constant.
        /// </summary>
        private static y9vuPUhw12YVMofZ0e OpenRegistryKey(int hive, int options)
        {
            uint root;
            switch (hive)
            {
                case 1:
                    root = m_OrderDic;
                    break;
                case 2:
                    root = 2147483651u;
                    break;
                case 3:
                    root = 2147483650u;
                    break;
                default:
                    root = 2147483649u;
                    break;
            }
            return y9vuPUhw12YVMofZ0e.YFyBItmGQi(root, options);
        }

        /// <summary>
        /// Mode 0 yields 0. Any other mode yields a size that depends on pointer width: a 32-bit
        /// process gets 256 and a 64-bit process gets 512.
        /// </summary>
        private static int GetBlockSize(int mode)
        {
            if (mode == 0)
            {
                return 0;
            }
            if (!Environment.Is64BitProcess)
            {
                return 256;
            }
            return 512;
        }

        /// <summary>
        /// GetLicense compares this constant 0 with _WrapperDic, so the asynchronous path is only
        /// taken when _WrapperDic is nonzero.
        /// </summary>
        private static int GetSynchronousMarker()
        {
            return 0;
        }

        /// <summary>
        /// Unpacks the four-element array that GetLicense passes to RunWorkerAsync, so the index
        /// order here must match that array. arguments[3] is unboxed with a hard cast, so a missing
        /// or non-bool value throws inside the worker. The check runs under _TestWrapper, so it
        /// cannot overlap a synchronous check or ValidateOnStartup.
        /// </summary>
        private void OnLicenseWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            object[] arguments = (object[])e.Argument;
            LicenseContext context = arguments[0] as LicenseContext;
            Type type = arguments[1] as Type;
            object instance = arguments[2];
            bool allowExceptions = (bool)arguments[3];
            lock (_TestWrapper)
            {
                e.Result = Y9aQJ2rdx8(context, type, instance, allowExceptions, false, false, false, "", "", null, false, false, false);
            }
        }

        /// <summary>
        /// Runs when the background check finishes. It calls CheckFinished under the same lock.
        /// e.Result is not read here, and _MerchantDic is not cleared, so after an asynchronous
        /// check later GetLicense calls keep taking the early return.
        /// </summary>
        private void OnLicenseWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            lock (_TestWrapper)
            {
                EvaluationMonitor.CheckFinished();
            }
        }

        /// <summary>
        /// _MerchantDic works as a guard: once a check has started, later calls get the
        /// aJWdOmjMYcyMCrc3RF placeholder built with an empty string and no new check. The
        /// synchronous path clears the guard afterwards. If Y9aQJ2rdx8 throws, the lock is released
        /// but the guard stays set.
        /// </summary>
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            lock (_TestWrapper)
            {
                // Set on every call, including calls that return early through the guard.
                EvaluationMonitor.m_SerializerFacade = true;
                if (_MerchantDic)
                {
                    return new aJWdOmjMYcyMCrc3RF(this, "");
                }
                _MerchantDic = true;
                bool runAsync = true;
                // A design-time context always forces the synchronous path, so hosts that evaluate
                // components get a real result instead of the placeholder.
                if (context != null && context.UsageMode == LicenseUsageMode.Designtime)
                {
                    runAsync = false;
                }
                if (GetSynchronousMarker() != _WrapperDic && runAsync)
                {
                    BackgroundWorker backgroundWorker = new BackgroundWorker();
                    backgroundWorker.DoWork += OnLicenseWorkerDoWork;
                    backgroundWorker.RunWorkerCompleted += OnLicenseWorkerCompleted;
                    // The array order (context, type, instance, allowExceptions) is what
                    // OnLicenseWorkerDoWork reads back by index.
                    backgroundWorker.RunWorkerAsync(new object[4] { context, type, instance, allowExceptions });
                    // Returns at once with the placeholder. The real result of the background
                    // check is stored in e.Result and is not handed back to this caller.
                    return new aJWdOmjMYcyMCrc3RF(this, "");
                }
                License result = Y9aQJ2rdx8(context, type, instance, allowExceptions, false, false, false, "", "", null, false, false, false);
                _MerchantDic = false;
                EvaluationMonitor.CheckFinished();
                return result;
            }
        }

        /// <summary>
        /// Runs the check at most once per process by testing and setting _VisitorDic. The flag is
        /// tested before the lock is taken. It uses a fresh provider instance, a null context, this
        /// class as the type, and a boxed true as the instance argument, with allowExceptions set
        /// to true.
        /// </summary>
        internal static void ValidateOnStartup()
        {
            if (!_VisitorDic)
            {
                _VisitorDic = true;
                lock (_TestWrapper)
                {
                    new OWBMaGXV5tOSrhYBYN().Y9aQJ2rdx8(null, typeof(OWBMaGXV5tOSrhYBYN), true, true, false, false, false, "", "", null, false, false, false);
                    EvaluationMonitor.CheckFinished();
                }
            }
        }

        /// <summary>
        /// Builds a path by filling the format string at index 44 with the assembly directory and a
        /// file name. The file name is the ILLicenseModule assembly's simple name, the separator
        /// string at index 70, and fileName.
        /// </summary>
        internal static string GetLicensePath(string fileName)
        {
            string directory = GetAssemblyDirectory(LicenseManager.CurrentContext);
            return string.Format(Jf4jnYQER5ND09sQ9p.KqT1ttjTA(44), directory, typeof(ILLicenseModule).Assembly.GetName().Name + Jf4jnYQER5ND09sQ9p.KqT1ttjTA(70) + fileName);
        }

        /// <summary>
        /// Same as GetLicensePath but uses the format string at index 76, so the result can differ
        /// in layout while the same directory and file name are used.
        /// </summary>
        internal static string GetAlternateLicensePath(string fileName)
        {
            string directory = GetAssemblyDirectory(LicenseManager.CurrentContext);
            return string.Format(Jf4jnYQER5ND09sQ9p.KqT1ttjTA(76), directory, typeof(ILLicenseModule).Assembly.GetName().Name + Jf4jnYQER5ND09sQ9p.KqT1ttjTA(70) + fileName);
        }

        /// <summary>
        /// Same format and file name as GetLicensePath, but rooted at Path.GetTempPath() instead of
        /// the assembly directory, so it does not depend on the license context.
        /// </summary>
        internal static string GetTempLicensePath(string fileName)
        {
            return string.Format(Jf4jnYQER5ND09sQ9p.KqT1ttjTA(44), Path.GetTempPath(), typeof(ILLicenseModule).Assembly.GetName().Name + Jf4jnYQER5ND09sQ9p.KqT1ttjTA(70) + fileName);
        }

        /// <summary>
        /// A null or empty input yields an empty string without hashing. Otherwise the text is
        /// encoded with Encoding.Default and passed to xUvBH0yf5. BitConverter.ToString renders the
        /// bytes as hyphen-separated hex pairs, and the string at index 104 is then removed from
        /// that text. Encoding.Default is the ANSI code page on .NET Framework and UTF-8 on newer
        /// runtimes, so non-ASCII input can give different results across them.
        /// </summary>
        internal static string GetHashHex(string value)
        {
            if (value == null || value.Length == 0)
            {
                return string.Empty;
            }
            return BitConverter.ToString(Jf4jnYQER5ND09sQ9p.xUvBH0yf5(Encoding.Default.GetBytes(value))).Replace(Jf4jnYQER5ND09sQ9p.KqT1ttjTA(104), "");
        }

        /// <summary>
        /// Prefers the design-time answer: if the context offers an ITypeResolutionService, its
        /// path for the ILLicenseModule assembly is used. If that service is absent or returns
        /// null, Path.GetDirectoryName(null) also yields null and control falls through to the
        /// CodeBase route.
        /// </summary>
        internal static string GetAssemblyDirectory(LicenseContext context)
        {
            string text = null;
            if (context != null)
            {
                System.ComponentModel.Design.ITypeResolutionService typeResolutionService = (System.ComponentModel.Design.ITypeResolutionService)context.GetService(typeof(System.ComponentModel.Design.ITypeResolutionService));
                if (typeResolutionService != null)
                {
                    text = Path.GetDirectoryName(typeResolutionService.GetPathOfAssembly(typeof(ILLicenseModule).Assembly.GetName()));
                }
            }
            if (text != null)
            {
                return text;
            }
            text = typeof(ILLicenseModule).Assembly.CodeBase;
            // If CodeBase starts with the prefix at index 110, the prefix is stripped and the rest
            // is used as the path. Otherwise the module's FullyQualifiedName is used instead.
            if (text.StartsWith(Jf4jnYQER5ND09sQ9p.KqT1ttjTA(110)))
            {
                text = text.Replace(Jf4jnYQER5ND09sQ9p.KqT1ttjTA(110), "");
            }
            else
            {
                text = typeof(ILLicenseModule).Module.FullyQualifiedName;
            }
            return Path.GetDirectoryName(text);
        }

        /// <summary>
        /// Only the first state word depends on the seed; the other three are fixed. A negative
        /// seed wraps through the uint cast, so -1 becomes 4294967295. The same seed always
        /// reproduces the same sequence.
        /// </summary>
        internal void Seed(int seed)
        {
            workerDic = (uint)seed;
            eventDic = 842502087u;
            m_IdentifierDic = 3579807591u;
            m_TestsDic = 273326509u;
        }

        /// <summary>
        /// One xorshift step: the four words shift down one place and the newest word mixes in the
        /// oldest with shifts 11, 8 and 19. The result keeps the low 31 bits. A result equal to
        /// int.MaxValue is discarded and redrawn by recursion, so the range is 0 to int.MaxValue -
        /// 1.
        /// </summary>
        internal int Next()
        {
            uint t = workerDic ^ (workerDic << 11);
            workerDic = eventDic;
            eventDic = m_IdentifierDic;
            m_IdentifierDic = m_TestsDic;
            m_TestsDic ^= (m_TestsDic >> 19) ^ (t ^ (t >> 8));
            uint result = m_TestsDic & 0x7FFFFFFF;
            if (result == 2147483647u)
            {
                return Next();
            }
            return (int)result;
        }

        /// <summary>
        /// A negative maxValue throws. Otherwise the method advances the state once and scales the
        /// low 31 bits by _SetterDic and maxValue before truncating to int. A maxValue of 0 always
        /// gives 0.
        /// </summary>
        internal int NextBelow(int maxValue)
        {
            if (maxValue < 0)
            {
                throw new Exception(Jf4jnYQER5ND09sQ9p.KqT1ttjTA(130) + maxValue + Jf4jnYQER5ND09sQ9p.KqT1ttjTA(156));
            }
            uint t = workerDic ^ (workerDic << 11);
            workerDic = eventDic;
            eventDic = m_IdentifierDic;
            m_IdentifierDic = m_TestsDic;
            m_TestsDic = m_TestsDic ^ (m_TestsDic >> 19) ^ (t ^ (t >> 8));
            return (int)(_SetterDic * (int.MaxValue & (int)m_TestsDic) * maxValue);
        }

        /// <summary>
        /// Any value that the unchecked computation puts outside [minValue, maxValue] is replaced
        /// by maxValue, so the caller always gets a value inside the bounds.
        /// </summary>
        internal int NextBetween(int minValue, int maxValue)
        {
            int value = NextBetweenUnchecked(minValue, maxValue);
            if (value < minValue || value > maxValue)
            {
                return maxValue;
            }
            return value;
        }

        /// <summary>
        /// Throws when minValue &gt; maxValue. The int subtraction can overflow: for minValue =
        /// int.MinValue and maxValue = int.MaxValue, range becomes -1. That case takes the first
        /// branch, which scales the full 32-bit state by m_ExporterDic and the 64-bit width
        /// 4294967295. Both branches advance the state exactly once, inside the expression.
        /// </summary>
        private int NextBetweenUnchecked(int minValue, int maxValue)
        {
            if (minValue > maxValue)
            {
                throw new Exception(Jf4jnYQER5ND09sQ9p.KqT1ttjTA(208));
            }
            uint t = workerDic ^ (workerDic << 11);
            workerDic = eventDic;
            eventDic = m_IdentifierDic;
            m_IdentifierDic = m_TestsDic;
            int range = maxValue - minValue;
            if (range < 0)
            {
                return minValue + (int)(m_ExporterDic * (m_TestsDic = m_TestsDic ^ (m_TestsDic >> 19) ^ (t ^ (t >> 8))) * ((long)maxValue - (long)minValue));
            }
            return minValue + (int)(_SetterDic * (int.MaxValue & (int)(m_TestsDic = m_TestsDic ^ (m_TestsDic >> 19) ^ (t ^ (t >> 8)))) * range);
        }

        /// <summary>
        /// Advances the state once and multiplies its low 31 bits by _SetterDic.
        /// </summary>
        internal double NextDouble()
        {
            uint t = workerDic ^ (workerDic << 11);
            workerDic = eventDic;
            eventDic = m_IdentifierDic;
            m_IdentifierDic = m_TestsDic;
            return _SetterDic * (int.MaxValue & (int)(m_TestsDic = m_TestsDic ^ (m_TestsDic >> 19) ^ (t ^ (t >> 8))));
        }

        /// <summary>
        /// Works on local copies of the four state words and writes them back only at the end, so
        /// the stored state moves once per four-byte group. Each step fills four bytes, lowest byte
        /// first. A trailing partial group still costs a full step and uses only its low bytes. For
        /// example, a 6-byte buffer takes two steps and drops the top two bytes of the second. An
        /// empty buffer leaves the state unchanged.
        /// </summary>
        internal void FillBytes(byte[] buffer)
        {
            uint x = workerDic;
            uint y = eventDic;
            uint z = m_IdentifierDic;
            uint w = m_TestsDic;
            int i = 0;
            // The limit of Length - 3 keeps i + 3 inside the buffer for every full group.
            for (int limit = buffer.Length - 3; i < limit; i += 4)
            {
                uint t = x ^ (x << 11);
                x = y;
                y = z;
                z = w;
                w ^= (w >> 19) ^ (t ^ (t >> 8));
                buffer[i] = (byte)w;
                buffer[i + 1] = (byte)(w >> 8);
                buffer[i + 2] = (byte)(w >> 16);
                buffer[i + 3] = (byte)(w >> 24);
            }
            if (i < buffer.Length)
            {
                uint t = x ^ (x << 11);
                x = y;
                y = z;
                z = w;
                w ^= (w >> 19) ^ (t ^ (t >> 8));
                buffer[i] = (byte)w;
                if (++i < buffer.Length)
                {
                    buffer[i] = (byte)(w >> 8);
                    if (++i < buffer.Length)
                    {
                        buffer[i] = (byte)(w >> 16);
                        if (++i < buffer.Length)
                        {
                            buffer[i] = (byte)(w >> 24);
                        }
                    }
                }
            }
            workerDic = x;
            eventDic = y;
            m_IdentifierDic = z;
            m_TestsDic = w;
        }

        /// <summary>
        /// Returns the whole new 32-bit state word, unmasked.
        /// </summary>
        internal uint NextUInt()
        {
            uint t = workerDic ^ (workerDic << 11);
            workerDic = eventDic;
            eventDic = m_IdentifierDic;
            m_IdentifierDic = m_TestsDic;
            return m_TestsDic = m_TestsDic ^ ((m_TestsDic >> 19) ^ (t ^ (t >> 8)));
        }

        /// <summary>
        /// Keeps the low 31 bits like Next, but does not redraw, so int.MaxValue is a possible
        /// result here.
        /// </summary>
        internal int NextInt31()
        {
            uint t = workerDic ^ (workerDic << 11);
            workerDic = eventDic;
            eventDic = m_IdentifierDic;
            m_IdentifierDic = m_TestsDic;
            return (int)((m_TestsDic ^= (m_TestsDic >> 19) ^ (t ^ (t >> 8))) & 0x7FFFFFFF);
        }

        /// <summary>
        /// Serves several booleans from one 32-bit draw. mockDic holds the drawn word and
        /// m_ListenerDic is a one-bit mask. When the mask equals 1, a new word is drawn and the
        /// mask resets to m_OrderDic. Otherwise the mask shifts right one place and that bit is
        /// tested. A zero bit yields true.
        /// </summary>
        internal bool NextBool()
        {
            if (m_ListenerDic == 1)
            {
                uint t = workerDic ^ (workerDic << 11);
                workerDic = eventDic;
                eventDic = m_IdentifierDic;
                m_IdentifierDic = m_TestsDic;
                mockDic = (m_TestsDic = m_TestsDic ^ (m_TestsDic >> 19) ^ (t ^ (t >> 8)));
                m_ListenerDic = m_OrderDic;
                return (mockDic & m_ListenerDic) == 0;
            }
            return (mockDic & (m_ListenerDic >>= 1)) == 0;
        }

        private void Noop()
        {
        }

        /// <summary>
        /// Compares the current time with the previous tick in FILETIME units of 100 ns, where
        /// 10,000,000 units make one second. Ticks 0.4 s apart give 4,000,000, which is below the
        /// limit and leads to the TocQ0EiQA0 call. The timestamp is updated on every tick either
        /// way.
        /// </summary>
        private static void OnWatchdogElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (Math.Abs(DateTime.Now.ToFileTimeUtc() - _AuthenticationDic.ToFileTimeUtc()) < 10000000)
            {
                TocQ0EiQA0(g65QM0XRrA(), 1);
            }
            _AuthenticationDic = DateTime.Now;
        }

        /// <summary>
        /// Returns false when either range would run past its array, so callers can pass arrays
        /// that are too short without an index exception. The validators compare the 8-byte nonce
        /// against body bytes 1 to 8, which needs a body of at least 9 bytes. A count of 0 returns
        /// true.
        /// </summary>
        private static bool BytesEqual(byte[] first, byte[] second, int firstOffset, int secondOffset, int count)
        {
            if (firstOffset + count > first.Length || secondOffset + count > second.Length)
            {
                return false;
            }
            for (int j = 0; j < count; j++)
            {
                if (first[firstOffset + j] != second[secondOffset + j])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reports with the message stored on the license object itself.
        /// </summary>
        private static void ReportCounterfeit(UL74ma5H5OqpklK08X license)
        {
            HandleInvalidLicense(license, license._ItemSetter);
        }

        /// <summary>
        /// Reports with the fixed message string at index 274 instead of a license-specific one.
        /// </summary>
        private static void ReportBlacklisted(UL74ma5H5OqpklK08X license)
        {
            HandleInvalidLicense(license, Jf4jnYQER5ND09sQ9p.KqT1ttjTA(274));
        }

        /// <summary>
        /// m_DescriptorSetter decides whether anything is shown. m_FactorySetter adds the optional
        /// 30-second Pje9uo0pXj4x98Rgqj timer (only when m_InitializerDic is set) and the
        /// uIuQEjF8je call on the main window handle. Failures of that call are swallowed so the
        /// message still appears. LicenseExpiredCall runs in every case. The final TocQ0EiQA0 call
        /// runs only when m_FactorySetter is set, and its exceptions are also ignored.
        /// </summary>
        private static void HandleInvalidLicense(UL74ma5H5OqpklK08X license, string message)
        {
            if (license.m_DescriptorSetter)
            {
                if (license.m_FactorySetter)
                {
                    if (m_InitializerDic)
                    {
                        Pje9uo0pXj4x98Rgqj.factoryExporter = new System.Threading.Timer(new Pje9uo0pXj4x98Rgqj().nAfbPjXhsO, null, _SystemDic, 30000);
                    }
                    try
                    {
                        if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
                        {
                            uIuQEjF8je(Process.GetCurrentProcess().MainWindowHandle, false);
                        }
                    }
                    catch
                    {
                    }
                }
                ShowMessage(message);
            }
            EvaluationMonitor.LicenseExpiredCall();
            if (license.m_FactorySetter)
            {
                try
                {
                    TocQ0EiQA0(g65QM0XRrA(), 1);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Same sequence as HandleInvalidLicense, but the message display is gated by
        /// m_ObserverSetter and the text comes from m_TemplateSetter.
        /// </summary>
        private static void ReportDeactivated(UL74ma5H5OqpklK08X license)
        {
            if (license.m_ObserverSetter)
            {
                string text = license.m_TemplateSetter;
                if (license.m_FactorySetter)
                {
                    if (m_InitializerDic)
                    {
                        Pje9uo0pXj4x98Rgqj.factoryExporter = new System.Threading.Timer(new Pje9uo0pXj4x98Rgqj().nAfbPjXhsO, null, _SystemDic, 30000);
                    }
                    try
                    {
                        if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
                        {
                            uIuQEjF8je(Process.GetCurrentProcess().MainWindowHandle, false);
                        }
                    }
                    catch
                    {
                    }
                }
                ShowMessage(text);
            }
            EvaluationMonitor.LicenseExpiredCall();
            if (license.m_FactorySetter)
            {
                try
                {
                    TocQ0EiQA0(g65QM0XRrA(), 1);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Writes one field as a tag byte, a two-byte little-endian length and the UTF-8 bytes.
        /// Null, empty or all-whitespace values write nothing. Trimming happens before the
        /// 128-character cut, which bounds the payload to a few hundred bytes, well within the
        /// 16-bit length. For example, "PC01" with tag 1 writes 1, 4, 0 and then the four bytes.
        /// </summary>
        private static void WriteField(Stream stream, byte tag, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            value = value.Trim();
            if (value.Length == 0)
            {
                return;
            }
            if (value.Length > 128)
            {
                value = value.Substring(0, 128);
            }
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            stream.WriteByte(tag);
            stream.WriteByte((byte)(bytes.Length & 0xFF));
            stream.WriteByte((byte)((bytes.Length >> 8) & 0xFF));
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Returns the request unchanged when the request or settings is null or methodSetter is
        /// off. It also returns it unchanged when both names are empty, so no empty block is ever
        /// appended. Otherwise it adds a 7-byte header (four fixed bytes, a 1 and a two-byte
        /// little-endian length) followed by the fields. A 50-byte request with 10 bytes of fields
        /// becomes 67 bytes. Any exception falls back to the original request.
        /// </summary>
        private static byte[] AppendClientInfo(byte[] request, UL74ma5H5OqpklK08X settings)
        {
            if (request == null || settings == null || !settings.methodSetter)
            {
                return request;
            }
            try
            {
                string machineName = string.Empty;
                string userName = string.Empty;
                // Each name is read separately, so one failing property leaves its field empty
                // instead of dropping the other.
                try
                {
                    machineName = Environment.MachineName;
                }
                catch
                {
                }
                try
                {
                    userName = Environment.UserName;
                }
                catch
                {
                }
                byte[] info;
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    WriteField(memoryStream, 1, machineName);
                    WriteField(memoryStream, 2, userName);
                    info = memoryStream.ToArray();
                }
                if (info.Length == 0 || info.Length > 65535)
                {
                    return request;
                }
                byte[] result = new byte[request.Length + 7 + info.Length];
                Array.Copy(request, 0, result, 0, request.Length);
                int position = request.Length;
                result[position++] = 73;
                result[position++] = 76;
                result[position++] = 70;
                result[position++] = 77;
                result[position++] = 1;
                result[position++] = (byte)(info.Length & 0xFF);
                result[position++] = (byte)((info.Length >> 8) & 0xFF);
                Array.Copy(info, 0, result, position, info.Length);
                return result;
            }
            catch
            {
                return request;
            }
        }

        /// <summary>
        /// The request is laid out as byte 0 = 0, bytes 1-8 the nonce, byte 9 the hardware id
        /// length, bytes 10-13 the payload length, then the hardware id and the payload. A 40-byte
        /// id with a 100-byte payload gives 154 bytes before client info is appended.
        /// Convert.ToByte throws for ids over 255 bytes, which lands in the catch as Counterfeit
        /// because no server has answered yet.
        /// </summary>
        internal static bool ValidateServerLicense(byte[] key, byte[] iv, byte[] payload, UL74ma5H5OqpklK08X settings, UL74ma5H5OqpklK08X license, ref LicenseStatus status, bool silent)
        {
            bool answered = false;
            try
            {
                byte[] nonce = new byte[8];
                RandomNumberGenerator.Fill(nonce);
                ulong randKey = BitConverter.ToUInt64(nonce, 0);
                byte[] hardwareId = Encoding.Unicode.GetBytes(JRFGGUPKBU(true, true, true, true, true, true, true));
                // An alternative hardware id replaces the computed one only when it is non-empty
                // and differs from the string at index 44's neighbour entry 576.
                string customHardwareId = BqFQj7erFt();
                if (customHardwareId != null && customHardwareId.Length > 0 && customHardwareId != Jf4jnYQER5ND09sQ9p.KqT1ttjTA(576))
                {
                    hardwareId = Encoding.Unicode.GetBytes(customHardwareId);
                }
                byte[] payloadLength = BitConverter.GetBytes(payload.Length);
                byte[] request = new byte[14 + hardwareId.Length + payload.Length];
                request[0] = 0;
                Array.Copy(nonce, 0, request, 1, 8);
                request[9] = Convert.ToByte(hardwareId.Length);
                Array.Copy(payloadLength, 0, request, 10, 4);
                Array.Copy(hardwareId, 0, request, 14, hardwareId.Length);
                Array.Copy(payload, 0, request, 14 + hardwareId.Length, payload.Length);
                request = AppendClientInfo(request, settings);
                byte[] response = null;
                string serverAddress = settings._StateSetter;
                // When the separator string at index 630 appears after position 0, _StateSetter is
                // treated as a semicolon-separated list. Servers are tried in order until one
                // returns a non-empty reply, whose address becomes serverAddress. A server that
                // answers with an empty reply still sets answered, and the loop keeps going.
                if (settings._StateSetter.IndexOf(Jf4jnYQER5ND09sQ9p.KqT1ttjTA(630)) > 0)
                {
                    string[] servers = settings._StateSetter.Split(';');
                    foreach (string server in servers)
                    {
                        string candidate = server.Trim();
                        zZt4N4dRhx0luDoZP8 client = new zZt4N4dRhx0luDoZP8(candidate);
                        if (client.UOC2PvlHRN(request, out var candidateResponse))
                        {
                            answered = true;
                            response = candidateResponse;
                            if (response != null && response.Length != 0)
                            {
                                serverAddress = candidate;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    zZt4N4dRhx0luDoZP8 client = new zZt4N4dRhx0luDoZP8(settings._StateSetter);
                    answered = client.UOC2PvlHRN(request, out response);
                }
                if (!answered)
                {
                    status = LicenseStatus.Counterfeit;
                    if (!silent)
                    {
                        ReportCounterfeit(license);
                    }
                    return false;
                }
                // A one-byte reply of 1 means Deactivated and a one-byte reply of 2 means
                // Blacklisted. After any server has answered, a null or empty reply is also
                // treated as Blacklisted.
                if (response != null && response.Length == 1 && response[0] == 1)
                {
                    status = LicenseStatus.Deactivated;
                    if (!silent)
                    {
                        ReportDeactivated(license);
                    }
                    return false;
                }
                if (response != null && response.Length == 1 && response[0] == 2)
                {
                    status = LicenseStatus.Blacklisted;
                    if (!silent)
                    {
                        ReportBlacklisted(license);
                    }
                    return false;
                }
                if (response == null || response.Length == 0)
                {
                    status = LicenseStatus.Blacklisted;
                    if (!silent)
                    {
                        ReportBlacklisted(license);
                    }
                    return false;
                }
                // The reply is decrypted in CBC mode with the caller's key and iv, then checked
                // with license.vgZiXkhnWN before any field is trusted.
                SymmetricAlgorithm symmetricAlgorithm = Jf4jnYQER5ND09sQ9p.TyTXRgSF4();
                symmetricAlgorithm.Mode = CipherMode.CBC;
                using (ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(key, iv))
                {
                    using MemoryStream memoryStream = new MemoryStream();
                    CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
                    cryptoStream.Write(response, 0, response.Length);
                    cryptoStream.FlushFinalBlock();
                    byte[] decrypted = memoryStream.ToArray();
                    memoryStream.Close();
                    cryptoStream.Close();
                    if (license.vgZiXkhnWN(decrypted))
                    {
                        MemoryStream input = new MemoryStream(decrypted);
                        BinaryReader binaryReader = new BinaryReader(input);
                        input.Position = 0L;
                        // The decrypted data is an Int32 signature length, the signature, then the
                        // body, which takes all remaining bytes.
                        byte[] signature = binaryReader.ReadBytes(binaryReader.ReadInt32());
                        byte[] body = binaryReader.ReadBytes((int)(input.Length - 4 - signature.Length));
                        binaryReader.Close();
                        // The body must start with 0 and echo the request nonce in bytes 1-8.
                        // Bytes 9-24 hold the session GUID, 25-28 the session id and 29-32 the
                        // interval in seconds. A body shorter than 33 bytes throws inside
                        // BitConverter and is reported as Blacklisted through the catch.
                        if (body.Length != 0 && body[0] == 0)
                        {
                            if (BytesEqual(nonce, body, 0, 1, 8))
                            {
                                byte[] guidBytes = new byte[16];
                                Array.Copy(body, 9, guidBytes, 0, 16);
                                Guid sessionKey = new Guid(guidBytes);
                                int sessionId = BitConverter.ToInt32(body, 25);
                                int interval = BitConverter.ToInt32(body, 29);
                                // Any existing session is stopped before it is replaced, so only
                                // one session timer stays active. An interval of 60 gives a due
                                // time and period of 60000 ms.
                                if (PIaqV9Ws83UwdJJ7Cd.m_PageExporter != null)
                                {
                                    PIaqV9Ws83UwdJJ7Cd.m_PageExporter.BtC28qfp86();
                                }
                                PIaqV9Ws83UwdJJ7Cd.m_PageExporter = new PIaqV9Ws83UwdJJ7Cd(randKey, hardwareId, sessionKey, sessionId, serverAddress, interval, license);
                                PIaqV9Ws83UwdJJ7Cd.m_PageExporter.m_StubExporter = new System.Threading.Timer(PIaqV9Ws83UwdJJ7Cd.m_PageExporter.yGI2EVtEWE, null, interval * 1000, interval * 1000);
                                return true;
                            }
                            status = LicenseStatus.Blacklisted;
                            if (!silent)
                            {
                                ReportBlacklisted(license);
                            }
                            return false;
                        }
                        status = LicenseStatus.Deactivated;
                        if (!silent)
                        {
                            ReportDeactivated(license);
                        }
                        return false;
                    }
                    status = LicenseStatus.Blacklisted;
                    if (!silent)
                    {
                        ReportBlacklisted(license);
                    }
                    return false;
                }
            }
            catch (Exception)
            {
                // An exception after any server answered is reported as Blacklisted; one before
                // that is reported as Counterfeit.
                status = answered ? LicenseStatus.Blacklisted : LicenseStatus.Counterfeit;
                if (!silent)
                {
                    if (answered)
                    {
                        ReportBlacklisted(license);
                    }
                    else
                    {
                        ReportCounterfeit(license);
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Calls H1Obia1MDC(true) as the process ends, and discards any exception so shutdown
        /// continues.
        /// </summary>
        private static void OnProcessExit(object sender, EventArgs e)
        {
            try
            {
                gj0iltEQC143M05o9a.H1Obia1MDC(true);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Like ValidateServerLicense, but the request carries the machine name instead of a
        /// payload. Its layout is 0, the nonce, the id length, the id, the name length and the
        /// UTF-16 name, so a 15-character name adds 30 bytes. The reply is not decrypted here; it
        /// is checked by UL74ma5H5OqpklK08X.ITIiiptKSb instead.
        /// </summary>
        internal static bool ValidateFloatingLicense(byte[] key, byte[] iv, UL74ma5H5OqpklK08X settings, UL74ma5H5OqpklK08X license, ref LicenseStatus status, bool silent, bool replaceSession, out string sessionName, NetworkCredential credential)
        {
            sessionName = "";
            try
            {
                // taskDic ensures the exit handler is subscribed only once, however many floating
                // checks run.
                if (!taskDic)
                {
                    taskDic = true;
                    AppDomain.CurrentDomain.ProcessExit += OnProcessExit;
                }
                byte[] nonce = new byte[8];
                RandomNumberGenerator.Fill(nonce);
                ulong randKey = BitConverter.ToUInt64(nonce, 0);
                byte[] hardwareId = Encoding.Unicode.GetBytes(JRFGGUPKBU(true, true, true, true, true, true, true));
                string customHardwareId = BqFQj7erFt();
                if (customHardwareId != null && customHardwareId.Length > 0 && customHardwareId != Jf4jnYQER5ND09sQ9p.KqT1ttjTA(576))
                {
                    hardwareId = Encoding.Unicode.GetBytes(customHardwareId);
                }
                byte[] machineName = Encoding.Unicode.GetBytes(Environment.MachineName);
                byte[] request = new byte[11 + hardwareId.Length + machineName.Length];
                request[0] = 0;
                Array.Copy(nonce, 0, request, 1, 8);
                request[9] = Convert.ToByte(hardwareId.Length);
                Array.Copy(hardwareId, 0, request, 10, hardwareId.Length);
                request[10 + hardwareId.Length] = Convert.ToByte(machineName.Length);
                Array.Copy(machineName, 0, request, 11 + hardwareId.Length, machineName.Length);
                // R3oH0DLhXA is called on the connection before it sends, and the connection
                // object is later handed to the session it creates.
                VXJPxnbQTwyk7ykB8o connection = new VXJPxnbQTwyk7ykB8o(IBbGTgNwF3oUqiOenH.KD0VVHLyf4(settings.processSetter), IBbGTgNwF3oUqiOenH.YyvVHu4frH(settings.processSetter));
                connection.R3oH0DLhXA();
                byte[] response = connection.OkfHCoOnPU(request, 13);
                // Here a leading 1 means Deactivated for a reply of any length, not only a
                // one-byte reply. An empty reply counts as Counterfeit.
                if (response != null && response.Length != 0 && response[0] == 1)
                {
                    status = LicenseStatus.Deactivated;
                    if (!silent)
                    {
                        ReportDeactivated(license);
                    }
                    return false;
                }
                if (response == null || response.Length == 0)
                {
                    status = LicenseStatus.Counterfeit;
                    if (!silent)
                    {
                        ReportCounterfeit(license);
                    }
                    return false;
                }
                byte[] signed = response;
                if (UL74ma5H5OqpklK08X.ITIiiptKSb(signed))
                {
                    MemoryStream input = new MemoryStream(signed);
                    BinaryReader binaryReader = new BinaryReader(input);
                    input.Position = 0L;
                    byte[] signature = binaryReader.ReadBytes(binaryReader.ReadInt32());
                    byte[] body = binaryReader.ReadBytes((int)(input.Length - 4 - signature.Length));
                    binaryReader.Close();
                    if (body.Length != 0 && body[0] == 0)
                    {
                        if (BytesEqual(nonce, body, 0, 1, 8))
                        {
                            byte[] guidBytes = new byte[16];
                            Array.Copy(body, 9, guidBytes, 0, 16);
                            Guid sessionKey = new Guid(guidBytes);
                            int sessionId = BitConverter.ToInt32(body, 25);
                            int interval = BitConverter.ToInt32(body, 29);
                            // With replaceSession set, qMIbQiDwiG runs before the new session is
                            // built. The session is then registered under its m_PolicyExporter
                            // name, which is also returned as sessionName.
                            if (replaceSession)
                            {
                                gj0iltEQC143M05o9a.qMIbQiDwiG();
                            }
                            gj0iltEQC143M05o9a session = new gj0iltEQC143M05o9a(randKey, hardwareId, sessionKey, sessionId, settings.processSetter, interval, license, connection)
                            {
                                _ProducerExporter = settings.processSetter,
                                _SerializerExporter = credential
                            };
                            gj0iltEQC143M05o9a.tCMbVaqpUc(session.m_PolicyExporter, session);
                            session.exceptionExporter = new System.Threading.Timer(session.zrbb2vuU3e, null, interval * 1000, interval * 1000);
                            sessionName = session.m_PolicyExporter;
                            return true;
                        }
                        // A nonce mismatch is reported as Counterfeit on this path, while the
                        // server path reports it as Blacklisted.
                        status = LicenseStatus.Counterfeit;
                        if (!silent)
                        {
                            ReportCounterfeit(license);
                        }
                        return false;
                    }
                    status = LicenseStatus.Deactivated;
                    if (!silent)
                    {
                        ReportDeactivated(license);
                    }
                    return false;
                }
                status = LicenseStatus.Counterfeit;
                if (!silent)
                {
                    ReportCounterfeit(license);
                }
                return false;
            }
            catch (Exception)
            {
                // Every exception on this path, including a bad reply layout or a connection
                // failure, is reported as Counterfeit.
                status = LicenseStatus.Counterfeit;
                if (!silent)
                {
                    ReportCounterfeit(license);
                }
                return false;
            }
        }

        /// <summary>
        /// Ignores the worker arguments and calls gMvQlaXvHe(true). Any result is not passed back
        /// through e.Result.
        /// </summary>
        private static void OnBackgroundCheckDoWork(object sender, DoWorkEventArgs e)
        {
            gMvQlaXvHe(true);
        }
    }
}
