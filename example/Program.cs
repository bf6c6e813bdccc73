// The host's part, and no more: starts the (stand-in) host application with a main frame and a
// document, creates the main window, hands it to OdViewDll and prints what Bridge answers.
// Argument: seconds to keep the window open (default: until it is closed).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Gui.Logic;
using Autodesk.Navisworks.Gui.ToolkitWrappers;
using Autodesk.Navisworks.OdViewDll;

/// <summary>
/// The main window keeps only its FullScreen flag; the tooltip and NetMeeting calls that
/// MainWindowBridge forwards here do nothing.
/// </summary>
internal class MainWindow : NWForm, IMainWindow
{
    public bool FullScreen { get; set; }

    public void ShowAppButtonTooltip() { }

    public void CloseAppButtonTooltip() { }

    public void UpdateItemsByNetMeeting(bool enabled) { }
}

internal static unsafe class Program
{
    /// <summary>Asks through a task dialog with two buttons; the answer is the pressed button's id.</summary>
    private static int AskToSave()
    {
        AdTaskDialog dialog;
        // The dialog is constructed before its title and buttons are set, and destroyed after Show
        // has returned its answer.
        Module1.ConstructTaskDialog(&dialog);
        fixed (char* title = "Viewer", save = "Save", discard = "Discard")
        {
            // Two buttons, with ids 100 for Save and 101 for Discard, so the printed answer can be
            // matched to the pressed button.
            _TASKDIALOG_BUTTON* buttons = stackalloc _TASKDIALOG_BUTTON[2];
            buttons[0].nButtonID = 100;
            buttons[0].pszButtonText = save;
            buttons[1].nButtonID = 101;
            buttons[1].pszButtonText = discard;
            Module1.SetWindowTitle(&dialog, title);
            Module1.SetButtons(&dialog, buttons, 2);
        }
        int pressed = Module1.Show(&dialog, null);
        Module1.DestroyTaskDialog(&dialog);
        return pressed;
    }

    [STAThread]
    private static void Main(string[] args)
    {
        HostApplication.Start();
        HostApplication.CreateMainFrame(1, 12);
        HostApplication.OpenDocument(Units.Meters);

        MainWindow window = new MainWindow { Text = "Viewer", ClientSize = new Size(320, 120), ToolbarManager = new ToolbarManager() };
        // MainWindowBridge reads its window with no null check, so Register must run before any
        // bridge call, or that call throws NullReferenceException.
        OdViewFrame.MainForm = window;
        MainWindowBridge.Register(window);

        // The list holds one 16x16 image, so its Height is 16 and BaseImageIndex 0 is the only
        // valid index.
        Bitmap icon = new Bitmap(16, 16);
        using (Graphics graphics = Graphics.FromImage(icon))
        {
            graphics.Clear(Color.DarkOrange);
        }
        ProgressCustom progress = new ProgressCustom(new NWImageList(new List<Image> { icon }))
        {
            Location = new Point(10, 10),
            Size = new Size(300, 24),
            BaseImageIndex = 0,
            Value = 180
        };
        window.Controls.Add(progress);

        Console.WriteLine("IsAutomated: " + Bridge.IsAutomated());
        Console.WriteLine("IsSplashScreenDisplayed: " + Bridge.IsSplashScreenDisplayed());
        // The splash state is printed before and after removal, so the two lines show what
        // RemoveSplashScreen changed.
        Bridge.RemoveSplashScreen();
        Console.WriteLine("IsSplashScreenDisplayed after RemoveSplashScreen: " + Bridge.IsSplashScreenDisplayed());
        Units units;
        bool hasUnits = Bridge.GetPartitionLinearUnitsSafe(out units);
        Console.WriteLine("GetPartitionLinearUnitsSafe: " + hasUnits + " " + units);
        Bridge.SetCurrentTagId(7);
        Console.WriteLine("GetCurrentTagId after SetCurrentTagId(7): " + Bridge.GetCurrentTagId());

        Console.WriteLine("Task dialog answered with button: " + AskToSave());

        // The optional argument is in seconds and becomes milliseconds: "5" gives 5000; text that
        // is not a number makes int.Parse throw.
        if (args.Length > 0)
        {
            Timer timer = new Timer { Interval = int.Parse(args[0]) * 1000 };
            // The WinForms Timer raises Tick on the message loop that Application.Run starts, so
            // Close runs on the window's thread.
            timer.Tick += delegate { window.Close(); };
            timer.Start();
        }
        // Run blocks until the window closes, whether by the user or by the timer.
        Application.Run(window);
    }
}
