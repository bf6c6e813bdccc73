using System;

namespace Autodesk.Navisworks.OdViewDll {
  /// <summary>
  /// While one lives, the main frame window is disabled, so the frame behaves as the owner of a
  /// modal window; disposing enables it again, once.
  /// </summary>
  public partial class MakeFrameModal {
    public unsafe MakeFrameModal() {
      Module1.DisableWindowControl(Module1.GetFrameWindow(Module1.GetMainFrame()));
    }

    protected virtual unsafe void Dispose(bool disposing) {
      if (!m_disposed) {
        m_disposed = true;
        Module1.EnableWindowControl(Module1.GetFrameWindow(Module1.GetMainFrame()));
      }
    }

    ~MakeFrameModal() {
      Dispose(false);
    }

    private bool m_disposed = false;
  }
} // namespace Autodesk.Navisworks.OdViewDll
