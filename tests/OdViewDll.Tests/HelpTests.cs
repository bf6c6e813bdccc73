/*
 * Checks MFCHelp. ShowHelp first raises OverrideHelpEvent in subscription order, and if no handler
 * sets Handled, it shows itself through NWHelp. NWHelp records it as LastShown with the given id
 * and a default help file.
 */
using System.Collections.Generic;
using Autodesk.Navisworks.Gui;
using Autodesk.Navisworks.Gui.Interface;
using Autodesk.Navisworks.OdViewDll;
using Xunit;

public class HelpTests
{
    [Fact]
    public void DefaultHelpOpensWithTheGivenIdAndTheDefaultFile()
    {
        MFCHelp help = new MFCHelp("dlg_FIND");
        help.ShowHelp();
        Assert.Same(help, NWHelp.LastShown);
        Assert.Equal("dlg_FIND", NWHelp.LastShown.HelpID);
        Assert.Equal("placeholder.hlp", NWHelp.LastShown.HelpFile);
    }

    [Fact]
    public void OverrideHandlersRunFirstAndCanStopTheDefaultHelp()
    {
        MFCHelp help = new MFCHelp();
        List<string> calls = new List<string>();
        // Records "late" if this help was already shown when the handler ran, so the result shows
        // that handlers run before the default help.
        OverrideHelpHandler passes = (sender, args) => calls.Add(NWHelp.LastShown == help ? "late" : "pass");
        OverrideHelpHandler handles = (sender, args) => { calls.Add("handle"); args.Handled = true; };

        help.OverrideHelpEvent += passes;
        help.OverrideHelpEvent += handles;
        help.ShowHelp();
        Assert.NotSame(help, NWHelp.LastShown);

        help.OverrideHelpEvent -= handles;
        help.ShowHelp();
        Assert.Same(help, NWHelp.LastShown);
        // The first call ran both handlers and was stopped; the second ran only the passing
        // handler, then showed the help.
        Assert.Equal(new[] { "pass", "handle", "pass" }, calls);
    }
}
