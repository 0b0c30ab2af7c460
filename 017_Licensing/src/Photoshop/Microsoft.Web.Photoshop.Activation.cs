/*
 * Declares the managed view of a COM automation object model for layered image documents, plus
 * small enums of option values sent to or read from the host. The types link into a tree:
 * LayerSets is counted and indexed to give a LayerSet, which exposes its own nested LayerSets and
 * an ArtLayers enumeration; each ArtLayer exposes its kind, name, visibility and a TextItem. Every
 * call is dispatched through IDispatch by the DispId on the member, and the declarations hold no
 * state of their own.
 */
namespace Photoshop
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Interop type matched by GUID at run time, so the GUID and member order must stay
    /// exactly as declared.
    /// </summary>
    [ComImport, Guid("EC6A366C-F901-488D-A2C3-9E2E78B72DC6"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), DefaultMember("Item")]
    public interface ArtLayers : IEnumerable
    {
        /// <summary>
        /// The runtime treats a member named with the _VtblGap prefix as a placeholder for slots
        /// that are not mapped, the last number giving how many; renaming or removing it shifts
        /// every member after it.
        /// </summary>
        [SpecialName]
        void _VtblGap1_3();
        /// <summary>
        /// DispId -4 is the standard IDispatch id for a new enumerator, and the custom marshaler
        /// wraps the returned IEnumVARIANT as an IEnumerator so foreach works on the collection.
        /// </summary>
        [DispId(-4), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
    }

    [ComImport, Guid("16BE80A3-57B1-4871-83AC-7F844EEEB1CA"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ArtLayer
    {
        [SpecialName]
        void _VtblGap1_12();
        /// <summary>
        /// The host's integer is read and written as PsLayerKind, so its values must match the enum
        /// below.
        /// </summary>
        [DispId(1265200740)]
        PsLayerKind Kind { [DispId(1265200740), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] get; [DispId(1265200740), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] set; }
        /// <summary>
        /// Read-only; the result is returned as a COM interface pointer and typed as TextItem.
        /// </summary>
        [DispId(1884058196)]
        TextItem TextItem { [DispId(1884058196), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [SpecialName]
        void _VtblGap2_1();
        /// <summary>
        /// The string crosses the boundary as a BSTR in both directions.
        /// </summary>
        [DispId(1886282093)]
        string Name { [DispId(1886282093), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(1886282093), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [param: MarshalAs(UnmanagedType.BStr)] set; }
        [SpecialName]
        void _VtblGap3_7();
        [DispId(1884705634)]
        bool Visible { [DispId(1884705634), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] get; [DispId(1884705634), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] set; }
    }

    [ComImport, Guid("C1C35524-2AA4-4630-80B9-011EFE3D5779"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface LayerSet
    {
        [SpecialName]
        void _VtblGap1_3();
        /// <summary>
        /// A layer set holds its own LayerSets, so groups can nest to any depth.
        /// </summary>
        [DispId(1665948276)]
        LayerSets LayerSets { [DispId(1665948276), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(1665354866)]
        ArtLayers ArtLayers { [DispId(1665354866), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(1886282093)]
        string Name { [DispId(1886282093), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(1886282093), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [param: MarshalAs(UnmanagedType.BStr)] set; }
    }

    [ComImport, Guid("323DD2BC-0205-4A44-9F8E-0CF2556F00DF"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface LayerSets : IEnumerable
    {
        [SpecialName]
        void _VtblGap1_2();
        /// <summary>
        /// Count together with the indexer lets a caller walk the collection by position.
        /// </summary>
        [DispId(1668183141)]
        int Count { [DispId(1668183141), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] get; }
        [SpecialName]
        void _VtblGap2_3();
        /// <summary>
        /// DispId 0 is the standard default-value member; the key is passed as a VARIANT, so any
        /// object is accepted on the managed side.
        /// </summary>
        [DispId(0)]
        LayerSet this[[In, MarshalAs(UnmanagedType.Struct)] object ItemKey] { [DispId(0), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    /// <summary>
    /// Values mirror the host's integers, so members must never be renumbered. The hex entries
    /// continue the count: 0x11 is 17 after psPosterizeLayer at 16, and 0x15 is 21 after psLayer3D
    /// at 20, giving an unbroken run from 1 to 24.
    /// </summary>
    public enum PsLayerKind
    {
        psNormalLayer = 1,
        psTextLayer = 2,
        psSolidFillLayer = 3,
        psGradientFillLayer = 4,
        psPatternFillLayer = 5,
        psLevelsLayer = 6,
        psCurvesLayer = 7,
        psColorBalanceLayer = 8,
        psBrightnessContrastLayer = 9,
        psHueSaturationLayer = 10,
        psSelectiveColorLayer = 11,
        psChannelMixerLayer = 12,
        psGradientMapLayer = 13,
        psInversionLayer = 14,
        psThresholdLayer = 15,
        psPosterizeLayer = 16,
        psSmartObjectLayer = 0x11,
        psPhotoFilterLayer = 0x12,
        psExposureLayer = 0x13,
        psLayer3D = 20,
        psVideoLayer = 0x15,
        psBlackAndWhiteLayer = 0x16,
        psVibrance = 0x17,
        psColorLookup = 0x18
    }

    [ComImport, Guid("E7A940CD-9AC7-4D76-975D-24D6BA0FDD16"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface TextItem
    {
        /// <summary>
        /// Seventeen unmapped slots come before Contents, so the order here must not change.
        /// </summary>
        [SpecialName]
        void _VtblGap1_17();
        [DispId(1885564532)]
        string Contents { [DispId(1885564532), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(1885564532), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [param: MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(1665560180)]
        string Font { [DispId(1665560180), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(1665560180), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [param: MarshalAs(UnmanagedType.BStr)] set; }
        [SpecialName]
        void _VtblGap2_12();
        /// <summary>
        /// Size is exchanged as a double, so fractional values survive the round trip.
        /// </summary>
        [DispId(1886679930)]
        double Size { [DispId(1886679930), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] get; [DispId(1886679930), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] set; }
    }

    /// <summary>
    /// Only one mode is declared; its integer 3 is what the host receives.
    /// </summary>
    public enum PsDialogModes
    {
        psDisplayNoDialogs = 3
    }

    /// <summary>
    /// The two values are passed as plain integers, so 1 and 2 must match the host's numbering.
    /// </summary>
    public enum PsSaveOptions
    {
        psSaveChanges = 1,
        psDoNotSaveChanges = 2
    }

    public enum PsPDFEncodingType
    {
        psPDFJPEG = 2
    }

    public enum PsJavaScriptExecutionMode
    {
        psNeverShowDebugger = 1
    }
}
