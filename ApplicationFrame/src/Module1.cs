/*
 * Connects native application-frame objects to managed WPF controls through static helpers that
 * read and write raw memory at fixed byte offsets. The first group works on native layouts
 * directly: GDI+ rectangles, colors, fills and graphics handles, wide strings with an inline or
 * heap buffer, reactor-list and button-window-map iterators, and red-black tree nodes. The
 * frame-host group keeps one process-wide host in CurrentFrameHost: CreateFrameHost must run
 * before GetFrameHost returns non-null, each Host* wrapper forwards to an Imp* method through the
 * implementation pointer in the host's first slot, and DestroyFrameHost clears both. The Imp*
 * methods reach the tray control, the HwndSource and the quick access toolbar through root slots
 * at offsets 0, 4 and 8 of the implementation, and the event handlers react to ribbon and
 * ComponentManager changes by showing the host or queueing a tray relayout.
 */
using System;
using System.Windows;
using System.Drawing;
using System.ComponentModel;

using Autodesk.Private.Windows;
using Autodesk.Windows;
using Autodesk.Private;

using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media;
using System.Runtime.InteropServices;
using System.Windows.Media.Media3D;
using System.Windows.Controls;


unsafe partial class Module1
{
    /// <summary>
    /// Hands the block back to GDI+ through GdipFree.
    /// </summary>
    internal static void FreeGdiplusMemory(void* in_pVoid) {
        GdipFree((void*)in_pVoid);
    }

    /// <summary>
    /// Writes the four 32-bit fields x, y, width and height at offsets 0, 4, 8 and 12, the same
    /// layout the first FillRectangle overload reads back. Returns the same pointer so a call can
    /// be used inline.
    /// </summary>
    internal static Gdiplus.Rect* InitializeRect(Gdiplus.Rect* rect, int x, int y, int width, int height)
    {
        *(int*)rect = x;
        *(int*)((nint)rect + 4) = y;
        *(int*)((nint)rect + 8) = width;
        *(int*)((nint)rect + 12) = height;
        return rect;
    }

    internal static void DeleteGraphics(Gdiplus.Graphics* graphics)
    {
        // The first 32-bit slot of the graphics object holds the native GDI+ handle, and only that
        // handle is deleted; the memory of the object itself is not released here.
        GdipDeleteGraphics(*(int*)graphics);
    }

    /// <summary>
    /// Copies only the 32-bit field at offset 4; the slot at offset 0 of self is left as it was.
    /// </summary>
    internal static AdToolTip* AssignToolTip(AdToolTip* self, AdToolTip* other)
    {
        *(int*)((nint)self + 4) = *(int*)((nint)other + 4);
        return self;
    }

    internal static HWND__* GetButtonWindow(AdApplicationButtonWnd* self)
    {
        // The button's window handle is stored at offset 20 and returned as is, with no null check
        // on self.
        return (HWND__*)*(int*)((nint)self + 20);
    }

    /// <summary>
    /// Copies the fields at offsets 4 and 8 and leaves offset 0 of self unchanged.
    /// </summary>
    internal static AdApplicationFrame* AssignApplicationFrame(AdApplicationFrame* self, AdApplicationFrame* other)
    {
        *(int*)((nint)self + 4) = *(int*)((nint)other + 4);
        *(int*)((nint)self + 8) = *(int*)((nint)other + 8);
        return self;
    }

    internal static AdApplicationMenu* GetApplicationMenu(AdImpApplicationFrame* self)
    {
        // The menu pointer sits at offset 256 of the frame and is returned without a check, so it
        // may be zero.
        return (AdApplicationMenu*)*(int*)((nint)self + 256);
    }

    internal static HWND__* GetFrameWindow(AdImpApplicationFrame* self)
    {
        // The frame's window handle is kept at offset 8.
        return (HWND__*)*(int*)((nint)self + 8);
    }

    /// <summary>
    /// Reactor destruction, construction, copy and assignment touch no memory. Each returns self
    /// unchanged, so a copied reactor takes nothing from its source.
    /// </summary>
    internal static void DestroyReactor(AdApplicationFrameReactor* self)
    {
    }

    internal static AdApplicationFrameReactor* ConstructReactor(AdApplicationFrameReactor* self)
    {
        return self;
    }

    internal static AdApplicationFrameReactor* ConstructReactor(AdApplicationFrameReactor* self, AdApplicationFrameReactor* other)
    {
        return self;
    }

    internal static AdApplicationFrameReactor* AssignReactor(AdApplicationFrameReactor* self, AdApplicationFrameReactor* other)
    {
        return self;
    }

    /// <summary>
    /// Copies the list's first 32-bit slot into the iterator, so the iterator holds the same node
    /// pointer that the list stores there.
    /// </summary>
    internal static std.ReactorListIterator* ConvertIterator(std.ReactorList* source, std.ReactorListIterator* result)
    {
        *(int*)result = *(int*)source;
        return result;
    }

    /// <summary>
    /// A zeroed iterator points at no node. Dereferencing it before it is assigned yields the
    /// address 8.
    /// </summary>
    internal static std.ReactorListIterator* ConstructIterator(std.ReactorListIterator* self)
    {
        *(int*)self = 0;
        return self;
    }

    internal static AdApplicationFrameReactor** DereferenceIterator(std.ReactorListIterator* self)
    {
        // The reactor pointer is stored 8 bytes past the start of the node the iterator holds. The
        // returned address lies inside that node, so it is valid only while the node remains in
        // the list.
        return (AdApplicationFrameReactor**)(*(int*)self + 8);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IteratorNotEqual(std.ReactorListConstIterator* self, std.ReactorListConstIterator* _Right)
    {
        // Two iterators are equal exactly when they hold the same node pointer.
        return *(int*)self != *(int*)_Right;
    }

    internal static int GetObject(void* h, int c, void* pv)
    {
        // Forwards to GetObjectW: c is the size in bytes of the buffer at pv, and the result is
        // the number of bytes written, or 0 when the call fails.
        return GetObjectW(h, c, (void*)pv);
    }

    /// <summary>
    /// Tells whether _Ptr points into the characters held now, from the buffer start up to but not
    /// including start plus size times 2 bytes. For example, an inline buffer at 0x1000 with size 3
    /// accepts 0x1000 through 0x1005 and rejects 0x1006. A null _Ptr returns false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsPointerInsideString(std.wstring* self, char* _Ptr)
    {
        if (_Ptr != null)
        {
            char* data, start;
            // The capacity at offset 20 decides where the characters live. At 8 or more, the first
            // slot points to a heap block; below 8, the characters sit inline from offset 0.
            // ConstructString and TidyString set it to 7.
            uint reserved = (uint)(*(int*)((nint)self + 20));
            if (8 <= reserved)
            {
                start = (char*)*(int*)self;
            }
            else
            {
                start = (char*)self;
            }
            if (_Ptr >= start)
            {
                if (8 <= reserved)
                {
                    data = (char*)*(int*)self;
                }
                else
                {
                    data = (char*)self;
                }
                // The size at offset 16 counts characters without the terminator, so a pointer at
                // the terminator is outside the string.
                if ((nuint)(*(int*)((nint)self + 16) * 2 + (nint)data) > (nuint)_Ptr)
                {
                    return true;
                }
            }
        }
        return false;
    }

    internal static uint GetStringSize(std.wstring* self)
    {
        // Size in characters, not bytes, as kept at offset 16.
        return (uint)*(int*)((nint)self + 16);
    }

    /// <summary>
    /// Resets self to an empty inline string (capacity 7, size 0, zero at offset 0) before copying,
    /// so AssignString starts from a valid empty target. The length comes from scanning 2-byte
    /// units up to the first zero: for "ab" the scan stops 4 bytes on, and the length is 4 &gt;&gt;
    /// 1 = 2. _Ptr must be non-null and zero-terminated.
    /// </summary>
    internal static std.wstring* ConstructString(std.wstring* self, char* _Ptr)
    {
        *(int*)((nint)self + 20) = 7;
        *(int*)((nint)self + 16) = 0;
        *(short*)self = 0;
        char* end = _Ptr;
        if (*(short*)_Ptr != 0)
        {
            do {
                end = (char*)((nint)end + 2);
            } while(*(short*)end != 0);
        }
        // The byte distance is computed on 32-bit integers and halved to give a count of
        // characters.
        uint length = (uint)(((int)end - (int)_Ptr) >> 1);
        AssignString(self, _Ptr, length);
        return self;
    }

    /// <summary>
    /// Frees the heap block only when the capacity shows one is in use, then returns to the empty
    /// inline state. A second call sees capacity 7 and frees nothing.
    /// </summary>
    internal static void TidyString(std.wstring* self)
    {
        if (8 <= (uint)(*(int*)((nint)self + 20)))
        {
            delete((void*)*(int*)self);
        }
        *(int*)((nint)self + 20) = 7;
        *(int*)((nint)self + 16) = 0;
        *(short*)self = 0;
    }

    /// <summary>
    /// Records the new size and writes a zero character at index _Newsize in whichever buffer is
    /// active. It never grows the buffer, so _Newsize must not exceed the capacity at offset 20.
    /// </summary>
    internal static void SetStringSize(std.wstring* self, uint _Newsize)
    {
        *(int*)((nint)self + 16) = (int)_Newsize;
        char* data;
        if (8 <= (uint)(*(int*)((nint)self + 20)))
        {
            data = (char*)*(int*)self;
        }
        else
        {
            data = (char*)self;
        }
        *(short*)(((int)(_Newsize * 2)) + (int)data) = 0;
    }

    /// <summary>
    /// Destroying the timer releases nothing.
    /// </summary>
    internal static void DestroyTooltipTimer(AdApplicationButtonTooltipTimer* self)
    {
    }

    /// <summary>
    /// Forwards to SendMessageW and returns the result of the window procedure unchanged.
    /// </summary>
    internal static int SendMessage(HWND__* hWnd, uint Msg, uint wParam, int lParam)
    {
        return SendMessageW(hWnd, Msg, wParam, lParam);
    }
    /// <summary>
    /// The ARGB value is stored whole as the color's only 32-bit field.
    /// </summary>
    internal static Gdiplus.Color* ConstructColor(Gdiplus.Color* color, uint argb)
    {
        *(int*)color = (int)argb;
        return color;
    }

    /// <summary>
    /// Unpacks the rectangle in the layout InitializeRect writes and calls GdipFillRectangleI with
    /// two native handles: the one in the first slot of the graphics object and the brush handle at
    /// offset 4 of the brush. A failing status is also stored at offset 4 of the graphics object as
    /// its last status; a success leaves that slot as it was.
    /// </summary>
    internal static Gdiplus.Status FillRectangle(Gdiplus.Graphics* graphics, Gdiplus.Brush* brush, Gdiplus.Rect* rect)
    {
        Gdiplus.Status result;
        int left, top, width;
        int height = *(int*)((nint)rect + 12);
        width = *(int*)((nint)rect + 8);
        top = *(int*)((nint)rect + 4);
        left = *(int*)rect;
        Gdiplus.Status status = GdipFillRectangleI(*(int*)graphics, *(int*)((nint)brush + 4), left, top, width, height);
        if (status != Gdiplus.Status.Ok)
        {
            *(int*)((nint)graphics + 4) = (int)status;
            result = status;
        }
        else
        {
            result = Gdiplus.Status.Ok;
        }
        return result;
    }
    /// <summary>
    /// Same fill and status handling as the overload above, with the coordinates passed directly
    /// instead of through a rectangle.
    /// </summary>
    internal static Gdiplus.Status FillRectangle(Gdiplus.Graphics* graphics, Gdiplus.Brush* brush, int x, int y, int width, int height)
    {
        Gdiplus.Status result;
        Gdiplus.Status status = GdipFillRectangleI(*(int*)graphics, *(int*)((nint)brush + 4), x, y, width, height);
        if (status != Gdiplus.Status.Ok)
        {
            *(int*)((nint)graphics + 4) = (int)status;
            result = status;
        }
        else
        {
            result = Gdiplus.Status.Ok;
        }
        return result;
    }

    /// <summary>
    /// The end iterator holds the map's head node, which is stored at offset 4 of the map.
    /// </summary>
    internal static std.ButtonWindowMapIterator* GetMapEnd(std.ButtonWindowMap* map, std.ButtonWindowMapIterator* result)
    {
        *(int*)result = *(int*)((nint)map + 4);
        return result;
    }

    internal static std.ButtonWindowMapIterator* ConstructMapIterator(std.ButtonWindowMapIterator* self)
    {
        *(int*)self = 0;
        return self;
    }

    internal static std.ButtonWindowMapPair* DereferenceMapIterator(std.ButtonWindowMapIterator* self)
    {
        // Nodes start with left, parent and right pointers at 0, 4 and 8, so the key-value pair
        // begins at offset 12.
        return (std.ButtonWindowMapPair*)(*(int*)self + 12);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool MapIteratorEqual(std.ButtonWindowMapConstIterator* self, std.ButtonWindowMapConstIterator* _Right)
    {
        // Equality compares only the node pointers the iterators hold.
        return *(int*)self == *(int*)_Right;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool MapIteratorNotEqual(std.ButtonWindowMapConstIterator* self, std.ButtonWindowMapConstIterator* _Right)
    {
        return *(int*)self != *(int*)_Right;
    }

    /// <summary>
    /// The root is the parent link of the head node: the head pointer at offset 4 of the map, plus
    /// 4 bytes to reach its parent field.
    /// </summary>
    internal static std.be._Node** GetRootReference(std.ButtonWindowMap* map)
    {
        return (std.be._Node**)(*(int*)((nint)map + 4) + 4);
    }

    internal static void DeleteMapHead(std.ButtonWindowTreeStorage* map)
    {
        // Frees only the head node. The other nodes must already be erased, for example by
        // EraseSubtree.
        delete((void*)*(int*)((nint)map + 4));
    }

    internal static sbyte* GetNodeColor(std.be._Node* _Pnode)
    {
        // The color byte sits at offset 20 of the node.
        return (sbyte*)_Pnode + 20;
    }

    internal static sbyte* GetNodeIsNil(std.be._Node* _Pnode)
    {
        // A nonzero byte at offset 21 marks the head sentinel, which EraseSubtree uses to stop.
        return (sbyte*)_Pnode + 21;
    }
    internal static std.be._Node** GetNodeLeft(std.be._Node* _Pnode)
    {
        return (std.be._Node**)_Pnode;
    }

    internal static std.be._Node** GetNodeParent(std.be._Node* _Pnode)
    {
        return (std.be._Node**)((nint)_Pnode + 4);
    }

    internal static std.be._Node** GetNodeRight(std.be._Node* _Pnode)
    {
        return (std.be._Node**)((nint)_Pnode + 8);
    }

    internal static void DeallocateNode(std.ButtonWindowNodeAllocator* allocator, std.be._Node* _Ptr, uint count)
    {
        delete((void*)_Ptr);
    }

    /// <summary>
    /// Frees every node under _Rootnode. It recurses into the right child at offset 8 and then
    /// loops down the left child at offset 0, so the recursion depth follows right links only. The
    /// walk stops at a node whose byte at offset 21 is nonzero, so the head sentinel itself is
    /// never freed here.
    /// </summary>
    internal static void EraseSubtree(std.ButtonWindowMap* map, std.be._Node* _Rootnode)
    {
        std.be._Node* node = _Rootnode;
        if (*((sbyte*)_Rootnode + 21) == 0)
        {
            do {
                EraseSubtree(map, (std.be._Node*)*(int*)((nint)node + 8));
                node = (std.be._Node*)*(int*)node;
                delete((void*)_Rootnode);
                _Rootnode = node;
            } while (*((sbyte*)node + 21) == 0);
        }
    }

    /// <summary>
    /// The window handle becomes the key at offset 0, and the button pointer the value at offset 4.
    /// </summary>
    internal static std.ButtonWindowPair* ConstructPair(std.ButtonWindowPair* pair, HWND__** _Val1, AdApplicationButtonWnd** _Val2)
    {
        *(int*)pair = *(int*)_Val1;
        *(int*)((nint)pair + 4) = *(int*)_Val2;
        return pair;
    }

    internal static std.ButtonWindowInsertResult* InsertIntoMap(std.ButtonWindowMap* map, std.ButtonWindowInsertResult* result, std.ButtonWindowPair* _Val)
    {
        // A node is created from _Val first and then linked in by InsertMapNode, which fills
        // result with the outcome.
        InsertMapNode(map, result, NewMapNode((std.ButtonWindowTreeStorage*)map, _Val), false);
        return result;
    }

    /// <summary>
    /// Exchanges one byte between the two addresses.
    /// </summary>
    internal static void SwapBytes(sbyte* _Left, sbyte* _Right)
    {
        sbyte temp = *_Left;
        *_Left = *_Right;
        *_Right = temp;
    }

    /// <summary>
    /// Copies the two 32-bit fields of the pair into the node when _Pdest is non-null, and does
    /// nothing when it is null. The finally block runs cleanup only if the copy threw, and then
    /// calls the placement delete below.
    /// </summary>
    internal static void ConstructNodeValue(std.ButtonWindowPairAllocator* _Alval, std.ButtonWindowMapPair* _Pdest, std.ButtonWindowPair* _Src)
    {
        std.ButtonWindowMapPair* destination = _Pdest;
        bool constructed = false;
        try
        {
            if (_Pdest != null)
            {
                *(int*)_Pdest = *(int*)_Src;
                *(int*)((nint)_Pdest + 4) = *(int*)((nint)_Src + 4);
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)destination, (void*)_Pdest);
            }
        }
    }

    /// <summary>
    /// The placement form takes no action, so the block at place stays allocated.
    /// </summary>
    internal static void delete(void* pointer, void* place)
    {
    }

    /// <summary>
    /// Copies only the field at offset 4.
    /// </summary>
    internal static AdMenuBar* AssignMenuBar(AdMenuBar* self, AdMenuBar* other)
    {
        *(int*)((nint)self + 4) = *(int*)((nint)other + 4);
        return self;
    }

    /// <summary>
    /// Returns 0 when the flag byte at offset 4 is set; otherwise returns the stored offset at 192.
    /// For example, with the flag set and 36 stored, the result is 0; with the flag clear, it is
    /// 36.
    /// </summary>
    internal static int GetFrameOffset(AdImpApplicationFrame* self)
    {
        int result;
        if (*((byte*)self + 4) != 0)
        {
            result = 0;
        }
        else
        {
            result = *(int*)((nint)self + 192);
        }
        return result;
    }

    // Frame

    internal static void CreateFrameHost(HWND__* hParent)
    {
        // The host is created only once. While CurrentFrameHost is set, later calls do nothing, even with a
        // different parent window.
        if (CurrentFrameHost == null)
        {
            // The host is a single 4-byte slot that holds the implementation pointer.
            AdApplicationFrameHost* host = (AdApplicationFrameHost*)@new(4u);
            bool hostConstructed = false;
            AdApplicationFrameHost* created = null;
            try
            {
                // If the host allocation returned null, created stays null and CurrentFrameHost is left null, so
                // the next call tries again.
                if (host != null)
                {
                    // The implementation block is 32 bytes. The Imp* methods use its slots at
                    // offsets 0, 4, 8, 16 and 24 and its flag byte at 28.
                    AdApplicationFrameHostImp* impMemory = (AdApplicationFrameHostImp*)@new(32u);
                    bool impConstructed = false;
                    AdApplicationFrameHostImp* imp = null;
                    try
                    {
                        if (impMemory != null)
                        {
                            imp = ConstructFrameHostImp(impMemory, hParent);
                        }
                        impConstructed = true;
                    }
                    finally
                    {
                        // If ConstructFrameHostImp throws, impConstructed stays false, so its
                        // memory is released here. The exception then reaches the outer finally,
                        // which releases the host too, and CurrentFrameHost stays null.
                        if (!impConstructed)
                        {
                            delete((void*)impMemory);
                        }
                    }
                    *(int*)host = (int)imp;
                    created = host;
                }
                hostConstructed = true;
            }
            finally
            {
                if (!hostConstructed)
                {
                    delete((void*)host);
                }
            }
            // Published only after construction finishes. If the implementation allocation
            // returned null, the host is still published with a zero slot.
            CurrentFrameHost = created;
        }
    }

    /// <summary>
    /// Null before the first successful CreateFrameHost and after DestroyFrameHost.
    /// </summary>
    internal static AdApplicationFrameHost* GetFrameHost()
    {
        return CurrentFrameHost;
    }

    internal static void DestroyFrameHost(AdApplicationFrameHost* host)
    {
        AdApplicationFrameHostImp* imp = (AdApplicationFrameHostImp*)*(int*)host;
        // Only the implementation is destroyed and freed here. The slot is zeroed and CurrentFrameHost cleared,
        // so a later CreateFrameHost builds a fresh host.
        if (imp != null)
        {
            DestroyFrameHostImp(imp);
            delete((void*)imp);
        }
        *(int*)host = 0;
        // Cleared regardless of whether host is the current one.
        CurrentFrameHost = null;
    }

    /// <summary>
    /// Every Host* method below reads the implementation pointer from the host's first slot without
    /// a null check and passes its arguments through unchanged, so the host must come from a
    /// completed CreateFrameHost.
    /// </summary>
    internal static void HostShow(AdApplicationFrameHost* host, [MarshalAs(UnmanagedType.U1)] bool bShow)
    {
        ImpShow((AdApplicationFrameHostImp*)*(int*)host, bShow);
    }

    internal static HWND__* HostGetWindow(AdApplicationFrameHost* host)
    {
        return ImpGetWindow((AdApplicationFrameHostImp*)*(int*)host);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HostIncludeShowMenuBarCommand(AdApplicationFrameHost* host, [MarshalAs(UnmanagedType.U1)] bool bInclude)
    {
        return ImpIncludeShowMenuBarCommand((AdApplicationFrameHostImp*)*(int*)host, bInclude);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HostGetToolBarSize(AdApplicationFrameHost* host, double* dWidth, double* dHeight)
    {
        return ImpGetToolBarSize((AdApplicationFrameHostImp*)*(int*)host, dWidth, dHeight);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HostSetMaxWidth(AdApplicationFrameHost* host, int nWidth)
    {
        return ImpSetMaxWidth((AdApplicationFrameHostImp*)*(int*)host, nWidth);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HostSetPosition(AdApplicationFrameHost* host, tagPOINT* position, tagSIZE* size)
    {
        return ImpSetPosition((AdApplicationFrameHostImp*)*(int*)host, position, size);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HostIsToolBarVisible(AdApplicationFrameHost* host)
    {
        return ImpIsToolBarVisible((AdApplicationFrameHostImp*)*(int*)host);
    }

    internal static void HostSetFrameService(AdApplicationFrameHost* host, IAdApplicationFrameService* pAppFrameService)
    {
        ImpSetFrameService((AdApplicationFrameHostImp*)*(int*)host, pAppFrameService);
    }

    internal static IAdApplicationFrameService* HostGetFrameService(AdApplicationFrameHost* host)
    {
        return ImpGetFrameService((AdApplicationFrameHostImp*)*(int*)host);
    }

    internal static void HostSetOffsetTabs(AdApplicationFrameHost* host, [MarshalAs(UnmanagedType.U1)] bool bOffset)
    {
        ImpSetOffsetTabs((AdApplicationFrameHostImp*)*(int*)host, bOffset);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HostGetOffsetTabs(AdApplicationFrameHost* host)
    {
        return ImpGetOffsetTabs((AdApplicationFrameHostImp*)*(int*)host);
    }

    internal static void HostSetMenuBarVisible(AdApplicationFrameHost* host, [MarshalAs(UnmanagedType.U1)] bool bIsVisible)
    {
        ImpSetMenuBarVisible((AdApplicationFrameHostImp*)*(int*)host, bIsVisible);
    }

    internal static void HostSetToolBarGradient(AdApplicationFrameHost* host, uint topColor, uint bottomColor)
    {
        ImpSetToolBarGradient((AdApplicationFrameHostImp*)*(int*)host, topColor, bottomColor);
    }

    internal static void HostSetInfoCenterGradient(AdApplicationFrameHost* host, uint topColor, uint bottomColor)
    {
        ImpSetInfoCenterGradient((AdApplicationFrameHostImp*)*(int*)host, topColor, bottomColor);
    }

    internal static HWND__* HostGetInfoCenterWindow(AdApplicationFrameHost* host)
    {
        return ImpGetInfoCenterWindow((AdApplicationFrameHostImp*)*(int*)host);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HostGetInfoCenterSize(AdApplicationFrameHost* host, double* dWidth, double* dHeight)
    {
        return ImpGetInfoCenterSize((AdApplicationFrameHostImp*)*(int*)host, dWidth, dHeight);
    }

    internal static void HostTrackInfoCenterSize(AdApplicationFrameHost* host, [MarshalAs(UnmanagedType.U1)] bool bTrack)
    {
        ImpTrackInfoCenterSize((AdApplicationFrameHostImp*)*(int*)host, bTrack);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HostGetInfoCenterMaxWidth(AdApplicationFrameHost* host, double* width)
    {
        return ImpGetInfoCenterMaxWidth((AdApplicationFrameHostImp*)*(int*)host, width);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HostGetInfoCenterMinWidth(AdApplicationFrameHost* host, double* width)
    {
        return ImpGetInfoCenterMinWidth((AdApplicationFrameHostImp*)*(int*)host, width);
    }

    internal static void HostExpand(AdApplicationFrameHost* host, [MarshalAs(UnmanagedType.U1)] bool bExpand)
    {
        ImpExpand((AdApplicationFrameHostImp*)*(int*)host, bExpand);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HostIsExpanded(AdApplicationFrameHost* host, bool* bExpanded)
    {
        return ImpIsExpanded((AdApplicationFrameHostImp*)*(int*)host, bExpanded);
    }

    /// <summary>
    /// The names of the visibility, enabled and state wrappers from here on do not match their
    /// targets. The call inside each one shows which implementation setting it reaches.
    /// </summary>
    internal static void HostSetVisible(AdApplicationFrameHost* host, [MarshalAs(UnmanagedType.U1)] bool bVisible)
    {
        ImpSetApplicationButtonVisible((AdApplicationFrameHostImp*)*(int*)host, bVisible);
    }

    internal static void HostSetEnabled(AdApplicationFrameHost* host, [MarshalAs(UnmanagedType.U1)] bool bEnabled)
    {
        ImpSetApplicationButtonEnabled((AdApplicationFrameHostImp*)*(int*)host, bEnabled);
    }

    internal static void HostSetSecondEnabled(AdApplicationFrameHost* host, [MarshalAs(UnmanagedType.U1)] bool bEnabled)
    {
        ImpSetApplicationFrameEnabled((AdApplicationFrameHostImp*)*(int*)host, bEnabled);
    }

    internal static void HostSetThirdEnabled(AdApplicationFrameHost* host, [MarshalAs(UnmanagedType.U1)] bool bEnabled)
    {
        ImpSetVistaCompositionEnabled((AdApplicationFrameHostImp*)*(int*)host, bEnabled);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HostGetState(AdApplicationFrameHost* host)
    {
        return ImpIsQuickAccessToolBarVisible((AdApplicationFrameHostImp*)*(int*)host);
    }

    internal static void HostSetSecondVisible(AdApplicationFrameHost* host, [MarshalAs(UnmanagedType.U1)] bool bVisible)
    {
        ImpSetQuickAccessToolBarVisible((AdApplicationFrameHostImp*)*(int*)host, bVisible);
    }

    internal static void HostSetActive(AdApplicationFrameHost* host, [MarshalAs(UnmanagedType.U1)] bool bActive)
    {
        ImpSetApplicationActive((AdApplicationFrameHostImp*)*(int*)host, bActive);
    }

    internal static void HostSetSecondActive(AdApplicationFrameHost* host, [MarshalAs(UnmanagedType.U1)] bool bActive)
    {
        ImpSetNonClientActive((AdApplicationFrameHostImp*)*(int*)host, bActive);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HostGetFirstState(AdApplicationFrameHost* host)
    {
        return ImpProcessHelp((AdApplicationFrameHostImp*)*(int*)host);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HostGetSecondState(AdApplicationFrameHost* host)
    {
        return ImpIsKeyTipTextEntryInProgress((AdApplicationFrameHostImp*)*(int*)host);
    }

    /// <summary>
    /// The slot holds a GCHandle stored as a 32-bit integer. Freeing it lets the garbage collector
    /// reclaim the managed object, and zeroing the slot marks the root empty. A slot that is
    /// already zero makes the conversion to GCHandle throw.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void ReleaseRootHandle(bk* root)
    {
        IntPtr handlePointer = new IntPtr(*(int*)root);
        GCHandle handle = (GCHandle)handlePointer;
        handle.Free();
        *(int*)root = 0;
    }

    internal static AdApplicationFrameHostImp* GetHostImp(AdApplicationFrameHost* pHost)
    {
        return (AdApplicationFrameHostImp*)*(int*)pHost;
    }

    internal static HWND__* ImpGetWindow(AdApplicationFrameHostImp* self)
    {
        // The HwndSource root at offset 4 must be set, because its Handle is read without a null
        // check.
        IntPtr handle = ((HwndSource)HwndSourceRootDeref((bn*)((nint)self + 4))).Handle;
        return (HWND__*)handle.ToPointer();
    }

    /// <summary>
    /// Keeps PropertyChanged subscriptions in step with the collection. Removed ribbon items are
    /// unhooked before new ones are hooked, so an item that appears in both lists ends up
    /// subscribed once. Entries that are not RibbonItem are skipped.
    /// </summary>
    internal static void OnRibbonItemsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        if (e != null)
        {
            if (e.OldItems != null)
            {
                for (int index = 0; index < e.OldItems.Count; index++)
                {
                    Autodesk.Windows.RibbonItem oldItem = e.OldItems[index] as Autodesk.Windows.RibbonItem;
                    if (oldItem != null)
                    {
                        oldItem.PropertyChanged -= new PropertyChangedEventHandler(OnRibbonItemPropertyChanged);
                    }
                }
            }
            if (e.NewItems != null)
            {
                for (int index = 0; index < e.NewItems.Count; index++)
                {
                    Autodesk.Windows.RibbonItem newItem = e.NewItems[index] as Autodesk.Windows.RibbonItem;
                    if (newItem != null)
                    {
                        newItem.PropertyChanged += new PropertyChangedEventHandler(OnRibbonItemPropertyChanged);
                    }
                }
            }
        }
    }

    internal static void OnRibbonItemPropertyChanged(object sender, PropertyChangedEventArgs args)
    {
        if (args != null)
        {
            // Only IsVisible queues a relayout, once for each change; other property names are
            // ignored.
            if (args.PropertyName == "IsVisible")
            {
                QueueTrayRelayout();
            }
        }
    }

    /// <summary>
    /// Does nothing until a frame host exists. A newly set Ribbon receives the offset-tabs flag
    /// saved by ImpSetOffsetTabs, because that setter only reaches a ribbon that existed at the
    /// time. A location change shows the host only when the toolbar is visible and placed at Left,
    /// hides it otherwise, and then queues a relayout; with no toolbar, nothing happens.
    /// </summary>
    internal static void OnComponentManagerPropertyChanged(object sender, PropertyChangedEventArgs args)
    {
        AdApplicationFrameHost* host = GetFrameHost();
        if (host != null)
        {
            if (args.PropertyName == "Ribbon" && Autodesk.Windows.ComponentManager.Ribbon != null)
            {
                Autodesk.Windows.ComponentManager.Ribbon.OffsetTabs = HostGetOffsetTabs(host);
            }
            else if (args.PropertyName == "QuickAccessToolBarLocation")
            {
                Autodesk.Windows.ToolBars.QuickAccessToolBarSource toolBar = Autodesk.Windows.ComponentManager.QuickAccessToolBar;
                if (toolBar != null)
                {
                    bool show = Autodesk.Windows.ComponentManager.QuickAccessToolBarLocation == Autodesk.Windows.ToolBars.QuickAccessToolBarLocation.Left
                        && ((Autodesk.Windows.ToolBars.ToolBarSource)toolBar).IsVisible;
                    HostShow(host, show);
                    QueueTrayRelayout();
                }
            }
        }
    }

    /// <summary>
    /// When showing, the tray control becomes the HwndSource's root visual only if no root visual
    /// is set yet, so an existing one is kept. The tray's WPF visibility then follows bShow, using
    /// Hidden rather than Collapsed. The native window follows through ShowWindow with SW_SHOW (5)
    /// or SW_HIDE (0).
    /// </summary>
    internal static void ImpShow(AdApplicationFrameHostImp* self, [MarshalAs(UnmanagedType.U1)] bool bShow)
    {
        if (bShow)
        {
            bn* source = (bn*)((nint)self + 4);
            if (HwndSourceRootGet(source) != null && ((HwndSource)HwndSourceRootDeref(source)).RootVisual == null)
            {
                ((HwndSource)HwndSourceRootDeref(source)).RootVisual = (Visual)TrayControlRootGet((bm*)self);
            }
        }
        if (TrayControlRootGet((bm*)self) != null)
        {
            TrayControlRootDeref((bm*)self).Visibility = bShow ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
        }
        IntPtr handle = ((HwndSource)HwndSourceRootDeref((bn*)((nint)self + 4))).Handle;
        HWND__* window = (HWND__*)handle.ToPointer();
        if (window != null)
        {
            ShowWindow(window, bShow ? 5 : 0);
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ImpIncludeShowMenuBarCommand(AdApplicationFrameHostImp* self, [MarshalAs(UnmanagedType.U1)] bool bInclude)
    {
        // The quick access toolbar root sits at offset 8. False means no toolbar was present and
        // nothing changed.
        bo* toolBar = (bo*)((nint)self + 8);
        if (QuickAccessToolBarRootGet(toolBar) != null)
        {
            QuickAccessToolBarRootDeref(toolBar).IsShowMenuBarCommandVisible = bInclude;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Fails when there is no tray control, no quick access toolbar, or nWidth is negative. When
    /// nWidth is below the toolbar's MinimumWidth, the tray and its window are hidden and false is
    /// returned; a NaN minimum never hides them. Otherwise the window is shown again if it is
    /// hidden and the toolbar is visible at Left, and the tray's MaxWidth becomes nWidth. For
    /// example, with a minimum of 120, nWidth 100 hides and returns false, while nWidth 150 shows
    /// and caps the width at 150.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ImpSetMaxWidth(AdApplicationFrameHostImp* self, int nWidth)
    {
        if (TrayControlRootGet((bm*)self) != null)
        {
            bo* toolBar = (bo*)((nint)self + 8);
            if (QuickAccessToolBarRootGet(toolBar) != null && nWidth >= 0)
            {
                double minimumWidth = QuickAccessToolBarRootDeref(toolBar).MinimumWidth;
                bool tooNarrow = false;
                try
                {
                    // Any exception during the check is swallowed and leaves tooNarrow false, so
                    // the width is applied.
                    tooNarrow = !double.IsNaN(minimumWidth) && nWidth < minimumWidth;
                }
                catch (Exception)
                {
                }
                if (tooNarrow)
                {
                    if (TrayControlRootGet((bm*)self) != null)
                    {
                        TrayControlRootDeref((bm*)self).Visibility = System.Windows.Visibility.Hidden;
                    }
                    IntPtr handle = ((HwndSource)HwndSourceRootDeref((bn*)((nint)self + 4))).Handle;
                    HWND__* window = (HWND__*)handle.ToPointer();
                    if (window != null)
                    {
                        ShowWindow(window, 0);
                    }
                    return false;
                }
                HWND__* frameWindow = ImpGetWindow(self);
                // The show condition matches ImpIsToolBarVisible, so a toolbar hidden by an
                // earlier narrow width reappears once it fits.
                if (frameWindow != null && IsWindowVisible(frameWindow) == 0 && Autodesk.Windows.ComponentManager.QuickAccessToolBarLocation == Autodesk.Windows.ToolBars.QuickAccessToolBarLocation.Left && ((Autodesk.Windows.ToolBars.ToolBarSource)Autodesk.Windows.ComponentManager.QuickAccessToolBar).IsVisible)
                {
                    ImpShow(self, true);
                }
                ((FrameworkElement)TrayControlRootDeref((bm*)self)).MaxWidth = (double)nWidth;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns false only when the host window handle is zero. With a null insert-after handle and
    /// no flags, SetWindowPos also moves the window to the top of the z-order. The tray's diagonal
    /// brush is then updated with the same x and y.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ImpSetPosition(AdApplicationFrameHostImp* self, tagPOINT* position, tagSIZE* size)
    {
        HWND__* window;
        IntPtr handle = ((HwndSource)HwndSourceRootDeref((bn*)((nint)self + 4))).Handle;
        window = (HWND__*)handle.ToPointer();
        if (window != null)
        {
            SetWindowPos(window, null, *(int*)position, *(int*)((nint)position + 4), *(int*)size, *(int*)((nint)size + 4), 0);
            if (TrayControlRootGet((bm*)self) != null)
            {
                TrayControlRootDeref((bm*)self).UpdateDiagonalBrush(*(int*)position, *(int*)((nint)position + 4));
            }
            return true;
        }
        return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ImpIsToolBarVisible(AdApplicationFrameHostImp* self)
    {
        bool visible = false;
        bo* toolBar = (bo*)((nint)self + 8);

        if (QuickAccessToolBarRootGet(toolBar) != null)
        {
            // True only when the toolbar exists, is visible and sits at Left, the same condition
            // used to show the host.
            visible = QuickAccessToolBarRootDeref(toolBar).IsVisible && Autodesk.Windows.ComponentManager.QuickAccessToolBarLocation == Autodesk.Windows.ToolBars.QuickAccessToolBarLocation.Left;
        }
        return visible;
    }

    /// <summary>
    /// Stores the raw pointer at offset 24. ImpTrackInfoCenterSize hands this value to the
    /// info-center handler when it first creates one, so set the service before tracking starts.
    /// </summary>
    internal static void ImpSetFrameService(AdApplicationFrameHostImp* self, IAdApplicationFrameService* pAppFrameService)
    {
        *(int*)((nint)self + 24) = (int)pAppFrameService;
    }

    internal static IAdApplicationFrameService* ImpGetFrameService(AdApplicationFrameHostImp* self)
    {
        return (IAdApplicationFrameService*)*(int*)((nint)self + 24);
    }

    /// <summary>
    /// The flag at offset 28 is kept so that OnComponentManagerPropertyChanged can apply it to a
    /// ribbon created later.
    /// </summary>
    internal static void ImpSetOffsetTabs(AdApplicationFrameHostImp* self, [MarshalAs(UnmanagedType.U1)] bool bOffset)
    {
        *(byte*)((nint)self + 28) = (byte)(bOffset ? 1 : 0);
        if (Autodesk.Windows.ComponentManager.Ribbon != null)
        {
            Autodesk.Windows.ComponentManager.Ribbon.OffsetTabs = bOffset;
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ImpGetOffsetTabs(AdApplicationFrameHostImp* self)
    {
        return *((byte*)self + 28) != 0;
    }

    internal static void ImpSetMenuBarVisible(AdApplicationFrameHostImp* self, [MarshalAs(UnmanagedType.U1)] bool bIsVisible)
    {
        bo* toolBar = (bo*)((nint)self + 8);
        if (QuickAccessToolBarRootGet(toolBar) != null)
        {
            QuickAccessToolBarRootDeref(toolBar).IsMenuBarVisible = bIsVisible;
        }
    }

    internal static void ImpSetToolBarGradient(AdApplicationFrameHostImp* self, uint topColor, uint bottomColor)
    {
        // Reads the color as three bytes: the low byte is red, the next is green, the third is
        // blue, and the top byte is ignored; alpha is always 255. For example, 0x00FF8000 gives
        // red 0x00, green 0x80 and blue 0xFF.
        System.Windows.Media.Color top = System.Windows.Media.Color.FromArgb(byte.MaxValue, (byte)topColor, (byte)(topColor >> 8), (byte)(topColor >> 16));
        System.Windows.Media.Color bottom = System.Windows.Media.Color.FromArgb(byte.MaxValue, (byte)bottomColor, (byte)(bottomColor >> 8), (byte)(bottomColor >> 16));
        Autodesk.Windows.ComponentManager.SetQuickAccessToolBarGradientBrush(top, bottom);
    }

    internal static void ImpSetInfoCenterGradient(AdApplicationFrameHostImp* self, uint topColor, uint bottomColor)
    {
        // Same byte-to-channel conversion as ImpSetToolBarGradient, applied to the info center
        // brush.
        Autodesk.Windows.ComponentManager.SetInfoCenterGradientBrush(System.Windows.Media.Color.FromArgb(255, (byte)topColor, (byte)(topColor >> 8), (byte)(topColor >> 16)), System.Windows.Media.Color.FromArgb(255, (byte)bottomColor, (byte)(bottomColor >> 8), (byte)(bottomColor >> 16)));
    }

    internal static HWND__* ImpGetInfoCenterWindow(AdApplicationFrameHostImp* self)
    {
        // Null when no info center host exists yet.
        if (Autodesk.Windows.ComponentManager.InfoCenterToolBarHost == null)
        {
            return null;
        }
        IntPtr handle = Autodesk.Windows.ComponentManager.InfoCenterToolBarHost.Handle;
        return (HWND__*)handle.ToPointer();
    }

    /// <summary>
    /// The handler root at offset 16 is created on the first call and receives the service pointer
    /// held at that moment. Each later call only adds or removes the size-changed subscription.
    /// </summary>
    internal static void ImpTrackInfoCenterSize(AdApplicationFrameHostImp* self, [MarshalAs(UnmanagedType.U1)] bool bTrack)
    {
        bq* infoCenter = (bq*)((nint)self + 16);
        if (InfoCenterHandlerRootGet(infoCenter) == null)
        {
            InfoCenterHandlerRootAssign(infoCenter, new InfoCenterEventHandler((IAdApplicationFrameService*)*(int*)((nint)self + 24)));
        }
        if (bTrack)
            InfoCenterHandlerRootDeref(infoCenter).AddSizeChangedEvent();
        else InfoCenterHandlerRootDeref(infoCenter).RemoveSizeChangedEvent();
    }

    /// <summary>
    /// width is zeroed first, so a false result leaves it at 0. True means the info center toolbar
    /// exists and its MaxWidth was copied.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ImpGetInfoCenterMaxWidth(AdApplicationFrameHostImp* self, double* width)
    {
        *width = 0;
        Autodesk.Private.Windows.ToolBars.ToolBarControl toolBar = Autodesk.Windows.ComponentManager.InfoCenterToolBar;
        if (toolBar != null)
        {
            *width = ((FrameworkElement)toolBar).MaxWidth;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same contract as ImpGetInfoCenterMaxWidth, reading MinWidth instead.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ImpGetInfoCenterMinWidth(AdApplicationFrameHostImp* self, double* width)
    {
        *width = 0;
        Autodesk.Private.Windows.ToolBars.ToolBarControl toolBar = Autodesk.Windows.ComponentManager.InfoCenterToolBar;
        if (toolBar != null)
        {
            *width = ((FrameworkElement)toolBar).MinWidth;
            return true;
        }
        return false;
    }
}
