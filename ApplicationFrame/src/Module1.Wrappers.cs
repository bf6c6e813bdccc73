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
    /// Iterators are compared by the address stored in their first word.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool axp(std.em* c, std.em* _Right) => *(int*)c != *(int*)_Right;

    internal static AdHideableDialogSettingsDictionary* axr() => GetHideableDialogSettingsDictionary();

    internal static int axs(char* pszTitle) => SetDefaultWindowTitle(pszTitle);

    /// <summary>
    /// This returns 0 when the icon cannot be loaded, without calling SetDefaultWindowIcon.
    /// </summary>
    internal static int axt(char* lpIconName)
    {
        HICON__* hIcon = LoadIconW(null, lpIconName);
        return hIcon == null ? 0 : SetDefaultWindowIcon(hIcon);
    }

    internal static int axt(char* lpIconName, HINSTANCE__* hInstance)
    {
        HICON__* hIcon = LoadIconW(hInstance, lpIconName);
        return hIcon == null ? 0 : SetDefaultWindowIcon(hIcon);
    }

    internal static int axt(HICON__* hIcon) => SetDefaultWindowIcon(hIcon);

    internal static AdTaskDialog* axu(AdTaskDialog* c)
    {
        // The raw block is allocated before construction so it can be released if the constructor
        // throws. If @new returns null, the wrapper's slot is set to null instead.
        AdImpTaskDialog* adImpTaskDialog = (AdImpTaskDialog*)@new(324U);
        bool flag = false;
        AdImpTaskDialog* intPtr;
        try
        {
            if (adImpTaskDialog != null)
            {
                intPtr = aou(adImpTaskDialog, c);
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
            // flag is set only after construction returns, so it is still false here only when aou
            // threw. The block is then freed and the exception keeps propagating.
            if (!flag)
            {
                delete(adImpTaskDialog);
            }
        }
        *(int*)c = (int)intPtr;
        return c;
    }

    internal static void axv(AdTaskDialog* c)
    {
        AdImpTaskDialog* adImpTaskDialog;
        // A zero slot means nothing is owned, so repeated or out-of-order destruction is a no-op.
        if (*(int*)c != 0)
        {
            adImpTaskDialog = *(AdImpTaskDialog**)c;
            // The implementation is torn down before its memory is released. The slot is then
            // zeroed so no dangling pointer remains.
            aov(adImpTaskDialog);
            delete(adImpTaskDialog);
            *(int*)c = 0;
        }
    }

    internal static void axw(AdTaskDialog* c, int index) => SetIndex(*(AdImpTaskDialog**)c, index);

    internal static int axx(AdTaskDialog* c, char* pszXamlFile, char* pszDictKey, TASKDIALOG_KEYVALUE* pKeyValues, int nKeyValues) => aoy(*(AdImpTaskDialog**)c, pszXamlFile, pszDictKey, pKeyValues, nKeyValues);

    internal static int axy(AdTaskDialog* c, int val) => SetFlags(*(AdImpTaskDialog**)c, val);

    internal static int axz(AdTaskDialog* c, char* pszVal) => apc(*(AdImpTaskDialog**)c, pszVal);

    internal static int aya(AdTaskDialog* c, char* pszVal) => apd(*(AdImpTaskDialog**)c, pszVal);

    internal static int ayb(AdTaskDialog* c, char* pszVal) => ape(*(AdImpTaskDialog**)c, pszVal);

    /// <summary>
    /// This returns 0 if the icon fails to load, so the dialog keeps its previous icon.
    /// </summary>
    internal static int ayc(AdTaskDialog* c, char* lpIconName)
    {
        HICON__* hIcon = LoadIconW(null, lpIconName);
        return hIcon == null ? 0 : SetWindowIcon(*(AdImpTaskDialog**)c, hIcon);
    }

    internal static int ayc(AdTaskDialog* c, char* lpIconName, HINSTANCE__* hInstance)
    {
        HICON__* hIcon = LoadIconW(hInstance, lpIconName);
        return hIcon == null ? 0 : SetWindowIcon(*(AdImpTaskDialog**)c, hIcon);
    }

    internal static void ayd(AdActiveTaskDialog* c, int buttonId, [MarshalAs(UnmanagedType.U1)] bool enable) => EnableActiveButton(*(AdImpActiveTaskDialog**)c, buttonId, enable);

    internal static int aye(AdTaskDialog* c, char* pszVal) => SetExpandedInformation(*(AdImpTaskDialog**)c, pszVal);

    internal static int ayf(AdTaskDialog* c, char* pszVal) => SetFooter(*(AdImpTaskDialog**)c, pszVal);

    internal static int ayg(AdTaskDialog* c, char* pszVal) => SetExpandedControlText(*(AdImpTaskDialog**)c, pszVal);

    internal static int ayh(AdTaskDialog* c, char* pszVal) => SetCollapsedControlText(*(AdImpTaskDialog**)c, pszVal);

    internal static int ayi(AdTaskDialog* c, _TASKDIALOG_BUTTON* pButtons, int nButtons) => SetRadioButtons(*(AdImpTaskDialog**)c, pButtons, nButtons);

    internal static int ayj(AdTaskDialog* c, char* val, HINSTANCE__* hInstance) => SetMainIcon(*(AdImpTaskDialog**)c, val, hInstance);

    internal static int ayk(AdTaskDialog* c, char* val, HINSTANCE__* hInstance) => SetFooterIcon(*(AdImpTaskDialog**)c, val, hInstance);

    internal static int ayl(AdTaskDialog* c, int nId) => SetDefaultRadioButton(*(AdImpTaskDialog**)c, nId);

    internal static int aym(AdTaskDialog* c, int pCallbackData) => SetCallbackData(*(AdImpTaskDialog**)c, pCallbackData);

    internal static int ayn(AdTaskDialog* c, int bVerification) => SetEnabled(*(AdImpTaskDialog**)c, bVerification);

    internal static int ayo(AdTaskDialog* c, char* pszVal) => SetWindowTitle(*(AdImpTaskDialog**)c, pszVal);

    internal static int ayp(AdTaskDialog* c, HWND__* hParent, bool* bVerificationFlagChecked, int* nRadioButtonResult) => Show(*(AdImpTaskDialog**)c, hParent, bVerificationFlagChecked, nRadioButtonResult);

    internal static char* ayq(AdTaskDialog* c) => aqt(*(AdImpTaskDialog**)c);

    internal static int ayc(AdTaskDialog* c, HICON__* hIcon) => SetWindowIcon(*(AdImpTaskDialog**)c, hIcon);

    internal static int ayr(AdTaskDialog* c, char* pszVal) => SetMainInstruction(*(AdImpTaskDialog**)c, pszVal);

    internal static int ays(AdTaskDialog* c, char* pszVal) => SetContent(*(AdImpTaskDialog**)c, pszVal);

    internal static int ayt(AdTaskDialog* c, char* pszVal) => SetVerificationText(*(AdImpTaskDialog**)c, pszVal);

    internal static int ayu(AdTaskDialog* c, int val) => SetCommonButtons(*(AdImpTaskDialog**)c, val);

    internal static int ayv(AdTaskDialog* c, _TASKDIALOG_BUTTON* pButtons, int nButtons) => SetButtons(*(AdImpTaskDialog**)c, pButtons, nButtons);

    internal static int ayj(AdTaskDialog* c, char* val) => SetMainIcon(*(AdImpTaskDialog**)c, val);

    internal static int ayk(AdTaskDialog* c, char* val) => SetFooterIcon(*(AdImpTaskDialog**)c, val);

    internal static int ayw(AdTaskDialog* c, int nId) => SetDefaultButton(*(AdImpTaskDialog**)c, nId);

    internal static int ayx(AdTaskDialog* c, uint nVal) => SetWidth(*(AdImpTaskDialog**)c, nVal);

    internal static int ayp(AdTaskDialog* c, HWND__* hParent) => aqn(*(AdImpTaskDialog**)c, hParent);

    internal static AdActiveTaskDialog* ayz(AdActiveTaskDialog* c)
    {
        // This follows the same construct-or-free pattern as axu, here for the 12-byte active
        // dialog implementation.
        AdImpActiveTaskDialog* adImpActiveTaskDialog = (AdImpActiveTaskDialog*)@new(12U);
        bool flag = false;
        AdImpActiveTaskDialog* intPtr;
        try
        {
            if (adImpActiveTaskDialog != null)
            {
                intPtr = aqv(adImpActiveTaskDialog, c);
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
            // This is reached with flag false only if aqv threw, so the allocation is not leaked.
            if (!flag)
            {
                delete(adImpActiveTaskDialog);
            }
        }
        *(int*)c = (int)intPtr;
        return c;
    }

    internal static void aza(AdActiveTaskDialog* c)
    {
        AdImpActiveTaskDialog* adImpActiveTaskDialog;
        if (*(int*)c != 0)
        {
            adImpActiveTaskDialog = *(AdImpActiveTaskDialog**)c;
            // Only the member at offset 8 is destroyed explicitly before the block is freed. The
            // earlier bytes are released without further teardown.
            ActiveDialogRootFree((dm*)((nint)(nuint)adImpActiveTaskDialog + 8));
            delete(adImpActiveTaskDialog);
            *(int*)c = 0;
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool azb(AdActiveTaskDialog* c, char* content) => SetActiveContent(*(AdImpActiveTaskDialog**)c, content);

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool azc(AdActiveTaskDialog* c, char* mainInstruction) => SetActiveMainInstruction(*(AdImpActiveTaskDialog**)c, mainInstruction);

    internal static void azd(AdActiveTaskDialog* c, [MarshalAs(UnmanagedType.U1)] bool checkedState, [MarshalAs(UnmanagedType.U1)] bool setKeyboardFocusToCheckBox) => ClickActiveVerification(*(AdImpActiveTaskDialog**)c, checkedState, setKeyboardFocusToCheckBox);

    internal static AdHideableDialogSettingsDictionary* aze(AdHideableDialogSettingsDictionary* c)
    {
        // The dictionary implementation is 4 bytes, a single GCHandle slot initialised by azn.
        AdImpHideableDialogSettingsDictionary* adImpDictionary = (AdImpHideableDialogSettingsDictionary*)@new(4U);
        bool flag = false;
        AdImpHideableDialogSettingsDictionary* intPtr;
        try
        {
            if (adImpDictionary != null)
            {
                azn((dn*)adImpDictionary);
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
            // flag stays false only if azn threw, for example if the handle could not be
            // allocated.
            if (!flag)
            {
                delete(adImpDictionary);
            }
        }
        *(int*)c = (int)intPtr;
        return c;
    }

    internal static int azf(AdHideableDialogSettingsDictionary* c, char* pszId) => GetHideableDialogResult(*(AdImpHideableDialogSettingsDictionary**)c, pszId);

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool azg(AdHideableDialogSettingsDictionary* c, char* pszId, int nResult) => SetHideableDialogResult(*(AdImpHideableDialogSettingsDictionary**)c, pszId, nResult);

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool azh(AdHideableDialogSettingsDictionary* c, char* pszId, char* pszValue) => SetHideableDialogTitle(*(AdImpHideableDialogSettingsDictionary**)c, pszId, pszValue);

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool azi(AdHideableDialogSettingsDictionary* c, char* pszId, char* pszValue) => SetHideableDialogCategory(*(AdImpHideableDialogSettingsDictionary**)c, pszId, pszValue);

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool azj(AdHideableDialogSettingsDictionary* c, char* pszId, char* pszValue) => SetHideableDialogApplication(*(AdImpHideableDialogSettingsDictionary**)c, pszId, pszValue);

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool azk(AdHideableDialogSettingsDictionary* c, char* pszId, char* pszValue) => SetHideableDialogPreview(*(AdImpHideableDialogSettingsDictionary**)c, pszId, pszValue);

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool azl(AdHideableDialogSettingsDictionary* c, char* pszId) => HideableDialogSettingsContains(*(AdImpHideableDialogSettingsDictionary**)c, pszId);

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool azm(AdHideableDialogSettingsDictionary* c, char* pszId, char* pszTitle, char* pszCategory, char* pszAppName, char* pszPreview) => HideableDialogSettingsAdd(*(AdImpHideableDialogSettingsDictionary**)c, pszId, pszTitle, pszCategory, pszAppName, pszPreview);

    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static dn* azn(dn* c)
    {
        // The handle is allocated with a null target so the slot is valid at once. The managed
        // object is attached later through the Target setter. The handle must be freed exactly
        // once, or it leaks.
        GCHandle gCHandle = GCHandle.Alloc(null);
        *(int*)c = (int)((void*)((IntPtr)gCHandle));
        return c;
    }

    internal static void baq(AdToolTip* c, AdToolTipContentProvider* pContentProvider)
    {
        // The native tooltip at offset 4 may be absent. In that case the content provider is
        // ignored rather than forwarded.
        if (*(int*)((nint)(nuint)c + 4) != 0)
        {
            SetContentProvider((AdImpToolTip*)*(AdWthToolTip**)((nint)(nuint)c + 4), pContentProvider);
        }
    }

    internal static int bar() => GetToolTipsFlag();

    internal static void bas(int bToolTipsFlag) => SetToolTipsFlag(bToolTipsFlag);

    internal static uint bat() => GetDefaultHoverDelay();

    internal static void bau(uint nDelay) => SetDefaultHoverDelay(nDelay);

    internal static Gdiplus.Color* acc(Gdiplus.Color* c)
    {
        *(int*)c = -16777216;
        return c;
    }

    internal static Gdiplus.ImageAttributes* bav(Gdiplus.ImageAttributes* c)
    {
        *(int*)c = 0;
        *(int*)((nint)(nuint)c + 4) = (int)GdipCreateImageAttributes((Gdiplus.GpImageAttributes**)c);
        return c;
    }

    internal static void baw(Gdiplus.ImageAttributes* c) => GdipDisposeImageAttributes(*(Gdiplus.GpImageAttributes**)c);

    internal static Gdiplus.Status bax(Gdiplus.ImageAttributes* c, Gdiplus.Color* colorLow, Gdiplus.Color* colorHigh, Gdiplus.ColorAdjustType type)
    {
        Gdiplus.Status status = default;
        Gdiplus.Status status2 = (Gdiplus.Status)(*(int*)colorHigh);
        Gdiplus.Status status3 = (Gdiplus.Status)(*(int*)colorLow);
        // 1 enables the colour key. Both bounds are passed as packed ARGB values, and pixels
        // between them become transparent.
        Gdiplus.Status status4 = GdipSetImageAttributesColorKeys(*(Gdiplus.GpImageAttributes**)c, type, 1, (uint)status3, (uint)status2);
        // Only a failure overwrites the last result at offset 4. A success leaves an earlier error
        // in place and still returns Ok.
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

    internal static Gdiplus.Status bay(Gdiplus.ImageAttributes* c, uint mapSize, Gdiplus.ColorMap* map, Gdiplus.ColorAdjustType type)
    {
        Gdiplus.Status status = default;
        // 1 enables the remap. mapSize must not exceed the number of entries in map.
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

    internal static Gdiplus.Status baz(Gdiplus.ImageAttributes* c, Gdiplus.WrapMode wrap, Gdiplus.Color* color, int clamp)
    {
        Gdiplus.Status status = default;
        Gdiplus.Status status2 = (Gdiplus.Status)(*(int*)color);
        // The border colour is passed as packed ARGB. clamp is forwarded unchanged.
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

    internal static Gdiplus.Status bbe(Gdiplus.Graphics* c, uint gstate)
    {
        Gdiplus.Status status = default;
        // gstate must come from an earlier save on the same Graphics. A failure is recorded as the
        // last result, as with the image attributes.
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

    internal static std.an* bjj(std.an* c, std.an* _Right)
    {
        *(int*)((nint)(nuint)c + 20) = 7;
        *(int*)((nint)(nuint)c + 16) = 0;
        *(short*)c = 0;
        abq(c, _Right);
        return c;
    }

    internal static AdWthToolTip* bbh(AdWthToolTip* c, AdWthToolTip* e)
    {
        *(int*)((nint)(nuint)c + 4) = *(int*)((nint)(nuint)e + 4);
        *(int*)((nint)(nuint)c + 8) = *(int*)((nint)(nuint)e + 8);
        return c;
    }

    internal static AdToolTipContentProvider* bbq(AdWthToolTip* c)
    {
        // The provider is 88 bytes. Its help-file, lookup-file and prefix strings sit at offsets
        // 4, 32 and 60.
        AdWthToolTipContentProvider* contentProvider = (AdWthToolTipContentProvider*)@new(88U);
        bool flag = false;
        AdWthToolTipContentProvider* intPtr;
        try
        {
            if (contentProvider != null)
            {
                intPtr = bbr(contentProvider);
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

        // This returns null if allocation failed. Callers own the returned provider.
        return (AdToolTipContentProvider*)intPtr;
    }

    /// <summary>
    /// Offset 0 with length uint.MaxValue copies the whole source string.
    /// </summary>
    internal static void bby(AdWthToolTipContentProvider* c, std.an* strContextHelpFile) => abq((std.an*)((nint)(nuint)c + 4), strContextHelpFile, 0U, uint.MaxValue);

    internal static void bbz(AdWthToolTipContentProvider* c, std.an* strContextHelpIdLookupFile) => abq((std.an*)((nint)(nuint)c + 32), strContextHelpIdLookupFile, 0U, uint.MaxValue);

    internal static void bca(AdWthToolTipContentProvider* c, std.an* strContextHelpPrefix) => abq((std.an*)((nint)(nuint)c + 60), strContextHelpPrefix, 0U, uint.MaxValue);

    internal static std.eu* bcf(std.an* c, std.eu* e)
    {
        // A capacity of 8 or more means the characters live in a heap buffer whose pointer is
        // stored in the first word. Below that they are stored inline, up to 7 characters plus the
        // terminator.
        char* value = (8U <= *(uint*)((nint)(nuint)c + 20)) ? *(char**)c : (char*)c;
        *(int*)e = (int)value;
        return e;
    }

    internal static std.eu* bcg(std.an* c, std.eu* e)
    {
        // The end iterator is the data start plus the size at offset 16. For example, 5 characters
        // inline gives the object address plus 5 chars.
        char* value = (8U <= *(uint*)((nint)(nuint)c + 20)) ? (*(char**)c + *(int*)((nint)(nuint)c + 16)) : ((char*)c + *(int*)((nint)(nuint)c + 16));
        *(int*)e = (int)value;
        return e;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool bch(std.eu* c, std.eu* _Right) => *(int*)c != *(int*)_Right;

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void bci(ev* c)
    {
        // The slot must hold a live handle from Alloc. Freeing it twice, or after the slot was
        // zeroed, is invalid.
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Free();
        *(int*)c = 0;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static ev* bcj(ev* c, ContentSource t)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        // Replacing the target keeps the same handle, so the slot value never changes after
        // allocation.
        gCHandle.Target = t;
        return c;
    }

    [SecuritySafeCritical]
    internal static ContentSource bck(ev* c)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (ContentSource)gCHandle.Target;
    }

    [SecuritySafeCritical]
    internal static ContentSource bcl(ev* c)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (ContentSource)gCHandle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void bcm(ew* c)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Free();
        *(int*)c = 0;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static ew* bcn(ew* c, TextBlock t)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Target = t;
        return c;
    }

    [SecuritySafeCritical]
    internal static TextBlock bco(ew* c)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (TextBlock)gCHandle.Target;
    }

    [SecuritySafeCritical]
    internal static TextBlock bcp(ew* c)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (TextBlock)gCHandle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void bcq(ex* c)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Free();
        *(int*)c = 0;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static ex* bcr(ex* c, StackPanel t)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Target = t;
        return c;
    }

    [SecuritySafeCritical]
    internal static StackPanel bcs(ex* c)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (StackPanel)gCHandle.Target;
    }

    [SecuritySafeCritical]
    internal static StackPanel bct(ex* c)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (StackPanel)gCHandle.Target;
    }

    internal static ea* bcu(ea* c, object t)
    {
        // This handle is allocated directly with a target and stored in the slot. The owner must
        // free it.
        IntPtr intPtr = (IntPtr)GCHandle.Alloc(t);
        *(int*)c = (int)((void*)((IntPtr)intPtr));
        return c;
    }

    internal static void bdd(WebServicesWrapper* c)
    {
        // After a successful sign-in, the pending state is cleared and balloon type 0 is shown.
        // The reminder timer is then re-armed.
        bcy(c);
        bdc(c, (WebServicesWrapper.BalloonType)0, 0);
        bea(c);
    }

    internal static void bde(WebServicesWrapper* c)
    {
        bcy(c);
        bcz(c);
        // On sign-out, the balloon type 1 notice is shown, then the reminder timer is restarted.
        bdc(c, (WebServicesWrapper.BalloonType)1, 0);
        bea(c);
    }

    internal static void bdf(WebServicesWrapper* c)
    {
        fi* pWrapper = (fi*)((nint)(nuint)c + 4);
        // The button handle may still have a null target, so the animation plays only once a
        // button is attached.
        if (bek(pWrapper) is not null)
        {
            bel(pWrapper).PlayAnimation((WebServicesAnimationType)1);
        }
        fl* pTimer = (fl*)((nint)(nuint)c + 112);
        // The timer is stopped and its reference dropped, so a later bea creates a fresh one.
        if (bey(pTimer) is not null)
        {
            bez(pTimer).Stop();
            bex(pTimer, null);
        }
    }

    internal static void bdg(WebServicesWrapper* c) => bec(c);

    internal static void bdh(WebServicesWrapper* c)
    { }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool bdi(WebServicesWrapper* c) => true;

    internal static void bdl(object sender, EventArgs args)
    {
        // yg is the process-wide wrapper instance. It is checked because this handler can run
        // before it is set or after it is cleared.
        if (yg != null)
        {
            IWebServicesRuntime* pWRuntime = bip();
            // When the runtime is gone, yg is first released through bin and bdm. bcz is then
            // still called on the same pointer.
            if (yg != null && pWRuntime == null)
            {
                bin(yg);
                bdm(yg);
            }
            bcz(yg);
        }
    }

    internal static void bdo(object sender, BalloonClosedEventArgs e)
    {
        // Only a reminder balloon that the user closed sets the flag at offset 108. Balloons
        // closed by timeout or by code do not count.
        if (e.MessageId == new string(kLoginReminderBalloon) && e.IsClosedByUser)
        {
            *(sbyte*)((nint)(nuint)yg + 108) = 1;
            bdr(yg);
        }
    }

    internal static void bdp(WebServicesWrapper* c)
    {
        // The watcher is started only while the field at offset 20 is zero, the same condition
        // that gates the reminder timer.
        if (*(int*)((nint)(nuint)c + 20) == 0)
        {
            fj* pWatcher = (fj*)((nint)(nuint)c + 88);
            beo(pWatcher, new Watcher(c));
            beq(pWatcher).StartWatching();
        }
    }

    internal static void bea(WebServicesWrapper* c)
    {
        // The timer runs only when the offset-20 field is zero and bdt agrees.
        if (*(int*)((nint)(nuint)c + 20) == 0 && bdt(c))
        {
            fl* pTimer = (fl*)((nint)(nuint)c + 112);
            // The timer is created lazily and Tick is subscribed only here, so it is never wired
            // twice to bee.
            if (bey(pTimer) is null)
            {
                bex(pTimer, new DispatcherTimer());
                bez(pTimer).Tick += new EventHandler(bee);
            }
            // bec runs before Start so the timer's settings are in place for the first tick.
            bec(c);
            bez(pTimer).Start();
        }
    }

    internal static void beb(WebServicesWrapper* c)
    {
        fl* pTimer = (fl*)((nint)(nuint)c + 112);
        if (bey(pTimer) is not null)
        {
            bez(pTimer).Stop();
            bex(pTimer, null);
        }
    }

    internal static void bed(WebServicesWrapper* c)
    {
        // Each tick shows balloon type 2 and stops the timer once bdu reports it is due. Otherwise
        // bec re-arms the timer for another wait.
        if (bdu(c))
        {
            bdc(c, (WebServicesWrapper.BalloonType)2, 0);
            fl* pTimer = (fl*)((nint)(nuint)c + 112);
            if (bey(pTimer) is not null)
            {
                bez(pTimer).Stop();
                bex(pTimer, null);
            }
        }
        else
        {
            bec(c);
        }
    }

    /// <summary>
    /// The Tick handler ignores its sender and always acts on the shared yg instance.
    /// </summary>
    internal static void bee(object sender, EventArgs e) => bed(yg);

    internal static void bef(WebServicesWrapper* c)
    {
        // This shows the reminder immediately and stops the timer, so no further scheduled
        // reminder follows.
        bdc(c, (WebServicesWrapper.BalloonType)2, 0);
        fl* pTimer = (fl*)((nint)(nuint)c + 112);
        if (bey(pTimer) is not null)
        {
            bez(pTimer).Stop();
            bex(pTimer, null);
        }
    }

    internal static char* beg(std.an* c, uint _Off)
    {
        // This uses the same inline-or-heap rule as bcf. _Off is added without a range check, so
        // callers must keep it no greater than the size.
        char* intPtr = (8U <= *(uint*)((nint)(nuint)c + 20)) ? *(char**)c : (char*)c;
        return intPtr + _Off;
    }

    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static fi* beh(fi* c)
    {
        GCHandle gCHandle = GCHandle.Alloc(null);
        *(int*)c = (int)((void*)((IntPtr)gCHandle));
        return c;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void bei(fi* c)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Free();
        *(int*)c = 0;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static fi* bej(fi* c, WebServicesLoginButton t)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Target = t;
        return c;
    }

    [SecuritySafeCritical]
    internal static WebServicesLoginButton bek(fi* c)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (WebServicesLoginButton)gCHandle.Target;
    }

    [SecuritySafeCritical]
    internal static WebServicesLoginButton bel(fi* c)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (WebServicesLoginButton)gCHandle.Target;
    }

    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static fj* bem(fj* c)
    {
        GCHandle gCHandle = GCHandle.Alloc(null);
        *(int*)c = (int)((void*)((IntPtr)gCHandle));
        return c;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void ben(fj* c)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Free();
        *(int*)c = 0;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static fj* beo(fj* c, Watcher t)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Target = t;
        return c;
    }

    [SecuritySafeCritical]
    internal static Watcher bep(fj* c)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (Watcher)gCHandle.Target;
    }

    [SecuritySafeCritical]
    internal static Watcher beq(fj* c)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (Watcher)gCHandle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void ber(fk* c)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Free();
        *(int*)c = 0;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static fk* bes(fk* c, ValueType t)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Target = t;
        return c;
    }

    [SecuritySafeCritical]
    internal static ValueType bet(fk* c)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (ValueType)gCHandle.Target;
    }

    [SecuritySafeCritical]
    internal static ValueType beu(fk* c)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (ValueType)gCHandle.Target;
    }

    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static fl* bev(fl* c)
    {
        GCHandle gCHandle = GCHandle.Alloc(null);
        *(int*)c = (int)((void*)((IntPtr)gCHandle));
        return c;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void bew(fl* c)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        gCHandle.Free();
        *(int*)c = 0;
    }
}
