/*
 * Tests the Module1 container helpers on raw memory: wide strings, string vectors, char and byte
 * copies, singly linked lists, vector buffers, pairs, property-page vectors and publish
 * attributes. Vectors are viewed as three int slots and lists as a head pointer, so growth,
 * ownership and freeing can be checked straight from memory. Freed sizes are read from
 * Module1.s_freedSizes, which each such test clears before it acts.
 */
using System;
using System.Runtime.InteropServices;
using stlp_std.priv;
using Xunit;

public unsafe class ContainerTests
{
    static string Text(std.wstring* s)
    {
        // The size at offset 16 must match the length up to the terminator. The word at offset 20
        // chooses between heap and inline chars, as for the 28-byte layout elsewhere.
        Assert.Equal(*(int*)((byte*)s + 16), (int)Module1.WideStringLength(8U <= *(uint*)((byte*)s + 20) ? *(char**)s : (char*)s));
        return new string(8U <= *(uint*)((byte*)s + 20) ? *(char**)s : (char*)s);
    }

    static void Push(std.ra* v, string text)
    {
        std.wstring* s = (std.wstring*)Marshal.AllocHGlobal(28);
        fixed (char* p = text) Module1.ConstructWideString(s, p);
        Module1.PushBackString(v, s);
        // The temporary is destroyed and freed right after the push, so the vector must hold its
        // own copy.
        Module1.DestroyWideString(s);
        Marshal.FreeHGlobal((IntPtr)s);
    }

    [Theory, InlineData("abc"), InlineData("long enough for the heap")]
    public void WideStringIsBuiltCutReassignedAndDestroyedTwice(string text)
    {
        byte* bytes = stackalloc byte[28];
        std.wstring* s = (std.wstring*)bytes;
        fixed (char* p = text) Module1.ConstructWideString(s, p);
        Assert.Equal(text, Text(s));
        Assert.Equal((uint)text.Length, Module1.GetWideStringLength(s));
        Module1.SetWideStringLength(s, 2);
        Assert.Equal(text.Substring(0, 2), Text(s));
        fixed (char* p = "xyz") Module1.AssignWideString(s, p);
        Assert.Equal("xyz", Text(s));
        Module1.DestroyWideString(s);
        // A second destroy must be harmless and leave an empty inline string: size 0, 7 at offset
        // 20, text "".
        Module1.DestroyWideString(s);
        Assert.Equal(new[] { 0, 7 }, new[] { *(int*)((byte*)s + 16), *(int*)((byte*)s + 20) });
        Assert.Equal("", Text(s));
    }

    [Fact]
    public void CharAndByteCopiesReturnTheRightEnds()
    {
        char* b = stackalloc char[8];
        // Copies 7 chars, which for "abcdef" includes the terminator, and returns the target.
        fixed (char* p = "abcdef") Assert.True(Module1.CopyWideChars(b, p, 7) == b);
        Assert.Equal(0u, Module1.WideStringLength(b + 6));
        // Overlapping move of "abcd" one place right: a b c d e f becomes a a b c d f.
        Assert.True(Module1.wmemmove(b + 1, b, 4) == b + 1);
        Assert.Equal("aabcdf", new string(b));
        // Copies the range [b, b+2), "aa", to b+4 and returns the end of the written range, b+6.
        // An empty range returns the target unchanged.
        Assert.True(Module1.CopyBytes(b, b + 2, b + 4) == b + 6);
        Assert.Equal("aabcaa", new string(b));
        Assert.True(Module1.CopyBytes(b, b, b + 3) == b + 3);
    }

    [Fact]
    public void StringVectorHoldsInlineAndHeapStringsAndTidiesTwice()
    {
        int* v = stackalloc int[3] { 7, 7, 7 };
        std.ra* vector = Module1.ConstructStringVector((std.ra*)v);
        string[] texts = { "ab", "a string on the heap", "c" };
        foreach (string text in texts) Push(vector, text);
        Assert.Equal(3u, Module1.GetStringVectorSize(vector));
        for (uint i = 0; i < 3; i++) Assert.Equal(texts[i], Text(Module1.GetStringVectorItem(vector, i)));
        Assert.True(Module1.IsInsideStringVector(vector, Module1.GetStringVectorItem(vector, 2)));
        // v[1] is one past the last element and v[0]-28 is one element before the first; neither
        // counts as inside.
        Assert.False(Module1.IsInsideStringVector(vector, (std.wstring*)v[1]));
        Assert.False(Module1.IsInsideStringVector(vector, (std.wstring*)(v[0] - 28)));
        Module1.TidyStringVector(vector);
        Module1.TidyStringVector(vector);
        Assert.Equal(new[] { 0, 0, 0 }, new[] { v[0], v[1], v[2] });
    }

    [Theory, InlineData("short"), InlineData("a string long enough for the heap")]
    public void PushBackStringCopiesAnElementOfTheSameVectorAcrossAGrow(string text)
    {
        int* v = stackalloc int[3];
        std.ra* vector = Module1.ConstructStringVector((std.ra*)v);
        Push(vector, text);
        for (uint i = 0; i < 3; i++)
        {
            // The end equals the end of storage before each push, so each push grows the vector
            // while its argument still points into the old storage.
            Assert.Equal(v[1], v[2]);
            Module1.PushBackString(vector, Module1.GetStringVectorItem(vector, i));
        }
        Assert.Equal(4u, Module1.GetStringVectorSize(vector));
        for (uint i = 0; i < 4; i++) Assert.Equal(text, Text(Module1.GetStringVectorItem(vector, i)));
        Module1.DestroyStringVector(vector);
    }

    [Fact]
    public void SlistLinksAfterAndClearFreesEveryNode()
    {
        int* head = stackalloc int[1] { 0 };
        var a = (_Slist_node_base*)Marshal.AllocHGlobal(24);
        var b = (_Slist_node_base*)Marshal.AllocHGlobal(24);
        var c = (_Slist_node_base*)Marshal.AllocHGlobal(24);
        Module1.LinkSlistNodeAfter((_Slist_node_base*)head, a);
        Module1.LinkSlistNodeAfter((_Slist_node_base*)head, c);
        Assert.True(Module1.LinkSlistNodeAfter(c, b) == b);
        // Linking a after head, then c after head, then b after c gives head → c → b → a → null.
        Assert.Equal(new[] { (int)c, (int)b, (int)a, 0 }, new[] { *head, *(int*)c, *(int*)b, *(int*)a });
        Module1.s_freedSizes.Clear();
        Module1.ClearSlist((stlp_std.sq*)head);
        Assert.Equal(0, *head);
        Assert.Equal(new[] { 24u, 24u, 24u }, Module1.s_freedSizes);
    }

    [Fact]
    public void VectorBufferFreesWholeSlotsAndPairIsBuilt()
    {
        int* v = stackalloc int[3];
        v[0] = (int)Marshal.AllocHGlobal(24);
        // End of storage is 22 bytes past the start, but only 20 bytes are freed, a whole number
        // of slots.
        v[2] = v[0] + 22;
        Module1.s_freedSizes.Clear();
        Module1.FreeVectorBuffer((stlp_std.to*)v);
        v[0] = 0;
        // A null start frees nothing, so only one size is recorded.
        Module1.FreeVectorBuffer((stlp_std.to*)v);
        Assert.Equal(new[] { 20u }, Module1.s_freedSizes);
        ulong first = 0x100000002UL;
        int second = 3;
        Module1.ConstructPair((stlp_std.tn*)v, &first, &second);
        // The 8-byte first value goes in low word first (2, then 1), followed by the second value
        // 3.
        Assert.Equal(new[] { 2, 1, 3 }, new[] { v[0], v[1], v[2] });
    }

    [Fact]
    public void PageVectorGrowsAndPageHolderHandsOver()
    {
        int* v = stackalloc int[3] { 7, 7, 7 };
        Module1.ConstructPageVector((sw*)v);
        for (int i = 1; i <= 5; i++) Module1.AddPage((sw*)v, (CPropertyPage*)(i * 16));
        CPropertyPage** pages = Module1.GetPageArray((sw*)v);
        for (int i = 0; i < 5; i++) Assert.Equal((i + 1) * 16, (int)pages[i]);
        // The page array is a new allocation, so the caller deletes it.
        Module1.delete(pages);
        int* holder = stackalloc int[1] { 80 };
        Assert.True(Module1.HasPage((sx*)holder));
        Assert.Equal(80, (int)Module1.GetPage((sx*)holder));
        // GetPage leaves the holder unchanged, while DetachPage returns the page and empties the
        // holder.
        Assert.Equal(80, (int)Module1.DetachPage((sx*)holder));
        Assert.False(Module1.HasPage((sx*)holder));
    }

    [Fact]
    public void PublishAttributeStoredPointerWinsElseLookedUpByBothValues()
    {
        int* t = stackalloc int[4] { 0, 0x50, 3, 4 };
        Assert.Equal(0x50, (int)Module1.GetPublishAttribute((td*)t));
        t[1] = 0;
        // With no stored pointer, the lookup uses the two trailing values in order, so (3,4) and
        // (4,3) give different results.
        Assert.True(Module1.GetPublishAttribute((td*)t) == Module1.LookupPublishAttribute(3, 4));
        Assert.True(Module1.LookupPublishAttribute(3, 4) != Module1.LookupPublishAttribute(4, 3));
    }
}
