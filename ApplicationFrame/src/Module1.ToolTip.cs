/*
 * Connects native tooltip, task dialog and message box objects to managed objects. Native structs
 * keep 32-bit GCHandle values in their fields, and the Init, Assign, Get, Deref and Free helpers
 * turn those values back into the managed tooltip, timer, dialog or settings dictionary. Init must
 * run before Assign or Get, and Free zeroes the slot. The tooltip entry points read the handle
 * stored 24 bytes into the native tooltip. The Show calls create the managed tooltip on demand,
 * while the other calls do nothing when it is absent. The remaining helpers walk and free a native
 * tree of tip entries holding wide strings, and convert strings, button masks, bit counts and
 * colors.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;
using Autodesk.Internal.Windows;
using Autodesk.Windows;
using std;

internal partial class Module1
{
    /// <summary>
    /// Looks up the id in the dictionary reached through the handle at self. A null pszId becomes
    /// an empty string, so the lookup then checks the empty key.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HideableDialogSettingsContains(AdImpHideableDialogSettingsDictionary* self, char* pszId)
    {
        string     str;
        str = new string(pszId);
        // The stored object is treated as a Dictionary<string, HideableDialogSettings>, so the
        // test goes by key and does not scan the values.
        return ((System.Collections.Generic.Dictionary<string, HideableDialogSettings>) SettingsDictionaryRootGet((dn*) self)).ContainsKey(str);
    }

    /// <summary>
    /// Adds one setting built from the native strings. Returns false and adds nothing when the id
    /// is null or empty, and true after the Add call.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HideableDialogSettingsAdd(AdImpHideableDialogSettingsDictionary* self, char* pszId, char* pszTitle, char* pszCategory, char* pszAppName, char* pszPreview)
    {
        HideableDialogSettings hideableDialogSetting;
        // A first 16-bit unit of zero is the empty-string test used for every argument here.
        if (pszId == null || *(short*)pszId == 0)
        {
            return false;
        }
        else
        {
            hideableDialogSetting = new HideableDialogSettings();
            hideableDialogSetting.Id = new string(pszId);
            // Each optional field is copied only when its pointer is non-null and its string is
            // non-empty; otherwise the property keeps whatever HideableDialogSettings starts with.
            if (pszTitle != null && *(short*)pszTitle != 0)
            {
                hideableDialogSetting.Title = new string(pszTitle);
            }
            if (pszCategory != null && *(short*)pszCategory != 0)
            {
                hideableDialogSetting.Category = new string(pszCategory);
            }
            if (pszAppName != null && *(short*)pszAppName != 0)
            {
                hideableDialogSetting.Application = new string(pszAppName);
            }
            if (pszPreview != null && *(short*)pszPreview != 0)
            {
                hideableDialogSetting.Preview = new string(pszPreview);
            }
            // Whatever happens on a duplicate id is decided by the dictionary's Add, not in this
            // method.
            SettingsDictionaryRootGet((dn*) self).Add(hideableDialogSetting);
            return true;
        }
    }

    /// <summary>
    /// Maps the four handled TaskDialogIcon values to fixed integer ids carried in a char pointer.
    /// These ids are not string addresses and are never dereferenced here. Any other value gives
    /// null.
    /// </summary>
    internal static unsafe char* GetIcon(TaskDialogIcon val)
    {
        char* pWStr4;
        if (val == TaskDialogIcon.Information)
        {
            return (char*) 65533;
        }
        else if (val == TaskDialogIcon.Warning)
        {
            return (char*) 65535;
        }
        else if (val == TaskDialogIcon.Error)
        {
            return (char*) 65534;
        }
        else if (val != TaskDialogIcon.Shield)
        {
            pWStr4 = null;
        }
        else
        {
            pWStr4 = (char*) 65532;
        }
        return pWStr4;
    }

    /// <summary>
    /// Loads an icon by name or integer id through LoadIconW. Returns null when the load fails, and
    /// otherwise wraps the returned handle with Icon.FromHandle.
    /// </summary>
    internal static unsafe System.Drawing.Icon GetIconFromResource(char* val, HINSTANCE__* hInstance)
    {
        System.Drawing.Icon     icon;
        HICON__*     hICONPtr = LoadIconW(hInstance, val);
        if (hICONPtr == null)
        {
            return null;
        }
        else
        {
            icon = System.Drawing.Icon.FromHandle((IntPtr)(void*)hICONPtr);
        }
        return icon;
    }

    /// <summary>
    /// Forwards dlg and args to OnDialogNotification for the native dialog whose address travels in
    /// obj.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TaskDialogCallbackXp(ActiveTaskDialog dlg, TaskDialogCallbackArgs args, object obj)
    {
        AdImpTaskDialog*    pUserObj;
        int result;
        // obj carries the native dialog pointer as a boxed 32-bit int. A zero pointer returns
        // false without calling OnDialogNotification.
        pUserObj = (AdImpTaskDialog*) (int) obj;
        if (pUserObj == null)
        {
            return false;
        }
        else
        {
            result = OnDialogNotification(pUserObj, dlg, args) ? 1 : 0;
        }
        return result != 0;
    }

    /// <summary>
    /// Same forwarding in the shape of a Win32 callback, with lpRefData holding the native dialog
    /// address as a 32-bit int.
    /// </summary>
    internal static unsafe int TaskDialogCallbackVista(HWND__* hwnd, uint msg, uint wParam, int lParam, int lpRefData)
    {
        int result;
        // With no dialog pointer the fixed error code is returned and OnDialogNotification is not called.
        if (lpRefData == 0)
        {
            result = -2147467261;
        }
        else
        {
            // The bool result of OnDialogNotification becomes 1 or 0 as the callback's return
            // value.
            result = (OnDialogNotification((AdImpTaskDialog*) lpRefData, hwnd, msg, wParam, lParam) ? 1 : 0);
        }
        return result;
    }

    /// <summary>
    /// Allocates a GCHandle with a null target and stores its value as a 32-bit int at self, so the
    /// Assign, Get and Deref helpers can convert it back. The matching Free must release it.
    /// </summary>
    [System.Security.SecuritySafeCritical, DebuggerStepThrough]
    internal static unsafe dl* VerificationHandlerRootInit(dl* self)
    {
        *(int*) self = ((IntPtr) System.Runtime.InteropServices.GCHandle.Alloc(null)).ToInt32();
        return self;
    }

    /// <summary>
    /// Frees the handle and writes 0 into the slot to mark it released.
    /// </summary>
    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe void VerificationHandlerRootFree(dl* self)
    {
        System.IntPtr     handleValue;
        handleValue = new IntPtr(*(int*) self);
        ((System.Runtime.InteropServices.GCHandle) handleValue).Free();
        *(int*) self = 0;
    }

    /// <summary>
    /// Changes the target of the handle already stored at self without allocating a new one, so
    /// Init must have run first. The handle value at self stays the same.
    /// </summary>
    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe dl* VerificationHandlerRootAssign(dl* self, AdImpTaskDialogVerificationHandler t)
    {
        System.IntPtr     handleValue;
        System.Runtime.InteropServices.GCHandle     handle;
        handleValue = new IntPtr(*(int*) self);
        handle = (System.Runtime.InteropServices.GCHandle) handleValue;
        handle.Target = (object) t;
        return self;
    }

    /// <summary>
    /// Returns the current target, which is null until Assign has run.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe AdImpTaskDialogVerificationHandler VerificationHandlerRootGet(dl* self)
    {
        System.IntPtr     handleValue;
        handleValue = new IntPtr(*(int*) self);
        return (AdImpTaskDialogVerificationHandler) ((System.Runtime.InteropServices.GCHandle) handleValue).Target;
    }

    /// <summary>
    /// Reads the same target as Get. The tooltip code below uses Get for the null test and Deref to
    /// call the object.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe AdImpTaskDialogVerificationHandler VerificationHandlerRootDeref(dl* self)
    {
        System.IntPtr     handleValue;
        handleValue = new IntPtr(*(int*) self);
        return (AdImpTaskDialogVerificationHandler) ((System.Runtime.InteropServices.GCHandle) handleValue).Target;
    }

    /// <summary>
    /// Same handle scheme as the verification handler helpers, here holding an ActiveTaskDialog.
    /// </summary>
    [System.Security.SecuritySafeCritical, DebuggerStepThrough]
    internal static unsafe dm* ActiveDialogRootInit(dm* self)
    {
        *(int*) self = ((IntPtr) System.Runtime.InteropServices.GCHandle.Alloc(null)).ToInt32();
        return self;
    }

    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe void ActiveDialogRootFree(dm* self)
    {
        System.IntPtr     handleValue;
        handleValue = new IntPtr(*(int*) self);
        ((System.Runtime.InteropServices.GCHandle) handleValue).Free();
        *(int*) self = 0;
    }

    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe dm* ActiveDialogRootAssign(dm* self, ActiveTaskDialog t)
    {
        System.IntPtr     handleValue;
        System.Runtime.InteropServices.GCHandle     handle;
        handleValue = new IntPtr(*(int*) self);
        handle = (System.Runtime.InteropServices.GCHandle) handleValue;
        handle.Target = (object) t;
        return self;
    }

    [SecuritySafeCritical]
    internal static unsafe ActiveTaskDialog ActiveDialogRootGet(dm* self)
    {
        System.IntPtr     handleValue;
        handleValue = new IntPtr(*(int*) self);
        return (ActiveTaskDialog) ((System.Runtime.InteropServices.GCHandle) handleValue).Target;
    }

    /// <summary>
    /// Like the other Assign helpers, this writes into the handle that is already stored at self.
    /// </summary>
    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe dn* SettingsDictionaryRootAssign(dn* self, HideableDialogSettingsDictionary t)
    {
        System.IntPtr     handleValue;
        System.Runtime.InteropServices.GCHandle     handle;
        handleValue = new IntPtr(*(int*) self);
        handle = (System.Runtime.InteropServices.GCHandle) handleValue;
        handle.Target = (object) t;
        return self;
    }

    /// <summary>
    /// Both HideableDialogSettingsContains and HideableDialogSettingsAdd reach the dictionary
    /// through this call.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe HideableDialogSettingsDictionary SettingsDictionaryRootGet(dn* self)
    {
        System.IntPtr     handleValue;
        handleValue = new IntPtr(*(int*) self);
        return (HideableDialogSettingsDictionary) ((System.Runtime.InteropServices.GCHandle) handleValue).Target;
    }

    [SecuritySafeCritical]
    internal static unsafe ActiveTaskDialog ActiveDialogRootDeref(dm* self)
    {
        System.IntPtr     handleValue;
        handleValue = new IntPtr(*(int*) self);
        return (ActiveTaskDialog) ((System.Runtime.InteropServices.GCHandle) handleValue).Target;
    }

    /// <summary>
    /// The first 32 bits of self hold a wide-character pointer and the next 32 bits hold a GCHandle
    /// value. This frees that handle and zeroes it, leaving the pointer field as it was.
    /// </summary>
    internal static unsafe void StringToWcharRelease(StringToWchar* self)
    {
        System.IntPtr     handleValue;
        handleValue = new IntPtr(*(int*) ((nint) self + 4));
        ((System.Runtime.InteropServices.GCHandle) handleValue).Free();
        *(int*) ((nint) self + 4) = 0;
    }

    /// <summary>
    /// Returns the wide-character pointer stored at offset 0.
    /// </summary>
    internal static unsafe char* StringToWcharGet(StringToWchar* self)
    {
        return (char*) *(int*) self;
    }

    /// <summary>
    /// Orders keys by their first unsigned 32-bit word and then by the second. For example, (1, 9)
    /// comes before (2, 0), and (2, 3) before (2, 5). Equal keys give false both ways.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TipKeyLess(TIP_KEY_COMP* self, TIP_MAP_KEY* key1, TIP_MAP_KEY* key2)
    {
        uint first1;
        uint first2;
        // Reading as uint makes a value with the high bit set sort after small ones; for example,
        // 0x80000000 comes after 1.
        first1 = (uint) (*(int*) key1);
        first2 = (uint) (*(int*) key2);
        if (first1 != first2)
        {
            return first1 < first2;
        }
        else
        {
            return (uint) (*(int*) ((nint) key1 + 4)) < (uint) (*(int*) ((nint) key2 + 4));
        }
    }

    /// <summary>
    /// Empties the wide string inside a pair: the key takes the first 8 bytes and the string sits
    /// 16 bytes into the value. The string keeps its characters or a heap pointer at 0, its length
    /// at 16 and its capacity at 20.
    /// </summary>
    internal static unsafe void DestroyTipPair(TipPair* self)
    {
        wstring*     str;
        str = (wstring*) ((nint) self + 8 + 16);
        // Only a capacity of 8 or more means a heap buffer to delete. Resetting to capacity 7,
        // length 0 and a zero first character then leaves an empty inline string.
        if (8 <= *(int*) ((nint) str + 20))
        {
            delete((void*) *(int*) str);
        }
        *(int*) ((nint) str + 20) = 7;
        *(int*) ((nint) str + 16) = 0;
        *(short*) str = 0;
    }

    /// <summary>
    /// Same reset for a value on its own, whose string is at offset 16.
    /// </summary>
    internal static unsafe void DestroyTipMapValue(TIP_MAP_VALUE* self)
    {
        wstring*     str;
        str = (wstring*) ((nint) self + 16);
        if (8 <= *(int*) ((nint) str + 20))
        {
            delete((void*) *(int*) str);
        }
        *(int*) ((nint) str + 20) = 7;
        *(int*) ((nint) str + 16) = 0;
        *(short*) str = 0;
    }

    /// <summary>
    /// Returns self without reading anything from other.
    /// </summary>
    internal static unsafe AdToolTipContentProvider* ContentProviderAssign(AdToolTipContentProvider* self, AdToolTipContentProvider* other)
    {
        return self;
    }

    /// <summary>
    /// The whole teardown is delegated to TidyTipMap.
    /// </summary>
    internal static unsafe void DestroyTipMap(TipMap* self)
    {
        TidyTipMap((TipTree*) self);
    }

    /// <summary>
    /// Without a managed tooltip behind the handle at offset 24 this does nothing; otherwise Close
    /// gets the flag as passed.
    /// </summary>
    internal static unsafe void CloseToolTip(AdImpToolTip* self, [MarshalAs(UnmanagedType.U1)] bool bImmediately)
    {
        AdImpToolTip*     pImpTip;
        pImpTip = (AdImpToolTip*) ((nint) self + 24);
        if (ToolTipRootGet((dx*) pImpTip) != null)
        {
            ToolTipRootDeref((dx*) pImpTip).Close(bImmediately);
        }
    }

    /// <summary>
    /// Returns 1 only when a tooltip exists and its PlayVideoToolClip returns true; in every other
    /// case it returns 0.
    /// </summary>
    internal static unsafe int PlayVideoToolClip(AdImpToolTip* self)
    {
        int result;
        bool     bPlayVideo;
        AdImpToolTip*     pImpTip;
        bPlayVideo = false;
        pImpTip = (AdImpToolTip*) ((nint) self + 24);
        if (ToolTipRootGet((dx*) pImpTip) != null)
        {
            bPlayVideo = ToolTipRootDeref((dx*) pImpTip).PlayVideoToolClip();
        }
        result = (bPlayVideo ? 1 : 0);
        return result;
    }

    /// <summary>
    /// Creates the managed tooltip only if the handle has no target yet. hParentWnd and dwStyle are
    /// not read, and the result is 1 either way.
    /// </summary>
    internal static unsafe int CreateToolTip(AdImpToolTip* self, HWND__* hParentWnd, uint dwStyle)
    {
        if (ToolTipRootGet((dx*) ((nint) self + 24)) == null)
        {
            CreateManagedToolTip(self);
        }
        return 1;
    }

    /// <summary>
    /// Returns the 32-bit value at offset 36 unchanged.
    /// </summary>
    internal static unsafe int GetToolTipData(AdImpToolTip* self)
    {
        return *(int*) ((nint) self + 36);
    }

    /// <summary>
    /// Unlike ShowToolTip, this never creates a tooltip. It closes the tooltip immediately, sets
    /// the content and then shows it, so the tip reappears with the new content.
    /// </summary>
    internal static unsafe void UpdateToolTipContent(AdImpToolTip* self, char* strContent)
    {
        AdImpToolTip*     pImpTip;
        pImpTip = (AdImpToolTip*) ((nint) self + 24);
        if (ToolTipRootGet((dx*) pImpTip) != null)
        {
            ToolTipRootDeref((dx*) pImpTip).Close(true);
            SetToolTipContent(self, strContent);
            ToolTipRootDeref((dx*) pImpTip).Show();
        }
    }

    /// <summary>
    /// Any nonzero bImmediately requests an immediate close.
    /// </summary>
    internal static unsafe void HideToolTip(AdImpToolTip* self, int bImmediately)
    {
        AdImpToolTip*     pImpTip;
        int immediate;
        pImpTip = (AdImpToolTip*) ((nint) self + 24);
        if (ToolTipRootGet((dx*) pImpTip) != null)
        {
            immediate = (bImmediately != 0 ? 1 : 0);
            ToolTipRootDeref((dx*) pImpTip).Close(immediate != 0);
        }
    }

    /// <summary>
    /// A closed tooltip and an absent one both give 0.
    /// </summary>
    internal static unsafe int IsToolTipOpen(AdImpToolTip* self)
    {
        AdImpToolTip*     pImpTip;
        pImpTip = (AdImpToolTip*) ((nint) self + 24);
        if (ToolTipRootGet((dx*) pImpTip) != null)
        {
            return (((System.Windows.Controls.ToolTip) ToolTipRootDeref((dx*) pImpTip)).IsOpen ? 1 : 0);
        }
        return 0;
    }

    /// <summary>
    /// CreateManagedToolTip is expected to create the tooltip. The second check stays because creation can leave the
    /// root empty, and then nothing is shown.
    /// </summary>
    internal static unsafe void ShowToolTip(AdImpToolTip* self, int x, int y)
    {
        AdImpToolTip*     pImpTip;
        pImpTip = (AdImpToolTip*) ((nint) self + 24);
        if (ToolTipRootGet((dx*) pImpTip) == null)
        {
            CreateManagedToolTip(self);
        }
        if (ToolTipRootGet((dx*) pImpTip) != null)
        {
            ToolTipRootDeref((dx*) pImpTip).Show(x, y);
        }
    }

    /// <summary>
    /// Sets the content before showing it, and calls SetToolTipContent even when creation left the
    /// handle empty; Show then runs only if a tooltip exists.
    /// </summary>
    internal static unsafe void ShowToolTip(AdImpToolTip* self, char* strContent)
    {
        AdImpToolTip*     pImpTip;
        pImpTip = (AdImpToolTip*) ((nint) self + 24);
        if (ToolTipRootGet((dx*) pImpTip) == null)
        {
            CreateManagedToolTip(self);
        }
        SetToolTipContent(self, strContent);
        if (ToolTipRootGet((dx*) pImpTip) != null)
        {
            ToolTipRootDeref((dx*) pImpTip).Show();
        }
    }

    /// <summary>
    /// Combines the two overloads above: create if needed, set the content, then show at x and y.
    /// </summary>
    internal static unsafe void ShowToolTip(AdImpToolTip* self, int x, int y, char* strContent)
    {
        if (ToolTipRootGet((dx*) ((nint) self + 24)) == null)
        {
            CreateManagedToolTip(self);
        }
        SetToolTipContent(self, strContent);
        if (ToolTipRootGet((dx*) ((nint) self + 24)) != null)
        {
            ToolTipRootDeref((dx*) ((nint) self + 24)).Show(x, y);
        }
    }

    /// <summary>
    /// Returns the previous MaxWidth truncated to int, or 0 when there is no tooltip; for example,
    /// a previous 300.7 returns 300.
    /// </summary>
    internal static unsafe int SetMaxTipWidth(AdImpToolTip* self, int iWidth)
    {
        AdImpToolTip*     pImpTip;
        pImpTip = (AdImpToolTip*) ((nint) self + 24);
        if (ToolTipRootGet((dx*) pImpTip) != null)
        {
            int previousWidth = (int) ((System.Windows.FrameworkElement) ToolTipRootDeref((dx*) pImpTip)).MaxWidth;
            ((System.Windows.FrameworkElement) ToolTipRootDeref((dx*) pImpTip)).MaxWidth = iWidth;
            return previousWidth;
        }
        return 0;
    }

    internal static unsafe int GetMaxTipWidth(AdImpToolTip* self)
    {
        AdImpToolTip*     pImpTip;
        pImpTip = (AdImpToolTip*) ((nint) self + 24);
        if (ToolTipRootGet((dx*) pImpTip) != null)
        {
            return (int) ((System.Windows.FrameworkElement) ToolTipRootDeref((dx*) pImpTip)).MaxWidth;
        }
        return 0;
    }

    /// <summary>
    /// The flag is a plain int at offset 48, read and written without any tooltip check.
    /// </summary>
    internal static unsafe int GetAlwaysTip(AdImpToolTip* self)
    {
        return *(int*) ((nint) self + 48);
    }

    internal static unsafe void SetAlwaysTip(AdImpToolTip* self, int bAlwaysTip)
    {
        *(int*) ((nint) self + 48) = bAlwaysTip;
    }

    /// <summary>
    /// ToolTipsFlag and DefaultHoverDelay are static, so every tooltip shares them.
    /// </summary>
    internal static int GetToolTipsFlag()
    {
        return ToolTipsFlag;
    }

    internal static void SetToolTipsFlag(int bToolTipsFlag)
    {
        ToolTipsFlag = bToolTipsFlag;
    }

    /// <summary>
    /// Each color arrives as a Win32 COLORREF with red in the low byte. For example, 0x00336699
    /// gives R 0x99, G 0x66 and B 0x33. Alpha is always 255 and the top byte is ignored.
    /// </summary>
    internal static unsafe void SetTipBkColor(AdImpToolTip* self, uint clrStart, uint clrEnd)
    {
        System.Windows.Media.Color     color;
        System.Windows.Media.Color     color2;
        AdImpToolTip*     pImpTip;
        pImpTip = (AdImpToolTip*) ((nint) self + 24);
        if (ToolTipRootGet((dx*) pImpTip) != null)
        {
            color = default(System.Windows.Media.Color);
            color.A = 255;
            color.R = (byte) clrStart;
            color.G = (byte) ((uint) clrStart >> 8);
            color.B = (byte) (clrStart >> 16);
            color2 = default(System.Windows.Media.Color);
            color2.A = 255;
            color2.R = (byte) clrEnd;
            color2.G = (byte) ((uint) clrEnd >> 8);
            color2.B = (byte) (clrEnd >> 16);
            ToolTipRootDeref((dx*) pImpTip).BackgroundStartColor = color;
            ToolTipRootDeref((dx*) pImpTip).BackgroundEndColor = color2;
        }
    }

    /// <summary>
    /// Packs the colors back as R | G&lt;&lt;8 | B&lt;&lt;16 and drops alpha, so R 0x99, G 0x66, B
    /// 0x33 gives 0x00336699. Both outputs are left unwritten when there is no tooltip.
    /// </summary>
    internal static unsafe void GetTipBkColor(AdImpToolTip* self, uint* clrStart, uint* clrEnd)
    {
        System.Windows.Media.Color     backgroundStartColor;
        System.Windows.Media.Color     backgroundEndColor;
        System.Windows.Media.Color     backgroundEndColor2;
        System.Windows.Media.Color     backgroundEndColor3;
        System.Windows.Media.Color     backgroundStartColor3;
        System.Windows.Media.Color     backgroundStartColor4;
        AdImpToolTip*     pImpTip;
        pImpTip = (AdImpToolTip*) ((nint) self + 24);
        if (ToolTipRootGet((dx*) pImpTip) != null)
        {
            backgroundStartColor = ToolTipRootDeref((dx*) pImpTip).BackgroundStartColor;
            backgroundStartColor3 = ToolTipRootDeref((dx*) pImpTip).BackgroundStartColor;
            backgroundStartColor4 = ToolTipRootDeref((dx*) pImpTip).BackgroundStartColor;
            *(int*) clrStart = backgroundStartColor.R | (int) ((backgroundStartColor3.G | ((uint) backgroundStartColor4.B << 8)) << 8);
            backgroundEndColor = ToolTipRootDeref((dx*) pImpTip).BackgroundEndColor;
            backgroundEndColor2 = ToolTipRootDeref((dx*) pImpTip).BackgroundEndColor;
            backgroundEndColor3 = ToolTipRootDeref((dx*) pImpTip).BackgroundEndColor;
            *(int*) clrEnd = backgroundEndColor.R | (int) ((backgroundEndColor2.G | ((uint) backgroundEndColor3.B << 8)) << 8);
        }
    }

    /// <summary>
    /// The fade times are narrowed from uint to int, so a value above int.MaxValue becomes
    /// negative.
    /// </summary>
    internal static unsafe void SetFadeInTime(AdImpToolTip* self, uint iTime)
    {
        AdImpToolTip*     pImpTip;
        pImpTip = (AdImpToolTip*) ((nint) self + 24);
        if (ToolTipRootGet((dx*) pImpTip) != null)
        {
            ToolTipRootDeref((dx*) pImpTip).FadeInTime = (int) iTime;
        }
    }

    internal static unsafe void SetFadeOutTime(AdImpToolTip* self, uint iTime)
    {
        AdImpToolTip*     pImpTip;
        pImpTip = (AdImpToolTip*) ((nint) self + 24);
        if (ToolTipRootGet((dx*) pImpTip) != null)
        {
            ToolTipRootDeref((dx*) pImpTip).FadeoutTime = (int) iTime;
        }
    }

    /// <summary>
    /// A nonzero delay at offset 60 belongs to this tooltip and takes precedence. Zero falls back
    /// to the shared DefaultHoverDelay; for example, own 0 and default 500 gives 500.
    /// </summary>
    internal static unsafe uint GetInitialHoverDelay(AdImpToolTip* self)
    {
        uint ownDelay;
        uint nInitialToolTipHoverDelay;
        ownDelay = (uint) (*(int*) ((nint) self + 60));
        if (ownDelay != 0)
        {
            nInitialToolTipHoverDelay = ownDelay;
        }
        else
        {
            nInitialToolTipHoverDelay = DefaultHoverDelay;
        }
        return (uint) nInitialToolTipHoverDelay;
    }

    /// <summary>
    /// With a managed tooltip, the value goes straight to IsHelpEnabled. Without one, it is written
    /// to a newly allocated byte whose address is stored at offset 64.
    /// </summary>
    internal static unsafe void EnableHelp(AdImpToolTip* self, [MarshalAs(UnmanagedType.U1)] bool value)
    {
        AdImpToolTip*     pImpTip;
        void*     nMem;
        pImpTip = (AdImpToolTip*) ((nint) self + 24);
        if (ToolTipRootGet((dx*) pImpTip) == null)
        {
            nMem = @new(1u);
            *(int*) ((nint) self + 64) = (int) nMem;
            *(bool*) nMem = value;
        }
        else
        {
            ToolTipRootDeref((dx*) pImpTip).IsHelpEnabled = value;
        }
    }

    /// <summary>
    /// Returns 1 only when both the tooltip handle at offset 24 and the timer handle at offset 56
    /// have targets.
    /// </summary>
    internal static unsafe int IsToolTipAvailable(AdImpToolTip* self)
    {
        int bTooltipAvailable;
        if (ToolTipRootGet((dx*) ((nint) self + 24)) != null && TimerRootGet((dy*) ((nint) self + 56)) != null)
        {
            bTooltipAvailable = 1;
        }
        else
        {
            bTooltipAvailable = 0;
        }
        return bTooltipAvailable;
    }

    /// <summary>
    /// Stores only the provider's address at offset 52; the provider itself is not copied.
    /// </summary>
    internal static unsafe void SetContentProvider(AdImpToolTip* self, AdToolTipContentProvider* pContentProvider)
    {
        *(int*) ((nint) self + 52) = (int) pContentProvider;
    }

    internal static unsafe void ShowToolTip(AdImpToolTip* self, object content)
    {
        AdImpToolTip*     pImpTip;
        pImpTip = (AdImpToolTip*) ((nint) self + 24);
        if (ToolTipRootGet((dx*) pImpTip) == null)
        {
            CreateManagedToolTip(self);
        }
        // Content is cleared before the new value is set, so passing the same object again still
        // counts as a change to the Content property.
        if (ToolTipRootGet((dx*) pImpTip) != null)
        {
            ((System.Windows.Controls.ContentControl) ToolTipRootDeref((dx*) pImpTip)).Content = null;
            ((System.Windows.Controls.ContentControl) ToolTipRootDeref((dx*) pImpTip)).Content = content;
            ToolTipRootDeref((dx*) pImpTip).Show();
        }
    }

    internal static uint GetDefaultHoverDelay()
    {
        return DefaultHoverDelay;
    }

    internal static void SetDefaultHoverDelay(uint nDelay)
    {
        DefaultHoverDelay = nDelay;
    }

    /// <summary>
    /// The end iterator is the head node, whose address is stored at offset 4 of the tree.
    /// </summary>
    internal static unsafe TipIterator* TipMapEnd(TipTree* self, TipIterator* result)
    {
        *(int*) result = *(int*) ((nint) self + 4);
        return result;
    }

    [System.Security.SecuritySafeCritical, DebuggerStepThrough]
    internal static unsafe dx* ToolTipRootInit(dx* self)
    {
        *(int*) self = ((IntPtr) System.Runtime.InteropServices.GCHandle.Alloc(null)).ToInt32();
        return self;
    }

    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe void ToolTipRootFree(dx* self)
    {
        System.IntPtr     handleValue;
        handleValue = new IntPtr(*(int*) self);
        ((System.Runtime.InteropServices.GCHandle) handleValue).Free();
        *(int*) self = 0;
    }

    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe dx* ToolTipRootAssign(dx* self, Autodesk.Internal.Windows.ToolTip t)
    {
        System.IntPtr     handleValue;
        System.Runtime.InteropServices.GCHandle     handle;
        handleValue = new IntPtr(*(int*) self);
        handle = (System.Runtime.InteropServices.GCHandle) handleValue;
        handle.Target = (object) t;
        return self;
    }

    [SecuritySafeCritical]
    internal static unsafe Autodesk.Internal.Windows.ToolTip ToolTipRootGet(dx* self)
    {
        System.IntPtr     handleValue;
        handleValue = new IntPtr(*(int*) self);
        return (Autodesk.Internal.Windows.ToolTip) ((System.Runtime.InteropServices.GCHandle) handleValue).Target;
    }

    [SecuritySafeCritical]
    internal static unsafe Autodesk.Internal.Windows.ToolTip ToolTipRootDeref(dx* self)
    {
        System.IntPtr     handleValue;
        handleValue = new IntPtr(*(int*) self);
        return (Autodesk.Internal.Windows.ToolTip) ((System.Runtime.InteropServices.GCHandle) handleValue).Target;
    }

    [System.Security.SecuritySafeCritical, DebuggerStepThrough]
    internal static unsafe dy* TimerRootInit(dy* self)
    {
        *(int*) self = ((IntPtr) System.Runtime.InteropServices.GCHandle.Alloc(null)).ToInt32();
        return self;
    }

    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe void TimerRootFree(dy* self)
    {
        System.IntPtr     handleValue;
        handleValue = new IntPtr(*(int*) self);
        ((System.Runtime.InteropServices.GCHandle) handleValue).Free();
        *(int*) self = 0;
    }

    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe dy* TimerRootAssign(dy* self, TimerMgr t)
    {
        System.IntPtr     handleValue;
        System.Runtime.InteropServices.GCHandle     handle;
        handleValue = new IntPtr(*(int*) self);
        handle = (System.Runtime.InteropServices.GCHandle) handleValue;
        handle.Target = (object) t;
        return self;
    }

    [SecuritySafeCritical]
    internal static unsafe TimerMgr TimerRootGet(dy* self)
    {
        System.IntPtr     handleValue;
        handleValue = new IntPtr(*(int*) self);
        return (TimerMgr) ((System.Runtime.InteropServices.GCHandle) handleValue).Target;
    }

    [SecuritySafeCritical]
    internal static unsafe TimerMgr TimerRootDeref(dy* self)
    {
        System.IntPtr     handleValue;
        handleValue = new IntPtr(*(int*) self);
        return (TimerMgr) ((System.Runtime.InteropServices.GCHandle) handleValue).Target;
    }

    /// <summary>
    /// Two iterators are equal when they hold the same node address.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TipIteratorEquals(TipConstIterator* self, TipConstIterator* _Right)
    {
        return *(int*) self == *(int*) _Right;
    }

    /// <summary>
    /// Same Free and Get scheme as the typed helpers, returning the target as a plain object.
    /// </summary>
    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe void ObjectRootFree(ea* self)
    {
        System.IntPtr     handleValue;
        handleValue = new IntPtr(*(int*) self);
        ((System.Runtime.InteropServices.GCHandle) handleValue).Free();
        *(int*) self = 0;
    }

    [SecuritySafeCritical]
    internal static unsafe object ObjectRootGet(ea* self)
    {
        System.IntPtr     handleValue;
        handleValue = new IntPtr(*(int*) self);
        return ((System.Runtime.InteropServices.GCHandle) handleValue).Target;
    }

    /// <summary>
    /// Same string reset as DestroyTipPair, with the string at offset 8 + 16 of the pair.
    /// </summary>
    internal static unsafe void DestroyTipMapPair(dz* self)
    {
        wstring*     str;
        str = (wstring*) ((nint) self + 8 + 16);
        if (8 <= *(int*) ((nint) str + 20))
        {
            delete((void*) *(int*) str);
        }
        *(int*) ((nint) str + 20) = 7;
        *(int*) ((nint) str + 16) = 0;
        *(short*) str = 0;
    }

    /// <summary>
    /// Frees a subtree. It recurses into each right child and follows left children in the loop, so
    /// recursion depth grows only along right links. Each visited node has its string reset and is
    /// deleted, and the walk stops at a node whose flag at offset 66 is nonzero.
    /// </summary>
    internal static unsafe void EraseTipSubtree(TipTree* self, ed._Node* _Rootnode)
    {
        wstring*     str;
        ed._Node*     nextNode;
        nextNode = _Rootnode;
        if (*(sbyte*) ((nint) _Rootnode + 66) == 0)
        {
            do
            {
                EraseTipSubtree(self, (ed._Node*) *(int*) ((nint) nextNode + 8));
                // The left link is read before the current node is deleted, because it can't be
                // read afterwards.
                nextNode = (ed._Node*) *(int*) nextNode;
                // The string sits at node + 12 for the pair, + 8 past the key, + 16 into the
                // value.
                str = (wstring*) ((nint) (dz*) ((nint) _Rootnode + 12) + 8 + 16);
                if (8 <= *(int*) ((nint) str + 20))
                {
                    delete((void*) *(int*) str);
                }
                *(int*) ((nint) str + 20) = 7;
                *(int*) ((nint) str + 16) = 0;
                *(short*) str = 0;
                delete(_Rootnode);
                _Rootnode = nextNode;
            } while (*(sbyte*) ((nint) nextNode + 66) == 0);
        }
    }

    /// <summary>
    /// The root is the parent link of the head node, and the head's address is stored at offset 4
    /// of the tree.
    /// </summary>
    internal static unsafe ed._Node** TipMapRoot(TipTree* self)
    {
        return (ed._Node**) (*(int*) ((nint) self + 4) + 4);
    }

    /// <summary>
    /// Deletes the node whose address is stored at offset 4, which the tree helpers above treat as
    /// the head.
    /// </summary>
    internal static unsafe void FreeNodeBuffer(TipTreeStorage* self)
    {
        delete((void*) *(int*) ((nint) self + 4));
    }

    /// <summary>
    /// Node layout used by these accessors: left link at 0, parent at 4, right at 8, pair at 12,
    /// color byte at 65 and nil flag at 66.
    /// </summary>
    internal static unsafe sbyte* NodeColor(ed._Node* _Pnode)
    {
        return (sbyte*) ((nint) _Pnode + 65);
    }

    internal static unsafe sbyte* NodeIsNil(ed._Node* _Pnode)
    {
        return (sbyte*) ((nint) _Pnode + 66);
    }

    internal static unsafe TIP_MAP_KEY* NodeKey(ed._Node* _Pnode)
    {
        return (TIP_MAP_KEY*) ((nint) _Pnode + 12);
    }

    internal static unsafe ed._Node** NodeLeft(ed._Node* _Pnode)
    {
        return (ed._Node**) _Pnode;
    }

    internal static unsafe ed._Node** NodeParent(ed._Node* _Pnode)
    {
        return (ed._Node**) ((nint) _Pnode + 4);
    }

    internal static unsafe ed._Node** NodeRight(ed._Node* _Pnode)
    {
        return (ed._Node**) ((nint) _Pnode + 8);
    }

    internal static unsafe dz* NodeValue(ed._Node* _Pnode)
    {
        return (dz*) ((nint) _Pnode + 12);
    }

    /// <summary>
    /// count is not read; each call deletes one node.
    /// </summary>
    internal static unsafe void DeallocateNode(TipNodeAllocator* self, ed._Node* _Ptr, uint count)
    {
        delete(_Ptr);
    }

    /// <summary>
    /// Moves the iterator in place and returns the same pointer so calls can chain.
    /// </summary>
    internal static unsafe TipConstIterator* IteratorIncrement(TipConstIterator* self)
    {
        TipIteratorIncrement((TipIteratorBase*) self);
        return self;
    }

    internal static unsafe ed._Node* IteratorNode(TipIteratorBase* self)
    {
        return (ed._Node*) *(int*) self;
    }

    /// <summary>
    /// Right's characters are inline when its capacity is below 8 and behind its heap pointer
    /// otherwise. All of left is compared with all of right, and any nonzero CompareString result
    /// means true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StringsDiffer(wstring* _Left, wstring* _Right)
    {
        char* pWStr2;
        uint rightLength;
        rightLength = (uint) (*(int*) ((nint) _Right + 16));
        if (8 <= *(int*) ((nint) _Right + 20))
        {
            pWStr2 = (char*) *(int*) _Right;
        }
        else
        {
            pWStr2 = (char*) _Right;
        }
        return CompareString(_Left, 0u, (uint) *(int*) ((nint) _Left + 16), pWStr2, rightLength) != 0;
    }

    internal static unsafe dz* ForwardPair(dz* _Val)
    {
        return _Val;
    }

    internal static unsafe void DestroyPair(TipPairAllocator* _Alval, dz* _Pdest)
    {
        DestroyTipMapPair(_Pdest);
    }

    /// <summary>
    /// The key is the first 8 bytes of the pair, so the pair address doubles as the key address.
    /// </summary>
    internal static unsafe TIP_MAP_KEY* PairKey(dz* _Val)
    {
        return (TIP_MAP_KEY*) _Val;
    }

    internal static unsafe TipConstIterator* IteratorDecrement(TipConstIterator* self)
    {
        TipIteratorDecrement((TipIteratorBase*) self);
        return self;
    }

    /// <summary>
    /// Builds the pair in place through ConstructTipPair. If that throws, the storage at _Pdest is released in
    /// the finally block. A null _Pdest skips construction and counts as success.
    /// </summary>
    internal static unsafe void ConstructPair(TipPairAllocator* _Alval, dz* _Pdest, dz* _Src)
    {
        dz*     oldPtr;
        bool     constructed = false;
        oldPtr = _Pdest;
        try
        {
            if (_Pdest != null)
            {
                ConstructTipPair((TipPairBase*) _Pdest, (TIP_MAP_KEY*) _Src, (TIP_MAP_VALUE*) ((nint) _Src + 8));
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*) oldPtr, (void*) _Pdest);
            }
        }
    }

    /// <summary>
    /// Always returns -1 and writes nothing to pszText.
    /// </summary>
    internal static unsafe int CopyMessageText(AdMessageBoxImp* self, char* pszText, int len)
    {
        return -1;
    }

    /// <summary>
    /// Bits 0 to 5 are copied as they are, and any higher set bit returns btn unchanged. For
    /// example, 0x05 gives 5, and 0x41 copies bit 0 and then returns 0x41 at bit 6. The result
    /// therefore equals btn in every case.
    /// </summary>
    internal static int ToNativeButtons(Autodesk.UICore.AdMessageBox.StandardButton btn)
    {
        int nativeButtons;
        int nIndex;
        nativeButtons = 0;
        for (nIndex = 0; nIndex < 32; nIndex = nIndex + 1)
        {
            if ((1 << nIndex & (int) btn) != 0)
            {
                switch (1 << nIndex)
                {
                    case 1:
                        nativeButtons = nativeButtons | 1;
                        break;
                    case 2:
                        nativeButtons = nativeButtons | 2;
                        break;
                    case 4:
                        nativeButtons = nativeButtons | 4;
                        break;
                    case 8:
                        nativeButtons = nativeButtons | 8;
                        break;
                    case 16:
                        nativeButtons = nativeButtons | 16;
                        break;
                    case 32:
                        nativeButtons = nativeButtons | 32;
                        break;
                    default:
                        return (int) btn;
                }
            }
        }
        return nativeButtons;
    }

    /// <summary>
    /// Same mapping for a plain int. A negative btn reaches bit 31 and returns at the default case.
    /// </summary>
    internal static int ToNativeButtons(int btn)
    {
        int nativeButtons;
        int nIndex;
        int bit;
        nativeButtons = 0;
        for (nIndex = 0; nIndex < 32; nIndex = nIndex + 1)
        {
            bit = 1 << nIndex;
            if ((bit & btn) != 0)
            {
                switch (bit)
                {
                    case 1:
                        nativeButtons = nativeButtons | 1;
                        break;
                    case 2:
                        nativeButtons = nativeButtons | 2;
                        break;
                    case 4:
                        nativeButtons = nativeButtons | 4;
                        break;
                    case 8:
                        nativeButtons = nativeButtons | 8;
                        break;
                    case 16:
                        nativeButtons = nativeButtons | 16;
                        break;
                    case 32:
                        nativeButtons = nativeButtons | 32;
                        break;
                    default:
                        return btn;
                }
            }
        }
        return nativeButtons;
    }

    /// <summary>
    /// With a null dest, returns the length of src (0 for null) and copies nothing. Otherwise it
    /// copies at most count - 1 characters, writes a terminator and returns the number copied. An
    /// empty src or a count of 0 writes an empty string and returns 0.
    /// </summary>
    internal static unsafe uint CopyString(char* src, char* dest, uint count)
    {
        uint count2;
        char*     pWStr2;
        char*     pWStr3;
        if (dest == null)
        {
            pWStr3 = src;
            if (src != null)
            {
                pWStr2 = src;
                if (*(short*) src != 0)
                {
                    do
                    {
                        pWStr2 = (char*) ((nint) pWStr2 + 2);
                    } while (*(short*) pWStr2 != 0);
                }
                count2 = (uint) ((long) ((nint) pWStr2 - (nint) src) >> 1);
            }
            else
            {
                count2 = 0;
            }
        }
        else if (src != null && *(short*) src != 0 && count != 0)
        {
            pWStr3 = src;
            do
            {
                pWStr3 = (char*) ((nint) pWStr3 + 2);
            } while (*(short*) pWStr3 != 0);
            count2 = (uint) ((long) ((nint) pWStr3 - (nint) src) >> 1);
            // Truncation leaves room for the terminator. For example, "abcde" with count 3 copies
            // "ab" and returns 2, while count 10 copies all 5 and writes the zero at dest[5].
            if (count > 0 && count <= count2)
            {
                count2 = count - 1;
            }
            wcsncpy_s(dest, count, src, count2);
            *(short*) ((int) (count2 * 2) + (nint) dest) = 0;
        }
        else
        {
            *(short*) dest = 0;
            count2 = 0;
        }
        return count2;
    }

    /// <summary>
    /// Counts the set bits over all 32 positions; 11 (binary 1011) gives 3, and -1 gives 32.
    /// </summary>
    internal static int CountBits(int bits)
    {
        int setBits;
        int bitIndex;
        bitIndex = 0;
        setBits = 0;
        do
        {
            if ((1 << bitIndex & bits) != 0)
            {
                setBits = setBits + 1;
            }
            bitIndex = bitIndex + 1;
        } while (bitIndex < 32);
        return setBits;
    }

    /// <summary>
    /// The end iterator is the node whose address is stored at offset 4 of the list.
    /// </summary>
    internal static unsafe ElementListIterator* ListEnd(ElementList* self, ElementListIterator* result)
    {
        *(int*) result = *(int*) ((nint) self + 4);
        return result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ListEmpty(ElementList* self)
    {
        // The list is empty when the 32-bit count at offset 8 is zero.
        return *(int*) ((nint) self + 8) == 0;
    }

    internal static unsafe ElementListValue* IteratorValue(ElementListIterator* self)
    {
        // The element's value starts 12 bytes into the node the iterator holds.
        return (ElementListValue*) (*(int*) self + 12);
    }
}
