// Stand-in for the Windows COM and kernel32 calls OdViewDll makes (oleaut32 BSTR and VARIANT,
// ole32 CoLockObjectExternal, critical sections, interlocked increment). BSTRs are real: a 4-byte
// byte length before the characters and a 2-byte terminator after them, on the process heap.
// VARIANTs are real for the simple types; Marshal's native-variant calls do the conversions.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;

internal unsafe partial class Module1
{
    private const int E_OUTOFMEMORY = -2147024882;
    private const int DISP_E_BADVARTYPE = -2147352568;
    private const int DISP_E_TYPEMISMATCH = -2147352571;

    /// <summary>External locks held on each object, counted by CoLockObjectExternal.</summary>
    internal static readonly Dictionary<IntPtr, int> s_externalLocks = new Dictionary<IntPtr, int>();

    internal static char* SysAllocStringByteLen(char* psz, uint len)
    {
        byte* block;
        try
        {
            block = (byte*)Marshal.AllocHGlobal((IntPtr)((long)len + 6));
        }
        catch (OutOfMemoryException)
        {
            return null;
        }
        *(uint*)block = len;
        if (psz != null)
        {
            Buffer.MemoryCopy(psz, block + 4, len, len);
        }
        block[4 + len] = 0;
        block[5 + len] = 0;
        return (char*)(block + 4);
    }

    internal static uint SysStringByteLen(char* bstr)
    {
        return bstr == null ? 0U : *(uint*)((byte*)bstr - 4);
    }

    internal static void SysFreeString(char* bstrString)
    {
        if (bstrString != null)
        {
            Marshal.FreeHGlobal((IntPtr)((byte*)bstrString - 4));
        }
    }

    private static Type VariantType(ushort vt)
    {
        switch (vt)
        {
        case 2: return typeof(short);
        case 3: case 22: return typeof(int);
        case 4: return typeof(float);
        case 5: return typeof(double);
        case 8: return typeof(string);
        case 11: return typeof(bool);
        case 16: return typeof(sbyte);
        case 17: return typeof(byte);
        case 18: return typeof(ushort);
        case 19: case 23: return typeof(uint);
        case 20: return typeof(long);
        case 21: return typeof(ulong);
        default: return null;
        }
    }

    /// <summary>VT_EMPTY, VT_NULL, VT_ERROR and the types VariantType knows.</summary>
    private static bool IsSimpleVariant(ushort vt)
    {
        return vt == 0 || vt == 1 || vt == 10 || VariantType(vt) != null;
    }

    internal static int VariantClear(tagVARIANT* pvarg)
    {
        if (!IsSimpleVariant(pvarg->vt))
        {
            return DISP_E_BADVARTYPE;
        }
        if (pvarg->vt == 8)
        {
            SysFreeString((char*)(int)pvarg->value);
        }
        pvarg->vt = 0;
        pvarg->value = 0;
        return 0;
    }

    /// <summary>Clears the destination, then copies the source; a BSTR is copied deeply.</summary>
    internal static int VariantCopy(tagVARIANT* pvargDest, tagVARIANT* pvargSrc)
    {
        if (!IsSimpleVariant(pvargSrc->vt))
        {
            return DISP_E_BADVARTYPE;
        }
        if (pvargDest == pvargSrc)
        {
            return 0;
        }
        int hr = VariantClear(pvargDest);
        if (hr < 0)
        {
            return hr;
        }
        tagVARIANT copy = *pvargSrc;
        if (copy.vt == 8 && copy.value != 0)
        {
            char* bstr = (char*)(int)copy.value;
            char* duplicate = SysAllocStringByteLen(bstr, SysStringByteLen(bstr));
            if (duplicate == null)
            {
                return E_OUTOFMEMORY;
            }
            copy.value = (int)duplicate;
        }
        *pvargDest = copy;
        return 0;
    }

    /// <summary>Converts between the simple types; the source may be the destination.</summary>
    internal static int VariantChangeType(tagVARIANT* pvargDest, tagVARIANT* pvarSrc, ushort wFlags, ushort vt)
    {
        Type target = VariantType(vt);
        if (target == null || !IsSimpleVariant(pvarSrc->vt))
        {
            return DISP_E_BADVARTYPE;
        }
        object value;
        try
        {
            value = Convert.ChangeType(Marshal.GetObjectForNativeVariant((IntPtr)pvarSrc), target);
        }
        catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException)
        {
            return DISP_E_TYPEMISMATCH;
        }
        int hr = VariantClear(pvargDest);
        if (hr < 0)
        {
            return hr;
        }
        Marshal.GetNativeVariantForObject(value, (IntPtr)pvargDest);
        pvargDest->vt = vt;
        return 0;
    }

    internal static int CoLockObjectExternal(IUnknown* pUnk, int fLock, int fLastUnlockReleases)
    {
        int count;
        s_externalLocks.TryGetValue((IntPtr)pUnk, out count);
        s_externalLocks[(IntPtr)pUnk] = count + (fLock != 0 ? 1 : -1);
        return 0;
    }

    /// <summary>Releases the section: its 24 bytes read as zero afterwards.</summary>
    internal static void DeleteCriticalSection(_RTL_CRITICAL_SECTION* lpCriticalSection)
    {
        Clear(lpCriticalSection, 24);
    }

    internal static int InterlockedIncrement(int* lpAddend)
    {
        return Interlocked.Increment(ref *lpAddend);
    }
}
