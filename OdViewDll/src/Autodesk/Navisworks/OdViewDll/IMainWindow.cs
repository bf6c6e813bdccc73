/*
 * Declares main-window operations: showing and closing the application button tooltip, a
 * full-screen flag, and enabling or disabling items.
 */
namespace Autodesk.Navisworks.OdViewDll
{
	using Autodesk.Navisworks.Api;
	using Autodesk.Navisworks.Api.Controls;
	using System.Runtime.InteropServices;

	public interface IMainWindow
	{
		void ShowAppButtonTooltip();

		void CloseAppButtonTooltip();

		bool FullScreen
		{
			// U1 marshals each bool as one byte, not a four-byte BOOL.
			[return : MarshalAs(UnmanagedType.U1)]
			get;
			[param : MarshalAs(UnmanagedType.U1)]
			set;
		}

		void UpdateItemsByNetMeeting([MarshalAs(UnmanagedType.U1)]bool enabled);
	} // !interface IMainWindow
} // !namespace Autodesk.Navisworks.OdViewDll
