using System;
using Autodesk.Internal.Windows;
using Autodesk.Windows;
using Xunit;

public unsafe class HideableSettingsTests : IDisposable
{
    public void Dispose() => TaskDialog.HideableDialogSettingsDictionary.Clear();

    [Fact]
    public void SettingsAddedThroughTheWrapperAreFoundAndChangedInTheLibrarysDictionary()
    {
        AdHideableDialogSettingsDictionary* settings = Module1.axr();
        Assert.True(settings == Module1.axr() && settings == Module1.qo);
        Assert.Same(TaskDialog.HideableDialogSettingsDictionary, Module1.SettingsDictionaryRootGet(*(dn**)settings));
        fixed (char* id = "Overwrite", title = "Title", category = "Files", application = "Viewer", preview = "Preview", other = "Other")
        {
            Assert.True(Module1.azm(settings, id, title, category, application, preview));
            Assert.True(Module1.azl(settings, id));
            Assert.True(Module1.azh(settings, id, other) && Module1.azi(settings, id, other) && Module1.azj(settings, id, other)
                && Module1.azk(settings, id, other) && Module1.azg(settings, id, 6));
            Assert.Equal(6, Module1.azf(settings, id));
        }
        HideableDialogSettings added = TaskDialog.HideableDialogSettingsDictionary["Overwrite"];
        Assert.Equal(new[] { "Overwrite", "Other", "Other", "Other", "Other" }, new[] { added.Id, added.Title, added.Category, added.Application, added.Preview });
    }

    [Fact]
    public void AnEmptyIdAddsNothingEmptyFieldsStayUnsetAndUnknownIdsChangeNothing()
    {
        AdHideableDialogSettingsDictionary* settings = Module1.axr();
        fixed (char* id = "Close", empty = "", unknown = "Unknown", value = "Value")
        {
            Assert.False(Module1.azm(settings, empty, value, value, value, value));
            Assert.False(Module1.azm(settings, null, value, value, value, value));
            Assert.Empty(TaskDialog.HideableDialogSettingsDictionary);
            Assert.True(Module1.azm(settings, id, empty, null, empty, null));
            Assert.False(Module1.azl(settings, unknown));
            Assert.False(Module1.azh(settings, unknown, value) || Module1.azi(settings, unknown, value) || Module1.azj(settings, unknown, value)
                || Module1.azk(settings, unknown, value) || Module1.azg(settings, unknown, 6));
            Assert.Equal(0, Module1.azf(settings, unknown));
            Assert.Equal(0, Module1.azf(settings, id));
        }
        HideableDialogSettings added = Assert.Single(TaskDialog.HideableDialogSettingsDictionary.Values);
        Assert.Equal(new string[] { "Close", null, null, null, null }, new[] { added.Id, added.Title, added.Category, added.Application, added.Preview });
    }
}
