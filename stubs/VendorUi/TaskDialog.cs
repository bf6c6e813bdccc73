// Stand-in for the vendor UI library's managed task dialog and hideable-dialog settings
// (Autodesk.Windows.TaskDialog and friends, Autodesk.Internal.Windows.HideableDialogSettings*),
// the tooltip TimerMgr and Autodesk.UICore.AdMessageBox.StandardButton: not the real library. No
// WPF here, so it loads on Mono. Show displays nothing: it runs the callback (Created, then
// WhileShown, then Destroyed) and answers with the dialog's default choice.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;

namespace Autodesk.Windows
{
    public enum TaskDialogIcon { None, Information, Warning, Error, Shield }

    public enum TaskDialogNotification { Created, Destroyed }

    public struct TaskDialogButton
    {
        public int ButtonId;
        public string ButtonText;
    }

    public class TaskDialogButtonCollection : Collection<TaskDialogButton> { }

    public class TaskDialogCallbackArgs : EventArgs
    {
        public TaskDialogCallbackArgs(TaskDialogNotification notification) { Notification = notification; }
        public TaskDialogNotification Notification { get; }
    }

    public delegate bool TaskDialogCallback(ActiveTaskDialog dialog, TaskDialogCallbackArgs args, object callbackData);

    /// <summary>The dialog while it is up.</summary>
    public class ActiveTaskDialog
    {
        internal ActiveTaskDialog(TaskDialog dialog) { Dialog = dialog; }
        public TaskDialog Dialog { get; }
        public bool SetContentText(string text) { Dialog.ContentText = text; return true; }
        public bool SetMainInstruction(string text) { Dialog.MainInstruction = text; return true; }
        public void EnableButton(int buttonId, bool enable)
        {
            if (enable) Dialog.DisabledButtons.Remove(buttonId); else Dialog.DisabledButtons.Add(buttonId);
        }
        public void ClickVerification(bool checkedState, bool setKeyboardFocusToCheckBox) { Dialog.VerificationChecked = checkedState; }
    }

    public class TaskDialog
    {
        public static string DefaultWindowTitle { get; set; }
        public static Icon DefaultWindowIcon { get; set; }
        public static Internal.Windows.HideableDialogSettingsDictionary HideableDialogSettingsDictionary { get; } = new Internal.Windows.HideableDialogSettingsDictionary();
        /// <summary>Runs while a dialog is up, between its Created and Destroyed notifications.</summary>
        public static Action<ActiveTaskDialog> WhileShown;

        public string WindowTitle, MainInstruction, ContentText, ExpandedText, FooterText, VerificationText, ExpandedControlText, CollapsedControlText;
        public string XamlFile, XamlDictionaryKey;
        public TaskDialogIcon MainIcon, FooterIcon;
        public Icon CustomMainIcon, CustomFooterIcon, WindowIcon;
        public TaskDialogButtonCollection Buttons { get; } = new TaskDialogButtonCollection();
        public TaskDialogButtonCollection RadioButtons { get; } = new TaskDialogButtonCollection();
        public HashSet<int> DisabledButtons { get; } = new HashSet<int>();
        public int DefaultButton, DefaultRadioButton, Width;
        public bool VerificationChecked, NoDefaultRadioButton;
        public int RadioButtonResult { get; private set; }
        public TaskDialogCallback Callback;
        public object CallbackData;
        public IntPtr Owner { get; private set; }

        /// <summary>
        /// The pressed button: the default button when it is an enabled button, else the first
        /// enabled button, else 1 (the OK button a dialog without buttons has).
        /// </summary>
        public int Show(IntPtr owner)
        {
            Owner = owner;
            if (WindowTitle == null) WindowTitle = DefaultWindowTitle;
            if (WindowIcon == null) WindowIcon = DefaultWindowIcon;
            ActiveTaskDialog active = new ActiveTaskDialog(this);
            Callback?.Invoke(active, new TaskDialogCallbackArgs(TaskDialogNotification.Created), CallbackData);
            WhileShown?.Invoke(active);
            Callback?.Invoke(active, new TaskDialogCallbackArgs(TaskDialogNotification.Destroyed), CallbackData);
            RadioButtonResult = NoDefaultRadioButton ? 0 : Pick(RadioButtons, DefaultRadioButton, 0);
            return Pick(Buttons, DefaultButton, 1);
        }

        int Pick(TaskDialogButtonCollection buttons, int preferred, int none)
        {
            int first = none;
            for (int index = buttons.Count - 1; index >= 0; index--)
            {
                int id = buttons[index].ButtonId;
                if (DisabledButtons.Contains(id)) continue;
                if (id == preferred) return id;
                first = id;
            }
            return first;
        }
    }
}

namespace Autodesk.Internal.Windows
{
    public class HideableDialogSettings
    {
        public string Id, Title, Category, Application, Preview;
        public int Result;
    }

    public class HideableDialogSettingsDictionary : Dictionary<string, HideableDialogSettings>
    {
        public void Add(HideableDialogSettings settings) => Add(settings.Id, settings);
    }

    /// <summary>Timers of the tooltips (hover and close delays).</summary>
    public class TimerMgr { }
}

namespace Autodesk.UICore
{
    public static class AdMessageBox
    {
        public enum StandardButton { }
    }
}
