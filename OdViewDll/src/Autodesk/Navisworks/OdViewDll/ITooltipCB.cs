/*
 * Callback contract for showing tooltip text over a given control and clearing it.
 */
namespace Autodesk.Navisworks.OdViewDll
{
	using System;
	using System.Windows.Forms;

	public interface ITooltipCB
	{
		void Trigger(String text, Control owner);

		void Clear();
	} // !interface ITooltipCB
} // !namespace Autodesk.Navisworks.OdViewDll
