// Stand-in declarations for the outside native types OdViewDll reads: Windows, COM, MFC/ATL, the
// STL containers and the host viewer application's classes. Each is a plain shell; where the code
// or the host stand-in reads a field, the field sits at the x86 offset the code uses.
using System.Runtime.InteropServices;

internal struct HWND__ { }
internal struct HKEY__ { }
internal struct IUnknown { }
internal struct _RTL_CRITICAL_SECTION { }
internal struct AFX_MSGMAP { }
internal struct AFX_MODULE_STATE { }
internal struct CRuntimeClass { }
internal struct CDataExchange { }
internal struct CDumpContext { }
internal struct CObject { }
internal struct CCmdTarget { }
internal struct CPropertyPage { }
internal struct CWaitCursor { }
internal struct CColorDialog { }
internal struct CWinApp { }
internal struct COleDispatchDriver { }
internal struct DispatchDriver { }
internal struct AdApplicationFrame { }
internal struct IFrameworkImpl { }

[StructLayout(LayoutKind.Sequential, Size = 32)]
internal struct CArchive { }

[StructLayout(LayoutKind.Explicit, Size = 84)]
internal unsafe struct CWnd
{
    [FieldOffset(32)] public HWND__* m_hWnd;
}

[StructLayout(LayoutKind.Explicit, Size = 84)]
internal unsafe struct CDialog
{
    [FieldOffset(32)] public HWND__* m_hWnd;
}

[StructLayout(LayoutKind.Sequential, Size = 80)]
internal struct CDocument
{
    internal struct CDocumentAdapter { }
}

internal struct CPoint
{
    public int x;
    public int y;
}

internal struct AppInitialiseResourcesConfig
{
    public int appSpecificMap;
    public byte importAccelerators;
    public byte importCursors;
    public byte importDialogs;
    public byte importMenus;
    public byte importScripts;
    public byte importStrings;
    public byte importToolbars;
}

internal struct tagVARIANT
{
    public ushort vt;
    public ushort wReserved1;
    public ushort wReserved2;
    public ushort wReserved3;
    public long value;
}

internal struct sw { }
internal struct sx { }
internal struct so { }
internal struct td { }
internal struct tk { }

internal struct LcUBaseWeakReference { }
internal struct LcUAnonWeakReference { }
internal struct LcOaExPublishAttribute { }
public struct LcOmViewer { }
internal unsafe struct LcOmView
{
    public LcOmViewer* viewer;
}
internal struct View { }
internal struct LcOmDoc { }
internal struct DocState { }
internal struct LcOmFrame { }
internal struct LcOmState { }
internal struct LcOmStateSelectionTreeCtrl { }
internal struct LcOpLock { }

/// <summary>The host's vector of untyped pointers: data, count, capacity.</summary>
internal unsafe struct LcUVoidPtrVector
{
    public void** data;
    public int count;
    public int capacity;
}

internal static class LcUMemory
{
    internal enum Alignment
    {
        LcAlloc4Byte,
        LcAlloc8Byte
    }
}

internal enum WhichName
{
    CanonicalNameOnly,
    DescriptiveNameOnly
}

/// <summary>A document's selection notifier; the lock it holds sits at +8.</summary>
[StructLayout(LayoutKind.Explicit, Size = 12)]
internal unsafe struct DocSelNotify
{
    [FieldOffset(4)] public void* doc;
    [FieldOffset(8)] public LcOpLock* heldLock;
}

/// <summary>The move-object tool inside a document (at +272): its on/off state.</summary>
internal struct MoveObject
{
    public int on;
}

internal struct LcOmVPDialogBar
{
    public ulong minTagId;
    public ulong maxTagId;
    public ulong currentTagId;
}

/// <summary>The part of the main frame that holds its bars.</summary>
internal struct FrameBars
{
    public LcOmVPDialogBar m_VPDialogBar;
}

/// <summary>The main frame: its window (CWnd part, HWND at +32), help mode and bars.</summary>
[StructLayout(LayoutKind.Explicit, Size = 160)]
internal unsafe struct Frame
{
    [FieldOffset(32)] public HWND__* m_hWnd;
    [FieldOffset(84)] public int m_bHelpMode;
    [FieldOffset(88)] public FrameBars bars;
    [FieldOffset(112)] public LcOmStateSelectionTreeCtrl* selectionTree;
    [FieldOffset(116)] public int progressVisible;
    [FieldOffset(120)] public int cipDialogs;
}

[StructLayout(LayoutKind.Explicit, Size = 64)]
internal struct App
{
    [FieldOffset(48)] public int m_security_check_state;
    [FieldOffset(52)] public int waitCursors;
    [FieldOffset(56)] public int active;
    [FieldOffset(60)] public int splash;
}

/// <summary>A document, 368 bytes as the module allocates it. The host's own parts sit in the
/// bytes the module does not touch.</summary>
[StructLayout(LayoutKind.Explicit, Size = 368)]
internal unsafe struct Doc
{
    [FieldOffset(72)] public int m_bModified;
    [FieldOffset(80)] public LcOaPartition* partition;
    [FieldOffset(84)] public LcOpSelection* selection;
    [FieldOffset(88)] public LcOaFragment* currentFragment;
    [FieldOffset(92)] public View* view;
    [FieldOffset(96)] public LcOpKernel* kernel;
    [FieldOffset(100)] public LcOpState* state;
    [FieldOffset(104)] public LcOpSelection* appliedSelection;
    [FieldOffset(108)] public int quickFindCount;
    [FieldOffset(112)] public int canClose;
    [FieldOffset(116)] public int openedFiles;
    [FieldOffset(120)] public int selectionNotifications;
    [FieldOffset(272)] public MoveObject moveObject;
    [FieldOffset(352)] public byte userControl;
}

/// <summary>The model partition: its linear units and the root of its content.</summary>
internal unsafe struct LcOaPartition
{
    public Autodesk.Navisworks.Api.Units units;
    public void* root;
    public int updates;

    internal enum UpdateStyle
    {
        UpdateIf,
        UpdateAlways
    }
}

internal unsafe struct LcOpSelection
{
    public int count;
    public LcOaPathLink** items;
}

internal unsafe struct LcOaPathLink
{
    public LcOaFragPath* path;
}

internal unsafe struct LcLTransform3f
{
    public fixed float m[16];
}

internal unsafe struct LcOaFragPath
{
    public int hasTransform;
    public LcLTransform3f transform;
}

internal unsafe struct LcOglMaterial
{
    public uint colour;
}

internal unsafe struct LcOglAppearance
{
    public LcOglMaterial* material;
}

internal unsafe struct LcOaFragment
{
    public LcOglAppearance* appearance;
}

/// <summary>The document's kernel: its state, pending work and what it was told.</summary>
internal struct LcOpKernel
{
    public int state;
    public int busy;
    public int updates;
    public int closeRequests;
}

internal struct LcOpKernelEx { }

/// <summary>The document's view state: refreshes and which names the tree shows.</summary>
internal struct LcOpState
{
    public int refreshes;
    public WhichName names;

    internal enum Access
    {
        Read,
        Write
    }
}

namespace Autodesk.Navisworks.Api.Controls { }

namespace ATL
{
    internal struct CComBSTR { }
    internal struct CComVariant { }
    internal struct CComCriticalSection { }
    internal struct CFileTimeSpan { }
    internal struct CHandle { }
    internal struct CRegKey { }
    internal struct CAtlReleaseManagedClassFactories { }
    internal struct IAtlStringMgr { }
    internal struct IDocument { }
    internal struct cg { }
    internal struct tb { }
    internal struct tc { }
    internal struct su { }
}

namespace std
{
    internal struct ra { }
    internal struct wstring { }
    internal struct qy { }
    internal struct te { }
    internal struct ti { }
    internal struct tg { }
    internal struct tp { }
    internal struct _Exception_ptr { }
    internal struct _Iterator_base12 { }
    internal struct _Container_base0 { }
}

namespace stlp_std
{
    internal struct sp { }
    internal struct sq { }
    internal struct sz { }
    internal struct tl { }
    internal struct tn { }
    internal struct to { }

    namespace priv
    {
        internal struct sr { }
        internal struct sy { }
        internal struct ta { }
        internal struct rw { }
        internal struct _Slist_node_base { }
        internal struct _Slist_iterator_base { }
    }
}
