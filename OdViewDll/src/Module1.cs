/*
 * Static helpers that work on native MFC, ATL, COM and C++ library objects through raw pointers
 * and fixed byte offsets rather than through the types' own members. They cover BSTR and VARIANT
 * copying with COM errors turned into MFC exceptions, moving handle ownership between wrappers,
 * window messaging through the handle stored at offset 32 of a CWnd, document and selection
 * queries, automation visibility and locking, and a hand-rolled wide string and a vector of
 * 28-byte strings. Several methods read the shared CurrentFrame slot to reach the main frame and
 * check for null at each step. The automation entry points wrap their work in
 * SetComAutomationAction(true) and SetComAutomationAction(false).
 */
using System;

internal partial class Module1
{
    internal static unsafe int SendMessage(HWND__* hWnd, uint Msg, uint wParam, int lParam)
    {
        return Module1.SendMessageW(hWnd, Msg, wParam, lParam);
    }

    internal static unsafe HWND__* GetNextWindow(HWND__* hWnd, uint nDirection)
    {
        return Module1.GetWindow(hWnd, nDirection);
    }

    internal static void ThrowComError(int hr)
    {
        if (hr == -2147024882)
        {
            Module1.AfxThrowMemoryException();
        }

        Module1.AfxThrowOleException(hr);
    }

    internal static unsafe int TermCriticalSection(ATL.CComCriticalSection* b)
    {
        // The critical section is destroyed in place, not freed, and 0 is always returned.
        Module1.DeleteCriticalSection((_RTL_CRITICAL_SECTION*)b);
        return 0;
    }

    internal static unsafe ATL.CComBSTR* AssignBstr(ATL.CComBSTR* b, ATL.CComBSTR* src)
    {
        // The BSTR pointer is the first field of CComBSTR, so the source is read straight through
        // the wrapper pointer.
        char* source = *(char**)src;
        char* copy;
        if (source == null)
        {
            copy = null;
        }
        else
        {
            // SysStringByteLen and SysAllocStringByteLen copy the byte length stored with the
            // BSTR, so embedded zero characters survive the copy. A null source yields a null copy
            // without any allocation.
            copy = Module1.SysAllocStringByteLen(source, Module1.SysStringByteLen(source));
        }

        *(char**)b = copy;

        // A null copy counts as a failure only when the source was non-null, so copying a null
        // BSTR never throws.
        if (*(char**)src != null && copy == null)
        {
            Module1.ThrowComError(-2147024882);
        }

        return b;
    }

    internal static unsafe char* CopyBstr(ATL.CComBSTR* b)
    {
        // The caller owns the returned BSTR. A null wrapper gives null back without allocating.
        char* source = *(char**)b;
        if (source == null)
        {
            return null;
        }

        return Module1.SysAllocStringByteLen(source, Module1.SysStringByteLen(source));
    }

    internal static unsafe bool IsBstrNull(ATL.CComBSTR* b)
    {
        return *(char**)b == null;
    }

    internal static unsafe ATL.CComVariant* AssignVariant(ATL.CComVariant* b, ATL.CComVariant* varSrc)
    {
        *(short*)b = 0;
        int num = Module1.VariantCopy((tagVARIANT*)b, (tagVARIANT*)varSrc);
        // On failure the variant gets type 10 with the failing HRESULT at offset 8, so it holds
        // that code in place of a partial copy, and then the error is thrown.
        if (num < 0)
        {
            *(short*)b = 10;
            *(int*)((byte*)b + 8) = num;
            Module1.ThrowComError(num);
        }

        return b;
    }

    internal static unsafe int CopyVariant(ATL.CComVariant* b, tagVARIANT* pSrc)
    {
        // The destination is passed as it is, with no reset and no throw, and the raw HRESULT goes
        // back to the caller to inspect.
        return Module1.VariantCopy((tagVARIANT*)b, pSrc);
    }

    internal static unsafe void CopyVariantOrThrow(ATL.CComVariant* b, tagVARIANT* pSrc)
    {
        // Unlike CopyVariant this variant throws on a negative HRESULT, after storing type 10 and
        // the code at offset 8.
        int num = Module1.VariantCopy((tagVARIANT*)b, pSrc);
        if (num < 0)
        {
            *(short*)b = 10;
            *(int*)((byte*)b + 8) = num;
            Module1.ThrowComError(num);
        }
    }

    internal static unsafe ATL.CFileTimeSpan* AssignFileTimeSpan(ATL.CFileTimeSpan* b, ATL.CFileTimeSpan* span)
    {
        *(long*)b = *(long*)span;
        return b;
    }

    internal static int _AfxInitManaged()
    {
        return 0;
    }

    internal static unsafe CArchive* AssignArchive(CArchive* b, CArchive* arSrc)
    {
        Module1.ResetAtlString((ATL.cg*)((byte*)b + 20));
        return b;
    }

    internal static unsafe CDumpContext* AssignDumpContext(CDumpContext* b, CDumpContext* dcSrc)
    {
        return b;
    }

    internal static unsafe ATL.CHandle* AssignHandle(ATL.CHandle* b, ATL.CHandle* h)
    {
        // Ownership moves: the handle is read from the source, the source is zeroed and the target
        // takes the handle, so only one wrapper holds it afterwards.
        void* handle = *(void**)h;
        *(int*)h = 0;
        *(void**)b = handle;
        return b;
    }

    /// <summary>
    /// Any handle the wrapper already held is overwritten without being closed.
    /// </summary>
    internal static unsafe void AttachHandle(ATL.CHandle* b, void* h)
    {
        *(void**)b = h;
    }

    internal static unsafe void* DetachHandle(ATL.CHandle* b)
    {
        // The caller becomes responsible for the handle returned. The wrapper is left at zero.
        void* result = *(void**)b;
        *(int*)b = 0;
        return result;
    }

    internal static unsafe ATL.CAtlReleaseManagedClassFactories* ConstructReleaseManagedClassFactories(ATL.CAtlReleaseManagedClassFactories* b)
    {
        return b;
    }

    internal static unsafe void RegisterExitCleanup()
    {
        // DestroyAtlModule is registered with the managed at-exit list, so it runs during shutdown
        // and not at the point of registration.
        Module1._atexit_m((delegate*<void>)(&Module1.DestroyAtlModule));
    }

    internal static unsafe ATL.CRegKey* AssignRegKey(ATL.CRegKey* b, ATL.CRegKey* key)
    {
        // Like AssignHandle this moves ownership of the key handle. The three 4-byte fields at
        // offsets 0, 4 and 8 of the source are cleared, and the target's fields at 4 and 8 are
        // zeroed next to the moved handle.
        HKEY__* handle = *(HKEY__**)key;
        *(int*)key = 0;
        *(int*)((byte*)key + 4) = 0;
        *(int*)((byte*)key + 8) = 0;
        *(HKEY__**)b = handle;
        *(int*)((byte*)b + 4) = 0;
        *(int*)((byte*)b + 8) = 0;
        return b;
    }

    internal static unsafe HKEY__* DetachRegKey(ATL.CRegKey* b)
    {
        // The caller takes over the key handle. All three fields are cleared so the wrapper no
        // longer refers to it.
        HKEY__* result = *(HKEY__**)b;
        *(int*)b = 0;
        *(int*)((byte*)b + 4) = 0;
        *(int*)((byte*)b + 8) = 0;
        return result;
    }

    internal static unsafe void AttachRegKey(ATL.CRegKey* b, HKEY__* hKey)
    {
        *(HKEY__**)b = hKey;
        *(int*)((byte*)b + 4) = 0;
        *(int*)((byte*)b + 8) = 0;
    }

    /// <summary>
    /// A nonzero frame result means the message was not consumed, so DefWindowProc runs and its
    /// result is passed back. Zero means it was handled and 0 is returned.
    /// </summary>
    internal static unsafe int DefaultFrameWindowProc(int lAppFrameResult, HWND__* hWnd, uint uMsg, uint wParam, int lParam)
    {
        int result;
        if (lAppFrameResult != 0)
        {
            result = Module1.DefWindowProcW(hWnd, uMsg, wParam, lParam);
        }
        else
        {
            result = 0;
        }

        return result;
    }

    /// <summary>
    /// Without a frame, the message is treated as unhandled (1), so the default result is returned.
    /// DefWindowProcW runs only when the frame left the message unhandled.
    /// </summary>
    internal static unsafe int AppFrameWindowProc(AdApplicationFrame* pAppFrame, HWND__* hWnd, uint uMsg, uint wParam, int lParam)
    {
        int num;
        if (pAppFrame != null)
        {
            // RibbonFrameWindowProc gets the first chance at the message, and its return value
            // decides whether default processing follows.
            num = Module1.RibbonFrameWindowProc(pAppFrame, hWnd, uMsg, wParam, lParam);
        }
        else
        {
            num = 1;
        }

        int result;
        if (num != 0)
        {
            result = Module1.DefWindowProcW(hWnd, uMsg, wParam, lParam);
        }
        else
        {
            result = 0;
        }

        return result;
    }

    internal static unsafe LcUAnonWeakReference* AssignWeakReference(LcUAnonWeakReference* b, LcUAnonWeakReference* x)
    {
        // The anonymous weak reference has no state of its own to copy, so assignment is handed
        // entirely to the base class.
        Module1.AssignBaseWeakReference((LcUBaseWeakReference*)b, (LcUBaseWeakReference*)x);
        return b;
    }

    internal static unsafe std._Exception_ptr* AssignExceptionPtr(std._Exception_ptr* b, std._Exception_ptr* _Rhs)
    {
        // __ExceptionPtrCopy does the copy, and the target pointer is returned so assignments can
        // be chained.
        Module1.__ExceptionPtrCopy((void*)b, (void*)_Rhs);
        return b;
    }

    internal static unsafe ATL.IAtlStringMgr* GetStringManager()
    {
        return Module1.AfxGetStringManager();
    }

    internal static unsafe std._Iterator_base12* CopyIteratorBase(std._Iterator_base12* b, std._Iterator_base12* _Right)
    {
        *(int*)b = 0;
        *(int*)((byte*)b + 4) = 0;
        Module1.AdoptIteratorContainer(b, _Right);
        return b;
    }

    internal static unsafe void DestroyIteratorBase(std._Iterator_base12* b)
    {
    }

    internal static unsafe std.qy* AssignStateless(std.qy* b, std.qy* e)
    {
        return b;
    }

    internal static bool IsAutomationAction()
    {
        return Autodesk.Navisworks.Internal.ApiImplementation.ApplicationImpl.IsAutomationAction;
    }

    internal static unsafe uint GetStringVectorSize(std.ra* b)
    {
        // The vector stores begin at offset 0 and end at offset 4. The byte distance divided by
        // the 28-byte string size gives the count, so begin 0x1000 and end 0x1054 give 84 / 28 =
        // 3.
        return (uint)((*(int*)((byte*)b + 4) - *(int*)b) / 28);
    }

    internal static unsafe std.wstring* GetStringVectorItem(std.ra* b, uint _Pos)
    {
        // This is the element address begin + _Pos * 28 with no range check, so the caller must
        // keep _Pos below GetStringVectorSize. For example, _Pos 2 lands 56 bytes past begin.
        return (std.wstring*)((int)(_Pos * 28U) + *(int*)b);
    }

    internal static unsafe void* @new(uint __unnamed000, void* _Where)
    {
        // Placement form: no memory is allocated, and the given address comes back for
        // construction in place.
        return _Where;
    }

    internal static unsafe void delete(void* b, void* e)
    {
    }

    internal static unsafe char* wmemmove(char* _S1, char* _S2, uint _N)
    {
        // The count is in UTF-16 characters and memmove needs bytes, hence the shift by one, so 5
        // characters move 10 bytes. memmove allows the two ranges to overlap.
        return (char*)Module1.memmove(_S1, _S2, _N << 1);
    }

    internal static unsafe ATL.CComBSTR* ConstructBstr(ATL.CComBSTR* b)
    {
        *(int*)b = 0;
        return b;
    }

    internal static unsafe char* GetBstr(ATL.CComBSTR* b)
    {
        return *(char**)b;
    }

    internal static unsafe char** GetBstrAddress(ATL.CComBSTR* b)
    {
        // The address of the BSTR field lets a callee write a new BSTR straight into the wrapper.
        // Any BSTR already held there is not freed by this call.
        return (char**)b;
    }

    internal static unsafe void FreeBstr(ATL.CComBSTR* b)
    {
        // The field is left holding the freed pointer, so it must be reset before the wrapper is
        // used again.
        Module1.SysFreeString(*(char**)b);
    }

    internal static unsafe void ClearVariantValue(ATL.CComVariant* b)
    {
        Module1.VariantClear((tagVARIANT*)b);
    }

    internal static unsafe ATL.CComVariant* AssignVariant(ATL.CComVariant* b, tagVARIANT* varSrc)
    {
        *(short*)b = 0;
        int num = Module1.VariantCopy((tagVARIANT*)b, varSrc);
        if (num < 0)
        {
            *(short*)b = 10;
            *(int*)((byte*)b + 8) = num;
            Module1.ThrowComError(num);
        }

        return b;
    }

    internal static unsafe int ClearVariant(ATL.CComVariant* b)
    {
        return Module1.VariantClear((tagVARIANT*)b);
    }

    internal static unsafe int ChangeVariantType(ATL.CComVariant* b, ushort vtNew, tagVARIANT* pSrc)
    {
        // A null pSrc makes the variant its own source, so the conversion happens in place.
        tagVARIANT* source = pSrc;
        if (pSrc == null)
        {
            source = (tagVARIANT*)b;
        }

        // The flags argument is 0, so VariantChangeType applies its default conversion rules.
        return Module1.VariantChangeType((tagVARIANT*)b, source, 0, vtNew);
    }

    internal static unsafe void SerializeObject(CObject* b, CArchive* ar)
    {
    }

    internal static unsafe void FreeObjectMemory(void* p)
    {
        Module1.delete(p);
    }

    internal static unsafe void* AllocateObjectMemory(uint nSize)
    {
        // CreateDocObject allocates through @new and, when construction fails, frees through
        // FreeObjectMemory, so both paths go through the same heap.
        return Module1.@new(nSize);
    }

    internal static unsafe void AssertObjectValid(CObject* b)
    {
    }

    internal static unsafe void DumpObject(CObject* b, CDumpContext* dc)
    {
    }

    internal static unsafe void RegisterModuleExitCleanup()
    {
        // This registers DestroyReleaseManagedClassFactories with the managed at-exit list, in the
        // same way RegisterExitCleanup registers DestroyAtlModule.
        Module1._atexit_m((delegate*<void>)(&Module1.DestroyReleaseManagedClassFactories));
    }

    internal static unsafe int AddDocumentReference(ATL.IDocument* b)
    {
        // The reference count at offset 4 is raised atomically, and the incremented value comes
        // back.
        return Module1.InterlockedIncrement((int*)((byte*)b + 4));
    }

    internal static unsafe void* GetAdapterDocument(CDocument.CDocumentAdapter* b)
    {
        return *(void**)((byte*)b + 8);
    }

    internal static unsafe void DocumentNoOp1(CDocument* b)
    {
    }

    internal static unsafe void DocumentNoOp2(CDocument* b)
    {
    }

    internal static unsafe void DocumentNoOp3(CDocument* b)
    {
    }

    internal static unsafe void DocumentNoOp4(CDocument* b)
    {
    }

    internal static unsafe void DocumentNoOp5(CDocument* b)
    {
    }

    internal static unsafe void DocumentNoOp6(CDocument* b)
    {
    }

    internal static unsafe CWinApp* AfxGetApp()
    {
        // The application object pointer is read from offset 4 of the current module state, the
        // same slot ConstructWaitCursor reads.
        return *(CWinApp**)((byte*)Module1.AfxGetModuleState() + 4);
    }

    internal static unsafe HWND__* GetSafeWindowHandle(CWnd* b)
    {
        HWND__* result;
        // A null CWnd gives a null handle instead of a dereference, which is what makes this the
        // null-tolerant form of the handle read.
        if (b == null)
        {
            result = null;
        }
        else
        {
            result = *(HWND__**)((byte*)b + 32);
        }

        return result;
    }

    internal static unsafe int SendWindowMessage(CWnd* b, uint message, uint wParam, int lParam)
    {
        // SendMessageW waits until the target window's procedure has handled the message, while
        // PostWindowMessage below only queues it.
        return Module1.SendMessageW(*(HWND__**)((byte*)b + 32), message, wParam, lParam);
    }

    internal static unsafe int SendControlMessage(CWnd* b, uint message, uint wParam, int lParam)
    {
        return Module1.SendMessageW(*(HWND__**)((byte*)b + 32), message, wParam, lParam);
    }

    internal static unsafe int PostWindowMessage(CWnd* b, uint message, uint wParam, int lParam)
    {
        return Module1.PostMessageW(*(HWND__**)((byte*)b + 32), message, wParam, lParam);
    }

    internal static unsafe void DoDataExchange(CWnd* b, CDataExchange* pDX)
    {
    }

    internal static unsafe void DisableWindowControl(CWnd* b)
    {
        Module1.EnableWindow(*(HWND__**)((byte*)b + 32), 0);
    }

    internal static unsafe void EnableWindowControl(CWnd* b)
    {
        Module1.EnableWindow(*(HWND__**)((byte*)b + 32), 1);
    }

    internal static unsafe int CreateDialogFromTemplate(CDialog* b, uint nIDTemplate, CWnd* pParentWnd)
    {
        // The template ID is cut to 16 bits, so only the low word of nIDTemplate reaches
        // CDialogCreate.
        return Module1.CDialogCreate(b, unchecked((ushort)nIDTemplate), pParentWnd);
    }

    internal static unsafe int IsDocumentModified(CDocument* b)
    {
        // The modified flag is a 4-byte int at offset 72, where SetDocumentModified also writes.
        return *(int*)((byte*)b + 72);
    }

    internal static unsafe void SetDocumentModified(CDocument* b, int bModified)
    {
        *(int*)((byte*)b + 72) = bModified;
    }

    internal static unsafe CWaitCursor* ConstructWaitCursor(CWaitCursor* b)
    {
        // Constructing the wait cursor starts the wait cursor on the current application object at
        // once.
        Module1.BeginWaitCursor(*(CWinApp**)((byte*)Module1.AfxGetModuleState() + 4));
        return b;
    }

    internal static unsafe uint GetDialogColor(CColorDialog* b)
    {
        // The dialog's chosen color is read from offset 160 and returned unchanged as an unsigned
        // value.
        return unchecked((uint)(*(int*)((byte*)b + 160)));
    }

    internal static unsafe void DestroyDispatchDriver(COleDispatchDriver* b)
    {
        Module1.ReleaseDispatch(b);
    }

    internal static unsafe View* GetDocView(DocState* b)
    {
        return (View*)Module1.GetView((LcOmDoc*)b);
    }

    internal static unsafe bool OpenDocFiles(DocState* b, ATL.cg* filenames)
    {
        // OpenFiles receives 0 as its third argument on every call made from here.
        return Module1.OpenFiles(b, filenames, 0);
    }

    internal static unsafe void ToggleMoveObject(MoveObject* b)
    {
        // Reads the current state and writes its opposite, so two calls in a row restore the
        // starting state.
        int num = Module1.IsMoveObjectOn(b) == 0 ? 1 : 0;
        Module1.SetMoveObjectEnabled(b, (byte)num);
    }

    internal static unsafe int GetDocKernelState(Doc* b)
    {
        return Module1.GetKernelState((LcOpState*)Module1.GetDocKernel((LcOmDoc*)b));
    }

    internal static unsafe void* CopyBytes(void* __first, void* __last, void* __result)
    {
        // The byte count is last minus first, so a range from 0x100 to 0x10C copies 12 bytes. The
        // return value points just past the copied bytes in the destination.
        uint count = unchecked((uint)(int)((nint)__last - (nint)__first));
        void* result;
        // An empty range skips memmove and returns the destination unchanged, which keeps the
        // result correct for chaining.
        if (count != 0U)
        {
            result = (byte*)Module1.memmove(__result, __first, count) + (int)count;
        }
        else
        {
            result = __result;
        }

        return result;
    }

    internal static unsafe Frame* GetMainFrame()
    {
        // CurrentFrame holds the address of the frame pointer, so one dereference gives the frame,
        // which may be null.
        return *(Frame**)Module1.CurrentFrame;
    }

    internal static unsafe so* AssignStateless(so* b, so* e)
    {
        return b;
    }

    internal static unsafe stlp_std.priv._Slist_node_base* LinkSlistNodeAfter(stlp_std.priv._Slist_node_base* __prev_node, stlp_std.priv._Slist_node_base* __new_node)
    {
        *(void**)__new_node = *(void**)__prev_node;
        *(void**)__prev_node = __new_node;
        return __new_node;
    }

    internal static unsafe stlp_std.priv._Slist_iterator_base* ConstructSlistIterator(stlp_std.priv._Slist_iterator_base* b, stlp_std.priv._Slist_node_base* __x)
    {
        *(void**)b = __x;
        return b;
    }

    internal static unsafe uint TruncateToSize(stlp_std.sp* b, ulong x)
    {
        // Only the low 32 bits are kept, so 0x1_0000_0005 becomes 5.
        return unchecked((uint)x);
    }

    internal static unsafe uint WideStringLength(char* _First)
    {
        char* end = _First;
        // An empty string skips the loop, and the length is 0.
        if (*(short*)_First != 0)
        {
            do
            {
                end++;
            }
            while (*(short*)end != 0);
        }

        // The byte distance to the terminator halved gives the character count, so a string of 3
        // characters ends 6 bytes in and returns 3.
        return unchecked((uint)(int)((nint)end - (nint)_First >> 1));
    }

    internal static unsafe char* CopyWideChars(char* _First1, char* _First2, uint _Count)
    {
        return (char*)Module1.memmove(_First1, _First2, _Count << 1);
    }

    internal static unsafe void AssignWideChar(char* _Left, char* _Right)
    {
        *(ushort*)_Left = *(ushort*)_Right;
    }

    internal static unsafe void OnSelectionChanged(DocSelNotify* b, uint parts, LcOpState.Access access)
    {
        // parts and access are not used, and every change triggers the same notification.
        Module1.NotifySelectionChanged(b);
    }

    internal static unsafe int AcceptLock(DocSelNotify* b, LcOpLock* @lock)
    {
        // Every lock is accepted.
        return 1;
    }

    internal static unsafe void ReleaseLock(DocSelNotify* b, LcOpLock* @lock)
    {
        // The stored lock at offset 8 is cleared only when it is the one being released, so
        // releasing some other lock leaves it alone.
        if (*(LcOpLock**)((byte*)b + 8) == @lock)
        {
            *(int*)((byte*)b + 8) = 0;
        }
    }

    internal static unsafe HWND__* GetMainFrameWindowHandle()
    {
        // Each link in the chain from frame to window to handle is checked, so any missing piece
        // gives null and nothing is dereferenced.
        Frame* frame = *(Frame**)Module1.CurrentFrame;
        if (frame != null)
        {
            CWnd* window = Module1.GetFrameWindow(frame);
            if (window != null)
            {
                return *(HWND__**)((byte*)window + 32);
            }
        }

        return null;
    }

    internal static unsafe DispatchDriver* ConstructDispatchDriver(DispatchDriver* b)
    {
        Module1.ConstructOleDispatchDriver((COleDispatchDriver*)b);
        return b;
    }

    internal static unsafe void DestroyDispatchDriver(DispatchDriver* b)
    {
        Module1.ReleaseDispatch((COleDispatchDriver*)b);
    }

    internal static unsafe CObject* CreateDocObject()
    {
        // A fixed block of 368 bytes is allocated for the document object.
        Doc* ptr = (Doc*)Module1.@new(368U);
        bool constructed = false;
        Doc* result;
        try
        {
            if (ptr != null)
            {
                result = Module1.ConstructDoc(ptr);
            }
            else
            {
                result = null;
            }

            // This flag is set only after construction returns, so if ConstructDoc throws, the
            // finally block sees it still false.
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                // When construction throws, the raw block is released through FreeObjectMemory and
                // the exception keeps unwinding. If allocation returned null, the result is null
                // and nothing is released.
                Module1.___CxxCallUnwindDelDtor((delegate*<void*, void>)(&Module1.FreeObjectMemory), ptr);
            }
        }

        return (CObject*)result;
    }

    internal static unsafe CRuntimeClass* GetDocRuntimeClass()
    {
        // The document reports the base class's runtime class and message map, not ones of its
        // own.
        return Module1.GetBaseRuntimeClass();
    }

    internal static unsafe AFX_MSGMAP* GetDocMessageMap(Doc* b)
    {
        return Module1.GetBaseMessageMap();
    }

    internal static unsafe LcOmStateSelectionTreeCtrl* GetSelectionTreeControl()
    {
        // With no current frame there is no tree to return, so null comes back before
        // GetFrameState is called.
        Frame* ptr = *(Frame**)Module1.CurrentFrame;
        if (ptr == null)
        {
            return null;
        }

        return Module1.GetStateSelectionTree(Module1.GetFrameState((LcOmFrame*)ptr));
    }

    internal static unsafe void SetCanonicalNameDisplay(Doc* b)
    {
        // The name mode is set on the document's state object.
        Module1.SetNameDisplay((LcOpState*)Module1.GetDocState((LcOmDoc*)b), WhichName.CanonicalNameOnly);
    }

    internal static unsafe void SetDescriptiveNameDisplay(Doc* b)
    {
        Module1.SetNameDisplay((LcOpState*)Module1.GetDocState((LcOmDoc*)b), WhichName.DescriptiveNameOnly);
    }

    internal static unsafe void UpdateKernel(Doc* b)
    {
        Module1.UpdateKernel((LcOpKernelEx*)Module1.GetDocKernel((LcOmDoc*)b));
    }

    internal static unsafe int HasModel(Doc* b)
    {
        // A document with no partition counts as having no model.
        LcOaPartition* ptr = Module1.GetPartition((DocState*)b);
        if (ptr == null)
        {
            return 0;
        }

        // UpdateIf brings the partition up to date when needed, so the root checked next reflects
        // current content.
        Module1.UpdatePartition(ptr, LcOaPartition.UpdateStyle.UpdateIf, 0);
        int result;
        if (Module1.GetPartitionRoot(ptr) != null)
        {
            result = 1;
        }
        else
        {
            result = 0;
        }

        return result;
    }

    internal static unsafe LcOglMaterial* GetCurrentMaterial(Doc* b)
    {
        // The material comes from the current fragment's appearance, resolved through the document
        // kernel. A missing fragment or appearance gives null.
        LcOaFragment* fragment = Module1.GetCurrentFragment(b);
        if (fragment != null)
        {
            LcOglAppearance* ptr = Module1.ResolveAppearance((LcOpState*)Module1.GetDocKernel((LcOmDoc*)b), Module1.GetFragmentAppearance(fragment));
            if (ptr != null)
            {
                return Module1.GetAppearanceMaterial(ptr);
            }
        }

        return null;
    }

    internal static unsafe LcOglMaterial* GetFragmentMaterial(Doc* b, LcOaFragment* fragment)
    {
        // This is the same lookup as GetCurrentMaterial, but for a fragment chosen by the caller.
        if (fragment != null)
        {
            LcOglAppearance* ptr = Module1.ResolveAppearance((LcOpState*)Module1.GetDocKernel((LcOmDoc*)b), Module1.GetFragmentAppearance(fragment));
            if (ptr != null)
            {
                return Module1.GetAppearanceMaterial(ptr);
            }
        }

        return null;
    }

    internal static unsafe void ApplyCurrentSelection(Doc* b)
    {
        // The document's own current selection is applied again. ApplyEmptySelection passes null
        // instead.
        Module1.ApplySelection(b, Module1.GetSelection((DocState*)b));
    }

    internal static unsafe void ApplyEmptySelection(Doc* b)
    {
        Module1.ApplySelection(b, null);
    }

    internal static unsafe bool GetSelectedTransform(Doc* b, LcLTransform3f* trans)
    {
        // Each missing link in the chain from partition to root to selection to first item to path
        // returns false and leaves trans untouched.
        LcOaPartition* ptr = Module1.GetPartition((DocState*)b);
        if (ptr == null)
        {
            return false;
        }

        Module1.UpdatePartition(ptr, LcOaPartition.UpdateStyle.UpdateIf, 0);
        if (Module1.GetPartitionRoot(ptr) == null)
        {
            return false;
        }

        if (Module1.GetSelection((DocState*)b) == null)
        {
            return false;
        }

        LcOpSelection* selection = Module1.GetSelection((DocState*)b);
        // Only the first selected item (index 0) supplies the transform, however many are
        // selected.
        if (Module1.GetSelectionCount(selection) < 1)
        {
            return false;
        }

        LcOaPathLink* link = Module1.GetSelectionItem(selection, 0);
        if (link == null)
        {
            return false;
        }

        LcOaFragPath* path = Module1.GetLinkPath(link);
        if (path == null)
        {
            return false;
        }

        // When no transform can be read for the path, trans is set to identity and the method
        // still returns true, so true means a selected path was found, not that it carries a
        // transform.
        if (Module1.GetPathTransform((LcOpState*)Module1.GetDocKernel((LcOmDoc*)b), path, trans) == 0)
        {
            Module1.SetTransformIdentity(trans);
        }

        return true;
    }

    internal static unsafe void ToggleDocMoveObject(Doc* b)
    {
        // The MoveObject lives inside the Doc at offset 272, the address SetMoveObjectOff and
        // SetMoveObjectOn also use.
        MoveObject* ptr = (MoveObject*)((byte*)b + 272);
        int num = Module1.IsMoveObjectOn(ptr) == 0 ? 1 : 0;
        Module1.SetMoveObjectEnabled(ptr, (byte)num);
    }

    internal static unsafe void SetMoveObjectOff(Doc* b)
    {
        Module1.SetMoveObjectMode((MoveObject*)((byte*)b + 272), 0);
    }

    internal static unsafe void SetMoveObjectOn(Doc* b)
    {
        Module1.SetMoveObjectMode((MoveObject*)((byte*)b + 272), 1);
    }

    internal static unsafe void ResetDocument(Doc* b)
    {
        // This forwards to QuickFindNext with 0, exactly as ResetDocumentDefault does.
        Module1.QuickFindNext(b, 0);
    }

    internal static unsafe void ClearSlist(stlp_std.sq* b)
    {
        // All nodes are freed, and the head ends up null through ClearSlistNodes.
        Module1.ClearSlistNodes((stlp_std.tl*)b);
    }

    internal static unsafe stlp_std.priv.sr* AssignIteratorBase(stlp_std.priv.sr* b, stlp_std.priv.sr* e)
    {
        *(int*)b = *(int*)e;
        return b;
    }

    internal static unsafe void RefreshDocState(Doc* b)
    {
        // The document's state object is refreshed in place.
        Module1.RefreshState((LcOpState*)Module1.GetDocState((LcOmDoc*)b));
    }

    /// <summary>
    /// SetComAutomationAction(true) and SetComAutomationAction(false) bracket every window query, so the call is always paired even when
    /// the frame or handle is missing. A missing window reports not visible (0).
    /// </summary>
    internal static unsafe int GetVisible(Doc* b)
    {
        Module1.SetComAutomationAction(true);
        int result = 0;
        Frame* frame = *(Frame**)Module1.CurrentFrame;
        if (frame != null)
        {
            CWnd* window = Module1.GetFrameWindow(frame);
            if (window != null)
            {
                HWND__* handle = *(HWND__**)((byte*)window + 32);
                if (handle != null)
                {
                    result = Module1.IsWindowVisible(handle);
                }
            }
        }

        Module1.SetComAutomationAction(false);
        return result;
    }

    /// <summary>
    /// On a show request, RestoreMainWindow runs first when IsMainWindowHidden says it is needed,
    /// before the window itself is shown.
    /// </summary>
    internal static unsafe void SetVisible(Doc* b, int bNewValue)
    {
        Module1.SetComAutomationAction(true);
        if (bNewValue == 1 && Module1.IsMainWindowHidden())
        {
            Module1.RestoreMainWindow();
        }

        Frame* frame = *(Frame**)Module1.CurrentFrame;
        if (frame != null)
        {
            CWnd* window = Module1.GetFrameWindow(frame);
            if (window != null)
            {
                HWND__* handle = *(HWND__**)((byte*)window + 32);
                if (handle != null)
                {
                    // A zero value hides the window and any other value restores it, using
                    // ShowWindow commands 0 and 9.
                    int num = bNewValue == 0 ? 0 : 9;
                    Module1.ShowWindow(handle, num);
                }
            }
        }

        Module1.SetComAutomationAction(false);
    }

    internal static unsafe void LockUserControl(Doc* b)
    {
        Module1.SetComAutomationAction(true);
        // The byte at offset 352 marks user control, so the external COM lock is taken at most
        // once however often this is called.
        if (*((byte*)b + 352) == 0)
        {
            *(sbyte*)((byte*)b + 352) = 1;
            // CoLockObjectExternal with fLock set to 1 keeps the document's IUnknown alive while
            // the user has control. CloseUnlessUserControlled reads the same flag.
            Module1.CoLockObjectExternal((IUnknown*)Module1.GetCmdTargetUnknown((CCmdTarget*)b, 0), 1, 1);
        }

        Module1.SetComAutomationAction(false);
    }

    internal static unsafe int QueryKernel(Doc* b)
    {
        Module1.SetComAutomationAction(true);
        // The kernel's busy state is read between the automation markers and returned once they
        // are cleared.
        int result = Module1.IsKernelBusy((LcOpKernel*)Module1.GetDocKernel((LcOmDoc*)b));
        Module1.SetComAutomationAction(false);
        return result;
    }

    internal static unsafe void CloseUnlessUserControlled(Doc* b)
    {
        // While the user-control flag is set, the document is not closed.
        if (*((byte*)b + 352) == 0)
        {
            Module1.RequestKernelClose((LcOpKernel*)Module1.GetDocKernel((LcOmDoc*)b));
            // The kernel is asked to close first, and then message 16 (WM_CLOSE) is sent to the
            // main frame window, which is reached through CurrentFrame without the null checks
            // used elsewhere.
            Module1.SendMessageW(*(HWND__**)((byte*)Module1.GetFrameWindow(*(Frame**)Module1.CurrentFrame) + 32), 16U, 0U, 0);
        }
    }

    internal static unsafe void ResetDocumentDefault(Doc* b)
    {
        Module1.QuickFindNext(b, 0);
    }

    internal static unsafe std.wstring* ConstructWideString(std.wstring* b, char* _Ptr)
    {
        *(int*)((byte*)b + 20) = 7;
        *(int*)((byte*)b + 16) = 0;
        *(short*)b = 0;

        char* end = _Ptr;
        if (*(short*)_Ptr != 0)
        {
            do
            {
                end++;
            }
            while (*(short*)end != 0);
        }

        // The characters before the terminator are counted, so "abc" gives 6 bytes shifted right
        // once, which is 3.
        uint length = unchecked((uint)(int)((nint)end - (nint)_Ptr >> 1));
        Module1.AssignWideString(b, _Ptr, length);
        return b;
    }

    internal static unsafe void DestroyWideString(std.wstring* b)
    {
        // A capacity of 8 or more means the characters are on the heap and the pointer at offset 0
        // must be freed. Below that they sit in the inline buffer.
        if (8U <= *(uint*)((byte*)b + 20))
        {
            Module1.delete(*(char**)b);
        }

        *(int*)((byte*)b + 20) = 7;
        *(int*)((byte*)b + 16) = 0;
        *(short*)b = 0;
    }

    internal static unsafe uint GetWideStringLength(std.wstring* b)
    {
        // The length at offset 16 counts characters and leaves out the terminator.
        return unchecked((uint)(*(int*)((byte*)b + 16)));
    }

    internal static unsafe sw* ConstructPageVector(sw* b)
    {
        Module1.ConstructVoidPtrVector((LcUVoidPtrVector*)b);
        return b;
    }

    internal static unsafe void AddPage(sw* b, CPropertyPage* x)
    {
        // Pages are stored as untyped pointers, and GetPageArray reads them back as CPropertyPage
        // pointers.
        Module1.PushBackVoidPtr((LcUVoidPtrVector*)b, (void*)x);
    }

    internal static unsafe CPropertyPage* GetPage(sx* b)
    {
        return *(CPropertyPage**)b;
    }

    internal static unsafe bool HasPage(sx* b)
    {
        int num;
        // A page is present whenever the stored pointer is non-zero.
        if (0 == *(int*)b)
        {
            num = 0;
        }
        else
        {
            num = 1;
        }

        return (byte)num != 0;
    }

    internal static unsafe CPropertyPage* DetachPage(sx* b)
    {
        // The holder is cleared, and the caller takes the page.
        CPropertyPage* result = *(CPropertyPage**)b;
        *(int*)b = 0;
        return result;
    }

    internal static unsafe stlp_std.priv.sy* GetListEnd(stlp_std.sq* b, stlp_std.priv.sy* e)
    {
        *(int*)e = 0;
        return e;
    }

    internal static unsafe stlp_std.priv.ta* AssignSlistIterator(stlp_std.priv.ta* b, stlp_std.priv.ta* __x)
    {
        *(int*)b = *(int*)__x;
        return b;
    }

    internal static unsafe stlp_std.priv.sr* AssignIteratorBase(stlp_std.priv.sr* b, stlp_std.priv.sy* __it)
    {
        *(int*)b = *(int*)__it;
        return b;
    }

    internal static unsafe std.ra* ConstructStringVector(std.ra* b)
    {
        *(int*)b = 0;
        *(int*)((byte*)b + 4) = 0;
        *(int*)((byte*)b + 8) = 0;
        return b;
    }

    /// <summary>
    /// _Val may point into this same vector. Its index is taken before GrowStringVector can reallocate, and the
    /// source is recomputed from the new base afterwards. Otherwise a grow would leave _Val
    /// dangling.
    /// </summary>
    internal static unsafe void PushBackString(std.ra* b, std.wstring* _Val)
    {
        uint last = *(uint*)((byte*)b + 4);
        bool inside = (nuint)_Val < last && *(uint*)b <= (nuint)_Val;

        if (inside)
        {
            // The index is kept rather than the address, because GrowStringVector may move every
            // element. For example, _Val at begin + 56 is index 2.
            nint index = ((nint)_Val - *(int*)b) / 28;
            // Growth happens only when end has reached capacity end, the third pointer.
            if ((int)last == *(int*)((byte*)b + 8))
            {
                Module1.GrowStringVector(b, 1U);
            }

            // The source address is rebuilt from the possibly new begin, so it stays valid after a
            // reallocation.
            std.wstring* source = (std.wstring*)(index * 28 + *(int*)b);
            std.wstring* target = *(std.wstring**)((byte*)b + 4);
            bool constructed = false;
            try
            {
                if (target != null)
                {
                    *(int*)((byte*)target + 20) = 7;
                    *(int*)((byte*)target + 16) = 0;
                    *(short*)target = 0;
                    Module1.AssignWideString(target, source);
                }

                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    // If the assignment throws, the slot is handed to the placement delete, which
                    // does nothing, and the end pointer is not advanced.
                    Module1.delete(target, target);
                }
            }

            *(int*)((byte*)b + 4) = *(int*)((byte*)b + 4) + 28;
        }
        else
        {
            if ((int)last == *(int*)((byte*)b + 8))
            {
                Module1.GrowStringVector(b, 1U);
            }

            std.wstring* target = *(std.wstring**)((byte*)b + 4);
            bool constructed = false;
            try
            {
                if (target != null)
                {
                    *(int*)((byte*)target + 20) = 7;
                    *(int*)((byte*)target + 16) = 0;
                    *(short*)target = 0;
                    Module1.AssignWideString(target, _Val);
                }

                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    Module1.delete(target, target);
                }
            }

            *(int*)((byte*)b + 4) = *(int*)((byte*)b + 4) + 28;
        }
    }

    internal static unsafe void DestroyStringVector(std.ra* b)
    {
        Module1.TidyStringVector(b);
    }

    internal static unsafe ATL.tc* GetHeldPointer(ATL.tb* b)
    {
        return *(ATL.tc**)b;
    }

    internal static unsafe LcOaExPublishAttribute* GetPublishAttribute(td* b)
    {
        // A cached pointer at offset 4 is used when non-zero. Otherwise the attribute is looked up
        // from the two values at offsets 8 and 12, and that result is not stored.
        uint value = *(uint*)((byte*)b + 4);
        if (value != 0U)
        {
            return (LcOaExPublishAttribute*)value;
        }

        return (LcOaExPublishAttribute*)Module1.LookupPublishAttribute(*(int*)((byte*)b + 8), *(int*)((byte*)b + 12));
    }

    internal static unsafe std.wstring* AssignWideString(std.wstring* b, char* _Ptr)
    {
        char* end = _Ptr;
        // The length is measured by scanning to the zero terminator, as in ConstructWideString,
        // and then handed to the counted overload.
        if (*(short*)_Ptr != 0)
        {
            do
            {
                end++;
            }
            while (*(short*)end != 0);
        }

        uint length = unchecked((uint)(int)((nint)end - (nint)_Ptr >> 1));
        return Module1.AssignWideString(b, _Ptr, length);
    }

    internal static unsafe std.ti* ConstructWithAllocator(std.ti* b, std.te* _Al)
    {
        return b;
    }

    internal static unsafe void DestroyWithAllocator(std.ti* b)
    {
    }

    internal static unsafe std.te* ConstructAllocator(std.te* b)
    {
        return b;
    }

    internal static unsafe std.te* AssignStateless(std.te* b, std.te* e)
    {
        return b;
    }

    internal static unsafe stlp_std.priv.sy* GetListEnd(stlp_std.sz* b, stlp_std.priv.sy* e)
    {
        *(int*)e = 0;
        return e;
    }

    internal static unsafe void ClearSlistNodes(stlp_std.tl* b)
    {
        // The first field of each node links to the next, so the list is walked by reading that
        // field before the node is freed.
        stlp_std.priv._Slist_node_base* node = *(stlp_std.priv._Slist_node_base**)b;
        if (node != null)
        {
            do
            {
                stlp_std.priv._Slist_node_base* current = node;
                // The next link has to be read before the current node is freed, since the freed
                // memory can no longer be trusted.
                node = *(stlp_std.priv._Slist_node_base**)node;
                // Every node is released as a 24-byte block with 8-byte alignment, matching how
                // the nodes are assumed to have been allocated.
                Module1.FreeHostMemory(current, 24U, LcUMemory.Alignment.LcAlloc8Byte);
            }
            while (node != null);
        }

        *(int*)b = 0;
    }

    internal static unsafe stlp_std.tn* ConstructPair(stlp_std.tn* b, ulong* __a, int* __b)
    {
        *(long*)b = *(long*)__a;
        *(int*)((byte*)b + 8) = *__b;
        return b;
    }

    internal static unsafe void FreeVectorBuffer(stlp_std.to* b)
    {
        int first = *(int*)b;
        if (first != 0)
        {
            // The size passed is capacity end minus begin, rounded down to a multiple of 4, so a
            // gap of 10 bytes passes 8. An unallocated vector (begin 0) frees nothing.
            Module1.FreeHostMemory((void*)first, unchecked((uint)(*(int*)((byte*)b + 8) - first >> 2 << 2)), LcUMemory.Alignment.LcAlloc8Byte);
        }
    }

    internal static unsafe stlp_std.tn* GetNodeValue(stlp_std.priv.sy* b)
    {
        // The node's value starts 8 bytes after the node's address.
        return (stlp_std.tn*)(*(int*)b + 8);
    }

    internal static unsafe bool IsInsideStringVector(std.ra* b, std.wstring* _Ptr)
    {
        int num;
        // The range is half-open: a pointer equal to end is outside, and one equal to begin is
        // inside.
        if ((nuint)_Ptr < *(uint*)((byte*)b + 4) && *(uint*)b <= (nuint)_Ptr)
        {
            num = 1;
        }
        else
        {
            num = 0;
        }

        return (byte)num != 0;
    }

    internal static unsafe void TidyStringVector(std.ra* b)
    {
        // A vector that never allocated skips all cleanup and only has its pointers zeroed.
        if (*(int*)b != 0)
        {
            // Iterators are orphaned before the elements are destroyed, so none of them still
            // refers to freed storage.
            Module1.OrphanAllIterators((std._Container_base0*)b);
            std.wstring* end = *(std.wstring**)((byte*)b + 4);
            std.wstring* item = *(std.wstring**)b;

            if (item != end)
            {
                do
                {
                    // Each element frees its heap buffer when its capacity is 8 or more, and is
                    // then reset to the empty inline state.
                    if (8U <= *(uint*)((byte*)item + 20))
                    {
                        Module1.delete(*(char**)item);
                    }

                    *(int*)((byte*)item + 20) = 7;
                    *(int*)((byte*)item + 16) = 0;
                    *(short*)item = 0;
                    item = (std.wstring*)((byte*)item + 28);
                }
                while (item != end);
            }

            // The element block itself is freed after every string inside it has been destroyed.
            Module1.delete(*(char**)b);
        }

        *(int*)b = 0;
        *(int*)((byte*)b + 4) = 0;
        *(int*)((byte*)b + 8) = 0;
    }

    internal static unsafe void DestroyStringRange(std.ra* b, std.wstring* e, std.wstring* h)
    {
    }

    internal static unsafe std.tp* ConstructPointerVector(std.tp* b, std.tg* _Al)
    {
        *(int*)b = 0;
        *(int*)((byte*)b + 4) = 0;
        *(int*)((byte*)b + 8) = 0;
        return b;
    }

    internal static unsafe void DestroyPointerVector(std.tp* b)
    {
    }

    internal static unsafe std.tg* ConstructAllocator(std.tg* b)
    {
        return b;
    }

    internal static unsafe std.tg* AssignStateless(std.tg* b, std.tg* e)
    {
        return b;
    }

    internal static unsafe ATL.su* ConstructZeroed(ATL.su* b)
    {
        *(int*)b = 0;
        return b;
    }

    internal static unsafe tk* ConstructEmpty(tk* b)
    {
        return b;
    }

    internal static unsafe stlp_std.priv.rw* AssignIteratorBase(stlp_std.priv.rw* b, stlp_std.priv.ta* __x)
    {
        *(int*)b = *(int*)__x;
        return b;
    }

    internal static unsafe void SetWideStringLength(std.wstring* b, uint _Newsize)
    {
        *(int*)((byte*)b + 16) = unchecked((int)_Newsize);

        char* text;
        // Heap strings (capacity 8 or more) write through the stored pointer, and inline strings
        // write into the object itself.
        if (8U <= *(uint*)((byte*)b + 20))
        {
            text = *(char**)b;
        }
        else
        {
            text = (char*)b;
        }

        *(short*)((byte*)text + unchecked((int)(_Newsize * 2U))) = 0;
    }

    internal static unsafe void DeallocateChars(std.te* b, char* _Ptr, uint __unnamed001)
    {
        // The size argument is not needed, because delete frees the block from its pointer alone.
        Module1.delete(_Ptr);
    }

    internal static unsafe CPropertyPage** GetPageArray(sw* b)
    {
        return (CPropertyPage**)Module1.GetVoidPtrVectorData((LcUVoidPtrVector*)b);
    }
}
