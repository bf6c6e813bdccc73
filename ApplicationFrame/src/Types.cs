/*
 * Declares empty structs that carry only a size, so the code can hold pointers to native objects
 * and reach their members by adding byte offsets by hand. Each size matches the highest offset the
 * methods touch plus that member's width, for example 116 bytes for the web services wrapper and
 * 68 for the tooltip implementation. Structs without a size are used only behind pointers.
 * WebServicesWrapper also carries the BalloonType enum that picks a balloon message.
 */
using System.Runtime.InteropServices;

// Native classes of this part. The code reaches their members by x86 byte offsets, so each is a
// shell sized where the code shows its size.

[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct AdTaskDialog { }
/// <summary>
/// 324 bytes covers the TASKDIALOGCONFIG at +4..+99, the callback data at +104, the window icon at
/// +192 and six 28-byte strings in two runs from +108 and +196. ConstructTaskDialog zeroes exactly
/// this many bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 324)] internal struct AdImpTaskDialog { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct AdActiveTaskDialog { }
/// <summary>
/// Owner pointer at +0, window handle at +4 (zeroed on TDN_DESTROYED), and the managed dialog slot
/// at +8.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct AdImpActiveTaskDialog { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct AdHideableDialogSettingsDictionary { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct AdImpHideableDialogSettingsDictionary { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct TASKDIALOG_KEYVALUE { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct AdApplicationFrameHost { }
/// <summary>
/// Six 4-byte handle slots at +0..+20, an int at +24 and a byte at +28, padded to 32.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 32)] internal struct AdApplicationFrameHostImp { }
[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct AdApplicationFrame { }
internal struct AdApplicationFrameReactor { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct AdApplicationMenu { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct AdApplicationMenuImp { }
[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct AdApplicationButtonWnd { }
internal struct AdApplicationButtonTooltipTimer { }
[StructLayout(LayoutKind.Sequential, Size = 260)] internal struct AdImpApplicationFrame { }
[StructLayout(LayoutKind.Sequential, Size = 52)] internal struct AdImpQuickAccessToolbar { }
[StructLayout(LayoutKind.Sequential, Size = 60)] internal struct AdInfoCenterHost { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct AdMenuBar { }
[StructLayout(LayoutKind.Sequential, Size = 148)] internal struct AdDocumentName { }
internal struct AdVisualElementBase { }
/// <summary>
/// The implementation pointer is at +4. ConstructToolTip stores it and DestroyToolTip zeroes it.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct AdToolTip { }
/// <summary>
/// Tooltip slot at +24, timer slot at +56 and pending EnableHelp pointer at +64, which ends at 68.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 68)] internal struct AdImpToolTip { }
[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct AdWthToolTip { }
internal struct AdToolTipContentProvider { }
/// <summary>
/// Three 28-byte strings at +4, +32 and +60 end at 88.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 88)] internal struct AdWthToolTipContentProvider { }
internal struct AdMessageBoxImp { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct StringToWchar { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct TIP_MAP_KEY { }
/// <summary>16 bytes, then a std::wstring at +16.</summary>
[StructLayout(LayoutKind.Sequential, Size = 44)] internal struct TIP_MAP_VALUE { }
internal struct TIP_KEY_COMP { }
/// <summary>Vtable at +0; slot 0 is told the InfoCenter toolbar's new size (stdcall: self, width, height).</summary>
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct IAdApplicationFrameService { }
internal struct IWebServicesLoader { }

/// <summary>
/// +4 login button root, +20 gate, +84 loader, +88 watcher root, +96 reminder due time (ticks),
/// +108 reminder-dismissed byte, +112 timer root.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 116)]
internal struct WebServicesWrapper
{
    /// <summary>
    /// The values index balloonMessageIds for SignedIn and SignedOut and are passed as an int to
    /// the service. Reminder has no entry in that array.
    /// </summary>
    internal enum BalloonType { SignedIn = 0, SignedOut = 1, Reminder = 2 }
}

// Handle slots (a GCHandle stored as an int) and container shells.
internal struct bk { } internal struct bl { } internal struct bm { } internal struct bn { }
internal struct bo { } internal struct bp { } internal struct bq { }
internal struct dl { } internal struct dm { } internal struct dn { } internal struct dx { }
internal struct dy { } internal struct ea { } internal struct ev { } internal struct ew { }
internal struct ex { } internal struct fi { } internal struct fj { } internal struct fk { } internal struct fl { }
internal struct TipIterator { } internal struct TipConstIterator { } internal struct TipIteratorBase { } internal struct TipMap { }
internal struct TipTree { } internal struct TipPairAllocator { } internal struct TipTreeStorage { } internal struct TipNodeAllocator { }
/// <summary>
/// 52 bytes: an 8-byte TIP_MAP_KEY followed by a 44-byte TIP_MAP_VALUE.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 52)] internal struct TipPair { }
[StructLayout(LayoutKind.Sequential, Size = 52)] internal struct dz { }
[StructLayout(LayoutKind.Sequential, Size = 52)] internal struct TipPairBase { }
/// <summary>
/// Its node holds three 4-byte links before a 52-byte TipPair at +12. The pair ends at 64, and the
/// flag bytes fit within the 68-byte node.
/// </summary>
internal struct ed
{
    /// <summary>Left 0, parent 4, right 8, pair 12, colour 65, nil 66.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 68)] internal struct _Node { }
}
internal struct ElementList { } internal struct ElementListIterator { } internal struct ElementListValue { }

namespace std
{
    /// <summary>MSVC std::wstring: 8-char buffer or heap pointer at 0, size 16, capacity 20.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 28)] internal struct wstring { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct VisualElementVector { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ReactorList { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct ButtonWindowMap { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct ButtonWindowTreeStorage { }
    /// <summary>
    /// Its node places an 8-byte pair at +12, ending where the colour byte at +20 begins.
    /// </summary>
    internal struct be
    {
        /// <summary>Left 0, parent 4, right 8, pair 12, colour 20, nil 21.</summary>
        [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct _Node { }
    }
    internal struct p
    {
        [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct _Node { }
    }
    internal struct _Container_base0 { }
    internal struct ReactorListIterator { } internal struct ReactorListConstIterator { } internal struct ButtonWindowMapConstIterator { } internal struct ButtonWindowMapIterator { }
    internal struct ButtonWindowMapPair { } internal struct ButtonWindowPairAllocator { } internal struct ButtonWindowNodeAllocator { } internal struct ButtonWindowPair { }
    internal struct ButtonWindowInsertResult { } internal struct cf { } internal struct cg { } internal struct IntList { }
    internal struct IntListIterator { } internal struct VisualElementVectorIterator { } internal struct cm { } internal struct cn { }
    internal struct em { } internal struct WStringIterator { }
}
