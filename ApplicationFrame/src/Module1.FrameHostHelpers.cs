/*
 * Connects a native application-frame host to the managed ribbon's static ComponentManager, and
 * provides helpers that work on native strings, vectors, lists and GDI+ wrappers by reading and
 * writing raw memory at fixed byte offsets. Most Imp methods ignore their host pointer and read or
 * set ComponentManager state directly. Six Root families let native structs keep managed objects
 * alive: each stores a GCHandle value as a 32-bit int in a slot, and the calls must run in the
 * order Init, Assign, Get or Deref, then Free. The application menu is a single lazily created
 * native wrapper kept in CurrentApplicationMenu, built by CreateApplicationMenu and removed by
 * DestroyApplicationMenu. The container helpers assume 4-byte pointers, so element and node fields
 * sit 4 bytes apart.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Threading;
using Autodesk.Windows;
using Autodesk.Windows.ToolBars;
using Autodesk.Private.Windows.ToolBars;

partial class Module1
{
    /// <summary>
    /// Reports the expanded state as the IsEnabled flag of the last item in the InfoCenter toolbar
    /// source. When there is no toolbar or no source, it returns false and leaves *bExpanded
    /// unwritten, so the caller must check the return value before using the flag. An empty item
    /// list makes the index -1, which is out of range.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ImpIsExpanded(AdApplicationFrameHostImp* c, bool* bExpanded)
    {
        ToolBarControl infoCenterToolBar = ComponentManager.InfoCenterToolBar;
        ToolBarSource toolBarSource = ((infoCenterToolBar != null) ? infoCenterToolBar.Source : null);
        if (toolBarSource == null)
        {
            return false;
        }
        RibbonItem ribbonItem = toolBarSource.Items[toolBarSource.Items.Count - 1];
        *bExpanded = ribbonItem.IsEnabled;
        return true;
    }

    /// <summary>
    /// This setter and the ones after it write straight through to a static ComponentManager flag
    /// and never read c, so the result is the same whichever host calls them.
    /// </summary>
    internal unsafe static void ImpSetApplicationButtonVisible(AdApplicationFrameHostImp* c, [MarshalAs(UnmanagedType.U1)] bool bVisible)
    {
        ComponentManager.IsApplicationButtonVisible = bVisible;
    }

    internal unsafe static void ImpSetApplicationButtonEnabled(AdApplicationFrameHostImp* c, [MarshalAs(UnmanagedType.U1)] bool bEnabled)
    {
        ComponentManager.IsApplicationButtonEnabled = bEnabled;
    }

    internal unsafe static void ImpSetApplicationFrameEnabled(AdApplicationFrameHostImp* c, [MarshalAs(UnmanagedType.U1)] bool bEnabled)
    {
        ComponentManager.IsApplicationFrameEnabled = bEnabled;
    }

    internal unsafe static void ImpSetVistaCompositionEnabled(AdApplicationFrameHostImp* c, [MarshalAs(UnmanagedType.U1)] bool bEnabled)
    {
        ComponentManager.IsVistaCompositionEnabled = bEnabled;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ImpIsQuickAccessToolBarVisible(AdApplicationFrameHostImp* c)
    {
        // The host keeps a handle slot at offset 8 whose target is the QuickAccessToolBarSource.
        // Reading before QuickAccessToolBarRootAssign has set a target returns null and throws here.
        return QuickAccessToolBarRootDeref((bo*)((nint)c + 8)).IsVisible;
    }

    /// <summary>
    /// Writes through the same handle slot as the getter above, so it also needs a target assigned
    /// there first.
    /// </summary>
    internal unsafe static void ImpSetQuickAccessToolBarVisible(AdApplicationFrameHostImp* c, [MarshalAs(UnmanagedType.U1)] bool bVisible)
    {
        QuickAccessToolBarRootDeref((bo*)((nint)c + 8)).IsVisible = bVisible;
    }

    internal unsafe static void ImpSetApplicationActive(AdApplicationFrameHostImp* c, [MarshalAs(UnmanagedType.U1)] bool bActive)
    {
        ComponentManager.IsApplicationActive = bActive;
    }

    internal unsafe static void ImpSetNonClientActive(AdApplicationFrameHostImp* c, [MarshalAs(UnmanagedType.U1)] bool bActive)
    {
        ComponentManager.IsNCActive = bActive;
    }

    /// <summary>
    /// Returns the result of ComponentManager.ProcessHelp, marshalled as a one-byte bool for the
    /// native caller.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ImpProcessHelp(AdApplicationFrameHostImp* c)
    {
        return ComponentManager.ProcessHelp();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ImpIsKeyTipTextEntryInProgress(AdApplicationFrameHostImp* c)
    {
        return ComponentManager.Settings.KeyTipManager.IsTextEntryInProgress();
    }

    /// <summary>
    /// Allocates a normal GCHandle with no target and stores its value as a 32-bit int in the first
    /// four bytes of the slot. Native memory cannot hold a managed reference, so the handle is what
    /// keeps a later-assigned DispatcherOperation reachable. The handle stays allocated until
    /// DispatcherOperationRootFree runs on the same slot.
    /// </summary>
    [SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static bl* DispatcherOperationRootInit(bl* c)
    {
        IntPtr intPtr = GCHandle.ToIntPtr(GCHandle.Alloc(null));
        *(int*)c = intPtr.ToInt32();
        return c;
    }

    [SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static void DispatcherOperationRootFree(bl* c)
    {
        // Must be paired with exactly one DispatcherOperationRootInit on the same slot. Freeing a zeroed or already freed
        // slot throws. The slot is zeroed afterwards so a stale handle value is not kept.
        IntPtr intPtr = new IntPtr(*(int*)c);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Free();
        *(int*)c = 0;
    }

    /// <summary>
    /// Replaces the target of the existing handle. The handle value itself does not change, so the
    /// slot needs no rewrite. The slot must hold a live handle from Init; a freed handle makes the
    /// Target setter throw.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static bl* DispatcherOperationRootAssign(bl* c, DispatcherOperation value)
    {
        IntPtr intPtr = new IntPtr(*(int*)c);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = value;
        return c;
    }

    /// <summary>
    /// Returns the current target cast to DispatcherOperation, or null if nothing has been assigned
    /// since Init.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static DispatcherOperation DispatcherOperationRootGet(bl* c)
    {
        IntPtr intPtr = new IntPtr(*(int*)c);
        GCHandle gcHandle = (GCHandle)intPtr;
        return (DispatcherOperation)gcHandle.Target;
    }

    /// <summary>
    /// Reads the same target in the same way as DispatcherOperationRootGet.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static DispatcherOperation DispatcherOperationRootDeref(bl* c)
    {
        IntPtr intPtr = new IntPtr(*(int*)c);
        GCHandle gcHandle = (GCHandle)intPtr;
        return (DispatcherOperation)gcHandle.Target;
    }

    /// <summary>
    /// Uses the same handle-slot scheme as the DispatcherOperation family, here for a
    /// ToolBarTrayControl. Init must run before any Assign, Get or Deref, and Free runs last.
    /// </summary>
    [SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static bm* TrayControlRootInit(bm* c)
    {
        IntPtr intPtr = GCHandle.ToIntPtr(GCHandle.Alloc(null));
        *(int*)c = intPtr.ToInt32();
        return c;
    }

    /// <summary>
    /// Frees the handle and zeroes the slot, so a second Free on the same slot fails instead of
    /// releasing another handle.
    /// </summary>
    [SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static void TrayControlRootFree(bm* c)
    {
        IntPtr intPtr = new IntPtr(*(int*)c);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Free();
        *(int*)c = 0;
    }

    /// <summary>
    /// Only the handle's target changes here; the int stored in the slot stays the same.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static bm* TrayControlRootAssign(bm* c, ToolBarTrayControl value)
    {
        IntPtr intPtr = new IntPtr(*(int*)c);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = value;
        return c;
    }

    [SecuritySafeCritical]
    internal unsafe static ToolBarTrayControl TrayControlRootGet(bm* c)
    {
        IntPtr intPtr = new IntPtr(*(int*)c);
        GCHandle gcHandle = (GCHandle)intPtr;
        return (ToolBarTrayControl)gcHandle.Target;
    }

    [SecuritySafeCritical]
    internal unsafe static ToolBarTrayControl TrayControlRootDeref(bm* c)
    {
        IntPtr intPtr = new IntPtr(*(int*)c);
        GCHandle gcHandle = (GCHandle)intPtr;
        return (ToolBarTrayControl)gcHandle.Target;
    }

    /// <summary>
    /// Same handle-slot scheme, here holding a ToolBarHwndSource.
    /// </summary>
    [SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static bn* HwndSourceRootInit(bn* c)
    {
        IntPtr intPtr = GCHandle.ToIntPtr(GCHandle.Alloc(null));
        *(int*)c = intPtr.ToInt32();
        return c;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void HwndSourceRootFree(bn* c)
    {
        IntPtr intPtr = new IntPtr(*(int*)c);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Free();
        *(int*)c = 0;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static bn* HwndSourceRootAssign(bn* c, ToolBarHwndSource value)
    {
        IntPtr intPtr = new IntPtr(*(int*)c);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = value;
        return c;
    }

    [SecuritySafeCritical]
    internal unsafe static ToolBarHwndSource HwndSourceRootGet(bn* c)
    {
        IntPtr intPtr = new IntPtr(*(int*)c);
        GCHandle gcHandle = (GCHandle)intPtr;
        return (ToolBarHwndSource)gcHandle.Target;
    }

    [SecuritySafeCritical]
    internal unsafe static ToolBarHwndSource HwndSourceRootDeref(bn* c)
    {
        IntPtr intPtr = new IntPtr(*(int*)c);
        GCHandle gcHandle = (GCHandle)intPtr;
        return (ToolBarHwndSource)gcHandle.Target;
    }

    /// <summary>
    /// Sets up the slot that ImpIsQuickAccessToolBarVisible and ImpSetQuickAccessToolBarVisible
    /// read at host offset 8. Those methods fail until QuickAccessToolBarRootAssign has given the
    /// slot a target.
    /// </summary>
    [SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static bo* QuickAccessToolBarRootInit(bo* c)
    {
        IntPtr intPtr = GCHandle.ToIntPtr(GCHandle.Alloc(null));
        *(int*)c = intPtr.ToInt32();
        return c;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void QuickAccessToolBarRootFree(bo* c)
    {
        IntPtr intPtr = new IntPtr(*(int*)c);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Free();
        *(int*)c = 0;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static bo* QuickAccessToolBarRootAssign(bo* c, QuickAccessToolBarSource value)
    {
        IntPtr intPtr = new IntPtr(*(int*)c);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = value;
        return c;
    }

    [SecuritySafeCritical]
    internal unsafe static QuickAccessToolBarSource QuickAccessToolBarRootGet(bo* c)
    {
        IntPtr intPtr = new IntPtr(*(int*)c);
        GCHandle gcHandle = (GCHandle)intPtr;
        return (QuickAccessToolBarSource)gcHandle.Target;
    }

    [SecuritySafeCritical]
    internal unsafe static QuickAccessToolBarSource QuickAccessToolBarRootDeref(bo* c)
    {
        IntPtr intPtr = new IntPtr(*(int*)c);
        GCHandle gcHandle = (GCHandle)intPtr;
        return (QuickAccessToolBarSource)gcHandle.Target;
    }

    /// <summary>
    /// Same handle-slot scheme, here holding a QuickAccessToolBarTraySource.
    /// </summary>
    [SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static bp* TraySourceRootInit(bp* c)
    {
        IntPtr intPtr = GCHandle.ToIntPtr(GCHandle.Alloc(null));
        *(int*)c = intPtr.ToInt32();
        return c;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void TraySourceRootFree(bp* c)
    {
        IntPtr intPtr = new IntPtr(*(int*)c);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Free();
        *(int*)c = 0;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static bp* TraySourceRootAssign(bp* c, QuickAccessToolBarTraySource value)
    {
        IntPtr intPtr = new IntPtr(*(int*)c);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = value;
        return c;
    }

    [SecuritySafeCritical]
    internal unsafe static QuickAccessToolBarTraySource TraySourceRootGet(bp* c)
    {
        IntPtr intPtr = new IntPtr(*(int*)c);
        GCHandle gcHandle = (GCHandle)intPtr;
        return (QuickAccessToolBarTraySource)gcHandle.Target;
    }

    [SecuritySafeCritical]
    internal unsafe static QuickAccessToolBarTraySource TraySourceRootDeref(bp* c)
    {
        IntPtr intPtr = new IntPtr(*(int*)c);
        GCHandle gcHandle = (GCHandle)intPtr;
        return (QuickAccessToolBarTraySource)gcHandle.Target;
    }

    /// <summary>
    /// Same handle-slot scheme, here holding an InfoCenterEventHandler delegate. A delegate kept
    /// this way cannot be collected while native code still holds the slot.
    /// </summary>
    [SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal unsafe static bq* InfoCenterHandlerRootInit(bq* c)
    {
        IntPtr intPtr = GCHandle.ToIntPtr(GCHandle.Alloc(null));
        *(int*)c = intPtr.ToInt32();
        return c;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void InfoCenterHandlerRootFree(bq* c)
    {
        IntPtr intPtr = new IntPtr(*(int*)c);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Free();
        *(int*)c = 0;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static bq* InfoCenterHandlerRootAssign(bq* c, InfoCenterEventHandler value)
    {
        IntPtr intPtr = new IntPtr(*(int*)c);
        GCHandle gcHandle = (GCHandle)intPtr;
        gcHandle.Target = value;
        return c;
    }

    [SecuritySafeCritical]
    internal unsafe static InfoCenterEventHandler InfoCenterHandlerRootGet(bq* c)
    {
        IntPtr intPtr = new IntPtr(*(int*)c);
        GCHandle gcHandle = (GCHandle)intPtr;
        return (InfoCenterEventHandler)gcHandle.Target;
    }

    [SecuritySafeCritical]
    internal unsafe static InfoCenterEventHandler InfoCenterHandlerRootDeref(bq* c)
    {
        IntPtr intPtr = new IntPtr(*(int*)c);
        GCHandle gcHandle = (GCHandle)intPtr;
        return (InfoCenterEventHandler)gcHandle.Target;
    }

    /// <summary>
    /// When a menu already exists, the call returns it unchanged, so the ComponentManager event
    /// subscriptions in ConstructApplicationMenuImp are made only once for each menu that is built.
    /// </summary>
    internal unsafe static AdApplicationMenu* CreateApplicationMenu()
    {
        // Lazily creates the single menu wrapper, a 4-byte object holding a pointer to an 8-byte
        // AdApplicationMenuImp. CurrentApplicationMenu is assigned only after both allocations and ConstructApplicationMenuImp succeed.
        if (CurrentApplicationMenu == null)
        {
            AdApplicationMenu* ptr = (AdApplicationMenu*)@new(4u);
            try
            {
                if (ptr != null)
                {
                    AdApplicationMenuImp* ptr2 = (AdApplicationMenuImp*)@new(8u);
                    try
                    {
                        // If the inner allocation returned null, the wrapper stores a null Imp
                        // pointer and is still kept as CurrentApplicationMenu.
                        AdApplicationMenuImp* intPtr = ((ptr2 != null) ? ConstructApplicationMenuImp(ptr2) : null);
                        *(AdApplicationMenuImp**)ptr = intPtr;
                        CurrentApplicationMenu = ptr;
                    }
                    catch
                    {
                        // Frees the inner block if ConstructApplicationMenuImp throws, then rethrows so the outer catch
                        // frees the wrapper as well.
                        delete(ptr2);
                        throw;
                    }
                }
                else
                {
                    // A failed allocation leaves CurrentApplicationMenu null, so the next call tries again.
                    CurrentApplicationMenu = null;
                }
            }
            catch
            {
                delete(ptr);
                throw;
            }
        }
        return CurrentApplicationMenu;
    }

    internal unsafe static void DestroyApplicationMenu()
    {
        // Keeps the wrapper address in ptr, because the static field is cleared at the end.
        AdApplicationMenu* ptr = CurrentApplicationMenu;
        if (CurrentApplicationMenu != null)
        {
            // Tears down in the reverse order of CreateApplicationMenu. CurrentApplicationMenu is reset to null, so a later CreateApplicationMenu builds a
            // new menu.
            AdApplicationMenuImp* ptr2 = *(AdApplicationMenuImp**)CurrentApplicationMenu;
            if (ptr2 != null)
            {
                // The Imp is destroyed and then freed, and only after that is the wrapper's Imp
                // pointer zeroed and the wrapper itself freed.
                DestroyApplicationMenuImp(ptr2);
                delete(ptr2);
            }
            *(int*)ptr = 0;
            delete(ptr);
        }
        // Runs even when no menu existed, so calling this twice in a row does no harm.
        CurrentApplicationMenu = null;
    }

    /// <summary>
    /// This method and the two after it read the Imp pointer from the wrapper's first four bytes
    /// and forward the call to the Imp overload.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsApplicationMenuOpen(AdApplicationMenu* c)
    {
        return IsApplicationMenuOpen(*(AdApplicationMenuImp**)c);
    }

    internal unsafe static void ShowApplicationMenu(AdApplicationMenu* c, [MarshalAs(UnmanagedType.U1)] bool bShow)
    {
        ShowApplicationMenu(*(AdApplicationMenuImp**)c, bShow);
    }

    internal unsafe static void PlaceApplicationMenu(AdApplicationMenu* c, tagPOINT* pos, tagSIZE* size)
    {
        SetMenuPosition(*(AdApplicationMenuImp**)c, pos, size);
    }

    /// <summary>
    /// Zeroes the first four bytes of the Imp block, then subscribes three handlers: the menu's
    /// Opening and Closing events and the Opened event of the application button's key-tip popup.
    /// Each call adds these handlers again, which is why CreateApplicationMenu builds an Imp only
    /// when no menu exists.
    /// </summary>
    internal unsafe static AdApplicationMenuImp* ConstructApplicationMenuImp(AdApplicationMenuImp* c)
    {
        *(int*)c = 0;
        ComponentManager.ApplicationMenu.Opening += new EventHandler<EventArgs>(OnApplicationMenuOpening);
        ComponentManager.ApplicationMenu.Closing += new EventHandler<EventArgs>(OnApplicationMenuClosing);
        ComponentManager.Settings.ApplicationButtonKeyTipPopup.Opened += new EventHandler(OnKeyTipPopupOpened);
        return c;
    }

    internal unsafe static void DestroyApplicationMenuImp(AdApplicationMenuImp* c)
    {
    }

    /// <summary>
    /// c is not read. The state comes from the single ComponentManager.ApplicationMenu, so every
    /// Imp pointer gives the same answer.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsApplicationMenuOpen(AdApplicationMenuImp* c)
    {
        return ComponentManager.ApplicationMenu.IsOpen;
    }

    internal unsafe static void ShowApplicationMenu(AdApplicationMenuImp* c, [MarshalAs(UnmanagedType.U1)] bool bShow)
    {
        ComponentManager.ApplicationMenu.IsOpen = bShow;
    }

    /// <summary>
    /// The character count is the 32-bit value at offset 16. Zero means empty, whatever the buffer
    /// holds.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsStringEmpty(std.wstring* c)
    {
        return *(int*)((nint)c + 16) == 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool GetApplicationMenuOpenFlag()
    {
        return ApplicationMenuOpen;
    }

    /// <summary>
    /// Forwards to the two-string AssignString, which takes over _Right's storage and leaves _Right
    /// empty.
    /// </summary>
    internal unsafe static std.wstring* MoveAssignString(std.wstring* c, std.wstring* _Right) { return AssignString(c, _Right); }
    /// <summary>
    /// Counts 16-bit units up to the first zero unit and then assigns that many characters. The
    /// terminator is not counted, so an empty input gives a count of 0.
    /// </summary>
    internal unsafe static std.wstring* AssignString(std.wstring* c, char* _Ptr)
    {
        char* ptr = _Ptr;
        if (*(short*)_Ptr != 0)
        {
            do
            {
                ptr += 2 / sizeof(char);
            } while (*(short*)ptr != 0);
        }
        // Subtracting two char pointers gives a count of characters, not bytes. For the text "ab"
        // the scan stops one unit past 'b' and the count is 2.
        uint _Count = (uint)(ptr - _Ptr);
        return AssignString(c, _Ptr, _Count);
    }
    /// <summary>
    /// Uses the same terminator scan as the char* AssignString, then appends that many characters.
    /// </summary>
    internal unsafe static std.wstring* AppendString(std.wstring* c, char* _Ptr)
    {
        char* ptr = _Ptr;
        if (*(short*)_Ptr != 0)
        {
            do
            {
                ptr += 2 / sizeof(char);
            } while (*(short*)ptr != 0);
        }
        uint _Count = (uint)(ptr - _Ptr);
        return AppendString(c, _Ptr, _Count);
    }

    /// <summary>
    /// Reads the same length field at offset 16 that IsStringEmpty tests.
    /// </summary>
    internal unsafe static uint GetStringLength(std.wstring* c)
    {
        return (uint)(*(int*)((nint)c + 16));
    }

    /// <summary>
    /// Move assignment on the raw string layout: the buffer or heap pointer is at offset 0, the
    /// length at offset 16 and the capacity at offset 20. Assigning a string to itself is skipped,
    /// because the steps below would first clear the very data they are meant to copy.
    /// </summary>
    internal unsafe static std.wstring* AssignString(std.wstring* c, std.wstring* _Right)
    {
        if (c != _Right)
        {
            // A capacity of 8 or more means offset 0 holds a heap pointer, which is freed before c
            // is reset to an empty inline state with capacity 7.
            if (8u <= (uint)(*(int*)((nint)c + 20)))
            {
                delete(*(void**)c);
            }
            *(int*)((nint)c + 20) = 7;
            *(int*)((nint)c + 16) = 0;
            *(short*)c = 0;
            // For an inline source, the characters plus the terminator are copied, which is
            // length*2+2 bytes; a length of 3 copies 8 bytes. For a heap source, the pointer is
            // taken over and zeroed in _Right, so the buffer has only one owner. Afterwards _Right
            // is reset to an empty inline string.
            if ((uint)(*(int*)((nint)_Right + 20)) < 8u)
            {
                memmove((void*)c, (void*)_Right, (uint)(*(int*)((nint)_Right + 16) * 2 + 2));
            }
            else
            {
                *(int*)c = *(int*)_Right;
                *(int*)_Right = 0;
            }
            *(int*)((nint)c + 16) = *(int*)((nint)_Right + 16);
            *(int*)((nint)c + 20) = *(int*)((nint)_Right + 20);
            *(int*)((nint)_Right + 20) = 7;
            *(int*)((nint)_Right + 16) = 0;
            *(short*)_Right = 0;
        }
        return c;
    }


    /// <summary>
    /// Copies through the range overload with start 0 and count uint.MaxValue. Unlike the
    /// two-string AssignString, it does not take over _Right's storage.
    /// </summary>
    internal unsafe static std.wstring* CopyAssignString(std.wstring* c, std.wstring* _Right)
    {
        return AssignString(c, _Right, 0u, uint.MaxValue);
    }

    /// <summary>
    /// Makes the same call as the two-string AppendString.
    /// </summary>
    internal unsafe static std.wstring* AddToString(std.wstring* c, std.wstring* _Right)
    {
        return AppendString(c, _Right, 0u, uint.MaxValue);
    }

    internal unsafe static std.wstring* AppendString(std.wstring* c, std.wstring* _Right)
    {
        return AppendString(c, _Right, 0u, uint.MaxValue);
    }

    /// <summary>
    /// Forwards its arguments unchanged to DrawTextW, the wide-character form, which matches the
    /// 16-bit text used by the string helpers.
    /// </summary>
    internal unsafe static int DrawText(HDC__* hdc, char* lpchText, int cchText, tagRECT* lprc, uint format)
    {
        return DrawTextW(hdc, lpchText, cchText, lprc, format);
    }

    /// <summary>
    /// Puts the string into the empty inline state (capacity 7, length 0, terminator) before
    /// assigning. The raw memory may hold leftover bytes, and an assignment could otherwise read
    /// them as a capacity or a heap pointer.
    /// </summary>
    internal unsafe static std.wstring* ConstructString(std.wstring* c, std.wstring* _Right)
    {
        *(int*)((nint)c + 20) = 7;
        *(int*)((nint)c + 16) = 0;
        *(short*)c = 0;
        AssignString(c, _Right, 0u, uint.MaxValue);

        return c;
    }
    /// <summary>
    /// Leaves the string in the empty inline state that IsStringEmpty and the assignment helpers
    /// expect.
    /// </summary>
    internal unsafe static std.wstring* ConstructString(std.wstring* c)
    {
        *(int*)((nint)c + 20) = 7;
        *(int*)((nint)c + 16) = 0;
        *(short*)c = 0;

        return c;
    }


    /// <summary>
    /// Returns the 32-bit value at offset 48 of the object.
    /// </summary>
    internal unsafe static int ajl(AdImpQuickAccessToolbar* c)
    {
        return *(int*)((nint)c + 48);
    }

    /// <summary>
    /// Returns the 32-bit value at offset 144 of the object.
    /// </summary>
    internal unsafe static int ajm(AdDocumentName* c)
    {
        return *(int*)((nint)c + 144);
    }

    /// <summary>
    /// A Point keeps x at offset 0 and y at offset 4. AddPathLine reads it in the same layout.
    /// </summary>
    internal unsafe static Gdiplus.Point* ConstructPoint(Gdiplus.Point* p, int x, int y)
    {
        *(int*)p = x;
        *(int*)((nint)p + 4) = y;
        return p;
    }

    /// <summary>
    /// A Pen keeps its native pen pointer at offset 0 and its last status at offset 4. The pointer
    /// is zeroed first, then GdipCreatePen1 writes the new pen into it, and the returned status is
    /// kept. The colour is read as the Color's first four bytes.
    /// </summary>
    internal unsafe static Gdiplus.Pen* ConstructPen(Gdiplus.Pen* p, Gdiplus.Color* color, float width)
    {
        *(int*)p = 0;
        uint uintColor = (uint)(*(int*)color);
        *(int*)((nint)p + 4) = (int)GdipCreatePen1(uintColor, width, Gdiplus.Unit.UnitWorld, (Gdiplus.GpPen**)p);
        return p;
    }

    /// <summary>
    /// Releases only the native pen; the memory of the Pen wrapper itself is not freed here.
    /// </summary>
    internal unsafe static void DeletePen(Gdiplus.Pen* p)
    {
        GdipDeletePen(*(Gdiplus.GpPen**)p);
    }

    /// <summary>
    /// Follows the same pattern as ConstructPen: the native path pointer is written at offset 0,
    /// and the creation status is stored at offset 4.
    /// </summary>
    internal unsafe static Gdiplus.GraphicsPath* ConstructPath(Gdiplus.GraphicsPath* p, Gdiplus.FillMode fillMode)
    {
        *(int*)p = 0;
        *(int*)((nint)p + 4) = (int)GdipCreatePath(fillMode, (Gdiplus.GpPath**)p);
        return p;
    }

    internal unsafe static void DeletePath(Gdiplus.GraphicsPath* p)
    {
        GdipDeletePath(*(Gdiplus.GpPath**)p);
    }

    /// <summary>
    /// This method and the path and drawing helpers below share one status pattern: on failure the
    /// status is stored at offset 4 of the first wrapper argument and also returned. On success the
    /// stored status is left as it was, so an earlier error stays recorded.
    /// </summary>
    internal unsafe static Gdiplus.Status ResetPath(Gdiplus.GraphicsPath* p)
    {
        Gdiplus.Status v2 = GdipResetPath(*(Gdiplus.GpPath**)p);
        if (v2 != Gdiplus.Status.Ok)
        {
            *(int*)((nint)p + 4) = (int)v2;
            return v2;
        }
        return Gdiplus.Status.Ok;
    }

    internal unsafe static Gdiplus.Status AddPathLine(Gdiplus.GraphicsPath* p, Gdiplus.Point* pt1, Gdiplus.Point* pt2)
    {
        // Reads x at offset 0 and y at offset 4 of each point and passes pt1 first, so the line is
        // added from pt1 to pt2.
        int v2 = *(int*)((nint)pt2 + 4);
        int v3 = *(int*)pt2;
        int v4 = *(int*)((nint)pt1 + 4);
        int v5 = *(int*)pt1;
        Gdiplus.Status v6 = GdipAddPathLineI(*(Gdiplus.GpPath**)p, v5, v4, v3, v2);
        if (v6 != Gdiplus.Status.Ok)
        {
            *(int*)((nint)p + 4) = (int)v6;
            return v6;
        }
        return Gdiplus.Status.Ok;
    }

    internal unsafe static Gdiplus.Status AddPathRectangle(Gdiplus.GraphicsPath* p, Gdiplus.Rect* rect)
    {
        // The Rect fields are read as x, y, width and height at offsets 0, 4, 8 and 12, which is
        // the argument order GdipAddPathRectangleI takes.
        Gdiplus.Status v2 = GdipAddPathRectangleI(*(Gdiplus.GpPath**)p, *(int*)rect, *(int*)((nint)rect + 4), *(int*)((nint)rect + 8), *(int*)((nint)rect + 12));
        if (v2 != Gdiplus.Status.Ok)
        {
            *(int*)((nint)p + 4) = (int)v2;
            return v2;
        }
        return Gdiplus.Status.Ok;
    }

    internal unsafe static Gdiplus.Status DrawLine(Gdiplus.Graphics* p, Gdiplus.Pen* pen, int x1, int y1, int x2, int y2)
    {
        Gdiplus.Status v2 = GdipDrawLineI(*(Gdiplus.GpGraphics**)p, *(Gdiplus.GpPen**)pen, x1, y1, x2, y2);
        if (v2 != Gdiplus.Status.Ok)
        {
            *(int*)((nint)p + 4) = (int)v2;
            return v2;
        }
        return Gdiplus.Status.Ok;
    }

    internal unsafe static Gdiplus.Status DrawPath(Gdiplus.Graphics* p, Gdiplus.Pen* pen, Gdiplus.GraphicsPath* path)
    {
        Gdiplus.GpPen* v6 = (pen != null) ? *(Gdiplus.GpPen**)pen : null;   // Pointer to pen object if not null
        Gdiplus.GpPath* v5 = (path != null) ? *(Gdiplus.GpPath**)path : null; // Pointer to path object if not null
        Gdiplus.Status v3 = GdipDrawPath(*(Gdiplus.GpGraphics**)p, v6, v5);
        if (v3 != Gdiplus.Status.Ok)
        {
            *(int*)((nint)p + 4) = (int)v3;
            return v3;
        }
        return Gdiplus.Status.Ok;
    }

    internal unsafe static Gdiplus.Status FillPath(Gdiplus.Graphics* p, Gdiplus.Brush* brush, Gdiplus.GraphicsPath* path)
    {
        // The brush's native pointer is read from offset 4, whereas Pen and GraphicsPath keep
        // theirs at offset 0.
        Gdiplus.Status v2 = GdipFillPath(*(Gdiplus.GpGraphics**)p, *(Gdiplus.GpBrush**)((nint)brush + 4), *(Gdiplus.GpPath**)path);
        if (v2 != Gdiplus.Status.Ok)
        {
            *(int*)((nint)p + 4) = (int)v2;
            return v2;
        }
        return Gdiplus.Status.Ok;
    }

    /// <summary>
    /// Stores the window handle as a 32-bit int at offset 8 of the frame object.
    /// </summary>
    internal unsafe static void SetFrameWindow(AdImpApplicationFrame* c, HWND__* hwnd)
    {
        *(int*)((uint)c + 8) = (int)hwnd;
    }

    internal unsafe static void SetInfoCenterMaxWidth(AdInfoCenterHost* c, int maxWidth)
    {
        *(int*)((uint)c + 56) = maxWidth;
    }

    /// <summary>
    /// The loader pointer lives at offset 84, and GetWebServicesLoader reads the same field.
    /// </summary>
    internal unsafe static void SetWebServicesLoader(WebServicesWrapper* c, IWebServicesLoader* loader)
    {
        *(IWebServicesLoader**)((nint)c + 84) = loader;
    }

    internal unsafe static IWebServicesLoader* GetWebServicesLoader(WebServicesWrapper* c)
    {
        return *(IWebServicesLoader**)((nint)c + 84);
    }

    /// <summary>
    /// Copies the list's head pointer into the iterator. The head node serves as the end marker,
    /// just as RemoveFromList stops when it gets back to it.
    /// </summary>
    internal unsafe static std.IntListIterator* GetListEnd(std.IntList* c, std.IntListIterator* e)
    {
        *(int*)e = *(int*)c;
        return e;
    }

    /// <summary>
    /// A vector is three pointers: begin at offset 0, last (one past the final element) at offset
    /// 4, and end of capacity at offset 8. All three being zero means an empty vector with no
    /// buffer.
    /// </summary>
    internal unsafe static std.VisualElementVector* ConstructVector(std.VisualElementVector* c)
    {
        *(int*)c = 0;
        *(int*)((nint)c + 4) = 0;
        *(int*)((nint)c + 8) = 0;
        return c;
    }

    /// <summary>
    /// Appends one element pointer. The element is copied into the slot at last, and last then
    /// moves forward 4 bytes.
    /// </summary>
    internal unsafe static void VectorPushBack(std.VisualElementVector* c, AdVisualElementBase** _Val)
    {
        uint v1 = (uint)(*(int*)((nint)c + 4));
        // Tests whether _Val lies outside the range from begin to last, which means it does not
        // point into this vector's own storage and can be read directly.
        if ((uint)_Val >= v1 || (uint)(*(int*)c) > (uint)_Val)
        {
            // The vector is full when last equals the end of capacity, so VectorReserve is asked
            // for room before the store.
            if (v1 == (uint)*(int*)((nint)c + 8))
            {
                VectorReserve(c, 1u);
            }
            AdVisualElementBase** v7 = *(AdVisualElementBase***)((nint)c + 4);
            AdVisualElementBase** v8 = v7;
            try
            {
                if (!(v7 == null))
                {
                    *(int*)v7 = *(int*)_Val;
                }
            }
            catch
            {
                delete(v8, v7);
                throw;
            }
            *(int*)((nint)c + 4) += 4;
        }
        else
        {
            // _Val points into this vector, and growing it may move the storage. The byte offset
            // is therefore turned into an index before VectorReserve runs. For example, 12 bytes past begin
            // gives index 3, and the value is then read again from the possibly moved buffer.
            int v2 = (int)((nint)_Val - *(int*)c >> 2);
            // Same capacity check as in the other branch, done after the index has been saved.
            if (v1 == (uint)*(int*)((nint)c + 8))
            {
                VectorReserve(c, 1u);
            }
            AdVisualElementBase** tt = *(AdVisualElementBase***)((nint)c + 4);
            AdVisualElementBase** v5 = tt;
            try
            {
                if (tt != null)
                {
                    *tt = *(*(AdVisualElementBase***)c + v2);
                }
            }
            catch
            {
                delete(v5, tt);
                throw;
            }
            *(int*)((nint)c + 4) += 4;
        }
    }

    /// <summary>
    /// Releases the buffer, if there is one, and resets all three pointers to the empty state. On a
    /// vector that is already empty, only the zeroing runs.
    /// </summary>
    internal unsafe static void TidyVector(std.VisualElementVector* c)
    {
        if (*(int*)c != 0)
        {
            OrphanAll((std._Container_base0*)c);
            delete(*(void**)c);
        }
        *(int*)c = 0;
        *(int*)((nint)c + 4) = 0;
        *(int*)((nint)c + 8) = 0;
    }

    /// <summary>
    /// The begin iterator is just the begin pointer, and GetVectorEnd below copies last.
    /// </summary>
    internal unsafe static std.VisualElementVectorIterator* GetVectorBegin(std.VisualElementVector* c, std.VisualElementVectorIterator* e)
    {
        *(int*)e = *(int*)c;
        return e;
    }

    internal unsafe static std.VisualElementVectorIterator* GetVectorEnd(std.VisualElementVector* c, std.VisualElementVectorIterator* e)
    {
        *(int*)e = *(int*)((nint)c + 4);
        return e;
    }

    /// <summary>
    /// The byte distance from begin to last divided by 4: for example, 12 bytes gives 3 elements.
    /// </summary>
    internal unsafe static uint GetVectorSize(std.VisualElementVector* c)
    {
        return (uint)(*(int*)((nint)c + 4) - *(int*)c >> 2);
    }

    /// <summary>
    /// There is no range check here, so _Pos must be below GetVectorSize.
    /// </summary>
    internal unsafe static AdVisualElementBase** GetVectorElement(std.VisualElementVector* c, uint _Pos)
    {
        return *(AdVisualElementBase***)c + _Pos;
    }

    /// <summary>
    /// The node count is kept at offset 4, and RemoveFromList keeps it up to date.
    /// </summary>
    internal unsafe static uint GetListSize(std.ReactorList* c)
    {
        return (uint)(*(int*)((nint)c + 4));
    }

    /// <summary>
    /// Removes every node whose value equals *_Val_arg, duplicates included, from a circular doubly
    /// linked list whose head node is at offset 0. Each node holds next at offset 0, previous at
    /// offset 4 and the value at offset 8. If nothing matches, the list and its count stay
    /// unchanged.
    /// </summary>
    internal unsafe static void RemoveFromList(std.ReactorList* c, AdApplicationFrameReactor** _Val_arg)
    {
        AdApplicationFrameReactor* v3 = *_Val_arg;
        std.p._Node* v2 = *(std.p._Node**)c;
        std.p._Node* v6 = *(std.p._Node**)v2;
        if (v6 != v2)
        {
            do
            {
                // Compares the stored value at offset 8 with the reactor pointer, so nodes match
                // by identity.
                if (*(int*)((nint)v6 + 8) == (int)v3)
                {
                    // Links the previous node to the next one before freeing the match. The loop
                    // moves to the successor first, so it never reads the freed node.
                    std.p._Node* v7 = *(std.p._Node**)((nint)v6 + 4);
                    std.p._Node* v8 = v6;
                    v6 = *(std.p._Node**)v6;
                    *(std.p._Node**)v7 = v6;
                    *(std.p._Node**)((nint)v6 + 4) = v7;
                    delete(v8);
                    *(int*)((nint)c + 4) = *(int*)((nint)c + 4) - 1;
                }
                else
                {
                    v6 = *(std.p._Node**)v6;
                }
            }
            while (v6 != v2);
        }
    }

    /// <summary>
    /// A new iterator holds a null position until it is assigned.
    /// </summary>
    internal unsafe static std.VisualElementVectorIterator* ConstructIterator(std.VisualElementVectorIterator* v)
    {
        *(int*)v = 0;
        return v;
    }

    internal unsafe static AdVisualElementBase** DereferenceIterator(std.VisualElementVectorIterator* c)
    {
        return *(AdVisualElementBase***)c;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IteratorNotEqual(std.cg* c, std.cg* _Right)
    {
        return *(int*)c != *(int*)_Right;
    }

    internal unsafe static std.cn* GetListEnd(std.cm* c, std.cn* e)
    {
        *(int*)e = *(int*)c;
        return e;
    }

    internal unsafe static uint GetListSize(std.cm* c)
    {
        return (uint)(*(int*)((nint)c + 4));
    }

    /// <summary>
    /// An iterator holds a node pointer, and the int value sits at offset 8 of the node, as in
    /// RemoveFromList.
    /// </summary>
    internal unsafe static int* DereferenceIterator(std.IntListIterator* c)
    {
        return (int*)(*(byte**)c + 8);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IteratorNotEqual(std.cf* c, std.cf* _Right)
    {
        return *(int*)c != *(int*)_Right;
    }
}
