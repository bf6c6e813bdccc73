using System;
using System.Runtime.InteropServices;
using Xunit;

/// <summary>Tooltip flags, delays and content provider on a constructed tooltip; the tooltip window itself needs WPF.</summary>
public unsafe class ToolTipTests : IDisposable
{
    readonly AdToolTip* wrapper = Module1.ConstructToolTip((AdToolTip*)Marshal.AllocHGlobal(8));

    AdImpToolTip* tip => *(AdImpToolTip**)((nint)wrapper + 4);

    public void Dispose()
    {
        Module1.re = 0;
        Module1.rf = 0;
        Module1.DestroyToolTip(wrapper);
        Marshal.FreeHGlobal((IntPtr)wrapper);
    }

    [Fact]
    public void FlagAndDefaultDelayReachTheConstructedTooltip()
    {
        Module1.bas(1);
        Module1.bau(400);
        Assert.Equal(1, Module1.bar());
        Assert.Equal(400u, Module1.bat());
        Assert.Equal(400u, Module1.GetInitialHoverDelay(tip));
    }

    [Fact]
    public void BaqGivesTheProviderToTheImplementationWhileThereIsOne()
    {
        AdToolTipContentProvider* provider = (AdToolTipContentProvider*)0x1234;
        Module1.baq(wrapper, provider);
        Assert.Equal(0x1234, *(int*)((nint)tip + 52));
        Module1.DestroyToolTip(wrapper);
        Assert.True(tip == null);
        Module1.baq(wrapper, provider);
    }

    [Fact]
    public void ContentProviderKeepsItsThreeTexts()
    {
        var provider = (AdWthToolTipContentProvider*)Module1.bbq(null);
        string[] texts = { "help.chm", "C:\\help\\lookup-table.txt", "VIEW_" };
        for (int slot = 0; slot < 3; slot++)
        {
            std.an text;
            Module1.abw(&text);
            fixed (char* chars = texts[slot]) Module1.aje(&text, chars);
            if (slot == 0) Module1.bby(provider, &text);
            if (slot == 1) Module1.bbz(provider, &text);
            if (slot == 2) Module1.bca(provider, &text);
            Module1.TidyString(&text);
        }
        for (int slot = 0; slot < 3; slot++)
        {
            std.an* kept = (std.an*)((nint)provider + 4 + slot * 28);
            Assert.Equal(texts[slot], new string(Module1.beg(kept, 0)));
            Module1.TidyString(kept);
        }
        Module1.delete(provider);
    }
}
