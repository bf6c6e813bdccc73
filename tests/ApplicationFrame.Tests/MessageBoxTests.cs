/*
 * Calls the small static helpers in Module1 directly through using static: button mask conversion,
 * bit counting, bounded wide-string copying, and null-or-empty checks on both char pointers and
 * strings.
 */
using Autodesk.UICore;
using Xunit;
using static Module1;

public unsafe class MessageBoxTests
{
    [Theory]
    [InlineData(1 | 4 | 32, 1 | 4 | 32)]
    [InlineData(64 | 1, 64 | 1)]
    public void ToNativeButtonsPassesBitsOneToThirtyTwoAndReturnsAnyOtherInput(int buttons, int native)
    {
        Assert.Equal(native, ToNativeButtons(buttons));
        Assert.Equal(native, ToNativeButtons((AdMessageBox.StandardButton)buttons));
    }

    [Theory]
    [InlineData(0x29, 3)]
    [InlineData(int.MinValue, 1)]
    public void CountBitsCountsTheSignBit(int bits, int count) => Assert.Equal(count, CountBits(bits));

    [Theory]
    [InlineData("0123456789", 5, "4:0123")]
    [InlineData("0123456789", 10, "9:012345678")]
    [InlineData("0123456789", 20, "10:0123456789")]
    [InlineData("", 20, "0:")]
    [InlineData(null, 20, "0:")]
    public void CopyStringMeasuresTruncatesAndEndsEveryCopy(string text, int count, string copied)
    {
        char* dest = stackalloc char[24];
        // Seeding 'x' proves that even an empty copy writes the terminator, because new
        // string(dest) has to come out empty.
        dest[0] = 'x';
        fixed (char* src = text)
        {
            // A null destination with size 0 only measures the source and returns its length,
            // which is 0 for a null source.
            Assert.Equal((uint)(text ?? "").Length, CopyString(src, null, 0));
            Assert.Equal(copied, CopyString(src, dest, (uint)count) + ":" + new string(dest));
        }
    }

    [Fact]
    public void NullAndEmptyStringsAreTold()
    {
        fixed (char* empty = "", text = "a")
        {
            Assert.Equal(new[] { 1, 1, 0 }, new[] { IsNullOrEmpty((char*)null), IsNullOrEmpty(empty), IsNullOrEmpty(text) });
            Assert.Equal("a", WcharToString(text));
        }
        Assert.Equal(new[] { 1, 1, 0 }, new[] { IsNullOrEmpty((string)null), IsNullOrEmpty(""), IsNullOrEmpty("a") });
    }
}
