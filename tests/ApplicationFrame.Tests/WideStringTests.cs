using Xunit;
using static Module1;

public unsafe class WideStringTests
{
    static bool OnHeap(std.an* s) => 8 <= *(int*)((byte*)s + 20);

    static string Text(std.an* s)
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
        std.an* s = (std.an*)a, t = (std.an*)(a + 28), u = (std.an*)(a + 56);
        fixed (char* p = text) ConstructString(s, p);
        Assert.Equal(text, Text(s));
        Assert.Equal(text.Length > 7, OnHeap(s));
        Assert.Equal(new[] { (uint)text.Length, (uint)text.Length }, new[] { GetStringSize(s), ajh(s) });
        Assert.False(ajc(s));

        char* data = beg(s, 0);
        int* ends = stackalloc int[2];
        bcf(s, (std.eu*)ends);
        bcg(s, (std.eu*)(ends + 1));
        Assert.True(ends[0] == (int)data && ends[1] == (int)(data + text.Length) && beg(s, 2) == data + 2);
        Assert.Equal(new[] { true, false, true, true, false, false, false }, new[] { bch((std.eu*)ends, (std.eu*)(ends + 1)),
            bch((std.eu*)ends, (std.eu*)ends), IsPointerInsideString(s, data), IsPointerInsideString(s, data + text.Length - 1),
            IsPointerInsideString(s, data + text.Length), IsPointerInsideString(s, data - 1), IsPointerInsideString(s, null) });

        abw(t, s);
        Assert.Equal(text, Text(t));
        Assert.False(StringsDiffer(s, t));
        fixed (char* p = "!") ajf(t, p);
        Assert.True(StringsDiffer(s, t));
        ajj(t, s);
        ajf(t, s);
        Assert.Equal(text + "!" + text + text, Text(t));
        bji(t, s);
        ajf(t, beg(t, 0));
        Assert.Equal(text + text, Text(t));
        SetStringSize(t, 2);
        Assert.Equal(text.Substring(0, 2), Text(t));
        Assert.True(StringsDiffer(s, t));
        fixed (char* p = "another heap text") aje(t, p);
        Assert.Equal("another heap text", Text(t));

        // Moves: s to t (whose heap text is freed), t to itself, t to a new u, u back to s.
        fixed (char* p = "") Assert.True(ajc(ConstructString(u, p)));
        abq(t, s);
        Assert.Equal(new[] { text, "" }, new[] { Text(t), Text(s) });
        Assert.False(OnHeap(s));
        Assert.Equal(OnHeap(t), beg(t, 0) == data);
        abq(t, t);
        bjj(u, t);
        Assert.Equal(new[] { text, "" }, new[] { Text(u), Text(t) });
        aje(s, u);
        Assert.Equal(new[] { text, "" }, new[] { Text(s), Text(u) });
        TidyString(s);
        Assert.Equal(new[] { 0, 7 }, new[] { *(int*)(a + 16), *(int*)(a + 20) });
        Assert.True(ajc(abw(s)));
    }
}
