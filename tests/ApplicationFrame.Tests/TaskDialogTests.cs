using System;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using Autodesk.Windows;
using Xunit;

public unsafe class TaskDialogTests : IDisposable
{
    static TaskDialog shown;

    public TaskDialogTests() => TaskDialog.WhileShown = active => shown = active.Dialog;

    public void Dispose()
    {
        TaskDialog.WhileShown = null;
        TaskDialog.DefaultWindowTitle = null;
        TaskDialog.DefaultWindowIcon = null;
    }

    struct MallInfo { public int A, B, C, D, E, F, G, InUse, I, J; }
    [DllImport("libc.so.6")] static extern MallInfo mallinfo();

    static AdImpTaskDialog* Imp(AdTaskDialog* d) => *(AdImpTaskDialog**)d;
    static int At(AdTaskDialog* d, int offset) => *(int*)((nint)Imp(d) + offset);

    static _TASKDIALOG_BUTTON* Fill(_TASKDIALOG_BUTTON* buttons, char* text, params int[] ids)
    {
        for (int i = 0; i < ids.Length; i++) buttons[i] = new _TASKDIALOG_BUTTON { nButtonID = ids[i], pszButtonText = text };
        return buttons;
    }

    static void BuildFillAndFree()
    {
        AdTaskDialog d;
        Assert.True(Module1.axu(&d) == &d && Imp(&d) != null);
        fixed (char* t = "a text longer than the inline buffer")
        {
            _TASKDIALOG_BUTTON* b = stackalloc _TASKDIALOG_BUTTON[3];
            Fill(b, t, 1, 2, 3);
            for (int again = 0; again < 2; again++)
            {
                Module1.ayo(&d, t); Module1.ayr(&d, t); Module1.ays(&d, t); Module1.aye(&d, t); Module1.ayf(&d, t);
                Module1.ayt(&d, t); Module1.ayg(&d, t); Module1.ayh(&d, t); Module1.axz(&d, t); Module1.aya(&d, t);
                Module1.ayb(&d, t); Module1.axx(&d, t, t, null, 0);
                Module1.ayv(&d, b, 3 - again); Module1.ayi(&d, b, 2 + again);
                Module1.AddButton(Imp(&d), t, 4);
            }
        }
        Module1.axv(&d);
        Assert.Equal(0, *(int*)&d);
        Module1.axv(&d);
    }

    [Fact]
    public void FreeingTheDialogReleasesEveryCloneAndASecondFreeDoesNothing()
    {
        BuildFillAndFree();
        int before = mallinfo().InUse;
        for (int i = 0; i < 10; i++) BuildFillAndFree();
        Assert.Equal(before, mallinfo().InUse);
    }

    [Fact]
    public void SetterWrappersReachTheGettersAndTheShownDialog()
    {
        AdTaskDialog d;
        Module1.axu(&d);
        HICON__* icon = Module1.LoadIconW(null, (char*)32518);
        fixed (char* title = "Title", main = "Main", content = "Content", more = "More", footer = "Footer", check = "Check",
            expand = "Expand", collapse = "Collapse", one = "One", two = "Two", three = "Three", xaml = "Ask.xaml", key = "Ask")
        {
            _TASKDIALOG_BUTTON* b = stackalloc _TASKDIALOG_BUTTON[2], r = stackalloc _TASKDIALOG_BUTTON[2];
            Fill(b, footer, 100, 101);
            Fill(r, check, 200, 201);
            int[] set =
            {
                Module1.ayo(&d, title), Module1.ayr(&d, main), Module1.ays(&d, content), Module1.aye(&d, more),
                Module1.ayf(&d, footer), Module1.ayt(&d, check), Module1.ayg(&d, expand), Module1.ayh(&d, collapse),
                Module1.axz(&d, one), Module1.aya(&d, two), Module1.ayb(&d, three), Module1.axx(&d, xaml, key, null, 0),
                Module1.ayj(&d, (char*)65534), Module1.ayk(&d, (char*)65533), Module1.ayc(&d, icon), Module1.axy(&d, 0x100),
                Module1.ayn(&d, 1), Module1.ayu(&d, 8), Module1.ayv(&d, b, 2), Module1.ayi(&d, r, 2), Module1.ayw(&d, 101),
                Module1.ayl(&d, 201), Module1.ayx(&d, 300), Module1.aym(&d, 1234),
            };
            Module1.axw(&d, 5);
            Assert.All(set, result => Assert.Equal(1, result));
            Assert.True(Module1.GetWindowTitle(Imp(&d)) != title);
        }
        AdImpTaskDialog* imp = Imp(&d);
        Assert.Equal(new[] { "Title", "Main", "Content", "More", "Check", "One" }, new[] { new string(Module1.GetWindowTitle(imp)),
            new string(Module1.GetMainInstruction(imp)), new string(Module1.GetContent(imp)), new string(Module1.GetExpandedInformation(imp)),
            new string(Module1.GetVerificationText(imp)), new string(Module1.ayq(&d)) });
        Assert.Equal(new[] { 0x100, 8, 2, 101, 300, 65534, 1, 5, 1234 }, new[] { Module1.GetFlags(imp), Module1.GetCommonButtons(imp),
            Module1.GetButtonCount(imp), Module1.GetDefaultButton(imp), (int)Module1.GetWidth(imp), (int)Module1.GetMainIcon(imp),
            At(&d, 280), At(&d, 316), At(&d, 104) });
        Module1.aym(&d, 0);
        bool verified;
        int radio;
        Assert.Equal(101, Module1.ayp(&d, null, &verified, &radio));
        Module1.axv(&d);
        Assert.Equal((true, 201, 300), (verified, radio, shown.Width));
        Assert.Equal(new[] { "Title", "Main", "Content", "More", "Footer", "Check", "Expand", "Collapse", "Ask.xaml", "Ask" },
            new[] { shown.WindowTitle, shown.MainInstruction, shown.ContentText, shown.ExpandedText, shown.FooterText,
            shown.VerificationText, shown.ExpandedControlText, shown.CollapsedControlText, shown.XamlFile, shown.XamlDictionaryKey });
        Assert.Equal((TaskDialogIcon.Error, TaskDialogIcon.Information, (IntPtr)icon), (shown.MainIcon, shown.FooterIcon, shown.WindowIcon.Handle));
        Assert.Equal(new[] { 100, 101, 2 }, shown.Buttons.Select(x => x.ButtonId));
        Assert.Equal(new[] { "Footer", "Footer", null }, shown.Buttons.Select(x => x.ButtonText));
        Assert.Equal(new[] { 200, 201 }, shown.RadioButtons.Select(x => x.ButtonId));
    }

    [Fact]
    public void ShowInBothFormsAnswersWithTheDefaultChoiceAndCallbacksWithoutADialogDoNothing()
    {
        AdTaskDialog d;
        Module1.axu(&d);
        Module1.ayu(&d, 2 | 4);
        Module1.ayw(&d, 7);
        Assert.Equal(7, Module1.ayp(&d, (HWND__*)0x1234));
        Assert.Equal((IntPtr)0x1234, shown.Owner);
        Assert.Equal(new[] { 6, 7 }, shown.Buttons.Select(x => x.ButtonId));
        Assert.Empty(shown.RadioButtons);
        Assert.Equal(7, Module1.ayp(&d, null, null, null));
        Module1.axv(&d);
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
        Module1.axu(&d);
        Module1.ayu(&d, commonButton);
        Assert.Equal(id, Module1.ayp(&d, null));
        Module1.axv(&d);
    }

    [Theory]
    [InlineData(65533, TaskDialogIcon.Information)]
    [InlineData(65535, TaskDialogIcon.Warning)]
    [InlineData(65534, TaskDialogIcon.Error)]
    [InlineData(65532, TaskDialogIcon.Shield)]
    public void ShowTurnsEachStockIconIdIntoItsIcon(int id, TaskDialogIcon icon)
    {
        AdTaskDialog d;
        Module1.axu(&d);
        Module1.ayj(&d, (char*)id);
        Module1.ayk(&d, (char*)id);
        Module1.ayp(&d, null);
        Module1.axv(&d);
        Assert.Equal((icon, icon), (shown.MainIcon, shown.FooterIcon));
        Assert.True(Module1.GetIcon(icon) == (char*)id && Module1.GetIcon(TaskDialogIcon.None) == null);
    }

    [Fact]
    public void IconsShareOneInstanceThatANullOneKeepsAndAWindowIconThatDoesNotLoadIsNotSet()
    {
        AdTaskDialog d;
        Module1.axu(&d);
        HINSTANCE__* first = (HINSTANCE__*)0x10000, second = (HINSTANCE__*)0x20000;
        HICON__* main = Module1.RegisterIcon(first, "#7", SystemIcons.Question), footer = Module1.LoadIconW(null, (char*)32515);
        Module1.RegisterIcon(second, "Named", SystemIcons.WinLogo);
        Module1.ayj(&d, (char*)7, first);
        Module1.ayk(&d, (char*)footer, null);
        fixed (char* name = "Named", missing = "Missing")
            Assert.Equal((1, 1, 0, 0), (Module1.ayc(&d, name, second), Module1.ayc(&d, (char*)32516), Module1.ayc(&d, missing), Module1.ayc(&d, name, first)));
        Assert.Equal(((int)first, (int)Module1.LoadIconW(null, (char*)32516)), (At(&d, 12), At(&d, 192)));
        Module1.axy(&d, 4);
        Module1.ayp(&d, null);
        Assert.Equal(((IntPtr)main, (IntPtr)footer), (shown.CustomMainIcon.Handle, shown.CustomFooterIcon.Handle));
        Module1.ayk(&d, (char*)7, second);
        Module1.ayj(&d, (char*)7);
        Assert.Equal((int)second, At(&d, 12));
        Module1.axv(&d);
    }

    [Fact]
    public void ButtonsKeepClonedTextsAndAddButtonAppendsAfterThem()
    {
        AdTaskDialog d;
        Module1.axu(&d);
        char[] text = "Save\0".ToCharArray();
        _TASKDIALOG_BUTTON* b = stackalloc _TASKDIALOG_BUTTON[2];
        fixed (char* t = text, added = "Added")
        {
            Module1.ayv(&d, Fill(b, t, 10, 11), 2);
            Module1.ayv(&d, Fill(b, null, 12), 1);
            Module1.AddButton(Imp(&d), t, 13);
            Module1.AddButton(Imp(&d), added, 14);
        }
        text[0] = 'X';
        Module1.ayp(&d, null);
        Module1.axv(&d);
        Assert.Equal(new[] { 12, 13, 14 }, shown.Buttons.Select(x => x.ButtonId));
        Assert.Equal(new[] { "", "Save", "Added" }, shown.Buttons.Select(x => x.ButtonText));
    }

    [Fact]
    public void ANonzeroCancelButtonAlsoAllowsCancellationAndZeroLeavesTheFlag()
    {
        AdTaskDialog d;
        Module1.axu(&d);
        Module1.axy(&d, 0x100);
        Module1.SetCancelButton(Imp(&d), 2);
        Assert.Equal((2, 0x108), (Module1.GetCancelButton(Imp(&d)), Module1.GetFlags(Imp(&d))));
        Module1.SetCancelButton(Imp(&d), 0);
        Assert.Equal((0, 0x108), (Module1.GetCancelButton(Imp(&d)), Module1.GetFlags(Imp(&d))));
        Module1.axv(&d);
    }

    [Fact]
    public void DefaultWindowTitleAndIconReachADialogWithoutItsOwn()
    {
        fixed (char* title = "Viewer", missing = "Missing")
        {
            Assert.Equal(1, Module1.axs(title));
            Assert.Equal(1, Module1.axt((char*)32516));
            Assert.Equal((0, 0), (Module1.axt(missing), Module1.axt(title, (HINSTANCE__*)0x30000)));
        }
        AdTaskDialog d;
        Module1.axu(&d);
        Module1.ayp(&d, null);
        Module1.axv(&d);
        Assert.Equal(("Viewer", (IntPtr)Module1.LoadIconW(null, (char*)32516)), (shown.WindowTitle, shown.WindowIcon.Handle));
    }

    [Fact]
    public void ActiveDialogChangesReachTheShownDialogWhileItIsUp()
    {
        AdActiveTaskDialog slot;
        AdActiveTaskDialog* active = &slot;
        Module1.ayz(active);
        AdTaskDialog d;
        Module1.axu(&d);
        fixed (char* text = "Old") Module1.ays(&d, text);
        Module1.ayu(&d, 1 | 8);
        Module1.aym(&d, (int)active);
        bool[] changed = new bool[2];
        TaskDialog.WhileShown = dialog =>
        {
            shown = dialog.Dialog;
            fixed (char* content = "New", main = "Main")
            {
                changed[0] = Module1.azb(active, content);
                changed[1] = Module1.azc(active, main);
            }
            Module1.ayd(active, 1, false);
            Module1.azd(active, true, false);
        };
        bool verified;
        Assert.Equal(2, Module1.ayp(&d, null, &verified, null));
        Module1.axv(&d);
        Assert.Equal((true, true, true, "New", "Main"), (changed[0], changed[1], verified, shown.ContentText, shown.MainInstruction));
        Assert.Null(Module1.ActiveDialogRootGet((dm*)((nint)(*(AdImpActiveTaskDialog**)active) + 8)));
        Module1.aza(active);
        Assert.Equal(0, *(int*)active);
        Module1.aza(active);
    }

    [Fact]
    public void ActiveDialogWithAWindowSendsItsChangesAsMessagesUntilTheWindowIsGone()
    {
        AdActiveTaskDialog active;
        Module1.ayz(&active);
        AdTaskDialog d;
        Module1.axu(&d);
        Module1.aym(&d, (int)&active);
        HWND__* hwnd = (HWND__*)0x5670;
        Module1.StandInWindow window = Module1.RegisterWindow(hwnd);
        window.Procedure = (message, wParam, lParam) => 1;
        var callback = (delegate*<HWND__*, uint, uint, int, int, int>)At(&d, 88);
        Assert.Equal(0, callback(hwnd, 0, 0, 0, At(&d, 92)));
        fixed (char* content = "New", main = "Main")
        {
            Assert.True(Module1.azb(&active, content));
            Assert.Equal((1132u, 0u, (int)content), (window.LastMessage, window.LastWParam, window.LastLParam));
            Assert.True(Module1.azc(&active, main));
            Assert.Equal((1132u, 3u, (int)main), (window.LastMessage, window.LastWParam, window.LastLParam));
        }
        Module1.ayd(&active, 6, true);
        Assert.Equal((1135u, 6u, 1), (window.LastMessage, window.LastWParam, window.LastLParam));
        Module1.azd(&active, true, false);
        Assert.Equal((1137u, 1u, 0), (window.LastMessage, window.LastWParam, window.LastLParam));
        Assert.Equal(0, callback(hwnd, 5, 0, 0, At(&d, 92)));
        Assert.Equal(0, *(int*)((nint)(*(AdImpActiveTaskDialog**)&active) + 4));
        Module1.axv(&d);
        Module1.aza(&active);
    }
}
