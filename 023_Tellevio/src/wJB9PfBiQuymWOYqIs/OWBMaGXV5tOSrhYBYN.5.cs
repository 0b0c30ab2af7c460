/*
 * Wraps native Windows registry key handles so callers can open, create, read and write string
 * values, and holds two in-memory records. The y9vuPUhw12YVMofZ0e wrapper keeps its handle in
 * specificationProxy and adds _BridgeProxy to every access mask it requests. Its open, create and
 * value methods return null or do nothing when the platform is not Windows or the handle has
 * already been cleared by Close. kKB9PAxQLfq7vTgbqR turns twelve fields into key/value text,
 * encrypts it in CBC mode and Base64-encodes it, and TryLoad reverses those steps to fill the same
 * fields by key. UL74ma5H5OqpklK08X sets many defaults in its constructor and can check a
 * signature over a length-prefixed byte block.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using VahtKfGsUfT5ndRneX;
using XrqtK1aQWex0cK0yTR;

namespace wJB9PfBiQuymWOYqIs
{
    internal partial class OWBMaGXV5tOSrhYBYN : LicenseProvider
    {
        internal sealed partial class y9vuPUhw12YVMofZ0e : IDisposable
        {
            [SpecialName]
            internal static y9vuPUhw12YVMofZ0e GetDefaultRoot()
            {
                // m_Exporter and 0 go to YFyBItmGQi, which returns the wrapper for that root, so
                // the root handle value lives in a field rather than a literal.
                return YFyBItmGQi(m_Exporter, 0);
            }

            [SpecialName]
            internal static y9vuPUhw12YVMofZ0e GetUsersRoot()
            {
                // 2147483651U is 0x80000003 in hex; it is passed with 0 to YFyBItmGQi the same way
                // GetDefaultRoot passes its field.
                return YFyBItmGQi(2147483651U, 0);
            }

            [SpecialName]
            internal static y9vuPUhw12YVMofZ0e GetLocalMachineRoot()
            {
                // 2147483650U is 0x80000002 in hex, one below the value used by GetUsersRoot.
                return YFyBItmGQi(2147483650U, 0);
            }

            /// <summary>
            /// The caller owns the returned wrapper and should dispose it, because it is built with
            /// the ownership flag set and Close releases only owned handles. A failed open returns
            /// null rather than throwing, so every caller must check for null.
            /// </summary>
            internal y9vuPUhw12YVMofZ0e OpenSubKey(string name, bool writable = false)
            {
                // Check whether the runtime platform is Windows NT and the key is open
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows) == false ||
                    this.specificationProxy == UIntPtr.Zero)
                {
                    return null;
                }

                // These are access masks. OR-ing KEY_READ with KEY_WRITE gives 0x20019 | 0x20006 =
                // 0x2001F, the same mask CreateSubKey uses as KEY_READ_WRITE.
                const int KEY_READ  = 0x20019;
                const int KEY_WRITE = 0x20006;

                // Create the access options to request when opening the key
                int options =
                    KEY_READ |
                    this._BridgeProxy;

                // Include write access when the key is to be written
                if ( writable )
                {
                    // Write access is only added on request, so a key opened with the default
                    // writable = false can be read but not changed through the returned wrapper.
                    options |= KEY_WRITE;
                }

                // Create a handle in the parent UIntPtr instance
                UIntPtr subKeyUIntPtr;
                // Only a return code of 0 counts as success. The child wrapper is given the
                // parent's _BridgeProxy, so the extra access bits carry down to every subkey
                // opened from it.
                uint retCode = Gh6BmL2IHb((UIntPtr)this.specificationProxy, name, 0, options, out subKeyUIntPtr);

                // Check whether the key was opened successfully
                return (retCode == 0) ?
                    new y9vuPUhw12YVMofZ0e(subKeyUIntPtr, this._BridgeProxy, true) :
                    null;
            }

            /// <summary>
            /// Opens the subkey if it exists or creates it if it does not, always with read and
            /// write access plus _BridgeProxy. A non-zero result gives null instead of an
            /// exception.
            /// </summary>
            internal y9vuPUhw12YVMofZ0e CreateSubKey(string name)
            {
                // Check whether the runtime platform is Windows NT and the key is open
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows) == false ||
                    this.specificationProxy == UIntPtr.Zero)
                {
                    return null;
                }

                const int KEY_READ_WRITE = 0x2001F;
                const uint REG_OPTION_NON_VOLATILE = 0;

                // Create a handle in the parent UIntPtr instance
                UIntPtr subKeyUIntPtr;
                // dispo receives whether the key was created or opened, but it is not returned, so
                // callers cannot tell the two cases apart.
                uint dispo;
                int result = JanBhdsy2M(
                    (UIntPtr)this.specificationProxy, // Previously opened UIntPtr
                    name,                             // The subkey to be opened
                    0,                                // Reserved
                    null,                             // The class of the subkey to be opened
                    REG_OPTION_NON_VOLATILE,          // Open the key as not volatile
                    KEY_READ_WRITE | this._BridgeProxy, // The desired acccess rights
                    IntPtr.Zero,                      // Leave security attributes at default
                    out subKeyUIntPtr,                // Originating UIntPtr instance
                    out dispo                         // Will the key be created or opened?
                );

                // Check whether the key was opened successfully
                return (result == 0) ? new y9vuPUhw12YVMofZ0e(subKeyUIntPtr, this._BridgeProxy, true) : null;
            }

            /// <summary>
            /// Reads the value in two phases: a size-only query with no buffer, then a query into a
            /// buffer of that size. The second query is retried while the native call reports
            /// ERROR_MORE_DATA, which happens if the value grows between calls. A value that is
            /// missing, not REG_SZ, or does not fit gives null; only the checked size conversion
            /// can throw.
            /// </summary>
            internal string GetStringValue(string name)
            {
                // Check whether the runtime platform is Windows NT and the key is open
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows) == false ||
                    this.specificationProxy == UIntPtr.Zero)
                {
                    return null;
                }

                const uint REG_SZ = 1;
                const int ERROR_MORE_DATA = 234;
                int retCode;

                // The pointer starts at zero so the finally block can tell whether there is
                // anything to free.
                IntPtr blockPtr = IntPtr.Zero;
                uint type, blockSize, previousBlockSize;
                try
                {
                    // Passing a zero size with no buffer makes the first call report the byte
                    // count it needs.
                    blockSize = 0;

                    // Check whether the value exists and possibly get the required buffer size
                    retCode = PdQBrf58K1(
                        (UIntPtr)this.specificationProxy, // Previously opened UIntPtr
                        name,                             // Tye name of the value to be queried
                        IntPtr.Zero,                      // Reserved
                        out type,                         // The type of the value
                        IntPtr.Zero,                      // No buffer--check existence only
                        ref blockSize                     // Receives the required buffer size
                    );

                    // Check whether the value exists and return null if not
                    if (retCode != 0 || type != REG_SZ) return null;

                    // Each pass allocates the size written back by the previous query. For
                    // example, if a 10-byte value grows to 14 bytes, the ERROR_MORE_DATA pass sets
                    // blockSize to 14 and the next pass allocates 14 bytes.
                    while (true)
                    {
                        // Allocate a block of global storage
                        previousBlockSize = blockSize;
                        // Math.Max(…, 2) keeps the allocation non-zero when an empty value reports
                        // a size of 0. The checked cast throws OverflowException instead of
                        // wrapping if the size exceeds int.MaxValue.
                        blockPtr = Marshal.AllocHGlobal(checked((int)Math.Max(previousBlockSize, 2)));

                        // Get the actual value of the value into the allocated buffer
                        retCode = PdQBrf58K1(
                            (UIntPtr)this.specificationProxy, // Previously opened UIntPtr
                            name,                             // Tye name of the value to be queried
                            IntPtr.Zero,                      // Reserved
                            out type,                         // The type of the value
                            blockPtr,                         // The buffer to receive the value data
                            ref blockSize                     // Receives the required buffer size
                        );

                        // Give the buffer lengthening another go if it told us it was too small
                        if (retCode != ERROR_MORE_DATA || type != REG_SZ)
                        {
                            // The loop also stops if the type changed to something other than
                            // REG_SZ between calls; the check after the loop then turns that into
                            // null.
                            break;
                        }

                        // The pointer is zeroed right after freeing, so the finally block cannot
                        // free it twice if the next AllocHGlobal throws.
                        Marshal.FreeHGlobal(blockPtr);
                        blockPtr = IntPtr.Zero;
                    }

                    // Check whether the get succeeded and the value fits the buffer
                    if (retCode != 0 || type != REG_SZ || blockSize > previousBlockSize)
                    {
                        // Success also requires blockSize to be no larger than the buffer just
                        // allocated. The byte count is halved to get UTF-16 characters, and
                        // trailing NULs are trimmed: an 8-byte value holding "abc" plus its
                        // terminator becomes 4 characters "abc\0", then "abc".
                        return null;
                    }

                    // Marshal the value into a string
                    return Marshal.PtrToStringUni(blockPtr, (int)(blockSize / 2)).TrimEnd('\0');
                }
                finally
                {
                    // Free the global buffer if it  has been allocated
                    if (blockPtr != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(blockPtr);
                    }
                }
            }

            /// <summary>
            /// Unlike the other members, this method throws a Win32Exception on a non-zero native
            /// result. It still returns silently when the platform is not Windows or the key is
            /// closed.
            /// </summary>
            internal void SetStringValue(string name, string value)
            {
                // Check whether the runtime platform is Windows NT and the key is open
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows) == false ||
                    this.specificationProxy == UIntPtr.Zero)
                {
                    return;
                }

                const uint REG_SZ = 1;

                // Marshal the string value to be added into a memory block
                IntPtr pValue = Marshal.StringToHGlobalUni(value);
                // The length passed to the native call is (Length + 1) * 2 bytes, which covers the
                // terminating NUL that StringToHGlobalUni appends. For "abc" that is (3 + 1) * 2 =
                // 8 bytes.
                try
                {
                    // Add the value to the currently open registry key
                    int retCode = mM2Bx0ESib(
                        (UIntPtr)this.specificationProxy, // Previously opened UIntPtr
                        name,                             // Type name of value to be set
                        0,                                // Reserved; must be zero
                        REG_SZ,                           // Type of the value
                        pValue,                           // A pointer to the value
                        checked((uint)((value.Length + 1) * 2)) // The length of the value
                    );

                    // Check whether setting the value succeeded
                    if (retCode != 0)
                    {
                        // The native return code is wrapped directly, so the exception's message
                        // comes from the system text for that code.
                        throw new Win32Exception(retCode);
                    }
                }
                finally
                {
                    // Free the global buffer that was used to marshal the value to be added
                    Marshal.FreeHGlobal(pValue);
                }
            }

            /// <summary>
            /// Close can be called any number of times. After the first call the handle is zero, so
            /// later calls skip straight past the release.
            /// </summary>
            public void Close()
            {
                // Non-owned handles are only detached: specificationProxy is zeroed without
                // calling the native close, so that handle stays open for whoever owns it.
                if (this.specificationProxy != UIntPtr.Zero)
                {
                    // Check whether this instance owns the handle (only opened keys are owned)
                    if (this._PredicateProxy)
                    {
                        // Check whether the runtime platform is Windows NT before invoking
                        // the registry function
                        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                        {
                            FGXB5lIZfU((UIntPtr)this.specificationProxy);
                        }
                    }

                    // Clearing the handle makes every open, create and value method take its
                    // early-return path from now on.
                    this.specificationProxy = UIntPtr.Zero;
                }
            }

            /// <summary>
            /// The same release path is shared by Dispose, Close and the finalizer, so ownership is
            /// checked in one place.
            /// </summary>
            public void Dispose()
            {
                this.Close();
                // The handle has already been released here, so the finalizer is suppressed to
                // avoid a second, pointless Close.
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Releases the handle when Dispose was never called. It relies on Close calling the
            /// native function only for owned, non-zero handles.
            /// </summary>
            ~y9vuPUhw12YVMofZ0e()
            {
                this.Close();
            }
        }

        internal class kKB9PAxQLfq7vTgbqR
        {
            /// <summary>
            /// The three DateTime fields round-trip only to minute precision. AppendValue writes
            /// year through minute, and ParseDate builds the value with 0 seconds.
            /// </summary>
            internal DateTime m_ExceptionProxy;

            internal DateTime connectionProxy;

            internal DateTime _QueueProxy;

            internal int _PrototypeProxy;

            internal int watcherProxy;

            internal int m_ExporterProxy;

            /// <summary>
            /// getterProxy is the only ulong field, and it goes through ParseULong and the ulong
            /// branch of AppendValue.
            /// </summary>
            internal ulong getterProxy;

            internal int m_ComposerProxy;

            internal string _DefinitionProxy;

            internal bool _FacadeProxy;

            internal string _SchemaProxy;

            internal string methodProxy;

            /// <summary>
            /// TryLoad and Serialize do not touch decoratorProxy, so it holds only what is assigned
            /// to it in memory.
            /// </summary>
            internal int decoratorProxy;

            /// <summary>
            /// m_InfoProxy is scratch space for Serialize: AppendKey and AppendValue build plain
            /// text in it, and afterwards it holds the Base64 result.
            /// </summary>
            private string m_InfoProxy;
            /// <summary>
            /// Returns the first non-zero of decoratorProxy and then m_ComposerProxy, or 0. For
            /// example, decoratorProxy = 0 and m_ComposerProxy = 7 gives 7, while decoratorProxy =
            /// 3 gives 3 whatever m_ComposerProxy holds.
            /// </summary>
            [global::System.Runtime.CompilerServices.SpecialName]
            public int GetEffectiveValue()
            {
                if (decoratorProxy != 0)
                {
                    return decoratorProxy;
                }

                if (m_ComposerProxy != 0)
                {
                    return m_ComposerProxy;
                }

                return 0;
            }

            /// <summary>
            /// Sets defaults that stand until TryLoad overwrites them. The two DateTime fields get
            /// the local time at construction, m_ExporterProxy is 1, _FacadeProxy is true, and the
            /// four string fields share one value from KqT1ttjTA. Fields not assigned here keep the
            /// CLR defaults of 0 and false.
            /// </summary>
            public kKB9PAxQLfq7vTgbqR()
            {
                DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
                m_ExceptionProxy = DateTime.Now;
                connectionProxy = DateTime.Now;
                // A fixed 1 January 1700 stays in _QueueProxy unless a loaded record supplies its
                // key.
                _QueueProxy = new DateTime(1700, 1, 1);
                m_ExporterProxy = 1;
                _DefinitionProxy = Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5152);
                _FacadeProxy = true;
                _SchemaProxy = Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5152);
                methodProxy = Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5152);
                m_InfoProxy = Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5152);
            }

            /// <summary>
            /// Decodes Base64, decrypts in CBC mode with the algorithm from TyTXRgSF4 and the given
            /// key and IV, then reads the UTF-16 text as alternating key and value items. Failures
            /// in Base64 decoding or decryption happen before the try block and so throw; only
            /// failures while parsing values make it return false.
            /// </summary>
            internal bool TryLoad(string encoded, byte[] key, byte[] iv)
            {
                // A malformed string throws FormatException here, outside the try block.
                byte[] array = Convert.FromBase64String(encoded);
                SymmetricAlgorithm symmetricAlgorithm = Jf4jnYQER5ND09sQ9p.TyTXRgSF4();
                symmetricAlgorithm.Mode = CipherMode.CBC;
                ICryptoTransform cryptoTransform = symmetricAlgorithm.CreateDecryptor(key, iv);
                MemoryStream memoryStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write);
                cryptoStream.Write(array, 0, array.Length);
                cryptoStream.FlushFinalBlock();
                byte[] array2 = memoryStream.ToArray();
                memoryStream.Close();
                cryptoStream.Close();
                // The encoded parameter is reused to hold the decrypted plain text from here on.
                encoded = Encoding.Unicode.GetString(array2, 0, array2.Length);
                try
                {
                    // Splitting on '|' means no key or value can itself contain '|', or every pair
                    // after it would shift by one item.
                    string[] array3 = encoded.Split(new char[] { '|' });
                    // Only whole pairs are read: 5 items give 5 / 2 = 2 pairs, and the last item
                    // is ignored.
                    for (int i = 0; i < array3.Length / 2; i++)
                    {
                        // Keys are compared with exact, case-sensitive string equality. Unknown
                        // keys are skipped, and if a key repeats, its last value wins.
                        if (array3[i * 2] == X386QimMirGb9lnI8o._ParamsProxy)
                        {
                            _PrototypeProxy = ParseInt(array3[i * 2 + 1]);
                        }
                        else if (array3[i * 2] == X386QimMirGb9lnI8o.m_ParamProxy)
                        {
                            watcherProxy = ParseInt(array3[i * 2 + 1]);
                        }
                        else if (array3[i * 2] == X386QimMirGb9lnI8o.m_CallbackProxy)
                        {
                            m_ExporterProxy = ParseInt(array3[i * 2 + 1]);
                        }
                        else if (array3[i * 2] == X386QimMirGb9lnI8o.m_AdapterProxy)
                        {
                            m_ComposerProxy = ParseInt(array3[i * 2 + 1]);
                        }
                        else if (array3[i * 2] == X386QimMirGb9lnI8o.m_ConsumerProxy)
                        {
                            getterProxy = ParseULong(array3[i * 2 + 1]);
                        }
                        else if (array3[i * 2] == X386QimMirGb9lnI8o.initializerProxy)
                        {
                            m_ExceptionProxy = ParseDate(array3[i * 2 + 1]);
                        }
                        else if (array3[i * 2] == X386QimMirGb9lnI8o._AccountProxy)
                        {
                            connectionProxy = ParseDate(array3[i * 2 + 1]);
                        }
                        else if (array3[i * 2] == X386QimMirGb9lnI8o._RulesProxy)
                        {
                            _QueueProxy = ParseDate(array3[i * 2 + 1]);
                        }
                        else if (array3[i * 2] == X386QimMirGb9lnI8o.mapperProxy)
                        {
                            _FacadeProxy = ParseBool(array3[i * 2 + 1]);
                        }
                        else if (array3[i * 2] == X386QimMirGb9lnI8o._FieldProxy)
                        {
                            _DefinitionProxy = array3[i * 2 + 1];
                        }
                        else if (array3[i * 2] == X386QimMirGb9lnI8o.serviceProxy)
                        {
                            _SchemaProxy = array3[i * 2 + 1];
                        }
                        else if (array3[i * 2] == X386QimMirGb9lnI8o.valProxy)
                        {
                            methodProxy = array3[i * 2 + 1];
                        }
                    }
                }
                catch
                {
                    // Fields assigned from pairs before the failing one keep their new values, so
                    // a false result can leave the object partly updated.
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Only an exact match with the string KqT1ttjTA(668) returns true; anything else,
            /// including null, is false. AppendValue writes that same string for true, so a saved
            /// true reads back as true.
            /// </summary>
            internal bool ParseBool(string value)
            {
                if (value == Jf4jnYQER5ND09sQ9p.KqT1ttjTA(668))
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Convert.ToInt32 returns 0 for a null string and throws FormatException or
            /// OverflowException for text that is not a valid Int32. Inside TryLoad, those
            /// exceptions become a false result.
            /// </summary>
            internal int ParseInt(string value)
            {
                return Convert.ToInt32(value);
            }

            /// <summary>
            /// Follows the same Convert rules as ParseInt, but for UInt64, so negative text throws
            /// OverflowException.
            /// </summary>
            internal ulong ParseULong(string value)
            {
                return Convert.ToUInt64(value);
            }

            /// <summary>
            /// Reads fixed positions: characters 0–3 are the year, 4–5 the month, 6–7 the day, and,
            /// if present, 8–9 the hour and 10–11 the minute. Fewer than 8 characters, or 9 to 11,
            /// make Substring throw ArgumentOutOfRangeException. Component values out of range make
            /// the DateTime constructor throw.
            /// </summary>
            internal DateTime ParseDate(string value)
            {
                // These slices assume at least 8 characters; a shorter value throws before any
                // further check.
                string text = value.Substring(0, 4);
                string text2 = value.Substring(4, 2);
                string text3 = value.Substring(6, 2);
                string text4 = Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5162);
                string text5 = Jf4jnYQER5ND09sQ9p.KqT1ttjTA(668);
                // Any length above 8 triggers reading the hour and minute, so the value must then
                // be at least 12 characters long.
                if (value.Length > 8)
                {
                    text4 = value.Substring(8, 2);
                    text5 = value.Substring(10, 2);
                }

                // A value ending in KqT1ttjTA(5168) is built as UTC and converted to local time;
                // every other value is built with an unspecified Kind and used as-is.
                if (value.EndsWith(Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5168)))
                {
                    return new DateTime(Convert.ToInt32(text), Convert.ToInt32(text2), Convert.ToInt32(text3), Convert.ToInt32(text4), Convert.ToInt32(text5), 0, DateTimeKind.Utc).ToLocalTime();
                }

                // Seconds are always 0, which matches the minute precision AppendValue writes.
                return new DateTime(Convert.ToInt32(text), Convert.ToInt32(text2), Convert.ToInt32(text3), Convert.ToInt32(text4), Convert.ToInt32(text5), 0);
            }
            /// <summary>
            /// Resets the buffer, then appends the same twelve keys TryLoad recognises, each
            /// followed by its field's value, in a fixed order. The text is encoded as UTF-16,
            /// encrypted in CBC mode with the given key and IV, and Base64-encoded. decoratorProxy
            /// and the seconds of each date are not included.
            /// </summary>
            internal string Serialize(byte[] key, byte[] iv)
            {
                // Without this reset, text from the previous call would be left at the front of
                // the new record.
                m_InfoProxy = "";
                AppendKey(X386QimMirGb9lnI8o._ParamsProxy);
                AppendValue(_PrototypeProxy);
                AppendKey(X386QimMirGb9lnI8o.m_ParamProxy);
                AppendValue(watcherProxy);
                AppendKey(X386QimMirGb9lnI8o.m_CallbackProxy);
                AppendValue(m_ExporterProxy);
                AppendKey(X386QimMirGb9lnI8o.m_AdapterProxy);
                AppendValue(m_ComposerProxy);
                AppendKey(X386QimMirGb9lnI8o.m_ConsumerProxy);
                AppendValue(getterProxy);
                AppendKey(X386QimMirGb9lnI8o.initializerProxy);
                AppendValue(m_ExceptionProxy);
                AppendKey(X386QimMirGb9lnI8o._AccountProxy);
                AppendValue(connectionProxy);
                AppendKey(X386QimMirGb9lnI8o._RulesProxy);
                AppendValue(_QueueProxy);
                AppendKey(X386QimMirGb9lnI8o.mapperProxy);
                AppendValue(_FacadeProxy);
                AppendKey(X386QimMirGb9lnI8o._FieldProxy);
                AppendValue(_DefinitionProxy);
                AppendKey(X386QimMirGb9lnI8o.serviceProxy);
                AppendValue(_SchemaProxy);
                AppendKey(X386QimMirGb9lnI8o.valProxy);
                AppendValue(methodProxy);
                // UTF-16 here matches the Encoding.Unicode decode in TryLoad, so TryLoad can only
                // read the output back with the same key and IV.
                byte[] bytes = Encoding.Unicode.GetBytes(m_InfoProxy);
                SymmetricAlgorithm symmetricAlgorithm = Jf4jnYQER5ND09sQ9p.TyTXRgSF4();
                symmetricAlgorithm.Mode = CipherMode.CBC;
                ICryptoTransform cryptoTransform = symmetricAlgorithm.CreateEncryptor(key, iv);
                MemoryStream memoryStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write);
                cryptoStream.Write(bytes, 0, bytes.Length);
                cryptoStream.FlushFinalBlock();
                byte[] array = memoryStream.ToArray();
                memoryStream.Close();
                cryptoStream.Close();
                // The Base64 result replaces the plain text in m_InfoProxy, so the field holds the
                // encoded record after the call returns.
                m_InfoProxy = Convert.ToBase64String(array);
                return m_InfoProxy;
            }

            /// <summary>
            /// The separator is added only when the buffer is not empty, so the record never starts
            /// with a separator but every later key gets one.
            /// </summary>
            internal void AppendKey(string key)
            {
                if (m_InfoProxy.Length > 0)
                {
                    m_InfoProxy += Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5178);
                }

                m_InfoProxy += key;
            }

            /// <summary>
            /// Always writes the separator before the value, so the output alternates key,
            /// separator, value, separator, and so on. Supported types are int, DateTime, ulong,
            /// string and bool; any other type throws.
            /// </summary>
            internal void AppendValue(object value)
            {
                m_InfoProxy += Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5178);
                // The type tests run in order on the boxed object, and each branch returns after
                // appending, so only one formatting branch runs per value.
                if (value is int)
                {
                    m_InfoProxy += ((int)value).ToString();
                    return;
                }

                if (value is DateTime)
                {
                    // Year, month, day, hour and minute are concatenated with no separators, and
                    // ParseDate reads them back at fixed offsets. Each component's width therefore
                    // has to match those offsets, and the date's Kind is not recorded.
                    m_InfoProxy += ((DateTime)value).Year.ToString(Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5184)) + ((DateTime)value).Month.ToString(Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5192)) + ((DateTime)value).Day.ToString(Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5192)) + ((DateTime)value).Hour.ToString(Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5192)) + ((DateTime)value).Minute.ToString(Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5192));
                    return;
                }

                if (value is ulong)
                {
                    m_InfoProxy += ((ulong)value).ToString();
                    return;
                }

                if (value is string)
                {
                    m_InfoProxy += (string)value;
                    return;
                }

                if (value is bool)
                {
                    if ((bool)value)
                    {
                        m_InfoProxy += Jf4jnYQER5ND09sQ9p.KqT1ttjTA(668);
                        return;
                    }

                    m_InfoProxy += Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5162);
                    return;
                }

                // Reached for null or any unlisted type. Serialize passes only the five supported
                // types, so this path is hit only by other callers.
                throw new Exception(Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5200));
            }
        }

        internal partial class UL74ma5H5OqpklK08X
        {
            internal string candidateProxy;

            /// <summary>
            /// Starts as an empty ArrayList and is not used by the methods here.
            /// </summary>
            internal ArrayList _ProcProxy;

            internal bool helperMessage;

            internal bool _ProxyMessage;

            internal bool messageMessage;

            internal bool templateMessage;

            internal bool _PoolMessage;

            internal bool _ImporterMessage;

            internal string m_CodeMessage;

            internal string _GlobalMessage;

            internal bool m_ResolverMessage;

            internal bool m_PropertyMessage;

            internal bool modelMessage;

            internal bool errorMessage;

            internal bool m_ClassMessage;

            internal bool authenticationMessage;

            internal bool strategyMessage;

            internal bool managerMessage;

            internal bool m_InstanceMessage;

            internal string _SetterMessage;

            internal bool _UtilsMessage;

            internal bool requestMessage;

            internal bool listMessage;

            internal string _DescriptorMessage;

            internal bool m_ProccesorMessage;

            internal int _PublisherMessage;

            internal string m_ContainerMessage;

            internal int _BroadcasterMessage;

            internal int workerMessage;

            internal bool identifierMessage;

            internal bool m_TokenMessage;

            internal int clientMessage;

            internal bool _TaskMessage;

            internal DateTime observerMessage;

            internal bool m_PolicyMessage;

            internal int mockMessage;

            internal bool _TestMessage;

            internal int m_FilterMessage;

            internal bool m_RoleMessage;

            internal int _ServerMessage;

            internal bool m_ItemMessage;

            internal int _InterpreterMessage;

            internal bool _ComparatorMessage;

            internal bool m_IssuerMessage;

            internal bool customerMessage;

            internal bool serializerMessage;

            internal bool m_FactoryMessage;

            internal bool _ThreadMessage;

            internal bool _ValueMessage;

            internal bool printerMessage;

            internal bool _AttrMessage;

            internal bool m_AttributeMessage;

            internal bool m_IteratorMessage;

            internal bool m_ProducerMessage;

            internal bool singletonMessage;

            internal bool m_ConfigurationMessage;

            internal bool m_InterceptorMessage;

            internal bool _StateMessage;

            internal bool _DicMessage;

            internal string ruleMessage;

            internal string _VisitorMessage;

            internal string invocationMessage;

            internal string m_ListenerMessage;

            internal string _AlgoMessage;

            internal string wrapperMessage;

            internal string configMessage;

            internal string tokenizerMessage;

            internal string _RegMessage;

            internal string _MappingMessage;

            internal string registryMessage;

            internal bool _StructMessage;

            internal int _EventMessage;

            internal string mapMessage;

            internal string m_ReponseMessage;

            /// <summary>
            /// Starts as an empty Hashtable.
            /// </summary>
            internal Hashtable _ParserMessage;

            /// <summary>
            /// _StatusMessage is static, so a single value is shared by every instance rather than
            /// set per object.
            /// </summary>
            internal static XGV4pgQQ4BBgIihVxiJ _StatusMessage;

            /// <summary>
            /// Runs DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17 first, then assigns fixed defaults.
            /// Boolean fields not set here stay false, int fields stay 0, and string fields stay
            /// null, except mapMessage, which is set to an empty literal.
            /// </summary>
            public UL74ma5H5OqpklK08X()
            {
                DFL0aj9BD2oyJI69yw.SLV0fFIsptsZtjvFft17();
                candidateProxy = Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5152);
                _ProcProxy = new ArrayList();
                helperMessage = true;
                _ProxyMessage = true;
                m_CodeMessage = Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5152);
                _GlobalMessage = Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5152);
                modelMessage = true;
                authenticationMessage = true;
                _SetterMessage = Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5152);
                _UtilsMessage = true;
                _DescriptorMessage = Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5177);
                _PublisherMessage = 28;
                m_ContainerMessage = X386QimMirGb9lnI8o.m_MerchantProxy;
                _BroadcasterMessage = 5;
                clientMessage = 31;
                // Set relative to the local clock at construction, one day ahead, so two instances
                // made at different times get different values.
                observerMessage = DateTime.Now.AddDays(1d);
                mockMessage = 20;
                m_FilterMessage = 10;
                _ServerMessage = 60;
                _InterpreterMessage = 1;
                m_IssuerMessage = true;
                customerMessage = true;
                m_FactoryMessage = true;
                serializerMessage = true;
                _ThreadMessage = true;
                _ValueMessage = true;
                printerMessage = true;
                _AttrMessage = true;
                m_AttributeMessage = true;
                m_IteratorMessage = true;
                m_ProducerMessage = true;
                singletonMessage = true;
                m_InterceptorMessage = true;
                _StateMessage = true;
                _DicMessage = true;
                ruleMessage = Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5204);
                _VisitorMessage = Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5363);
                invocationMessage = Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5506);
                m_ListenerMessage = Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5742);
                _AlgoMessage = Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5864);
                wrapperMessage = Jf4jnYQER5ND09sQ9p.KqT1ttjTA(5952);
                configMessage = Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6051);
                tokenizerMessage = Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6098);
                _RegMessage = Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6199);
                _MappingMessage = Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6304);
                registryMessage = Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6405);
                _StructMessage = true;
                _EventMessage = 90;
                mapMessage = "";
                m_ReponseMessage = Jf4jnYQER5ND09sQ9p.KqT1ttjTA(6463);
                _ParserMessage = new Hashtable();
            }

            /// <summary>
            /// Expects a 4-byte little-endian Int32 length N, then N signature bytes, then the data
            /// in every remaining byte. For example, a 100-byte buffer with N = 32 gives a
            /// signature from bytes 4–35 and 64 data bytes from 36–99. Any exception, such as null
            /// content, a negative N or a buffer shorter than 4 bytes, gives false.
            /// </summary>
            internal bool VerifySignature(byte[] content)
            {
                try
                {
                    MemoryStream memoryStream = new MemoryStream(content);
                    BinaryReader binaryReader = new BinaryReader(memoryStream);
                    memoryStream.Position = 0L;
                    // ReadBytes returns fewer than N bytes if the buffer is shorter, so the data
                    // length below uses the bytes actually read rather than N.
                    byte[] signature = binaryReader.ReadBytes(binaryReader.ReadInt32());
                    // This is the total length minus the 4-byte prefix minus the signature, which
                    // is exactly the bytes still unread.
                    byte[] data = binaryReader.ReadBytes((int)(memoryStream.Length - 4L - signature.Length));
                    binaryReader.Close();
                    // The check itself is done by mR0GiY5I1k, given the data, the signature and
                    // what zihGBVxiJK returns for KqT1ttjTA(1020) with 2048.
                    if (mR0GiY5I1k(zihGBVxiJK(Jf4jnYQER5ND09sQ9p.KqT1ttjTA(1020), 2048), data, signature))
                    {
						return true;
					}
					return false;
				}catch
				{
                    // Errors of every kind are reported as a failed check rather than thrown.
                    return false;
				}
			}

			/// <summary>
			/// Reads a one-byte length L (0–255) at offset, copies the L bytes that follow, and
			/// moves offset past the length byte and the copied bytes. For example, buffer {3, a,
			/// b, c, …} at offset 0 returns {a, b, c} and sets offset to 4.
			/// </summary>
			private static byte[] ReadLengthPrefixed(ref int offset, byte[] buffer)
			{
				// An offset at or past the end of the buffer throws IndexOutOfRangeException here,
				// before offset is changed.
				byte[] array = new byte[(int)buffer[offset]];
				Array.Copy(buffer, offset + 1, array, 0, array.Length);
				// offset is moved only after a successful copy, so an Array.Copy failure on a
				// short buffer leaves it unchanged.
				offset = offset + 1 + array.Length; 				
				return array;
			}
		}
    }
}
