/*
 * Wraps a native registry key handle and calls the native open, create, query, set and close
 * functions directly. Static factories build handles for fixed root values. OpenSubKey and
 * CreateSubKey pass their own view flags down to each child handle. Every operation returns null
 * or does nothing when not running on Windows or when the handle is zero. ReleaseHandle zeroes the
 * handle, and Dispose or the finalizer calls it.
 */
using System.Runtime.InteropServices;
using System.ComponentModel;
using System;

namespace Licensing
{
    internal partial class EvaluationLicenseProvider : LicenseProvider
    {
        #region instances

        internal sealed partial class RegistryKeyHandle : IDisposable
        {
            /// <summary>
            /// On 64-bit processes the value is cast through int, so it is sign-extended:
            /// 2147483649u becomes 0xFFFFFFFF80000001. On 32-bit processes it is used unchanged.
            /// </summary>
            internal static RegistryKeyHandle FromHandle(uint handle, int view)
            {
                return new RegistryKeyHandle((UIntPtr.Size == 8) ? new UIntPtr(unchecked((ulong)(int)handle)) : new UIntPtr(handle), view, false);
            }

            internal static RegistryKeyHandle CurrentUser()
            {
                return FromHandle(2147483649u, 0);
            }

            internal static RegistryKeyHandle ClassesRoot()
            {
                return FromHandle(adapterWrapper, 0);
            }

            internal static RegistryKeyHandle Users()
            {
                return FromHandle(2147483651u, 0);
            }

            internal static RegistryKeyHandle LocalMachine()
            {
                return FromHandle(2147483650u, 0);
            }

            /// <summary>
            /// The base access mask is ORed with taskVisitor, and the child inherits taskVisitor.
            /// Any non-zero status gives null, and a returned handle should be disposed by the
            /// caller.
            /// </summary>
            internal RegistryKeyHandle OpenSubKey(string name, bool writable = false)
            {
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || descriptorVisitor == UIntPtr.Zero)
                {
                    return null;
                }

                int num = 131097 | taskVisitor;
                if (writable)
                {
                    num |= 131078;
                }

                nuint y;
                if (RegOpenKeyEx(descriptorVisitor, name, 0u, num, out y) == 0u)
                {
                    return new RegistryKeyHandle(y, taskVisitor, true);
                }

                return null;
            }

            /// <summary>
            /// Uses a fixed access mask ORed with taskVisitor and ignores the disposition output;
            /// any non-zero status gives null.
            /// </summary>
            internal RegistryKeyHandle CreateSubKey(string name)
            {
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || descriptorVisitor == UIntPtr.Zero)
                {
                    return null;
                }

                nuint u;
                uint y;
                if (RegCreateKeyEx(descriptorVisitor, name, 0u, null, 0u, 131103 | taskVisitor, IntPtr.Zero, out u, out y) == 0)
                {
                    return new RegistryKeyHandle(u, taskVisitor, true);
                }

                return null;
            }

            /// <summary>
            /// Returns the value only when the stored type is 1; a missing value, any other type or
            /// a failed query gives null.
            /// </summary>
            internal string ReadStringValue(string name)
            {
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || descriptorVisitor == UIntPtr.Zero)
                {
                    return null;
                }

                IntPtr hGlobal = IntPtr.Zero;
                try
                {
                    uint num3 = 0u;
                    uint num2;
                    // The first query passes no buffer and only learns the type and the byte size,
                    // which it writes into num3.
                    if (RegQueryValueEx(descriptorVisitor, name, IntPtr.Zero, out num2, IntPtr.Zero, ref num3) != 0 || num2 != 1)
                    {
                        return null;
                    }

                    uint num;
                    int num4;
                    // Allocates at least 2 bytes. While the query returns 234 and the type stays
                    // 1, it frees the buffer and retries with the size the call wrote back into
                    // num3.
                    while (true)
                    {
                        num = num3;
                        hGlobal = Marshal.AllocHGlobal(checked((int)Math.Max(num, 2u)));
                        num4 = RegQueryValueEx(descriptorVisitor, name, IntPtr.Zero, out num2, hGlobal, ref num3);
                        if (num4 != 234 || num2 != 1)
                        {
                            break;
                        }

                        Marshal.FreeHGlobal(hGlobal);
                        hGlobal = IntPtr.Zero;
                    }

                    // Also rejects a reported size larger than the buffer just allocated.
                    if (num4 != 0 || num2 != 1 || num3 > num)
                    {
                        return null;
                    }

                    // Converts num3 / 2 UTF-16 characters and trims trailing nulls: 10 bytes
                    // holding "abcd\0" give "abcd", and an odd final byte is dropped.
                    return Marshal.PtrToStringUni(hGlobal, (int)(num3 / 2u)).TrimEnd('\0');
                }
                finally
                {
                    if (hGlobal != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(hGlobal);
                    }
                }
            }

            /// <summary>
            /// Writes type 1 data; a non-zero status throws Win32Exception. The unmanaged copy is
            /// freed in the finally block either way.
            /// </summary>
            internal void SetStringValue(string name, string value)
            {
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows) || descriptorVisitor == UIntPtr.Zero)
                {
                    return;
                }

                IntPtr hGlobal = Marshal.StringToHGlobalUni(value);
                try
                {
                    // The byte count includes the terminating null: "abc" gives (3 + 1) * 2 = 8
                    // bytes. A null value throws NullReferenceException at value.Length.
                    int num = RegSetValueEx(descriptorVisitor, name, 0u, 1u, hGlobal, checked((uint)((value.Length + 1) * 2)));
                    if (num != 0)
                    {
                        throw new Win32Exception(num);
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(hGlobal);
                }
            }

            /// <summary>
            /// Closes the native key only when _FilterVisitor is set and on Windows. It always
            /// zeroes the handle, so a second call does nothing.
            /// </summary>
            public void ReleaseHandle()
            {
                if (descriptorVisitor != UIntPtr.Zero)
                {
                    if (_FilterVisitor)
                    {
                        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                        {
                            RegCloseKey(descriptorVisitor);
                        }
                    }

                    descriptorVisitor = UIntPtr.Zero;
                }
            }

            /// <summary>
            /// Suppressing finalization after releasing keeps the finalizer from running
            /// ReleaseHandle a second time.
            /// </summary>
            public void Dispose()
            {
                ReleaseHandle();
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Runs only when Dispose was never called, as a fallback release.
            /// </summary>
            ~RegistryKeyHandle()
            {
                ReleaseHandle();
            }
        }

        #endregion
    }
}
