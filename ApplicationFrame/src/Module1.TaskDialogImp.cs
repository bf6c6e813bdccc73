using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Autodesk.Windows;

internal unsafe partial class Module1
{
    internal static AdApplicationFrameHost* CurrentFrameHost;
    internal static AdApplicationMenu* CurrentApplicationMenu;
    internal static AdHideableDialogSettingsDictionary* CurrentSettingsDictionary;
    /// <summary>Default hover delay of the tooltips.</summary>
    internal static uint DefaultHoverDelay;
    /// <summary>Module-wide tooltips flag.</summary>
    internal static int ToolTipsFlag;
    /// <summary>The process-wide web services wrapper.</summary>
    internal static WebServicesWrapper* CurrentWebServicesWrapper;
    /// <summary>The application menu is open.</summary>
    internal static bool ApplicationMenuOpen;
    /// <summary>Message id of the sign-in reminder balloon.</summary>
    internal static char* kLoginReminderBalloon = (char*)Marshal.StringToHGlobalUni("LoginReminderBalloon");

    /// <summary>
    /// The six std::wstring slots of the task dialog: the three further texts (SetExtraText1, SetExtraText2, SetExtraText3) at
    /// +108, +136 and +164, the XAML file and dictionary key at +196 and +224, and a spare at +252.
    /// </summary>
    static std.wstring* TaskDialogText(AdImpTaskDialog* c, int slot) => (std.wstring*)((nint)c + (slot < 3 ? 108 + slot * 28 : 196 + (slot - 3) * 28));

    static int SetTaskDialogText(AdImpTaskDialog* c, int slot, char* pszVal)
    {
        if (pszVal == null)
        {
            TidyString(TaskDialogText(c, slot));
        }
        else
        {
            AssignString(TaskDialogText(c, slot), pszVal);
        }
        return 1;
    }

    static string TaskDialogString(char* value) => value == null ? null : new string(value);

    /// <summary>Zeroes a freshly allocated block of size bytes (a multiple of 4).</summary>
    static void ClearBlock(void* block, uint size)
    {
        for (uint index = 0; index < size / 4; index++)
        {
            ((int*)block)[index] = 0;
        }
    }

    internal static AdImpTaskDialog* ConstructTaskDialog(AdImpTaskDialog* c, AdTaskDialog* owner)
    {
        ClearBlock(c, 324U);
        *(int*)c = (int)owner;
        // +4..+99 is the TASKDIALOGCONFIG: its size, and the Vista callback with this dialog as data.
        *(int*)((nint)c + 4) = 96;
        *(int*)((nint)c + 88) = (int)(void*)(delegate*<HWND__*, uint, uint, int, int, int>)&TaskDialogCallbackVista;
        *(int*)((nint)c + 92) = (int)c;
        for (int slot = 0; slot < 6; slot++)
        {
            ConstructString(TaskDialogText(c, slot));
        }
        return c;
    }

    internal static void DestroyTaskDialog(AdImpTaskDialog* c)
    {
        // Title, main instruction, content, verification, expanded information, expanded and
        // collapsed control texts and footer are clones; the icons are kept as given.
        foreach (int offset in new[] { 24, 32, 36, 64, 68, 72, 76, 84 })
        {
            delete((void*)*(int*)((nint)c + offset));
            *(int*)((nint)c + offset) = 0;
        }
        FreeButtons(c, *(_TASKDIALOG_BUTTON**)((nint)c + 44), (uint)(*(int*)((nint)c + 40)));
        FreeButtons(c, *(_TASKDIALOG_BUTTON**)((nint)c + 56), (uint)(*(int*)((nint)c + 52)));
        *(int*)((nint)c + 44) = 0;
        *(int*)((nint)c + 40) = 0;
        *(int*)((nint)c + 56) = 0;
        *(int*)((nint)c + 52) = 0;
        for (int slot = 0; slot < 6; slot++)
        {
            TidyString(TaskDialogText(c, slot));
        }
    }

    internal static int SetExtraText1(AdImpTaskDialog* c, char* pszVal) => SetTaskDialogText(c, 0, pszVal);

    internal static int SetExtraText2(AdImpTaskDialog* c, char* pszVal) => SetTaskDialogText(c, 1, pszVal);

    internal static int SetExtraText3(AdImpTaskDialog* c, char* pszVal) => SetTaskDialogText(c, 2, pszVal);

    internal static char* GetExtraText1(AdImpTaskDialog* c) => StringCharAt(TaskDialogText(c, 0), 0U);

    /// <summary>
    /// Keeps the XAML file and the dictionary key for Show. The key/value pairs are not kept.
    /// </summary>
    internal static int SetXamlFile(AdImpTaskDialog* c, char* pszXamlFile, char* pszDictKey, TASKDIALOG_KEYVALUE* pKeyValues, int nKeyValues)
    {
        SetTaskDialogText(c, 3, pszXamlFile);
        SetTaskDialogText(c, 4, pszDictKey);
        return 1;
    }

    internal static int Show(AdImpTaskDialog* c, HWND__* hParent) => Show(c, hParent, null, null);

    /// <summary>
    /// A pseudo icon id (GetIcon) becomes the matching TaskDialogIcon; with the HICON flag the value
    /// is an icon handle; anything else is a resource loaded from the dialog's instance.
    /// </summary>
    static TaskDialogIcon TaskDialogIconOf(AdImpTaskDialog* c, char* val, bool isHandle, out Icon custom)
    {
        custom = null;
        if (val == null)
        {
            return TaskDialogIcon.None;
        }
        if (isHandle)
        {
            custom = Icon.FromHandle((IntPtr)val);
            return TaskDialogIcon.None;
        }
        foreach (TaskDialogIcon icon in Enum.GetValues(typeof(TaskDialogIcon)))
        {
            if (GetIcon(icon) == val)
            {
                return icon;
            }
        }
        custom = GetIconFromResource(val, *(HINSTANCE__**)((nint)c + 12));
        return TaskDialogIcon.None;
    }

    internal static int ShowManagedTaskDialog(AdImpTaskDialog* c, HWND__* hParent, bool* bVerificationFlagChecked, int* nRadioButtonResult)
    {
        int flags = GetFlags(c);
        TaskDialog dialog = new TaskDialog();
        dialog.WindowTitle = TaskDialogString(GetWindowTitle(c));
        dialog.MainInstruction = TaskDialogString(GetMainInstruction(c));
        dialog.ContentText = TaskDialogString(GetContent(c));
        dialog.ExpandedText = TaskDialogString(GetExpandedInformation(c));
        dialog.FooterText = TaskDialogString(*(char**)((nint)c + 84));
        dialog.VerificationText = TaskDialogString(GetVerificationText(c));
        dialog.ExpandedControlText = TaskDialogString(*(char**)((nint)c + 72));
        dialog.CollapsedControlText = TaskDialogString(*(char**)((nint)c + 76));
        if (!IsStringEmpty(TaskDialogText(c, 3)))
        {
            dialog.XamlFile = new string(StringCharAt(TaskDialogText(c, 3), 0U));
            dialog.XamlDictionaryKey = new string(StringCharAt(TaskDialogText(c, 4), 0U));
        }
        // TDF_USE_HICON_MAIN (2) and TDF_USE_HICON_FOOTER (4) say the icon fields hold handles.
        dialog.MainIcon = TaskDialogIconOf(c, GetMainIcon(c), (flags & 2) != 0, out dialog.CustomMainIcon);
        dialog.FooterIcon = TaskDialogIconOf(c, *(char**)((nint)c + 80), (flags & 4) != 0, out dialog.CustomFooterIcon);
        HICON__* windowIcon = *(HICON__**)((nint)c + 192);
        if (windowIcon != null)
        {
            dialog.WindowIcon = Icon.FromHandle((IntPtr)windowIcon);
        }
        AddButtons(c, *(_TASKDIALOG_BUTTON**)((nint)c + 44), (uint)GetButtonCount(c), dialog.Buttons);
        int commonButtons = GetCommonButtons(c);
        for (int bit = 1; bit <= 32; bit <<= 1)
        {
            if ((commonButtons & bit) != 0)
            {
                dialog.Buttons.Add(new TaskDialogButton { ButtonId = CommonButtonToId(c, bit) });
            }
        }
        AddButtons(c, *(_TASKDIALOG_BUTTON**)((nint)c + 56), (uint)(*(int*)((nint)c + 52)), dialog.RadioButtons);
        dialog.DefaultButton = GetDefaultButton(c);
        dialog.DefaultRadioButton = *(int*)((nint)c + 60);
        dialog.Width = (int)GetWidth(c);
        // TDF_VERIFICATION_FLAG_CHECKED (0x100) and TDF_NO_DEFAULT_RADIO_BUTTON (0x4000).
        dialog.VerificationChecked = (flags & 0x100) != 0;
        dialog.NoDefaultRadioButton = (flags & 0x4000) != 0;
        dialog.Callback = TaskDialogCallbackXp;
        dialog.CallbackData = (int)c;
        int result = dialog.Show((IntPtr)hParent);
        if (bVerificationFlagChecked != null)
        {
            *bVerificationFlagChecked = dialog.VerificationChecked;
        }
        if (nRadioButtonResult != null)
        {
            *nRadioButtonResult = dialog.RadioButtonResult;
        }
        return result;
    }

    /// <summary>
    /// The user's callback data (+104, SetCallbackData) is the AdActiveTaskDialog that follows the dialog while
    /// it is up. Null when none was given.
    /// </summary>
    static AdImpActiveTaskDialog* ActiveTaskDialogOf(AdImpTaskDialog* c)
    {
        AdActiveTaskDialog* active = (AdActiveTaskDialog*)*(int*)((nint)c + 104);
        return active == null ? null : *(AdImpActiveTaskDialog**)active;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool OnDialogNotification(AdImpTaskDialog* c, ActiveTaskDialog dlg, TaskDialogCallbackArgs args)
    {
        AdImpActiveTaskDialog* active = ActiveTaskDialogOf(c);
        if (active != null)
        {
            ActiveDialogRootAssign((dm*)((nint)active + 8), args.Notification == TaskDialogNotification.Destroyed ? null : dlg);
        }
        return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool OnDialogNotification(AdImpTaskDialog* c, HWND__* hwnd, uint msg, uint wParam, int lParam)
    {
        AdImpActiveTaskDialog* active = ActiveTaskDialogOf(c);
        if (active != null)
        {
            // 5 is TDN_DESTROYED: the window is gone.
            *(int*)((nint)active + 4) = msg == 5 ? 0 : (int)hwnd;
        }
        return false;
    }

    internal static AdImpActiveTaskDialog* ConstructActiveTaskDialog(AdImpActiveTaskDialog* c, AdActiveTaskDialog* owner)
    {
        *(int*)c = (int)owner;
        *(int*)((nint)c + 4) = 0;
        ActiveDialogRootInit((dm*)((nint)c + 8));
        return c;
    }
}

/// <summary>Handles the verification check box of the managed task dialog.</summary>
internal sealed class AdImpTaskDialogVerificationHandler
{
}
