// Stand-in for the Windows user32 calls OdViewDll makes. Not a window manager: one small
// in-memory table of windows (class name, styles, text, visible and enabled state, the messages
// sent and posted to each and given to the default procedure) that the calls read and write. A
// handle it has not seen, such as a real WinForms handle, gets an entry on first use.
using System;
using System.Collections.Generic;

internal unsafe partial class Module1
{
    internal sealed class Window
    {
        public string ClassName = "";
        public string Text = "";
        public int Style;
        public int ExStyle;
        public bool Visible;
        public bool Enabled = true;
        public bool Destroyed;
        public int ShowCommand;
        public readonly List<uint> Sent = new List<uint>();
        public readonly List<uint> Posted = new List<uint>();
        public readonly List<uint> Defaulted = new List<uint>();
    }

    private static readonly Dictionary<IntPtr, Window> s_windows = new Dictionary<IntPtr, Window>();
    private static readonly List<IntPtr> s_windowOrder = new List<IntPtr>();
    private static int s_nextWindow = 0x100;
    internal static HWND__* s_foregroundWindow;

    internal static HWND__* CreateWindow(string className)
    {
        HWND__* hWnd = (HWND__*)(s_nextWindow += 4);
        WindowOf(hWnd).ClassName = className;
        return hWnd;
    }

    internal static Window WindowOf(HWND__* hWnd)
    {
        Window window;
        if (!s_windows.TryGetValue((IntPtr)hWnd, out window))
        {
            window = new Window();
            s_windows.Add((IntPtr)hWnd, window);
            s_windowOrder.Add((IntPtr)hWnd);
        }
        return window;
    }

    internal static int SendMessageW(HWND__* hWnd, uint Msg, uint wParam, int lParam)
    {
        WindowOf(hWnd).Sent.Add(Msg);
        return DefWindowProcW(hWnd, Msg, wParam, lParam);
    }

    internal static int PostMessageW(HWND__* hWnd, uint Msg, uint wParam, int lParam)
    {
        WindowOf(hWnd).Posted.Add(Msg);
        return 1;
    }

    /// <summary>The default handling: WM_SETTEXT, WM_GETTEXTLENGTH and WM_CLOSE; 0 for the rest.
    /// Keeps every message it was given.</summary>
    internal static int DefWindowProcW(HWND__* hWnd, uint Msg, uint wParam, int lParam)
    {
        Window window = WindowOf(hWnd);
        window.Defaulted.Add(Msg);
        switch (Msg)
        {
        case 0x000C:
            window.Text = new string((char*)lParam);
            return 1;
        case 0x000E:
            return window.Text.Length;
        case 0x0010:
            window.Destroyed = true;
            window.Visible = false;
            return 0;
        default:
            return 0;
        }
    }

    /// <summary>GW_HWNDNEXT (2) and GW_HWNDPREV (3) walk the table in creation order.</summary>
    internal static HWND__* GetWindow(HWND__* hWnd, uint nDirection)
    {
        int index = s_windowOrder.IndexOf((IntPtr)hWnd);
        int other = nDirection == 2 ? index + 1 : nDirection == 3 ? index - 1 : -1;
        return index < 0 || other < 0 || other >= s_windowOrder.Count ? null : (HWND__*)s_windowOrder[other];
    }

    /// <summary>Returns nonzero when the window was disabled before.</summary>
    internal static int EnableWindow(HWND__* hWnd, int bEnable)
    {
        Window window = WindowOf(hWnd);
        bool wasDisabled = !window.Enabled;
        window.Enabled = bEnable != 0;
        return wasDisabled ? 1 : 0;
    }

    internal static int IsWindowVisible(HWND__* hWnd)
    {
        return WindowOf(hWnd).Visible ? 1 : 0;
    }

    /// <summary>SW_HIDE (0) hides, any other command shows; keeps the command; returns nonzero when it was visible.</summary>
    internal static int ShowWindow(HWND__* hWnd, int nCmdShow)
    {
        Window window = WindowOf(hWnd);
        bool wasVisible = window.Visible;
        window.Visible = nCmdShow != 0;
        window.ShowCommand = nCmdShow;
        return wasVisible ? 1 : 0;
    }

    /// <summary>GWL_STYLE (-16) and GWL_EXSTYLE (-20).</summary>
    internal static int GetWindowLongW(HWND__* hWnd, int nIndex)
    {
        Window window = WindowOf(hWnd);
        return nIndex == -20 ? window.ExStyle : nIndex == -16 ? window.Style : 0;
    }

    internal static int SetWindowLongW(HWND__* hWnd, int nIndex, int dwNewLong)
    {
        Window window = WindowOf(hWnd);
        int previous = GetWindowLongW(hWnd, nIndex);
        if (nIndex == -20)
        {
            window.ExStyle = dwNewLong;
        }
        else if (nIndex == -16)
        {
            window.Style = dwNewLong;
        }
        return previous;
    }

    internal static int SetForegroundWindow(HWND__* hWnd)
    {
        s_foregroundWindow = hWnd;
        return 1;
    }

    /// <summary>Copies at most nMaxCount - 1 characters and a terminator; returns the count copied.</summary>
    internal static int GetClassNameW(HWND__* hWnd, char* lpClassName, int nMaxCount)
    {
        string name = WindowOf(hWnd).ClassName;
        int count = Math.Min(name.Length, nMaxCount - 1);
        for (int index = 0; index < count; index++)
        {
            lpClassName[index] = name[index];
        }
        lpClassName[count] = '\0';
        return count;
    }
}
