/*
 * Holds part of a LicenseProvider: the GetLicense entry point, helpers that build license file
 * paths, a xorshift128-style pseudo-random generator, the handlers that show a license message and
 * may end the process, and two network handshakes that return a status. GetLicense and
 * EnsureInitialized both end in Y9aQJ2rdx8 and then EvaluationMonitor.CheckFinished, under the
 * shared lock object m_AccountUtils, either inline or on a BackgroundWorker. Every generator
 * method steps the same four state words (customerUtils, _ExpressionUtils, m_VisitorUtils,
 * m_ProxyUtils), so SeedState sets them before use. TryValidateLicense and TryActivateLicense both
 * send a request tagged with a random 8-byte nonce. They accept a signed reply only if it echoes
 * that nonce, then start a periodic timer; every failure sets status and, unless silent, goes
 * through the Report* handlers.
 */
namespace Licensing;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Security.Cryptography;
using IntelliLock.Licensing;

internal partial class AdapterInfoProvider : LicenseProvider
{
    internal static void InitializeComSecurity()
    {
        // CoInitializeSecurity is a Windows COM call, so on other platforms this method does
        // nothing. Its return value is not checked.
        if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
        {
            CoInitializeSecurity(IntPtr.Zero, -1, IntPtr.Zero, IntPtr.Zero, 0, 3, IntPtr.Zero, 0, IntPtr.Zero);
        }
    }
    private static RegistryKeyHandle CreateGenerator(int hive, int view)
    {
        uint rootKey;
        // Each hive number maps to _PrinterUtils with a different set of low bits ORed in. For
        // example, hive 2 gives _PrinterUtils | 0x03. Any number outside 1 to 3 takes the same
        // branch as 0.
        switch (hive)
        {
            case 1:
                rootKey = _PrinterUtils;
                break;
            case 2:
                rootKey = ((_PrinterUtils | 0x03));
                break;
            case 3:
                rootKey = ((_PrinterUtils | 0x02));
                break;
            case 0:
            default:
                rootKey = ((_PrinterUtils | 0x01));
                break;
        }
        return RegistryKeyHandle.FromHandle(rootKey, view);
    }
    private static int GetPointerSize(int view)
    {
        // A view of 0 yields 0 and adds no flag. Any other view yields 256 in a 32-bit process and
        // 512 in a 64-bit one, so the result depends on the bitness of the running process and not
        // on the value of view.
        if (view == 0) return 0;
        if (!System.Environment.Is64BitProcess) return 256;
        return 512;
    }
    private static int GetExpectedHostCode()
    {
        // Returns m_ContainerUtils unchanged. GetLicense compares this result with that same
        // field.
        return m_ContainerUtils;
    }
    private void ValidateInBackground(object sender, System.ComponentModel.DoWorkEventArgs e)
    {
        // The argument array is the one GetLicense packs for RunWorkerAsync, in the order context,
        // type, instance, allowExceptions. Changing that order on either side breaks these casts.
        // The (bool) unbox throws if element 3 is not a bool.
        object[] arguments = (object[])e.Argument;
        System.ComponentModel.LicenseContext context = arguments[0] as System.ComponentModel.LicenseContext;
        System.Type type = arguments[1] as Type;
        object instance = arguments[2];
        bool allowExceptions = (bool)arguments[3];
        // Validation runs under the same lock as GetLicense and OnValidationCompleted, so it
        // cannot overlap a synchronous check. Its License result goes to e.Result and is not used
        // by OnValidationCompleted.
        lock (m_AccountUtils)
        {
            e.Result = Y9aQJ2rdx8(context, type, instance, allowExceptions, false, false, false, "", "", null, false, false, false);
        }
    }
    private void OnValidationCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
    {
        lock (m_AccountUtils)
        {
            // Signals the end of the check for the background path, matching the CheckFinished
            // call that the synchronous path makes after validating.
            IntelliLock.Licensing.EvaluationMonitor.CheckFinished();
        }
    }
    public override System.ComponentModel.License GetLicense(System.ComponentModel.LicenseContext context, Type type, object instance, bool allowExceptions)
    {
        lock (m_AccountUtils)
        {
            IntelliLock.Licensing.EvaluationMonitor.regException = true;
            // Reentry guard. While _SingletonUtils is set, every call returns an InvalidLicense
            // without validating. The synchronous branch clears the flag afterwards. The
            // background branch leaves it set, so later calls also get an InvalidLicense.
            if (_SingletonUtils)
            {
                return new InvalidLicense(this, "");
            }
            _SingletonUtils = true;
            bool runInBackground = true;
            // A designer context (UsageMode Designtime) always validates synchronously, so the
            // designer receives the real License instead of a placeholder.
            if (context != null && context.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime)
            {
                runInBackground = false;
            }
            if (GetExpectedHostCode() != m_ContainerUtils && runInBackground)
            {
                System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();
                worker.DoWork += new System.ComponentModel.DoWorkEventHandler(ValidateInBackground);
                worker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(OnValidationCompleted);
                // The background path returns an InvalidLicense at once. The real result is
                // computed on the worker thread, and CheckFinished runs in OnValidationCompleted.
                worker.RunWorkerAsync(new object[] { context, type, instance, allowExceptions });
                return new InvalidLicense(this, "");
            }
            else
            {
                // The synchronous path returns the License that Y9aQJ2rdx8 produces directly, then
                // resets the reentry flag and signals completion.
                System.ComponentModel.License license = Y9aQJ2rdx8(context, type, instance, allowExceptions, false, false, false, "", "", null, false, false, false);
                _SingletonUtils = false;
                IntelliLock.Licensing.EvaluationMonitor.CheckFinished();
                return license;
            }
        }
    }
    internal static void EnsureInitialized()
    {
        // _PolicyUtils is tested and set outside the lock, so it is the flag rather than the lock
        // that limits this path to one run. The instance argument passed here is the boxed value
        // true, not a component.
        if (!_PolicyUtils)
        {
            _PolicyUtils = true;
            lock (m_AccountUtils)
            {
                new AdapterInfoProvider().Y9aQJ2rdx8(null, typeof(AdapterInfoProvider), true, true, false, false, false, "", "", null, false, false, false);
                IntelliLock.Licensing.EvaluationMonitor.CheckFinished();
            }
        }
    }
    internal static string GetDesignLicenseFilePath(string suffix)
    {
        string directory = GetLicenseDirectory(System.ComponentModel.LicenseManager.CurrentContext);
        // The path is directory plus this assembly's simple name, a looked-up separator and the
        // suffix, combined by a looked-up format string. Only the format string id differs from
        // GetRuntimeLicenseFilePath.
        string path = String.Format(ResourceLookup.AesFactory.GetString2(2242), directory, typeof(ILLicenseModule).Assembly.GetName().Name + ResourceLookup.AesFactory.GetString2(1722) + suffix);
        return path;
    }
    internal static string GetRuntimeLicenseFilePath(string suffix)
    {
        string directory = GetLicenseDirectory(System.ComponentModel.LicenseManager.CurrentContext);
        string path = String.Format(ResourceLookup.AesFactory.GetString2(2268), directory, typeof(ILLicenseModule).Assembly.GetName().Name + ResourceLookup.AesFactory.GetString2(1722) + suffix);
        return path;
    }
    internal static string GetTempLicenseFilePath(string suffix)
    {
        // Uses the same format string as GetDesignLicenseFilePath, but with the user's temp
        // directory instead of the assembly's directory.
        string directory = Path.GetTempPath();
        string path = String.Format(ResourceLookup.AesFactory.GetString2(2242), directory, typeof(ILLicenseModule).Assembly.GetName().Name + ResourceLookup.AesFactory.GetString2(1722) + suffix);
        return path;
    }
    internal static string ComputeHashHex(string text)
    {
        // Null or empty text yields an empty string and no hash is computed.
        if (text == null || text.Length == 0) return string.Empty;
        byte[] hash = ResourceLookup.AesFactory.ComputeHash(System.Text.Encoding.Default.GetBytes(text));
        // BitConverter.ToString writes the hash as hex byte pairs with separators between them.
        // Every occurrence of the looked-up string is then removed. The bytes come from
        // Encoding.Default, so the same text can hash differently where that encoding differs.
        return System.BitConverter.ToString(hash).Replace(ResourceLookup.AesFactory.GetString2(2296), "");
    }
    internal static string GetLicenseDirectory(System.ComponentModel.LicenseContext context)
    {
        string directory = null;
        // In a designer context, an ITypeResolutionService can report the assembly's actual
        // location, which this path prefers. Without the service or a context, directory stays
        // null and the code falls back to the loaded assembly.
        if (context != null)
        {
            ITypeResolutionService resolver = (ITypeResolutionService)context.GetService(typeof(ITypeResolutionService));
            if (resolver != null)
            {
                directory = resolver.GetPathOfAssembly(typeof(ILLicenseModule).Assembly.GetName());
                directory = Path.GetDirectoryName(directory);
            }
        }
        if (directory != null) return directory;
        directory = typeof(ILLicenseModule).Assembly.CodeBase;
        // When CodeBase starts with the looked-up prefix, that prefix is stripped to leave a file
        // path. Otherwise the module's FullyQualifiedName is used. Either way, only the directory
        // part is returned.
        if (directory.StartsWith(ResourceLookup.AesFactory.GetString2(2302)))
        {
            directory = directory.Replace(ResourceLookup.AesFactory.GetString2(2302), "");
        }
        else
        {
            directory = typeof(ILLicenseModule).Module.FullyQualifiedName;
        }
        return Path.GetDirectoryName(directory);
    }
    internal void SeedState(int seed)
    {
        // Seeds the four-word generator state. Only the first word comes from seed. The other
        // three are copied from fixed fields, so equal seeds give equal sequences.
        customerUtils = (uint)seed;
        _ExpressionUtils = m_OrderUtils;
        m_VisitorUtils = m_CandidateUtils;
        m_ProxyUtils = m_QueueUtils;
    }
    internal int NextInt()
    {
        // Standard xorshift128 step. t = x ^ (x << 11); the words shift down one place; and the
        // new w = w ^ (w >> 19) ^ t ^ (t >> 8). Every Next* method below repeats this step on the
        // shared state.
        uint temp = customerUtils ^ (customerUtils << 11);
        customerUtils = _ExpressionUtils;
        _ExpressionUtils = m_VisitorUtils;
        m_VisitorUtils = m_ProxyUtils;
        m_ProxyUtils = (m_ProxyUtils ^ (m_ProxyUtils >> 19)) ^ (temp ^ (temp >> 8));
        uint result = m_ProxyUtils & 0x7FFFFFFF;
        // The 31-bit mask gives 0 to 0x7FFFFFFF. The top value is rejected by drawing again, so
        // the result lies in 0 to int.MaxValue - 1.
        if (result == 0x7FFFFFFF) return NextInt();
        return (int)result;
    }
    internal int NextScaledInt(int maxValue)
    {
        // A negative maxValue throws with a message built from looked-up text around the value. A
        // maxValue of 0 always yields 0.
        if (maxValue < 0) throw new System.Exception(ResourceLookup.AesFactory.GetString2(2322) + maxValue.ToString() + ResourceLookup.AesFactory.GetString2(2348));
        uint temp = customerUtils ^ (customerUtils << 11);
        customerUtils = _ExpressionUtils;
        _ExpressionUtils = m_VisitorUtils;
        m_VisitorUtils = m_ProxyUtils;
        m_ProxyUtils = (m_ProxyUtils ^ (m_ProxyUtils >> 19)) ^ (temp ^ (temp >> 8));
        uint result = m_ProxyUtils & 0x7FFFFFFF;
        // Scales the 31-bit draw by _MockUtils and maxValue, then truncates to int. The range of
        // the result depends on _MockUtils.
        return (int)(_MockUtils * (int)result * maxValue);
    }
    internal int NextIntInRange(int minValue, int maxValue)
    {
        int result = NextRangeValue(minValue, maxValue);
        // Any value outside minValue to maxValue is replaced by maxValue rather than drawn again.
        if (result < minValue || result > maxValue) return maxValue;
        return result;
    }
    private int NextRangeValue(int minValue, int maxValue)
    {
        // minValue greater than maxValue throws. Equal bounds give range 0, so the result is
        // minValue.
        if (minValue > maxValue) throw new System.Exception(ResourceLookup.AesFactory.GetString2(2400));
        uint temp = customerUtils ^ (customerUtils << 11);
        customerUtils = _ExpressionUtils;
        _ExpressionUtils = m_VisitorUtils;
        m_VisitorUtils = m_ProxyUtils;
        // The subtraction can overflow. For example, minValue -2,000,000,000 and maxValue
        // 2,000,000,000 give a negative int range, which selects the branch below.
        int range = maxValue - minValue;
        if (range < 0)
        {
            m_ProxyUtils = (m_ProxyUtils ^ (m_ProxyUtils >> 19)) ^ (temp ^ (temp >> 8));
            // On overflow, the full unmasked 32-bit state word is scaled by structUtils and by the
            // exact span computed in long.
            return minValue + (int)(structUtils * m_ProxyUtils * (long)((long)maxValue - (long)minValue));
        }
        m_ProxyUtils = (m_ProxyUtils ^ (m_ProxyUtils >> 19)) ^ (temp ^ (temp >> 8));
        uint result = m_ProxyUtils & 0x7FFFFFFF;
        // Usual case: the 31-bit draw scaled by _MockUtils and the span, offset by minValue.
        return minValue + (int)(_MockUtils * (int)result * range);
    }
    internal double NextDouble()
    {
        uint temp = customerUtils ^ (customerUtils << 11);
        customerUtils = _ExpressionUtils;
        _ExpressionUtils = m_VisitorUtils;
        m_VisitorUtils = m_ProxyUtils;
        m_ProxyUtils = (m_ProxyUtils ^ (m_ProxyUtils >> 19)) ^ (temp ^ (temp >> 8));
        uint result = m_ProxyUtils & 0x7FFFFFFF;
        // Returns the 31-bit draw multiplied by _MockUtils. The range follows from that factor.
        return _MockUtils * (int)result;
    }
    internal void FillRandomBytes(byte[] buffer)
    {
        // Works on local copies of the four state words and writes them back at the end. The
        // buffer therefore advances the shared state once per 4 bytes (rounded up), just as
        // NextUInt would.
        uint x = customerUtils;
        uint y = _ExpressionUtils;
        uint z = m_VisitorUtils;
        uint w = m_ProxyUtils;
        int index = 0;
        uint temp;
        // The loop runs only while at least 4 bytes remain. For length 6, it fills bytes 0 to 3
        // and stops at index 4, since 4 is not less than 3.
        int limit = buffer.Length - 3;
        while (index < limit)
        {
            temp = x ^ (x << 11);
            x = y;
            y = z;
            z = w;
            w = (w ^ (w >> 19)) ^ (temp ^ (temp >> 8));
            // Each step writes the new word least significant byte first.
            buffer[index++] = (byte)w;
            buffer[index++] = (byte)(w >> 8);
            buffer[index++] = (byte)(w >> 16);
            buffer[index++] = (byte)(w >> 24);
        }
        // A tail of 1 to 3 bytes uses one more step and discards the unused high bytes of that
        // word. For length 6, this writes bytes 4 and 5. An empty buffer skips both the loop and
        // this block, leaving the state unchanged.
        if (index < buffer.Length)
        {
            temp = x ^ (x << 11);
            x = y;
            y = z;
            z = w;
            w = (w ^ (w >> 19)) ^ (temp ^ (temp >> 8));
            buffer[index++] = (byte)w;
            if (index < buffer.Length)
            {
                buffer[index++] = (byte)(w >> 8);
                if (index < buffer.Length)
                {
                    buffer[index++] = (byte)(w >> 16);
                    if (index < buffer.Length)
                    {
                        buffer[index] = (byte)(w >> 24);
                    }
                }
            }
        }
        customerUtils = x;
        _ExpressionUtils = y;
        m_VisitorUtils = z;
        m_ProxyUtils = w;
    }
    internal uint NextUInt()
    {
        uint temp = customerUtils ^ (customerUtils << 11);
        customerUtils = _ExpressionUtils;
        _ExpressionUtils = m_VisitorUtils;
        m_VisitorUtils = m_ProxyUtils;
        m_ProxyUtils = (m_ProxyUtils ^ (m_ProxyUtils >> 19)) ^ (temp ^ (temp >> 8));
        // Returns the full 32-bit word with no masking, so all uint values are possible.
        return m_ProxyUtils;
    }
    internal int NextNonNegativeInt()
    {
        uint temp = customerUtils ^ (customerUtils << 11);
        customerUtils = _ExpressionUtils;
        _ExpressionUtils = m_VisitorUtils;
        m_VisitorUtils = m_ProxyUtils;
        m_ProxyUtils = (m_ProxyUtils ^ (m_ProxyUtils >> 19)) ^ (temp ^ (temp >> 8));
        uint result = m_ProxyUtils & 0x7FFFFFFF;
        // Unlike NextInt, this keeps 0x7FFFFFFF, so the full 0 to int.MaxValue range is returned.
        return (int)result;
    }
    internal bool NextBit()
    {
        // m_WrapperUtils is a one-bit mask over a cached word, descriptorUtils. When the mask has
        // reached 1, a fresh word is drawn and the mask is reset to _PrinterUtils. Otherwise the
        // mask shifts right one place, so one generator step serves a run of bits.
        if (m_WrapperUtils == 1)
        {
            uint temp = customerUtils ^ (customerUtils << 11);
            customerUtils = _ExpressionUtils;
            _ExpressionUtils = m_VisitorUtils;
            m_VisitorUtils = m_ProxyUtils;
            m_ProxyUtils = (m_ProxyUtils ^ (m_ProxyUtils >> 19)) ^ (temp ^ (temp >> 8));
            descriptorUtils = m_ProxyUtils;
            m_WrapperUtils = _PrinterUtils;
        }
        else
        {
            m_WrapperUtils >>= 1;
        }
        // Returns true when the masked bit is clear.
        return (descriptorUtils & m_WrapperUtils) == 0;
    }
    private void NoOpCheck()
    {
    }
    private static void CheckClockTampering(object sender, System.Timers.ElapsedEventArgs e)
    {
        // ToFileTimeUtc counts 100-nanosecond ticks, so 10,000,000 is one second. If this handler
        // runs less than a second after the previous recorded time, the process is terminated with
        // exit code 1.
        if (Math.Abs(DateTime.Now.ToFileTimeUtc() - m_AttributeUtils.ToFileTimeUtc()) < 10000000L)
        {
            TerminateProcess(GetCurrentProcess(), 1);
        }
        // Records the current time for comparison on the next tick.
        m_AttributeUtils = System.DateTime.Now;
    }
    private static bool BytesMatch(byte[] first, byte[] second, int firstOffset, int secondOffset, int count)
    {
        // A range past the end of either array yields false instead of throwing. A count of 0
        // within bounds yields true.
        if (firstOffset + count > first.Length || secondOffset + count > second.Length)
            return false;
        for (int index = 0; index < count; index++)
        {
            if (first[firstOffset + index] != second[secondOffset + index]) return false;
        }
        return true;
    }
    private static void ReportInvalidLicense(LicenseSettings settings)
    {
        // Shows the message text stored in the settings field _InfoIterator.
        ShowLicenseMessageAndExit(settings, settings._InfoIterator);
    }
    private static void ReportExpiredLicense(LicenseSettings settings)
    {
        // Shows a fixed message from the string table instead of one from the settings.
        ShowLicenseMessageAndExit(settings, ResourceLookup.AesFactory.GetString2(2466));
    }
    private static void ShowLicenseMessageAndExit(LicenseSettings settings, string message)
    {
        // m_MerchantRole decides whether any message is shown. statusRole decides whether the
        // window is disabled and the process terminated.
        if (settings.m_MerchantRole)
        {
            if (settings.statusRole)
            {
                if (interceptorUtils)
                {
                    // When interceptorUtils is set, a timer starts that calls nAfbPjXhsO after
                    // _CreatorUtils milliseconds and then every 30 seconds. It is kept in a static
                    // field, so it is not collected.
                    TimerCallbacks.m_StatusIterator = new System.Threading.Timer(new TimerCallbacks().nAfbPjXhsO, null, _CreatorUtils, 30000);
                }
                try
                {
                    if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
                    {
                        // Disables the main window of the current process on Windows. Any failure,
                        // such as having no window, is ignored so the message is still shown.
                        EnableWindow(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, false);
                    }
                }
                catch
                {
                }
            }
            ShowMessage(message);
        }
        // Runs whether or not a message was shown, before any termination.
        IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
        if (settings.statusRole)
        {
            try
            {
                // Ends the process with exit code 1. Exceptions are ignored, so if termination
                // fails the method simply returns.
                TerminateProcess(GetCurrentProcess(), 1);
            }
            catch
            {
            }
        }
    }
    private static void ReportBlockedLicense(LicenseSettings settings)
    {
        // Same sequence as ShowLicenseMessageAndExit, but gated by m_FactoryRole and using the
        // message in _InterpreterIterator.
        if (settings.m_FactoryRole)
        {
            string message = settings._InterpreterIterator;
            if (settings.statusRole)
            {
                if (interceptorUtils)
                {
                    TimerCallbacks.m_StatusIterator = new System.Threading.Timer(new TimerCallbacks().nAfbPjXhsO, null, _CreatorUtils, 30000);
                }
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
    private static void WriteLicenseField(Stream stream, byte fieldId, string value)
    {
        // Null, empty or whitespace-only values write nothing, so a field may be absent from the
        // record.
        if (string.IsNullOrEmpty(value)) return;
        value = value.Trim();
        if (value.Length == 0) return;
        if (value.Length > 128)
        {
            // Truncation counts UTF-16 chars, not bytes. The UTF-8 form of 128 chars can be longer
            // than 128 bytes, and the 2-byte length below covers that.
            value = value.Substring(0, 128);
        }
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(value);
        // Record layout: id byte, byte length low then high, then the UTF-8 bytes. For example,
        // "PC-01" with id 1 becomes 01 05 00 followed by 5 bytes.
        stream.WriteByte(fieldId);
        stream.WriteByte((byte)(bytes.Length & 0xFF));
        stream.WriteByte((byte)((bytes.Length >> 8) & 0xFF));
        stream.Write(bytes, 0, bytes.Length);
    }
    private static byte[] AppendMachineInfo(byte[] request, LicenseSettings settings)
    {
        // The request comes back unchanged when either argument is null or settings.strategyRole
        // is off.
        if (request == null || settings == null || !settings.strategyRole) return request;
        try
        {
            string machineName = string.Empty;
            string userName = string.Empty;
            try
            {
                // Each lookup has its own try block, so a failure leaves that value empty and only
                // that field is dropped.
                machineName = System.Environment.MachineName;
            }
            catch
            {
            }
            try
            {
                userName = System.Environment.UserName;
            }
            catch
            {
            }
            byte[] fields;
            using (MemoryStream stream = new MemoryStream())
            {
                WriteLicenseField(stream, 1, machineName);
                WriteLicenseField(stream, 2, userName);
                fields = stream.ToArray();
            }
            // If both fields were empty, or the block would not fit a 2-byte length, the request
            // is sent without it.
            if (fields.Length == 0 || fields.Length > 65535) return request;
            byte[] result = new byte[request.Length + 7 + fields.Length];
            Array.Copy(request, 0, result, 0, request.Length);
            int position = request.Length;
            // Trailer layout: the ASCII tag "ILFM", version byte 1, 2-byte little-endian block
            // length, then the field records. This adds 7 + fields.Length bytes.
            result[position++] = (byte)'I';
            result[position++] = (byte)'L';
            result[position++] = (byte)'F';
            result[position++] = (byte)'M';
            result[position++] = 1;
            result[position++] = (byte)(fields.Length & 0xFF);
            result[position++] = (byte)((fields.Length >> 8) & 0xFF);
            Array.Copy(fields, 0, result, position, fields.Length);
            return result;
        }
        catch
        {
            // Any failure sends the original request rather than failing the handshake.
            return request;
        }
    }
    internal static bool TryValidateLicense(byte[] key, byte[] iv, byte[] payload, LicenseSettings serverSettings, LicenseSettings licenseSettings, ref LicenseStatus status, bool silent)
    {
        // serverReached decides the outcome of an exception. Before any server answered, the
        // status is Restricted (invalid license). After one answered, it is Unlocked (expired
        // message).
        bool serverReached = false;
        try
        {
            // The random nonce serves both as the request id that the signed reply must echo and,
            // read as a ulong, as the session id of the ActiveLicense.
            byte[] nonce = new byte[8];
            RandomNumberGenerator.Fill(nonce);
            ulong sessionId = BitConverter.ToUInt64(nonce, 0);
            byte[] hardwareId = System.Text.Encoding.Unicode.GetBytes(BuildSecondaryKey(true, true, true, true, true, true, true));
            string customId = BqFQj7erFt();
            // A non-empty custom id that differs from the looked-up sentinel replaces the
            // hardware-derived id.
            if (customId != null && customId.Length > 0 && customId != ResourceLookup.AesFactory.GetString2(2768))
            {
                hardwareId = System.Text.Encoding.Unicode.GetBytes(customId);
            }
            byte[] lengthBytes = BitConverter.GetBytes(payload.Length);
            // Request layout: byte 0 is 0, bytes 1 to 8 are the nonce, byte 9 is the id length,
            // bytes 10 to 13 are the payload length as an int, then the id and the payload.
            // Convert.ToByte throws for an id longer than 255 bytes, which ends in the catch with
            // Restricted.
            byte[] request = new byte[14 + hardwareId.Length + payload.Length];
            request[0] = 0;
            Array.Copy(nonce, 0, request, 1, 8);
            request[9] = Convert.ToByte(hardwareId.Length);
            Array.Copy(lengthBytes, 0, request, 10, 4);
            Array.Copy(hardwareId, 0, request, 14, hardwareId.Length);
            Array.Copy(payload, 0, request, 14 + hardwareId.Length, payload.Length);
            request = AppendMachineInfo(request, serverSettings);
            byte[] response = null;
            string serverAddress = serverSettings.m_ConfigRole;
            // When the configured address contains the looked-up marker after its first character,
            // it is treated as a ';'-separated list. Servers are tried in order until one returns
            // a non-empty reply, and that server's address is kept for the heartbeat.
            if (serverSettings.m_ConfigRole.IndexOf(ResourceLookup.AesFactory.GetString2(2822)) > 0)
            {
                string[] addresses = serverSettings.m_ConfigRole.Split(';');
                foreach (string entry in addresses)
                {
                    string address = entry.Trim();
                    ConfigValidator validator = new ConfigValidator(address);
                    byte[] result;
                    if (validator.TryUpload(request, out result))
                    {
                        // Any successful upload counts as reaching a server, even if its reply is
                        // empty and the loop moves on.
                        serverReached = true;
                        response = result;
                        if (response != null && response.Length != 0)
                        {
                            serverAddress = address;
                            break;
                        }
                    }
                }
            }
            else
            {
                ConfigValidator validator = new ConfigValidator(serverSettings.m_ConfigRole);
                serverReached = validator.TryUpload(request, out response);
            }
            if (!serverReached)
            {
                status = LicenseStatus.Restricted;
                if (silent == false)
                {
                    ReportInvalidLicense(licenseSettings);
                }
                return false;
            }
            // A single-byte reply of 1 means blocked (Global). A single-byte reply of 2, or an
            // empty reply, means expired (Unlocked). Anything longer is treated as encrypted data.
            if (response != null && response.Length == 1 && response[0] == 1)
            {
                status = LicenseStatus.Global;
                if (silent == false)
                {
                    ReportBlockedLicense(licenseSettings);
                }
                return false;
            }
            if (response != null && response.Length == 1 && response[0] == 2)
            {
                status = LicenseStatus.Unlocked;
                if (silent == false)
                {
                    ReportExpiredLicense(licenseSettings);
                }
                return false;
            }
            if (response == null || response.Length == 0)
            {
                status = LicenseStatus.Unlocked;
                if (silent == false)
                {
                    ReportExpiredLicense(licenseSettings);
                }
                return false;
            }
            SymmetricAlgorithm cipher = ResourceLookup.AesFactory.CreateCipher();
            cipher.Mode = CipherMode.CBC;
            // The reply is decrypted with AES in CBC mode using the caller's key and IV. A wrong
            // key or bad padding throws in FlushFinalBlock and is handled by the catch as an
            // expired license.
            ICryptoTransform decryptor = cipher.CreateDecryptor(key, iv);
            MemoryStream output = new MemoryStream();
            CryptoStream cryptoStream = new CryptoStream(output, decryptor, CryptoStreamMode.Write);
            cryptoStream.Write(response, 0, response.Length);
            cryptoStream.FlushFinalBlock();
            byte[] decrypted = output.ToArray();
            output.Close();
            cryptoStream.Close();
            if (licenseSettings.VerifySignature(decrypted))
            {
                MemoryStream dataStream = new MemoryStream(decrypted);
                BinaryReader reader = new BinaryReader(dataStream);
                dataStream.Position = 0;
                // Decrypted layout: an int signature length, the signature, then the body, which
                // is the rest of the stream.
                int signatureLength = reader.ReadInt32();
                byte[] signature = reader.ReadBytes(signatureLength);
                int bodyLength = (int)dataStream.Length - 4 - signature.Length;
                byte[] body = reader.ReadBytes(bodyLength);
                reader.Close();
                // Body layout: byte 0 must be 0, bytes 1 to 8 echo the nonce, bytes 9 to 24 hold
                // the license Guid, then an int license count at 25 and an int interval at 29. A
                // non-zero first byte means blocked.
                if (body.Length != 0 && body[0] == 0)
                {
                    // A reply that does not echo this request's nonce is rejected as expired, so
                    // an older reply cannot be reused.
                    if (BytesMatch(nonce, body, 0, 1, 8))
                    {
                        byte[] guidBytes = new byte[16];
                        Array.Copy(body, 9, guidBytes, 0, 16);
                        Guid licenseId = new Guid(guidBytes);
                        int licenseCount = BitConverter.ToInt32(body, 25);
                        int interval = BitConverter.ToInt32(body, 29);
                        // Only one ActiveLicense is kept: the previous one's timer is stopped
                        // before it is replaced.
                        if (ActiveLicense.tagIterator != null) ActiveLicense.tagIterator.StopTimer();
                        ActiveLicense.tagIterator = new ActiveLicense(sessionId, hardwareId, licenseId, licenseCount, serverAddress, interval, licenseSettings);
                        // The interval is in seconds. The heartbeat fires first after one interval
                        // and then once every interval.
                        ActiveLicense.tagIterator.m_AttrIterator = new System.Threading.Timer(ActiveLicense.tagIterator.OnHeartbeatTick, null, interval * 1000, interval * 1000);
                        return true;
                    }
                    else
                    {
                        status = LicenseStatus.Unlocked;
                        if (silent == false)
                        {
                            ReportExpiredLicense(licenseSettings);
                        }
                        return false;
                    }
                }
                else
                {
                    status = LicenseStatus.Global;
                    if (silent == false)
                    {
                        ReportBlockedLicense(licenseSettings);
                    }
                    return false;
                }
            }
            else
            {
                status = LicenseStatus.Unlocked;
                if (silent == false)
                {
                    ReportExpiredLicense(licenseSettings);
                }
                return false;
            }
        }
        catch (Exception)
        {
            if (serverReached)
            {
                status = LicenseStatus.Unlocked;
                if (silent == false)
                {
                    ReportExpiredLicense(licenseSettings);
                }
            }
            else
            {
                status = LicenseStatus.Restricted;
                if (silent == false)
                {
                    ReportInvalidLicense(licenseSettings);
                }
            }
            return false;
        }
    }
    private static void OnProcessExit(object sender, EventArgs e)
    {
        try
        {
            ActiveActivation.H1Obia1MDC(true);
        }
        catch
        {
        }
    }
    internal static bool TryActivateLicense(byte[] key, byte[] iv, LicenseSettings serverSettings, LicenseSettings licenseSettings, ref LicenseStatus status, bool silent, bool replaceExisting, out string sessionKey, NetworkCredential credential)
    {
        sessionKey = "";
        try
        {
            // The ProcessExit handler is hooked only once per process, on the first call.
            if (_ServiceUtils == false)
            {
                _ServiceUtils = true;
                System.AppDomain.CurrentDomain.ProcessExit += new EventHandler(OnProcessExit);
            }
            byte[] nonce = new byte[8];
            RandomNumberGenerator.Fill(nonce);
            ulong sessionId = BitConverter.ToUInt64(nonce, 0);
            byte[] hardwareId = System.Text.Encoding.Unicode.GetBytes(BuildSecondaryKey(true, true, true, true, true, true, true));
            string customId = BqFQj7erFt();
            if (customId != null && customId.Length > 0 && customId != ResourceLookup.AesFactory.GetString2(2768))
            {
                hardwareId = System.Text.Encoding.Unicode.GetBytes(customId);
            }
            byte[] machineName = System.Text.Encoding.Unicode.GetBytes(System.Environment.MachineName);
            // Request layout: byte 0 is 0, bytes 1 to 8 are the nonce, byte 9 is the id length,
            // then the id, a machine-name length byte and the UTF-16 machine name. A part longer
            // than 255 bytes throws in Convert.ToByte and ends as Restricted.
            byte[] request = new byte[11 + hardwareId.Length + machineName.Length];
            request[0] = 0;
            Array.Copy(nonce, 0, request, 1, 8);
            request[9] = Convert.ToByte(hardwareId.Length);
            Array.Copy(hardwareId, 0, request, 10, hardwareId.Length);
            request[10 + hardwareId.Length] = Convert.ToByte(machineName.Length);
            Array.Copy(machineName, 0, request, 11 + hardwareId.Length, machineName.Length);
            // Host and port both come from m_InvocationRole. The connected checker is passed to
            // the ActiveActivation, which keeps it after this returns.
            LicenseChecker checker = new LicenseChecker(EventSubscriber.ParseHostName(serverSettings.m_InvocationRole), EventSubscriber.ParsePort(serverSettings.m_InvocationRole));
            checker.Connect();
            byte[] response = checker.SendRequest(request, 13);
            // Unlike TryValidateLicense, a first byte of 1 means blocked whatever the reply
            // length. No decryption is done, and an empty or unverified reply gives Restricted
            // rather than Unlocked.
            if (response != null && response.Length != 0 && response[0] == 1)
            {
                status = LicenseStatus.Global;
                if (silent == false)
                {
                    ReportBlockedLicense(licenseSettings);
                }
                return false;
            }
            if (response == null || response.Length == 0)
            {
                status = LicenseStatus.Restricted;
                if (silent == false)
                {
                    ReportInvalidLicense(licenseSettings);
                }
                return false;
            }
            byte[] data = response;
            if (LicenseSettings.ValidateLicenseData(data))
            {
                MemoryStream dataStream = new MemoryStream(data);
                BinaryReader reader = new BinaryReader(dataStream);
                dataStream.Position = 0;
                int signatureLength = reader.ReadInt32();
                byte[] signature = reader.ReadBytes(signatureLength);
                int bodyLength = (int)dataStream.Length - 4 - signature.Length;
                byte[] body = reader.ReadBytes(bodyLength);
                reader.Close();
                // The body layout matches TryValidateLicense's. A nonce mismatch here gives
                // Restricted, and a non-zero first byte gives Global.
                if (body.Length != 0 && body[0] == 0)
                {
                    if (BytesMatch(nonce, body, 0, 1, 8))
                    {
                        byte[] guidBytes = new byte[16];
                        Array.Copy(body, 9, guidBytes, 0, 16);
                        Guid licenseId = new Guid(guidBytes);
                        int licenseCount = BitConverter.ToInt32(body, 25);
                        int interval = BitConverter.ToInt32(body, 29);
                        if (replaceExisting == true)
                        {
                            // With replaceExisting, every registered activation is stopped before
                            // the new one is added, so only this one remains.
                            ActiveActivation.StopAllWatchers();
                        }
                        ActiveActivation activation = new ActiveActivation(sessionId, hardwareId, licenseId, licenseCount, serverSettings.m_InvocationRole, interval, licenseSettings, checker);
                        activation.serverIterator = serverSettings.m_InvocationRole;
                        activation.m_RegIterator = credential;
                        // The activation is registered under its m_ImporterIterator key, and that
                        // same key is returned as sessionKey.
                        ActiveActivation.RegisterWatcher(activation.m_ImporterIterator, activation);
                        // The periodic timer calls NotifyInstance every interval seconds, with the
                        // first call after one interval.
                        activation._ResolverIterator = new System.Threading.Timer(activation.NotifyInstance, null, interval * 1000, interval * 1000);
                        sessionKey = activation.m_ImporterIterator;
                        return true;
                    }
                    else
                    {
                        status = LicenseStatus.Restricted;
                        if (silent == false)
                        {
                            ReportInvalidLicense(licenseSettings);
                        }
                        return false;
                    }
                }
                else
                {
                    status = LicenseStatus.Global;
                    if (silent == false)
                    {
                        ReportBlockedLicense(licenseSettings);
                    }
                    return false;
                }
            }
            else
            {
                status = LicenseStatus.Restricted;
                if (silent == false)
                {
                    ReportInvalidLicense(licenseSettings);
                }
                return false;
            }
        }
        catch (Exception)
        {
            // Any exception, including connection failures, yields Restricted and the
            // invalid-license message.
            status = LicenseStatus.Restricted;
            if (silent == false)
            {
                ReportInvalidLicense(licenseSettings);
            }
            return false;
        }
    }
    private static void OnDeferredCheck(object sender, System.ComponentModel.DoWorkEventArgs e)
    {
        // Runs gMvQlaXvHe(true) on the worker thread and ignores the event arguments.
        gMvQlaXvHe(true);
    }
}
