// Stand-in for the WPF side of the vendor UI library (Autodesk.Windows.ComponentManager, the
// ribbon and toolbar sources, the toolbar controls, the application menu and
// Autodesk.Internal.Windows.ToolTip): not the real library. These derive from WPF types where
// ApplicationFrame casts them to WPF types, so they need WPF (absent on Mono).
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media;
using Autodesk.Private.Windows.ToolBars;
using Autodesk.Windows.ToolBars;

namespace Autodesk.Windows
{
    public class RibbonItem : INotifyPropertyChanged
    {
        bool enabled = true, visible = true;
        public event PropertyChangedEventHandler PropertyChanged;
        public bool IsEnabled { get => enabled; set => Set(ref enabled, value); }
        public bool IsVisible { get => visible; set => Set(ref visible, value); }
        void Set(ref bool field, bool value, [CallerMemberName] string name = null)
        {
            if (field == value) return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    public class RibbonControl
    {
        public bool OffsetTabs;
    }

    /// <summary>A popup that tells when it opens and closes.</summary>
    public class ApplicationMenu : Popup
    {
        public event EventHandler<EventArgs> Opening, Closing;
        static ApplicationMenu()
        {
            IsOpenProperty.OverrideMetadata(typeof(ApplicationMenu), new FrameworkPropertyMetadata((d, e) =>
            {
                ApplicationMenu menu = (ApplicationMenu)d;
                ((bool)e.NewValue ? menu.Opening : menu.Closing)?.Invoke(menu, EventArgs.Empty);
            }));
        }
    }

    public class KeyTipManager
    {
        public bool TextEntry;
        public bool IsTextEntryInProgress() => TextEntry;
    }

    public class ComponentSettings
    {
        Popup keyTipPopup;
        public KeyTipManager KeyTipManager { get; } = new KeyTipManager();
        public Popup ApplicationButtonKeyTipPopup => keyTipPopup ?? (keyTipPopup = new Popup());
    }

    public static class ComponentManager
    {
        static RibbonControl ribbon;
        static QuickAccessToolBarLocation location;
        static ApplicationMenu menu;
        public static event PropertyChangedEventHandler PropertyChanged;
        /// <summary>Raised by ProcessHelp; a handler that shows help sets Handled.</summary>
        public static event EventHandler<HandledEventArgs> Help;

        public static ComponentSettings Settings { get; } = new ComponentSettings();
        /// <summary>Made on first use (WPF popups belong to an STA thread).</summary>
        public static ApplicationMenu ApplicationMenu => menu ?? (menu = new ApplicationMenu());
        public static ToolBarControl InfoCenterToolBar { get; set; }
        public static HwndSource InfoCenterToolBarHost { get; set; }
        public static QuickAccessToolBarSource QuickAccessToolBar { get; set; }
        public static bool IsApplicationButtonVisible { get; set; }
        public static bool IsApplicationButtonEnabled { get; set; }
        public static bool IsApplicationFrameEnabled { get; set; }
        public static bool IsVistaCompositionEnabled { get; set; }
        public static bool IsApplicationActive { get; set; }
        public static bool IsNCActive { get; set; }
        public static Brush QuickAccessToolBarBrush { get; private set; }
        public static Brush InfoCenterBrush { get; private set; }

        public static RibbonControl Ribbon
        {
            get => ribbon;
            set { ribbon = value; PropertyChanged?.Invoke(null, new PropertyChangedEventArgs(nameof(Ribbon))); }
        }

        public static QuickAccessToolBarLocation QuickAccessToolBarLocation
        {
            get => location;
            set { location = value; PropertyChanged?.Invoke(null, new PropertyChangedEventArgs(nameof(QuickAccessToolBarLocation))); }
        }

        public static bool ProcessHelp()
        {
            HandledEventArgs args = new HandledEventArgs();
            Help?.Invoke(null, args);
            return args.Handled;
        }

        public static void SetQuickAccessToolBarGradientBrush(Color top, Color bottom) => QuickAccessToolBarBrush = new LinearGradientBrush(top, bottom, 90);

        public static void SetInfoCenterGradientBrush(Color top, Color bottom) => InfoCenterBrush = new LinearGradientBrush(top, bottom, 90);
    }
}

namespace Autodesk.Windows.ToolBars
{
    public enum QuickAccessToolBarLocation { Left }

    public class ToolBarSource
    {
        public bool IsVisible = true;
        public ObservableCollection<RibbonItem> Items { get; } = new ObservableCollection<RibbonItem>();
    }

    public class QuickAccessToolBarSource : ToolBarSource
    {
        public bool IsShowMenuBarCommandVisible, IsMenuBarVisible;
        public double MinimumWidth = double.NaN;
    }

    public class QuickAccessToolBarTraySource : ToolBarSource { }
}

namespace Autodesk.Private.Windows.ToolBars
{
    public class ToolBarControl : FrameworkElement
    {
        public ToolBarSource Source;
    }

    public class ToolBarTrayControl : Control
    {
        /// <summary>Lines the background gradient up with the tray's new screen origin.</summary>
        public void UpdateDiagonalBrush(int x, int y)
        {
            if (Background != null && !Background.IsFrozen) Background.Transform = new TranslateTransform(-x, -y);
        }
    }

    /// <summary>The child window that hosts the toolbar tray.</summary>
    public class ToolBarHwndSource : HwndSource
    {
        public ToolBarHwndSource(IntPtr parent) : base(0, 0x50000000, 0, 0, 0, "ToolBar", parent) { }
    }
}

namespace Autodesk.Internal.Windows
{
    public class ToolTip : System.Windows.Controls.ToolTip
    {
        Color start, end;
        public int FadeInTime, FadeoutTime;
        public bool IsHelpEnabled;
        public Color BackgroundStartColor { get => start; set { start = value; Background = new LinearGradientBrush(start, end, 90); } }
        public Color BackgroundEndColor { get => end; set { end = value; Background = new LinearGradientBrush(start, end, 90); } }
        public void Show() => IsOpen = true;
        public void Show(int x, int y)
        {
            Placement = PlacementMode.Absolute;
            HorizontalOffset = x;
            VerticalOffset = y;
            IsOpen = true;
        }
        public void Close(bool immediately) => IsOpen = false;
        public bool PlayVideoToolClip()
        {
            if (!(Content is MediaElement media)) return false;
            media.Play();
            return true;
        }
    }
}
