/*
 * Static helpers that give native callers access to the managed main window, mostly by forwarding
 * to MainWindowBridge or OdViewFrame.MainForm. The shared MainWindowHidden flag is set by
 * MarkMainWindowHidden, read by both IsMainWindowHidden overloads and cleared by
 * RestoreMainWindow. Bool parameters and returns are marshalled as one byte.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Autodesk.Navisworks.Gui.Command;
using Autodesk.Navisworks.Gui.ToolkitWrappers;
using Autodesk.Navisworks.OdViewDll;

internal partial class Module1
{
    /// <summary>
    /// Set by MarkMainWindowHidden, cleared by RestoreMainWindow.
    /// </summary>
    internal static bool MainWindowHidden;

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsFullScreen()
    {
        return MainWindowBridge.FullScreen;
    }

    internal static void SetFullScreen([MarshalAs(UnmanagedType.U1)] bool active)
    {
        MainWindowBridge.FullScreen = active;
    }

    internal static void UpdateItemsByNetMeeting([MarshalAs(UnmanagedType.U1)] bool enabled)
    {
        MainWindowBridge.UpdateItemsByNetMeeting(enabled);
    }

    internal static void ShowAppButtonTooltip()
    {
        MainWindowBridge.ShowAppButtonTooltip();
    }

    internal static void CloseAppButtonTooltip()
    {
        MainWindowBridge.CloseAppButtonTooltip();
    }

    internal static void MarkMainWindowHidden()
    {
        MainWindowHidden = true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsMainWindowHidden()
    {
        return MainWindowHidden;
    }

    internal unsafe static HWND__* GetMainWindowHandle()
    {
        return (HWND__*)OdViewFrame.MainForm.Handle.ToPointer();
    }

    internal unsafe static void RestoreMainWindow()
    {
        HWND__* hwnd = null;
        NWForm mainForm = (NWForm)(object)OdViewFrame.MainForm;
        if (mainForm != null)
        {
            hwnd = (HWND__*)OdViewFrame.MainForm.Handle.ToPointer();
            // Index -20 is the Win32 extended-style slot; OR-ing 0x40000 (WS_EX_APPWINDOW) keeps
            // the existing bits and adds the flag that gives the window a taskbar button.
            int exStyle = GetWindowLongW(hwnd, -20) | 262144;
            SetWindowLongW(hwnd, -20, exStyle);
            ((Control)mainForm).Visible = true;
            // Showing the form alone may leave it behind other windows, so it is also brought to
            // the foreground.
            SetForegroundWindow(hwnd);
        }
        // Cleared even when there is no main form, so the flag never stays set after a restore
        // call.
        MainWindowHidden = false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsMainWindowHidden(IFrameworkImpl* fw)
    {
        // Reports the same shared flag as the parameterless overload.
        return MainWindowHidden;
    }

    internal unsafe static void SetName(char* name)
    {
    }

    internal unsafe static void AddRecentFile(char* path)
    {
        // Copies the native string up to its null terminator before handing it to the recent-files
        // list.
        string text = new string(path);
        MRUFileList.GetMRUFileList().Add(text);
    }

    internal static void SetLoading([MarshalAs(UnmanagedType.U1)] bool isLoading)
    {
        NWForm frm = (NWForm)(object)OdViewFrame.MainForm;
        // With no form or no toolbar manager, the call does nothing.
        if (frm != null && frm.ToolbarManager != null)
        {
            if (isLoading)
            {
                frm.ToolbarManager.Enabled = false;
            }
            else
            {
                frm.ToolbarManager.Enabled = true;
            }
        }
    }

    internal unsafe static int GetClassName(HWND__* hWnd, char* lpClassName, int nMaxCount)
    {
        return GetClassNameW(hWnd, lpClassName, nMaxCount);
    }

    internal unsafe static CPoint* InitPoint(CPoint* point, int initX, int initY)
    {
        point->x = initX;
        point->y = initY;
        return point;
    }

    internal unsafe static HWND__* GetSafeHwnd(CWnd* wnd)
    {
        // A null window yields a null handle instead of being dereferenced.
        return (wnd != null) ? wnd->m_hWnd : null;
    }

    internal unsafe static AppInitialiseResourcesConfig* InitResourcesConfig(AppInitialiseResourcesConfig* result)
    {
        // Sets the map and all seven import fields shown to zero, then returns the same pointer so
        // the call can be used as an expression.
        result->appSpecificMap = 0;
        AppInitialiseResourcesConfig* obj = result;
        obj->importAccelerators = 0;
        obj->importCursors = 0;
        obj->importDialogs = 0;
        obj->importMenus = 0;
        obj->importScripts = 0;
        obj->importStrings = 0;
        obj->importToolbars = 0;
        return result;
    }
}
