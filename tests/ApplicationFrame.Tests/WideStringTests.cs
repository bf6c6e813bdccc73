/*
 * Runs the Module1 wide-string helpers on raw 28-byte string slots in one stack buffer and reads
 * each result straight from the memory layout. Text takes the size from offset 16, takes the chars
 * from a pointer at offset 0 or from the slot itself, and checks for a terminating zero. The
 * theory runs twice: a 3-char text that stays inline and a longer one that goes to the heap, each
 * taken through build, read, copy, append, cut, assign, move and tidy.
 */
using Xunit;
using static Module1;

public unsafe class WideStringTests
{
    /// <summary>
    /// A word of 8 or more at offset 20 means the chars sit behind a pointer. The build step
    /// expects this exactly when the text is longer than 7 chars.
    /// </summary>
    static bool OnHeap(std.wstring* s) => 8 <= *(int*)((byte*)s + 20);

    static string Text(std.wstring* s)
    {
        int size = *(int*)((byte*)s + 16);
        char* data = OnHeap(s) ? *(char**)s : (char*)s;
        Assert.Equal(0, data[size]);
        return new string(data, 0, size);
    }

    [Theory, InlineData("abc"), InlineData("a string on the heap")]
    public void StringIsBuiltReadCopiedAppendedCutMovedAndTidied(string text)
    {
        byte* a = stackalloc byte[84];
        std.wstring* s = (std.wstring*)a, t = (std.wstring*)(a + 28), u = (std.wstring*)(a + 56);
        fixed (char* p = text) ConstructString(s, p);
        Assert.Equal(text, Text(s));
        Assert.Equal(text.Length > 7, OnHeap(s));
        Assert.Equal(new[] { (uint)text.Length, (uint)text.Length }, new[] { GetStringSize(s), GetStringLength(s) });
        Assert.False(IsStringEmpty(s));

        char* data = StringCharAt(s, 0);
        int* ends = stackalloc int[2];
        StringBegin(s, (std.WStringIterator*)ends);
        StringEnd(s, (std.WStringIterator*)(ends + 1));
        // The iterator slots hold raw pointers compared as ints, so these checks assume 32-bit
        // addresses. Begin is the first char and end is one past the last.
        Assert.True(ends[0] == (int)data && ends[1] == (int)(data + text.Length) && StringCharAt(s, 2) == data + 2);
        // Worked example for "abc": data and data+2 are inside, but data+3 (the end), data-1 and
        // null are not.
        Assert.Equal(new[] { true, false, true, true, false, false, false }, new[] { StringIteratorNotEqual((std.WStringIterator*)ends, (std.WStringIterator*)(ends + 1)),
            StringIteratorNotEqual((std.WStringIterator*)ends, (std.WStringIterator*)ends), IsPointerInsideString(s, data), IsPointerInsideString(s, data + text.Length - 1),
            IsPointerInsideString(s, data + text.Length), IsPointerInsideString(s, data - 1), IsPointerInsideString(s, null) });

        ConstructString(t, s);
        Assert.Equal(text, Text(t));
        Assert.False(StringsDiffer(s, t));
        fixed (char* p = "!") AppendString(t, p);
        Assert.True(StringsDiffer(s, t));
        AddToString(t, s);
        AppendString(t, s);
        Assert.Equal(text + "!" + text + text, Text(t));
        CopyAssignString(t, s);
        // The source points into t's own buffer, so the append must read it correctly even while t
        // grows; "abc" becomes "abcabc".
        AppendString(t, StringCharAt(t, 0));
        Assert.Equal(text + text, Text(t));
        SetStringSize(t, 2);
        Assert.Equal(text.Substring(0, 2), Text(t));
        Assert.True(StringsDiffer(s, t));
        fixed (char* p = "another heap text") AssignString(t, p);
        Assert.Equal("another heap text", Text(t));

        // Moves: s to t (whose heap text is freed), t to itself, t to a new u, u back to s.
        fixed (char* p = "") Assert.True(IsStringEmpty(ConstructString(u, p)));
        AssignString(t, s);
        Assert.Equal(new[] { text, "" }, new[] { Text(t), Text(s) });
        Assert.False(OnHeap(s));
        // A heap text is handed over by pointer, so t now uses s's first buffer. An inline text is
        // copied into t's own slot, so the addresses differ.
        Assert.Equal(OnHeap(t), StringCharAt(t, 0) == data);
        AssignString(t, t);
        MoveConstructString(u, t);
        Assert.Equal(new[] { text, "" }, new[] { Text(u), Text(t) });
        MoveAssignString(s, u);
        Assert.Equal(new[] { text, "" }, new[] { Text(s), Text(u) });
        TidyString(s);
        // Tidy leaves the size at 0 and puts 7 back at offset 20, which is the empty inline state.
        Assert.Equal(new[] { 0, 7 }, new[] { *(int*)(a + 16), *(int*)(a + 20) });
        Assert.True(IsStringEmpty(ConstructString(s)));
    }
}
