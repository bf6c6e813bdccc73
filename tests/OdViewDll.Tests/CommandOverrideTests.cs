/*
 * Checks that NetMeeting mode limits command updates to the collaboration commands registered with
 * CommandManager. Enabled and on state come from each registered toggle's CanExecute, and all
 * other commands are disabled. Turning the mode off leaves other commands enabled. Each mode
 * change is also passed to the registered main window, which records the call.
 */
using System.Collections.Generic;
using Autodesk.Navisworks.Api.Interop;
using Autodesk.Navisworks.Gui.Command;
using Autodesk.Navisworks.Gui.Interface;
using Autodesk.Navisworks.OdViewDll;
using Xunit;

public class CommandOverrideTests
{
    /// <summary>
    /// Enabled defaults to true, so a disabled result shows that the update acted.
    /// </summary>
    private class Command : IToolbarCommand, IGUICommand
    {
        public string Id { get; set; }
        public bool Enabled { get; set; } = true;
        public bool On { get; set; }
    }

    /// <summary>
    /// Reports Can as the result and IsOn as the on state, with reason always 0.
    /// </summary>
    private class Toggle : IToggleCommand
    {
        public bool Can, IsOn;
        public bool CanExecute(IToolbarCommand command, out bool on, out int reason)
        {
            on = IsOn;
            reason = 0;
            return Can;
        }
    }

    [Fact]
    public void NetMeetingLeavesOnlyTheCollaborationCommands()
    {
        CommandManager.Register("RoamerGUI_OM_COLLAB_START", new Toggle { Can = true, IsOn = true });
        CommandManager.Register("RoamerGUI_OM_COLLAB_DRIVE", new Toggle { Can = true });
        CommandManager.Register("RoamerGUI_OM_COLLAB_REFRESH", new Toggle { IsOn = true });
        Command start = new Command { Id = "RoamerGUI_OM_COLLAB_START", Enabled = false };
        Command drive = new Command { Id = "RoamerGUI_OM_COLLAB_DRIVE", Enabled = false, On = true };
        Command refresh = new Command { Id = "RoamerGUI_OM_COLLAB_REFRESH" };
        Command open = new Command { Id = "RoamerGUI_FILE_OPEN" };
        // Differs only in case from a registered id, so it shows that matching is case-sensitive.
        Command lower = new Command { Id = "roamergui_om_collab_start" };
        using (TestMainWindow window = new TestMainWindow())
        {
            MainWindowBridge.Register(window);
            Module1.UpdateItemsByNetMeeting(true);
            CommandManager.UpdateCommands(new List<IToolbarCommand> { start, drive, refresh, open, lower });

            // start has Can and IsOn and becomes enabled and on. drive has Can without IsOn, so
            // its earlier On is cleared. refresh has IsOn without Can, so it stays on but
            // disabled.
            Assert.True(start.Enabled && start.On);
            Assert.True(drive.Enabled && !drive.On);
            Assert.True(!refresh.Enabled && refresh.On);
            Assert.False(open.Enabled);
            Assert.False(lower.Enabled);

            Module1.UpdateItemsByNetMeeting(false);
            Command save = new Command { Id = "RoamerGUI_FILE_SAVE" };
            CommandManager.UpdateCommands(new List<IToolbarCommand> { save });
            Assert.True(save.Enabled);
            Assert.Equal(new[] { "netmeeting True", "netmeeting False" }, window.Calls);
            // Unregisters the window so later tests do not call it.
            MainWindowBridge.Register(null);
        }
    }
}
