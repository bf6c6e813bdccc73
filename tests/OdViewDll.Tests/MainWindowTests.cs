using System;
using System.Collections.Generic;
using Autodesk.Navisworks.Gui.ToolkitWrappers;
using Autodesk.Navisworks.OdViewDll;
using Xunit;

internal class TestMainWindow : NWForm, IMainWindow
{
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
        Module1.auj = false;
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
    public void ShowingTheDocumentRestoresTheHiddenMainWindow()
    {
        HostApplication.Start();
        HostApplication.CreateMainFrame(1, 2);
        Doc* doc = (Doc*)HostApplication.OpenDocument(null);
        OdViewFrame.MainForm = m_window;
        HWND__* hwnd = Module1.GetMainWindowHandle();
        Assert.Equal(m_window.Handle, (IntPtr)hwnd);
        Module1.SetWindowLongW(hwnd, -20, 0x8);

        Module1.MarkMainWindowHidden();
        Assert.True(Module1.IsMainWindowHidden());
        Assert.True(Module1.IsMainWindowHidden(null));
        Module1.SetVisible(doc, 1);

        Assert.Equal(0x40008, Module1.GetWindowLongW(hwnd, -20));
        Assert.True(m_window.Visible);
        Assert.Equal((IntPtr)hwnd, (IntPtr)Module1.s_foregroundWindow);
        Assert.False(Module1.IsMainWindowHidden(null));
    }

    [Fact]
    public void RestoreClearsTheHiddenFlagWithoutAMainForm()
    {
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
        Module1.SetLoading(true);
        OdViewFrame.MainForm = m_window;
        Module1.SetLoading(true);
        m_window.ToolbarManager = new ToolbarManager();
        Module1.SetLoading(true);
        Assert.False(m_window.ToolbarManager.Enabled);
        Module1.SetLoading(false);
        Assert.True(m_window.ToolbarManager.Enabled);
    }

    [Fact]
    public void WindowHelpersReadTheClassNameAndTheSafeHandle()
    {
        CWnd wnd;
        wnd.m_hWnd = Module1.CreateWindow("AfxFrame");
        char* name = stackalloc char[16];

        Assert.Equal(8, Module1.GetClassName(Module1.GetSafeHwnd(&wnd), name, 16));
        Assert.Equal("AfxFrame", new string(name));
        Assert.True(Module1.GetSafeHwnd(null) == null);
    }

    [Fact]
    public void InitHelpersSetEveryField()
    {
        CPoint point;
        Assert.True(Module1.InitPoint(&point, 3, -4) == &point);
        Assert.Equal(3, point.x);
        Assert.Equal(-4, point.y);

        AppInitialiseResourcesConfig config;
        byte* raw = (byte*)&config;
        for (int i = 0; i < sizeof(AppInitialiseResourcesConfig); i++)
        {
            raw[i] = 0xFF;
        }
        Module1.InitResourcesConfig(&config);
        Assert.Equal(0, config.appSpecificMap);
        Assert.Equal(0, config.importAccelerators + config.importCursors + config.importDialogs
            + config.importMenus + config.importScripts + config.importStrings + config.importToolbars);
    }
}
