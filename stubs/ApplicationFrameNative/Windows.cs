// Stand-in for the Windows user32 calls ApplicationFrame makes (SendMessageW, ShowWindow, IsWindowVisible,
// SetWindowPos, LoadIconW, DrawTextW, GetObjectW) and their handle types: not the real window
// manager. One small in-memory table holds the windows that a test or the host registers
// (RegisterWindow) and the icons it can load (RegisterIcon; the system icons are there already).
using System;
using System.Collections.Generic;
using System.Drawing;

internal struct HWND__ { }
internal struct HICON__ { }
internal struct HINSTANCE__ { }
internal struct HDC__ { }
internal struct tagPOINT { public int x, y; }
internal struct tagSIZE { public int cx, cy; }
internal struct tagRECT { public int left, top, right, bottom; }
internal unsafe struct _TASKDIALOG_BUTTON { public int nButtonID; public char* pszButtonText; }

unsafe partial class Module1
{
    /// <summary>A registered window: its place, visibility and the last message sent to it.</summary>
    internal sealed class StandInWindow
    {
        internal bool Visible;
        internal int X, Y, Width, Height;
        internal uint LastMessage, LastWParam;
        internal int LastLParam;
        /// <summary>Answers SendMessageW (msg, wParam, lParam); without one the answer is 0.</summary>
        internal Func<uint, uint, int, int> Procedure;
    }

    static readonly Dictionary<int, StandInWindow> windows = new Dictionary<int, StandInWindow>();
    static readonly Dictionary<string, Icon> icons = new Dictionary<string, Icon>();

    internal static StandInWindow RegisterWindow(HWND__* hWnd) => windows[(int)hWnd] = new StandInWindow();

    static StandInWindow FindWindow(HWND__* hWnd) => windows.TryGetValue((int)hWnd, out StandInWindow window) ? window : null;

    /// <summary>Icon names are strings, or "#id" for an integer resource id.</summary>
    internal static HICON__* RegisterIcon(HINSTANCE__* hInstance, string name, Icon icon)
    {
        icons[(int)hInstance + ":" + name] = icon;
        return (HICON__*)icon.Handle;
    }

    internal static int SendMessageW(HWND__* hWnd, uint Msg, uint wParam, int lParam)
    {
        StandInWindow window = FindWindow(hWnd);
        if (window == null) return 0;
        window.LastMessage = Msg;
        window.LastWParam = wParam;
        window.LastLParam = lParam;
        return window.Procedure == null ? 0 : window.Procedure(Msg, wParam, lParam);
    }

    /// <summary>Returns whether the window was visible before; 0 (SW_HIDE) hides, any other shows.</summary>
    internal static int ShowWindow(HWND__* hWnd, int nCmdShow)
    {
        StandInWindow window = FindWindow(hWnd);
        if (window == null) return 0;
        bool wasVisible = window.Visible;
        window.Visible = nCmdShow != 0;
        return wasVisible ? 1 : 0;
    }

    internal static int IsWindowVisible(HWND__* hWnd) => FindWindow(hWnd)?.Visible == true ? 1 : 0;

    /// <summary>Honours SWP_NOSIZE (1), SWP_NOMOVE (2), SWP_SHOWWINDOW (0x40) and SWP_HIDEWINDOW (0x80).</summary>
    internal static int SetWindowPos(HWND__* hWnd, HWND__* hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags)
    {
        StandInWindow window = FindWindow(hWnd);
        if (window == null) return 0;
        if ((uFlags & 2) == 0) { window.X = X; window.Y = Y; }
        if ((uFlags & 1) == 0) { window.Width = cx; window.Height = cy; }
        if ((uFlags & 0x40) != 0) window.Visible = true;
        if ((uFlags & 0x80) != 0) window.Visible = false;
        return 1;
    }

    /// <summary>A registered icon, or with no instance one of the system icons IDI_APPLICATION..IDI_SHIELD; else null.</summary>
    internal static HICON__* LoadIconW(HINSTANCE__* hInstance, char* lpIconName)
    {
        uint id = (uint)lpIconName;
        string name = id < 0x10000 ? "#" + id : new string(lpIconName);
        if (icons.TryGetValue((int)hInstance + ":" + name, out Icon icon)) return (HICON__*)icon.Handle;
        if (hInstance != null || id < 32512 || id > 32518) return null;
        Icon[] system = { SystemIcons.Application, SystemIcons.Hand, SystemIcons.Question, SystemIcons.Exclamation, SystemIcons.Asterisk, SystemIcons.WinLogo, SystemIcons.Shield };
        return RegisterIcon(null, name, system[id - 32512]);
    }

    /// <summary>
    /// Lays the text out in the stand-in DC's fixed 8x16 cell font and returns its height;
    /// DT_CALCRECT (0x400) sets the rectangle's right and bottom, DT_SINGLELINE (0x20) keeps one line.
    /// </summary>
    internal static int DrawTextW(HDC__* hdc, char* lpchText, int cchText, tagRECT* lprc, uint format)
    {
        string text = cchText < 0 ? new string(lpchText) : new string(lpchText, 0, cchText);
        string[] lines = (format & 0x20) != 0 ? new[] { text.Replace("\r", "").Replace("\n", "") } : text.Replace("\r", "").Split('\n');
        int columns = 0;
        foreach (string line in lines) columns = Math.Max(columns, line.Length);
        if ((format & 0x400) != 0)
        {
            lprc->right = lprc->left + columns * 8;
            lprc->bottom = lprc->top + lines.Length * 16;
        }
        return lines.Length * 16;
    }

    /// <summary>Describes a table icon's image as a 32-bit BITMAP (24 bytes); 0 for other handles.</summary>
    internal static int GetObjectW(void* h, int c, void* pv)
    {
        foreach (Icon icon in icons.Values)
        {
            if ((void*)icon.Handle != h) continue;
            if (pv == null) return 24;
            if (c < 24) return 0;
            int* bitmap = (int*)pv;
            bitmap[0] = 0;
            bitmap[1] = icon.Width;
            bitmap[2] = icon.Height;
            bitmap[3] = icon.Width * 4;
            bitmap[4] = 1 | (32 << 16);
            bitmap[5] = 0;
            return 24;
        }
        return 0;
    }
}
