internal partial class Module1 {
    /// <summary>
    /// Wraps a null-terminated UTF-16 buffer in a managed string. The characters are copied up to
    /// the first zero, so the native buffer may be released afterwards.
    /// </summary>
    internal static unsafe string WcharToString(char* value) {
        return new string(value);
    }

    /// <summary>
    /// Returns the handle the Icon object already holds, reinterpreted as a native pointer. No new
    /// icon handle is created.
    /// </summary>
    internal static unsafe HICON__* GetIcon(System.Drawing.Icon icon) {
        System.IntPtr handle = icon.Handle;
        return (HICON__*)handle.ToPointer();
    }

    /// <summary>
    /// Follows the native convention of 1 for true and 0 for false. A null pointer and a buffer
    /// whose first character is the terminator both give 1, so null and an empty string are treated
    /// alike.
    /// </summary>
    internal static unsafe int IsNullOrEmpty(char* pszStr) {
        int result;
        if (pszStr != null && *(ushort*)pszStr != 0) {
            result = 0;
        } else {
            result = 1;
        }
        return result;
    }

    /// <summary>
    /// Managed counterpart with the same 1/0 result. Null and "" give 1, while a string of spaces
    /// gives 0 because no trimming is done.
    /// </summary>
    internal static int IsNullOrEmpty(string str) {
        int result;
        if (!(str == (string)null) && !(str == "")) {
            result = 0;
        } else {
            result = 1;
        }
        return result;
    }

    /// <summary>
    /// Builds the native dictionary wrapper once, caches it in CurrentSettingsDictionary and hands it the managed settings
    /// dictionary. Later calls return the cached pointer.
    /// </summary>
    internal static unsafe AdHideableDialogSettingsDictionary* GetHideableDialogSettingsDictionary() {
        if (CurrentSettingsDictionary == null) {
            AdHideableDialogSettingsDictionary* dictionary = null;
            // Four bytes are requested from the native allocator. If ConstructSettingsDictionary
            // throws, constructed stays false and the finally block releases that memory.
            AdHideableDialogSettingsDictionary* memory = (AdHideableDialogSettingsDictionary*)@new(4u);
            bool constructed = false;
            try {
                if (memory != null) {
                    dictionary = ConstructSettingsDictionary(memory);
                }
                constructed = true;
            } finally {
                if (!constructed) {
                    delete((void*)memory);
                }
            }
            // The cache is assigned before the root is linked to the managed dictionary, so every
            // later call takes the early path and no second wrapper is built.
            CurrentSettingsDictionary = dictionary;
            // The first int of the new object is passed to SettingsDictionaryRootAssign together
            // with the managed dictionary.
            int handle = *(int*)dictionary;
            Autodesk.Internal.Windows.HideableDialogSettingsDictionary settings = Autodesk.Windows.TaskDialog.HideableDialogSettingsDictionary;
            SettingsDictionaryRootAssign((dn*)handle, settings);
        }
        return CurrentSettingsDictionary;
    }

    /// <summary>
    /// Copies the native text into the static default title on the managed TaskDialog type and
    /// reports success with 1.
    /// </summary>
    internal static unsafe int SetDefaultWindowTitle(char* pszTitle) {
        Autodesk.Windows.TaskDialog.DefaultWindowTitle = new string(pszTitle);
        return 1;
    }

    /// <summary>
    /// Wraps the native handle with Icon.FromHandle and stores the result as the static default
    /// icon.
    /// </summary>
    internal static unsafe int SetDefaultWindowIcon(HICON__* hIcon) {
        Autodesk.Windows.TaskDialog.DefaultWindowIcon = System.Drawing.Icon.FromHandle((System.IntPtr)(void*)hIcon);
        return 1;
    }

    /// <summary>
    /// The accessors below read and write fields at fixed byte offsets from the native dialog
    /// pointer, so each offset must match the native layout. Each getter and its setter share one
    /// offset, for example flags at 16 and the button count at 40.
    /// </summary>
    internal static unsafe void SetIndex(AdImpTaskDialog* dialog, int index) {
        *(int*)((nint)dialog + 316) = index;
    }

    /// <summary>
    /// Each button entry is 8 bytes: the id in the first 4 and a text pointer in the next 4. So
    /// entry 2 starts at byte 16 and its text pointer sits at byte 20. A null array returns 0
    /// without touching anything; otherwise every non-null text is released before the array itself
    /// and 1 is returned.
    /// </summary>
    internal static unsafe int FreeButtons(AdImpTaskDialog* dialog, _TASKDIALOG_BUTTON* pButtons, uint nButtons) {
        if (pButtons == null) {
            return 0;
        }
        for (uint index = 0u; index < nButtons; index++) {
            char* text = *(char**)((nint)pButtons + (nint)(index * 8u) + 4);
            if (text != null) {
                free((void*)text);
            }
        }
        free((void*)pButtons);
        return 1;
    }

    internal static unsafe int GetFlags(AdImpTaskDialog* dialog) {
        return *(int*)((nint)dialog + 16);
    }

    /// <summary>
    /// Replaces the whole flags field. SetCancelButton sets a bit in this same field, so calling
    /// SetFlags after it overwrites that bit.
    /// </summary>
    internal static unsafe int SetFlags(AdImpTaskDialog* dialog, int val) {
        *(int*)((nint)dialog + 16) = val;
        return 1;
    }

    /// <summary>
    /// Stores the value as given; a nonzero int such as 5 is kept as 5 rather than being normalized
    /// to 1.
    /// </summary>
    internal static unsafe int SetEnabled(AdImpTaskDialog* dialog, int bEnable) {
        *(int*)((nint)dialog + 280) = bEnable;
        return 1;
    }

    /// <summary>
    /// Returns the stored pointer itself, not a copy. It stays owned by the dialog, and the next
    /// SetWindowTitle releases it through CloneString.
    /// </summary>
    internal static unsafe char* GetWindowTitle(AdImpTaskDialog* dialog) {
        return *(char**)((nint)dialog + 24);
    }

    /// <summary>
    /// Text setters keep a private copy made by CloneString, so the caller may free or reuse pszVal
    /// right after the call.
    /// </summary>
    internal static unsafe int SetWindowTitle(AdImpTaskDialog* dialog, char* pszVal) {
        CloneString(dialog, pszVal, (char**)((nint)dialog + 24));
        return 1;
    }

    /// <summary>
    /// Unlike the text setters, the icon handle is stored as is; nothing here copies or releases
    /// it.
    /// </summary>
    internal static unsafe int SetWindowIcon(AdImpTaskDialog* dialog, HICON__* hIcon) {
        *(HICON__**)((nint)dialog + 192) = hIcon;
        return 1;
    }

    internal static unsafe char* GetMainInstruction(AdImpTaskDialog* dialog) {
        return *(char**)((nint)dialog + 32);
    }

    internal static unsafe int SetMainInstruction(AdImpTaskDialog* dialog, char* pszVal) {
        CloneString(dialog, pszVal, (char**)((nint)dialog + 32));
        return 1;
    }

    internal static unsafe char* GetContent(AdImpTaskDialog* dialog) {
        return *(char**)((nint)dialog + 36);
    }

    internal static unsafe int SetContent(AdImpTaskDialog* dialog, char* pszVal) {
        CloneString(dialog, pszVal, (char**)((nint)dialog + 36));
        return 1;
    }

    internal static unsafe char* GetExpandedInformation(AdImpTaskDialog* dialog) {
        return *(char**)((nint)dialog + 68);
    }

    internal static unsafe int SetExpandedInformation(AdImpTaskDialog* dialog, char* pszVal) {
        CloneString(dialog, pszVal, (char**)((nint)dialog + 68));
        return 1;
    }

    /// <summary>
    /// The footer text at offset 84 has no getter here. Like the other text fields, it is
    /// deep-copied.
    /// </summary>
    internal static unsafe int SetFooter(AdImpTaskDialog* dialog, char* pszVal) {
        CloneString(dialog, pszVal, (char**)((nint)dialog + 84));
        return 1;
    }

    internal static unsafe int SetVerificationText(AdImpTaskDialog* dialog, char* pszVal) {
        CloneString(dialog, pszVal, (char**)((nint)dialog + 64));
        return 1;
    }

    internal static unsafe char* GetVerificationText(AdImpTaskDialog* dialog) {
        return *(char**)((nint)dialog + 64);
    }

    internal static unsafe int SetExpandedControlText(AdImpTaskDialog* dialog, char* pszVal) {
        CloneString(dialog, pszVal, (char**)((nint)dialog + 72));
        return 1;
    }

    internal static unsafe int SetCollapsedControlText(AdImpTaskDialog* dialog, char* pszVal) {
        CloneString(dialog, pszVal, (char**)((nint)dialog + 76));
        return 1;
    }

    /// <summary>
    /// The common-button field at 20 is separate from the custom button array at 44 and its count
    /// at 40.
    /// </summary>
    internal static unsafe int GetCommonButtons(AdImpTaskDialog* dialog) {
        return *(int*)((nint)dialog + 20);
    }

    internal static unsafe int SetCommonButtons(AdImpTaskDialog* dialog, int val) {
        *(int*)((nint)dialog + 20) = val;
        return 1;
    }

    internal static unsafe int AddButton(AdImpTaskDialog* dialog, char* pszText, int id) {
        // AppendButton receives the count before it is incremented, so it copies exactly the
        // existing entries and writes the new one at that index. With 2 buttons, the new entry
        // lands at index 2 and the count becomes 3.
        AppendButton(dialog, pszText, id, (_TASKDIALOG_BUTTON**)((nint)dialog + 44), *(int*)((nint)dialog + 40));
        *(int*)((nint)dialog + 40) = *(int*)((nint)dialog + 40) + 1;
        return 1;
    }

    internal static unsafe int GetButtonCount(AdImpTaskDialog* dialog) {
        return *(int*)((nint)dialog + 40);
    }

    internal static unsafe int SetButtons(AdImpTaskDialog* dialog, _TASKDIALOG_BUTTON* pButtons, int nButtons) {
        // The old array is freed with the old count and its pointer cleared before cloning.
        // CloneButtons frees any non-null target using the new count, so the cleared pointer keeps
        // it from releasing the same memory a second time.
        FreeButtons(dialog, *(_TASKDIALOG_BUTTON**)((nint)dialog + 44), (uint)(*(int*)((nint)dialog + 40)));
        *(_TASKDIALOG_BUTTON**)((nint)dialog + 44) = null;
        CloneButtons(dialog, pButtons, (_TASKDIALOG_BUTTON**)((nint)dialog + 44), nButtons);
        *(int*)((nint)dialog + 40) = nButtons;
        return 1;
    }

    internal static unsafe int SetRadioButtons(AdImpTaskDialog* dialog, _TASKDIALOG_BUTTON* pButtons, int nButtons) {
        // Same sequence as SetButtons, applied to the radio-button array at offset 56 and its
        // count at 52.
        FreeButtons(dialog, *(_TASKDIALOG_BUTTON**)((nint)dialog + 56), (uint)(*(int*)((nint)dialog + 52)));
        *(_TASKDIALOG_BUTTON**)((nint)dialog + 56) = null;
        CloneButtons(dialog, pButtons, (_TASKDIALOG_BUTTON**)((nint)dialog + 56), nButtons);
        *(int*)((nint)dialog + 52) = nButtons;
        return 1;
    }

    /// <summary>
    /// Stores the pointer as given instead of passing it through CloneString, so the dialog does
    /// not own or release it.
    /// </summary>
    internal static unsafe int SetMainIcon(AdImpTaskDialog* dialog, char* val) {
        *(char**)((nint)dialog + 28) = val;
        return 1;
    }

    internal static unsafe char* GetMainIcon(AdImpTaskDialog* dialog) {
        return *(char**)((nint)dialog + 28);
    }

    /// <summary>
    /// The module handle at offset 12 is shared with SetFooterIcon. A null hInstance leaves the
    /// earlier value in place rather than clearing it.
    /// </summary>
    internal static unsafe int SetMainIcon(AdImpTaskDialog* dialog, char* val, HINSTANCE__* hInstance) {
        *(char**)((nint)dialog + 28) = val;
        if (hInstance != null) {
            *(HINSTANCE__**)((nint)dialog + 12) = hInstance;
        }
        return 1;
    }

    internal static unsafe int SetFooterIcon(AdImpTaskDialog* dialog, char* val) {
        *(char**)((nint)dialog + 80) = val;
        return 1;
    }

    internal static unsafe int SetFooterIcon(AdImpTaskDialog* dialog, char* val, HINSTANCE__* hInstance) {
        *(char**)((nint)dialog + 80) = val;
        if (hInstance != null) {
            *(HINSTANCE__**)((nint)dialog + 12) = hInstance;
        }
        return 1;
    }

    internal static unsafe int GetDefaultButton(AdImpTaskDialog* dialog) {
        return *(int*)((nint)dialog + 48);
    }

    internal static unsafe int SetDefaultButton(AdImpTaskDialog* dialog, int nId) {
        *(int*)((nint)dialog + 48) = nId;
        return 1;
    }

    /// <summary>
    /// The default radio button is kept at offset 60, apart from the default push button at 48.
    /// </summary>
    internal static unsafe int SetDefaultRadioButton(AdImpTaskDialog* dialog, int nId) {
        *(int*)((nint)dialog + 60) = nId;
        return 1;
    }

    internal static unsafe int GetCancelButton(AdImpTaskDialog* dialog) {
        return *(int*)((nint)dialog + 320);
    }

    /// <summary>
    /// A nonzero id also ORs 8 into the flags field at 16; flags 0x10, for example, become 0x18.
    /// Passing 0 stores 0 but leaves that bit as it was.
    /// </summary>
    internal static unsafe int SetCancelButton(AdImpTaskDialog* dialog, int nId) {
        *(int*)((nint)dialog + 320) = nId;
        if (nId != 0) {
            *(int*)((nint)dialog + 16) = *(int*)((nint)dialog + 16) | 8;
        }
        return 1;
    }

    /// <summary>
    /// The width is stored as an int and cast back, so any uint round-trips bit for bit. For
    /// example, 4294967295 is stored as -1 and read back as 4294967295.
    /// </summary>
    internal static unsafe uint GetWidth(AdImpTaskDialog* dialog) {
        return (uint)(*(int*)((nint)dialog + 96));
    }

    internal static unsafe int SetWidth(AdImpTaskDialog* dialog, uint nVal) {
        *(int*)((nint)dialog + 96) = (int)nVal;
        return 1;
    }

    internal static unsafe int SetCallbackData(AdImpTaskDialog* dialog, int pCallbackData) {
        *(int*)((nint)dialog + 104) = pCallbackData;
        return 1;
    }

    /// <summary>
    /// Showing is delegated entirely to ShowManagedTaskDialog; its return value is passed back
    /// unchanged.
    /// </summary>
    internal static unsafe int Show(AdImpTaskDialog* dialog, HWND__* hParent, bool* bVerificationFlagChecked, int* nRadioButtonResult) {
        return ShowManagedTaskDialog(dialog, hParent, bVerificationFlagChecked, nRadioButtonResult);
    }

    /// <summary>
    /// Releases the target's old string first, then allocates and fills a fresh copy. The only
    /// result is 1.
    /// </summary>
    internal static unsafe int CloneString(AdImpTaskDialog* dialog, char* pszVal, char** pszClone) {
        char* existing = *pszClone;
        if (existing != null) {
            delete((void*)existing);
            *pszClone = null;
        }
        // A null pszVal counts as length 0, so the result is a one-character buffer holding only
        // the terminator.
        uint length = 0u;
        if (pszVal != null) {
            while (pszVal[length] != '\0') {
                length++;
            }
        }
        // The byte size is (length + 1) * 2. For "abc", length is 3, count is 4, and 8 bytes are
        // allocated. A count above 2147483647 would overflow the doubling, so the size saturates
        // to uint.MaxValue instead.
        uint count = length + 1u;
        uint size;
        if (count <= 2147483647u) {
            size = count << 1;
        } else {
            size = uint.MaxValue;
        }
        char* copy = (char*)malloc(size);
        wcsncpy_s(copy, length + 1u, pszVal, length);
        // The terminator is written explicitly at index length, so the copy ends there whatever
        // wcsncpy_s left behind.
        copy[length] = '\0';
        *pszClone = copy;
        return 1;
    }

    /// <summary>
    /// Grows an array by one entry. It builds a new array of count + 1 entries, deep-copies each id
    /// and text, appends the new button, and publishes the new pointer. Only then does it free the
    /// old array with its original count.
    /// </summary>
    internal static unsafe int AppendButton(AdImpTaskDialog* dialog, char* pszNewBtnText, int newBtnId, _TASKDIALOG_BUTTON** pTargetArray, int numBtnsInTargetArray) {
        _TASKDIALOG_BUTTON* oldButtons = *pTargetArray;
        int size;
        // At 8 bytes per entry, any count above 536870911 would overflow. For example, 2 existing
        // buttons give 3 entries and 24 bytes. A size of -1 becomes uint.MaxValue when passed to
        // malloc.
        if ((uint)(numBtnsInTargetArray + 1) <= 536870911u) {
            size = numBtnsInTargetArray + 1 << 3;
        } else {
            size = -1;
        }
        _TASKDIALOG_BUTTON* newButtons = (_TASKDIALOG_BUTTON*)malloc((uint)size);
        int index = 0;
        // Each new text pointer is set to null before CloneString, because CloneString releases
        // any non-null target and freshly allocated memory holds no valid pointer.
        for (; index < numBtnsInTargetArray; index++) {
            *(int*)((nint)newButtons + index * 8) = *(int*)((nint)oldButtons + index * 8);
            char** text = (char**)((nint)newButtons + index * 8 + 4);
            *text = null;
            CloneString(dialog, *(char**)((nint)oldButtons + index * 8 + 4), text);
        }
        *(int*)((nint)newButtons + index * 8) = newBtnId;
        char** newText = (char**)((nint)newButtons + index * 8 + 4);
        *newText = null;
        CloneString(dialog, pszNewBtnText, newText);
        *pTargetArray = newButtons;
        // On the first append the old array is null, so there is nothing to free.
        if (oldButtons != null) {
            FreeButtons(dialog, oldButtons, (uint)numBtnsInTargetArray);
        }
        return 1;
    }

    /// <summary>
    /// Deep-copies nButtons entries from pSrcButtons into a new array. An existing target array is
    /// first freed using nButtons as its length, which is why SetButtons and SetRadioButtons clear
    /// the target before calling. With nButtons of 0, a zero-byte allocation is made and the loop
    /// does not run.
    /// </summary>
    internal static unsafe int CloneButtons(AdImpTaskDialog* dialog, _TASKDIALOG_BUTTON* pSrcButtons, _TASKDIALOG_BUTTON** pClone, int nButtons) {
        _TASKDIALOG_BUTTON* existing = *pClone;
        if (existing != null) {
            FreeButtons(dialog, existing, (uint)nButtons);
            *pClone = null;
        }
        int size;
        // Uses the same 8-bytes-per-entry overflow limit as AppendButton; 3 buttons, for example,
        // need 24 bytes.
        if ((uint)nButtons <= 536870911u) {
            size = nButtons << 3;
        } else {
            size = -1;
        }
        _TASKDIALOG_BUTTON* buttons = (_TASKDIALOG_BUTTON*)malloc((uint)size);
        for (int index = 0; index < nButtons; index++) {
            *(int*)((nint)buttons + index * 8) = *(int*)((nint)pSrcButtons + index * 8);
            char** text = (char**)((nint)buttons + index * 8 + 4);
            *text = null;
            CloneString(dialog, *(char**)((nint)pSrcButtons + index * 8 + 4), text);
        }
        *pClone = buttons;
        return 1;
    }

    /// <summary>
    /// Copies native entries into the managed collection in order. A null array counts as success
    /// (1), unlike in FreeButtons. Entries with null text are added with ButtonText left at its
    /// default, and duplicate ids are added as they are.
    /// </summary>
    internal static unsafe int AddButtons(AdImpTaskDialog* dialog, _TASKDIALOG_BUTTON* pButtons, uint nButtons, Autodesk.Windows.TaskDialogButtonCollection buttons) {
        if (pButtons == null) {
            return 1;
        }
        for (uint index = 0u; index < nButtons; index++) {
            Autodesk.Windows.TaskDialogButton button;
            button = default(Autodesk.Windows.TaskDialogButton);
            button.ButtonId = *(int*)((nint)pButtons + (nint)(index * 8u));
            char* text = *(char**)((nint)pButtons + (nint)(index * 8u) + 4);
            if (text != null) {
                button.ButtonText = new string(text);
            }
            ((System.Collections.ObjectModel.Collection<Autodesk.Windows.TaskDialogButton>)buttons).Add(button);
        }
        return 1;
    }

    /// <summary>
    /// Maps single common-button flag values to button ids; for example, 2 returns 6 and 32 returns
    /// 8. Any other value, including 0 or a combination such as 3, is returned unchanged.
    /// </summary>
    internal static unsafe int CommonButtonToId(AdImpTaskDialog* dialog, int id) {
        switch (id) {
        case 1:
            return 1;
        case 2:
            return 6;
        case 4:
            return 7;
        case 8:
            return 2;
        case 16:
            return 4;
        case 32:
            return 8;
        default:
            return id;
        }
    }

    /// <summary>
    /// When the window handle at offset 4 is set, the text is sent to that window by message, and
    /// the result is true for a nonzero reply. Otherwise the call goes to the managed dialog
    /// reached through the root at offset 8. SetActiveMainInstruction sends the same message with
    /// wParam 3 instead of 0.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool SetActiveContent(AdImpActiveTaskDialog* dialog, char* content) {
        HWND__* window = *(HWND__**)((nint)dialog + 4);
        if (window != null) {
            return SendMessageW(window, 1132u, 0u, (int)content) != 0;
        }
        string text = new string(content);
        return ActiveDialogRootDeref((dm*)((nint)dialog + 8)).SetContentText(text);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool SetActiveMainInstruction(AdImpActiveTaskDialog* dialog, char* mainInstruction) {
        HWND__* window = *(HWND__**)((nint)dialog + 4);
        if (window != null) {
            return SendMessageW(window, 1132u, 3u, (int)mainInstruction) != 0;
        }
        string text = new string(mainInstruction);
        return ActiveDialogRootDeref((dm*)((nint)dialog + 8)).SetMainInstruction(text);
    }

    /// <summary>
    /// Uses the same window-or-managed routing as SetActiveContent. Enable becomes 1 or 0 in
    /// lParam, and nothing reports whether the change took effect.
    /// </summary>
    internal static unsafe void EnableActiveButton(AdImpActiveTaskDialog* dialog, int buttonId, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool enable) {
        HWND__* window = *(HWND__**)((nint)dialog + 4);
        if (window != null) {
            SendMessageW(window, 1135u, (uint)buttonId, enable ? 1 : 0);
        } else {
            ActiveDialogRootDeref((dm*)((nint)dialog + 8)).EnableButton(buttonId, enable);
        }
    }

    /// <summary>
    /// Uses the same routing. The checked state goes in wParam and the focus request in lParam,
    /// each as 1 or 0.
    /// </summary>
    internal static unsafe void ClickActiveVerification(AdImpActiveTaskDialog* dialog, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool checkedState, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool setKeyboardFocusToCheckBox) {
        HWND__* window = *(HWND__**)((nint)dialog + 4);
        if (window != null) {
            SendMessageW(window, 1137u, (uint)(checkedState ? 1 : 0), setKeyboardFocusToCheckBox ? 1 : 0);
        } else {
            ActiveDialogRootDeref((dm*)((nint)dialog + 8)).ClickVerification(checkedState, setKeyboardFocusToCheckBox);
        }
    }

    /// <summary>
    /// Looks up pszId in the managed dictionary behind the native root and updates only an existing
    /// entry. An unknown id returns false and adds nothing. The value is copied into a new managed
    /// string.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool SetHideableDialogTitle(AdImpHideableDialogSettingsDictionary* dictionary, char* pszId, char* pszValue) {
        Autodesk.Internal.Windows.HideableDialogSettings settings = null;
        string id = new string(pszId);
        if (!((System.Collections.Generic.Dictionary<string, Autodesk.Internal.Windows.HideableDialogSettings>)SettingsDictionaryRootGet((dn*)dictionary)).TryGetValue(id, out settings)) {
            return false;
        }
        settings.Title = new string(pszValue);
        return true;
    }

    /// <summary>
    /// Uses the same lookup as SetHideableDialogTitle, but updates Category.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool SetHideableDialogCategory(AdImpHideableDialogSettingsDictionary* dictionary, char* pszId, char* pszValue) {
        Autodesk.Internal.Windows.HideableDialogSettings settings = null;
        string id = new string(pszId);
        if (!((System.Collections.Generic.Dictionary<string, Autodesk.Internal.Windows.HideableDialogSettings>)SettingsDictionaryRootGet((dn*)dictionary)).TryGetValue(id, out settings)) {
            return false;
        }
        settings.Category = new string(pszValue);
        return true;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool SetHideableDialogApplication(AdImpHideableDialogSettingsDictionary* dictionary, char* pszId, char* pszValue) {
        Autodesk.Internal.Windows.HideableDialogSettings settings = null;
        string id = new string(pszId);
        if (!((System.Collections.Generic.Dictionary<string, Autodesk.Internal.Windows.HideableDialogSettings>)SettingsDictionaryRootGet((dn*)dictionary)).TryGetValue(id, out settings)) {
            return false;
        }
        settings.Application = new string(pszValue);
        return true;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool SetHideableDialogPreview(AdImpHideableDialogSettingsDictionary* dictionary, char* pszId, char* pszValue) {
        Autodesk.Internal.Windows.HideableDialogSettings settings = null;
        string id = new string(pszId);
        if (!((System.Collections.Generic.Dictionary<string, Autodesk.Internal.Windows.HideableDialogSettings>)SettingsDictionaryRootGet((dn*)dictionary)).TryGetValue(id, out settings)) {
            return false;
        }
        settings.Preview = new string(pszValue);
        return true;
    }

    /// <summary>
    /// Returns 0 for an unknown id, so a stored result of 0 and a missing entry look the same to
    /// the caller.
    /// </summary>
    internal static unsafe int GetHideableDialogResult(AdImpHideableDialogSettingsDictionary* dictionary, char* pszId) {
        Autodesk.Internal.Windows.HideableDialogSettings settings = null;
        string id = new string(pszId);
        if (!((System.Collections.Generic.Dictionary<string, Autodesk.Internal.Windows.HideableDialogSettings>)SettingsDictionaryRootGet((dn*)dictionary)).TryGetValue(id, out settings)) {
            return 0;
        }
        return settings.Result;
    }

    /// <summary>
    /// Unlike GetHideableDialogResult, a missing id is reported as false, so the caller can tell
    /// whether the result was stored.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool SetHideableDialogResult(AdImpHideableDialogSettingsDictionary* dictionary, char* pszId, int nResult) {
        Autodesk.Internal.Windows.HideableDialogSettings settings = null;
        string id = new string(pszId);
        if (!((System.Collections.Generic.Dictionary<string, Autodesk.Internal.Windows.HideableDialogSettings>)SettingsDictionaryRootGet((dn*)dictionary)).TryGetValue(id, out settings)) {
            return false;
        }
        settings.Result = nResult;
        return true;
    }
}
