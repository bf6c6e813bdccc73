// Stand-in for the C runtime and the C++ standard library pieces ApplicationFrame calls (wcsncpy_s,
// std::wstring, std::vector, std::map; operator new/delete and memmove are in stubs/shared/Heap.cs):
// not the real MSVC runtime; malloc and free are the C runtime's own (msvcrt, libc under Mono).
// Container memory comes from Marshal.AllocHGlobal; the containers keep the 32-bit MSVC layouts the
// code reads (std::wstring: 8-char buffer or heap pointer at 0, size at 16, capacity at 20).
using System;
using System.Runtime.InteropServices;

unsafe partial class Module1
{
    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    internal static extern void* malloc(uint size);

    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    internal static extern void free(void* pointer);

    /// <summary>Copies at most count characters and the terminator; 22 (EINVAL) or 34 (ERANGE) on failure.</summary>
    internal static int wcsncpy_s(char* dest, uint destSize, char* src, uint count)
    {
        if (dest == null || destSize == 0) return 22;
        *dest = '\0';
        if (count == 0) return 0;
        if (src == null) return 22;
        uint n = 0;
        for (; n < count && src[n] != '\0'; n++)
        {
            if (n + 1 >= destSize) { *dest = '\0'; return 34; }
            dest[n] = src[n];
        }
        dest[n] = '\0';
        return 0;
    }

    static char* StringData(std.wstring* s) => 8 <= *(int*)((nint)s + 20) ? (char*)*(int*)s : (char*)s;

    /// <summary>Makes room for n characters and the terminator, keeping the text.</summary>
    static void StringReserve(std.wstring* s, uint n)
    {
        uint capacity = (uint)*(int*)((nint)s + 20);
        if (n <= capacity) return;
        uint grown = n | 7;
        if (grown < capacity + capacity / 2) grown = capacity + capacity / 2;
        char* buffer = (char*)@new((grown + 1) * 2);
        memmove(buffer, StringData(s), (uint)(*(int*)((nint)s + 16) + 1) * 2);
        if (8 <= capacity) delete((void*)*(int*)s);
        *(int*)s = (int)buffer;
        *(int*)((nint)s + 20) = (int)grown;
    }

    static uint ClampCount(std.wstring* s, uint pos, uint count)
    {
        uint size = GetStringSize(s);
        if (pos > size) throw new ArgumentOutOfRangeException(nameof(pos), "invalid string position");
        return Math.Min(count, size - pos);
    }

    /// <summary>assign(ptr, count)</summary>
    internal static std.wstring* AssignString(std.wstring* c, char* _Ptr, uint _Count)
    {
        if (IsPointerInsideString(c, _Ptr)) return AssignString(c, c, (uint)(_Ptr - StringData(c)), _Count);
        StringReserve(c, _Count);
        memmove(StringData(c), _Ptr, _Count * 2);
        SetStringSize(c, _Count);
        return c;
    }

    /// <summary>assign(right, pos, count)</summary>
    internal static std.wstring* AssignString(std.wstring* c, std.wstring* _Right, uint _Roff, uint _Count)
    {
        _Count = ClampCount(_Right, _Roff, _Count);
        StringReserve(c, _Count);
        memmove(StringData(c), StringData(_Right) + _Roff, _Count * 2);
        SetStringSize(c, _Count);
        return c;
    }

    /// <summary>append(ptr, count)</summary>
    internal static std.wstring* AppendString(std.wstring* c, char* _Ptr, uint _Count)
    {
        if (IsPointerInsideString(c, _Ptr)) return AppendString(c, c, (uint)(_Ptr - StringData(c)), _Count);
        uint size = GetStringSize(c);
        StringReserve(c, size + _Count);
        memmove(StringData(c) + size, _Ptr, _Count * 2);
        SetStringSize(c, size + _Count);
        return c;
    }

    /// <summary>append(right, pos, count)</summary>
    internal static std.wstring* AppendString(std.wstring* c, std.wstring* _Right, uint _Roff, uint _Count)
    {
        _Count = ClampCount(_Right, _Roff, _Count);
        uint size = GetStringSize(c);
        StringReserve(c, size + _Count);
        memmove(StringData(c) + size, StringData(_Right) + _Roff, _Count * 2);
        SetStringSize(c, size + _Count);
        return c;
    }

    /// <summary>compare(pos, n, ptr, count): negative, 0 or positive.</summary>
    internal static int CompareString(std.wstring* c, uint _Off, uint _N0, char* _Ptr, uint _Count)
    {
        _N0 = ClampCount(c, _Off, _N0);
        char* data = StringData(c) + _Off;
        for (uint index = 0; index < Math.Min(_N0, _Count); index++)
        {
            if (data[index] != _Ptr[index]) return data[index] < _Ptr[index] ? -1 : 1;
        }
        return _N0 < _Count ? -1 : _N0 == _Count ? 0 : 1;
    }

    /// <summary>vector of 4-byte pointers (begin 0, end 4, capacity end 8): room for n more.</summary>
    internal static void VectorReserve(std.VisualElementVector* c, uint _Count)
    {
        uint size = (uint)(*(int*)((nint)c + 4) - *(int*)c) >> 2;
        uint capacity = (uint)(*(int*)((nint)c + 8) - *(int*)c) >> 2;
        if (capacity - size >= _Count) return;
        uint grown = Math.Max(capacity + capacity / 2, size + _Count);
        void* buffer = @new(grown * 4);
        if (*(int*)c != 0)
        {
            memmove(buffer, (void*)*(int*)c, size * 4);
            delete((void*)*(int*)c);
        }
        *(int*)c = (int)buffer;
        *(int*)((nint)c + 4) = (int)buffer + (int)size * 4;
        *(int*)((nint)c + 8) = (int)buffer + (int)grown * 4;
    }

    /// <summary>map node for a pair (8 bytes at +12); links point at the head, colour red.</summary>
    internal static std.be._Node* NewMapNode(std.ButtonWindowTreeStorage* tree, std.ButtonWindowPair* _Val)
    {
        std.be._Node* node = (std.be._Node*)@new(24u);
        int head = *(int*)((nint)tree + 4);
        *(int*)node = head;
        *(int*)((nint)node + 4) = head;
        *(int*)((nint)node + 8) = head;
        *(long*)((nint)node + 12) = *(long*)_Val;
        *(short*)((nint)node + 20) = 0;
        return node;
    }

    /// <summary>
    /// Inserts the node by its key (an unsigned pointer at +12) unless the key is there already, in
    /// which case the node is freed. Result: iterator at 0, inserted flag at 4. The tree is kept
    /// ordered (head: root at +4, leftmost at 0, rightmost at +8; size at map +8) but not rebalanced.
    /// </summary>
    internal static std.ButtonWindowInsertResult* InsertMapNode(std.ButtonWindowMap* map, std.ButtonWindowInsertResult* result, std.be._Node* node, [MarshalAs(UnmanagedType.U1)] bool _Leftish)
    {
        std.be._Node* head = (std.be._Node*)*(int*)((nint)map + 4);
        uint key = *(uint*)((nint)node + 12);
        std.be._Node* parent = head;
        std.be._Node* current = *GetNodeParent(head);
        bool left = true;
        while (*GetNodeIsNil(current) == 0)
        {
            parent = current;
            uint currentKey = *(uint*)((nint)current + 12);
            if (currentKey == key)
            {
                delete(node);
                *(int*)result = (int)current;
                *(bool*)((nint)result + 4) = false;
                return result;
            }
            left = key < currentKey;
            current = left ? *GetNodeLeft(current) : *GetNodeRight(current);
        }
        *GetNodeParent(node) = parent;
        *GetNodeColor(node) = 1;
        if (parent == head)
        {
            *GetNodeParent(head) = node;
            *GetNodeLeft(head) = node;
            *GetNodeRight(head) = node;
        }
        else if (left)
        {
            *GetNodeLeft(parent) = node;
            if (parent == *GetNodeLeft(head)) *GetNodeLeft(head) = node;
        }
        else
        {
            *GetNodeRight(parent) = node;
            if (parent == *GetNodeRight(head)) *GetNodeRight(head) = node;
        }
        *(int*)((nint)map + 8) += 1;
        *(int*)result = (int)node;
        *(bool*)((nint)result + 4) = true;
        return result;
    }

    /// <summary>Tip map iterator ++ (left 0, parent 4, right 8, nil byte 66).</summary>
    internal static void TipIteratorIncrement(TipIteratorBase* c)
    {
        ed._Node* node = IteratorNode(c);
        if (*NodeIsNil(node) != 0) return;
        if (*NodeIsNil(*NodeRight(node)) == 0)
        {
            node = *NodeRight(node);
            while (*NodeIsNil(*NodeLeft(node)) == 0) node = *NodeLeft(node);
        }
        else
        {
            ed._Node* parent;
            while (*NodeIsNil(parent = *NodeParent(node)) == 0 && node == *NodeRight(parent)) node = parent;
            node = parent;
        }
        *(int*)c = (int)node;
    }

    /// <summary>Tip map iterator --; from the end it moves to the last element.</summary>
    internal static void TipIteratorDecrement(TipIteratorBase* c)
    {
        ed._Node* node = IteratorNode(c);
        if (*NodeIsNil(node) != 0)
        {
            node = *NodeRight(node);
        }
        else if (*NodeIsNil(*NodeLeft(node)) == 0)
        {
            node = *NodeLeft(node);
            while (*NodeIsNil(*NodeRight(node)) == 0) node = *NodeRight(node);
        }
        else
        {
            ed._Node* parent;
            while (*NodeIsNil(parent = *NodeParent(node)) == 0 && node == *NodeLeft(parent)) node = parent;
            if (*NodeIsNil(node) == 0) node = parent;
        }
        *(int*)c = (int)node;
    }

    /// <summary>Tip pair: 8-byte key, then the value (16 bytes and a std::wstring at +16).</summary>
    internal static TipPairBase* ConstructTipPair(TipPairBase* c, TIP_MAP_KEY* _Val1, TIP_MAP_VALUE* _Val2)
    {
        *(long*)c = *(long*)_Val1;
        memmove((void*)((nint)c + 8), _Val2, 16u);
        ConstructString((std.wstring*)((nint)c + 24), (std.wstring*)((nint)_Val2 + 16));
        return c;
    }

    /// <summary>Iterator debugging is off in release builds: nothing to orphan.</summary>
    internal static void OrphanAll(std._Container_base0* c)
    {
    }
}
