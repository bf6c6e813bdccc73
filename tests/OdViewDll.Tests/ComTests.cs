/*
 * Tests the Module1 wrappers for ATL and COM types on stack memory laid out by hand. Each BSTR,
 * handle or variant wrapper is placed over int or tagVARIANT slots, so results are read straight
 * from those slots. The cases cover deep BSTR copies, how error codes map to exceptions, variant
 * assign, copy and type change with their failure states, and how handle and registry-key
 * ownership moves between wrappers.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

public unsafe class ComTests
{
    /// <summary>
    /// Uses the stored byte length rather than a terminator, so embedded zeros and odd lengths are
    /// kept.
    /// </summary>
    static byte[] Bytes(char* bstr)
    {
        byte[] bytes = new byte[Module1.SysStringByteLen(bstr)];
        Marshal.Copy((IntPtr)bstr, bytes, 0, bytes.Length);
        return bytes;
    }

    static int[] Ints(int* p, int n)
    {
        int[] values = new int[n];
        for (int i = 0; i < n; i++) values[i] = p[i];
        return values;
    }

    [Fact]
    public void BstrCopiesAreDeepAndKeepEmbeddedNullsAndOddLengths()
    {
        // Each CComBSTR is one pointer slot; src starts at s[0] and dst at s[1].
        int* s = stackalloc int[2];
        var src = (ATL.CComBSTR*)s;
        var dst = (ATL.CComBSTR*)(s + 1);
        Module1.ConstructBstr(src);
        Assert.True(Module1.IsBstrNull(src));
        // Worked example: 5 bytes of "a\0bc" are 97,0 for 'a', 0,0 for the zero char and 98, the
        // low byte of 'b'.
        fixed (char* text = "a\0bc") s[0] = (int)Module1.SysAllocStringByteLen(text, 5);
        Module1.AssignBstr(dst, src);
        char* copy = Module1.CopyBstr(src);
        Assert.False(Module1.IsBstrNull(dst));
        // Both the assigned copy and CopyBstr must own new buffers, not share the source pointer.
        Assert.True(Module1.GetBstr(dst) != Module1.GetBstr(src) && copy != Module1.GetBstr(src));
        Assert.Equal(new byte[] { 97, 0, 0, 0, 98 }, Bytes(Module1.GetBstr(dst)));
        Assert.Equal(Bytes(Module1.GetBstr(src)), Bytes(copy));
        Module1.FreeBstr(src);
        Module1.FreeBstr(dst);
        Module1.SysFreeString(copy);
    }

    [Fact]
    public void AssignBstrFromNullGivesNullWithoutThrowing()
    {
        // A null source assigned over a slot holding junk must leave that slot null, and copying a
        // null BSTR gives null.
        int* s = stackalloc int[2] { 0, 0x1234 };
        Module1.AssignBstr((ATL.CComBSTR*)(s + 1), (ATL.CComBSTR*)s);
        Assert.Equal(0, s[1]);
        Assert.True(Module1.CopyBstr((ATL.CComBSTR*)s) == null);
    }

    [Theory]
    [InlineData(-2147024882, typeof(OutOfMemoryException))]
    [InlineData(-2147024809, typeof(COMException))]
    public void ThrowComErrorMakesOnlyOutOfMemoryAMemoryException(int hr, Type type)
    {
        Exception e = Record.Exception(() => Module1.ThrowComError(hr));
        Assert.IsType(type, e);
        // A COMException must carry the original code as its HResult.
        if (type == typeof(COMException)) Assert.Equal(hr, e.HResult);
    }

    [Theory, InlineData(false), InlineData(true)]
    public void AssignVariantIgnoresAStaleTypeAndCopiesDeeply(bool raw)
    {
        // The target starts with a leftover type 9 and an unset value, which the assign must not
        // treat as data to keep.
        tagVARIANT* v = stackalloc tagVARIANT[2];
        v[0].vt = 8;
        // 4 bytes hold the two chars of "hi".
        fixed (char* text = "hi") v[0].value = (int)Module1.SysAllocStringByteLen(text, 4);
        v[1].vt = 9;
        var dst = (ATL.CComVariant*)(v + 1);
        if (raw) Module1.AssignVariant(dst, v); else Module1.AssignVariant(dst, (ATL.CComVariant*)v);
        Assert.Equal(8, v[1].vt);
        Assert.NotEqual(v[0].value, v[1].value);
        Assert.Equal("hi", new string((char*)(int)v[1].value));
        Assert.Equal(0, Module1.ClearVariant(dst));
        Module1.ClearVariantValue((ATL.CComVariant*)v);
        // Clearing both variants sets their types to 0, so the sum is 0.
        Assert.Equal(0, v[0].vt + v[1].vt);
    }

    [Theory, InlineData(0), InlineData(1), InlineData(2)]
    public void FailedVariantCopyLeavesAnErrorVariantAndThrows(int which)
    {
        // A source of type 9 with an unset value makes the copy fail on every route: CComVariant
        // assign, raw assign and CopyVariantOrThrow.
        tagVARIANT* v = stackalloc tagVARIANT[2];
        v[0].vt = 9;
        v[1].vt = 3;
        v[1].value = 5;
        var dst = (ATL.CComVariant*)(v + 1);
        Exception e = Record.Exception(() =>
        {
            if (which == 0) Module1.AssignVariant(dst, (ATL.CComVariant*)v);
            else if (which == 1) Module1.AssignVariant(dst, v);
            else Module1.CopyVariantOrThrow(dst, v);
        });
        Assert.IsType<COMException>(e);
        Assert.Equal(-2147352568, e.HResult);
        Assert.Equal(10, v[1].vt);
        // On failure the target turns into type 10 and stores the error code at offset 8.
        Assert.Equal(-2147352568, *(int*)((byte*)dst + 8));
    }

    [Fact]
    public void CopyVariantReturnsTheResultWithoutThrowing()
    {
        tagVARIANT* v = stackalloc tagVARIANT[3];
        v[0].vt = 3;
        v[0].value = 42;
        v[1].vt = 9;
        Assert.Equal(0, Module1.CopyVariant((ATL.CComVariant*)(v + 2), v));
        Assert.Equal(3, v[2].vt);
        Assert.Equal(42, v[2].value);
        // Unlike AssignVariant, a failed CopyVariant returns the code and leaves the target's
        // earlier type 3 in place.
        Assert.Equal(-2147352568, Module1.CopyVariant((ATL.CComVariant*)(v + 2), v + 1));
        Assert.Equal(3, v[2].vt);
    }

    [Fact]
    public void ChangeVariantTypeConvertsInPlaceWithoutASource()
    {
        tagVARIANT* v = stackalloc tagVARIANT[2];
        v[0].vt = 3;
        v[0].value = 42;
        // Converting into a separate target leaves the source's type unchanged; the target gets 42
        // as a double at offset 8.
        Assert.Equal(0, Module1.ChangeVariantType((ATL.CComVariant*)(v + 1), 5, v));
        Assert.Equal(3, v[0].vt);
        Assert.Equal(42.0, *(double*)((byte*)(v + 1) + 8));
        // A null source converts the variant in place, here from the int 42 to the string "42",
        // which ClearVariant then frees.
        Assert.Equal(0, Module1.ChangeVariantType((ATL.CComVariant*)v, 8, null));
        Assert.Equal(8, v[0].vt);
        Assert.Equal("42", new string((char*)(int)v[0].value));
        Module1.ClearVariant((ATL.CComVariant*)v);
    }

    [Fact]
    public void HandleOwnershipMovesAndDetachEmptiesTheWrapper()
    {
        // Both slots start as junk 7. Attach writes 0x40 into the first, and assign moves it to
        // the second and zeroes the first.
        int* h = stackalloc int[2] { 7, 7 };
        Module1.AttachHandle((ATL.CHandle*)h, (void*)0x40);
        Module1.AssignHandle((ATL.CHandle*)(h + 1), (ATL.CHandle*)h);
        Assert.Equal(new[] { 0, 0x40 }, Ints(h, 2));
        Assert.Equal(0x40, (int)Module1.DetachHandle((ATL.CHandle*)(h + 1)));
        Assert.Equal(0, h[1]);
    }

    [Fact]
    public void RegKeyOwnershipMovesAndResetsBothTrailingFields()
    {
        // A registry key takes three ints: the key and two trailing fields. Attach sets the key
        // and zeroes both trailing fields, which held 7.
        int* k = stackalloc int[6] { 7, 7, 7, 7, 7, 7 };
        Module1.AttachRegKey((ATL.CRegKey*)k, (HKEY__*)0x80);
        Assert.Equal(new[] { 0x80, 0, 0 }, Ints(k, 3));
        // The trailing fields are set to 9 so the checks show that assign resets them in both the
        // source and the target.
        k[1] = k[2] = 9;
        Module1.AssignRegKey((ATL.CRegKey*)(k + 3), (ATL.CRegKey*)k);
        Assert.Equal(new[] { 0, 0, 0, 0x80, 0, 0 }, Ints(k, 6));
        k[4] = k[5] = 9;
        Assert.Equal(0x80, (int)Module1.DetachRegKey((ATL.CRegKey*)(k + 3)));
        Assert.Equal(new[] { 0, 0, 0 }, Ints(k + 3, 3));
    }
}
