// Stand-in for the C runtime, the C++ standard library and the MFC/ATL runtime pieces OdViewDll
// calls: heap blocks from the process heap, the 28-byte std::wstring and the vector of them with
// the 32-bit MSVC layout (8-char inline buffer or heap pointer at 0, size at 16, capacity at 20,
// inline while the capacity is below 8), exit functions, and the MFC module state.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
    internal static readonly List<IntPtr> s_exitFunctions = new List<IntPtr>();
    private static AFX_MODULE_STATE* s_moduleState;
    private static ATL.IAtlStringMgr* s_stringManager;
    private static AFX_MSGMAP* s_docMessageMap;
    private static CRuntimeClass* s_docRuntimeClass;

    internal static void* Zeroed(uint size)
    {
        return Clear(@new(size), size);
    }

    internal static void* Clear(void* block, uint size)
    {
        for (uint index = 0; index < size; index++)
        {
            ((byte*)block)[index] = 0;
        }
        return block;
    }

    /// <summary>Runs fn when the process exits.</summary>
    internal static int _atexit_m(delegate*<void> fn)
    {
        if (s_exitFunctions.Count == 0)
        {
            AppDomain.CurrentDomain.ProcessExit += delegate
            {
                for (int index = s_exitFunctions.Count - 1; index >= 0; index--)
                {
                    ((delegate*<void>)s_exitFunctions[index])();
                }
            };
        }
        s_exitFunctions.Add((IntPtr)fn);
        return 0;
    }

    /// <summary>Destructor of the module's static ATL module object.</summary>
    internal static void DestroyAtlModule()
    {
    }

    /// <summary>Destructor of the module's static ATL managed class-factory object.</summary>
    internal static void DestroyReleaseManagedClassFactories()
    {
    }

    /// <summary>std::exception_ptr is two pointers.</summary>
    internal static void __ExceptionPtrCopy(void* dest, void* src)
    {
        *(long*)dest = *(long*)src;
    }

    internal static void ___CxxCallUnwindDelDtor(delegate*<void*, void> dtor, void* pointer)
    {
        dtor(pointer);
    }

    /// <summary>The sizes FreeHostMemory was given, in order.</summary>
    internal static readonly List<uint> s_freedSizes = new List<uint>();

    internal static void FreeHostMemory(void* pointer, uint size, LcUMemory.Alignment alignment)
    {
        s_freedSizes.Add(size);
        delete(pointer);
    }

    /// <summary>std::wstring assign from count characters; the source may lie inside the string.</summary>
    internal static std.wstring* AssignWideString(std.wstring* s, char* ptr, uint count)
    {
        uint capacity = *(uint*)((byte*)s + 20);
        char* data = 8U <= capacity ? *(char**)s : (char*)s;
        if (count > capacity)
        {
            uint newCapacity = Math.Max(count | 7U, capacity + capacity / 2);
            char* buffer = (char*)@new((newCapacity + 1) * 2);
            memmove(buffer, ptr, count * 2);
            if (8U <= capacity)
            {
                delete(data);
            }
            *(char**)s = buffer;
            *(uint*)((byte*)s + 20) = newCapacity;
            data = buffer;
        }
        else
        {
            memmove(data, ptr, count * 2);
        }
        *(uint*)((byte*)s + 16) = count;
        data[count] = '\0';
        return s;
    }

    internal static std.wstring* AssignWideString(std.wstring* s, std.wstring* right)
    {
        if (s != right)
        {
            char* data = 8U <= *(uint*)((byte*)right + 20) ? *(char**)right : (char*)right;
            AssignWideString(s, data, *(uint*)((byte*)right + 16));
        }
        return s;
    }

    /// <summary>Makes room for n more strings in a vector of 28-byte strings (begin, end, end of
    /// storage); the strings move bitwise.</summary>
    internal static void GrowStringVector(std.ra* v, uint n)
    {
        byte* begin = *(byte**)v;
        uint size = (uint)(*(byte**)((byte*)v + 4) - begin) / 28;
        uint capacity = (uint)(*(byte**)((byte*)v + 8) - begin) / 28;
        uint newCapacity = Math.Max(size + n, capacity + capacity / 2);
        byte* block = (byte*)@new(newCapacity * 28);
        if (begin != null)
        {
            memmove(block, begin, size * 28);
            delete(begin);
        }
        *(byte**)v = block;
        *(byte**)((byte*)v + 4) = block + size * 28;
        *(byte**)((byte*)v + 8) = block + newCapacity * 28;
    }

    /// <summary>Adopts the container the other iterator belongs to.</summary>
    internal static void AdoptIteratorContainer(std._Iterator_base12* it, std._Iterator_base12* right)
    {
        *(int*)it = *(int*)right;
    }

    internal static void OrphanAllIterators(std._Container_base0* container)
    {
    }

    /// <summary>Resets an ATL string to empty.</summary>
    internal static void ResetAtlString(ATL.cg* s)
    {
        *(int*)s = 0;
    }

    internal static AFX_MODULE_STATE* AfxGetModuleState()
    {
        if (s_moduleState == null)
        {
            s_moduleState = (AFX_MODULE_STATE*)Zeroed(16);
        }
        *(App**)((byte*)s_moduleState + 4) = GetApp();
        return s_moduleState;
    }

    internal static ATL.IAtlStringMgr* AfxGetStringManager()
    {
        if (s_stringManager == null)
        {
            s_stringManager = (ATL.IAtlStringMgr*)Zeroed(4);
        }
        return s_stringManager;
    }

    internal static void AfxThrowMemoryException()
    {
        throw new OutOfMemoryException();
    }

    internal static void AfxThrowOleException(int sc)
    {
        throw new COMException(null, sc);
    }

    /// <summary>CDialog::Create: makes the dialog's window (class #32770).</summary>
    internal static int CDialogCreate(CDialog* dialog, ushort nIDTemplate, CWnd* pParentWnd)
    {
        dialog->m_hWnd = CreateWindow("#32770");
        return 1;
    }

    internal static AFX_MSGMAP* GetBaseMessageMap()
    {
        if (s_docMessageMap == null)
        {
            s_docMessageMap = (AFX_MSGMAP*)Zeroed(8);
        }
        return s_docMessageMap;
    }

    internal static CRuntimeClass* GetBaseRuntimeClass()
    {
        if (s_docRuntimeClass == null)
        {
            s_docRuntimeClass = (CRuntimeClass*)Zeroed(24);
        }
        return s_docRuntimeClass;
    }

    /// <summary>The command target's IUnknown is the object itself.</summary>
    internal static IUnknown* GetCmdTargetUnknown(CCmdTarget* target, int bAddRef)
    {
        return (IUnknown*)target;
    }

    /// <summary>CWinApp::BeginWaitCursor.</summary>
    internal static void BeginWaitCursor(CWinApp* app)
    {
        ((App*)app)->waitCursors++;
    }

    /// <summary>COleDispatchDriver: no dispatch (+0), auto release on (+4).</summary>
    internal static void ConstructOleDispatchDriver(COleDispatchDriver* driver)
    {
        *(int*)driver = 0;
        *(int*)((byte*)driver + 4) = 1;
    }

    internal static void ReleaseDispatch(COleDispatchDriver* driver)
    {
        *(int*)driver = 0;
    }
}
