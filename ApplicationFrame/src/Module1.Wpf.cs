/*
 * Builds and tears down the WPF side of the frame host, the tooltips and the InfoCenter size link.
 * ConstructFrameHostImp fills handle slots at fixed offsets in the host block, creates the hwnd
 * source and tray control, and hooks ComponentManager and quick access toolbar events.
 * DestroyFrameHostImp removes those hooks, aborts a queued relayout, disposes the hwnd source and
 * frees each slot. QueueTrayRelayout keeps at most one render-priority relayout pending in the +20
 * slot. A tooltip's managed objects are created only in CreateManagedToolTip, which also applies
 * an EnableHelp value parked at +64 until then.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Autodesk.Internal.Windows;
using Autodesk.Private.Windows.ToolBars;
using Autodesk.Windows;
using Autodesk.Windows.ToolBars;

internal unsafe partial class Module1
{
    internal static AdApplicationFrameHostImp* ConstructFrameHostImp(AdApplicationFrameHostImp* c, HWND__* hParent)
    {
        // Slots: tray control +0, hwnd source +4, quick access toolbar +8, tray source +12,
        // InfoCenter handler +16 and pending relayout +20. The int at +24 and the byte at +28 are
        // cleared as plain values.
        TrayControlRootInit((bm*)c);
        HwndSourceRootInit((bn*)((nint)c + 4));
        QuickAccessToolBarRootInit((bo*)((nint)c + 8));
        TraySourceRootInit((bp*)((nint)c + 12));
        InfoCenterHandlerRootInit((bq*)((nint)c + 16));
        DispatcherOperationRootInit((bl*)((nint)c + 20));
        *(int*)((nint)c + 24) = 0;
        *(byte*)((nint)c + 28) = 0;
        // The hwnd source is parented to hParent. The tray source and InfoCenter handler slots
        // stay empty here.
        HwndSourceRootAssign((bn*)((nint)c + 4), new ToolBarHwndSource((IntPtr)hParent));
        TrayControlRootAssign((bm*)c, new ToolBarTrayControl());
        // The slot keeps the toolbar found now. DestroyFrameHostImp unhooks from this stored
        // toolbar, not from whatever ComponentManager holds later.
        QuickAccessToolBarRootAssign((bo*)((nint)c + 8), ComponentManager.QuickAccessToolBar);
        ComponentManager.PropertyChanged += OnComponentManagerPropertyChanged;
        QuickAccessToolBarSource toolBar = ComponentManager.QuickAccessToolBar;
        // With no quick access toolbar yet, no collection or item handlers are attached.
        if (toolBar != null)
        {
            // Items already there are watched as OnRibbonItemsChanged watches the ones added later.
            toolBar.Items.CollectionChanged += OnRibbonItemsChanged;
            foreach (RibbonItem item in toolBar.Items)
            {
                item.PropertyChanged += OnRibbonItemPropertyChanged;
            }
        }
        return c;
    }

    internal static void DestroyFrameHostImp(AdApplicationFrameHostImp* c)
    {
        ComponentManager.PropertyChanged -= OnComponentManagerPropertyChanged;
        QuickAccessToolBarSource toolBar = QuickAccessToolBarRootGet((bo*)((nint)c + 8));
        if (toolBar != null)
        {
            toolBar.Items.CollectionChanged -= OnRibbonItemsChanged;
            foreach (RibbonItem item in toolBar.Items)
            {
                item.PropertyChanged -= OnRibbonItemPropertyChanged;
            }
        }
        // The queued relayout is aborted first, so it does not run after the host is torn down.
        DispatcherOperationRootGet((bl*)((nint)c + 20))?.Abort();
        InfoCenterHandlerRootGet((bq*)((nint)c + 16))?.RemoveSizeChangedEvent();
        // Dispose runs while the slot still holds the source, before the frees below.
        HwndSourceRootDeref((bn*)((nint)c + 4))?.Dispose();
        // Frees go in the reverse of the Init order in ConstructFrameHostImp.
        DispatcherOperationRootFree((bl*)((nint)c + 20));
        InfoCenterHandlerRootFree((bq*)((nint)c + 16));
        TraySourceRootFree((bp*)((nint)c + 12));
        QuickAccessToolBarRootFree((bo*)((nint)c + 8));
        HwndSourceRootFree((bn*)((nint)c + 4));
        TrayControlRootFree((bm*)c);
    }

    /// <summary>
    /// Queues one relayout of the host's tray control; while one is pending, later calls add none.
    /// </summary>
    internal static void QueueTrayRelayout()
    {
        AdApplicationFrameHost* host = GetFrameHost();
        // No host or no implementation means there is nothing to relayout.
        AdApplicationFrameHostImp* imp = host == null ? null : GetHostImp(host);
        if (imp == null)
        {
            return;
        }
        bl* pending = (bl*)((nint)imp + 20);
        DispatcherOperation operation = DispatcherOperationRootGet(pending);
        ToolBarTrayControl tray = TrayControlRootGet((bm*)imp);
        // A pending operation already covers the next remeasure, so no second one is queued.
        // Example: three calls before it runs queue one relayout. A completed or aborted operation
        // is replaced.
        if (tray == null || (operation != null && operation.Status == DispatcherOperationStatus.Pending))
        {
            return;
        }
        // The operation is stored at +20 so later calls can test its status and
        // DestroyFrameHostImp can abort it.
        DispatcherOperationRootAssign(pending, tray.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
        {
            // InvalidateMeasure followed by UpdateLayout forces the measure and arrange passes at
            // once instead of waiting for the next layout pass.
            tray.InvalidateMeasure();
            tray.UpdateLayout();
        })));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ImpGetToolBarSize(AdApplicationFrameHostImp* c, double* dWidth, double* dHeight)
    {
        // On false the outputs are left unwritten, so callers must not read them.
        ToolBarTrayControl tray = TrayControlRootGet((bm*)c);
        if (tray == null)
        {
            return false;
        }
        *dWidth = tray.ActualWidth;
        *dHeight = tray.ActualHeight;
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ImpGetInfoCenterSize(AdApplicationFrameHostImp* c, double* dWidth, double* dHeight)
    {
        // Same contract as ImpGetToolBarSize: on false the outputs stay unwritten.
        ToolBarControl toolBar = ComponentManager.InfoCenterToolBar;
        if (toolBar == null)
        {
            return false;
        }
        *dWidth = toolBar.ActualWidth;
        *dHeight = toolBar.ActualHeight;
        return true;
    }

    /// <summary>
    /// The counterpart of ImpIsExpanded: the expanded state is whether the last InfoCenter item is enabled.
    /// </summary>
    internal static void ImpExpand(AdApplicationFrameHostImp* c, [MarshalAs(UnmanagedType.U1)] bool bExpand)
    {
        // A missing toolbar, source or item leaves the state unchanged.
        ToolBarSource source = ComponentManager.InfoCenterToolBar?.Source;
        if (source != null && source.Items.Count != 0)
        {
            source.Items[source.Items.Count - 1].IsEnabled = bExpand;
        }
    }

    /// <summary>
    /// ApplicationMenuOpen is read by OnKeyTipPopupOpened to decide whether the key tip popup stays
    /// open.
    /// </summary>
    internal static void OnApplicationMenuOpening(object sender, EventArgs e) => ApplicationMenuOpen = true;

    internal static void OnApplicationMenuClosing(object sender, EventArgs e) => ApplicationMenuOpen = false;

    /// <summary>While the menu is open, its key tips stay shown.</summary>
    internal static void OnKeyTipPopupOpened(object sender, EventArgs e) => ComponentManager.Settings.ApplicationButtonKeyTipPopup.StaysOpen = ApplicationMenuOpen;

    /// <summary>Places the menu below the rectangle at pos with the given size (screen coordinates).</summary>
    internal static void SetMenuPosition(AdApplicationMenuImp* c, tagPOINT* pos, tagSIZE* size)
    {
        ApplicationMenu menu = ComponentManager.ApplicationMenu;
        menu.Placement = PlacementMode.Bottom;
        // pos gives x and y, and size gives cx and cy, as two ints each. Example: pos (100, 50)
        // and size (32, 24) give a 32 by 24 rectangle at 100,50, and Bottom places the menu under
        // it.
        menu.PlacementRectangle = new Rect(*(int*)pos, *(int*)((nint)pos + 4), *(int*)size, *(int*)((nint)size + 4));
    }

    /// <summary>
    /// Allocates the tooltip's 68-byte implementation with its tooltip root (+24) and timer root
    /// (+56) and keeps it at +4; CreateManagedToolTip fills the roots when the tooltip is first needed.
    /// </summary>
    internal static AdToolTip* ConstructToolTip(AdToolTip* self)
    {
        // A null block skips initialisation but is still stored at +4. DestroyToolTip then skips
        // it.
        AdImpToolTip* memory = (AdImpToolTip*)@new(68U);
        bool constructed = false;
        try
        {
            if (memory != null)
            {
                // Zeroing leaves the pending EnableHelp pointer at +64 null, which
                // CreateManagedToolTip and DestroyToolTip test.
                ClearBlock(memory, 68U);
                ToolTipRootInit((dx*)((nint)memory + 24));
                TimerRootInit((dy*)((nint)memory + 56));
            }
            constructed = true;
        }
        finally
        {
            // Only a throw above leaves constructed false; the block is then freed.
            if (!constructed)
            {
                delete(memory);
            }
        }
        *(int*)((nint)self + 4) = (int)memory;
        return self;
    }

    /// <summary>Frees both roots, an EnableHelp value still pending at +64, then the implementation.</summary>
    internal static void DestroyToolTip(AdToolTip* self)
    {
        // A zero implementation slot, as after a failed allocation, skips all freeing.
        AdImpToolTip* imp = *(AdImpToolTip**)((nint)self + 4);
        if (imp != null)
        {
            ToolTipRootFree((dx*)((nint)imp + 24));
            TimerRootFree((dy*)((nint)imp + 56));
            // A value that CreateManagedToolTip never applied is freed here.
            delete(*(void**)((nint)imp + 64));
            delete(imp);
            *(int*)((nint)self + 4) = 0;
        }
    }

    /// <summary>
    /// Creates the tooltip (root at +24) and its timer manager (root at +56), then applies the
    /// EnableHelp value kept at +64 while there was no tooltip.
    /// </summary>
    internal static void CreateManagedToolTip(AdImpToolTip* self)
    {
        dx* tipRoot = (dx*)((nint)self + 24);
        dy* timerRoot = (dy*)((nint)self + 56);
        // Each call stores new objects in both slots, replacing any earlier ones.
        ToolTipRootAssign(tipRoot, new Autodesk.Internal.Windows.ToolTip());
        TimerRootAssign(timerRoot, new TimerMgr());
        bool* pendingHelp = *(bool**)((nint)self + 64);
        // A value set before the tooltip existed is applied once. It is then freed and zeroed, so
        // it is neither applied nor freed again.
        if (pendingHelp != null)
        {
            ToolTipRootDeref(tipRoot).IsHelpEnabled = *pendingHelp;
            delete(pendingHelp);
            *(int*)((nint)self + 64) = 0;
        }
    }

    internal static void SetToolTipContent(AdImpToolTip* self, char* strContent)
    {
        dx* tipRoot = (dx*)((nint)self + 24);
        // The raw int and the target are both checked: zero means no handle yet, and a null target
        // means no tooltip yet. In either case the content is dropped.
        if (*(int*)tipRoot != 0 && ToolTipRootGet(tipRoot) != null)
        {
            ((ContentControl)ToolTipRootDeref(tipRoot)).Content = strContent == null ? null : new string(strContent);
        }
    }

    internal static void TidyTipMap(TipTree* c)
    {
        // Erases every node from the root down, then frees the node storage.
        EraseTipSubtree(c, *TipMapRoot(c));
        FreeNodeBuffer((TipTreeStorage*)c);
    }

    /// <summary>Help file, lookup file and prefix start empty.</summary>
    internal static AdWthToolTipContentProvider* ConstructContentProvider(AdWthToolTipContentProvider* c)
    {
        // The strings sit 28 bytes apart, the size of one std::wstring.
        ConstructString((std.wstring*)((nint)c + 4));
        ConstructString((std.wstring*)((nint)c + 32));
        ConstructString((std.wstring*)((nint)c + 60));
        return c;
    }
}

/// <summary>
/// Tells the frame service when the InfoCenter toolbar changes size: slot 0 of the service's vtable
/// (stdcall: service, width, height).
/// </summary>
internal sealed unsafe class InfoCenterEventHandler
{
    /// <summary>
    /// Raw service pointer. When it is null, OnSizeChanged reports nothing.
    /// </summary>
    readonly IAdApplicationFrameService* service;

    internal InfoCenterEventHandler(IAdApplicationFrameService* pAppFrameService)
    {
        service = pAppFrameService;
    }

    internal void AddSizeChangedEvent()
    {
        // If the InfoCenter toolbar is missing now, nothing is hooked, and its later size changes
        // go unreported.
        ToolBarControl toolBar = ComponentManager.InfoCenterToolBar;
        if (toolBar != null)
        {
            toolBar.SizeChanged += OnSizeChanged;
        }
    }

    internal void RemoveSizeChangedEvent()
    {
        // Unhooks from the toolbar ComponentManager holds now. The handler is removed only if this
        // is the toolbar AddSizeChangedEvent hooked.
        ToolBarControl toolBar = ComponentManager.InfoCenterToolBar;
        if (toolBar != null)
        {
            toolBar.SizeChanged -= OnSizeChanged;
        }
    }

    void OnSizeChanged(object sender, SizeChangedEventArgs e)
    {
        if (service != null)
        {
            // The first int of the service is its vtable pointer. Slot 0 is called as stdcall with
            // the service, then the new width and height in WPF units.
            void** vtable = (void**)*(int*)service;
            ((delegate* unmanaged[Stdcall]<IAdApplicationFrameService*, double, double, void>)vtable[0])(service, e.NewSize.Width, e.NewSize.Height);
        }
    }
}
