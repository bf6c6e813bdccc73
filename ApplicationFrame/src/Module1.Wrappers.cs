/*
 * Thin native-style wrappers for task dialogs, a settings dictionary, tooltips, GDI+ image
 * attributes and a web-services sign-in wrapper, all working on raw structures whose first 32-bit
 * word usually holds a pointer or handle. Construct methods allocate an implementation block, run
 * its initialiser, free the block if that throws, and store the result in the outer handle's first
 * word; the forwarding methods read that word back and pass it on. Each Root helper family keeps a
 * GCHandle in a word: Init allocates it, Assign replaces its target, Get and Deref read it, and
 * Free releases it and zeroes the word. The web-services code shares one wrapper instance between
 * static event handlers and keeps a DispatcherTimer in the slot at offset 112. Calls must follow
 * the order Init or Construct, then use, then Free or Destroy.
 */
#pragma warning disable CS0219 // variable assigned but never used
#pragma warning disable CS0168 // variable declared but never used
#pragma warning disable CS0169 // field not used
#pragma warning disable IDE1006 // naming rule

using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Controls;
using System.Windows.Threading;
using Autodesk.Internal.InfoCenter;
using Autodesk.Private.InfoCenter;
using Autodesk.Private.Windows;
using Autodesk.WebServicesUI;

internal unsafe partial class Module1
{
    /// <summary>
    /// Only the first 32-bit word of each operand is compared, and nothing else in the two
    /// structures affects the result.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IteratorNotEqual(std.em* c, std.em* _Right) => *(int*)c != *(int*)_Right;

    internal static AdHideableDialogSettingsDictionary* TaskDialogGetSettingsDictionary() => GetHideableDialogSettingsDictionary();

    internal static int TaskDialogSetDefaultWindowTitle(char* pszTitle) => SetDefaultWindowTitle(pszTitle);

    /// <summary>
    /// This returns 0 when the icon cannot be loaded, without calling SetDefaultWindowIcon.
    /// </summary>
    internal static int TaskDialogSetDefaultWindowIcon(char* lpIconName)
    {
        // With a null instance handle, LoadIconW can load only the system's predefined icons. The
        // overload below passes a module handle so that icons can be loaded from that module's
        // resources.
        HICON__* hIcon = LoadIconW(null, lpIconName);
        return hIcon == null ? 0 : SetDefaultWindowIcon(hIcon);
    }

    internal static int TaskDialogSetDefaultWindowIcon(char* lpIconName, HINSTANCE__* hInstance)
    {
        HICON__* hIcon = LoadIconW(hInstance, lpIconName);
        return hIcon == null ? 0 : SetDefaultWindowIcon(hIcon);
    }

    internal static int TaskDialogSetDefaultWindowIcon(HICON__* hIcon) => SetDefaultWindowIcon(hIcon);

    /// <summary>
    /// The outer handle ends up holding the implementation pointer in its first word, or zero if
    /// allocation failed. The same pointer c is returned so that the call can be chained.
    /// </summary>
    internal static AdTaskDialog* ConstructTaskDialog(AdTaskDialog* c)
    {
        AdImpTaskDialog* adImpTaskDialog = (AdImpTaskDialog*)@new(324U);
        bool flag = false;
        AdImpTaskDialog* intPtr;
        try
        {
            if (adImpTaskDialog != null)
            {
                // The implementation initialiser receives the outer handle as well as the freshly
                // allocated block.
                intPtr = ConstructTaskDialog(adImpTaskDialog, c);
                flag = true;
            }
            else
            {
                // On a null allocation, zero is stored in the handle below. Every forwarding
                // method would then pass a null implementation pointer.
                intPtr = null;
                flag = true;
            }
        }
        finally
        {
            // flag is set only after construction returns, so it is still false here only when ConstructTaskDialog
            // threw. The block is then freed and the exception keeps propagating.
            if (!flag)
            {
                delete(adImpTaskDialog);
            }
        }
        *(int*)c = (int)intPtr;
        return c;
    }

    internal static void DestroyTaskDialog(AdTaskDialog* c)
    {
        AdImpTaskDialog* adImpTaskDialog;
        // A zero first word means the handle was never constructed or was already destroyed.
        // Because the word is zeroed after delete, a second call does nothing.
        if (*(int*)c != 0)
        {
            adImpTaskDialog = *(AdImpTaskDialog**)c;
            // The implementation's teardown must run while its memory is still allocated, so it
            // comes before delete.
            DestroyTaskDialog(adImpTaskDialog);
            delete(adImpTaskDialog);
            *(int*)c = 0;
        }
    }

    /// <summary>
    /// Each forwarder from here on reads the implementation pointer from the handle's first word.
    /// ConstructTaskDialog must have stored a non-null pointer there, and DestroyTaskDialog must
    /// not have run yet.
    /// </summary>
    internal static void SetIndex(AdTaskDialog* c, int index) => SetIndex(*(AdImpTaskDialog**)c, index);

    internal static int SetXamlFile(AdTaskDialog* c, char* pszXamlFile, char* pszDictKey, TASKDIALOG_KEYVALUE* pKeyValues, int nKeyValues) => SetXamlFile(*(AdImpTaskDialog**)c, pszXamlFile, pszDictKey, pKeyValues, nKeyValues);

    internal static int SetFlags(AdTaskDialog* c, int val) => SetFlags(*(AdImpTaskDialog**)c, val);

    internal static int SetExtraText1(AdTaskDialog* c, char* pszVal) => SetExtraText1(*(AdImpTaskDialog**)c, pszVal);

    internal static int SetExtraText2(AdTaskDialog* c, char* pszVal) => SetExtraText2(*(AdImpTaskDialog**)c, pszVal);

    internal static int SetExtraText3(AdTaskDialog* c, char* pszVal) => SetExtraText3(*(AdImpTaskDialog**)c, pszVal);

    /// <summary>
    /// If the icon fails to load, 0 is returned and the dialog's icon is left untouched.
    /// </summary>
    internal static int SetWindowIcon(AdTaskDialog* c, char* lpIconName)
    {
        HICON__* hIcon = LoadIconW(null, lpIconName);
        return hIcon == null ? 0 : SetWindowIcon(*(AdImpTaskDialog**)c, hIcon);
    }

    internal static int SetWindowIcon(AdTaskDialog* c, char* lpIconName, HINSTANCE__* hInstance)
    {
        HICON__* hIcon = LoadIconW(hInstance, lpIconName);
        return hIcon == null ? 0 : SetWindowIcon(*(AdImpTaskDialog**)c, hIcon);
    }

    /// <summary>
    /// Active-dialog forwarders read an AdImpActiveTaskDialog pointer from the first word, filled
    /// in by ConstructActiveTaskDialog.
    /// </summary>
    internal static void EnableActiveButton(AdActiveTaskDialog* c, int buttonId, [MarshalAs(UnmanagedType.U1)] bool enable) => EnableActiveButton(*(AdImpActiveTaskDialog**)c, buttonId, enable);

    internal static int SetExpandedInformation(AdTaskDialog* c, char* pszVal) => SetExpandedInformation(*(AdImpTaskDialog**)c, pszVal);

    internal static int SetFooter(AdTaskDialog* c, char* pszVal) => SetFooter(*(AdImpTaskDialog**)c, pszVal);

    internal static int SetExpandedControlText(AdTaskDialog* c, char* pszVal) => SetExpandedControlText(*(AdImpTaskDialog**)c, pszVal);

    internal static int SetCollapsedControlText(AdTaskDialog* c, char* pszVal) => SetCollapsedControlText(*(AdImpTaskDialog**)c, pszVal);

    internal static int SetRadioButtons(AdTaskDialog* c, _TASKDIALOG_BUTTON* pButtons, int nButtons) => SetRadioButtons(*(AdImpTaskDialog**)c, pButtons, nButtons);

    internal static int SetMainIcon(AdTaskDialog* c, char* val, HINSTANCE__* hInstance) => SetMainIcon(*(AdImpTaskDialog**)c, val, hInstance);

    internal static int SetFooterIcon(AdTaskDialog* c, char* val, HINSTANCE__* hInstance) => SetFooterIcon(*(AdImpTaskDialog**)c, val, hInstance);

    internal static int SetDefaultRadioButton(AdTaskDialog* c, int nId) => SetDefaultRadioButton(*(AdImpTaskDialog**)c, nId);

    internal static int SetCallbackData(AdTaskDialog* c, int pCallbackData) => SetCallbackData(*(AdImpTaskDialog**)c, pCallbackData);

    internal static int SetEnabled(AdTaskDialog* c, int bVerification) => SetEnabled(*(AdImpTaskDialog**)c, bVerification);

    internal static int SetWindowTitle(AdTaskDialog* c, char* pszVal) => SetWindowTitle(*(AdImpTaskDialog**)c, pszVal);

    /// <summary>
    /// The verification and radio-result pointers are passed through unchanged. The two-argument
    /// Show overload further down supplies neither.
    /// </summary>
    internal static int Show(AdTaskDialog* c, HWND__* hParent, bool* bVerificationFlagChecked, int* nRadioButtonResult) => Show(*(AdImpTaskDialog**)c, hParent, bVerificationFlagChecked, nRadioButtonResult);

    internal static char* GetExtraText1(AdTaskDialog* c) => GetExtraText1(*(AdImpTaskDialog**)c);

    internal static int SetWindowIcon(AdTaskDialog* c, HICON__* hIcon) => SetWindowIcon(*(AdImpTaskDialog**)c, hIcon);

    internal static int SetMainInstruction(AdTaskDialog* c, char* pszVal) => SetMainInstruction(*(AdImpTaskDialog**)c, pszVal);

    internal static int SetContent(AdTaskDialog* c, char* pszVal) => SetContent(*(AdImpTaskDialog**)c, pszVal);

    internal static int SetVerificationText(AdTaskDialog* c, char* pszVal) => SetVerificationText(*(AdImpTaskDialog**)c, pszVal);

    internal static int SetCommonButtons(AdTaskDialog* c, int val) => SetCommonButtons(*(AdImpTaskDialog**)c, val);

    internal static int SetButtons(AdTaskDialog* c, _TASKDIALOG_BUTTON* pButtons, int nButtons) => SetButtons(*(AdImpTaskDialog**)c, pButtons, nButtons);

    internal static int SetMainIcon(AdTaskDialog* c, char* val) => SetMainIcon(*(AdImpTaskDialog**)c, val);

    internal static int SetFooterIcon(AdTaskDialog* c, char* val) => SetFooterIcon(*(AdImpTaskDialog**)c, val);

    internal static int SetDefaultButton(AdTaskDialog* c, int nId) => SetDefaultButton(*(AdImpTaskDialog**)c, nId);

    internal static int SetWidth(AdTaskDialog* c, uint nVal) => SetWidth(*(AdImpTaskDialog**)c, nVal);

    internal static int Show(AdTaskDialog* c, HWND__* hParent) => Show(*(AdImpTaskDialog**)c, hParent);

    internal static AdActiveTaskDialog* ConstructActiveTaskDialog(AdActiveTaskDialog* c)
    {
        // This follows the same construct-or-free pattern as ConstructTaskDialog, here for the 12-byte active
        // dialog implementation.
        AdImpActiveTaskDialog* adImpActiveTaskDialog = (AdImpActiveTaskDialog*)@new(12U);
        bool flag = false;
        AdImpActiveTaskDialog* intPtr;
        try
        {
            if (adImpActiveTaskDialog != null)
            {
                intPtr = ConstructActiveTaskDialog(adImpActiveTaskDialog, c);
                flag = true;
            }
            else
            {
                intPtr = null;
                flag = true;
            }
        }
        finally
        {
            // This is reached with flag false only if ConstructActiveTaskDialog threw, so the allocation is not leaked.
            if (!flag)
            {
                delete(adImpActiveTaskDialog);
            }
        }
        *(int*)c = (int)intPtr;
        return c;
    }

    internal static void DestroyActiveTaskDialog(AdActiveTaskDialog* c)
    {
        AdImpActiveTaskDialog* adImpActiveTaskDialog;
        if (*(int*)c != 0)
        {
            adImpActiveTaskDialog = *(AdImpActiveTaskDialog**)c;
            // The GCHandle slot sits at offset 8 of the 12-byte block. It is released before
            // delete, because freeing the block alone would leave the handle allocated.
            ActiveDialogRootFree((dm*)((nint)(nuint)adImpActiveTaskDialog + 8));
            delete(adImpActiveTaskDialog);
            *(int*)c = 0;
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool SetActiveContent(AdActiveTaskDialog* c, char* content) => SetActiveContent(*(AdImpActiveTaskDialog**)c, content);

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool SetActiveMainInstruction(AdActiveTaskDialog* c, char* mainInstruction) => SetActiveMainInstruction(*(AdImpActiveTaskDialog**)c, mainInstruction);

    internal static void ClickActiveVerification(AdActiveTaskDialog* c, [MarshalAs(UnmanagedType.U1)] bool checkedState, [MarshalAs(UnmanagedType.U1)] bool setKeyboardFocusToCheckBox) => ClickActiveVerification(*(AdImpActiveTaskDialog**)c, checkedState, setKeyboardFocusToCheckBox);

    internal static AdHideableDialogSettingsDictionary* ConstructSettingsDictionary(AdHideableDialogSettingsDictionary* c)
    {
        // The dictionary implementation is 4 bytes, a single GCHandle slot initialised by SettingsDictionaryRootInit.
        AdImpHideableDialogSettingsDictionary* adImpDictionary = (AdImpHideableDialogSettingsDictionary*)@new(4U);
        bool flag = false;
        AdImpHideableDialogSettingsDictionary* intPtr;
        try
        {
            if (adImpDictionary != null)
            {
                // The GCHandle slot is initialised before the pointer is published into c, so no
                // caller ever sees an uninitialised slot.
                SettingsDictionaryRootInit((dn*)adImpDictionary);
                intPtr = adImpDictionary;
                flag = true;
            }
            else
            {
                intPtr = null;
                flag = true;
            }
        }
        finally
        {
            // flag stays false only if SettingsDictionaryRootInit threw, for example if the handle could not be
            // allocated.
            if (!flag)
            {
                delete(adImpDictionary);
            }
        }
        *(int*)c = (int)intPtr;
        return c;
    }

    /// <summary>
    /// These dictionary forwarders take the implementation pointer from the first word stored by
    /// ConstructSettingsDictionary.
    /// </summary>
    internal static int GetHideableDialogResult(AdHideableDialogSettingsDictionary* c, char* pszId) => GetHideableDialogResult(*(AdImpHideableDialogSettingsDictionary**)c, pszId);

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool SetHideableDialogResult(AdHideableDialogSettingsDictionary* c, char* pszId, int nResult) => SetHideableDialogResult(*(AdImpHideableDialogSettingsDictionary**)c, pszId, nResult);

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool SetHideableDialogTitle(AdHideableDialogSettingsDictionary* c, char* pszId, char* pszValue) => SetHideableDialogTitle(*(AdImpHideableDialogSettingsDictionary**)c, pszId, pszValue);

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool SetHideableDialogCategory(AdHideableDialogSettingsDictionary* c, char* pszId, char* pszValue) => SetHideableDialogCategory(*(AdImpHideableDialogSettingsDictionary**)c, pszId, pszValue);

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool SetHideableDialogApplication(AdHideableDialogSettingsDictionary* c, char* pszId, char* pszValue) => SetHideableDialogApplication(*(AdImpHideableDialogSettingsDictionary**)c, pszId, pszValue);

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool SetHideableDialogPreview(AdHideableDialogSettingsDictionary* c, char* pszId, char* pszValue) => SetHideableDialogPreview(*(AdImpHideableDialogSettingsDictionary**)c, pszId, pszValue);

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HideableDialogSettingsContains(AdHideableDialogSettingsDictionary* c, char* pszId) => HideableDialogSettingsContains(*(AdImpHideableDialogSettingsDictionary**)c, pszId);

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HideableDialogSettingsAdd(AdHideableDialogSettingsDictionary* c, char* pszId, char* pszTitle, char* pszCategory, char* pszAppName, char* pszPreview) => HideableDialogSettingsAdd(*(AdImpHideableDialogSettingsDictionary**)c, pszId, pszTitle, pszCategory, pszAppName, pszPreview);

    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static dn* SettingsDictionaryRootInit(dn* c)
    {
        // GCHandle.Alloc(null) creates a normal handle with no target. Later Assign calls can set
        // its Target without reallocating, and the handle stays allocated until a matching Free.
        GCHandle gCHandle = GCHandle.Alloc(null);
        *(int*)c = (int)((void*)((IntPtr)gCHandle));
        return c;
    }

    internal static void SetContentProvider(AdToolTip* c, AdToolTipContentProvider* pContentProvider)
    {
        // The word at offset 4 is used as the implementation pointer only when non-zero. Otherwise
        // the provider argument is ignored.
        if (*(int*)((nint)(nuint)c + 4) != 0)
        {
            SetContentProvider((AdImpToolTip*)*(AdWthToolTip**)((nint)(nuint)c + 4), pContentProvider);
        }
    }

    internal static int ToolTipGetToolTipsFlag() => GetToolTipsFlag();

    internal static void ToolTipSetToolTipsFlag(int bToolTipsFlag) => SetToolTipsFlag(bToolTipsFlag);

    internal static uint ToolTipGetDefaultHoverDelay() => GetDefaultHoverDelay();

    internal static void ToolTipSetDefaultHoverDelay(uint nDelay) => SetDefaultHoverDelay(nDelay);

    /// <summary>
    /// -16777216 is 0xFF000000 as a signed int. In GDI+'s ARGB packing that is alpha 255 with red,
    /// green and blue all zero.
    /// </summary>
    internal static Gdiplus.Color* ConstructColor(Gdiplus.Color* c)
    {
        *(int*)c = -16777216;
        return c;
    }

    /// <summary>
    /// The first word, the native attributes pointer, is cleared before GdipCreateImageAttributes
    /// writes into it. The creation status is kept in the second word as the last result.
    /// </summary>
    internal static Gdiplus.ImageAttributes* ConstructImageAttributes(Gdiplus.ImageAttributes* c)
    {
        *(int*)c = 0;
        *(int*)((nint)(nuint)c + 4) = (int)GdipCreateImageAttributes((Gdiplus.GpImageAttributes**)c);
        return c;
    }

    internal static void DestroyImageAttributes(Gdiplus.ImageAttributes* c) => GdipDisposeImageAttributes(*(Gdiplus.GpImageAttributes**)c);

    internal static Gdiplus.Status SetColorKey(Gdiplus.ImageAttributes* c, Gdiplus.Color* colorLow, Gdiplus.Color* colorHigh, Gdiplus.ColorAdjustType type)
    {
        Gdiplus.Status status = default;
        // Both colours are read as their packed 32-bit ARGB words and passed to GDI+ as unsigned
        // values.
        Gdiplus.Status status2 = (Gdiplus.Status)(*(int*)colorHigh);
        Gdiplus.Status status3 = (Gdiplus.Status)(*(int*)colorLow);
        // The argument 1 is GDI+'s enable flag, so the colour key is switched on for the given
        // adjust type.
        Gdiplus.Status status4 = GdipSetImageAttributesColorKeys(*(Gdiplus.GpImageAttributes**)c, type, 1, (uint)status3, (uint)status2);
        // Only a failing status is written to the last-result word at offset 4. A success leaves
        // any earlier error recorded there.
        if (status4 != 0)
        {
            *(int*)((nint)(nuint)c + 4) = (int)status4;
            status = status4;
        }
        else
        {
            status = 0;
        }
        return status;
    }

    internal static Gdiplus.Status SetRemapTable(Gdiplus.ImageAttributes* c, uint mapSize, Gdiplus.ColorMap* map, Gdiplus.ColorAdjustType type)
    {
        Gdiplus.Status status = default;
        // The remap table is enabled (flag 1) with mapSize entries read from map. As with
        // SetColorKey, only a failure updates the stored last result.
        Gdiplus.Status status2 = GdipSetImageAttributesRemapTable(*(Gdiplus.GpImageAttributes**)c, type, 1, mapSize, map);
        if (status2 != 0)
        {
            *(int*)((nint)(nuint)c + 4) = (int)status2;
            status = status2;
        }
        else
        {
            status = 0;
        }
        return status;
    }

    internal static Gdiplus.Status SetWrapMode(Gdiplus.ImageAttributes* c, Gdiplus.WrapMode wrap, Gdiplus.Color* color, int clamp)
    {
        Gdiplus.Status status = default;
        // The border colour is read as its packed ARGB word. The clamp value is handed to GDI+
        // unchanged.
        Gdiplus.Status status2 = (Gdiplus.Status)(*(int*)color);
        Gdiplus.Status status3 = GdipSetImageAttributesWrapMode(*(Gdiplus.GpImageAttributes**)c, wrap, (uint)status2, clamp);
        if (status3 != 0)
        {
            *(int*)((nint)(nuint)c + 4) = (int)status3;
            status = status3;
        }
        else
        {
            status = 0;
        }
        return status;
    }

    internal static Gdiplus.Status RestoreGraphics(Gdiplus.Graphics* c, uint gstate)
    {
        Gdiplus.Status status = default;
        // GDI+ expects gstate to come from an earlier save on the same graphics object. A failing
        // status is recorded at offset 4 as in the attribute wrappers.
        Gdiplus.Status status2 = GdipRestoreGraphics(*(Gdiplus.GpGraphics**)c, gstate);
        if (status2 != 0)
        {
            *(int*)((nint)(nuint)c + 4) = (int)status2;
            status = status2;
        }
        else
        {
            status = 0;
        }
        return status;
    }

    /// <summary>
    /// c is first put into the empty inline state: capacity 7 at offset 20, size 0 at offset 16 and
    /// a terminating zero in the first character. AssignString then copies into a valid string
    /// rather than uninitialised memory. _Right is not cleared here.
    /// </summary>
    internal static std.wstring* MoveConstructString(std.wstring* c, std.wstring* _Right)
    {
        *(int*)((nint)(nuint)c + 20) = 7;
        *(int*)((nint)(nuint)c + 16) = 0;
        *(short*)c = 0;
        AssignString(c, _Right);
        return c;
    }

    /// <summary>
    /// Only the words at offsets 4 and 8 are copied, and c's first word keeps its own value. Both
    /// objects end up holding the same offset-4 word, with nothing it points to duplicated.
    /// </summary>
    internal static AdWthToolTip* AssignToolTip(AdWthToolTip* c, AdWthToolTip* e)
    {
        *(int*)((nint)(nuint)c + 4) = *(int*)((nint)(nuint)e + 4);
        *(int*)((nint)(nuint)c + 8) = *(int*)((nint)(nuint)e + 8);
        return c;
    }

    /// <summary>
    /// An 88-byte block is allocated and initialised, and null is returned if allocation yields
    /// null. The block is deleted only when the initialiser throws.
    /// </summary>
    internal static AdToolTipContentProvider* CreateContentProvider(AdWthToolTip* c)
    {
        AdWthToolTipContentProvider* contentProvider = (AdWthToolTipContentProvider*)@new(88U);
        bool flag = false;
        AdWthToolTipContentProvider* intPtr;
        try
        {
            if (contentProvider != null)
            {
                intPtr = ConstructContentProvider(contentProvider);
                flag = true;
            }
            else
            {
                intPtr = null;
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete(contentProvider);
            }
        }

        return (AdToolTipContentProvider*)intPtr;
    }

    /// <summary>
    /// The three strings live at offsets 4, 32 and 60 of the provider. The arguments 0 and
    /// uint.MaxValue copy the source from its first character through to its end.
    /// </summary>
    internal static void SetContextHelpFile(AdWthToolTipContentProvider* c, std.wstring* strContextHelpFile) => AssignString((std.wstring*)((nint)(nuint)c + 4), strContextHelpFile, 0U, uint.MaxValue);

    internal static void SetContextHelpIdLookupFile(AdWthToolTipContentProvider* c, std.wstring* strContextHelpIdLookupFile) => AssignString((std.wstring*)((nint)(nuint)c + 32), strContextHelpIdLookupFile, 0U, uint.MaxValue);

    internal static void SetContextHelpPrefix(AdWthToolTipContentProvider* c, std.wstring* strContextHelpPrefix) => AssignString((std.wstring*)((nint)(nuint)c + 60), strContextHelpPrefix, 0U, uint.MaxValue);

    internal static std.WStringIterator* StringBegin(std.wstring* c, std.WStringIterator* e)
    {
        // A capacity word at offset 20 of 8 or more means the characters are on the heap, with the
        // buffer pointer in the first word. A smaller capacity means they are stored inline at c.
        // For example, capacity 7 as set by MoveConstructString gives begin equal to c.
        char* value = (8U <= *(uint*)((nint)(nuint)c + 20)) ? *(char**)c : (char*)c;
        *(int*)e = (int)value;
        return e;
    }

    internal static std.WStringIterator* StringEnd(std.wstring* c, std.WStringIterator* e)
    {
        // The end is the begin pointer plus the size word at offset 16, counted in characters. For
        // example, an inline string of size 3 ends 3 chars, or 6 bytes, past c.
        char* value = (8U <= *(uint*)((nint)(nuint)c + 20)) ? (*(char**)c + *(int*)((nint)(nuint)c + 16)) : ((char*)c + *(int*)((nint)(nuint)c + 16));
        *(int*)e = (int)value;
        return e;
    }

    /// <summary>
    /// Only the stored character pointers are compared, so iterators from different strings are
    /// equal if they point at the same address.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool StringIteratorNotEqual(std.WStringIterator* c, std.WStringIterator* _Right) => *(int*)c != *(int*)_Right;

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void ContentSourceRootFree(ev* c)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Free();
        *(int*)c = 0;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static ev* ContentSourceRootAssign(ev* c, ContentSource t)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Target = t;
        return c;
    }

    [SecuritySafeCritical]
    internal static ContentSource ContentSourceRootGet(ev* c)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (ContentSource)gCHandle.Target;
    }

    [SecuritySafeCritical]
    internal static ContentSource ContentSourceRootDeref(ev* c)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (ContentSource)gCHandle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void TextBlockRootFree(ew* c)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Free();
        *(int*)c = 0;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static ew* TextBlockRootAssign(ew* c, TextBlock t)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Target = t;
        return c;
    }

    [SecuritySafeCritical]
    internal static TextBlock TextBlockRootGet(ew* c)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (TextBlock)gCHandle.Target;
    }

    [SecuritySafeCritical]
    internal static TextBlock TextBlockRootDeref(ew* c)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (TextBlock)gCHandle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void StackPanelRootFree(ex* c)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Free();
        *(int*)c = 0;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static ex* StackPanelRootAssign(ex* c, StackPanel t)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Target = t;
        return c;
    }

    [SecuritySafeCritical]
    internal static StackPanel StackPanelRootGet(ex* c)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (StackPanel)gCHandle.Target;
    }

    [SecuritySafeCritical]
    internal static StackPanel StackPanelRootDeref(ex* c)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (StackPanel)gCHandle.Target;
    }

    /// <summary>
    /// Unlike the Init methods, which start with a null target, this allocates the handle with t as
    /// its target right away.
    /// </summary>
    internal static ea* ObjectRootInit(ea* c, object t)
    {
        IntPtr intPtr = (IntPtr)GCHandle.Alloc(t);
        *(int*)c = (int)((void*)((IntPtr)intPtr));
        return c;
    }

    /// <summary>
    /// The pending state is cleared first, then balloon type 0 is shown, and then the reminder
    /// timer is started, subject to the gate inside StartReminderTimer.
    /// </summary>
    internal static void NotifySignedIn(WebServicesWrapper* c)
    {
        ClearSignInPending(c);
        ShowBalloon(c, (WebServicesWrapper.BalloonType)0, 0);
        StartReminderTimer(c);
    }

    /// <summary>
    /// The login button is refreshed before balloon type 1 is shown, so the button reflects the
    /// signed-out state when the balloon appears.
    /// </summary>
    internal static void NotifySignedOut(WebServicesWrapper* c)
    {
        ClearSignInPending(c);
        RefreshLoginButton(c);
        ShowBalloon(c, (WebServicesWrapper.BalloonType)1, 0);
        StartReminderTimer(c);
    }

    internal static void ShowSignInPending(WebServicesWrapper* c)
    {
        // The login button's GCHandle slot is at offset 4 of the wrapper. The animation is played
        // only if a button is set.
        fi* pWrapper = (fi*)((nint)(nuint)c + 4);
        if (LoginButtonRootGet(pWrapper) is not null)
        {
            LoginButtonRootDeref(pWrapper).PlayAnimation((WebServicesAnimationType)1);
        }
        fl* pTimer = (fl*)((nint)(nuint)c + 112);
        // The timer is stopped and its reference dropped, so a later StartReminderTimer creates a fresh one.
        if (ReminderTimerRootGet(pTimer) is not null)
        {
            ReminderTimerRootDeref(pTimer).Stop();
            ReminderTimerRootAssign(pTimer, null);
        }
    }

    internal static void RescheduleReminder(WebServicesWrapper* c) => ScheduleReminder(c);

    internal static void bdh(WebServicesWrapper* c)
    { }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool bdi(WebServicesWrapper* c) => true;

    internal static void OnRuntimeChanged(object sender, EventArgs args)
    {
        // CurrentWebServicesWrapper is the process-wide wrapper instance. It is checked because this handler can run
        // before it is set or after it is cleared.
        if (CurrentWebServicesWrapper != null)
        {
            IWebServicesRuntime* pWRuntime = GetWebServicesRuntime();
            // When the runtime is gone, CurrentWebServicesWrapper is first released through StopWatcher and ReleaseWatcher. RefreshLoginButton is then
            // still called on the same pointer.
            if (CurrentWebServicesWrapper != null && pWRuntime == null)
            {
                StopWatcher(CurrentWebServicesWrapper);
                ReleaseWatcher(CurrentWebServicesWrapper);
            }
            RefreshLoginButton(CurrentWebServicesWrapper);
        }
    }

    internal static void OnBalloonClosed(object sender, BalloonClosedEventArgs e)
    {
        // The native message id is turned into a managed string for the comparison. Only a
        // user-initiated close of that balloon sets the byte at offset 108 and dismisses the
        // reminder.
        if (e.MessageId == new string(kLoginReminderBalloon) && e.IsClosedByUser)
        {
            *(sbyte*)((nint)(nuint)CurrentWebServicesWrapper + 108) = 1;
            DismissReminder(CurrentWebServicesWrapper);
        }
    }

    /// <summary>
    /// The same offset-20 zero check that gates StartReminderTimer applies here. A new Watcher is
    /// built around the wrapper pointer, replaces whatever the slot at offset 88 held, and then
    /// starts watching.
    /// </summary>
    internal static void StartWatcher(WebServicesWrapper* c)
    {
        if (*(int*)((nint)(nuint)c + 20) == 0)
        {
            fj* pWatcher = (fj*)((nint)(nuint)c + 88);
            WatcherRootAssign(pWatcher, new Watcher(c));
            WatcherRootDeref(pWatcher).StartWatching();
        }
    }

    internal static void StartReminderTimer(WebServicesWrapper* c)
    {
        // The timer runs only when the offset-20 field is zero and CanShowReminder agrees.
        if (*(int*)((nint)(nuint)c + 20) == 0 && CanShowReminder(c))
        {
            fl* pTimer = (fl*)((nint)(nuint)c + 112);
            // The timer is created lazily and Tick is subscribed only here, so it is never wired
            // twice to OnReminderTick.
            if (ReminderTimerRootGet(pTimer) is null)
            {
                // The parameterless DispatcherTimer constructor binds to the current thread's
                // Dispatcher, so Tick is raised on the thread that first started the timer.
                ReminderTimerRootAssign(pTimer, new DispatcherTimer());
                ReminderTimerRootDeref(pTimer).Tick += new EventHandler(OnReminderTick);
            }
            // ScheduleReminder runs before Start so the timer's settings are in place for the first tick.
            ScheduleReminder(c);
            ReminderTimerRootDeref(pTimer).Start();
        }
    }

    /// <summary>
    /// Assigning null drops the timer but keeps the GCHandle allocated for reuse. Only
    /// ReminderTimerRootFree releases the handle.
    /// </summary>
    internal static void StopReminderTimer(WebServicesWrapper* c)
    {
        fl* pTimer = (fl*)((nint)(nuint)c + 112);
        if (ReminderTimerRootGet(pTimer) is not null)
        {
            ReminderTimerRootDeref(pTimer).Stop();
            ReminderTimerRootAssign(pTimer, null);
        }
    }

    internal static void CheckReminder(WebServicesWrapper* c)
    {
        // Each tick shows balloon type 2 and stops the timer once IsReminderDue reports it is due. Otherwise
        // ScheduleReminder re-arms the timer for another wait.
        if (IsReminderDue(c))
        {
            ShowBalloon(c, (WebServicesWrapper.BalloonType)2, 0);
            fl* pTimer = (fl*)((nint)(nuint)c + 112);
            if (ReminderTimerRootGet(pTimer) is not null)
            {
                ReminderTimerRootDeref(pTimer).Stop();
                ReminderTimerRootAssign(pTimer, null);
            }
        }
        else
        {
            ScheduleReminder(c);
        }
    }

    /// <summary>
    /// The Tick handler ignores its sender and always acts on the shared CurrentWebServicesWrapper instance.
    /// </summary>
    internal static void OnReminderTick(object sender, EventArgs e) => CheckReminder(CurrentWebServicesWrapper);

    /// <summary>
    /// The reminder balloon is shown without consulting IsReminderDue, and the timer is stopped and
    /// dropped just as in CheckReminder.
    /// </summary>
    internal static void ShowReminderNow(WebServicesWrapper* c)
    {
        ShowBalloon(c, (WebServicesWrapper.BalloonType)2, 0);
        fl* pTimer = (fl*)((nint)(nuint)c + 112);
        if (ReminderTimerRootGet(pTimer) is not null)
        {
            ReminderTimerRootDeref(pTimer).Stop();
            ReminderTimerRootAssign(pTimer, null);
        }
    }

    internal static char* StringCharAt(std.wstring* c, uint _Off)
    {
        // This uses the same inline-or-heap rule as StringBegin. _Off is added without a range check, so
        // callers must keep it no greater than the size.
        char* intPtr = (8U <= *(uint*)((nint)(nuint)c + 20)) ? *(char**)c : (char*)c;
        return intPtr + _Off;
    }

    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static fi* LoginButtonRootInit(fi* c)
    {
        GCHandle gCHandle = GCHandle.Alloc(null);
        *(int*)c = (int)((void*)((IntPtr)gCHandle));
        return c;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void LoginButtonRootFree(fi* c)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Free();
        *(int*)c = 0;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static fi* LoginButtonRootAssign(fi* c, WebServicesLoginButton t)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Target = t;
        return c;
    }

    [SecuritySafeCritical]
    internal static WebServicesLoginButton LoginButtonRootGet(fi* c)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (WebServicesLoginButton)gCHandle.Target;
    }

    [SecuritySafeCritical]
    internal static WebServicesLoginButton LoginButtonRootDeref(fi* c)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (WebServicesLoginButton)gCHandle.Target;
    }

    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static fj* WatcherRootInit(fj* c)
    {
        GCHandle gCHandle = GCHandle.Alloc(null);
        *(int*)c = (int)((void*)((IntPtr)gCHandle));
        return c;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void WatcherRootFree(fj* c)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Free();
        *(int*)c = 0;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static fj* WatcherRootAssign(fj* c, Watcher t)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Target = t;
        return c;
    }

    [SecuritySafeCritical]
    internal static Watcher WatcherRootGet(fj* c)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (Watcher)gCHandle.Target;
    }

    [SecuritySafeCritical]
    internal static Watcher WatcherRootDeref(fj* c)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (Watcher)gCHandle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void ValueTypeRootFree(fk* c)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Free();
        *(int*)c = 0;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static fk* ValueTypeRootAssign(fk* c, ValueType t)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Target = t;
        return c;
    }

    [SecuritySafeCritical]
    internal static ValueType ValueTypeRootGet(fk* c)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (ValueType)gCHandle.Target;
    }

    [SecuritySafeCritical]
    internal static ValueType ValueTypeRootDeref(fk* c)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (ValueType)gCHandle.Target;
    }

    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static fl* ReminderTimerRootInit(fl* c)
    {
        GCHandle gCHandle = GCHandle.Alloc(null);
        *(int*)c = (int)((void*)((IntPtr)gCHandle));
        return c;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void ReminderTimerRootFree(fl* c)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Free();
        *(int*)c = 0;
    }
}
