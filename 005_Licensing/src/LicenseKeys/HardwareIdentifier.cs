/*
 * Keeps a xorshift generator in four shared state fields and draws integers, doubles, bytes and
 * single bits from it, then checks licences against activation servers. Each request carries a
 * fresh random 8-byte nonce and this machine's hardware string. A reply is accepted only when its
 * signature verifies and it echoes that nonce. On acceptance a refresh timer starts on a
 * LicenseSession or on a registered LicenseMonitor. A failure sets a LicenseStatus and, unless
 * silent, runs HandleTrialExpired or HandleNoActivationServer, which may show a message, disable
 * the main window and end the process. CheckLicense loads or recomputes hardware keys and saves
 * them, and CheckHardwareMatch compares a stored key against fresh ones within a mismatch
 * tolerance.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Security.Cryptography;
using System.Management;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Runtime.InteropServices;
using System.ComponentModel;

using log4net;
namespace LicenseKeys
{
    internal partial class HardwareIdentifier : LicenseProvider
    {
        /// <summary>
        /// Takes the next xorshift step (shifts 11, 8 and 19), clears the sign bit, scales the word
        /// by _ObserverWrapper and by maxValue, and truncates the product to int. maxValue 0 gives
        /// 0, and a negative maxValue throws.
        /// </summary>
        internal int NextIntBelow(int maxValue)
        {
            if(maxValue < 0)
            {
                throw new Exception("Argument defining upper boundry is smaller than zero. " + maxValue.ToString() + " is not a valid value.");
            }

            // t mixes the oldest state word before it is dropped. The assignments on the next line
            // slide the four-word window down by one so that filterWrapper can take the new word.
            uint t = regWrapper ^ (regWrapper << 11);
            regWrapper = _MappingWrapper; _MappingWrapper = m_ItemWrapper; m_ItemWrapper = filterWrapper;
            
            // The assignment inside the expression stores the new word in filterWrapper before
            // masking, so the state advances by a full word even though only 31 bits feed the
            // result.
            return (int)(_ObserverWrapper * (0x7FFFFFFF & (int)(filterWrapper = (filterWrapper ^ (filterWrapper >> 19)) ^ (t ^ (t >> 8)))) * maxValue);
        }

        /// <summary>
        /// Wraps NextBoundedInt and replaces any result outside the inclusive range [minValue,
        /// maxValue] with maxValue, so callers always get a value inside that range.
        /// </summary>
        internal int NextIntInRange(int minValue, int maxValue)
        {
            int ret = NextBoundedInt(minValue, maxValue);

            if (ret < minValue || ret > maxValue)
            {
                return maxValue;
            }

            return ret;
        }

        /// <summary>
        /// Throws when minValue &gt; maxValue. Equal bounds give a range of 0, so the scaled term
        /// is 0 and minValue is returned.
        /// </summary>
        private int NextBoundedInt(int minValue, int maxValue)
        {
            if(minValue > maxValue)
            {
                throw new Exception("Argument minValue is bigger than maxValue.");
            }

            uint t = regWrapper ^ (regWrapper << 11);
            regWrapper = _MappingWrapper; _MappingWrapper = m_ItemWrapper; m_ItemWrapper = filterWrapper;

            // The subtraction wraps when the bounds are far apart. For minValue -2000000000 and
            // maxValue 2000000000, the true gap of 4000000000 becomes a negative int. That case is
            // recomputed in long arithmetic, using the full unsigned word and m_ObjectWrapper.
            int range = maxValue - minValue;
            if(range < 0)
            {
                return minValue + (int)(m_ObjectWrapper * (filterWrapper = (filterWrapper ^ (filterWrapper >> 19)) ^ (t ^ (t >> 8))) * ((long)maxValue - (long)minValue));
            }
            
            return minValue + (int)(_ObserverWrapper * (0x7FFFFFFF & (int)(filterWrapper = (filterWrapper ^ (filterWrapper >> 19)) ^ (t ^ (t >> 8)))) * range);
        }

        /// <summary>
        /// Returns the masked 31-bit word times _ObserverWrapper, advancing the state the same way
        /// as NextIntBelow.
        /// </summary>
        internal double NextDouble()
        {
            uint t = regWrapper ^ (regWrapper << 11);
            regWrapper = _MappingWrapper; _MappingWrapper = m_ItemWrapper; m_ItemWrapper = filterWrapper;

            return _ObserverWrapper * (0x7FFFFFFF & (int)(filterWrapper = (filterWrapper ^ (filterWrapper >> 19)) ^ (t ^ (t >> 8))));
        }

        /// <summary>
        /// Works on local copies of the four state words and writes them back at the end, producing
        /// the same word sequence as repeated NextUInt calls. Each word fills four bytes, lowest
        /// byte first. A null buffer throws at buffer.Length.
        /// </summary>
        internal void FillRandomBytes(byte[] buffer)
        {
            uint regLocal = regWrapper;
            uint _MappingWrapperLocal = _MappingWrapper;
            uint m_ItemWrapperLocal = m_ItemWrapper;
            uint filterWrapperLocal = filterWrapper;

            int i = 0;
            uint t;
            // len is Length - 3, so the loop runs only while four whole bytes remain. For a 6-byte
            // buffer the loop writes bytes 0 to 3 and stops at i = 4.
            int len = buffer.Length - 3;
            while(i < len)
            {
                t = regLocal ^ (regLocal << 11);
                regLocal = _MappingWrapperLocal; _MappingWrapperLocal = m_ItemWrapperLocal; m_ItemWrapperLocal = filterWrapperLocal;
                filterWrapperLocal = (filterWrapperLocal ^ (filterWrapperLocal >> 19)) ^ (t ^ (t >> 8));

                buffer[i++] = (byte)filterWrapperLocal;
                buffer[i++] = (byte)(filterWrapperLocal >> 8);
                buffer[i++] = (byte)(filterWrapperLocal >> 16);
                buffer[i++] = (byte)(filterWrapperLocal >> 24);
            }
            // One extra word supplies the 1 to 3 trailing bytes. For the 6-byte buffer, bytes 4
            // and 5 get its low two bytes and the rest of that word is discarded. An empty buffer
            // skips both the loop and this block and leaves the state unchanged.
            if(i < buffer.Length)
            {
                t = regLocal ^ (regLocal << 11);
                regLocal = _MappingWrapperLocal; _MappingWrapperLocal = m_ItemWrapperLocal; m_ItemWrapperLocal = filterWrapperLocal;
                filterWrapperLocal = (filterWrapperLocal ^ (filterWrapperLocal >> 19)) ^ (t ^ (t >> 8));
                buffer[i++] = (byte)filterWrapperLocal;
                if(i < buffer.Length)
                {
                    buffer[i++] = (byte)(filterWrapperLocal >> 8);
                    if(i < buffer.Length)
                    {
                        buffer[i++] = (byte)(filterWrapperLocal >> 16);
                        if(i < buffer.Length)
                        {
                            buffer[i] = (byte)(filterWrapperLocal >> 24);
                        }
                    }
                }
            }

            // Writing the locals back makes the next draw continue after the last word used here,
            // including the partly used tail word.
            regWrapper = regLocal;
            _MappingWrapper = _MappingWrapperLocal;
            m_ItemWrapper = m_ItemWrapperLocal;
            filterWrapper = filterWrapperLocal;
        }

        /// <summary>
        /// Returns the raw 32-bit word with no masking or scaling.
        /// </summary>
        internal uint NextUInt()
        {
            uint t = regWrapper ^ (regWrapper << 11);
            regWrapper = _MappingWrapper; _MappingWrapper = m_ItemWrapper; m_ItemWrapper = filterWrapper;

            return filterWrapper = (filterWrapper ^ (filterWrapper >> 19)) ^ (t ^ (t >> 8));
        }

        /// <summary>
        /// Same step as NextUInt with the top bit cleared, giving a value from 0 to int.MaxValue.
        /// </summary>
        internal int NextPositiveInt()
        {
            uint t = regWrapper ^ (regWrapper << 11);
            regWrapper = _MappingWrapper; _MappingWrapper = m_ItemWrapper; m_ItemWrapper = filterWrapper;

            return 0x7FFFFFFF & (int)(filterWrapper = (filterWrapper ^ (filterWrapper >> 19)) ^ (t ^ (t >> 8)));
        }

        /// <summary>
        /// Hands out one bit per call from a cached word. m_TaskWrapper is a mask moved right on
        /// each call. Only when the mask equals 1 is a new word drawn into _ProcessWrapper and the
        /// mask reset to consumerWrapper. Returns true when the selected bit of the cached word is
        /// 0.
        /// </summary>
        internal bool AdvanceBitMask()
        {
            if(m_TaskWrapper == 1)
            {
                uint t = regWrapper ^ (regWrapper << 11);
                regWrapper = _MappingWrapper; _MappingWrapper = m_ItemWrapper; m_ItemWrapper = filterWrapper;

                _ProcessWrapper = (filterWrapper = (filterWrapper ^ (filterWrapper >> 19)) ^ (t ^ (t >> 8)));

                m_TaskWrapper = consumerWrapper;
                return (_ProcessWrapper & m_TaskWrapper) == 0;
            }
            // The mask is shifted before it is tested. On a refill call the bit tested is the one
            // consumerWrapper selects, and bit 0 is tested on the call that brings the mask down
            // to 1.
            return (_ProcessWrapper & (m_TaskWrapper >>= 1)) == 0;
        }

        private void NoOpInitialize()
        {
        }
        
        /// <summary>
        /// Compares the current time with the time saved on the previous tick, in 100-nanosecond
        /// file-time units, so 1000 * 1000 * 10 of them is one second. A tick arriving less than a
        /// second after the last one ends the process with exit code 1. Otherwise the current time
        /// is stored for the next comparison.
        /// </summary>
        private static void OnTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if(Math.Abs(DateTime.Now.ToFileTimeUtc() - m_ReponseWrapper.ToFileTimeUtc()) < (1000 * 1000 * 10))
            {
                TerminateProcess(GetCurrentProcess(), 1);
            }
            m_ReponseWrapper = DateTime.Now;
        }

        /// <summary>
        /// Compares count bytes of a starting at c with b starting at d. Ranges past the end of
        /// either array return false instead of throwing, and count 0 returns true. Negative
        /// offsets are not checked and would throw IndexOutOfRangeException.
        /// </summary>
        private static bool BytesMatchAt(byte[] a, byte[] b, int c, int d, int count)
        {
            if (c + count > a.Length || d + count > b.Length)
            {
                return false;
            }

            for (int i = 0; i < count; i++)
            {
                if (a[c + i] != b[d + i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Handles an invalid or missing server answer. When context.testsInvocation is set, the
        /// message in _WrapperOrder is shown. If _CollectionInvocation is also set, a Heartbeat
        /// timer may start (when m_ProducerWrapper is set) and the main window is disabled on
        /// Windows before the message appears. LicenseExpiredCall runs in every case, and
        /// _CollectionInvocation then ends the process with exit code 1.
        /// </summary>
        private static void HandleTrialExpired(LicenseContext context)
        {
            if (context.testsInvocation)
            {
                string message = context._WrapperOrder;
                if (context._CollectionInvocation)
                {
                    if (m_ProducerWrapper)
                    {
                        // The timer is kept in a static field so it stays referenced. Its first
                        // tick waits m_InitializerWrapper milliseconds and it then repeats every
                        // 30000 ms.
                        Heartbeat.m_IndexerOrder = new Timer(new Heartbeat().OnTick, null, m_InitializerWrapper, 30000);
                    }
                    // Failures while disabling the window are ignored, so the message and the
                    // steps after it still run.
                    try
                    {
                        if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
                        {
                            HardwareIdentifier.EnableWindow(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, false);
                        }
                    }
                    catch { }
                }
                ShowMessage(message);
            }
            IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
            if (context._CollectionInvocation)
            {
                try
                {
                    TerminateProcess(GetCurrentProcess(), 1);
                }
                catch { }
            }
        }

        /// <summary>
        /// Mirrors HandleTrialExpired for the server-not-running case. It is gated by
        /// _AdapterInvocation and shows m_OrderOrder, while window disabling, LicenseExpiredCall
        /// and termination follow the same flags.
        /// </summary>
        private static void HandleNoActivationServer(LicenseContext context)
        {
            if (context._AdapterInvocation)
            {
                string message = context.m_OrderOrder;
                if (context._CollectionInvocation)
                {
                    if (m_ProducerWrapper)
                    {
                        Heartbeat.m_IndexerOrder = new Timer(new Heartbeat().OnTick, null, m_InitializerWrapper, 30000);
                    }
                    try
                    {
                        if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
                        {
                            HardwareIdentifier.EnableWindow(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, false);
                        }
                    }
                    catch { }
                }
                ShowMessage(message);
            }
            IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
            if (context._CollectionInvocation)
            {
                try
                {
                    TerminateProcess(GetCurrentProcess(), 1);
                }
                catch { }
            }
        }

        /// <summary>
        /// Sends requestData with a fresh nonce and the hardware string to one or more servers,
        /// decrypts and verifies the reply, and on success replaces the shared LicenseSession and
        /// starts its refresh timer. status is written only on failure, and false is returned then.
        /// With silent false, each failure also runs one of the two handlers, which may end the
        /// process.
        /// </summary>
        internal static bool TryValidateLicenseKey(byte[] key, byte[] iv, byte[] requestData, LicenseContext serverContext, LicenseContext context, ref IntelliLock.Licensing.LicenseStatus status, bool silent)
        {
            try
            {
                byte[] nonce = new byte[8];
                // The nonce is new for each call and must come back inside the signed reply, so a
                // reply made for a different request does not match. nonceValue is the same 8
                // bytes read as a ulong in machine byte order.
                RandomNumberGenerator.Fill(nonce);
                ulong nonceValue = BitConverter.ToUInt64(nonce, 0);

                byte[] hardwareBytes = Encoding.Unicode.GetBytes(ComputeHardwareKey(true, true, true, true, true, true, true));

                // A non-empty seed other than the marker NONENETWORKADAPTER replaces the computed
                // hardware string.
                string seed = GetDefaultSeed();

                if (seed != null && seed.Length > 0 && seed != "NONENETWORKADAPTER")
                {
                    hardwareBytes = Encoding.Unicode.GetBytes(seed);
                }

                byte[] lengthBytes = BitConverter.GetBytes(requestData.Length);

                // Request layout: byte 0 is 0, bytes 1 to 8 hold the nonce, byte 9 the hardware
                // byte count, bytes 10 to 13 the request length, then the hardware bytes and
                // requestData. A 20-character hardware string (40 UTF-16 bytes) with 100 request
                // bytes gives 1 + 8 + 1 + 4 + 40 + 100 = 154 bytes.
                byte[] toSend = new byte[1 + 8 + 1 + 4 + hardwareBytes.Length + requestData.Length];

                toSend[0] = (byte)0;
                Array.Copy(nonce, 0, toSend, 1, 8);
                // Convert.ToByte throws OverflowException above 255, which UTF-16 reaches at 128
                // characters. The outer catch turns that into NoValidActivationServerAnswer.
                toSend[9] = Convert.ToByte(hardwareBytes.Length);
                Array.Copy(lengthBytes, 0, toSend, 10, 4);
                Array.Copy(hardwareBytes, 0, toSend, 14, hardwareBytes.Length);
                Array.Copy(requestData, 0, toSend, 14 + hardwareBytes.Length, requestData.Length);

                byte[] received = null;

                string usedServer = serverContext.exceptionInvocation;
                // A ';' anywhere after the first character makes the value a list. Addresses are
                // tried in order, and the first non-empty reply wins and becomes usedServer, which
                // the session keeps. A value starting with ';' goes whole to the single-address
                // branch.
                if (serverContext.exceptionInvocation.IndexOf(';') > 0)
                {
                    string[] splitted = serverContext.exceptionInvocation.Split(';');

                    Exception lastError = null;
                    foreach (string ss in splitted)
                    {
                        try
                        {
                            string s = ss.Trim();

                            byte[] sendData;
                            sendData = toSend;

                            LicenseDecryptor t = new LicenseDecryptor(s);

                            received = t.SendAndReceive(sendData);

                            if (received != null && received.Length > 0)
                            {
                                usedServer = s;
                                break;
                            }
                        }
                        catch (Exception ex)
                        {
                            lastError = ex;
                        }
                    }
                    // The last exception is rethrown only when no server answered. If every server
                    // returned nothing without throwing, the empty-reply branch below handles it.
                    if ((received == null || received.Length == 0) && lastError != null)
                    {
                        throw lastError;
                    }
                }
                else
                {
                    byte[] sendData;
                    sendData = toSend;

                    LicenseDecryptor t = new LicenseDecryptor(serverContext.exceptionInvocation);

                    received = t.SendAndReceive(sendData);
                }
                // The first byte is checked on the raw reply before any decryption. A value of 1
                // maps to NoActivationServerRunning.
                if (received != null && received.Length > 0 && received[0] == 1)
                {
                    status = IntelliLock.Licensing.LicenseStatus.NoActivationServerRunning;
                    if (!silent)
                    {
                        HandleNoActivationServer(context);
                    }

                    return false;
                }
                else if (received == null || received.Length == 0)
                {
                    status = IntelliLock.Licensing.LicenseStatus.NoValidActivationServerAnswer;
                    if (!silent)
                    {
                        HandleTrialExpired(context);
                    }

                    return false;
                }

                byte[] receivedData = new byte[] { };

                // The reply is decrypted in CBC mode with the caller's key and iv. FlushFinalBlock
                // throws on invalid padding, and the outer catch handles that.
                SymmetricAlgorithm aes = StringHelpers.LicenseHelpers.CreateSymmetricAlgorithm();
                aes.Mode = CipherMode.CBC;

                ICryptoTransform decryptor = aes.CreateDecryptor(key, iv);
                MemoryStream decryptedStream = new MemoryStream();
                CryptoStream decryptStream = new CryptoStream(decryptedStream, decryptor, CryptoStreamMode.Write);

                decryptStream.Write(received, 0, received.Length);
                decryptStream.FlushFinalBlock();

                receivedData = decryptedStream.ToArray();

                decryptedStream.Close();
                decryptStream.Close();

                // Once the signature check passes, the plaintext is read as an Int32 length, that
                // many bytes, and everything left over as certSig.
                if (context.VerifySignature(receivedData))
                {
                    MemoryStream send = new MemoryStream(receivedData);
                    BinaryReader br = new BinaryReader(send);
                    send.Position = 0;

                    int len2 = br.ReadInt32();

                    byte[] tempBytes = br.ReadBytes(len2);

                    // certSig's length is the stream length minus the 4-byte prefix and the bytes
                    // just read. A 200-byte plaintext with len2 of 120 leaves 76 bytes.
                    byte[] certSig = br.ReadBytes((int)(send.Length - 4 - tempBytes.Length));

                    br.Close();

                    // certSig layout: byte 0 must be 0, bytes 1 to 8 echo the nonce, bytes 9 to 24
                    // hold the activation Guid, 25 to 28 the cache time and 29 to 32 the refresh
                    // interval in seconds. A certSig that passes the nonce check but is under 33
                    // bytes makes the copies below throw, which ends in the catch.
                    if (certSig.Length > 0 && certSig[0] == 0)
                    {
                        if (BytesMatchAt(nonce, certSig, 0, 1, 8))
                        {
                            byte[] guidBytes = new byte[16];
                            Array.Copy(certSig, 9, guidBytes, 0, 16);
                            Guid activationGuid = new Guid(guidBytes);

                            int cacheTime = BitConverter.ToInt32(certSig, 25);
                            int secondsTillRefresh = BitConverter.ToInt32(certSig, 29);

                            // Any earlier session is stopped before the static field is
                            // overwritten.
                            if (LicenseSession._ProxyOrder != null)
                            {
                                LicenseSession._ProxyOrder.Stop();
                            }
                            LicenseSession._ProxyOrder = new LicenseSession(nonceValue, hardwareBytes, activationGuid, cacheTime, usedServer, secondsTillRefresh, context); ;
                            // Seconds times 1000 is used for both due time and period. A value of
                            // 300 gives a first refresh after 300000 ms and then one every 300000
                            // ms.
                            LicenseSession._ProxyOrder.observerOrder = new Timer(LicenseSession._ProxyOrder.OnRefresh, null, secondsTillRefresh * 1000, secondsTillRefresh * 1000);
                            return true;
                        }
                        else
                        {
                            status = IntelliLock.Licensing.LicenseStatus.NoValidActivationServerAnswer;
                            if (!silent)
                            {
                                HandleTrialExpired(context);
                            }
                            return false;
                        }
                    }
                    else
                    {
                        // A non-zero leading certSig byte maps to NoActivationServerRunning, while
                        // a nonce mismatch maps to NoValidActivationServerAnswer.
                        status = IntelliLock.Licensing.LicenseStatus.NoActivationServerRunning;
                        if (!silent)
                        {
                            HandleNoActivationServer(context);
                        }
                        return false;
                    }
                }
                else
                {
                    status = IntelliLock.Licensing.LicenseStatus.NoValidActivationServerAnswer;
                    if (!silent)
                    {
                        HandleTrialExpired(context);
                    }
                    return false;
                }
            }
            catch (Exception)
            {
                // Any exception, including malformed replies and rethrown connection errors, is
                // reported as NoValidActivationServerAnswer.
                status = IntelliLock.Licensing.LicenseStatus.NoValidActivationServerAnswer;
                if (!silent)
                {
                    HandleTrialExpired(context);
                }
                return false;
            }
        }

        /// <summary>
        /// Errors from LicenseMonitor.Shutdown are swallowed so they do not surface while the
        /// process exits.
        /// </summary>
        private static void OnProcessExit(object sender, System.EventArgs e)
        {
            try
            {
                LicenseMonitor.Shutdown(true);
            }
            catch { }
        }

        /// <summary>
        /// Activates over a ChannelSession rather than LicenseDecryptor. The request carries the
        /// nonce, hardware string and machine name, and the reply is checked with the static
        /// VerifySignedData without decryption. On success a LicenseMonitor is registered under its
        /// m_BaseOrder, which is returned in sessionId, and it receives the channel and credential.
        /// sessionId stays empty on every failure.
        /// </summary>
        internal static bool TryActivateLicense(byte[] key, byte[] iv, LicenseContext serverContext, LicenseContext context, ref IntelliLock.Licensing.LicenseStatus status, bool silent, bool replaceExisting, out string sessionId, NetworkCredential credential)
        {
            sessionId = "";
            try
            {
                // infoWrapper limits the ProcessExit handler to being added on the first call
                // only.
                if(!infoWrapper)
                {
                    infoWrapper = true;
                    AppDomain.CurrentDomain.ProcessExit += new EventHandler(OnProcessExit);
                }

                byte[] nonce = new byte[8];
                RandomNumberGenerator.Fill(nonce);
                ulong nonceValue = BitConverter.ToUInt64(nonce, 0);

                byte[] hardwareBytes = Encoding.Unicode.GetBytes(ComputeHardwareKey(true, true, true, true, true, true, true));

                string seed = GetDefaultSeed();

                if (seed != null && seed.Length > 0 && seed != "NONENETWORKADAPTER")
                {
                    hardwareBytes = Encoding.Unicode.GetBytes(seed);
                }

                byte[] machineNameBytes = Encoding.Unicode.GetBytes(Environment.MachineName);

                // Layout: 0, nonce, hardware byte count, hardware bytes, machine-name byte count,
                // machine-name bytes. Each count is one byte, so either string over 127 characters
                // throws OverflowException and fails through the catch. Hardware of 40 bytes and a
                // name of 16 bytes give 1 + 8 + 1 + 40 + 1 + 16 = 67.
                byte[] toSend = new byte[1 + 8 + 1 + hardwareBytes.Length + 1 + machineNameBytes.Length];

                toSend[0] = (byte)0;
                Array.Copy(nonce, 0, toSend, 1, 8);
                toSend[9] = Convert.ToByte(hardwareBytes.Length);
                Array.Copy(hardwareBytes, 0, toSend, 10, hardwareBytes.Length);
                toSend[10 + hardwareBytes.Length] = Convert.ToByte(machineNameBytes.Length);
                Array.Copy(machineNameBytes, 0, toSend, 11 + hardwareBytes.Length, machineNameBytes.Length);

                // Host and port both come from recordInvocation, which is also stored on the
                // monitor as registryOrder.
                ChannelSession channel = new ChannelSession(LicenseKeyReader.GetHost(serverContext.recordInvocation), LicenseKeyReader.GetPort(serverContext.recordInvocation));

                channel.Connect();

                byte[] tosend = channel.SendRequest(toSend, 13);

                // Same leading-byte check as TryValidateLicenseKey, applied to the unencrypted
                // reply.
                if (tosend != null && tosend.Length > 0 && tosend[0] == 1)
                {
                    status = IntelliLock.Licensing.LicenseStatus.NoActivationServerRunning;
                    if (!silent)
                    {
                        HandleNoActivationServer(context);
                    }

                    return false;
                }
                else if (tosend == null || tosend.Length == 0)
                {
                    status = IntelliLock.Licensing.LicenseStatus.NoValidActivationServerAnswer;
                    if (!silent)
                    {
                        HandleTrialExpired(context);
                    }

                    return false;
                }

                byte[] receivedData = tosend;

                if (LicenseContext.VerifySignedData(receivedData))
                {
                    MemoryStream send = new MemoryStream(receivedData);
                    BinaryReader br = new BinaryReader(send);
                    send.Position = 0;

                    int len2 = br.ReadInt32();

                    byte[] tempBytes = br.ReadBytes(len2);

                    // Parsing and the certSig layout match TryValidateLicenseKey: byte 0 is
                    // checked, the nonce echo sits at 1 to 8, the Guid at 9 to 24, the cache time
                    // at 25 and the refresh seconds at 29.
                    byte[] certSig = br.ReadBytes((int)(send.Length - 4 - tempBytes.Length));

                    br.Close();

                    if (certSig.Length > 0 && certSig[0] == 0)
                    {
                        if (BytesMatchAt(nonce, certSig, 0, 1, 8))
                        {
                            byte[] guidBytes = new byte[16];
                            Array.Copy(certSig, 9, guidBytes, 0, 16);
                            Guid activationGuid = new Guid(guidBytes);

                            int cacheTime = BitConverter.ToInt32(certSig, 25);
                            int secondsTillRefresh = BitConverter.ToInt32(certSig, 29);

                            // replaceExisting clears every registered monitor before the new one
                            // is added.
                            if (replaceExisting)
                            {
                                LicenseMonitor.RemoveAll();
                            }

                            LicenseMonitor periodicClass = new LicenseMonitor(nonceValue, hardwareBytes, activationGuid, cacheTime, serverContext.recordInvocation, secondsTillRefresh, context, channel);
                            periodicClass.registryOrder = serverContext.recordInvocation;
                            periodicClass._BroadcasterOrder = credential;

                            LicenseMonitor.Register(periodicClass.m_BaseOrder, periodicClass);
                            // The timer is created after registration and uses the same
                            // seconds-to-milliseconds conversion as the session timer.
                            periodicClass._TaskOrder = new Timer(periodicClass.OnRefresh, null, secondsTillRefresh * 1000, secondsTillRefresh * 1000);
                            sessionId = periodicClass.m_BaseOrder;
                            return true;
                        }
                        else
                        {
                            status = IntelliLock.Licensing.LicenseStatus.NoValidActivationServerAnswer;
                            if (!silent)
                            {
                                HandleTrialExpired(context);
                            }
                            return false;
                        }
                    }
                    else
                    {
                        status = IntelliLock.Licensing.LicenseStatus.NoActivationServerRunning;
                        if (!silent)
                        {
                            HandleNoActivationServer(context);
                        }
                        return false;
                    }
                }
                else
                {
                    status = IntelliLock.Licensing.LicenseStatus.NoValidActivationServerAnswer;
                    if (!silent)
                    {
                        HandleTrialExpired(context);
                    }
                    return false;
                }
            }
            catch (Exception)
            {
                status = IntelliLock.Licensing.LicenseStatus.NoValidActivationServerAnswer;
                if (!silent)
                {
                    HandleTrialExpired(context);
                }
                return false;
            }
        }

        /// <summary>
        /// Background entry point that always runs the asynchronous path of CheckLicense.
        /// </summary>
        private static void OnBackgroundWork(object sender, DoWorkEventArgs e)
        {
            CheckLicense(true);
        }

        /// <summary>
        /// Sets the three hardware keys and the base value kept in static fields. A synchronous
        /// call runs once, guarded by ruleWrapper, and prefers values saved at storagePath. An
        /// asynchronous call runs every time, never takes stored keys, and recomputes and saves
        /// them. Only a synchronous call that loaded stored keys starts the status timer.
        /// </summary>
        internal static void CheckLicense(bool isAsync)
        {
            if (!ruleWrapper || isAsync)
            {
                ruleWrapper = true;

                string storagePath = "";
                bool loaded = false;

                LicenseData data = null;
                try
                {
                    storagePath = GetStoragePath(false);
                    ReadConfigValue(ref data, null, storagePath);
                    LoadStoredData(ref data, typeof(HardwareIdentifier), storagePath);
                    LoadFallbackData(ref data, null, storagePath);

                    // Stored keys are one string of three parts separated by backslashes, such as
                    // A\B\C. Fewer than three parts throws in the indexing below, and because
                    // loaded is set last, the catch leaves it false and the keys are recomputed.
                    if (!isAsync && data != null && data.indexerInvocation != null && data.indexerInvocation.Length > 0)
                    {
                        string[] parts = data.indexerInvocation.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);

                        m_TokenWrapper = parts[0].Trim();
                        _BroadcasterWrapper = parts[1].Trim();
                        m_RegistryWrapper = parts[2].Trim();
                        // m_UtilsInvocation holds the base value as Base64 of UTF-16 bytes, the
                        // reverse of the save step below.
                        baseWrapper = Encoding.Unicode.GetString(Convert.FromBase64String(data.m_UtilsInvocation));

                        loaded = true;
                    }
                }
                catch { }

                // A reset marker equal to m_ParamWrapper discards whatever was loaded and forces
                // recomputation.
                if (GetResetMarker() == m_ParamWrapper)
                {
                    loaded = false;
                }

                if (!loaded)
                {
                    // The three keys come from three different generators, all called with the
                    // last flag false. They are joined back into the same backslash-separated form
                    // when saved.
                    m_TokenWrapper = ComputeKey(true, true, true, true, true, true, false);
                    _BroadcasterWrapper = ComputeKeyWithCache(true, true, true, true, true, true, false);
                    m_RegistryWrapper = ComputeHardwareKey(true, true, true, true, true, true, false);

                    // The base value takes the first non-empty of setterWrapper,
                    // m_RepositoryWrapper and _RecordWrapper. If all three are empty it keeps its
                    // previous value.
                    if (setterWrapper != null && setterWrapper.Length > 0)
                    {
                        baseWrapper = setterWrapper;
                    }
                    else if (m_RepositoryWrapper != null && m_RepositoryWrapper.Length > 0)
                    {
                        baseWrapper = m_RepositoryWrapper;
                    }
                    else if (_RecordWrapper != null && _RecordWrapper.Length > 0)
                    {
                        baseWrapper = _RecordWrapper;
                    }

                    if (data == null)
                    {
                        data = new LicenseData();
                    }

                    data.indexerInvocation = m_TokenWrapper + "\\" + _BroadcasterWrapper + "\\" + m_RegistryWrapper;
                    data.m_UtilsInvocation = Convert.ToBase64String(Encoding.Unicode.GetBytes(baseWrapper));

                    SaveStoredData(ref data, typeof(HardwareIdentifier), false, storagePath);
                }

                // The lock on m_StateWrapper together with the _PrototypeWrapper flag makes the
                // timer start and event subscription happen at most once across threads.
                lock (m_StateWrapper)
                {
                    if (!isAsync && loaded && _PrototypeWrapper == false)
                    {
                        _PrototypeWrapper = true;
                        // The StatusPublisher timer first fires after 500 ms and then every 500
                        // ms.
                        StatusPublisher._PublisherOrder = new Timer(StatusPublisher.OnTick, null, 500, 500);
                        IntelliLock.Licensing.EvaluationMonitor.LicenseCheckFinishedHID += new IntelliLock.Licensing.EvaluationMonitor.LicenseCheckFinishedEventHandler(OnLicenseCheckFinished);
                    }
                }
            }
        }

        /// <summary>
        /// Runs once: m_DecoratorWrapper blocks repeats, and the handler removes itself. Removing
        /// it with a new delegate instance works because delegates for the same static method
        /// compare equal.
        /// </summary>
        private static void OnLicenseCheckFinished()
        {
            if (!m_DecoratorWrapper)
            {
                m_DecoratorWrapper = true;

                try
                {
                    IntelliLock.Licensing.EvaluationMonitor.LicenseCheckFinishedHID -= new IntelliLock.Licensing.EvaluationMonitor.LicenseCheckFinishedEventHandler(OnLicenseCheckFinished);
                }
                catch { }
            }
        }

        /// <summary>
        /// Checks whether the stored key in context.valueInvocation still fits this machine. Off
        /// Windows, only an exact match of the whole key counts. On Windows the key is six
        /// 4-character groups at offsets 0, 5, 10, 15, 20 and 25. Mismatches count only for groups
        /// the context enables, while the ref flags report every matching group. More mismatches
        /// than tolerance returns false.
        /// </summary>
        internal static bool CheckHardwareMatch(int tolerance, LicenseContext context, ref bool resolverMatch, ref bool importerMatch, ref bool advisorMatch, ref bool facadeMatch, ref bool descriptorMatch, ref bool fieldMatch)
        {
            resolverMatch = false;
            importerMatch = false;
            advisorMatch = false;
            facadeMatch = false;
            descriptorMatch = false;
            fieldMatch = false;

            // The last argument is true here, whereas CheckLicense computes its keys with false.
            string currentKey = ComputeHardwareKey(context._ResolverInvocation, context.importerInvocation, context.advisorInvocation, context._FacadeInvocation, context._DescriptorInvocation, context.fieldInvocation, true);

            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                if (context.valueInvocation == currentKey)
                {
                    resolverMatch = true;
                    importerMatch = true;
                    advisorMatch = true;
                    facadeMatch = true;
                    descriptorMatch = true;
                    fieldMatch = true;
                    return true;
                }

                return false;
            }

            // A current key of any other length returns false. valueInvocation is read at the same
            // offsets without a length check, so a stored key shorter than 29 characters throws
            // ArgumentOutOfRangeException to the caller.
            if (currentKey.Length == 3 * 9 + 2)
            {
                int mismatches = 0;

                if (context._DescriptorInvocation && context.valueInvocation.Substring(0, 4) != currentKey.Substring(0, 4))
                {
                    mismatches++;
                }

                if (context.valueInvocation.Substring(0, 4) == currentKey.Substring(0, 4))
                {
                    descriptorMatch = true;
                }

                if (context._ResolverInvocation && context.valueInvocation.Substring(5, 4) != currentKey.Substring(5, 4))
                {
                    mismatches++;
                }

                if (context.valueInvocation.Substring(5, 4) == currentKey.Substring(5, 4))
                {
                    resolverMatch = true;
                }


                // The group at offset 10 is also accepted when IsRegisteredAddress approves the
                // stored value. An enabled group that differs from this machine then adds no
                // mismatch, and importerMatch is still set.
                if (context.importerInvocation && context.valueInvocation.Substring((4 + 1) * 2, 4) != currentKey.Substring((4 + 1) * 2, 4) && IsRegisteredAddress(context.valueInvocation.Substring((4 + 1) * 2, 4)) == false)
                {
                    mismatches++;
                }

                if (context.valueInvocation.Substring((4 + 1) * 2, 4) == currentKey.Substring((4 + 1) * 2, 4))
                {
                    importerMatch = true;
                }
                else if (IsRegisteredAddress(context.valueInvocation.Substring((4 + 1) * 2, 4)) == true)
                {
                    importerMatch = true;
                }

                if (context.advisorInvocation && context.valueInvocation.Substring((4 + 1) * 3, 4) != currentKey.Substring((4 + 1) * 3, 4))
                {
                    mismatches++;
                }

                if (context.valueInvocation.Substring((4 + 1) * 3, 4) == currentKey.Substring((4 + 1) * 3, 4))
                {
                    advisorMatch = true;
                }


                // The group at offset 20 gets the same allowance through IsKnownKey.
                if (context._FacadeInvocation && context.valueInvocation.Substring((4 + 1) * 4, 4) != currentKey.Substring((4 + 1) * 4, 4) && IsKnownKey(context.valueInvocation.Substring((4 + 1) * 4, 4)) == false)
                {
                    mismatches++;
                }

                if (context.valueInvocation.Substring((4 + 1) * 4, 4) == currentKey.Substring((4 + 1) * 4, 4))
                {
                    facadeMatch = true;
                }
                else if (IsKnownKey(context.valueInvocation.Substring((4 + 1) * 4, 4)) == true)
                {
                    facadeMatch = true;
                }


                if (context.fieldInvocation && context.valueInvocation.Substring((4 + 1) * 5, 4) != currentKey.Substring((4 + 1) * 5, 4))
                {
                    mismatches++;
                }

                if (context.valueInvocation.Substring((4 + 1) * 5, 4) == currentKey.Substring((4 + 1) * 5, 4))
                {
                    fieldMatch = true;
                }


                // More mismatches than context.tagInvocation triggers fallbacks. The count is
                // redone against ComputeKeyWithCache, then against ComputeKey, and finally the
                // whole key is compared with the default seed. The recounts drop the two
                // allowances and leave the ref flags as set above.
                if (((context.tagInvocation - mismatches) < 0))
                {
                    currentKey = ComputeKeyWithCache(context._ResolverInvocation, context.importerInvocation, context.advisorInvocation, context._FacadeInvocation, context._DescriptorInvocation, context.fieldInvocation, true);

                    // A fallback key of any other length leaves the previous count in place.
                    if (currentKey.Length == 3 * 9 + 2)
                    {
                        mismatches = 0;

                        if (context._DescriptorInvocation && context.valueInvocation.Substring(0, 4) != currentKey.Substring(0, 4))
                        {
                            mismatches++;
                        }
                        if (context._ResolverInvocation && context.valueInvocation.Substring(5, 4) != currentKey.Substring(5, 4))
                        {
                            mismatches++;
                        }
                        if (context.importerInvocation && context.valueInvocation.Substring((4 + 1) * 2, 4) != currentKey.Substring((4 + 1) * 2, 4))
                        {
                            mismatches++;
                        }
                        if (context.advisorInvocation && context.valueInvocation.Substring((4 + 1) * 3, 4) != currentKey.Substring((4 + 1) * 3, 4))
                        {
                            mismatches++;
                        }
                        if (context._FacadeInvocation && context.valueInvocation.Substring((4 + 1) * 4, 4) != currentKey.Substring((4 + 1) * 4, 4))
                        {
                            mismatches++;
                        }
                        if (context.fieldInvocation && context.valueInvocation.Substring((4 + 1) * 5, 4) != currentKey.Substring((4 + 1) * 5, 4))
                        {
                            mismatches++;
                        }
                    }

                    if (((context.tagInvocation - mismatches) < 0))
                    {
                        currentKey = ComputeKey(context._ResolverInvocation, context.importerInvocation, context.advisorInvocation, context._FacadeInvocation, context._DescriptorInvocation, context.fieldInvocation, true);

                        if (currentKey.Length == 3 * 9 + 2)
                        {
                            mismatches = 0;

                            if (context._DescriptorInvocation && context.valueInvocation.Substring(0, 4) != currentKey.Substring(0, 4))
                            {
                                mismatches++;
                            }
                            if (context._ResolverInvocation && context.valueInvocation.Substring(5, 4) != currentKey.Substring(5, 4))
                            {
                                mismatches++;
                            }
                            if (context.importerInvocation && context.valueInvocation.Substring((4 + 1) * 2, 4) != currentKey.Substring((4 + 1) * 2, 4))
                            {
                                mismatches++;
                            }
                            if (context.advisorInvocation && context.valueInvocation.Substring((4 + 1) * 3, 4) != currentKey.Substring((4 + 1) * 3, 4))
                            {
                                mismatches++;
                            }
                            if (context._FacadeInvocation && context.valueInvocation.Substring((4 + 1) * 4, 4) != currentKey.Substring((4 + 1) * 4, 4))
                            {
                                mismatches++;
                            }
                            if (context.fieldInvocation && context.valueInvocation.Substring((4 + 1) * 5, 4) != currentKey.Substring((4 + 1) * 5, 4))
                            {
                                mismatches++;
                            }
                        }

                        if (((context.tagInvocation - mismatches) < 0))
                        {
                            // Exact equality with a usable default seed clears all mismatches, but
                            // the NONENETWORKADAPTER marker never does.
                            currentKey = GetDefaultSeed();

                            if (context.valueInvocation == currentKey && currentKey != "NONENETWORKADAPTER")
                            {
                                mismatches = 0;
                            }
                        }
                    }
                }

                // The final test uses the tolerance argument, not tagInvocation. With tolerance 1
                // and two enabled groups differing, 1 - 2 < 0 returns false unless a fallback
                // lowered the count.
                if ((tolerance - mismatches) < 0)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the m_WorkerWrapper entry first when includeSecondary is set, then always the
        /// m_UtilsWrapper entry, into the same data.
        /// </summary>
        internal static void LoadConfiguration(ref LicenseData data, string path, bool includeSecondary)
        {
            if (includeSecondary)
            {
                ReadConfigValue(ref data, path, HardwareIdentifier.m_WorkerWrapper);
            }
            ReadConfigValue(ref data, path, HardwareIdentifier.m_UtilsWrapper);
        }

        internal static void ReadConfigValue(ref LicenseData data, string path, string key)
        {
        }
    }
}
