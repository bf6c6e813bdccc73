/*
 * Exercises Module1's window helpers on windows made by Module1.CreateWindow and inspected through
 * WindowOf. It covers send and post through a CWnd's handle, stepping between windows, safe-handle
 * lookup, enabling and disabling, the default and application frame procedures, wait-cursor
 * construction and exit-cleanup registration. Make gives each stack-allocated CWnd a new handle
 * and caption.
 */
using System;
using Xunit;

public unsafe class WindowHelperTests
{
    static void Make(CWnd* w, string text)
    {
        w->m_hWnd = Module1.CreateWindow("Test");
        Module1.WindowOf(w->m_hWnd).Text = text;
    }

    [Fact]
    public void MessagesGoToTheHandleOfTheCWnd()
    {
        CWnd* w = stackalloc CWnd[1];
        Make(w, "");
        // Message 0x0C sets the caption to "abc", so the following 0x0E queries report its length,
        // 3.
        fixed (char* text = "abc") Assert.Equal(1, Module1.SendWindowMessage(w, 0x0C, 0, (int)text));
        Assert.Equal(3, Module1.SendControlMessage(w, 0x0E, 0, 0));
        Assert.Equal(3, Module1.SendMessage(w->m_hWnd, 0x0E, 0, 0));
        Assert.Equal(1, Module1.PostWindowMessage(w, 0x10, 0, 0));
        Module1.Window window = Module1.WindowOf(w->m_hWnd);
        // Sent holds the messages from all three send paths, including SendMessage on the raw
        // handle, while the posted message lands only in Posted.
        Assert.Equal(new uint[] { 0x0C, 0x0E, 0x0E }, window.Sent);
        Assert.Equal(new uint[] { 0x10 }, window.Posted);
    }

    [Fact]
    public void NextWindowSafeHandleAndEnabling()
    {
        CWnd* w = stackalloc CWnd[2];
        Make(w, "");
        Make(w + 1, "");
        // With only two windows, both direction values 2 and 3 lead from one window to the other.
        Assert.True(Module1.GetNextWindow(w[0].m_hWnd, 2) == w[1].m_hWnd);
        Assert.True(Module1.GetNextWindow(w[1].m_hWnd, 3) == w[0].m_hWnd);
        Assert.True(Module1.GetSafeWindowHandle(null) == null);
        Assert.True(Module1.GetSafeWindowHandle(w) == w->m_hWnd);
        Module1.DisableWindowControl(w);
        Assert.False(Module1.WindowOf(w->m_hWnd).Enabled);
        Module1.EnableWindowControl(w);
        Assert.True(Module1.WindowOf(w->m_hWnd).Enabled);
    }

    [Theory]
    [InlineData(0, 0)]
    [InlineData(-1, 3)]
    public void DefaultFrameWindowProcPassesBackTheDefaultOnlyWhenUnhandled(int frameResult, int expected)
    {
        CWnd* w = stackalloc CWnd[1];
        Make(w, "abc");
        // A zero frame result counts as handled and is returned as is. A nonzero result passes the
        // message to default handling, which answers 0x0E with the caption length 3 and destroys
        // the window on 0x10.
        Assert.Equal(expected, Module1.DefaultFrameWindowProc(frameResult, w->m_hWnd, 0x0E, 0, 0));
        Module1.DefaultFrameWindowProc(frameResult, w->m_hWnd, 0x10, 0, 0);
        Assert.Equal(frameResult != 0, Module1.WindowOf(w->m_hWnd).Destroyed);
    }

    [Theory]
    [InlineData(false, 0x0E, 3, true)]
    [InlineData(true, 0x0E, 3, true)]
    [InlineData(true, 0x84, 0, false)]
    public void AppFrameWindowProcTreatsNoFrameAsUnhandled(bool frame, uint message, int expected, bool defaulted)
    {
        CWnd* w = stackalloc CWnd[1];
        Make(w, "abc");
        int* appFrame = stackalloc int[1];
        // A null frame is treated as unhandled, so the message is defaulted. With a frame, 0x0E is
        // still defaulted, but 0x84 is answered with 0 and never reaches the default.
        Assert.Equal(expected, Module1.AppFrameWindowProc(frame ? (AdApplicationFrame*)appFrame : null, w->m_hWnd, message, 0, 0));
        Assert.Equal(defaulted, Module1.WindowOf(w->m_hWnd).Defaulted.Contains(message));
    }

    [Fact]
    public void WaitCursorStartsOnTheApplication()
    {
        HostApplication.Start();
        Assert.True(Module1.AfxGetApp() == (CWinApp*)HostApplication.s_app);
        byte* cursor = stackalloc byte[4];
        // ConstructWaitCursor returns the pointer it was given and adds one wait cursor to the
        // application that AfxGetApp returns.
        Assert.True(Module1.ConstructWaitCursor((CWaitCursor*)cursor) == (CWaitCursor*)cursor);
        Assert.Equal(1, HostApplication.s_app->waitCursors);
    }

    [Fact]
    public void ExitCleanupRegistersTheStaticDestructors()
    {
        int count = Module1.s_exitFunctions.Count;
        Module1.RegisterExitCleanup();
        Module1.RegisterModuleExitCleanup();
        // The two registrations append in call order, so the ATL module destructor sits at index
        // count and the class-factory destructor at count + 1.
        Assert.Equal(count + 2, Module1.s_exitFunctions.Count);
        Assert.Equal((IntPtr)(delegate*<void>)&Module1.DestroyAtlModule, Module1.s_exitFunctions[count]);
        Assert.Equal((IntPtr)(delegate*<void>)&Module1.DestroyReleaseManagedClassFactories, Module1.s_exitFunctions[count + 1]);
    }
}
