/*
 * Drives the module's container routines (a pointer vector, a reactor list, a button-window map
 * and a tip map) on headers and nodes laid out by hand as 32-bit ints. Pointers are cast to int
 * fields, so the layouts only hold in a 32-bit process. Each test builds the container itself,
 * calls the module to grow, insert, remove or walk it, then reads fields at fixed byte offsets. It
 * frees what it made with the module's delete or the container's own destroy routine.
 */
using System.Collections.Generic;
using Xunit;
using static Module1;

public unsafe class ContainerTests
{
    [Fact]
    public void PointerVectorCopiesItsOwnElementsAcrossGrowsAndTidies()
    {
        // ConstructVector must replace the 7s before any push reads them. The three ints are the
        // first, last and end pointers, as the begin and end checks and the zeros after TidyVector
        // show.
        int* v = stackalloc int[3] { 7, 7, 7 };
        std.VisualElementVector* c = ConstructVector((std.VisualElementVector*)v);
        var expected = new List<int> { 100, 101 };
        // Each value is pushed through the address of the loop variable, so the vector has to copy
        // the 4-byte element rather than keep that address.
        foreach (int value in expected.ToArray()) VectorPushBack(c, (AdVisualElementBase**)&value);
        int grows = 0;
        for (int i = 0; i < 12; i++)
        {
            // Last equal to end means the buffer is full, so the push on the next line has to grow
            // it.
            grows += v[1] == v[2] ? 1 : 0;
            // The pushed element points into the vector's own buffer, which a grow replaces, yet
            // the old value must arrive. With 2 elements, i = 0 picks index 0 (100); with 3, i = 1
            // picks 7 % 3 = 1 (101).
            VectorPushBack(c, GetVectorElement(c, (uint)(i * 7 % expected.Count)));
            expected.Add(expected[i * 7 % expected.Count]);
        }
        Assert.True(grows > 2);
        Assert.Equal((uint)expected.Count, GetVectorSize(c));
        for (int i = 0; i < expected.Count; i++) Assert.Equal(expected[i], *(int*)GetVectorElement(c, (uint)i));
        int* ends = stackalloc int[2];
        GetVectorBegin(c, (std.VisualElementVectorIterator*)ends);
        GetVectorEnd(c, (std.VisualElementVectorIterator*)(ends + 1));
        Assert.Equal(new[] { v[0], v[1] }, new[] { ends[0], ends[1] });
        TidyVector(c);
        // The second tidy runs on an already emptied vector and must still leave all three
        // pointers at 0.
        TidyVector(c);
        Assert.Equal(new[] { 0, 0, 0 }, new[] { v[0], v[1], v[2] });
    }

    [Theory, InlineData(false), InlineData(true)]
    public void FullBufferAtAHighAddressGrowsOnPush(bool ownElement)
    {
        // A block this large is mapped near the top of the 32-bit address space, above 2 GB.
        int* buffer = (int*)@new(1u << 20), outside = stackalloc int[1] { 101 };
        // Pointers are compared as uint here and below, because as int an address above 2 GB is
        // negative.
        Assert.True((uint)buffer >= 0x80000000u);
        buffer[0] = 100;
        // One element with last equal to end: the buffer is full, so the push must grow it.
        int* v = stackalloc int[3] { (int)buffer, (int)(buffer + 1), (int)(buffer + 1) };
        var c = (std.VisualElementVector*)v;
        VectorPushBack(c, ownElement ? GetVectorElement(c, 0) : (AdVisualElementBase**)outside);
        Assert.True((uint)v[1] <= (uint)v[2]);
        Assert.Equal(new[] { 100, ownElement ? 100 : 101 }, new[] { *(int*)GetVectorElement(c, 0), *(int*)GetVectorElement(c, 1) });
        TidyVector(c);
    }

    [Fact]
    public void ReactorListDropsEveryNodeHoldingTheReactor()
    {
        // Nodes are 12 bytes: next, previous and the reactor value. head is the sentinel, and
        // firstA is the first node, which holds 1.
        int* head = (int*)@new(12), last = head, firstA = null;
        foreach (int value in new[] { 1, 2, 1, 1, 3 })
        {
            int* node = (int*)@new(12);
            node[2] = value;
            last[0] = (int)node;
            node[1] = (int)last;
            last = node;
            firstA = firstA == null ? node : firstA;
        }
        // Closes the ring: the last node leads back to the sentinel, and the sentinel's previous
        // is the last node.
        last[0] = (int)head;
        head[1] = (int)last;
        // The list header is the sentinel and a count of 5. The third int holds a reactor value,
        // 4, that no node has.
        int* l = stackalloc int[3] { (int)head, 5, 4 };
        var list = (std.ReactorList*)l;
        Assert.Equal(5u, GetListSize(list));
        // The reactor is read from the first node, which is among those deleted; no node holds 4.
        RemoveFromList(list, (AdApplicationFrameReactor**)(firstA + 2));
        RemoveFromList(list, (AdApplicationFrameReactor**)(l + 2));
        int* b = (int*)head[0], c = (int*)b[0];
        // Only 2 and 3 are left. head leads to b, b to c and c back to head, each previous link
        // points the other way, and the count is 2.
        Assert.Equal(new[] { 2, 3, (int)head, (int)c, (int)b, (int)head, 2 }, new[] { b[2], c[2], c[0], head[1], c[1], b[1], (int)GetListSize(list) });
        delete(b);
        delete(c);
        delete(head);
    }

    /// <summary>
    /// A map node's key sits at byte 12, after three link pointers.
    /// </summary>
    static int Key(void* node) => *(int*)((byte*)node + 12);

    [Fact]
    public void WindowMapKeepsKeysOrderedAndRefusesADuplicate()
    {
        // The 24-byte head: its links at 0, 4 and 8 point to itself as in an empty tree, the key
        // and value go at 12 and 16, and both flag bytes at 20 and 21 are 1.
        byte* head = (byte*)@new(24);
        *(int*)head = *(int*)(head + 4) = *(int*)(head + 8) = (int)head;
        head[20] = head[21] = 1;
        // The map's second int is the head and its third the size. result, the last two ints of
        // pair, receives the iterator and the inserted flag.
        int* map = stackalloc int[3] { 0, (int)head, 0 }, pair = stackalloc int[4], result = pair + 2;
        var inserted = new List<bool>();
        foreach (int key in new[] { 30, 10, 20, 40, 10 })
        {
            HWND__* window = (HWND__*)key;
            // Each value is its key plus 1, so the node for 10 holds 11.
            var button = (AdApplicationButtonWnd*)(key + 1);
            InsertIntoMap((std.ButtonWindowMap*)map, (std.ButtonWindowInsertResult*)result, ConstructPair((std.ButtonWindowPair*)pair, &window, &button));
            inserted.Add(*(bool*)(result + 1));
        }
        Assert.Equal(new[] { true, true, true, true, false }, inserted);
        var h = (std.be._Node*)head;
        std.be._Node* root = *GetNodeParent(h), least = *GetNodeLeft(h);
        // Expected: size 4, and end is the head. The refused 10 returns an iterator to the
        // existing 10 node. The root holds 30, 10 is the least with 20 to its right, and 40 is the
        // greatest. 10's value is 11, the head's nil flag is 1 and the root's 0, and the head's
        // color is 1.
        Assert.Equal(new[] { 4, (int)head, (int)least, 30, 10, 20, 40, 11, 1, 0, 1 }, new[] { map[2], *(int*)GetMapEnd((std.ButtonWindowMap*)map, (std.ButtonWindowMapIterator*)pair), result[0],
            Key(root), Key(least), Key(*GetNodeRight(least)), Key(*GetNodeRight(h)), *(int*)((byte*)least + 16),
            *GetNodeIsNil(h), *GetNodeIsNil(root), *GetNodeColor(h) });
        // Frees the four nodes from the root down; the head is freed with delete after it.
        EraseSubtree((std.ButtonWindowMap*)map, root);
        delete(head);
    }

    [Theory]
    [InlineData(1, 5, 2, 0, true)]
    [InlineData(1, 2, 1, 3, true)]
    [InlineData(int.MinValue, 0, 1, 0, false)]
    [InlineData(1, int.MinValue, 1, 1, false)]
    public void TipKeysCompareUnsignedFirstThenSecond(int a1, int a2, int b1, int b2, bool less)
    {
        // a is the key {a1, a2} and b is {b1, b2}. As unsigned, int.MinValue is 0x80000000, which
        // is larger than 1, so the last two rows give false where a signed comparison would give
        // true.
        int* a = stackalloc int[4] { a1, a2, b1, b2 };
        Assert.Equal(less, TipKeyLess(null, (TIP_MAP_KEY*)a, (TIP_MAP_KEY*)(a + 2)));
    }

    /// <summary>A tip map node (68 bytes, pair at +12, nil byte +66) built from a pair copy.</summary>
    static ed._Node* TipNode(byte* head, int key, string text)
    {
        // The pair copied into the node: the key at 0, the value key + 1 at 12, and a wide string
        // at 24, whose length and capacity sit 16 and 20 bytes into it.
        byte* source = stackalloc byte[52];
        *(int*)source = key;
        *(int*)(source + 12) = key + 1;
        fixed (char* p = text) ConstructString((std.wstring*)(source + 24), p);
        byte* node = (byte*)@new(68);
        *(int*)node = *(int*)(node + 4) = *(int*)(node + 8) = (int)head;
        node[66] = 0;
        ConstructPair(null, NodeValue((ed._Node*)node), (dz*)source);
        ConstructPair(null, null, (dz*)source);
        // A string of 8 or more characters does not fit the string's own buffer, so the node's
        // copy must point to a buffer other than the source's.
        Assert.True(text.Length < 8 || *(int*)(source + 24) != *(int*)(node + 36));
        DestroyTipMapPair((dz*)source);
        // After destroy the source string is empty: length 0, capacity 7 and a terminator as its
        // first character.
        Assert.Equal(new[] { 0, 7, 0 }, new[] { *(int*)(source + 40), *(int*)(source + 44), (int)*(short*)(source + 24) });
        return (ed._Node*)node;
    }

    [Fact]
    public void TipMapIsWalkedBothWaysAndDestroyed()
    {
        byte* head = (byte*)@new(68);
        head[66] = 1;
        // The tree has 20 at the root, 10 and 30 as its children, and 25 left of 30. The head
        // links to the root, to the least (10) and to the greatest (30).
        ed._Node* h = (ed._Node*)head, n20 = TipNode(head, 20, "root"), n10 = TipNode(head, 10, "a tip text on the heap"),
            n30 = TipNode(head, 30, "x"), n25 = TipNode(head, 25, "another tip text on the heap");
        *NodeParent(h) = *NodeParent(n10) = *NodeParent(n30) = n20;
        *NodeLeft(h) = *NodeLeft(n20) = n10;
        *NodeRight(h) = *NodeRight(n20) = n30;
        *NodeLeft(n30) = n25;
        *NodeParent(n25) = n30;
        Assert.Equal("a tip text on the heap", new string(*(char**)((byte*)n10 + 36)));
        // The value stored with key 10 is 11, at node byte 24 (the pair at 12 plus 12).
        Assert.Equal(11, *(int*)((byte*)n10 + 24));
        var keys = new List<int>();
        int it = (int)n10;
        // Five steps from 10 visit 10, 20, 25 and 30, then the head, recorded as 0. The loop's
        // last step increments the head once more.
        for (int i = 0; i < 5; i++, IteratorIncrement((TipConstIterator*)&it)) keys.Add(it == (int)head ? 0 : *(int*)NodeKey((ed._Node*)it));
        IteratorIncrement((TipConstIterator*)&it);
        // The first decrement gives 30, and only the head comes after 30, so both increments left
        // the iterator at the head.
        for (int i = 0; i < 4; i++) keys.Add(*(int*)NodeKey((ed._Node*)*(int*)IteratorDecrement((TipConstIterator*)&it)));
        Assert.Equal(new[] { 10, 20, 25, 30, 0, 30, 25, 20, 10 }, keys);
        int* map = stackalloc int[2] { 0, (int)head };
        DestroyTipMap((TipMap*)map);
    }
}
