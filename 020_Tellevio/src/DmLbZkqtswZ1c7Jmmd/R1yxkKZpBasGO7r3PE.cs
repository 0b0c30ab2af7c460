/*
 * Serves as a LicenseProvider that finds its assembly's folder, draws pseudo-random values from a
 * four-word xorshift state, and confirms licenses against a license server or a floating-license
 * server. Both server checks send a fresh 8-byte nonce plus a hardware id. They accept a reply
 * only if its body starts with 0 and echoes that nonce, and then start a timer-driven session
 * object using the interval the server returns. Every failure sets a LicenseStatus and, unless
 * silent, runs OnInvalidFile or OnNotConfirmed, which may show a message and always call
 * EvaluationMonitor.LicenseExpiredCall. InitializeLicenseValues caches three hardware ids and a
 * companion string in storage, while MatchHardwareId compares a stored 29-character id group by
 * group against the current machine within a mismatch tolerance.
 */
namespace DmLbZkqtswZ1c7Jmmd
{
    #region Used namespaces

    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.IO;
    using System.Threading;
    using System.Text;
    using System.Security.Cryptography;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Net;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using Microsoft.Win32;
    using IntelliLock.Licensing;
    
    #endregion
    
    internal partial class R1yxkKZpBasGO7r3PE : LicenseProvider
    {
        /// <summary>
        /// Prefers the design-time path: when the LicenseContext supplies an
        /// ITypeResolutionService, the folder comes from the path it reports for the assembly
        /// defining ILLicenseModule. Otherwise it falls back to that assembly's CodeBase when it
        /// starts with a lookup prefix string, and to the module's FullyQualifiedName when it does
        /// not. A null context, a missing service or a null path skips straight to this fallback.
        /// </summary>
        internal static string GetAssemblyDirectory(LicenseContext context)
        {
            string directory = null;
            if (context != null)
            {
                ITypeResolutionService resolver = (ITypeResolutionService)context.GetService(typeof(ITypeResolutionService));
                if (resolver != null) directory = Path.GetDirectoryName(resolver.GetPathOfAssembly(typeof(ILLicenseModule).Assembly.GetName()));
            }
            if (directory != null) return directory;
            directory = typeof(ILLicenseModule).Assembly.CodeBase;
            // Replace removes the prefix wherever it occurs, not only at the start, and the
            // remainder is then handed to Path.GetDirectoryName as a file path.
            if (directory.StartsWith(MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(266))) directory = directory.Replace(MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(266), "");
            else directory = typeof(ILLicenseModule).Module.FullyQualifiedName;
            return Path.GetDirectoryName(directory);
        }

        #region Random number generation
        
        /// <summary>
        /// Sets the first state word from the seed and the other three from fixed fields, so the
        /// same seed always replays the same sequence.
        /// </summary>
        internal void Reseed(int seed)
        {
            // The cast reinterprets the bits, so a seed of -1 becomes 0xFFFFFFFF rather than
            // failing.
            this.m_InstanceClass = (uint)seed;
            this.m_InterceptorClass = itemClass;
            this._TemplateClass = _GlobalClass;
            this.identifierClass = _DatabaseClass;
        }
        
        internal int NextNonNegative()
        {
            // One xorshift step. t mixes the oldest word with a left shift of 11 and a right shift
            // of 8, the words move down one slot, and the newest word becomes itself xor its right
            // shift by 19 xor t. Every Next method repeats this exact step, so the shift counts
            // have to stay identical across all of them to keep a single sequence.
            uint t = m_InstanceClass ^ m_InstanceClass << 11;
            m_InstanceClass = m_InterceptorClass;
            m_InterceptorClass = _TemplateClass;
            _TemplateClass = identifierClass;
            identifierClass = identifierClass ^ (identifierClass >> 19) ^ (t ^ (t >> 8));
            // Masking keeps 31 bits, and the single value int.MaxValue is redrawn by recursion, so
            // results run from 0 to int.MaxValue - 1. Each rejection consumes one more state step.
            uint result = identifierClass & (0x7fffffff);
            if (result == 0x7fffffff) return NextNonNegative();
            return (int)result;
        }
        
        /// <summary>
        /// Scales a 31-bit draw by baseClass and then by maxValue, truncating toward zero when cast
        /// back to int. A maxValue of 0 gives 0, and a negative one throws before the state
        /// advances.
        /// </summary>
        internal int NextBelow(int maxValue)
        {
            if (maxValue < 0) throw new Exception(MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(286) + maxValue.ToString() + MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(312));
            uint t = m_InstanceClass ^ m_InstanceClass << 11;
            m_InstanceClass = m_InterceptorClass;
            m_InterceptorClass = _TemplateClass;
            _TemplateClass = identifierClass;
            return (int)((baseClass * (int.MaxValue & (int)(identifierClass = identifierClass ^ (identifierClass >> 19) ^ (t ^ (t >> 8))))) * maxValue);
        }

        /// <summary>
        /// Any exception from the unchecked version propagates. A result that lands outside
        /// minValue..maxValue is replaced by maxValue rather than redrawn.
        /// </summary>
        internal int NextInRange(int minValue, int maxValue)
        {
            int value = NextInRangeUnchecked(minValue, maxValue);
            if (value < minValue || value > maxValue) return maxValue;
            return value;
        }
        
        /// <summary>
        /// Throws when minValue exceeds maxValue, before touching the state. Otherwise it advances
        /// the state exactly once and adds a scaled draw to minValue.
        /// </summary>
        int NextInRangeUnchecked(int minValue, int maxValue)
        {
            if (minValue > maxValue) throw new Exception(MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(364));
            uint t = m_InstanceClass ^ m_InstanceClass << 11;
            m_InstanceClass = m_InterceptorClass;
            m_InterceptorClass = _TemplateClass;
            _TemplateClass = identifierClass;
            // range uses int arithmetic, so a span wider than int.MaxValue wraps negative. That
            // case switches to m_DescriptorClass times the full 32-bit word and a long difference.
            // Example: -2,000,000,000 to 2,000,000,000 spans 4,000,000,000, which wraps to
            // -294,967,296 and takes this branch.
            int range = maxValue - minValue;
            if (range < 0) return (int)minValue + (int)(m_DescriptorClass * (identifierClass = identifierClass ^ (identifierClass >> 19) ^ (t ^ (t >> 8))) * ((long)maxValue - (long)minValue));
            return (int)minValue + (int)(baseClass * (int.MaxValue & (int)(identifierClass = identifierClass ^ (identifierClass >> 19) ^ (t ^ (t >> 8)))) * range);
        }
        
        /// <summary>
        /// Returns baseClass times a 31-bit draw (0 to int.MaxValue). NextBelow and NextInRange use
        /// the same product, so this scale factor also sets their bounds.
        /// </summary>
        internal double NextDouble()
        {
            uint t = m_InstanceClass ^ m_InstanceClass << 11;
            m_InstanceClass = m_InterceptorClass;
            m_InterceptorClass = _TemplateClass;
            _TemplateClass = identifierClass;
            return baseClass * (int.MaxValue & (int)(identifierClass = identifierClass ^ (identifierClass >> 19) ^ (t ^ (t >> 8))));
        }
        
        /// <summary>
        /// Works on local copies of the four state words and stores them back only at the end. A
        /// null buffer throws at buffer.Length before the state changes, and an empty buffer leaves
        /// the state untouched.
        /// </summary>
        internal void NextBytes(byte[] buffer)
        {
            uint state0 = m_InstanceClass;
            uint state1 = m_InterceptorClass;
            uint state2 = _TemplateClass;
            uint state3 = identifierClass;
            int index = 0;
            uint t;
            // limit is Length - 3, so the loop runs only while at least four bytes remain. Each
            // step fills four bytes, lowest byte first.
            int limit = buffer.Length - 3;
            while (index < limit)
            {
                t = state0 ^ (state0 << 11);
                state0 = state1;
                state1 = state2;
                state2 = state3;
                state3 = state3 ^ (state3 >> 19) ^ (t ^ (t >> 8));
                buffer[index++] = (byte)state3;
                buffer[index++] = (byte)(state3 >> 8);
                buffer[index++] = (byte)(state3 >> 16);
                buffer[index++] = (byte)(state3 >> 24);
            }
            // One to three leftover bytes cost one extra step, and its unused upper bytes are
            // dropped. Example: a 10-byte buffer has limit 7, the loop fills bytes 0-7 in two
            // steps, and this block fills bytes 8 and 9 from a third.
            if (index < buffer.Length)
            {
                t = state0 ^ (state0 << 11);
                state0 = state1;
                state1 = state2;
                state2 = state3;
                state3 = state3 ^ (state3 >> 19) ^ (t ^ (t >> 8));
                buffer[index++] = (byte)state3;
                if (index < buffer.Length)
                {
                    buffer[index++] = (byte)(state3 >> 8);
                    if (index < buffer.Length)
                    {
                        buffer[index++] = (byte)(state3 >> 16);
                        if (index < buffer.Length)
                        {
                            buffer[index] = (byte)(state3 >> 24);
                        }
                    }
                }
            }
            m_InstanceClass = state0;
            m_InterceptorClass = state1;
            _TemplateClass = state2;
            identifierClass = state3;
        }
        
        /// <summary>
        /// Returns the whole new 32-bit word, so every uint value, zero included, can appear.
        /// </summary>
        internal uint NextUInt()
        {
            uint t = m_InstanceClass ^ m_InstanceClass << 11;
            m_InstanceClass = m_InterceptorClass;
            m_InterceptorClass = _TemplateClass;
            _TemplateClass = identifierClass;
            return identifierClass = identifierClass ^ (identifierClass >> 19) ^ (t ^ (t >> 8));
        }
        
        /// <summary>
        /// Clears the sign bit of the new word, so results cover 0 to int.MaxValue inclusive.
        /// NextNonNegative instead redraws int.MaxValue.
        /// </summary>
        internal int NextPositiveInt()
        {
            uint t = m_InstanceClass ^ m_InstanceClass << 11;
            m_InstanceClass = m_InterceptorClass;
            m_InterceptorClass = _TemplateClass;
            _TemplateClass = identifierClass;
            return int.MaxValue & (int)(identifierClass = identifierClass ^ (identifierClass >> 19) ^ (t ^ (t >> 8)));
        }
        
        /// <summary>
        /// Hands out the bits of one 32-bit draw one call at a time. m_ProcClass acts as a mask:
        /// when it is exactly 1, a fresh word goes into m_ProxyClass and the mask resets to
        /// getterConfiguration. Otherwise the mask shifts right one place and that bit is tested. A
        /// call returns true when the tested bit is 0, so several calls share one state step.
        /// </summary>
        internal bool NextBool()
        {
            if (this.m_ProcClass == 0x00000001)
            {
                uint t = m_InstanceClass ^ m_InstanceClass << 11;
                m_InstanceClass = m_InterceptorClass;
                m_InterceptorClass = _TemplateClass;
                _TemplateClass = identifierClass;
                m_ProxyClass = identifierClass = identifierClass ^ (identifierClass >> 19) ^ (t ^ (t >> 8));
                this.m_ProcClass = getterConfiguration;
                return (m_ProxyClass & m_ProcClass) == 0;
            }
            // Bit 0 is tested on the call whose shift leaves the mask at 1, and the call after
            // that refills.
            return (this.m_ProxyClass & (this.m_ProcClass = this.m_ProcClass >> 1)) == 0;
        }
        #endregion

        #region License validation

        /// <summary>
        /// Timer callback that compares now with the previous callback's timestamp in file-time
        /// units of 100 ns, so 10,000,000 equals one second. If two callbacks land less than a
        /// second apart, in either direction because of Math.Abs, it calls UTAe96ZEaL with
        /// M9CecBhpCV() and 1. The timestamp is updated on every call. Example: callbacks 0.4 s
        /// apart differ by 4,000,000 and trigger the call.
        /// </summary>
        private static void OnWatchdogElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (Math.Abs(DateTime.Now.ToFileTimeUtc() - _MethodConfiguration.ToFileTimeUtc()) < 10000000)
            {
                UTAe96ZEaL(M9CecBhpCV(), 1);
            }
            _MethodConfiguration = DateTime.Now;
        }

        /// <summary>
        /// Compares count bytes from each offset, returning false instead of throwing when either
        /// range would run past its array. With the validators' call (nonce at 0, body at 1, count
        /// 8), the body must hold at least 9 bytes. A count of 0 with in-range offsets returns
        /// true.
        /// </summary>
        private static bool BytesEqual(byte[] first, byte[] second, int firstOffset, int secondOffset, int count)
        {
            if (firstOffset + count > first.Length || secondOffset + count > second.Length) return false;
            for (int index = 0; index < count; index++)
            {
                if (first[firstOffset + index] != second[secondOffset + index]) return false;
            }
            return true;
        }

        /// <summary>
        /// Failure handler for an unconfirmed license. The composerAuthentication message is shown
        /// only when mapperAuthentication is set. With tagAuthentication set, it also starts a
        /// repeating timer when _ListConfiguration is set and, on Windows, passes the main window
        /// handle and false to fg7eL4DlO6 before the message. EvaluationMonitor.LicenseExpiredCall
        /// runs in every case, and with tagAuthentication set UTAe96ZEaL runs last.
        /// </summary>
        private static void OnNotConfirmed(PPua9KxTNeWnH6mx5n settings)
        {
            if (settings.mapperAuthentication)
            {
                string message = settings.composerAuthentication;
                if (settings.tagAuthentication)
                {
                    if (_ListConfiguration)
                    {
                        // The timer is held in a static field, which keeps the
                        // System.Threading.Timer reachable, since an unreferenced timer can be
                        // collected and stop firing. It fires first after m_ContextConfiguration
                        // and then every 30,000 ms.
                        OtfAUy2Z8ZsdQSFS6b.classMethod = new Timer(new TimerCallback(new OtfAUy2Z8ZsdQSFS6b().tscqwcjg29), null, m_ContextConfiguration, 30000);
                    }
                    // Errors from the window call are swallowed so the message and the expiry
                    // notification still follow.
                    try
                    {
                        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                        {
                            fg7eL4DlO6(Process.GetCurrentProcess().MainWindowHandle, false);
                        }
                    }
                    catch
                    {
                    }
                }
                ShowMessage(message);
            }
            IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
            if (settings.tagAuthentication)
            {
                try
                {
                    UTAe96ZEaL(M9CecBhpCV(), 1);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Runs the same sequence as OnNotConfirmed, but is gated by _FactoryAuthentication and
        /// shows callbackAuthentication. It runs when a reply's first byte is 1 or a parsed body
        /// does not start with 0.
        /// </summary>
        private static void OnInvalidFile(PPua9KxTNeWnH6mx5n settings)
        {
            if (settings._FactoryAuthentication)
            {
                string message = settings.callbackAuthentication;
                if (settings.tagAuthentication)
                {
                    if (_ListConfiguration)
                    {
                        OtfAUy2Z8ZsdQSFS6b.classMethod = new Timer(new TimerCallback(new OtfAUy2Z8ZsdQSFS6b().tscqwcjg29), null, m_ContextConfiguration, 30000);
                    }
                    try
                    {
                        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                        {
                            fg7eL4DlO6(Process.GetCurrentProcess().MainWindowHandle, false);
                        }
                    }
                    catch
                    {
                    }
                }
                ShowMessage(message);
            }
            IntelliLock.Licensing.EvaluationMonitor.LicenseExpiredCall();
            if (settings.tagAuthentication)
            {
                try
                {
                    UTAe96ZEaL(M9CecBhpCV(), 1);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Online check against the server address or addresses in
        /// serverSettings.serializerAuthentication. A reply whose first byte is 1 means
        /// InvalidDLLFile, and an empty reply means NotConfirmed. Anything else is decrypted in CBC
        /// mode with key and iv, checked by settings.hBph2ZIPWM, and parsed. On success a new
        /// vtxXYsXm7UClK3BA1U session replaces the stored one and true is returned. silent
        /// suppresses only the handlers; status is still set on every failure.
        /// </summary>
        internal static bool ValidateWithServer(byte[] key, byte[] iv, byte[] payload, PPua9KxTNeWnH6mx5n serverSettings, PPua9KxTNeWnH6mx5n settings, ref LicenseStatus status, bool silent)
        {
            try
            {
                // A fresh nonce per call, which the reply must echo, so a reply produced for an
                // earlier request fails the check.
                byte[] nonce = new byte[8];
                using (RandomNumberGenerator generator = RandomNumberGenerator.Create())
                {
                    generator.GetBytes(nonce);
                }
                // The same nonce, read as a ulong, is handed to the session object.
                ulong nonceValue = BitConverter.ToUInt64(nonce, 0);
                byte[] hardwareId = Encoding.Unicode.GetBytes(
                    l0ve1quevZ(true, true, true, true, true, true, true)
                );
                string storedId = oS6e3bqWXk();
                // A non-empty id from oS6e3bqWXk overrides the computed one unless it equals a
                // lookup sentinel string.
                if (storedId != null && storedId.Length > 0 && storedId != MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(430)) hardwareId = Encoding.Unicode.GetBytes(storedId);
                byte[] lengthBytes = BitConverter.GetBytes(payload.Length);
                // Request layout: byte 0 is 0, bytes 1-8 hold the nonce, byte 9 the hardware id
                // length, and bytes 10-13 the payload length from BitConverter. The UTF-16 id and
                // then the payload follow. Example: a 20-character id takes 40 bytes, so the
                // payload starts at offset 54.
                byte[] request = new byte[1 + 8 /* nonce length */ + 1 + 4 + hardwareId.Length + payload.Length];
                request[0] = 0;
                Array.Copy(nonce, 0, request, 1, 8);
                // Convert.ToByte throws OverflowException for ids over 255 bytes (more than 127
                // characters), and the outer catch turns that into NotConfirmed.
                request[9] = Convert.ToByte(hardwareId.Length);
                Array.Copy(lengthBytes, 0, request, 10, 4);
                Array.Copy(hardwareId, 0, request, 14, hardwareId.Length);
                Array.Copy(payload, 0, request, 14 + hardwareId.Length, payload.Length);
                byte[] response = null;
                string serverAddress = serverSettings.serializerAuthentication;
                // When the setting contains a lookup marker after its first character, it is split
                // on ';' and each trimmed address is tried in turn. The first non-empty reply
                // wins, and its address is kept for the session.
                if (serverSettings.serializerAuthentication.IndexOf(MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(484)) > 0)
                {
                    string[] addresses = serverSettings.serializerAuthentication.Split(new char[] { ';' });
                    Exception lastError = null;
                    foreach (string address in addresses)
                    {
                        try
                        {
                            string candidate = address.Trim();
                            XGFibgcA1w0cx08ROO client = new XGFibgcA1w0cx08ROO(candidate);
                            response = client.IEdZN5YBgf(request);
                            if (response != null && response.Length > 0)
                            {
                                serverAddress = candidate;
                                break;
                            }
                        }
                        catch (Exception error)
                        {
                            lastError = error;
                        }
                    }
                    // If no address answered and at least one threw, the last exception is
                    // rethrown into the outer catch. Addresses that merely returned nothing fall
                    // through to the empty-reply branch.
                    if ((response == null || response.Length == 0) && lastError != null)
                    {
                            throw lastError;
                    }
                }
                else
                {
                    XGFibgcA1w0cx08ROO client = new XGFibgcA1w0cx08ROO(serverSettings.serializerAuthentication);
                    response = client.IEdZN5YBgf(request);
                }
                // The status byte is read from the raw reply, before any decryption.
                if (response != null && response.Length > 0 && response[0] == 1)
                {
                    status = LicenseStatus.InvalidDLLFile;
                    if (!silent) OnInvalidFile(settings);
                    return false;
                }
                else if (response == null || response.Length == 0)
                {
                    status = LicenseStatus.NotConfirmed;
                    if (!silent) OnNotConfirmed(settings);
                    return false;
                }
                byte[] decrypted = new byte[0];
                SymmetricAlgorithm algorithm = MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.ysDZN1vo6();
                // The CryptoStream writes into memory, and FlushFinalBlock must come before
                // ToArray so the final block is included.
                algorithm.Mode = CipherMode.CBC;
                try
                {
                    using (ICryptoTransform decryptor = algorithm.CreateDecryptor(key, iv))
                    {
                        using (MemoryStream buffer = new MemoryStream())
                        {
                            CryptoStream cryptoStream = new CryptoStream(buffer, decryptor, CryptoStreamMode.Write);
                            cryptoStream.Write(response, 0, response.Length);
                            cryptoStream.FlushFinalBlock();
                            decrypted = buffer.ToArray();
                            buffer.Close();
                            cryptoStream.Close();
                            // Decrypted layout: a 4-byte length, that many signature bytes, then
                            // the body. The body must start with 0 and echo the nonce in bytes
                            // 1-8. Bytes 9-24 hold a session Guid, 25-28 an int value, and 29-32
                            // the timer interval in seconds. A body shorter than 33 bytes makes
                            // BitConverter throw, which the catch reports as NotConfirmed.
                            if (settings.hBph2ZIPWM(decrypted))
                            {
                                MemoryStream stream = new MemoryStream(decrypted);
                                BinaryReader reader = new BinaryReader(stream);
                                stream.Position = 0;
                                byte[] signature = reader.ReadBytes(reader.ReadInt32());
                                byte[] body = reader.ReadBytes((int)(stream.Length - 4 - signature.Length));
                                reader.Close();
                                if (body != null && body.Length > 0 && body[0] == 0)
                                {
                                    if (BytesEqual(nonce, body, 0, 1, 8))
                                    {
                                        byte[] guidBytes = new byte[16];
                                        Array.Copy(body, 9, guidBytes, 0, 16);
                                        Guid sessionId = new Guid(guidBytes);
                                        int sessionValue = BitConverter.ToInt32(body, 25);
                                        int interval = BitConverter.ToInt32(body, 29);
                                        // Any previous session object gets oGGZci1q1T called
                                        // before it is replaced, so one instance is stored at a
                                        // time.
                                        if (vtxXYsXm7UClK3BA1U.parameterAuthentication != null) vtxXYsXm7UClK3BA1U.parameterAuthentication.oGGZci1q1T();
                                        vtxXYsXm7UClK3BA1U.parameterAuthentication = new vtxXYsXm7UClK3BA1U(nonceValue, hardwareId, sessionId, sessionValue, serverAddress, interval, settings);
                                        // The interval arrives in seconds. A value of 60 gives a
                                        // timer that fires first after 60,000 ms and then every
                                        // 60,000 ms.
                                        vtxXYsXm7UClK3BA1U.parameterAuthentication.m_ReaderAuthentication = new Timer(new TimerCallback(vtxXYsXm7UClK3BA1U.parameterAuthentication.jKWZXsatNn), null, interval * 1000, interval * 1000);
                                        return true;
                                    }
                                    else
                                    {
                                        status = LicenseStatus.NotConfirmed;
                                        if (!silent) OnNotConfirmed(settings);
                                        return false;
                                    }
                                }
                                else
                                {
                                    status = LicenseStatus.InvalidDLLFile;
                                    if (!silent) OnInvalidFile(settings);
                                    return false;
                                }
                            }
                            else
                            {
                                status = LicenseStatus.NotConfirmed;
                                if (!silent) OnNotConfirmed(settings);
                                return false;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    status = LicenseStatus.NotConfirmed;
                    if (!silent) OnNotConfirmed(settings);
                    return false;
                }
            }
            catch (Exception)
            {
                status = LicenseStatus.NotConfirmed;
                if (!silent) OnNotConfirmed(settings);
                return false;
            }
        }
 
        /// <summary>
        /// ProcessExit handler that calls TA9W2j35mmg74DlO63.d8EqjSnLp8(true), swallowing
        /// exceptions so none escape the exit event.
        /// </summary>
        static void OnProcessExit(object sender, System.EventArgs e)
        {
            try
            {
                TA9W2j35mmg74DlO63.d8EqjSnLp8(true);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Floating-license variant of ValidateWithServer. It registers OnProcessExit once and
        /// sends the nonce, hardware id and machine name over a KsZlL788oofkU05qRF client built
        /// from serverSettings.tokenAuthentication. The reply is not decrypted. It is checked by
        /// PPua9KxTNeWnH6mx5n.hnNh1tovJ0 and parsed with the same signature and body layout. On
        /// success a TA9W2j35mmg74DlO63 session is built, registered under its itemAuthentication
        /// key and given a timer, and that key is returned through sessionKey.
        /// </summary>
        internal static bool ValidateWithFloatingServer(byte[] key, byte[] iv, PPua9KxTNeWnH6mx5n serverSettings, PPua9KxTNeWnH6mx5n settings, ref LicenseStatus status, bool silent, bool resetSessions, out string sessionKey, NetworkCredential credential)
        {
            // Assigned first so that every failure path returns an empty key.
            sessionKey = "";
            try
            {
                // serializerConfiguration guards the subscription so repeated checks do not add
                // the ProcessExit handler again.
                if (!serializerConfiguration)
                {
                    serializerConfiguration = true;
                    AppDomain.CurrentDomain.ProcessExit += new EventHandler(OnProcessExit);
                }
                byte[] nonce = new byte[8];
                using (RandomNumberGenerator generator = RandomNumberGenerator.Create())
                {
                    generator.GetBytes(nonce);
                }
                ulong nonceValue = BitConverter.ToUInt64(nonce, 0);
                byte[] hardwareId = Encoding.Unicode.GetBytes(
                    l0ve1quevZ(true, true, true, true, true, true, true)
                );
                string storedId = oS6e3bqWXk();
                if (storedId != null && storedId.Length > 0 && storedId != MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(430)) hardwareId = Encoding.Unicode.GetBytes(storedId);
                byte[] machineName = Encoding.Unicode.GetBytes(Environment.MachineName);
                // Layout: byte 0 is 0, bytes 1-8 hold the nonce, byte 9 the id length, then the
                // id, one length byte and the UTF-16 machine name. A machine name over 127
                // characters makes Convert.ToByte throw and ends as NotConfirmed. Example: a
                // 40-byte id and a 15-character name give 1+8+1+40+1+30 = 81 bytes.
                byte[] request = new byte[1 + 8 /* nonce length */ + 1 + hardwareId.Length + 1 /* machine name length length */ + machineName.Length /* machine name length */];
                request[0] = 0;
                Array.Copy(nonce, 0, request, 1, 8);
                request[9] = Convert.ToByte(hardwareId.Length);
                Array.Copy(hardwareId, 0, request, 10, hardwareId.Length);
                request[10 + hardwareId.Length] = Convert.ToByte(machineName.Length);
                Array.Copy(machineName, 0, request, 11 + hardwareId.Length, machineName.Length);

                byte[] response = new byte[0];
                KsZlL788oofkU05qRF client = new KsZlL788oofkU05qRF(
                    YnZg5O5y6sO1K4dATb.Td2P5yrFGb(serverSettings.tokenAuthentication),
                    YnZg5O5y6sO1K4dATb.eDVP8tOvL3(serverSettings.tokenAuthentication));
                // qi90zn9IFp is called on the client before the request is sent.
                client.qi90zn9IFp();
                response = client.l4B0AsXQcT(request, 13);
                if (response != null && response.Length > 0 && response[0] == 1)
                {
                    status = LicenseStatus.InvalidDLLFile;
                    if (!silent) OnInvalidFile(settings);
                    return false;
                }
                else if (response == null || response.Length == 0)
                {
                    status = LicenseStatus.NotConfirmed;
                    if (!silent) OnNotConfirmed(settings);
                    return false;
                }
                byte[] data = response;
                // The static check runs on the raw reply, because nothing is decrypted on this
                // path.
                if (PPua9KxTNeWnH6mx5n.hnNh1tovJ0(data))
                {
                    MemoryStream stream = new MemoryStream(data);
                    BinaryReader reader = new BinaryReader(stream);
                    stream.Position = 0;
                    byte[] signature = reader.ReadBytes(reader.ReadInt32());
                    byte[] body = reader.ReadBytes((int)(stream.Length - 4 - signature.Length));
                    reader.Close();
                    if (body != null && body.Length > 0 && body[0] == 0)
                    {
                        if (BytesEqual(nonce, body, 0, 1, 8))
                        {
                            byte[] guidBytes = new byte[16];
                            Array.Copy(body, 9, guidBytes, 0, 16);
                            Guid sessionId = new Guid(guidBytes);
                            int sessionValue = BitConverter.ToInt32(body, 25);
                            int interval = BitConverter.ToInt32(body, 29);
                            // resetSessions clears existing sessions through Y0vZKo25XS before the
                            // new one is registered.
                            if (resetSessions)
                            {
                                TA9W2j35mmg74DlO63.Y0vZKo25XS();
                            }
                            TA9W2j35mmg74DlO63 session = new TA9W2j35mmg74DlO63(nonceValue, hardwareId, sessionId, sessionValue, serverSettings.tokenAuthentication, interval, settings, client);
                            session.descriptorAuthentication = serverSettings.tokenAuthentication;
                            session.m_BaseAuthentication = credential;
                            TA9W2j35mmg74DlO63.hJ6qPIiuAW(session.itemAuthentication, session);
                            // As in ValidateWithServer, the interval from body bytes 29-32 is in
                            // seconds and is multiplied by 1000 for both the due time and the
                            // period.
                            session._ServiceAuthentication = new Timer(new TimerCallback(session.Cl8qqZIoNc), null, interval * 1000, interval * 1000);
                            sessionKey = session.itemAuthentication;
                            return true;
                        }
                        else
                        {
                            status = LicenseStatus.NotConfirmed;
                            if (!silent) OnNotConfirmed(settings);
                            return false;
                        }
                    }
                    else
                    {
                        status = LicenseStatus.InvalidDLLFile;
                        if (!silent) OnInvalidFile(settings);
                        return false;
                    }
                }
                else
                {
                    status = LicenseStatus.NotConfirmed;
                    if (!silent) OnNotConfirmed(settings);
                    return false;
                }
            }
            catch (Exception)
            {
                status = LicenseStatus.NotConfirmed;
                if (!silent) OnNotConfirmed(settings);
                return false;
            }
        }

        /// <summary>
        /// BackgroundWorker DoWork handler that reruns InitializeLicenseValues with force set,
        /// bypassing both the run-once flag and the cached values.
        /// </summary>
        private static void OnBackgroundCheck(object sender, DoWorkEventArgs e)
        {
            InitializeLicenseValues(true);
        }

        /// <summary>
        /// Fills the three hardware-id fields and _ContainerConfiguration. Without force, it first
        /// tries stored values: _ParamUtils split on backslashes gives the three ids, and
        /// _DispatcherUtils holds a Base64 UTF-16 string. Any exception, such as fewer than three
        /// parts or bad Base64, leaves loaded false. The flag is set before the work, so only
        /// forced calls repeat it.
        /// </summary>
        internal static void InitializeLicenseValues(bool force)
        {
            if (!m_FilterConfiguration || force)
            {
                m_FilterConfiguration = true;
                string directory = "";
                bool loaded = false;

                a2utw5sJdmV9gXsiby values = null;
                try
                {
                    directory = iKbefbWdxA(false);
                    rq1eTniFKF(ref values, null, directory);
                    zpieGlO0Zi(ref values, (typeof(R1yxkKZpBasGO7r3PE)), directory);
                    ubgevA1w0c(ref values, null, directory);
                    if (!force && values != null && values._ParamUtils != null && values._ParamUtils.Length > 0)
                    {
                        string[] parts = values._ParamUtils.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
                        orderConfiguration = parts[0].Trim();
                        tokenConfiguration = parts[1].Trim();
                        _RepositoryConfiguration = parts[2].Trim();
                        _ContainerConfiguration = Encoding.Unicode.GetString(Convert.FromBase64String(values._DispatcherUtils));
                        loaded = true;
                    }
                }
                catch
                {
                }
                // When sKdKZYHCG() equals m_ParserClass, the cached values are discarded even if
                // they loaded.
                if (sKdKZYHCG() == m_ParserClass) loaded = false;
                // Recomputing and writing back happens whenever the cache was not reused, which
                // includes every forced call.
                if (!loaded)
                {
                    orderConfiguration =
                        cZ8eXZsdQS(true, true, true, true, true, true, false);
                    tokenConfiguration =
                        GGYe2xf20n(true, true, true, true, true, true, false);
                    _RepositoryConfiguration =
                        l0ve1quevZ(true, true, true, true, true, true, false);
                    // _ContainerConfiguration takes the first non-empty of three fields, and keeps
                    // its current value if all three are empty.
                    if (_SchemaConfiguration != null &&
                        _SchemaConfiguration.Length > 0)
                    {
                        _ContainerConfiguration = _SchemaConfiguration;
                    }
                    else if (m_TagConfiguration != null &&
                        m_TagConfiguration.Length > 0)
                    {
                        _ContainerConfiguration = m_TagConfiguration;
                    }
                    else if (roleConfiguration != null &&
                        roleConfiguration.Length > 0)
                    {
                        _ContainerConfiguration = roleConfiguration;
                    }
                    if (values == null) values = new a2utw5sJdmV9gXsiby();
                    // The ids are joined with a lookup separator string, while the read path
                    // splits on backslashes and drops empty pieces, so the two must agree for the
                    // cache to reload.
                    values._ParamUtils = orderConfiguration + MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(490) + tokenConfiguration + MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(490) + _RepositoryConfiguration;
                    values._DispatcherUtils = Convert.ToBase64String(Encoding.Unicode.GetBytes(_ContainerConfiguration));
                    w08ewROOFj(ref values, typeof(R1yxkKZpBasGO7r3PE), false, directory);
                }
                // The lock and fieldConfiguration make sure the 500 ms timer and the
                // LicenseCheckFinishedHID subscription are created at most once. They are created
                // only after a non-forced run that reused cached values.
                lock (eventConfiguration)
                {
                    if (!force && loaded && !fieldConfiguration)
                    {
                        fieldConfiguration = true;
                        ojYpoct4LPoyOTmOVQ.m_ConnectionAuthentication = new Timer(new TimerCallback(ojYpoct4LPoyOTmOVQ.eUxZCR00uT), null, 500, 500);
                        IntelliLock.Licensing.EvaluationMonitor.LicenseCheckFinishedHID += new IntelliLock.Licensing.EvaluationMonitor.LicenseCheckFinishedEventHandler(OnLicenseCheckFinished);
                    }
                }
            }
        }

        /// <summary>
        /// Its body runs once: objectConfiguration is set and the handler unsubscribes itself.
        /// Removing a new delegate works because delegates to the same static method compare equal.
        /// </summary>
        private static void OnLicenseCheckFinished()
        {
            if (!objectConfiguration)
            {
                objectConfiguration = true;
                try
                {
                    IntelliLock.Licensing.EvaluationMonitor.LicenseCheckFinishedHID -= new IntelliLock.Licensing.EvaluationMonitor.LicenseCheckFinishedEventHandler(OnLicenseCheckFinished);
                }
                catch
                {
                }
            }
        }
        
        /// <summary>
        /// Checks the current hardware id against settings._GetterAuthentication, with all six out
        /// flags starting false. Off Windows the ids must match exactly, and the flags are
        /// all-or-nothing. On Windows the current id must be 29 characters, read as six 4-character
        /// groups at offsets 0, 5, 10, 15, 20 and 25; the characters between groups are not
        /// compared. The stored id must also reach 29 characters, or Substring throws to the
        /// caller.
        /// </summary>
        internal static bool MatchHardwareId(int tolerance, PPua9KxTNeWnH6mx5n settings, ref bool fieldMatched, ref bool eventMatched, ref bool bridgeMatched, ref bool filterMatched, ref bool objectMatched, ref bool recordMatched)
        {
            fieldMatched = false;
            eventMatched = false;
            bridgeMatched = false;
            filterMatched = false;
            objectMatched = false;
            recordMatched = false;
            string currentId =
                l0ve1quevZ(settings.m_FieldAuthentication, settings.m_EventAuthentication, settings.m_BridgeAuthentication, settings.filterAuthentication, settings.m_ObjectAuthentication, settings.recordAuthentication, true);
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                if (settings._GetterAuthentication == currentId)
                {
                    fieldMatched = true;
                    eventMatched = true;
                    bridgeMatched = true;
                    filterMatched = true;
                    objectMatched = true;
                    recordMatched = true;
                    return true;
                }
                else return false;
            }
            if (currentId.Length == 29)
            {
                int mismatches = 0;
                // Groups map to components as 0 object, 5 field, 10 event, 15 bridge, 20 filter
                // and 25 record. A differing group counts only when its component is enabled, but
                // each matched flag is set on equality regardless.
                if (settings.m_ObjectAuthentication &&
                    settings._GetterAuthentication.Substring(0, 4) != currentId.Substring(0, 4))
                    mismatches++;
                if (settings._GetterAuthentication.Substring(0, 4) == currentId.Substring(0, 4))
                    objectMatched = true;
                if (settings.m_FieldAuthentication &&
                    settings._GetterAuthentication.Substring(5, 4) != currentId.Substring(5, 4))
                    mismatches++;
                if (settings._GetterAuthentication.Substring(5, 4) == currentId.Substring(5, 4))
                    fieldMatched = true;
                // The event and filter groups also pass when Gxcy8sMTFw or Kc2yM0oee2 accepts the
                // stored group. That exemption applies to this first pass only.
                if (settings.m_EventAuthentication &&
                    settings._GetterAuthentication.Substring(10, 4) != currentId.Substring(10, 4) && !Gxcy8sMTFw(settings._GetterAuthentication.Substring(10, 4)))
                    mismatches++;
                if (settings._GetterAuthentication.Substring(10, 4) == currentId.Substring(10, 4))
                    eventMatched = true;
                else if (Gxcy8sMTFw(settings._GetterAuthentication.Substring(10, 4)))
                    eventMatched = true;
                if (settings.m_BridgeAuthentication &&
                    settings._GetterAuthentication.Substring(15, 4) != currentId.Substring(15, 4))
                    mismatches++;
                if (settings._GetterAuthentication.Substring(15, 4) == currentId.Substring(15, 4))
                    bridgeMatched = true;
                if (settings.filterAuthentication &&
                    settings._GetterAuthentication.Substring(20, 4) != currentId.Substring(20, 4) &&
                    !Kc2yM0oee2(settings._GetterAuthentication.Substring(20, 4)))
                    mismatches++;
                if (settings._GetterAuthentication.Substring(20, 4) == currentId.Substring(20, 4))
                    filterMatched = true;
                else if (Kc2yM0oee2(settings._GetterAuthentication.Substring(20, 4)))
                    filterMatched = true;
                if (settings.recordAuthentication &&
                    settings._GetterAuthentication.Substring(25, 4) != currentId.Substring(25, 4))
                    mismatches++;
                if (settings._GetterAuthentication.Substring(25, 4) == currentId.Substring(25, 4))
                    recordMatched = true;
                // When mismatches exceed exporterAuthentication, the count is redone against the
                // id from GGYe2xf20n, then cZ8eXZsdQS, and finally the stored override. These
                // retries change only the count, never the matched flags. A retry id that is not
                // 29 characters leaves the previous count in place.
                if ((settings.exporterAuthentication - mismatches) < 0)
                {
                    currentId = GGYe2xf20n(settings.m_FieldAuthentication, settings.m_EventAuthentication, settings.m_BridgeAuthentication, settings.filterAuthentication, settings.m_ObjectAuthentication, settings.recordAuthentication, true);
                    if (currentId.Length == 29)
                    {
                        mismatches = 0;
                        if (settings.m_ObjectAuthentication &&
                            settings._GetterAuthentication.Substring(0, 4) != currentId.Substring(0, 4))
                            mismatches++;
                        if (settings.m_FieldAuthentication &&
                            settings._GetterAuthentication.Substring(5, 4) != currentId.Substring(5, 4))
                            mismatches++;
                        if (settings.m_EventAuthentication &&
                            settings._GetterAuthentication.Substring(10, 4) != currentId.Substring(10, 4))
                            mismatches++;
                        if (settings.m_BridgeAuthentication &&
                            settings._GetterAuthentication.Substring(15, 4) != currentId.Substring(15, 4))
                            mismatches++;
                        if (settings.filterAuthentication &&
                            settings._GetterAuthentication.Substring(20, 4) != currentId.Substring(20, 4))
                            mismatches++;
                        if (settings.recordAuthentication &&
                            settings._GetterAuthentication.Substring(25, 4) != currentId.Substring(25, 4))
                            mismatches++;
                    }
                    if ((settings.exporterAuthentication - mismatches) < 0)
                    {
                        currentId = cZ8eXZsdQS(settings.m_FieldAuthentication, settings.m_EventAuthentication, settings.m_BridgeAuthentication, settings.filterAuthentication, settings.m_ObjectAuthentication, settings.recordAuthentication, true);
                        if (currentId.Length == 29)
                        {
                            mismatches = 0;
                            if (settings.m_ObjectAuthentication &&
                                settings._GetterAuthentication.Substring(0, 4) != currentId.Substring(0, 4))
                                mismatches++;
                            if (settings.m_FieldAuthentication &&
                                settings._GetterAuthentication.Substring(5, 4) != currentId.Substring(5, 4))
                                mismatches++;
                            if (settings.m_EventAuthentication &&
                                settings._GetterAuthentication.Substring(10, 4) != currentId.Substring(10, 4))
                                mismatches++;
                            if (settings.m_BridgeAuthentication &&
                                settings._GetterAuthentication.Substring(15, 4) != currentId.Substring(15, 4))
                                mismatches++;
                            if (settings.filterAuthentication &&
                                settings._GetterAuthentication.Substring(20, 4) != currentId.Substring(20, 4))
                                mismatches++;
                            if (settings.recordAuthentication &&
                                settings._GetterAuthentication.Substring(25, 4) != currentId.Substring(25, 4))
                                mismatches++;
                        }
                        if ((settings.exporterAuthentication - mismatches) < 0)
                        {
                            // An override equal to the stored id, and not the sentinel string,
                            // forgives every mismatch.
                            currentId = oS6e3bqWXk();
                            if (settings._GetterAuthentication == currentId && currentId != MFB93gyQDlJJFtLYO8.W1Xofmeh7kquCJUhOd.V4A8Uws69(430))
                                mismatches = 0;
                        }
                    }
                }
                // tolerance is a separate limit, checked after the retries. Example: with
                // exporterAuthentication 1, tolerance 2 and two enabled groups differing, 1 - 2 <
                // 0 so the retries run. If they still count 2, then 2 - 2 = 0 passes and true is
                // returned.
                if ((tolerance - mismatches) < 0)
                {
                    return false;
                }
            }
            else return false;
            return true;
        }
        #endregion
    }
}
