/*
 * Runs the module's GDI+ wrapper calls against real GDI+. Bitmaps and native brushes are made with
 * gdiplus.dll flat functions, the wrappers draw on them, and pixels are read back. Each wrapper is
 * read as ints holding a native handle and a status. The tests check painting and the status rule:
 * a successful call leaves an earlier failure in place, and a failed one records its own status.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;
using static Module1;
using Gp = Gdiplus;

public unsafe class GdiplusTests
{
    const string Lib = "gdiplus.dll";
    [DllImport(Lib)] static extern int GdipCreateBitmapFromScan0(int w, int h, int stride, int format, uint* scan0, out int bitmap);
    [DllImport(Lib)] static extern int GdipGetImageGraphicsContext(int image, out int graphics);
    [DllImport(Lib)] static extern int GdipGraphicsClear(int graphics, uint argb);
    [DllImport(Lib)] static extern int GdipBitmapGetPixel(int bitmap, int x, int y, out uint argb);
    [DllImport(Lib)] static extern int GdipCreateSolidFill(uint argb, out int brush);
    [DllImport(Lib)] static extern int GdipSaveGraphics(int graphics, out uint state);
    [DllImport(Lib)] static extern int GdipDrawImageRectRectI(int g, int image, int x, int y, int w, int h, int sx, int sy, int sw, int sh, int unit, int attributes, IntPtr callback, IntPtr data);
    [DllImport(Lib)] static extern void* GdipAlloc(uint size);

    const uint White = 0xFFFFFFFF, Red = 0xFFFF0000, Green = 0xFF00FF00, Blue = 0xFF0000FF, Black = 0xFF000000;

    /// <summary>
    /// Creating a System.Drawing bitmap starts GDI+ for the process, which the flat calls need
    /// before they work.
    /// </summary>
    static GdiplusTests() => new System.Drawing.Bitmap(1, 1).Dispose();

    /// <summary>A white n x n bitmap; graphics gets the wrapper (handle, last status) of a graphics on it.</summary>
    static int Canvas(int n, Gp.Graphics* graphics)
    {
        // Stride 0 and no pixel data let GDI+ allocate the bitmap. The graphics handle goes
        // straight into the wrapper's first int.
        GdipCreateBitmapFromScan0(n, n, 0, 0x26200A, null, out int bitmap);
        GdipGetImageGraphicsContext(bitmap, out *(int*)graphics);
        GdipGraphicsClear(*(int*)graphics, White);
        return bitmap;
    }

    static uint[] Pixels(int bitmap, params int[] xy)
    {
        var argb = new uint[xy.Length / 2];
        for (int i = 0; i < argb.Length; i++) GdipBitmapGetPixel(bitmap, xy[2 * i], xy[2 * i + 1], out argb[i]);
        return argb;
    }

    /// <summary>
    /// A wrapper read as ints: the native handle, then the status.
    /// </summary>
    static int* I(void* wrapper) => (int*)wrapper;

    [Fact]
    public void RectanglesLinesAndPathsArePainted()
    {
        Gp.Graphics* g = stackalloc Gp.Graphics[1];
        Gp.Brush* brush = stackalloc Gp.Brush[1];
        Gp.Pen* pen = stackalloc Gp.Pen[1];
        Gp.GraphicsPath* path = stackalloc Gp.GraphicsPath[1];
        Gp.Rect* rect = stackalloc Gp.Rect[1];
        Gp.Point* from = stackalloc Gp.Point[2], to = from + 1;
        Gp.Color* red = stackalloc Gp.Color[2], black = red + 1;
        int bitmap = Canvas(32, g);
        // The brush wrapper keeps its native handle in its second int.
        GdipCreateSolidFill(Blue, out I(brush)[1]);
        // A default-constructed color is opaque black.
        Assert.Equal(Black, *(uint*)ConstructColor(black));
        ConstructPen(pen, ConstructColor(red, Red), 3);
        ConstructPath(path, 0);
        Assert.True(I(pen)[0] != 0 && I(pen)[1] == 0 && I(path)[0] != 0 && I(path)[1] == 0);
        // An earlier failure (10, FileNotFound) stays recorded through the successful calls below.
        I(g)[1] = I(path)[1] = 10;
        // Covers x 0 to 3 and y 1 to 5: (0,1) and (3,5) turn blue, while (0,0) and (4,5) stay
        // white.
        FillRectangle(g, brush, InitializeRect(rect, 0, 1, 4, 5));
        // Covers x 10 and 11 and y 0 and 1, so (11,1) is blue and (12,1) white.
        FillRectangle(g, brush, 10, 0, 2, 2);
        DrawLine(g, pen, 0, 20, 31, 20);
        AddPathLine(path, ConstructPoint(from, 16, 0), ConstructPoint(to, 16, 12));
        ResetPath(path);
        // to still holds (16,12), so this line runs from (8,8) to (16,12) through its midpoint
        // (12,10). The reset dropped the vertical line at x 16, so (16,6) stays white.
        AddPathLine(path, ConstructPoint(from, 8, 8), to);
        DrawPath(g, pen, path);
        ResetPath(path);
        // A 6 by 6 square from (24,24): (27,27) lies inside it and (27,31) below it.
        AddPathRectangle(path, InitializeRect(rect, 24, 24, 6, 6));
        FillPath(g, brush, path);
        GdipSaveGraphics(I(g)[0], out uint state);
        RestoreGraphics(g, state);
        Assert.Equal(new[] { 10, 10 }, new[] { I(g)[1], I(path)[1] });
        DeletePath(path);
        DeletePen(pen);
        DeleteGraphics(g);
        // Blue rectangles, a red line along row 20, of the path's two lines only the second, a blue path rectangle.
        Assert.Equal(new[] { White, Blue, Blue, White, Blue, White, Red, White, Red, White, Blue, White },
            Pixels(bitmap, 0, 0, 0, 1, 3, 5, 4, 5, 11, 1, 12, 1, 15, 20, 16, 6, 12, 10, 16, 14, 27, 27, 27, 31));
        // A block from GdipAlloc is given back through the module's free call.
        FreeGdiplusMemory(GdipAlloc(16));
    }

    [Fact]
    public void ImageAttributesRemapAndKeyColoursOutWhenDrawn()
    {
        Gp.Graphics* g = stackalloc Gp.Graphics[1];
        Gp.ImageAttributes* remap = stackalloc Gp.ImageAttributes[2], key = remap + 1;
        // A red to green map, a red and blue source row, black.
        uint* colors = stackalloc uint[5] { Red, Green, Red, Blue, Black };
        int bitmap = Canvas(2, g);
        // The 2 by 1 source reads its two pixels, red then blue, from colors at 8 bytes per row.
        GdipCreateBitmapFromScan0(2, 1, 8, 0x26200A, colors + 2, out int source);
        ConstructImageAttributes(remap);
        ConstructImageAttributes(key);
        Assert.True(I(remap)[0] != 0 && I(remap)[1] == 0);
        I(remap)[1] = I(key)[1] = 10;
        // colors read as one color map entry: old red, new green.
        SetRemapTable(remap, 1, (Gp.ColorMap*)colors, 0);
        SetWrapMode(remap, 0, (Gp.Color*)(colors + 4), 0);
        // A key range from blue to blue makes the blue pixels transparent.
        SetColorKey(key, (Gp.Color*)(colors + 3), (Gp.Color*)(colors + 3), 0);
        // Row 0 is drawn with the remap and row 1 with the key.
        GdipDrawImageRectRectI(I(g)[0], source, 0, 0, 2, 1, 0, 0, 2, 1, 2, I(remap)[0], IntPtr.Zero, IntPtr.Zero);
        GdipDrawImageRectRectI(I(g)[0], source, 0, 1, 2, 1, 0, 0, 2, 1, 2, I(key)[0], IntPtr.Zero, IntPtr.Zero);
        Assert.Equal(new[] { 10, 10 }, new[] { I(remap)[1], I(key)[1] });
        DestroyImageAttributes(remap);
        DestroyImageAttributes(key);
        DeleteGraphics(g);
        // Row 0: red became green and blue stayed. Row 1: red stayed and blue was keyed out, so
        // the white canvas shows.
        Assert.Equal(new[] { Green, Blue, Red, White }, Pixels(bitmap, 0, 0, 1, 0, 0, 1, 1, 1));
    }

    static void Fails(void* wrapper, Func<Gp.Status> call)
    {
        // The status is cleared first, so a 2 read afterwards can only come from the call.
        I(wrapper)[1] = 0;
        Assert.Equal(2, (int)call());
        Assert.Equal(2, I(wrapper)[1]);
    }

    [Fact]
    public void FailedCallsRecordTheirStatus()
    {
        // Null graphics, brush, pen, path and attributes handles: every call fails with InvalidParameter (2).
        Gp.Graphics* g = stackalloc Gp.Graphics[1];
        Gp.Brush* brush = stackalloc Gp.Brush[1];
        Gp.GraphicsPath* path = stackalloc Gp.GraphicsPath[1];
        Gp.ImageAttributes* attributes = stackalloc Gp.ImageAttributes[1];
        int* zeros = stackalloc int[4];
        Fails(g, () => FillRectangle(g, brush, (Gp.Rect*)zeros));
        Fails(g, () => FillRectangle(g, brush, 0, 0, 1, 1));
        Fails(g, () => DrawLine(g, (Gp.Pen*)zeros, 0, 0, 1, 1));
        // A null pen pointer is taken as a null handle and also ends in InvalidParameter.
        Fails(g, () => DrawPath(g, null, path));
        Fails(g, () => FillPath(g, brush, path));
        Fails(g, () => RestoreGraphics(g, 0));
        // Path and attributes calls record the failure on their own wrapper, not on the graphics.
        Fails(path, () => ResetPath(path));
        Fails(path, () => AddPathLine(path, (Gp.Point*)zeros, (Gp.Point*)zeros));
        Fails(path, () => AddPathRectangle(path, (Gp.Rect*)zeros));
        Fails(attributes, () => SetColorKey(attributes, (Gp.Color*)zeros, (Gp.Color*)zeros, 0));
        Fails(attributes, () => SetRemapTable(attributes, 1, (Gp.ColorMap*)zeros, 0));
        Fails(attributes, () => SetWrapMode(attributes, 0, (Gp.Color*)zeros, 0));
    }
}
