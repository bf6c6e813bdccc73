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
        *Module1.bat = frame;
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
        *Module1.bav = doc;
        return (IntPtr)doc;
    }
}

internal unsafe partial class Module1
{
    /// <summary>The host's current main frame, current document and its window-enabling flag.</summary>
    internal static Frame** bat = (Frame**)Zeroed(4);
    internal static Doc** bav = (Doc**)Zeroed(4);
    internal static int* bau = (int*)Zeroed(4);
    private static readonly Dictionary<long, IntPtr> s_publishAttributes = new Dictionary<long, IntPtr>();

    internal static App* clg() => HostApplication.s_app;

    internal static App* cqy() => HostApplication.s_app;

    internal static void cqw(App* app, bool active) => app->active = active ? 1 : 0;

    internal static bool cqc() => HostApplication.Automated;

    internal static void cpy() => HostApplication.ProgressWhenAutomated = true;

    internal static void cpx() => HostApplication.ProgressWhenAutomated = false;

    internal static bool cre() => HostApplication.ComAutomationAction;

    internal static void cob(bool automationAction) => HostApplication.ComAutomationAction = automationAction;

    internal static void cqa(Frame* frame) => frame->progressVisible = 1;

    internal static void cqb(Frame* frame) => frame->progressVisible = 0;

    internal static void cpz(App* app) => app->splash = 0;

    internal static bool crd(App* app) => app->splash != 0;

    internal static void crc(Frame* frame, bool modal) => frame->cipDialogs++;

    internal static CWnd* cnx(Frame* frame) => (CWnd*)frame;

    internal static FrameBars* cqr(Frame* frame) => &frame->bars;

    internal static ulong cqs(LcOmVPDialogBar* bar) => bar->maxTagId;

    internal static ulong cqq(LcOmVPDialogBar* bar) => bar->minTagId;

    internal static ulong cqp(LcOmVPDialogBar* bar) => bar->currentTagId;

    internal static void cqo(LcOmVPDialogBar* bar, ulong id) => bar->currentTagId = id;

    internal static LcOmState* cme(LcOmFrame* frame) => (LcOmState*)frame;

    internal static LcOmStateSelectionTreeCtrl* cmm(LcOmState* state) => ((Frame*)state)->selectionTree;

    /// <summary>The document constructor: an empty document with its kernel and view state.</summary>
    internal static Doc* bip(Doc* doc)
    {
        Clear(doc, (uint)sizeof(Doc));
        doc->kernel = (LcOpKernel*)Zeroed((uint)sizeof(LcOpKernel));
        doc->state = (LcOpState*)Zeroed((uint)sizeof(LcOpState));
        doc->canClose = 1;
        return doc;
    }

    internal static bool cps(Doc* doc) => doc->canClose != 0;

    internal static void bmt(Doc* doc, int unused = 0) => doc->quickFindCount++;

    internal static LcOaPartition* ckj(DocState* doc) => ((Doc*)doc)->partition;

    internal static Autodesk.Navisworks.Api.Units chh(LcOaPartition* partition) => partition->units;

    internal static void cmx(LcOaPartition* partition, LcOaPartition.UpdateStyle style, int flags) => partition->updates++;

    internal static void* chk(LcOaPartition* partition) => partition->root;

    internal static LcOpSelection* cki(DocState* doc) => ((Doc*)doc)->selection;

    internal static int cht(LcOpSelection* selection) => selection->count;

    internal static LcOaPathLink* chu(LcOpSelection* selection, int index) => selection->items[index];

    internal static LcOaFragPath* cnb(LcOaPathLink* link) => link->path;

    /// <summary>Copies the path's own transform; 0 when it has none.</summary>
    internal static int cjx(LcOpState* state, LcOaFragPath* path, LcLTransform3f* trans)
    {
        if (path->hasTransform == 0)
        {
            return 0;
        }
        *trans = path->transform;
        return 1;
    }

    internal static void cgq(LcLTransform3f* trans)
    {
        for (int index = 0; index < 16; index++)
        {
            trans->m[index] = index % 5 == 0 ? 1f : 0f;
        }
    }

    internal static LcOpKernel* cmp(LcOmDoc* doc) => ((Doc*)doc)->kernel;

    internal static LcOpState* cib(LcOmDoc* doc) => ((Doc*)doc)->state;

    internal static int cic(LcOpState* kernel) => ((LcOpKernel*)kernel)->state;

    internal static void cnd(LcOpState* state) => state->refreshes++;

    internal static void bjz(LcOpState* state, WhichName names) => state->names = names;

    internal static void cly(LcOpKernelEx* kernel) => ((LcOpKernel*)kernel)->updates++;

    internal static int cnj(LcOpKernel* kernel) => kernel->busy;

    internal static void cnk(LcOpKernel* kernel) => kernel->closeRequests++;

    internal static LcOaFragment* bkp(Doc* doc) => doc->currentFragment;

    internal static LcOglAppearance* chg(LcOaFragment* fragment) => fragment->appearance;

    internal static LcOglAppearance* cnh(LcOpState* kernel, LcOglAppearance* appearance) => appearance;

    internal static LcOglMaterial* cgv(LcOglAppearance* appearance) => appearance->material;

    internal static void bkx(Doc* doc, LcOpSelection* selection) => doc->appliedSelection = selection;

    internal static LcOmView* cmo(LcOmDoc* doc) => (LcOmView*)((Doc*)doc)->view;

    internal static LcOmViewer* cni(LcOmView* view) => view->viewer;

    internal static int clm(MoveObject* moveObject) => moveObject->on;

    internal static void cln(MoveObject* moveObject, byte on) => moveObject->on = on;

    internal static void clo(MoveObject* moveObject, int on) => moveObject->on = on;

    /// <summary>Opens the files into the document: a document without a partition gets an empty one.</summary>
    internal static bool ckm(DocState* docState, ATL.cg* filenames, int flags)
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
    internal static LcOaExPublishAttribute* ckd(int first, int second)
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

    internal static void bim(DocSelNotify* notify) => ((Doc*)notify->doc)->selectionNotifications++;

    internal static void cet(LcUBaseWeakReference* target, LcUBaseWeakReference* source) => *(int*)target = *(int*)source;

    internal static void cfp(LcUVoidPtrVector* vector)
    {
        vector->data = null;
        vector->count = 0;
        vector->capacity = 0;
    }

    internal static void** cfq(LcUVoidPtrVector* vector) => vector->data;

    internal static void cjt(LcUVoidPtrVector* vector, void* item)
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
    internal static int ceo(AdApplicationFrame* frame, HWND__* hWnd, uint uMsg, uint wParam, int lParam)
    {
        return uMsg >= 0x83 && uMsg <= 0x86 ? 0 : 1;
    }
}
