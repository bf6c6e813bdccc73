/*
 * Tests the task dialog wrapper. AdTaskDialog holds a pointer to an AdImpTaskDialog, the setters
 * store strings and button arrays in it, and Show turns it into a managed TaskDialog that the
 * static TaskDialog.WhileShown hook captures. Each test builds a dialog with ConstructTaskDialog
 * and frees it with DestroyTaskDialog, and fields with no getter are read by raw offset through
 * At. The active-dialog tests link an AdActiveTaskDialog through the callback data so changes made
 * while Show runs reach the dialog. Once a window handle is recorded, those changes go out as
 * window messages instead.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using Autodesk.Windows;
using Xunit;

public unsafe class TaskDialogTests : IDisposable
{
    static TaskDialog shown;

    /// <summary>
    /// The hook runs during Show and keeps the dialog it builds, so assertions can inspect it after
    /// Show returns.
    /// </summary>
    public TaskDialogTests() => TaskDialog.WhileShown = active => shown = active.Dialog;

    public void Dispose()
    {
        // Clears the static hook and defaults, so a default title or icon set by one test does not
        // reach the next.
        TaskDialog.WhileShown = null;
        TaskDialog.DefaultWindowTitle = null;
        TaskDialog.DefaultWindowIcon = null;
    }

    /// <summary>
    /// Mirrors the glibc mallinfo struct. Only the eighth int, the bytes currently allocated, is
    /// read, and it serves as a leak check.
    /// </summary>
    struct MallInfo { public int A, B, C, D, E, F, G, InUse, I, J; }
    [DllImport("libc.so.6")] static extern MallInfo mallinfo();

    /// <summary>
    /// The first pointer in AdTaskDialog points to its implementation. At reads an int at a byte
    /// offset into that implementation.
    /// </summary>
    static AdImpTaskDialog* Imp(AdTaskDialog* d) => *(AdImpTaskDialog**)d;
    static int At(AdTaskDialog* d, int offset) => *(int*)((nint)Imp(d) + offset);

    /// <summary>
    /// Every entry gets the same text pointer, so the texts differ afterwards only if the dialog
    /// copies them.
    /// </summary>
    static _TASKDIALOG_BUTTON* Fill(_TASKDIALOG_BUTTON* buttons, char* text, params int[] ids)
    {
        for (int i = 0; i < ids.Length; i++) buttons[i] = new _TASKDIALOG_BUTTON { nButtonID = ids[i], pszButtonText = text };
        return buttons;
    }

    static void BuildFillAndFree()
    {
        AdTaskDialog d;
        Assert.True(Module1.ConstructTaskDialog(&d) == &d && Imp(&d) != null);
        fixed (char* t = "a text longer than the inline buffer")
        {
            _TASKDIALOG_BUTTON* b = stackalloc _TASKDIALOG_BUTTON[3];
            Fill(b, t, 1, 2, 3);
            // Two passes make each setter replace a copy it already owns. The counts change
            // between passes (buttons 3 then 2, radio buttons 2 then 3), so the array replacement
            // runs with a different length.
            for (int again = 0; again < 2; again++)
            {
                Module1.SetWindowTitle(&d, t); Module1.SetMainInstruction(&d, t); Module1.SetContent(&d, t); Module1.SetExpandedInformation(&d, t); Module1.SetFooter(&d, t);
                Module1.SetVerificationText(&d, t); Module1.SetExpandedControlText(&d, t); Module1.SetCollapsedControlText(&d, t); Module1.SetExtraText1(&d, t); Module1.SetExtraText2(&d, t);
                Module1.SetExtraText3(&d, t); Module1.SetXamlFile(&d, t, t, null, 0);
                Module1.SetButtons(&d, b, 3 - again); Module1.SetRadioButtons(&d, b, 2 + again);
                Module1.AddButton(Imp(&d), t, 4);
            }
        }
        // Destroy zeroes the implementation pointer, so the second call finds nothing to free.
        Module1.DestroyTaskDialog(&d);
        Assert.Equal(0, *(int*)&d);
        Module1.DestroyTaskDialog(&d);
    }

    [Fact]
    public void FreeingTheDialogReleasesEveryCloneAndASecondFreeDoesNothing()
    {
        // One warm-up run before sampling keeps one-time allocations out of the comparison. The
        // ten runs after it must leave the bytes in use unchanged.
        BuildFillAndFree();
        int before = mallinfo().InUse;
        for (int i = 0; i < 10; i++) BuildFillAndFree();
        Assert.Equal(before, mallinfo().InUse);
    }

    [Fact]
    public void SetterWrappersReachTheGettersAndTheShownDialog()
    {
        AdTaskDialog d;
        Module1.ConstructTaskDialog(&d);
        HICON__* icon = Module1.LoadIconW(null, (char*)32518);
        fixed (char* title = "Title", main = "Main", content = "Content", more = "More", footer = "Footer", check = "Check",
            expand = "Expand", collapse = "Collapse", one = "One", two = "Two", three = "Three", xaml = "Ask.xaml", key = "Ask")
        {
            _TASKDIALOG_BUTTON* b = stackalloc _TASKDIALOG_BUTTON[2], r = stackalloc _TASKDIALOG_BUTTON[2];
            Fill(b, footer, 100, 101);
            Fill(r, check, 200, 201);
            // Each setter returns 1 on success, and the results are gathered into one array for a
            // single check.
            int[] set =
            {
                Module1.SetWindowTitle(&d, title), Module1.SetMainInstruction(&d, main), Module1.SetContent(&d, content), Module1.SetExpandedInformation(&d, more),
                Module1.SetFooter(&d, footer), Module1.SetVerificationText(&d, check), Module1.SetExpandedControlText(&d, expand), Module1.SetCollapsedControlText(&d, collapse),
                Module1.SetExtraText1(&d, one), Module1.SetExtraText2(&d, two), Module1.SetExtraText3(&d, three), Module1.SetXamlFile(&d, xaml, key, null, 0),
                Module1.SetMainIcon(&d, (char*)65534), Module1.SetFooterIcon(&d, (char*)65533), Module1.SetWindowIcon(&d, icon), Module1.SetFlags(&d, 0x100),
                Module1.SetEnabled(&d, 1), Module1.SetCommonButtons(&d, 8), Module1.SetButtons(&d, b, 2), Module1.SetRadioButtons(&d, r, 2), Module1.SetDefaultButton(&d, 101),
                Module1.SetDefaultRadioButton(&d, 201), Module1.SetWidth(&d, 300), Module1.SetCallbackData(&d, 1234),
            };
            Module1.SetIndex(&d, 5);
            Assert.All(set, result => Assert.Equal(1, result));
            // The getter returns an address different from the source, so the title was copied
            // rather than referenced.
            Assert.True(Module1.GetWindowTitle(Imp(&d)) != title);
        }
        AdImpTaskDialog* imp = Imp(&d);
        Assert.Equal(new[] { "Title", "Main", "Content", "More", "Check", "One" }, new[] { new string(Module1.GetWindowTitle(imp)),
            new string(Module1.GetMainInstruction(imp)), new string(Module1.GetContent(imp)), new string(Module1.GetExpandedInformation(imp)),
            new string(Module1.GetVerificationText(imp)), new string(Module1.GetExtraText1(&d)) });
        // The raw reads at 280, 316 and 104 come back as 1, 5 and 1234, the values given to
        // SetEnabled, SetIndex and SetCallbackData.
        Assert.Equal(new[] { 0x100, 8, 2, 101, 300, 65534, 1, 5, 1234 }, new[] { Module1.GetFlags(imp), Module1.GetCommonButtons(imp),
            Module1.GetButtonCount(imp), Module1.GetDefaultButton(imp), (int)Module1.GetWidth(imp), (int)Module1.GetMainIcon(imp),
            At(&d, 280), At(&d, 316), At(&d, 104) });
        // The active-dialog tests put an AdActiveTaskDialog address in this slot, so it is reset
        // to 0 before Show.
        Module1.SetCallbackData(&d, 0);
        bool verified;
        int radio;
        // With nobody answering, Show returns the default button 101, reports verification as
        // checked and picks the default radio button 201.
        Assert.Equal(101, Module1.Show(&d, null, &verified, &radio));
        Module1.DestroyTaskDialog(&d);
        Assert.Equal((true, 201, 300), (verified, radio, shown.Width));
        Assert.Equal(new[] { "Title", "Main", "Content", "More", "Footer", "Check", "Expand", "Collapse", "Ask.xaml", "Ask" },
            new[] { shown.WindowTitle, shown.MainInstruction, shown.ContentText, shown.ExpandedText, shown.FooterText,
            shown.VerificationText, shown.ExpandedControlText, shown.CollapsedControlText, shown.XamlFile, shown.XamlDictionaryKey });
        Assert.Equal((TaskDialogIcon.Error, TaskDialogIcon.Information, (IntPtr)icon), (shown.MainIcon, shown.FooterIcon, shown.WindowIcon.Handle));
        // Custom buttons come first and then the common button: common button 8 becomes id 2 with
        // no text, matching the mapping in the theory below.
        Assert.Equal(new[] { 100, 101, 2 }, shown.Buttons.Select(x => x.ButtonId));
        Assert.Equal(new[] { "Footer", "Footer", null }, shown.Buttons.Select(x => x.ButtonText));
        Assert.Equal(new[] { 200, 201 }, shown.RadioButtons.Select(x => x.ButtonId));
    }

    [Fact]
    public void ShowInBothFormsAnswersWithTheDefaultChoiceAndCallbacksWithoutADialogDoNothing()
    {
        AdTaskDialog d;
        Module1.ConstructTaskDialog(&d);
        Module1.SetCommonButtons(&d, 2 | 4);
        Module1.SetDefaultButton(&d, 7);
        // Common buttons 2|4 become ids 6 and 7, and the default 7 is returned. The owner handle
        // reaches the dialog as given.
        Assert.Equal(7, Module1.Show(&d, (HWND__*)0x1234));
        Assert.Equal((IntPtr)0x1234, shown.Owner);
        Assert.Equal(new[] { 6, 7 }, shown.Buttons.Select(x => x.ButtonId));
        Assert.Empty(shown.RadioButtons);
        // The four-argument form accepts null out pointers and gives the same answer.
        Assert.Equal(7, Module1.Show(&d, null, null, null));
        Module1.DestroyTaskDialog(&d);
        // Neither callback does anything without a dialog: the XP one returns false and the Vista
        // one returns -2147467261.
        Assert.False(Module1.TaskDialogCallbackXp(null, new TaskDialogCallbackArgs(TaskDialogNotification.Created), 0));
        Assert.Equal(-2147467261, Module1.TaskDialogCallbackVista(null, 0, 0, 0, 0));
    }

    [Theory]
    [InlineData(1, 1)]
    [InlineData(2, 6)]
    [InlineData(4, 7)]
    [InlineData(8, 2)]
    [InlineData(16, 4)]
    [InlineData(32, 8)]
    public void ShowTurnsEachCommonButtonIntoItsId(int commonButton, int id)
    {
        AdTaskDialog d;
        Module1.ConstructTaskDialog(&d);
        Module1.SetCommonButtons(&d, commonButton);
        Assert.Equal(id, Module1.Show(&d, null));
        Module1.DestroyTaskDialog(&d);
    }

    [Theory]
    [InlineData(65533, TaskDialogIcon.Information)]
    [InlineData(65535, TaskDialogIcon.Warning)]
    [InlineData(65534, TaskDialogIcon.Error)]
    [InlineData(65532, TaskDialogIcon.Shield)]
    public void ShowTurnsEachStockIconIdIntoItsIcon(int id, TaskDialogIcon icon)
    {
        AdTaskDialog d;
        Module1.ConstructTaskDialog(&d);
        Module1.SetMainIcon(&d, (char*)id);
        Module1.SetFooterIcon(&d, (char*)id);
        Module1.Show(&d, null);
        Module1.DestroyTaskDialog(&d);
        Assert.Equal((icon, icon), (shown.MainIcon, shown.FooterIcon));
        Assert.True(Module1.GetIcon(icon) == (char*)id && Module1.GetIcon(TaskDialogIcon.None) == null);
    }

    [Fact]
    public void IconsShareOneInstanceThatANullOneKeepsAndAWindowIconThatDoesNotLoadIsNotSet()
    {
        AdTaskDialog d;
        Module1.ConstructTaskDialog(&d);
        // Icons registered under these two instance values are looked up by resource name or
        // "#id".
        HINSTANCE__* first = (HINSTANCE__*)0x10000, second = (HINSTANCE__*)0x20000;
        HICON__* main = Module1.RegisterIcon(first, "#7", SystemIcons.Question), footer = Module1.LoadIconW(null, (char*)32515);
        Module1.RegisterIcon(second, "Named", SystemIcons.WinLogo);
        Module1.SetMainIcon(&d, (char*)7, first);
        Module1.SetFooterIcon(&d, (char*)footer, null);
        fixed (char* name = "Named", missing = "Missing")
            Assert.Equal((1, 1, 0, 0), (Module1.SetWindowIcon(&d, name, second), Module1.SetWindowIcon(&d, (char*)32516), Module1.SetWindowIcon(&d, missing), Module1.SetWindowIcon(&d, name, first)));
        // Offset 12 keeps the instance from SetMainIcon, because the footer call with a null
        // instance left it alone.
        Assert.Equal(((int)first, (int)Module1.LoadIconW(null, (char*)32516)), (At(&d, 12), At(&d, 192)));
        // With flag 4 set, Show hands the loaded handles over as CustomMainIcon and
        // CustomFooterIcon.
        Module1.SetFlags(&d, 4);
        Module1.Show(&d, null);
        Assert.Equal(((IntPtr)main, (IntPtr)footer), (shown.CustomMainIcon.Handle, shown.CustomFooterIcon.Handle));
        // A non-null instance from either icon setter replaces the shared one, and the next
        // main-icon call without an instance keeps it.
        Module1.SetFooterIcon(&d, (char*)7, second);
        Module1.SetMainIcon(&d, (char*)7);
        Assert.Equal((int)second, At(&d, 12));
        Module1.DestroyTaskDialog(&d);
    }

    [Fact]
    public void ButtonsKeepClonedTextsAndAddButtonAppendsAfterThem()
    {
        AdTaskDialog d;
        Module1.ConstructTaskDialog(&d);
        // A mutable char array changed after the calls shows whether the dialog kept its own
        // copies.
        char[] text = "Save\0".ToCharArray();
        _TASKDIALOG_BUTTON* b = stackalloc _TASKDIALOG_BUTTON[2];
        fixed (char* t = text, added = "Added")
        {
            Module1.SetButtons(&d, Fill(b, t, 10, 11), 2);
            // A second SetButtons replaces the first list, and AddButton appends after it. A null
            // button text is shown as an empty string.
            Module1.SetButtons(&d, Fill(b, null, 12), 1);
            Module1.AddButton(Imp(&d), t, 13);
            Module1.AddButton(Imp(&d), added, 14);
        }
        text[0] = 'X';
        Module1.Show(&d, null);
        Module1.DestroyTaskDialog(&d);
        Assert.Equal(new[] { 12, 13, 14 }, shown.Buttons.Select(x => x.ButtonId));
        Assert.Equal(new[] { "", "Save", "Added" }, shown.Buttons.Select(x => x.ButtonText));
    }

    [Fact]
    public void ANonzeroCancelButtonAlsoAllowsCancellationAndZeroLeavesTheFlag()
    {
        AdTaskDialog d;
        Module1.ConstructTaskDialog(&d);
        Module1.SetFlags(&d, 0x100);
        // A nonzero cancel button also sets flag 8, turning 0x100 into 0x108. Setting 0 clears the
        // id but leaves the flag.
        Module1.SetCancelButton(Imp(&d), 2);
        Assert.Equal((2, 0x108), (Module1.GetCancelButton(Imp(&d)), Module1.GetFlags(Imp(&d))));
        Module1.SetCancelButton(Imp(&d), 0);
        Assert.Equal((0, 0x108), (Module1.GetCancelButton(Imp(&d)), Module1.GetFlags(Imp(&d))));
        Module1.DestroyTaskDialog(&d);
    }

    [Fact]
    public void DefaultWindowTitleAndIconReachADialogWithoutItsOwn()
    {
        fixed (char* title = "Viewer", missing = "Missing")
        {
            // The defaults reach dialogs that have no title or icon of their own. An unknown name,
            // or a name under an unregistered instance, returns 0 and keeps the earlier icon.
            Assert.Equal(1, Module1.TaskDialogSetDefaultWindowTitle(title));
            Assert.Equal(1, Module1.TaskDialogSetDefaultWindowIcon((char*)32516));
            Assert.Equal((0, 0), (Module1.TaskDialogSetDefaultWindowIcon(missing), Module1.TaskDialogSetDefaultWindowIcon(title, (HINSTANCE__*)0x30000)));
        }
        AdTaskDialog d;
        Module1.ConstructTaskDialog(&d);
        Module1.Show(&d, null);
        Module1.DestroyTaskDialog(&d);
        Assert.Equal(("Viewer", (IntPtr)Module1.LoadIconW(null, (char*)32516)), (shown.WindowTitle, shown.WindowIcon.Handle));
    }

    [Fact]
    public void ActiveDialogChangesReachTheShownDialogWhileItIsUp()
    {
        AdActiveTaskDialog slot;
        AdActiveTaskDialog* active = &slot;
        Module1.ConstructActiveTaskDialog(active);
        AdTaskDialog d;
        Module1.ConstructTaskDialog(&d);
        fixed (char* text = "Old") Module1.SetContent(&d, text);
        Module1.SetCommonButtons(&d, 1 | 8);
        // Passing the active dialog's address as callback data links it to this dialog while Show
        // runs.
        Module1.SetCallbackData(&d, (int)active);
        bool[] changed = new bool[2];
        TaskDialog.WhileShown = dialog =>
        {
            shown = dialog.Dialog;
            fixed (char* content = "New", main = "Main")
            {
                changed[0] = Module1.SetActiveContent(active, content);
                changed[1] = Module1.SetActiveMainInstruction(active, main);
            }
            Module1.EnableActiveButton(active, 1, false);
            // ClickActiveVerification(true, ...) is what makes Show report verification as
            // checked.
            Module1.ClickActiveVerification(active, true, false);
        };
        bool verified;
        Assert.Equal(2, Module1.Show(&d, null, &verified, null));
        Module1.DestroyTaskDialog(&d);
        Assert.Equal((true, true, true, "New", "Main"), (changed[0], changed[1], verified, shown.ContentText, shown.MainInstruction));
        // After Show, the handle at offset 8 of the active implementation resolves to null, so no
        // managed dialog is held.
        Assert.Null(Module1.ActiveDialogRootGet((dm*)((nint)(*(AdImpActiveTaskDialog**)active) + 8)));
        Module1.DestroyActiveTaskDialog(active);
        // Destroy zeroes the implementation pointer, so the repeat call finds nothing to free.
        Assert.Equal(0, *(int*)active);
        Module1.DestroyActiveTaskDialog(active);
    }

    [Fact]
    public void ActiveDialogWithAWindowSendsItsChangesAsMessagesUntilTheWindowIsGone()
    {
        AdActiveTaskDialog active;
        Module1.ConstructActiveTaskDialog(&active);
        AdTaskDialog d;
        Module1.ConstructTaskDialog(&d);
        Module1.SetCallbackData(&d, (int)&active);
        HWND__* hwnd = (HWND__*)0x5670;
        // The registered handle records the last message sent to it, and its procedure answers 1
        // so that each send counts as handled.
        Module1.StandInWindow window = Module1.RegisterWindow(hwnd);
        window.Procedure = (message, wParam, lParam) => 1;
        // The dialog's callback and its data sit at offsets 88 and 92. Calling it with message 0
        // gives the active dialog this window, so later changes go out as messages.
        var callback = (delegate*<HWND__*, uint, uint, int, int, int>)At(&d, 88);
        Assert.Equal(0, callback(hwnd, 0, 0, 0, At(&d, 92)));
        fixed (char* content = "New", main = "Main")
        {
            Assert.True(Module1.SetActiveContent(&active, content));
            // lParam carries the text pointer itself, and wParam picks the element: 0 for content,
            // 3 for the main instruction.
            Assert.Equal((1132u, 0u, (int)content), (window.LastMessage, window.LastWParam, window.LastLParam));
            Assert.True(Module1.SetActiveMainInstruction(&active, main));
            Assert.Equal((1132u, 3u, (int)main), (window.LastMessage, window.LastWParam, window.LastLParam));
        }
        Module1.EnableActiveButton(&active, 6, true);
        // Enabling button 6 sends the id in wParam and 1 in lParam. The checked verification click
        // then sends 1 and 0.
        Assert.Equal((1135u, 6u, 1), (window.LastMessage, window.LastWParam, window.LastLParam));
        Module1.ClickActiveVerification(&active, true, false);
        Assert.Equal((1137u, 1u, 0), (window.LastMessage, window.LastWParam, window.LastLParam));
        // Message 5 clears the recorded window, so offset 4 of the active implementation reads 0
        // again.
        Assert.Equal(0, callback(hwnd, 5, 0, 0, At(&d, 92)));
        Assert.Equal(0, *(int*)((nint)(*(AdImpActiveTaskDialog**)&active) + 4));
        Module1.DestroyTaskDialog(&d);
        Module1.DestroyActiveTaskDialog(&active);
    }
}
