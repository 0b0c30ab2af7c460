/*
 * Enforces an evaluation usage limit and provides the RSA arithmetic used to verify license
 * signatures. Each Check call runs under a shared lock: it advances a usage counter and records
 * it. Once the limit is met, it sets the license status, saves that status to its storage
 * location, can show a message filled with the counts, and can disable the main window and end the
 * process. DispatchTable implements RSA on top of the DispatchCallback big integer, loading keys
 * from XML or RSAParameters. VerifySignature hashes data, applies the public exponent and checks
 * PKCS#1 type-1 padding, a fixed prefix and the hash.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Xml;
using System.IO;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Threading;
using System.Diagnostics;
using IntelliLock.Licensing;

namespace Licensing
{
    internal partial class HostLicenseProvider : LicenseProvider
    {
        private partial class AttributeWatcher
        {
            /// <summary>
            /// Its signature fits TimerCallback, and state is ignored. Every call counts one use.
            /// The shutdown path runs only when the counter has reached the limit and the
            /// cross-watcher condition below holds.
            /// </summary>
            internal void Check(object state)
            {
                // The shared lock keeps the read-increment-record sequence atomic across
                // concurrent calls, so two ticks cannot both read the same count.
                lock (HostLicenseProvider.paramHelper)
                {
                    predicateDispatcher._TestParameter++;
                    // The new count is posted before the usage record is written, so both see the
                    // same value.
                    EvaluationMonitor.CreateHelper().PostHelper(predicateDispatcher._TestParameter);
                    HostLicenseProvider.UpdateUsageRecord(ref predicateDispatcher, m_PrinterDispatcher, true, null);
                    // The limit check uses >=, so with a limit of 10 the tenth call already
                    // triggers it, and every later call triggers it again.
                    if (predicateDispatcher._TestParameter >= structDispatcher._RegistryParameter)
                    {
                        // The flag makes each watcher add to the shared counter only once, however
                        // many further ticks pass the limit.
                        if (!_AnnotationDispatcher)
                        {
                            m_PageDispatcher._ListenerDispatcher++;
                            _AnnotationDispatcher = true;
                        }
                        // When _ComparatorParameter is set, every expected participant must have
                        // reported (_ProccesorDispatcher <= _ListenerDispatcher). Otherwise a
                        // single report (_ListenerDispatcher > 0) is enough.
                        if (structDispatcher._ComparatorParameter && m_PageDispatcher._ProccesorDispatcher <= m_PageDispatcher._ListenerDispatcher || !structDispatcher._ComparatorParameter && m_PageDispatcher._ListenerDispatcher > 0)
                        {
                            // _EventParameter selects which status is reported: a reached limit or
                            // an expired evaluation.
                            if (structDispatcher != null && structDispatcher._EventParameter)
                            {
                                EvaluationMonitor.CreateHelper().LoginProperty(LicenseStatus.EvaluationLimitReached);
                            }
                            else
                            {
                                EvaluationMonitor.CreateHelper().LoginProperty(LicenseStatus.EvaluationExpired);
                            }
                            // The status just set is written back to whichever of the two storage
                            // locations is active. Any other location is left untouched.
                            if (EvaluationMonitor.CreateHelper().InitProperty() == LicenseLocation.HDD)
                            {
                                EvaluationMonitor.CreateHelper().CompareProperty(EvaluationMonitor.CreateHelper().DestroyProperty());
                            }
                            if (EvaluationMonitor.CreateHelper().InitProperty() == LicenseLocation.ExternalAssembly)
                            {
                                EvaluationMonitor.CreateHelper().FillProperty(EvaluationMonitor.CreateHelper().DestroyProperty());
                            }
                            // _EventDispatcher is disposed before any message or termination,
                            // whether or not a message is shown.
                            _EventDispatcher.Dispose();
                            if (structDispatcher._ProcessParameter)
                            {
                                // The remaining count is clamped at zero. For example, a limit of
                                // 10 with a count of 12 gives -2, which is shown as 0.
                                int remaining = structDispatcher._RegistryParameter - predicateDispatcher._TestParameter;
                                if (remaining < 0)
                                {
                                    remaining = 0;
                                }
                                // The three placeholder keys in the template are replaced, in
                                // order, by the used count, the limit and the remaining count.
                                string message = structDispatcher.serializerDispatcher;
                                message = message.Replace(HostLicenseProvider.ConfigKeys._IndexerParameter, predicateDispatcher._TestParameter.ToString());
                                message = message.Replace(HostLicenseProvider.ConfigKeys.m_ListParameter, structDispatcher._RegistryParameter.ToString());
                                message = message.Replace(HostLicenseProvider.ConfigKeys._ClientParameter, remaining.ToString());
                                if (structDispatcher._ValueParameter)
                                {
                                    if (HostLicenseProvider.m_SpecificationHelper)
                                    {
                                        // A reminder timer fires after _ParserHelper milliseconds
                                        // and then every 30000 ms. The static field keeps a
                                        // reference to the Timer.
                                        HostLicenseProvider.ReminderTimer.m_ServiceDispatcher = new Timer(new TimerCallback(new HostLicenseProvider.ReminderTimer().OnReminderTick), null, HostLicenseProvider._ParserHelper, 30000);
                                    }
                                    // Disabling the main window is attempted only on Windows. Any
                                    // failure is swallowed so that the message is still shown.
                                    try
                                    {
                                        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                                        {
                                            HostLicenseProvider.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                                HostLicenseProvider.ShowMessage(message);
                            }
                            // LicenseExpiredCall runs whether or not a message was shown.
                            EvaluationMonitor.LicenseExpiredCall();
                            if (structDispatcher._ValueParameter)
                            {
                                // TerminateProcess is called with exit code 1. The method returns
                                // whether the call succeeds or throws.
                                try
                                {
                                    HostLicenseProvider.TerminateProcess(HostLicenseProvider.GetCurrentProcess(), 1);
                                    return;
                                }
                                catch
                                {
                                    return;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The attribute ties this class to HostLicenseProvider. Creating an instance runs license
        /// validation immediately.
        /// </summary>
        [LicenseProvider(typeof(HostLicenseProvider))]
        private class LicenseValidator
        {
            /// <summary>
            /// LicenseManager.Validate throws LicenseException when no valid license can be
            /// granted, so the constructor fails in that case.
            /// </summary>
            private void VerifyLicense()
            {
                LicenseManager.Validate(typeof(HostLicenseProvider));
            }
            public LicenseValidator()
            {
                VerifyLicense();
            }
        }

        /// <summary>
        /// A minimal License that carries an owner object and a key string. It holds no resources.
        /// </summary>
        internal class LicenseHandle : License
        {
            private object m_CustomerDispatcher;
            private string _ConsumerDispatcher;
            /// <summary>
            /// Nothing in this class assigns _ProxyDispatcher.
            /// </summary>
            internal object _ProxyDispatcher;

            /// <summary>
            /// The owner and key are stored as given. Null is not checked.
            /// </summary>
            public LicenseHandle(object owner, string key)
            {
                m_CustomerDispatcher = owner;
                _ConsumerDispatcher = key;
            }

            public override string LicenseKey
            {
                get { return _ConsumerDispatcher; }
            }

            /// <summary>
            /// There is nothing to release, so Dispose is empty.
            /// </summary>
            public override void Dispose()
            {
            }
        }

        // RSA key structure
        internal class DispatchTable : RSA
        {
            /// <summary>
            /// Every input block to ApplyPublicKey and ApplyPrivateKey must be exactly this many
            /// bytes. The default of 256 bytes corresponds to a 2048-bit key.
            /// </summary>
            internal int strategyDispatcher; // Modulus size in bytes
            internal DispatchCallback stateDispatcher; // Modulus
            internal DispatchCallback _MapDispatcher; // Exponent
            internal DispatchCallback wrapperDispatcher; // P
            internal DispatchCallback procDispatcher; // Q
            internal DispatchCallback m_PropertySerializer; // Dp
            internal DispatchCallback m_HelperSerializer; // Dq
            internal DispatchCallback m_ParameterSerializer; // Inv
            internal DispatchCallback m_DispatcherSerializer; // private exponent

            public DispatchTable()
            {
                strategyDispatcher = 256;
            }
            /// <summary>
            /// The size is given in bits and stored in bytes. For example, 1024 gives 128. Any
            /// remainder from a size that is not a multiple of 8 is dropped.
            /// </summary>
            public DispatchTable(int RealKeySize)
            {
                strategyDispatcher = RealKeySize / 8;
            }

            /// <summary>
            /// Parses RSA key XML in which each recognised element holds a Base64 big-endian
            /// number. Element names are matched without regard to case.
            /// </summary>
            public override void FromXmlString(string xmlString)
            {
                XmlTextReader xr = new XmlTextReader(new StringReader(xmlString));
                // DTD processing is prohibited, so a document that declares a DTD is rejected.
                xr.DtdProcessing = DtdProcessing.Prohibit;
                m_DispatcherSerializer = null;
                // All components are cleared first, so any element missing from the XML stays null
                // instead of keeping an earlier key's value.
                stateDispatcher = _MapDispatcher = wrapperDispatcher = procDispatcher = m_PropertySerializer = m_HelperSerializer = m_ParameterSerializer = null;
                while (true)
                {
                    XmlNodeType xnt = xr.MoveToContent();
                    switch (xnt)
                    {
                        // XmlNodeType.None means the end of the input was reached, which is the
                        // only normal exit from the loop.
                        case XmlNodeType.None:
                            return;
                        case XmlNodeType.Element:
                            string name = xr.Name;
                            if (ReadBigNumberElement(xr, name, ResourceStrings.CryptoUtilities.GetString(11314), ref stateDispatcher)) continue;
                            if (ReadBigNumberElement(xr, name, ResourceStrings.CryptoUtilities.GetString(11332), ref _MapDispatcher)) continue;
                            if (ReadBigNumberElement(xr, name, ResourceStrings.CryptoUtilities.GetString(11352), ref wrapperDispatcher)) continue;
                            if (ReadBigNumberElement(xr, name, ResourceStrings.CryptoUtilities.GetString(11358), ref procDispatcher)) continue;
                            if (ReadBigNumberElement(xr, name, ResourceStrings.CryptoUtilities.GetString(11364), ref m_PropertySerializer)) continue;
                            if (ReadBigNumberElement(xr, name, ResourceStrings.CryptoUtilities.GetString(11372), ref m_HelperSerializer)) continue;
                            if (ReadBigNumberElement(xr, name, ResourceStrings.CryptoUtilities.GetString(11380), ref m_ParameterSerializer)) continue;
                            if (ReadBigNumberElement(xr, name, ResourceStrings.CryptoUtilities.GetString(3192), ref m_DispatcherSerializer)) continue;
                            // For an unmatched element, such as the enclosing root, ReadString
                            // moves past its direct text. This lets the loop reach child elements
                            // and skip unknown ones.
                            xr.ReadString();
                            continue;
                        case XmlNodeType.EndElement:
                            xr.ReadEndElement();
                            continue;
                        default:
                            // Any node that MoveToContent leaves in place other than an element,
                            // end element or end of input is treated as malformed.
                            throw new ArgumentException();
                    }
                }
            }

            /// <summary>
            /// Modulus and Exponent are required, and the other parts are optional.
            /// strategyDispatcher is not changed, so the imported modulus must match the byte size
            /// set by the constructor.
            /// </summary>
            public override void ImportParameters(RSAParameters paras)
            {
                stateDispatcher = new DispatchCallback(paras.Modulus);
                _MapDispatcher = new DispatchCallback(paras.Exponent);
                wrapperDispatcher = paras.P != null ? new DispatchCallback(paras.P) : null;
                procDispatcher = paras.Q != null ? new DispatchCallback(paras.Q) : null;
                m_PropertySerializer = paras.DP != null ? new DispatchCallback(paras.DP) : null;
                m_HelperSerializer = paras.DQ != null ? new DispatchCallback(paras.DQ) : null;
                m_ParameterSerializer = paras.InverseQ != null ? new DispatchCallback(paras.InverseQ) : null;
                m_DispatcherSerializer = paras.D != null ? new DispatchCallback(paras.D) : null;
            }

            /// <summary>
            /// With includePrivate set, all six private components must be present. A missing one
            /// makes GetBytes be called on null.
            /// </summary>
            public override RSAParameters ExportParameters(bool includePrivate)
            {
                RSAParameters p = new RSAParameters();
                p.Modulus = stateDispatcher.GetBytes();
                p.Exponent = _MapDispatcher.GetBytes();
                if (includePrivate)
                {
                    p.P = wrapperDispatcher.GetBytes();
                    p.Q = procDispatcher.GetBytes();
                    p.DP = m_PropertySerializer.GetBytes();
                    p.DQ = m_HelperSerializer.GetBytes();
                    p.InverseQ = m_ParameterSerializer.GetBytes();
                    p.D = m_DispatcherSerializer.GetBytes();
                }
                return p;
            }

            // Encrypts given block with public key = (_MapDispatcher, modulus)
            public byte[] ApplyPublicKey(byte[] plain)
            {
                // The block must be exactly the key byte length. Shorter inputs are not padded
                // here.
                if (plain.Length != strategyDispatcher)
                {
                    throw new ArgumentException(ResourceStrings.CryptoUtilities.GetString(11400));
                }
                if ((object)stateDispatcher == null)
                {
                    throw new ArgumentException(ResourceStrings.CryptoUtilities.GetString(11472));
                }
                DispatchCallback x = new DispatchCallback(plain);
                // The input, read as a big-endian number, must be below the modulus, or the
                // modular result would not match it.
                if (x >= stateDispatcher)
                {
                    throw new ArgumentException(ResourceStrings.CryptoUtilities.GetString(11498));
                }
                byte[] ret = x.ModPow(_MapDispatcher, stateDispatcher).GetBytes();
                // GetBytes may return fewer bytes than the key length when the result has leading
                // zero bytes. For example, a 255-byte result for a 256-byte key gets one zero
                // prepended.
                return PadToLength(ret, strategyDispatcher);
            }

            // Decrypts given block with private key = (m_DispatcherSerializer, modulus)
            public byte[] ApplyPrivateKey(byte[] cipher)
            {
                if (cipher.Length != strategyDispatcher)
                {
                    throw new ArgumentException(ResourceStrings.CryptoUtilities.GetString(11400));
                }
                // This needs the private exponent. Only the modulus and that exponent are used;
                // the P, Q and CRT parts are not.
                if ((object)m_DispatcherSerializer == null)
                {
                    throw new ArgumentException(ResourceStrings.CryptoUtilities.GetString(11544));
                }
                DispatchCallback x = new DispatchCallback(cipher);
                if (x >= stateDispatcher)
                {
                    throw new ArgumentException(ResourceStrings.CryptoUtilities.GetString(11498));
                }
                byte[] ret = x.ModPow(m_DispatcherSerializer, stateDispatcher).GetBytes();
                return PadToLength(ret, strategyDispatcher);
            }

            /// <summary>
            /// Applies the public exponent to the signature and checks the recovered block byte by
            /// byte. A wrong length returns false instead of throwing.
            /// </summary>
            public bool VerifyDigest(byte[] hashValue, byte[] signature)
            {
                /*
                Standard PKCS#1 padding format:
                00 || 01 || PS || 00 || D
                (PS is padding filled with FF, D is message digest)
                */
                if (signature.Length != strategyDispatcher) return false;
                byte[] paddedSignature = ApplyPublicKey(signature);
                if (paddedSignature[0] != 0x00 || paddedSignature[1] != 0x01) return false;
                int n = paddedSignature.Length;
                // The scan starts after the two header bytes and accepts 0xFF bytes until the
                // first 0x00 separator. Any other byte ends the scan with failure.
                for (int i = 2; i < n - 1; i++)
                {
                    byte pad = paddedSignature[i];
                    if (pad == 0x00)
                    {
                        i++;
                        // After the separator, exactly 34 bytes must remain: 18 compared with
                        // _ProcessDispatcher and 16 compared with hashValue. For a 256-byte block,
                        // the separator must sit at index 221, so i becomes 222 and 256 - 222 =
                        // 34.
                        if (n - i == 16 + 18)
                        {
                            // The byte 13 positions after the separator must be 5. It is then
                            // zeroed in the recovered block, so the prefix comparison treats that
                            // position as zero.
                            if (paddedSignature[i + 13] != 5) return false;
                            paddedSignature[i + 13] = 0;
                            if (!BytesEqual(paddedSignature, i, _ProcessDispatcher, 0, 18)) return false;
                            return BytesEqual(paddedSignature, i + 18, hashValue, 0, 16);
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else if (pad != 0xFF)
                    {
                        break;
                    }
                }
                // failure if no 0x00 separator was found or a padding byte isn't 0xFF
                return false;
            }

            /// <summary>
            /// The data is hashed with ResourceStrings.CryptoUtilities.ComputeHash, and the
            /// signature is then checked against that digest.
            /// </summary>
            public bool VerifySignature(byte[] data, byte[] signiture)
            {
                byte[] j = ResourceStrings.CryptoUtilities.ComputeHash(data);
                return this.VerifyDigest(j, signiture);
            }

            /// <summary>
            /// These are raw RSA operations with no padding. They only forward to the
            /// exponentiation methods.
            /// </summary>
            public override byte[] EncryptValue(byte[] rgb)
            {
                return ApplyPublicKey(rgb);
            }
            public override byte[] DecryptValue(byte[] rgb)
            {
                return ApplyPrivateKey(rgb);
            }
            public override string KeyExchangeAlgorithm
            {
                get { return ResourceStrings.CryptoUtilities.GetString(11586); }
            }
            public override string SignatureAlgorithm
            {
                get { return ResourceStrings.CryptoUtilities.GetString(11620); }
            }
            public override int KeySize
            {
                get { return strategyDispatcher * 8; }
                // The key size is fixed by the constructor, so any attempt to set it throws.
                set { throw new System.ArgumentException(); }
            }

            internal static byte[] _ProcessDispatcher = { 0x30, 0x20, 0x30, 0x0C, 0x06, 0x08, 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x02, 0x00, 0x05, 0x00, 0x04, 0x10 };

            /// <summary>
            /// Drops the references to all key components. Using the key afterwards fails on null
            /// numbers.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                _MapDispatcher = wrapperDispatcher = procDispatcher = m_PropertySerializer = m_HelperSerializer = m_ParameterSerializer = m_DispatcherSerializer = stateDispatcher = null;
            }

            /// <summary>
            /// Compares n bytes starting at ai in a and at bi in b, and returns false at the first
            /// difference. Callers must keep both ranges inside the arrays.
            /// </summary>
            private bool BytesEqual(byte[] a, int ai, byte[] b, int bi, int n)
            {
                for (int i = 0; i < n; i++)
                {
                    if (a[i + ai] != b[i + bi])
                    {
                        return false;
                    }
                }
                return true;
            }

            /// <summary>
            /// Left-pads src with zero bytes up to size. When src is already that long or longer,
            /// the same array is returned, not a copy.
            /// </summary>
            internal byte[] PadToLength(byte[] src, int size)
            {
                int len = src.Length;
                if (len >= size)
                {
                    return src;
                }
                byte[] dest = new byte[size];
                int diff = size - len;
                for (int i = 0; i < diff; i++)
                {
                    dest[i] = 0;
                }
                Array.Copy(src, 0, dest, diff, len);
                return dest;
            }

            /// <summary>
            /// Returns false without moving the reader when the name differs. When it matches, the
            /// element text is read as Base64 and replaces the referenced number.
            /// </summary>
            private bool ReadBigNumberElement(XmlReader xr, string elementName, string expectedName, ref DispatchCallback big)
            {
                if (string.Compare(elementName, expectedName, true) != 0)
                {
                    return false;
                }
                DispatchCallback p = new DispatchCallback(Convert.FromBase64String(xr.ReadString()));
                big = p;
                return true;
            }
        }

        // big int
        internal partial class DispatchCallback
        {
            /// <summary>
            /// The count of words in use, which can be less than the array length.
            /// </summary>
            private uint _SerializerSerializer;
            /// <summary>
            /// Magnitude words, with the least significant word first.
            /// </summary>
            private uint[] _MethodSerializer;
            /// <summary>
            /// Allocates length zero words and marks them all as in use. The sign argument is not
            /// stored.
            /// </summary>
            public DispatchCallback(SeedKind fRealSignMode, uint length)
            {
                _SerializerSerializer = 1;
                _MethodSerializer = new uint[length];
                _SerializerSerializer = length;
            }
            public DispatchCallback(DispatchCallback h)
            {
                _SerializerSerializer = 1;
                _MethodSerializer = (uint[])h._MethodSerializer.Clone();
                _SerializerSerializer = h._SerializerSerializer;
            }
            /// <summary>
            /// Copies h's used words into a new array of the given length, so length must be at
            /// least h's used length.
            /// </summary>
            public DispatchCallback(DispatchCallback h, uint length)
            {
                _SerializerSerializer = 1;
                _MethodSerializer = new uint[length];
                for (uint i = 0; i < h._SerializerSerializer; i++)
                {
                    _MethodSerializer[i] = h._MethodSerializer[i];
                }
                _SerializerSerializer = h._SerializerSerializer;
            }
            /// <summary>
            /// Reads big-endian bytes into little-endian words. For example, 01 02 03 04 05 gives
            /// two words: 0x02030405 from the last four bytes and 0x00000001 from the leading byte.
            /// </summary>
            public DispatchCallback(byte[] data)
            {
                _SerializerSerializer = 1;
                _SerializerSerializer = (uint)(data.Length >> 2);
                int remainder = data.Length & 0x3;
                if (remainder != 0) _SerializerSerializer++;
                _MethodSerializer = new uint[_SerializerSerializer];
                int j = data.Length - 1;
                int k = 0;
                // Full words are taken from the end of the array, four bytes at a time. The
                // leftover one to three leading bytes go into the top word below.
                while (j >= 3)
                {
                    _MethodSerializer[k] = (uint)data[j - 3] << 24 | (uint)data[j - 2] << 16 | (uint)data[j - 1] << 8 | data[j];
                    j -= 4;
                    k++;
                }
                switch (remainder)
                {
                    case 1:
                        _MethodSerializer[_SerializerSerializer - 1] = data[0];
                        break;
                    case 2:
                        _MethodSerializer[_SerializerSerializer - 1] = (uint)data[0] << 8 | data[1];
                        break;
                    case 3:
                        _MethodSerializer[_SerializerSerializer - 1] = (uint)data[0] << 16 | (uint)data[1] << 8 | data[2];
                        break;
                    default:
                        break;
                }
                Normalize();
            }
            public DispatchCallback(uint ui)
            {
                _SerializerSerializer = 1;
                _MethodSerializer = new uint[] { ui };
            }
            /// <summary>
            /// The low 32 bits go in the first word and the high 32 bits in the second. Normalize
            /// is called afterwards.
            /// </summary>
            public DispatchCallback(ulong ul)
            {
                _SerializerSerializer = 1;
                _MethodSerializer = new uint[] { (uint)ul, (uint)(ul >> 32) };
                _SerializerSerializer = 2;
                Normalize();
            }
            public static implicit operator DispatchCallback(uint ui)
            {
                return new DispatchCallback(ui);
            }
            /// <summary>
            /// Only non-negative ints convert. A negative value throws instead of wrapping.
            /// </summary>
            public static implicit operator DispatchCallback(int value)
            {
                if (value < 0) throw new ArgumentOutOfRangeException(ResourceStrings.CryptoUtilities.GetString(11708));
                return new DispatchCallback((uint)value);
            }
            public static implicit operator DispatchCallback(ulong ul)
            {
                return new DispatchCallback(ul);
            }
            /// <summary>
            /// A zero operand returns a copy of the other operand, so the result never shares
            /// storage with an input.
            /// </summary>
            public static DispatchCallback operator +(DispatchCallback a, DispatchCallback b)
            {
                if (a == 0u) return new DispatchCallback(b);
                if (b == 0u) return new DispatchCallback(a);
                return BigNumberMath.Add(a, b);
            }
            /// <summary>
            /// Only non-negative results are allowed. Subtracting a larger value, including from
            /// zero, throws ArithmeticException, and equal operands give zero.
            /// </summary>
            public static DispatchCallback operator -(DispatchCallback a, DispatchCallback b)
            {
                if (b == 0u) return new DispatchCallback(a);
                if (a == 0u) throw new ArithmeticException();
                switch (BigNumberMath.Compare(a, b))
                {
                    case SeedKind.Zero:
                        return 0;
                    case SeedKind.Positive:
                        return BigNumberMath.Subtract(a, b);
                    case SeedKind.Negative:
                        throw new ArithmeticException();
                    default:
                        throw new System.Exception();
                }
            }
            /// <summary>
            /// For a negative divisor, the remainder by its absolute value is computed and then
            /// negated.
            /// </summary>
            public static int operator %(DispatchCallback a, int b)
            {
                if (b > 0)
                {
                    return (int)BigNumberMath.RemainderByUInt(a, (uint)b);
                }
                return -(int)BigNumberMath.RemainderByUInt(a, (uint)(-b));
            }
            public static uint operator %(DispatchCallback a, uint b)
            {
                return BigNumberMath.RemainderByUInt(a, b);
            }
            public static DispatchCallback operator %(DispatchCallback a, DispatchCallback b)
            {
                // DivRem returns a two-element array of quotient and remainder. This takes the
                // remainder, and the / operator takes the quotient.
                return BigNumberMath.DivRem(a, b)[1];
            }
            /// <summary>
            /// Only positive divisors are accepted. Zero and negatives throw ArithmeticException.
            /// </summary>
            public static DispatchCallback operator /(DispatchCallback a, int b)
            {
                if (b > 0)
                {
                    return BigNumberMath.DivideByUInt(a, (uint)b);
                }
                else
                {
                    throw new ArithmeticException();
                }
            }
            public static DispatchCallback operator /(DispatchCallback a, DispatchCallback b)
            {
                return BigNumberMath.DivRem(a, b)[0];
            }
            public static DispatchCallback operator *(DispatchCallback a, DispatchCallback b)
            {
                if (a == 0u || b == 0u) return 0;
                if (a._MethodSerializer.Length < a._SerializerSerializer)
                {
                    throw new System.IndexOutOfRangeException(ResourceStrings.CryptoUtilities.GetString(11722));
                }
                if (b._MethodSerializer.Length < b._SerializerSerializer)
                {
                    throw new System.IndexOutOfRangeException(ResourceStrings.CryptoUtilities.GetString(11758));
                }
                // The product needs at most the sum of the operands' used word counts. For
                // example, 2 words times 3 words fits in 5 words.
                DispatchCallback p = new DispatchCallback(SeedKind.Positive, a._SerializerSerializer + b._SerializerSerializer);
                // MultiplyAddUnsigned accumulates the product into p's zero-filled words starting
                // at index 0.
                BigNumberMath.MultiplyAddUnsigned(a._MethodSerializer, 0, a._SerializerSerializer, b._MethodSerializer, 0, b._SerializerSerializer, p._MethodSerializer, 0);
                p.Normalize();
                return p;
            }
            /// <summary>
            /// A negative multiplier throws, 0 gives zero, and 1 gives a copy. Any other value goes
            /// to MultiplyByUInt.
            /// </summary>
            public static DispatchCallback operator *(DispatchCallback a, int b)
            {
                if (b < 0)
                {
                    throw new ArithmeticException();
                }
                else if (b == 0)
                {
                    return 0;
                }
                else if (b == 1)
                {
                    return new DispatchCallback(a);
                }
                return BigNumberMath.MultiplyByUInt(a, (uint)b);
            }
            public static DispatchCallback operator <<(DispatchCallback bi, int shiftVal)
            {
                return BigNumberMath.ShiftLeft(bi, shiftVal);
            }
        }
    }
}
