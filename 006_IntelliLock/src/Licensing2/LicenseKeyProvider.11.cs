/*
 * Nested types for LicenseKeyProvider: a static holder for a license-check callback and a
 * validation predicate, a string-keyed configuration interface, and structs for native interop.
 * Those structs use sequential layout with fixed-size inline strings and arrays, so the marshaler
 * can copy them to and from native memory field by field, in declaration order.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using Licensing;
using IntelliLock.Licensing;

namespace Licensing2
{
    internal partial class LicenseKeyProvider : LicenseProvider
    {
        /// <summary>
        /// Static fields shared by every use in the process; both are null until assigned.
        /// </summary>
        private static class LicenseCallbacks
        {
            public static EvaluationMonitor.LicenseCheckFinishedEventHandler LicenseCheckFinishedHandler;

            public static Func<object, bool> ValidationPredicate;
        }

        internal interface IConfiguration
        {
            /// <summary>
            /// Values are looked up by string key, and Properties exposes a nested configuration of
            /// the same shape.
            /// </summary>
            ConfigValue this[string key] { get; }
            IConfiguration Properties { get; }

        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct NativeNameBuffer
        {
            /// <summary>
            /// ByValTStr embeds the string in the struct; SizeConst 16 includes the terminator, so
            /// at most 15 characters survive marshaling.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string _CollectionQueue;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct NativeHandleInfo
        {
            /// <summary>
            /// Field order and types must match the native layout exactly, since sequential layout
            /// places fields in declaration order.
            /// </summary>
            public IntPtr m_ImporterQueue;

            public NativeNameBuffer m_ProccesorQueue;

            public NativeNameBuffer m_IdentifierQueue;

            public Int32 m_AdapterQueue;
        }

        /// <summary>
        /// Its NativeHandleInfo fields and pointer-sized fields give it a size that differs between
        /// 32-bit and 64-bit processes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct AdapterInfoBuffer
        {
            public IntPtr procPage;
            public Int32 roleQueue;

            /// <summary>
            /// Inline buffers of 260 and 132 characters; longer text is cut off when marshaled.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string _WrapperQueue;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 132)]
            public string m_ServiceQueue;

            public UInt32 m_InfoQueue;

            /// <summary>
            /// ByValArray requires exactly 8 bytes when marshaling out; a null or shorter array
            /// makes marshaling fail.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public Byte[] consumerQueue;

            public Int32 poolQueue;

            public UInt32 pageQueue;

            public UInt32 m_GlobalQueue;

            public IntPtr m_CandidateQueue;

            public NativeHandleInfo propertyQueue;

            public NativeHandleInfo _QueueQueue;

            public NativeHandleInfo _MerchantQueue;

            /// <summary>
            /// A bool field marshals by default as a 4-byte value, which keeps the fields after it
            /// at the right offsets.
            /// </summary>
            public bool m_SerializerQueue;
            public NativeHandleInfo containerQueue;

            public NativeHandleInfo m_PolicyQueue;
            public Int32 m_FilterQueue;
            public Int32 m_TemplateQueue;
        }
    }
}
