// Stand-in for the GDI+ C++ headers ApplicationFrame was built against (the Gdiplus namespace types and
// the flat Gdip* API): not the real headers. The types are shells with the x86 layouts the code
// reads; the calls go to the real flat API, libgdiplus under Mono ("gdiplus.dll"). As with GDI+
// on Windows, the host starts GDI+ (GdiplusStartup, or any System.Drawing use) before drawing.
using System.Runtime.InteropServices;

namespace Gdiplus
{
    internal enum Status { Ok = 0 }
    internal enum Unit { UnitWorld = 0 }
    internal enum FillMode { }
    internal enum ColorAdjustType { }
    internal enum WrapMode { }

    internal struct GpPen { }
    internal struct GpPath { }
    internal struct GpGraphics { }
    internal struct GpBrush { }
    internal struct GpImageAttributes { }

    /// <summary>ARGB at 0.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct Color { }
    /// <summary>Old colour at 0, new colour at 4.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ColorMap { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct Point { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct Rect { }
    /// <summary>Native handle at 0, last status at 4 (Pen, Graphics, GraphicsPath, ImageAttributes).</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct Pen { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct Graphics { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct GraphicsPath { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ImageAttributes { }
    /// <summary>Vtable at 0, native handle at 4, last status at 8.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct Brush { }
}

unsafe partial class Module1
{
    [DllImport("gdiplus.dll")] internal static extern void GdipFree(void* ptr);
    [DllImport("gdiplus.dll")] internal static extern Gdiplus.Status GdipDeleteGraphics(int graphics);
    [DllImport("gdiplus.dll")] internal static extern Gdiplus.Status GdipFillRectangleI(int graphics, int brush, int x, int y, int width, int height);
    [DllImport("gdiplus.dll")] internal static extern Gdiplus.Status GdipCreatePen1(uint color, float width, Gdiplus.Unit unit, Gdiplus.GpPen** pen);
    [DllImport("gdiplus.dll")] internal static extern Gdiplus.Status GdipDeletePen(Gdiplus.GpPen* pen);
    [DllImport("gdiplus.dll")] internal static extern Gdiplus.Status GdipCreatePath(Gdiplus.FillMode brushMode, Gdiplus.GpPath** path);
    [DllImport("gdiplus.dll")] internal static extern Gdiplus.Status GdipDeletePath(Gdiplus.GpPath* path);
    [DllImport("gdiplus.dll")] internal static extern Gdiplus.Status GdipResetPath(Gdiplus.GpPath* path);
    [DllImport("gdiplus.dll")] internal static extern Gdiplus.Status GdipAddPathLineI(Gdiplus.GpPath* path, int x1, int y1, int x2, int y2);
    [DllImport("gdiplus.dll")] internal static extern Gdiplus.Status GdipAddPathRectangleI(Gdiplus.GpPath* path, int x, int y, int width, int height);
    [DllImport("gdiplus.dll")] internal static extern Gdiplus.Status GdipDrawLineI(Gdiplus.GpGraphics* graphics, Gdiplus.GpPen* pen, int x1, int y1, int x2, int y2);
    [DllImport("gdiplus.dll")] internal static extern Gdiplus.Status GdipDrawPath(Gdiplus.GpGraphics* graphics, Gdiplus.GpPen* pen, Gdiplus.GpPath* path);
    [DllImport("gdiplus.dll")] internal static extern Gdiplus.Status GdipFillPath(Gdiplus.GpGraphics* graphics, Gdiplus.GpBrush* brush, Gdiplus.GpPath* path);
    [DllImport("gdiplus.dll")] internal static extern Gdiplus.Status GdipRestoreGraphics(Gdiplus.GpGraphics* graphics, uint state);
    [DllImport("gdiplus.dll")] internal static extern Gdiplus.Status GdipCreateImageAttributes(Gdiplus.GpImageAttributes** imageattr);
    [DllImport("gdiplus.dll")] internal static extern Gdiplus.Status GdipDisposeImageAttributes(Gdiplus.GpImageAttributes* imageattr);
    [DllImport("gdiplus.dll")] internal static extern Gdiplus.Status GdipSetImageAttributesColorKeys(Gdiplus.GpImageAttributes* imageattr, Gdiplus.ColorAdjustType type, int enableFlag, uint colorLow, uint colorHigh);
    [DllImport("gdiplus.dll")] internal static extern Gdiplus.Status GdipSetImageAttributesRemapTable(Gdiplus.GpImageAttributes* imageattr, Gdiplus.ColorAdjustType type, int enableFlag, uint mapSize, Gdiplus.ColorMap* map);
    [DllImport("gdiplus.dll")] internal static extern Gdiplus.Status GdipSetImageAttributesWrapMode(Gdiplus.GpImageAttributes* imageattr, Gdiplus.WrapMode wrap, uint argb, int clamp);
}
