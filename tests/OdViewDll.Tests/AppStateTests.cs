/*
 * Checks that Bridge and Module1 read and write the automation flags, progress display, splash
 * screen, security state and help mode of HostApplication's app and frame. The state is
 * process-wide, so each test starts the host again, and the flag test puts every flag it changes
 * back to false.
 */
using Autodesk.Navisworks.Internal.ApiImplementation;
using Autodesk.Navisworks.OdViewDll;
using Xunit;

public unsafe class AppStateTests
{
    [Fact]
    public void AutomationFlagsComeFromTheHost()
    {
        // Each flag is set, checked through the bridge, then reset so later tests see the default.
        HostApplication.Automated = true;
        Assert.True(Bridge.IsAutomated());
        HostApplication.Automated = false;
        Bridge.EnableProgressWhenAutomated();
        Assert.True(HostApplication.ProgressWhenAutomated);
        Bridge.DisableProgressWhenAutomated();
        Assert.False(HostApplication.ProgressWhenAutomated);
        Bridge.SetCOMAutomationAction(true);
        Assert.True(Bridge.IsCOMAutomationAction());
        Bridge.SetCOMAutomationAction(false);
        ApplicationImpl.IsAutomationAction = true;
        Assert.True(Module1.IsAutomationAction());
        ApplicationImpl.IsAutomationAction = false;
    }

    [Fact]
    public void ProgressGoesThroughTheFrameAndTheSplashThroughTheApp()
    {
        HostApplication.Start();
        Frame* frame = (Frame*)HostApplication.CreateMainFrame(1, 2);
        Bridge.ShowProgress();
        Assert.Equal(1, frame->progressVisible);
        Bridge.HideProgress();
        Assert.Equal(0, frame->progressVisible);
        // Starting the host shows the splash, and RemoveSplashScreen takes it down.
        Assert.True(Bridge.IsSplashScreenDisplayed());
        Bridge.RemoveSplashScreen();
        Assert.False(Bridge.IsSplashScreenDisplayed());
    }

    [Fact]
    public void WithoutAFrameHideProgressRemovesTheSplashAndFrameCallsDoNothing()
    {
        HostApplication.Start();
        *Module1.CurrentFrame = null;
        Bridge.ShowProgress();
        Bridge.SetContextHelpMode(true);
        Bridge.HideProgress();
        Assert.False(Bridge.IsSplashScreenDisplayed());

        // Once the app itself is gone, the splash and security calls must also return quietly, and
        // the splash counts as not shown.
        HostApplication.s_app = null;
        Bridge.HideProgress();
        Bridge.RemoveSplashScreen();
        Bridge.ClearSecurityCheckState();
        Assert.False(Bridge.IsSplashScreenDisplayed());
    }

    [Fact]
    public void AppAndFrameStateIsWrittenThroughToTheHost()
    {
        HostApplication.Start();
        Frame* frame = (Frame*)HostApplication.CreateMainFrame(1, 2);
        App* app = HostApplication.s_app;
        Bridge.ClearSecurityCheckState();
        Assert.Equal(2, app->m_security_check_state);
        Bridge.DisplayCIPDialog();
        Assert.Equal(1, frame->cipDialogs);
        Bridge.OnActivateApp(true);
        Assert.Equal(1, app->active);
        Bridge.SetContextHelpMode(true);
        Assert.Equal(1, frame->m_bHelpMode);
        Bridge.SetContextHelpMode(false);
        Assert.Equal(0, frame->m_bHelpMode);
    }

    [Fact]
    public void AnyNonzeroEnableWindowCodeCountsAsInside()
    {
        *Module1.InAppEnableWindowCode = 0;
        Assert.False(Bridge.IsInAppEnableWindowCode());
        *Module1.InAppEnableWindowCode = 2;
        Assert.True(Bridge.IsInAppEnableWindowCode());
        *Module1.InAppEnableWindowCode = 0;
    }
}
