/*
 * Checks that the native hideable-dialog settings calls work on the same managed dictionary that
 * TaskDialog.HideableDialogSettingsDictionary exposes. The handle from
 * TaskDialogGetSettingsDictionary is created once and reused, and every add or set through it
 * shows up in that dictionary. The dictionary is static and shared by all tests, so Dispose
 * empties it after each one. That keeps Assert.Empty and Assert.Single from depending on test
 * order.
 */
using System;
using Autodesk.Internal.Windows;
using Autodesk.Windows;
using Xunit;

public unsafe class HideableSettingsTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, but the dictionary is static. Without this, the
    /// second test's Assert.Empty would still see the "Overwrite" entry.
    /// </summary>
    public void Dispose() => TaskDialog.HideableDialogSettingsDictionary.Clear();

    [Fact]
    public void SettingsAddedThroughTheWrapperAreFoundAndChangedInTheLibrarysDictionary()
    {
        AdHideableDialogSettingsDictionary* settings = Module1.TaskDialogGetSettingsDictionary();
        // Two calls give the same pointer, and it equals CurrentSettingsDictionary, so the native
        // dictionary is made once and then cached.
        Assert.True(settings == Module1.TaskDialogGetSettingsDictionary() && settings == Module1.CurrentSettingsDictionary);
        // The first pointer-sized field of the native object is read as a dn* handle, which
        // resolves to that very managed dictionary instance.
        Assert.Same(TaskDialog.HideableDialogSettingsDictionary, Module1.SettingsDictionaryRootGet(*(dn**)settings));
        // fixed pins each literal, so the address of its first char can be passed as a
        // null-terminated wide string.
        fixed (char* id = "Overwrite", title = "Title", category = "Files", application = "Viewer", preview = "Preview", other = "Other")
        {
            Assert.True(Module1.HideableDialogSettingsAdd(settings, id, title, category, application, preview));
            Assert.True(Module1.HideableDialogSettingsContains(settings, id));
            // The && chain stops at the first false, so the check fails as soon as any setter
            // reports the id as missing. The result 6 is read back on the next line.
            Assert.True(Module1.SetHideableDialogTitle(settings, id, other) && Module1.SetHideableDialogCategory(settings, id, other) && Module1.SetHideableDialogApplication(settings, id, other)
                && Module1.SetHideableDialogPreview(settings, id, other) && Module1.SetHideableDialogResult(settings, id, 6));
            Assert.Equal(6, Module1.GetHideableDialogResult(settings, id));
        }
        HideableDialogSettings added = TaskDialog.HideableDialogSettingsDictionary["Overwrite"];
        // Id keeps the key, while the four text fields all hold the last value set, "Other",
        // rather than the values given to Add.
        Assert.Equal(new[] { "Overwrite", "Other", "Other", "Other", "Other" }, new[] { added.Id, added.Title, added.Category, added.Application, added.Preview });
    }

    [Fact]
    public void AnEmptyIdAddsNothingEmptyFieldsStayUnsetAndUnknownIdsChangeNothing()
    {
        AdHideableDialogSettingsDictionary* settings = Module1.TaskDialogGetSettingsDictionary();
        fixed (char* id = "Close", empty = "", unknown = "Unknown", value = "Value")
        {
            // Both an empty id and a null id are refused, and neither leaves an entry behind.
            Assert.False(Module1.HideableDialogSettingsAdd(settings, empty, value, value, value, value));
            Assert.False(Module1.HideableDialogSettingsAdd(settings, null, value, value, value, value));
            Assert.Empty(TaskDialog.HideableDialogSettingsDictionary);
            // Empty and null field texts are both accepted, and the final assertion shows both are
            // stored as null.
            Assert.True(Module1.HideableDialogSettingsAdd(settings, id, empty, null, empty, null));
            Assert.False(Module1.HideableDialogSettingsContains(settings, unknown));
            // The || chain makes a single true from any setter fail the check, so every setter
            // must return false for an unknown id.
            Assert.False(Module1.SetHideableDialogTitle(settings, unknown, value) || Module1.SetHideableDialogCategory(settings, unknown, value) || Module1.SetHideableDialogApplication(settings, unknown, value)
                || Module1.SetHideableDialogPreview(settings, unknown, value) || Module1.SetHideableDialogResult(settings, unknown, 6));
            // An unknown id and a known id whose result was never set both read as 0.
            Assert.Equal(0, Module1.GetHideableDialogResult(settings, unknown));
            Assert.Equal(0, Module1.GetHideableDialogResult(settings, id));
        }
        HideableDialogSettings added = Assert.Single(TaskDialog.HideableDialogSettingsDictionary.Values);
        Assert.Equal(new string[] { "Close", null, null, null, null }, new[] { added.Id, added.Title, added.Category, added.Application, added.Preview });
    }
}
