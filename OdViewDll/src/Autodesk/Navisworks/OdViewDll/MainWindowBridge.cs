namespace Autodesk.Navisworks.OdViewDll
{
	using System.Windows.Forms;
	using Autodesk.Navisworks.Gui.Command;

	/// <summary>
	/// Holds the main window that registers itself at start; the native side reaches it through
	/// the calls below.
	/// </summary>
	public static class MainWindowBridge
	{
		private static IMainWindow s_main_window;

		public static void Register(IMainWindow mainWindow)
		{
			s_main_window = mainWindow;
		}

		public static bool FullScreen
		{
			get { return s_main_window.FullScreen; }
			set { s_main_window.FullScreen = value; }
		}

		public static void UpdateItemsByNetMeeting(bool enabled)
		{
			CommandManager.OverrideCommandUpdate = enabled ? new NetMeetCommandOverride() : null;
			s_main_window.UpdateItemsByNetMeeting(enabled);
		}

		public static void ShowAppButtonTooltip()
		{
			s_main_window.ShowAppButtonTooltip();
		}

		public static void CloseAppButtonTooltip()
		{
			s_main_window.CloseAppButtonTooltip();
		}
	} // !class MainWindowBridge

	/// <summary>
	/// The application's main form, set by the host at start.
	/// </summary>
	public static class OdViewFrame
	{
		public static Form MainForm { get; set; }
	} // !class OdViewFrame

	/// <summary>
	/// The options hook the GUI installs through Bridge.GlobalOptionsHookFunc.
	/// </summary>
	public delegate void GlobalOptionsHook();
} // !namespace Autodesk.Navisworks.OdViewDll
