/*
 * Checks that the static Module1 entry points reach whatever IMainWindow has been registered
 * through MainWindowBridge, and that the hidden-window, recent-file and loading calls behave as
 * the tests assert. All tests share one TestMainWindow. Dispose clears the main form, the bridge
 * registration and the hidden flag so that static state cannot carry over into the next test.
 */
using System;
using System.Collections.Generic;
using Autodesk.Navisworks.Gui.ToolkitWrappers;
using Autodesk.Navisworks.OdViewDll;
using Xunit;

internal class TestMainWindow : NWForm, IMainWindow
{
    /// <summary>
    /// Records each forwarded call in arrival order so the assertion can check both which calls
    /// came and their sequence. FullScreen is checked through its property instead of being
    /// recorded.
    /// </summary>
    public readonly List<string> Calls = new List<string>();
    public bool FullScreen { get; set; }
    public void ShowAppButtonTooltip() { Calls.Add("show"); }
    public void CloseAppButtonTooltip() { Calls.Add("close"); }
    public void UpdateItemsByNetMeeting(bool enabled) { Calls.Add("netmeeting " + enabled); }
}

public unsafe class MainWindowTests : IDisposable
{
    private readonly TestMainWindow m_window = new TestMainWindow();

    public void Dispose()
    {
        OdViewFrame.MainForm = null;
        MainWindowBridge.Register(null);
        Module1.MainWindowHidden = false;
        m_window.Dispose();
    }

    [Fact]
    public void NativeCallsReachTheRegisteredMainWindow()
    {
        MainWindowBridge.Register(m_window);

        Module1.SetFullScreen(true);
        Module1.UpdateItemsByNetMeeting(false);
        Module1.ShowAppButtonTooltip();
        Module1.CloseAppButtonTooltip();

        Assert.True(m_window.FullScreen);
        Assert.True(Module1.IsFullScreen());
        Assert.Equal(new[] { "netmeeting False", "show", "close" }, m_window.Calls);
    }

    [Fact]
    public void RestoreClearsTheHiddenFlagWithoutAMainForm()
    {
        // No main form is set here, so RestoreMainWindow has to clear the flag without a window to
        // act on.
        Module1.MarkMainWindowHidden();
        Module1.RestoreMainWindow();
        Assert.False(Module1.IsMainWindowHidden());
    }

    [Fact]
    public void AddRecentFilePutsThePathFirst()
    {
        fixed (char* path = "C:\\models\\recent.nwd")
        {
            Module1.AddRecentFile(path);
        }
        Assert.Equal("C:\\models\\recent.nwd", MRUFileList.GetMRUFileList().Files[0]);
    }

    [Fact]
    public void ToolbarsAreDisabledOnlyWhileLoading()
    {
        // The first call runs with no main form and the second with a form but no ToolbarManager.
        // Both must return quietly before the third call can disable the toolbars.
        Module1.SetLoading(true);
        OdViewFrame.MainForm = m_window;
        Module1.SetLoading(true);
        m_window.ToolbarManager = new ToolbarManager();
        Module1.SetLoading(true);
        Assert.False(m_window.ToolbarManager.Enabled);
        Module1.SetLoading(false);
        Assert.True(m_window.ToolbarManager.Enabled);
    }
}
