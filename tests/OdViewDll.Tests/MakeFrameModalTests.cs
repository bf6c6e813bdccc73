/*
 * Checks that a MakeFrameModal disables the main frame while it lives and that disposing
 * re-enables the frame.
 */
using Autodesk.Navisworks.OdViewDll;
using Xunit;

public unsafe class MakeFrameModalTests
{
    [Fact]
    public void TheMainFrameIsDisabledWhileOneLivesAndEnabledOnce()
    {
        HostApplication.Start();
        Frame* frame = (Frame*)HostApplication.CreateMainFrame(1, 2);
        Module1.Window window = Module1.WindowOf(frame->m_hWnd);

        MakeFrameModal first = new MakeFrameModal();
        Assert.False(window.Enabled);
        first.Dispose();
        Assert.True(window.Enabled);

        MakeFrameModal second = new MakeFrameModal();
        // Disposing the first instance a second time must not re-enable the frame while the second
        // instance is still alive.
        first.Dispose();
        Assert.False(window.Enabled);
        second.Dispose();
        Assert.True(window.Enabled);
    }
}
