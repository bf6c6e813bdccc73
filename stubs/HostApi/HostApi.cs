// Stand-in for the host viewer's managed GUI API, which is not available here. Only the members
// that OdViewDll calls, each doing the plain work its name says, so tests and the example can
// drive OdViewDll as the host would.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Autodesk.Navisworks.Api
{
    public enum Units
    {
        Meters,
        Centimeters,
        Millimeters,
        Feet,
        Inches,
        Yards,
        Kilometers,
        Miles
    }
}

namespace Autodesk.Navisworks.Api.Interop
{
    public interface IGUICommand
    {
        bool Enabled { get; set; }
        bool On { get; set; }
    }
}

namespace Autodesk.Navisworks.Internal.ApiImplementation
{
    public static class ApplicationImpl
    {
        public static bool IsAutomationAction { get; set; }
    }
}

namespace Autodesk.Navisworks.Gui
{
    using Autodesk.Navisworks.Gui.Interface;

    /// <summary>The help viewer: remembers what it was asked to show.</summary>
    public static class NWHelp
    {
        public static bool IgnoreHelpRequest { get; set; }
        public static IHelp LastShown { get; private set; }

        public static void ShowHelp(IHelp help)
        {
            if (!IgnoreHelpRequest)
            {
                LastShown = help;
            }
        }
    }
}

namespace Autodesk.Navisworks.Gui.Interface
{
    public class OverrideHelpArgs : EventArgs
    {
        public bool Handled { get; set; }
    }

    public delegate void OverrideHelpHandler(object sender, OverrideHelpArgs args);

    public interface IHelp
    {
        event OverrideHelpHandler OverrideHelpEvent;
        string HelpID { get; set; }
        string HelpFile { get; set; }
        void ShowHelp();
    }

    public interface IToolbarCommand
    {
        string Id { get; }
    }

    public interface IToggleCommand
    {
        bool CanExecute(IToolbarCommand command, out bool on, out int reason);
    }

    public interface IOverrideCommandUpdate
    {
        void UpdateCommands(IList<IToolbarCommand> commands);
    }
}

namespace Autodesk.Navisworks.Gui.Command
{
    using Autodesk.Navisworks.Gui.Interface;

    public static class CommandManager
    {
        private static readonly Dictionary<string, object> s_commands = new Dictionary<string, object>();

        /// <summary>Decides the toolbar commands' state while set.</summary>
        public static IOverrideCommandUpdate OverrideCommandUpdate { get; set; }

        /// <summary>The host's update over its toolbar commands; without an override they stay as they are.</summary>
        public static void UpdateCommands(IList<IToolbarCommand> commands)
        {
            OverrideCommandUpdate?.UpdateCommands(commands);
        }

        public static void Register(string id, object command)
        {
            s_commands[id] = command;
        }

        public static object FindCommand(string id)
        {
            object command;
            return s_commands.TryGetValue(id, out command) ? command : null;
        }
    }
}

namespace Autodesk.Navisworks.Gui.Logic
{
    /// <summary>A strip of equally sized icons.</summary>
    public class NWImageList
    {
        private readonly IList<Image> m_images;

        public NWImageList(IList<Image> images)
        {
            m_images = images;
        }

        public int Height
        {
            get { return m_images.Count == 0 ? 0 : m_images[0].Height; }
        }

        public void DrawToGraphic(Graphics graphics, int index, int x, int y)
        {
            if (index >= 0 && index < m_images.Count)
            {
                graphics.DrawImage(m_images[index], x, y, m_images[index].Width, m_images[index].Height);
            }
        }
    }
}

namespace Autodesk.Navisworks.Gui.ToolkitWrappers
{
    public class ToolbarManager
    {
        public bool Enabled { get; set; } = true;
    }

    /// <summary>The main window's base class; the application's main window derives from it.</summary>
    public class NWForm : Form
    {
        public ToolbarManager ToolbarManager { get; set; }
    }

    public class MRUFileList
    {
        private static readonly MRUFileList s_list = new MRUFileList();
        private readonly List<string> m_files = new List<string>();

        public static MRUFileList GetMRUFileList()
        {
            return s_list;
        }

        /// <summary>Puts the path first; a path already listed moves to the front.</summary>
        public void Add(string path)
        {
            m_files.Remove(path);
            m_files.Insert(0, path);
        }

        public IList<string> Files
        {
            get { return m_files.AsReadOnly(); }
        }
    }
}
