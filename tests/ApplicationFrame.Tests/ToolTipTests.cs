/*
 * Covers the tooltip wrapper without opening any window. It checks the global flag and default
 * hover delay, handing a content provider to the implementation, and the three help texts a
 * content provider keeps. The wrapper lives in 8 bytes of unmanaged memory given to
 * ConstructToolTip, with its implementation pointer at offset 4. Dispose resets the static flag
 * and delay, destroys the tooltip and frees that memory.
 */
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
        Module1.DefaultHoverDelay = 0;
        Module1.ToolTipsFlag = 0;
        // In the provider test the tooltip is already destroyed, so this call runs with a null
        // implementation.
        Module1.DestroyToolTip(wrapper);
        Marshal.FreeHGlobal((IntPtr)wrapper);
    }

    [Fact]
    public void FlagAndDefaultDelayReachTheConstructedTooltip()
    {
        Module1.ToolTipSetToolTipsFlag(1);
        Module1.ToolTipSetDefaultHoverDelay(400);
        Assert.Equal(1, Module1.ToolTipGetToolTipsFlag());
        Assert.Equal(400u, Module1.ToolTipGetDefaultHoverDelay());
        // The tooltip was constructed before the delay was set to 400, yet it reports 400, so the
        // default is read when asked rather than stored at construction.
        Assert.Equal(400u, Module1.GetInitialHoverDelay(tip));
    }

    [Fact]
    public void BaqGivesTheProviderToTheImplementationWhileThereIsOne()
    {
        AdToolTipContentProvider* provider = (AdToolTipContentProvider*)0x1234;
        Module1.SetContentProvider(wrapper, provider);
        // The provider pointer lands at offset 52 of the implementation.
        Assert.Equal(0x1234, *(int*)((nint)tip + 52));
        Module1.DestroyToolTip(wrapper);
        Assert.True(tip == null);
        // After destroy there is no implementation to receive the provider, and the call must
        // still return normally.
        Module1.SetContentProvider(wrapper, provider);
    }

    [Fact]
    public void ContentProviderKeepsItsThreeTexts()
    {
        var provider = (AdWthToolTipContentProvider*)Module1.CreateContentProvider(null);
        string[] texts = { "help.chm", "C:\\help\\lookup-table.txt", "VIEW_" };
        // Each text is built in a temporary std.wstring, handed to the provider, and then tidied,
        // so the provider must keep its own copies.
        for (int slot = 0; slot < 3; slot++)
        {
            std.wstring text;
            Module1.ConstructString(&text);
            fixed (char* chars = texts[slot]) Module1.AssignString(&text, chars);
            if (slot == 0) Module1.SetContextHelpFile(provider, &text);
            if (slot == 1) Module1.SetContextHelpIdLookupFile(provider, &text);
            if (slot == 2) Module1.SetContextHelpPrefix(provider, &text);
            Module1.TidyString(&text);
        }
        for (int slot = 0; slot < 3; slot++)
        {
            // The three strings sit 28 bytes apart starting at offset 4, in the order help file,
            // lookup file, prefix.
            std.wstring* kept = (std.wstring*)((nint)provider + 4 + slot * 28);
            Assert.Equal(texts[slot], new string(Module1.StringCharAt(kept, 0)));
            // Tidying each kept string frees its buffer before the provider itself is deleted.
            Module1.TidyString(kept);
        }
        Module1.delete(provider);
    }
}
