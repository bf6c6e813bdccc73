/*
 * Tests the Module1 and Bridge calls for documents, views, frames, selections and materials
 * against a document built by the host. Open starts the host, makes a frame with tag bounds 3 and
 * 9, and opens a document, which has no partition when no units are given. New hands out zeroed
 * structs, so tests can add views, partitions, selections and fragments one link at a time and
 * check each call when a link is missing. Some tests clear the current document or frame to reach
 * the null paths, and the next test's Open builds them again.
 */
using System;
using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Gui.ToolkitWrappers;
using Autodesk.Navisworks.OdViewDll;
using Xunit;

public unsafe class DocumentTests
{
    static Doc* Open(Units? units)
    {
        HostApplication.Start();
        HostApplication.CreateMainFrame(3, 9);
        return (Doc*)HostApplication.OpenDocument(units);
    }

    static T* New<T>() where T : unmanaged
    {
        // Zeroed memory leaves every field 0 or null until a test sets it.
        return (T*)Module1.Zeroed((uint)sizeof(T));
    }

    [Fact]
    public void BridgeDocumentCallsReachTheOpenDocument()
    {
        Doc* doc = Open(Units.Inches);
        Assert.True(Bridge.CanCloseDoc());
        Bridge.QuickFindNext();
        Assert.Equal(1, doc->quickFindCount);
        Assert.Equal(Units.Inches, Bridge.GetPartitionLinearUnits());
        // The bounds given to CreateMainFrame in Open come back as the minimum and maximum tag
        // ids.
        Assert.Equal(9UL, Bridge.GetMaxTagId());
        Assert.Equal(3UL, Bridge.GetMinTagId());
        Bridge.SetCurrentTagId(5);
        Assert.Equal(5UL, Bridge.GetCurrentTagId());
    }

    [Fact]
    public void EditViewerNeedsADocumentAndAView()
    {
        Doc* doc = Open(Units.Meters);
        // The document has no view yet, so there is no viewer to edit.
        Assert.True(Bridge.EditViewer() == null);
        LcOmView* view = New<LcOmView>();
        view->viewer = New<LcOmViewer>();
        doc->view = (View*)view;
        Assert.True(Bridge.EditViewer() == view->viewer);
        Assert.True(Module1.GetDocView((DocState*)doc) == doc->view);
        *Module1.CurrentDoc = null;
        Assert.True(Bridge.EditViewer() == null);
    }

    [Fact]
    public void VisibilityFollowsTheFrameWindowAndIsZeroWithoutOne()
    {
        Doc* doc = Open(Units.Meters);
        // Reading visibility must clear a pending COM automation action flag.
        HostApplication.ComAutomationAction = true;
        Assert.Equal(1, Module1.GetVisible(doc));
        Assert.False(HostApplication.ComAutomationAction);
        Module1.SetVisible(doc, 0);
        Module1.Window window = Module1.WindowOf((*Module1.CurrentFrame)->m_hWnd);
        Assert.Equal(0, window.ShowCommand);
        Assert.Equal(0, Module1.GetVisible(doc));
        Module1.SetVisible(doc, 1);
        // Setting visible 0 or 1 shows up as show command 0 or 9 on the frame window.
        Assert.Equal(9, window.ShowCommand);
        (*Module1.CurrentFrame)->m_hWnd = null;
        // With no frame window, or with no frame at all, visibility reads 0 and setting it does
        // nothing.
        Assert.Equal(0, Module1.GetVisible(doc));
        *Module1.CurrentFrame = null;
        Assert.Equal(0, Module1.GetVisible(doc));
        Module1.SetVisible(doc, 1);
    }

    [Fact]
    public void ShowRequestRestoresTheHiddenMainWindowFirst()
    {
        Doc* doc = Open(Units.Meters);
        using (NWForm form = new NWForm())
        {
            OdViewFrame.MainForm = form;
            // Starts the form with ex-style 0x8, so the later check shows 0x40000 added to it.
            Module1.SetWindowLongW((HWND__*)form.Handle, -20, 0x8);
            Module1.MarkMainWindowHidden();
            // A hide request keeps the window marked hidden and the form invisible.
            Module1.SetVisible(doc, 0);
            Assert.True(Module1.IsMainWindowHidden());
            Assert.False(form.Visible);
            // A show request first clears the hidden mark, shows the form, adds to its ex-style
            // and makes it the foreground window, then shows the frame window.
            Module1.SetVisible(doc, 1);
            Assert.False(Module1.IsMainWindowHidden(null));
            Assert.True(form.Visible);
            Assert.Equal(0x40008, Module1.WindowOf((HWND__*)form.Handle).ExStyle);
            Assert.Equal(form.Handle, (IntPtr)Module1.s_foregroundWindow);
            Assert.True(Module1.WindowOf((*Module1.CurrentFrame)->m_hWnd).Visible);
            OdViewFrame.MainForm = null;
        }
    }

    [Fact]
    public void UserControlLocksOnceAndKeepsTheViewerOpen()
    {
        Doc* doc = Open(Units.Meters);
        Module1.Window window = Module1.WindowOf((*Module1.CurrentFrame)->m_hWnd);
        doc->kernel->busy = 4;
        Assert.Equal(4, Module1.QueryKernel(doc));
        Module1.CloseUnlessUserControlled(doc);
        Assert.Equal(1, doc->kernel->closeRequests);
        // With no lock, a close request reaches the kernel and message 16 is sent to the frame
        // window.
        Assert.Equal(new uint[] { 16 }, window.Sent);

        Module1.LockUserControl(doc);
        Module1.LockUserControl(doc);
        // Locking twice still leaves one lock recorded for the document.
        Assert.Equal(1, Module1.s_externalLocks[(IntPtr)doc]);
        Module1.CloseUnlessUserControlled(doc);
        Assert.Equal(1, doc->kernel->closeRequests);
        // Once locked, a close request neither reaches the kernel nor sends another message.
        Assert.Single(window.Sent);
    }

    [Fact]
    public void HasModelNeedsAPartitionWithContent()
    {
        Doc* doc = Open(null);
        Assert.Equal(0, Module1.HasModel(doc));
        doc->partition = New<LcOaPartition>();
        Assert.Equal(0, Module1.HasModel(doc));
        // HasModel updates the partition before checking it, so the update count rises even though
        // the answer is 0.
        Assert.Equal(1, doc->partition->updates);
        doc->partition->root = New<int>();
        Assert.Equal(1, Module1.HasModel(doc));
    }

    static Doc* Selected(int steps, LcOaFragPath* path)
    {
        Doc* doc = Open(steps == 0 ? (Units?)null : Units.Meters);
        // Each step count builds one more link. 1 leaves the partition empty, 3 adds a selection
        // with nothing in it, 4 adds a count of 1 with a null link, and 5 adds a link whose path
        // is the given one.
        if (steps == 1)
            doc->partition->root = null;
        if (steps > 2)
        {
            doc->selection = New<LcOpSelection>();
            doc->selection->count = steps > 3 ? 1 : 0;
            doc->selection->items = (LcOaPathLink**)New<int>();
        }
        if (steps > 4)
        {
            doc->selection->items[0] = New<LcOaPathLink>();
            doc->selection->items[0]->path = path;
        }
        return doc;
    }

    [Theory]
    [InlineData(0)] // no partition
    [InlineData(1)] // empty partition
    [InlineData(2)] // no selection
    [InlineData(3)] // nothing selected
    [InlineData(4)] // no link
    [InlineData(5)] // no path
    public void SelectedTransformFailsAtEachMissingStep(int steps)
    {
        LcLTransform3f trans;
        Assert.False(Module1.GetSelectedTransform(Selected(steps, null), &trans));
    }

    [Fact]
    public void SelectedTransformIsThePathsOwnOrIdentity()
    {
        LcOaFragPath* path = New<LcOaFragPath>();
        Doc* doc = Selected(5, path);
        LcLTransform3f trans;
        trans.m[1] = 7;
        Assert.True(Module1.GetSelectedTransform(doc, &trans));
        // A zeroed path has no transform of its own, so identity is written over the earlier 7.
        Assert.Equal(new[] { 1f, 0f, 1f }, new[] { trans.m[0], trans.m[1], trans.m[15] });
        path->hasTransform = 1;
        path->transform.m[1] = 4;
        Assert.True(Module1.GetSelectedTransform(doc, &trans));
        // With a transform set, the path's own zeroed matrix with m[1] = 4 is copied.
        Assert.Equal(new[] { 0f, 4f }, new[] { trans.m[0], trans.m[1] });
    }

    [Fact]
    public void MaterialNeedsAFragmentWithAnAppearance()
    {
        Doc* doc = Open(Units.Meters);
        Assert.True(Module1.GetCurrentMaterial(doc) == null);
        Assert.True(Module1.GetFragmentMaterial(doc, null) == null);
        LcOaFragment* fragment = New<LcOaFragment>();
        doc->currentFragment = fragment;
        // A fragment without an appearance gives no material, whether it is found as the current
        // fragment or passed in.
        Assert.True(Module1.GetCurrentMaterial(doc) == null);
        Assert.True(Module1.GetFragmentMaterial(doc, fragment) == null);
        fragment->appearance = New<LcOglAppearance>();
        fragment->appearance->material = New<LcOglMaterial>();
        Assert.True(Module1.GetCurrentMaterial(doc) == fragment->appearance->material);
        Assert.True(Module1.GetFragmentMaterial(doc, fragment) == fragment->appearance->material);
    }

    [Fact]
    public void DocumentStateCallsReachItsKernelAndViewState()
    {
        Doc* doc = Open(Units.Meters);
        doc->selection = New<LcOpSelection>();
        Module1.ApplyCurrentSelection(doc);
        Assert.True(doc->appliedSelection == doc->selection);
        Module1.ApplyEmptySelection(doc);
        Assert.True(doc->appliedSelection == null);

        Module1.ToggleDocMoveObject(doc);
        // The document toggle and the direct toggle on the move object flip the same on flag, and
        // SetMoveObjectOn and SetMoveObjectOff set it outright.
        Assert.Equal(1, doc->moveObject.on);
        Module1.ToggleMoveObject(&doc->moveObject);
        Assert.Equal(0, doc->moveObject.on);
        Module1.SetMoveObjectOn(doc);
        Assert.Equal(1, doc->moveObject.on);
        Module1.SetMoveObjectOff(doc);
        Assert.Equal(0, doc->moveObject.on);

        Module1.SetDescriptiveNameDisplay(doc);
        Assert.Equal(WhichName.DescriptiveNameOnly, doc->state->names);
        Module1.SetCanonicalNameDisplay(doc);
        Assert.Equal(WhichName.CanonicalNameOnly, doc->state->names);

        Module1.UpdateKernel(doc);
        Module1.RefreshDocState(doc);
        doc->kernel->state = 6;
        // UpdateKernel and RefreshDocState each count once, and GetDocKernelState reads the
        // kernel's state field.
        Assert.Equal(new[] { 1, 1, 6 }, new[] { doc->kernel->updates, doc->state->refreshes, Module1.GetDocKernelState(doc) });
    }

    [Fact]
    public void FilesOpenIntoANewDocument()
    {
        Doc* doc = (Doc*)Module1.CreateDocObject();
        // Opening files from a zeroed list succeeds and counts one open on the new document.
        Assert.True(Module1.OpenDocFiles((DocState*)doc, (ATL.cg*)New<int>()));
        Assert.Equal(1, doc->openedFiles);
    }

    [Fact]
    public void MainFrameAndTreeAreNullWithoutAFrame()
    {
        Open(Units.Meters);
        Frame* frame = *Module1.CurrentFrame;
        Assert.True(Module1.GetMainFrame() == frame);
        Assert.True(Module1.GetMainFrameWindowHandle() == frame->m_hWnd);
        Assert.True(Module1.GetSelectionTreeControl() == frame->selectionTree);
        *Module1.CurrentFrame = null;
        // Without a frame, the window handle and the selection tree are null.
        Assert.True(Module1.GetMainFrameWindowHandle() == null);
        Assert.True(Module1.GetSelectionTreeControl() == null);
    }

    [Fact]
    public void SelectionNotifierReleasesOnlyItsOwnLock()
    {
        Doc* doc = Open(Units.Meters);
        DocSelNotify notify = new DocSelNotify { doc = doc, heldLock = (LcOpLock*)8 };
        Module1.OnSelectionChanged(&notify, 0, LcOpState.Access.Read);
        Assert.Equal(1, doc->selectionNotifications);
        // A different lock is accepted but not stored, so releasing it leaves the held lock in
        // place; only releasing the held lock clears it.
        Assert.Equal(1, Module1.AcceptLock(&notify, (LcOpLock*)12));
        Module1.ReleaseLock(&notify, (LcOpLock*)12);
        Assert.True(notify.heldLock == (LcOpLock*)8);
        Module1.ReleaseLock(&notify, (LcOpLock*)8);
        Assert.True(notify.heldLock == null);
    }
}
