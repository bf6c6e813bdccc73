// Stand-in for the C runtime's heap and memmove, compiled into both parts: blocks come from the
// process heap (Marshal.AllocHGlobal), as operator new / delete would give them.
using System;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
    internal static void* @new(uint size)
    {
        return (void*)Marshal.AllocHGlobal((IntPtr)(long)size);
    }

    internal static void delete(void* pointer)
    {
        if (pointer != null)
        {
            Marshal.FreeHGlobal((IntPtr)pointer);
        }
    }

    /// <summary>The ranges may overlap: a higher destination is copied from the end.</summary>
    internal static void* memmove(void* dest, void* src, uint count)
    {
        byte* to = (byte*)dest, from = (byte*)src;
        for (uint index = 0; index < count; index++)
        {
            uint at = to > from ? count - 1 - index : index;
            to[at] = from[at];
        }
        return dest;
    }
}
