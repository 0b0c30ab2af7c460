/*
 * Checks licenses and runs the online license handshakes for this provider class. GetLicense
 * either validates at once or hands the work to a BackgroundWorker, and both paths hold a lock on
 * m_EventBroadcaster and report to EvaluationMonitor when they finish. The class also builds
 * license file paths from the application directory and keeps a xorshift128 generator in four uint
 * fields, which every Next method advances. TryValidateLicense sends a request tagged with a nonce
 * through KeyVerifier to one or more server URLs, decrypts the reply, checks that the nonce comes
 * back, and starts a polling session. TryActivateOnline does the same over a ChallengeClient
 * connection and registers a LicenseVerifier. Failures set a LicenseStatus and, unless silent, go
 * through handlers that may show a message, disable the main window and end the process.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Threading;
using System.Security.Cryptography;
using IntelliLock.Licensing;


namespace Licensing
{
    //
    // Stellt die Basis und zentrale Lizenzprüfung zur Verfügung
    //
    internal partial class DesignLicenseProvider : LicenseProvider
    {
        internal static void InitializeSecurity()
        {
            string marker = "";
            if (marker.Length != -1)
            {
                // The COM security call is made only on Windows; on every other platform this
                // method does nothing.
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    CoInitializeSecurity(System.IntPtr.Zero, -1, System.IntPtr.Zero, System.IntPtr.Zero, 0, 3, IntPtr.Zero, 0, IntPtr.Zero);
                }
            }
        }

        /// <summary>
        /// Maps kind to a uint code for BroadcastMessenger.Create. A kind of 1 uses the
        /// tagBroadcaster field, 2 gives 0x80000003 and 3 gives 0x80000002. Any other value falls
        /// to the default, so kind 0 or 7 both give 0x80000001.
        /// </summary>
        private static BroadcastMessenger CreateBroadcastMessenger(int kind, int value)
        {
            uint num2;
            switch (kind)
            {
                case 1:
                    num2 = tagBroadcaster;
                    break;

                case 2:
                    num2 = 0x80000003;
                    break;

                case 3:
                    num2 = 0x80000002;
                    break;

                default:
                    num2 = 0x80000001;
                    break;
            }
            return BroadcastMessenger.Create(num2, value);
        }
        /// <summary>
        /// Returns 0 only for i == 0. Any other i, negative values included, gives 0x100 (256) in a
        /// 32-bit process and 0x200 (512) in a 64-bit process.
        /// </summary>
        private static int GetBufferSize(int i)
        {
            if (i == 0)
            {
                return 0;
            }
            else
            {
                if (!System.Environment.Is64BitProcess)
                {
                    return 0x100;
                }
                else
                {
                    return 0x200;
                }
            }
        }
        private static int GetCustomerCode()
        {
            return customerBroadcaster;
        }

        // Prüft die Lizenz im Hintergrund
        private void HandleLicenseWork(object sender, DoWorkEventArgs e)
        {
            // The array layout must match the one GetLicense builds for RunWorkerAsync: context,
            // type, instance, then allowExceptions. The unboxing cast on element 3 throws if that
            // slot is not a bool.
            object[] objArray = (object[])e.Argument;

            LicenseContext licenseContext = ((objArray[0]) as LicenseContext);

            Type type = ((objArray[1]) as Type);
            object obj = objArray[2];
            bool allowExceptions = (bool)objArray[3];

            // Holding m_EventBroadcaster serialises this validation with GetLicense and Initialize.
            lock (m_EventBroadcaster)
            {
                // The result goes into e.Result. The completion handler below does not read it, so
                // callers get their license only through the PendingLicense that was returned
                // earlier.
                e.Result = ValidateLicense(licenseContext, type, obj, allowExceptions, false, false, false, "", "", null, false, false, false);
            }
        }

        /// <summary>
        /// Runs after HandleLicenseWork ends. It takes the same lock, so EvaluationMonitor is told
        /// only once no other validation holds m_EventBroadcaster.
        /// </summary>
        private void OnLicenseWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            lock (m_EventBroadcaster)
            {
                EvaluationMonitor.CheckFinished();
            }
        }

        public override System.ComponentModel.License GetLicense(
            LicenseContext licenseContext,
            Type type,
            object instance,
            bool allowExceptions)
        {
            lock (m_EventBroadcaster)
            {
                EvaluationMonitor._DatabaseConfig = true;

                // Re-entrancy guard: while isChecking is set, every further call gets a
                // placeholder PendingLicense at once. The synchronous branch below clears the flag
                // when it finishes. The background branch leaves it set.
                if (isChecking)
                {
                    return new PendingLicense(this, "");
                }

                isChecking = true;

                bool execute = true;
                // Design-time contexts never start a worker. They are validated synchronously on
                // the calling thread.
                if (licenseContext != null && licenseContext.UsageMode == LicenseUsageMode.Designtime)
                {
                    execute = false;
                }

                if (GetCustomerCode() == customerBroadcaster)
                {
                    execute = false;
                }

                if (execute)
                {
                    BackgroundWorker worker = new BackgroundWorker();
                    worker.DoWork += new DoWorkEventHandler(HandleLicenseWork);
                    worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnLicenseWorkCompleted);
                    // The element order here is the contract that HandleLicenseWork unpacks by
                    // index.
                    worker.RunWorkerAsync(new object[] { licenseContext, type, instance, allowExceptions });

                    // The caller receives a placeholder at once. The real validation result is
                    // produced later on the worker thread.
                    return new PendingLicense(this, "");
                }
                else
                {
                    // Passes the same fixed trailing arguments as the background path, so both
                    // paths validate in the same way.
                    var license = ValidateLicense(licenseContext, type, instance, allowExceptions, false, false, false, "", "", null, false, false, false);

                    // Cleared before EvaluationMonitor is notified, so a call made from the
                    // monitor would start a new check instead of getting a PendingLicense.
                    isChecking = false;

                    EvaluationMonitor.CheckFinished();

                    return license;
                }
            }
        }

        /// <summary>
        /// One-time start-up validation. It uses a null context, the provider's own type and true
        /// as the instance, then reports completion to EvaluationMonitor while still inside the
        /// lock.
        /// </summary>
        internal static void Initialize()
        {
            if (!isInitialized)
            {
                isInitialized = true;

                lock (m_EventBroadcaster)
                {
                    DesignLicenseProvider provider = new DesignLicenseProvider();
                    provider.ValidateLicense(null, typeof(DesignLicenseProvider), true, true, false, false, false, "", "", null, false, false, false);
                    EvaluationMonitor.CheckFinished();
                }
            }
        }

        /// <summary>
        /// Builds "&lt;appdir&gt;\&lt;AssemblyName&gt;.Lic.&lt;suffix&gt;" with a hard-coded
        /// backslash. For example, with assembly "MyLib" in C:\App and suffix "1" the result is
        /// C:\App\MyLib.Lic.1.
        /// </summary>
        internal static string GetUserLicensePath(string suffix)
        {
            string directory = GetApplicationDirectory(LicenseManager.CurrentContext);

            return string.Format("{0}\\{1}", directory, typeof(ILLicenseModule).Assembly.GetName().Name + ".Lic." + suffix);
        }

        /// <summary>
        /// Same file name as the user path, but placed in a "Machines" subfolder of the application
        /// directory.
        /// </summary>
        internal static string GetMachineLicensePath(string suffix)
        {
            string directory = GetApplicationDirectory(LicenseManager.CurrentContext);

            return string.Format("{0}\\{1}", directory + "\\Machines", typeof(ILLicenseModule).Assembly.GetName().Name + ".Lic." + suffix);
        }

        /// <summary>
        /// Same file name, placed in the user's temporary directory as returned by
        /// Path.GetTempPath.
        /// </summary>
        internal static string GetTempLicensePath(string suffix)
        {
            return string.Format("{0}\\{1}", Path.GetTempPath(), typeof(ILLicenseModule).Assembly.GetName().Name + ".Lic." + suffix);
        }

        /// <summary>
        /// Null or empty text gives an empty string. Otherwise the text is encoded with the system
        /// default code page and hashed by StringTable.ComputeHash. BitConverter.ToString then
        /// gives uppercase pairs like "AB-CD", and removing the dashes leaves "ABCD".
        /// </summary>
        internal static string ToHexHash(string text)
        {
            if (text == null || text.Length == 0)
            {
                return string.Empty;
            }
            else
            {
                return BitConverter.ToString(StringResources.StringTable.ComputeHash(Encoding.Default.GetBytes(text))).Replace("-", "");
            }
        }

        internal static string GetApplicationDirectory(LicenseContext licenseContext)
        {
            string directoryName = null;

            // Get the ITypeResolutionService instance from the context.
            if (licenseContext != null)
            {
                // ITypeResolutionService is normally offered only by a design-time host. At run
                // time the lookup usually yields null and the fallback below is used.
                ITypeResolutionService typeResolution = ((ITypeResolutionService)licenseContext.GetService(typeof(ITypeResolutionService)));

                // If an instance was returned, get the assembly path.
                if (typeResolution != null)
                {
                    directoryName = Path.GetDirectoryName(typeResolution.GetPathOfAssembly(
                    typeof(ILLicenseModule).Assembly.GetName()));
                }
            }

            // If there was no type resolution service, fall back to the base path.
            if (directoryName != null)
            {
                return directoryName;

            }

            directoryName = typeof(ILLicenseModule).Assembly.CodeBase;

            if (directoryName.StartsWith("file:///"))
            {
                directoryName = directoryName.Replace("file:///", "");
            }
            else
            {
                directoryName = typeof(ILLicenseModule).Module.FullyQualifiedName;
            }

            return Path.GetDirectoryName(directoryName);
        }

        /// <summary>
        /// Only the first state word comes from the seed; the other three are copied from fixed
        /// fields. The same seed therefore always replays the same sequence. A negative seed is
        /// reinterpreted, so -1 becomes 0xFFFFFFFF.
        /// </summary>
        internal void SeedGenerator(int seed)
        {
            m_ClassBroadcaster = (uint)seed;
            _MerchantBroadcaster = m_ObjectBroadcaster;
            mappingBroadcaster = m_DicBroadcaster;
            orderBroadcaster = _ConsumerBroadcaster;
        }

        internal int NextInt()
        {
            // One xorshift128 step: the four state words shift down and the new word becomes
            // orderBroadcaster. Every Next method repeats this step inline, so a change must be made in all
            // of them.
            uint t = m_ClassBroadcaster ^ (m_ClassBroadcaster << 11);
            m_ClassBroadcaster = _MerchantBroadcaster;
            _MerchantBroadcaster = mappingBroadcaster;
            mappingBroadcaster = orderBroadcaster;
            orderBroadcaster = ((orderBroadcaster ^ (orderBroadcaster >> 19)) ^ (t ^ (t >> 8)));

            // Masking keeps the low 31 bits, giving 0..int.MaxValue. The recursive call draws
            // again on int.MaxValue, so the value returned is always below int.MaxValue.
            uint result = orderBroadcaster & int.MaxValue;

            if (result == int.MaxValue)
            {
                return NextInt();
            }
            else
            {
                return (int)result;
            }
        }

        /// <summary>
        /// Scales a 31-bit draw by statusBroadcaster and maxValue. The int cast truncates the
        /// product toward zero. A negative maxValue throws before the generator advances.
        /// </summary>
        internal int NextIntScaled(int maxValue)
        {
            if (maxValue < 0)
            {
                throw new Exception("Parameter (int " + maxValue.ToString() + ") must be greater or equal to 0");
            }

            uint t = m_ClassBroadcaster ^ (m_ClassBroadcaster << 11);
            m_ClassBroadcaster = _MerchantBroadcaster;
            _MerchantBroadcaster = mappingBroadcaster;
            mappingBroadcaster = orderBroadcaster;
            return (int)(statusBroadcaster * (int.MaxValue & (int)(orderBroadcaster = ((orderBroadcaster ^ (orderBroadcaster >> 19)) ^ (t ^ (t >> 8))))) * maxValue);
        }

        /// <summary>
        /// Any result outside [minValue, maxValue] is replaced by maxValue instead of being drawn
        /// again.
        /// </summary>
        internal int NextIntInRange(int minValue, int maxValue)
        {
            int result = NextIntBetween(minValue, maxValue);

            if (result < minValue || result > maxValue)
            {
                return maxValue;
            }

            return result;
        }

        /// <summary>
        /// Throws only when minValue &gt; maxValue. Equal bounds give a range of 0, and the result
        /// collapses to minValue.
        /// </summary>
        private int NextIntBetween(int minValue, int maxValue)
        {
            if (minValue > maxValue)
            {
                throw new Exception("minValue must be < maxValue");
            }

            uint t = m_ClassBroadcaster ^ (m_ClassBroadcaster << 11);
            m_ClassBroadcaster = _MerchantBroadcaster;
            _MerchantBroadcaster = mappingBroadcaster;
            mappingBroadcaster = orderBroadcaster;
            // The subtraction can overflow. For minValue = int.MinValue and maxValue =
            // int.MaxValue, the range wraps to -1 and the branch below is taken.
            int range = maxValue - minValue;

            if (range < 0)
            {
                // Overflow path: uses the full 32-bit word with creatorBroadcaster, and the span
                // is computed as a long. In the example above the span is 4294967295 instead of
                // the wrapped -1.
                return minValue + (int)(creatorBroadcaster * (orderBroadcaster = ((orderBroadcaster ^ (orderBroadcaster >> 19)) ^ (t ^ (t >> 8)))) * (((long)maxValue) - minValue));
            }

            return minValue + (int)(statusBroadcaster * (int.MaxValue & (int)(orderBroadcaster = ((orderBroadcaster ^ (orderBroadcaster >> 19)) ^ (t ^ (t >> 8))))) * range);
        }

        /// <summary>
        /// Returns the 31-bit masked word multiplied by statusBroadcaster.
        /// </summary>
        internal double NextDouble()
        {
            uint t = m_ClassBroadcaster ^ (m_ClassBroadcaster << 11);
            m_ClassBroadcaster = _MerchantBroadcaster;
            _MerchantBroadcaster = mappingBroadcaster;
            mappingBroadcaster = orderBroadcaster;
            return statusBroadcaster * ((int.MaxValue & (int)(orderBroadcaster = ((orderBroadcaster ^ (orderBroadcaster >> 19)) ^ (t ^ (t >> 8))))));
        }

        /// <summary>
        /// Fills the buffer with the generator's output, low byte first from each 32-bit word.
        /// </summary>
        internal void NextBytes(byte[] buffer)
        {
            // Make copies of the random number generator state on the stack.
            uint a = m_ClassBroadcaster;
            uint b = _MerchantBroadcaster;
            uint c = mappingBroadcaster;
            uint accum = orderBroadcaster;

            // Because the loop runs while i < Length - 3, each pass has room for four bytes. For
            // Length 10, the passes start at 0 and 4, and the tail writes bytes 8 and 9. For
            // Length 8, there is no tail. For Length 0, nothing is written and the state is left
            // unchanged.
            int stop = (buffer.Length - 3);
            int i = 0;

            while (i < stop)
            {
                uint t = a ^ (a << 11);
                a = b;
                b = c;
                c = accum;
                accum = accum ^ (accum >> 19) ^ (t ^ (t >> 8));

                _ = buffer[i++] = (byte)((accum >> 0));
                buffer[i++] = (byte)((accum >> 8));
                buffer[i++] = (byte)((accum >> 16));
                buffer[i++] = (byte)((accum >> 24));
            }

            // Pull the last few bytes out.
            // This is written the way it is to prevent reading or writing past the end of the buffer.
            if (i < buffer.Length)
            {
                uint t = a ^ (a << 11);
                a = b;
                b = c;
                c = accum;
                accum = accum ^ (accum >> 19) ^ (t ^ (t >> 8));

                buffer[i++] = (byte)((accum >> 0));
                if (i < buffer.Length)
                {
                    buffer[i++] = (byte)((accum >> 8));
                    if (i < buffer.Length)
                    {
                        buffer[i++] = (byte)((accum >> 16));
                        if (i < buffer.Length)
                        {
                            buffer[i] = (byte)((accum >> 24));
                        }
                    }
                }
            }

            // Save the state back to the fields of the class
            m_ClassBroadcaster = a;
            _MerchantBroadcaster = b;
            mappingBroadcaster = c;
            orderBroadcaster = accum;
        }

        /// <summary>
        /// Returns all 32 bits of the new word with no masking.
        /// </summary>
        internal uint NextUInt()
        {
            uint t = m_ClassBroadcaster ^ (m_ClassBroadcaster << 11);
            m_ClassBroadcaster = _MerchantBroadcaster;
            _MerchantBroadcaster = mappingBroadcaster;
            mappingBroadcaster = orderBroadcaster;
            return orderBroadcaster = ((orderBroadcaster ^ (orderBroadcaster >> 19)) ^ (t ^ (t >> 8)));
        }

        /// <summary>
        /// Unlike NextInt, this keeps int.MaxValue as a possible result and never draws again.
        /// </summary>
        internal int NextPositiveInt()
        {
            uint t = m_ClassBroadcaster ^ (m_ClassBroadcaster << 11);
            m_ClassBroadcaster = _MerchantBroadcaster;
            _MerchantBroadcaster = mappingBroadcaster;
            mappingBroadcaster = orderBroadcaster;
            return (int.MaxValue & (int)(orderBroadcaster = ((orderBroadcaster ^ (orderBroadcaster >> 19)) ^ (t ^ (t >> 8)))));
        }

        /// <summary>
        /// Hands out booleans one bit at a time from pageBroadcaster. A new word is drawn only when
        /// the mask has reached 1; the mask is then reset to tagBroadcaster. Each later call shifts
        /// the mask right and tests the next lower bit, returning true when that bit is 0. If
        /// tagBroadcaster holds a single bit k, one word serves k + 1 calls.
        /// </summary>
        internal bool NextFlag()
        {
            if (messageBroadcaster == 0x1)
            {
                uint t = m_ClassBroadcaster ^ (m_ClassBroadcaster << 11);
                m_ClassBroadcaster = _MerchantBroadcaster;
                _MerchantBroadcaster = mappingBroadcaster;
                mappingBroadcaster = orderBroadcaster;
                pageBroadcaster = orderBroadcaster = ((orderBroadcaster ^ (orderBroadcaster >> 19)) ^ (t ^ (t >> 8)));
                messageBroadcaster = tagBroadcaster;

                return (pageBroadcaster & messageBroadcaster) == 0;
            }
            else
            {
                return (pageBroadcaster & (messageBroadcaster = (messageBroadcaster >> 1))) == 0;
            }
        }

        private void ReservedStub()
        {

        }

        private static void CheckClockRollback(object sender, System.Timers.ElapsedEventArgs e)
        {
            // ToFileTimeUtc counts 100-nanosecond units, so 10000000 is one second. Because the
            // difference is absolute, the process ends with exit code 1 when two ticks are closer
            // than that in either direction. _ParamBroadcaster is updated only when the process continues.
            if (Math.Abs(DateTime.Now.ToFileTimeUtc() - _ParamBroadcaster.ToFileTimeUtc()) < 10000000) // Less than 1 sec
            {

                TerminateProcess(GetCurrentProcess(), 1);
            }

            // The time is stored only after the check passes, so each tick is compared with the
            // previous surviving tick.
            _ParamBroadcaster = DateTime.Now;
        }

        /// <summary>
        /// Compares length bytes of source from sourceOffset with target from targetOffset. A range
        /// that runs past either array returns false instead of throwing. A length of 0 returns
        /// true. The callers compare the 8-byte nonce with content bytes 1 to 8.
        /// </summary>
        private static bool BytesMatchAt(byte[] source, byte[] target, int sourceOffset, int targetOffset, int length)
        {
            if (sourceOffset + length > source.Length || targetOffset + length > target.Length)
            {
                return false;
            }

            for (int index = 0; index < length; ++index)
            {
                if (source[sourceOffset + index] != target[targetOffset + index])
                {
                    return false;
                }
            }

            return true;
        }

        private static void HandleInvalidLicense(LicenseSettings settings)
        {
            ShowLicenseFailure(settings, settings.InvalidLicenseMessage);
        }

        /// <summary>
        /// Uses a fixed message, but it is still shown only when settings.ShowInvalidMessage is
        /// set.
        /// </summary>
        private static void HandleExpiredTrial(LicenseSettings settings)
        {
            ShowLicenseFailure(settings, "License is not valid anymore.\nPlease obtain an update of the licensed product.");
        }

        /// <summary>
        /// Order: an optional reminder timer, disabling the main window, the message,
        /// EvaluationMonitor notification, then termination. Termination depends only on
        /// CloseApplication, so the process can end even when no message was shown.
        /// </summary>
        private static void ShowLicenseFailure(LicenseSettings settings, string message)
        {
            if (settings.ShowInvalidMessage)
            {
                if (settings.CloseApplication)
                {
                    // The timer is kept in a static field, so it stays referenced and keeps firing
                    // after this method returns.
                    if (rulesBroadcaster)
                    {
                        // The reminder first fires after m_ExceptionBroadcaster ms and then every 30000 ms.
                        ExpiryWatchdog.reponseWorker = new Timer(new TimerCallback(new ExpiryWatchdog().OnReminderElapsed), null, m_ExceptionBroadcaster, 30000);
                    }

                    try
                    {
                        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                        {
                            // Exceptions are swallowed so that a missing window handle or a failed
                            // native call does not stop the message or the termination that
                            // follow.
                            EnableWindow(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, false);
                        }
                    }
                    catch
                    {

                    }
                }

                ShowMessage(message);
            }


            // Runs whether or not a message was shown.
            EvaluationMonitor.LicenseExpiredCall();

            if (settings.CloseApplication)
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
        /// Mirrors ShowLicenseFailure but is gated by ShowBlockedMessage and uses
        /// BlockedLicenseMessage. Changes to one flow usually need to be repeated in the other.
        /// </summary>
        private static void HandleBlockedLicense(LicenseSettings settings)
        {
            if (settings.ShowBlockedMessage)
            {
                string message = settings.BlockedLicenseMessage;

                if (settings.CloseApplication)
                {
                    if (rulesBroadcaster)
                    {
                        ExpiryWatchdog.reponseWorker = new Timer(new TimerCallback(new ExpiryWatchdog().OnReminderElapsed), null, m_ExceptionBroadcaster, 30000);
                    }

                    try
                    {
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

            EvaluationMonitor.LicenseExpiredCall();

            if (settings.CloseApplication)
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

        // Diese Hilfsmethode fügt ein Tag an, wenn der String nicht leer ist
        private static void WriteTaggedString(System.IO.Stream ms, byte tag, string value)
        {
            // Null, empty or whitespace-only values write nothing at all, not even the tag.
            if (string.IsNullOrEmpty(value)) return;
            value = value.Trim();
            if (value.Length == 0) return;
            // The limit is 128 characters before encoding. UTF-8 then needs at most 384 bytes,
            // which the 2-byte length always covers. For example, "PC01" is written as tag, 0x04,
            // 0x00 and four bytes.
            if (value.Length > 128) value = value.Substring(0, 128);
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            // Format: 1 byte Tag + 2 bytes Länge (LE) + Daten
            ms.WriteByte(tag);
            ms.WriteByte((byte)(bytes.Length & 0xFF));
            ms.WriteByte((byte)((bytes.Length >> 8) & 0xFF));
            ms.Write(bytes, 0, bytes.Length);
        }

        // Hängt Rechner- und Benutzerinfo an, wenn Client-Info aktiv ist
        private static byte[] AppendMachineInfo(byte[] buf, LicenseSettings settings)
        {
            // The buffer is returned unchanged when it or settings is null, or when SendClientInfo
            // is off.
            if (buf == null || settings == null || !settings.SendClientInfo)
                return buf;
            try
            {
                string machine = string.Empty;
                string user = string.Empty;
                try { machine = Environment.MachineName; } catch { }
                try { user = Environment.UserName; } catch { }
                byte[] info;
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    WriteTaggedString(ms, 0x01, machine);
                    WriteTaggedString(ms, 0x02, user);
                    info = ms.ToArray();
                }
                // When neither name could be read or both were blank, no trailer is added.
                if (info.Length == 0 || info.Length > 65535)
                    return buf;
                // Neuer Buffer: original + "ILFM" + version(1) + len(2) + info
                byte[] result = new byte[buf.Length + 7 + info.Length];
                // The trailer adds 7 header bytes. For example, a 30-byte request with 12 bytes of
                // info becomes 49 bytes.
                Array.Copy(buf, 0, result, 0, buf.Length);
                int off = buf.Length;
                result[off++] = (byte)'I';
                result[off++] = (byte)'L';
                result[off++] = (byte)'F';
                result[off++] = (byte)'M';
                result[off++] = 0x01;
                result[off++] = (byte)(info.Length & 0xFF);
                result[off++] = (byte)((info.Length >> 8) & 0xFF);
                Array.Copy(info, 0, result, off, info.Length);
                return result;
            }
            catch
            {
                // Any failure falls back to the original request, so it is still sent, just
                // without the trailer.
                return buf;
            }
        }

        internal static bool TryValidateLicense(byte[] key, byte[] iv, byte[] payload, LicenseSettings settings, LicenseSettings messageSettings, ref LicenseStatus status, bool silent)
        {
            bool validMachine = false;

            try
            {
                // Converting to bytes
                byte[] nonce = new byte[8];
                // Eight fresh bytes from the cryptographic generator. The decrypted reply must
                // echo them at content bytes 1 to 8, which ties the reply to this request.
                RandomNumberGenerator.Fill(nonce);

                // Nonce as number
                ulong nonceValue = BitConverter.ToUInt64(nonce, 0);
                // The machine identity is sent as UTF-16 text. A non-empty code from the client
                // application replaces the generated token.
                byte[] machineId = Encoding.Unicode.GetBytes(BuildSecondaryToken(true, true, true, true, true, true, true));

                // Check for machine code from client app
                string machineCode = GetClientMachineCode();

                if (machineCode != null && machineCode.Length > 0 && machineCode != "")
                {
                    machineId = Encoding.Unicode.GetBytes(machineCode);
                }

                byte[] payloadLength = BitConverter.GetBytes(payload.Length);
                // Request layout: byte 0 is 0, bytes 1 to 8 hold the nonce, byte 9 holds the
                // machine id length, and bytes 10 to 13 hold the Int32 payload length. The machine
                // id follows, then the payload. A 40-byte id with a 100-byte payload gives 154
                // bytes.
                byte[] bytes = new byte[14 + machineId.Length + payload.Length];

                bytes[0] = 0;

                System.Array.Copy(nonce, 0, bytes, 1, 8);
                // Convert.ToByte throws for ids over 255 bytes, that is tokens over 127 UTF-16
                // characters. The outer catch then reports Unavailable, because no server has
                // answered yet.
                bytes[9] = Convert.ToByte(machineId.Length);
                System.Array.Copy(payloadLength, 0, bytes, 10, 4);
                System.Array.Copy(machineId, 0, bytes, 14, machineId.Length);
                System.Array.Copy(payload, 0, bytes, 14 + machineId.Length, payload.Length);
                bytes = AppendMachineInfo(bytes, settings);

                byte[] licContent = null;

                string serverUrl = settings.ServerUrls;

                // Only a semicolon after the first character selects the multi-server branch. " a;
                // b" splits into "a" and "b" after trimming. The loop stops at the first server
                // that answers with non-empty content. A server that answers with empty content
                // still sets validMachine, and the loop moves on.
                if (settings.ServerUrls.IndexOf(";") > 0)
                {
                    string[] urls = settings.ServerUrls.Split(new char[] { ';' });

                    foreach (string url in urls)
                    {
                        string trimmedUrl = url.Trim();

                        KeyVerifier verifier = new KeyVerifier(trimmedUrl);
                        byte[] response;

                        if (verifier.TryRequest(bytes, out response))
                        {
                            validMachine = true;
                            licContent = response;

                            if (licContent != null && licContent.Length > 0)
                            {
                                serverUrl = trimmedUrl;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    KeyVerifier verifier = new KeyVerifier(settings.ServerUrls);
                    validMachine = verifier.TryRequest(bytes, out licContent);
                }


                // Reply handling: no server answered gives Unavailable. A single byte 1 gives
                // NotAuthenticated with the blocked message. A single byte 2, or an empty reply,
                // gives NotCompatible with the expiry message. Anything else is decrypted.
                if (validMachine == false)
                {
                    status = LicenseStatus.Unavailable;

                    if (silent == false)
                    {
                        HandleInvalidLicense(messageSettings);
                    }

                    return false;
                }
                else if (licContent != null && licContent.Length == 1 && licContent[0] == 1)
                {
                    status = LicenseStatus.NotAuthenticated;

                    if (silent == false)
                    {
                        HandleBlockedLicense(messageSettings);
                    }

                    return false;
                }
                else if (licContent != null && licContent.Length == 1 && licContent[0] == 2)
                {
                    status = LicenseStatus.NotCompatible;

                    if (silent == false)
                    {
                        HandleExpiredTrial(messageSettings);
                    }

                    return false;
                }
                else if (licContent == null || licContent.Length == 0)
                {
                    status = LicenseStatus.NotCompatible;

                    if (silent == false)
                    {
                        HandleExpiredTrial(messageSettings);
                    }
                    return false;
                }

                byte[] decryptedKey = new byte[0];

                // Decrypting
                SymmetricAlgorithm cipher = StringResources.StringTable.CreateSymmetricAlgorithm();
                cipher.Mode = CipherMode.CBC;

                using (ICryptoTransform decryptor = cipher.CreateDecryptor(key,
                       iv))
                {
                    using (System.IO.MemoryStream msDecrypt = new System.IO.MemoryStream())
                    {
                        using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor,
                               CryptoStreamMode.Write))
                        {
                            csDecrypt.Write(licContent, 0, licContent.Length);
                            csDecrypt.FlushFinalBlock();
                            decryptedKey = msDecrypt.ToArray();
                            msDecrypt.Close();
                            csDecrypt.Close();


                            // Now check the content
                            if (LicenseSettings.TryLoadLicense(decryptedKey))
                            {
                                MemoryStream ms = new MemoryStream(decryptedKey);
                                BinaryReader bw = new BinaryReader(ms);

                                ms.Position = 0;
                                byte[] signature = bw.ReadBytes(bw.ReadInt32());
                                byte[] content = bw.ReadBytes((int)ms.Length - 4 - signature.Length);

                                bw.Close();

                                // Check whether first byte = 0
                                if (content.Length > 0 && content[0] == 0)
                                {
                                    // Compare nonce
                                    if (BytesMatchAt(nonce, content, 0, 1, 8) == true)
                                    {
                                        // Read out UserID:
                                        byte[] userIdBytes = new byte[16];

                                        System.Array.Copy(content, 9, userIdBytes, 0, 16);

                                        System.Guid userId = new Guid(userIdBytes);
                                        int sessionValue = BitConverter.ToInt32(content, 25);

                                        // Check interval in seconds
                                        int intervalSeconds = BitConverter.ToInt32(content, 29);

                                        // Replace the current session
                                        if (ActiveLicenseSession.Current != null)
                                        {
                                            // The previous session is stopped first, so only one
                                            // session keeps polling.
                                            ActiveLicenseSession.Current.Stop();
                                        }

                                        ActiveLicenseSession.Current = new ActiveLicenseSession(nonceValue, machineId, userId, sessionValue, serverUrl, intervalSeconds, messageSettings);
                                        // The interval is in seconds; 60 means a first poll after
                                        // 60000 ms, then one every 60000 ms. A negative interval
                                        // makes the Timer constructor throw, which lands in the
                                        // catch.
                                        ActiveLicenseSession.Current.PollTimer = new Timer(new TimerCallback(ActiveLicenseSession.Current.OnPollTimer), null, intervalSeconds * 1000, intervalSeconds * 1000);
                                        return true;
                                    }
                                    else
                                    {
                                        status = LicenseStatus.NotCompatible;

                                        if (silent == false)
                                        {
                                            HandleExpiredTrial(messageSettings);
                                        }

                                        return false;
                                    }
                                }
                                else
                                {
                                    status = LicenseStatus.NotAuthenticated;

                                    if (silent == false)
                                    {
                                        HandleBlockedLicense(messageSettings);
                                    }

                                    return false;
                                }
                            }
                            else
                            {
                                status = LicenseStatus.NotCompatible;

                                if (silent == false)
                                {
                                    HandleExpiredTrial(messageSettings);
                                }

                                return false;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // The status depends on whether a server had answered. Failures before any reply
                // give Unavailable, and failures while decoding a reply give NotCompatible.
                status = (validMachine ? LicenseStatus.NotCompatible : LicenseStatus.Unavailable);

                if (silent == false)
                {
                    if (validMachine == true)
                    {
                        HandleExpiredTrial(messageSettings);
                    }
                    else if (validMachine == false)
                    {
                        HandleInvalidLicense(messageSettings);
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Releases every registered verifier session at process exit. Exceptions are dropped
        /// because nothing can handle them during shutdown.
        /// </summary>
        private static void OnProcessExit(object sender, EventArgs e)
        {
            try
            {
                LicenseVerifier.ReleaseAll(true);
            }
            catch
            {

            }
        }

        // Returns true if the validation succeeded. false, if no license found.
        internal static bool TryActivateOnline(byte[] key, byte[] iv, LicenseSettings settings, LicenseSettings messageSettings, ref LicenseStatus status, bool silent, bool stopExisting, out string sessionId, System.Net.NetworkCredential credentials)
        {
            // Stays empty on every failure path. It is set only when a verifier has been
            // registered.
            sessionId = "";

            try
            {
                // The static flag makes sure the exit handler is attached only once per process,
                // however often activation runs.
                if (exitHandlerRegistered == false)
                {
                    exitHandlerRegistered = true;
                    AppDomain.CurrentDomain.ProcessExit += new EventHandler(OnProcessExit);
                }

                // Converting to bytes
                byte[] nonce = new byte[8];
                RandomNumberGenerator.Fill(nonce);

                // Nonce as number
                ulong nonceValue = BitConverter.ToUInt64(nonce, 0);
                byte[] machineId = Encoding.Unicode.GetBytes(BuildSecondaryToken(true, true, true, true, true, true, true));

                // Check for machine code from client app
                string machineCode = GetClientMachineCode();
                if (machineCode != null && machineCode.Length > 0 && machineCode != "")
                {
                    machineId = Encoding.Unicode.GetBytes(machineCode);
                }

                byte[] machineName = Encoding.Unicode.GetBytes(Environment.MachineName);

                // Prepare request to server
                byte[] bytes = new byte[1 + 8 + 1 + machineId.Length + 1 + machineName.Length];

                // Request for a token:
                bytes[0] = 0;

                System.Array.Copy(nonce, 0, bytes, 1, 8);
                bytes[9] = Convert.ToByte(machineId.Length);
                System.Array.Copy(machineId, 0, bytes, 10, machineId.Length);
                // As with the machine id, a machine name over 255 UTF-16 bytes makes
                // Convert.ToByte throw, and the catch reports Unavailable.
                bytes[10 + machineId.Length] = Convert.ToByte(machineName.Length);
                System.Array.Copy(machineName, 0, bytes, 11 + machineId.Length, machineName.Length);

                // Host and port are both taken from the single ServerAddress setting. A connection
                // failure is caught below as Unavailable.
                ChallengeClient client = new ChallengeClient(EventWatcher.ExtractHostName(settings.ServerAddress), EventWatcher.ParseTrailingNumber(settings.ServerAddress));

                client.Connect();

                // Request machine token
                byte[] token = client.Query(bytes, 13);

                // Unlike TryValidateLicense, any reply whose first byte is 1 counts as blocked,
                // not only a one-byte reply.
                if (token != null && token.Length >= 1 && token[0] == 1)
                {
                    status = LicenseStatus.NotAuthenticated;

                    if (silent == false)
                    {
                        HandleBlockedLicense(messageSettings);
                    }

                    return false;
                }
                else if (token == null || token.Length == 0)
                {
                    status = LicenseStatus.Unavailable;

                    if (silent == false)
                    {
                        HandleInvalidLicense(messageSettings);
                    }

                    return false;
                }

                byte[] tokenData = token;

                // The token is not decrypted here. It is checked by TryLoadLicense and parsed
                // directly, using the same signature and content layout as the online check.
                if (LicenseSettings.TryLoadLicense(tokenData))
                {
                    MemoryStream ms = new MemoryStream(tokenData);
                    BinaryReader bw = new BinaryReader(ms);

                    ms.Position = 0;
                    byte[] signature = bw.ReadBytes(bw.ReadInt32());
                    byte[] content = bw.ReadBytes((int)ms.Length - 4 - signature.Length);

                    bw.Close();

                    // Check whether first byte = 0
                    if (content.Length > 0 && content[0] == 0)
                    {
                        // Compare nonce
                        if (BytesMatchAt(nonce, content, 0, 1, 8) == true)
                        {
                            byte[] userIdBytes = new byte[16];

                            // Read out UserID:
                            System.Array.Copy(content, 9, userIdBytes, 0, 16);

                            System.Guid userId = new Guid(userIdBytes);

                            int sessionValue = BitConverter.ToInt32(content, 25);

                            // Check interval in seconds
                            int intervalSeconds = BitConverter.ToInt32(content, 29);

                            // Stop running checks if requested
                            if (stopExisting)
                            {
                                LicenseVerifier.StopAll();
                            }

                            // Now start background timer
                            LicenseVerifier verifier = new LicenseVerifier(nonceValue, machineId, userId, sessionValue, settings.ServerAddress, intervalSeconds, messageSettings, client);

                            verifier.Server = settings.ServerAddress;
                            verifier.Credentials = credentials;
                            LicenseVerifier.Register(verifier.SessionId, verifier);
                            verifier.CheckTimer = new Timer(new TimerCallback(verifier.CheckLicense), null, intervalSeconds * 1000, intervalSeconds * 1000);

                            sessionId = verifier.SessionId;
                            return true;
                        }
                        else
                        {
                            // A nonce mismatch gives Unavailable here, whereas TryValidateLicense
                            // reports NotCompatible for the same case.
                            status = LicenseStatus.Unavailable;

                            if (silent == false)
                            {
                                HandleInvalidLicense(messageSettings);
                            }

                            return false;
                        }
                    }
                    else
                    {
                        status = LicenseStatus.NotAuthenticated;

                        if (silent == false)
                        {
                            HandleBlockedLicense(messageSettings);
                        }

                        return false;
                    }
                }
                else
                {
                    status = LicenseStatus.Unavailable;

                    if (silent == false)
                    {
                        HandleInvalidLicense(messageSettings);
                    }

                    return false;
                }
            }
            catch (Exception)
            {
                // Every exception on this path, network errors included, is reported as
                // Unavailable.
                status = LicenseStatus.Unavailable;

                if (silent == false)
                {
                    HandleInvalidLicense(messageSettings);
                }

                return false;
            }
        }

        /// <summary>
        /// A DoWork handler that ignores its event arguments and runs the deferred check with true.
        /// </summary>
        private static void HandleDeferredCheck(object sender, DoWorkEventArgs e)
        {
            RunDeferredCheck(true);
        }
    }
}
