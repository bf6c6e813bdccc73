// Stand-in for the host viewer application that loads OdViewDll: not the application, a small
// in-memory model of it (the application, its main frame with a window and viewpoint bar, and
// documents with a partition, selection, kernel and view state) held in native blocks laid out as
// in Types.cs. The host calls below read and write that model; tests and the example set it up
// through HostApplication.
using System;
using System.Collections.Generic;

/// <summary>What the host application would set up before OdViewDll is used.</summary>
public static unsafe class HostApplication
{
    public static bool Automated;
    public static bool ProgressWhenAutomated;
    public static bool ComAutomationAction;
    internal static App* s_app;

    /// <summary>Starts the application; its splash screen is up until removed.</summary>
    public static void Start()
    {
        s_app = (App*)Module1.Zeroed((uint)sizeof(App));
        s_app->splash = 1;
    }

    /// <summary>Creates the main frame with a visible window and viewpoint tags min..max, the
    /// current one being min.</summary>
    public static IntPtr CreateMainFrame(ulong minTagId, ulong maxTagId)
    {
        Frame* frame = (Frame*)Module1.Zeroed((uint)sizeof(Frame));
        frame->m_hWnd = Module1.CreateWindow("MainFrame");
        Module1.ShowWindow(frame->m_hWnd, 5);
        frame->bars.m_VPDialogBar.minTagId = minTagId;
        frame->bars.m_VPDialogBar.maxTagId = maxTagId;
        frame->bars.m_VPDialogBar.currentTagId = minTagId;
        frame->selectionTree = (LcOmStateSelectionTreeCtrl*)Module1.Zeroed(4);
        *Module1.CurrentFrame = frame;
        return (IntPtr)frame;
    }

    /// <summary>Opens a document through the module's own factory; with units, it gets a partition
    /// in those units holding a model.</summary>
    public static IntPtr OpenDocument(Autodesk.Navisworks.Api.Units? units)
    {
        Doc* doc = (Doc*)Module1.CreateDocObject();
        if (units.HasValue)
        {
            doc->partition = (LcOaPartition*)Module1.Zeroed((uint)sizeof(LcOaPartition));
            doc->partition->units = units.Value;
            doc->partition->root = Module1.Zeroed(4);
        }
        *Module1.CurrentDoc = doc;
        return (IntPtr)doc;
    }
}

internal unsafe partial class Module1
{
    /// <summary>The host's current main frame, current document and its window-enabling flag.</summary>
    internal static Frame** CurrentFrame = (Frame**)Zeroed(4);
    internal static Doc** CurrentDoc = (Doc**)Zeroed(4);
    internal static int* InAppEnableWindowCode = (int*)Zeroed(4);
    private static readonly Dictionary<long, IntPtr> s_publishAttributes = new Dictionary<long, IntPtr>();

    internal static App* GetApp() => HostApplication.s_app;

    internal static void SetAppActive(App* app, bool active) => app->active = active ? 1 : 0;

    internal static bool IsAutomated() => HostApplication.Automated;

    internal static void EnableProgressWhenAutomated() => HostApplication.ProgressWhenAutomated = true;

    internal static void DisableProgressWhenAutomated() => HostApplication.ProgressWhenAutomated = false;

    internal static bool IsComAutomationAction() => HostApplication.ComAutomationAction;

    internal static void SetComAutomationAction(bool automationAction) => HostApplication.ComAutomationAction = automationAction;

    internal static void ShowFrameProgress(Frame* frame) => frame->progressVisible = 1;

    internal static void HideFrameProgress(Frame* frame) => frame->progressVisible = 0;

    internal static void RemoveSplash(App* app) => app->splash = 0;

    internal static bool IsSplashDisplayed(App* app) => app->splash != 0;

    internal static void DisplayCipDialog(Frame* frame, bool modal) => frame->cipDialogs++;

    internal static CWnd* GetFrameWindow(Frame* frame) => (CWnd*)frame;

    internal static FrameBars* GetFrameBars(Frame* frame) => &frame->bars;

    internal static ulong GetMaxTagId(LcOmVPDialogBar* bar) => bar->maxTagId;

    internal static ulong GetMinTagId(LcOmVPDialogBar* bar) => bar->minTagId;

    internal static ulong GetCurrentTagId(LcOmVPDialogBar* bar) => bar->currentTagId;

    internal static void SetCurrentTagId(LcOmVPDialogBar* bar, ulong id) => bar->currentTagId = id;

    internal static LcOmState* GetFrameState(LcOmFrame* frame) => (LcOmState*)frame;

    internal static LcOmStateSelectionTreeCtrl* GetStateSelectionTree(LcOmState* state) => ((Frame*)state)->selectionTree;

    /// <summary>The document constructor: an empty document with its kernel and view state.</summary>
    internal static Doc* ConstructDoc(Doc* doc)
    {
        Clear(doc, (uint)sizeof(Doc));
        doc->kernel = (LcOpKernel*)Zeroed((uint)sizeof(LcOpKernel));
        doc->state = (LcOpState*)Zeroed((uint)sizeof(LcOpState));
        doc->canClose = 1;
        return doc;
    }

    internal static bool CanCloseDoc(Doc* doc) => doc->canClose != 0;

    internal static void QuickFindNext(Doc* doc, int unused = 0) => doc->quickFindCount++;

    internal static LcOaPartition* GetPartition(DocState* doc) => ((Doc*)doc)->partition;

    internal static Autodesk.Navisworks.Api.Units GetLinearUnits(LcOaPartition* partition) => partition->units;

    internal static void UpdatePartition(LcOaPartition* partition, LcOaPartition.UpdateStyle style, int flags) => partition->updates++;

    internal static void* GetPartitionRoot(LcOaPartition* partition) => partition->root;

    internal static LcOpSelection* GetSelection(DocState* doc) => ((Doc*)doc)->selection;

    internal static int GetSelectionCount(LcOpSelection* selection) => selection->count;

    internal static LcOaPathLink* GetSelectionItem(LcOpSelection* selection, int index) => selection->items[index];

    internal static LcOaFragPath* GetLinkPath(LcOaPathLink* link) => link->path;

    /// <summary>Copies the path's own transform; 0 when it has none.</summary>
    internal static int GetPathTransform(LcOpState* state, LcOaFragPath* path, LcLTransform3f* trans)
    {
        if (path->hasTransform == 0)
        {
            return 0;
        }
        *trans = path->transform;
        return 1;
    }

    internal static void SetTransformIdentity(LcLTransform3f* trans)
    {
        for (int index = 0; index < 16; index++)
        {
            trans->m[index] = index % 5 == 0 ? 1f : 0f;
        }
    }

    internal static LcOpKernel* GetDocKernel(LcOmDoc* doc) => ((Doc*)doc)->kernel;

    internal static LcOpState* GetDocState(LcOmDoc* doc) => ((Doc*)doc)->state;

    internal static int GetKernelState(LcOpState* kernel) => ((LcOpKernel*)kernel)->state;

    internal static void RefreshState(LcOpState* state) => state->refreshes++;

    internal static void SetNameDisplay(LcOpState* state, WhichName names) => state->names = names;

    internal static void UpdateKernel(LcOpKernelEx* kernel) => ((LcOpKernel*)kernel)->updates++;

    internal static int IsKernelBusy(LcOpKernel* kernel) => kernel->busy;

    internal static void RequestKernelClose(LcOpKernel* kernel) => kernel->closeRequests++;

    internal static LcOaFragment* GetCurrentFragment(Doc* doc) => doc->currentFragment;

    internal static LcOglAppearance* GetFragmentAppearance(LcOaFragment* fragment) => fragment->appearance;

    internal static LcOglAppearance* ResolveAppearance(LcOpState* kernel, LcOglAppearance* appearance) => appearance;

    internal static LcOglMaterial* GetAppearanceMaterial(LcOglAppearance* appearance) => appearance->material;

    internal static void ApplySelection(Doc* doc, LcOpSelection* selection) => doc->appliedSelection = selection;

    internal static LcOmView* GetView(LcOmDoc* doc) => (LcOmView*)((Doc*)doc)->view;

    internal static LcOmViewer* GetViewer(LcOmView* view) => view->viewer;

    internal static int IsMoveObjectOn(MoveObject* moveObject) => moveObject->on;

    internal static void SetMoveObjectEnabled(MoveObject* moveObject, byte on) => moveObject->on = on;

    internal static void SetMoveObjectMode(MoveObject* moveObject, int on) => moveObject->on = on;

    /// <summary>Opens the files into the document: a document without a partition gets an empty one.</summary>
    internal static bool OpenFiles(DocState* docState, ATL.cg* filenames, int flags)
    {
        Doc* doc = (Doc*)docState;
        if (filenames == null)
        {
            return false;
        }
        if (doc->partition == null)
        {
            doc->partition = (LcOaPartition*)Zeroed((uint)sizeof(LcOaPartition));
        }
        doc->openedFiles++;
        return true;
    }

    /// <summary>One attribute object for each pair of values.</summary>
    internal static LcOaExPublishAttribute* LookupPublishAttribute(int first, int second)
    {
        long key = ((long)first << 32) | (uint)second;
        IntPtr attribute;
        if (!s_publishAttributes.TryGetValue(key, out attribute))
        {
            attribute = (IntPtr)Zeroed(4);
            s_publishAttributes.Add(key, attribute);
        }
        return (LcOaExPublishAttribute*)attribute;
    }

    internal static void NotifySelectionChanged(DocSelNotify* notify) => ((Doc*)notify->doc)->selectionNotifications++;

    internal static void AssignBaseWeakReference(LcUBaseWeakReference* target, LcUBaseWeakReference* source) => *(int*)target = *(int*)source;

    internal static void ConstructVoidPtrVector(LcUVoidPtrVector* vector)
    {
        vector->data = null;
        vector->count = 0;
        vector->capacity = 0;
    }

    internal static void** GetVoidPtrVectorData(LcUVoidPtrVector* vector) => vector->data;

    internal static void PushBackVoidPtr(LcUVoidPtrVector* vector, void* item)
    {
        if (vector->count == vector->capacity)
        {
            int capacity = Math.Max(4, vector->capacity * 2);
            void** data = (void**)@new((uint)(capacity * 4));
            if (vector->data != null)
            {
                memmove(data, vector->data, (uint)(vector->count * 4));
                delete(vector->data);
            }
            vector->data = data;
            vector->capacity = capacity;
        }
        vector->data[vector->count++] = item;
    }

    /// <summary>The ribbon frame's window procedure: it handles the non-client messages (0 = handled)
    /// and leaves the rest to the default procedure (1).</summary>
    internal static int RibbonFrameWindowProc(AdApplicationFrame* frame, HWND__* hWnd, uint uMsg, uint wParam, int lParam)
    {
        return uMsg >= 0x83 && uMsg <= 0x86 ? 0 : 1;
    }
}
