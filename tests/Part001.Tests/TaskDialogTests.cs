using Xunit;

public unsafe class TaskDialogTests
{
    [Fact]
    public void TitleSetThroughTheWrapperIsReadBack()
    {
        AdTaskDialog dialog;
        Module1.axu(&dialog);
        fixed (char* title = "Export")
        {
            Assert.Equal(1, Module1.ayo(&dialog, title));
        }
        Assert.Equal("Export", new string(Module1.GetWindowTitle(*(AdImpTaskDialog**)&dialog)));
        Module1.axv(&dialog);
        Assert.Equal(0, *(int*)&dialog);
    }
}
