/*
 * Paints a ProgressCustom to a bitmap and checks single pixels to pin down its layout. The icon
 * sits at the top-left, and a bar with a one-pixel black outline sits below it, filled blue up to
 * Value and light gray after that. Value is clamped to a Maximum derived from the width. The
 * helpers build solid 16x16 icons, wrap them in an NWImageList and render the control off-screen
 * with DrawToBitmap.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.Navisworks.Gui.Logic;
using Autodesk.Navisworks.OdViewDll;
using Xunit;

public class ProgressCustomTests
{
    private static Image Icon(Color color)
    {
        Bitmap icon = new Bitmap(16, 16);
        using (Graphics graphics = Graphics.FromImage(icon))
        {
            graphics.Clear(color);
        }
        return icon;
    }

    private static ProgressCustom Progress(int width, params Color[] icons)
    {
        List<Image> images = new List<Image>();
        foreach (Color color in icons)
        {
            images.Add(Icon(color));
        }
        return new ProgressCustom(new NWImageList(images)) { Size = new Size(width, 30) };
    }

    private static Bitmap Paint(Control control)
    {
        Bitmap bitmap = new Bitmap(control.Width, control.Height);
        control.DrawToBitmap(bitmap, new Rectangle(Point.Empty, control.Size));
        return bitmap;
    }

    private static void AssertColor(Color expected, Bitmap bitmap, int x, int y)
    {
        Assert.Equal(expected.ToArgb(), bitmap.GetPixel(x, y).ToArgb());
    }

    [Fact]
    public void PaintsTheIconAndTheOutlinedBarBelowIt()
    {
        ProgressCustom progress = Progress(100, Color.Red);
        progress.BaseImageIndex = 0;
        // The icon covers rows 0 to 15, row 16 is a gap, and the outline is rows 17 and 23 plus
        // columns 0 and 99. Value 40 therefore fills x 1 to 40 blue and leaves x 41 to 98 light
        // gray.
        progress.Value = 40;
        Bitmap bitmap = Paint(progress);

        AssertColor(Color.Red, bitmap, 0, 0);
        AssertColor(Color.Red, bitmap, 15, 15);
        Assert.NotEqual(Color.Black.ToArgb(), bitmap.GetPixel(50, 16).ToArgb());
        for (int x = 0; x < 100; x++)
        {
            AssertColor(Color.Black, bitmap, x, 17);
            AssertColor(Color.Black, bitmap, x, 23);
        }
        Assert.NotEqual(Color.Black.ToArgb(), bitmap.GetPixel(50, 24).ToArgb());
        for (int y = 18; y < 23; y++)
        {
            AssertColor(Color.Black, bitmap, 0, y);
            AssertColor(Color.Blue, bitmap, 1, y);
            AssertColor(Color.Blue, bitmap, 40, y);
            AssertColor(Color.LightGray, bitmap, 41, y);
            AssertColor(Color.LightGray, bitmap, 98, y);
            AssertColor(Color.Black, bitmap, 99, y);
        }
    }

    [Fact]
    public void ValueIsClampedToTheMaximumOfTheCurrentWidth()
    {
        ProgressCustom progress = Progress(100, Color.Red);
        progress.Value = 90;
        progress.Width = 60;
        // Maximum is the width minus the two outline pixels: 60 - 2 = 58. The earlier Value of 90
        // reads back as 58 after painting, so the fill ends at x 58 and the right border moves to
        // x 59.
        Assert.Equal(58, progress.Maximum);

        Bitmap bitmap = Paint(progress);

        Assert.Equal(58, progress.Value);
        AssertColor(Color.Blue, bitmap, 58, 20);
        AssertColor(Color.Black, bitmap, 59, 20);
        AssertColor(Color.Black, bitmap, 30, 17);
    }

    [Fact]
    public void WithoutAnImageListTheBarStartsHalfwayDown()
    {
        // With no image list the bar top sits at half the height, 30 / 2 = 15. Value 10 fills x 1
        // to 10 on row 18.
        ProgressCustom progress = new ProgressCustom(null) { Size = new Size(40, 30), Value = 10 };
        Bitmap bitmap = Paint(progress);

        AssertColor(Color.Black, bitmap, 20, 15);
        AssertColor(Color.Blue, bitmap, 10, 18);
        AssertColor(Color.LightGray, bitmap, 11, 18);
    }

    [Fact]
    public void IconFollowsBaseAndOffsetAndANewBaseDropsTheOffset()
    {
        ProgressCustom progress = Progress(100, Color.Red, Color.Lime, Color.Yellow);
        // Before BaseImageIndex is set, no icon is drawn, so the corner is not red.
        Bitmap blank = Paint(progress);
        Assert.NotEqual(Color.Red.ToArgb(), blank.GetPixel(5, 5).ToArgb());

        using (Form form = new Form())
        {
            form.Controls.Add(progress);
            form.Show();
            Application.DoEvents();
            int repaints = 0;
            // The four assignments below raise only two Invalidated events. The bitmap Paint calls
            // are not counted.
            progress.Invalidated += delegate { repaints++; };

            progress.BaseImageIndex = 0;
            // The icon drawn is base plus offset, 0 + 2 = image 2, which is yellow.
            progress.IconOffset = 2;
            AssertColor(Color.Yellow, Paint(progress), 5, 5);
            progress.BaseImageIndex = 0;
            AssertColor(Color.Yellow, Paint(progress), 5, 5);
            // Setting a different base drops the offset, so image 1 (lime) is drawn rather than 1
            // + 2. Setting the same base 0 again above kept the offset.
            progress.BaseImageIndex = 1;
            AssertColor(Color.Lime, Paint(progress), 5, 5);
            Assert.Equal(2, repaints);
        }
    }
}
