using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Threading;
using Autodesk.Internal.InfoCenter;
using Autodesk.WebServicesUI;
using Xunit;

/// <summary>Sign-in notices on a 116-byte wrapper set as yg, with the sign-in service stand-in.</summary>
public unsafe class SignInTests : IDisposable
{
    readonly WebServicesWrapper* w;
    readonly WebServicesLoginButton button = new WebServicesLoginButton();
    readonly SignInService service = SignInService.Load();

    public SignInTests()
    {
        w = (WebServicesWrapper*)Marshal.AllocHGlobal(116);
        for (int i = 0; i < 29; i++) ((int*)w)[i] = 0;
        Module1.bej(Module1.beh(Button), button);
        Module1.bem(Watcher);
        Module1.bev(Timer);
        Module1.yg = w;
    }

    public void Dispose()
    {
        Module1.beb(w);
        Module1.bin(w);
        Module1.bei(Button);
        Module1.ben(Watcher);
        Module1.bew(Timer);
        Module1.yg = null;
        SignInService.Unload();
        Marshal.FreeHGlobal((IntPtr)w);
    }

    fi* Button => (fi*)((nint)w + 4);
    fj* Watcher => (fj*)((nint)w + 88);
    fl* Timer => (fl*)((nint)w + 112);
    ref int Gate => ref *(int*)((nint)w + 20);
    ref long Due => ref *(long*)((nint)w + 96);
    ref byte Dismissed => ref *(byte*)((nint)w + 108);
    DispatcherTimer Running => Module1.bey(Timer);

    static KeyValuePair<int, string> Balloon(int type, string id) => new KeyValuePair<int, string>(type, id);

    [Fact]
    public void WatcherShowsSignInAndSignOutBalloons()
    {
        Module1.bdp(w);
        service.UserName = "ann";
        service.IsSignedIn = true;
        Assert.Equal(new[] { Balloon(0, "SignedInBalloon") }, service.Balloons);
        Assert.Null(Running);
        service.IsSignedIn = false;
        Assert.Equal(Balloon(1, "SignedOutBalloon"), service.Balloons[1]);
        Assert.False(button.IsSignedIn);
        Assert.True(Running.IsEnabled);
    }

    [Fact]
    public void BdpStartsNoWatcherWhileTheGateIsShut()
    {
        Gate = 1;
        Module1.bdp(w);
        Assert.Null(Module1.bep(Watcher));
    }

    [Fact]
    public void BeaStartsTheTimerOnlyWhenGateAndBdtAgreeAndWiresTickOnce()
    {
        Gate = 1;
        Module1.bea(w);
        Assert.Null(Running);
        Gate = 0;
        Dismissed = 1;
        Module1.bea(w);
        Assert.Null(Running);
        Dismissed = 0;
        service.IsSignedIn = true;
        Module1.bea(w);
        Assert.Null(Running);
        service.IsSignedIn = false;
        Module1.bea(w);
        DispatcherTimer timer = Running;
        Module1.bea(w);
        Assert.Same(timer, Running);
        Assert.True(timer.IsEnabled);
        Assert.Equal(TimeSpan.FromMinutes(30).TotalSeconds, timer.Interval.TotalSeconds, 0);
        var tick = (EventHandler)typeof(DispatcherTimer).GetField("Tick", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(timer);
        Assert.Single(tick.GetInvocationList());
    }

    [Fact]
    public void TickShowsTheReminderOnceDueElseReArms()
    {
        Module1.bea(w);
        Due = DateTime.UtcNow.AddMinutes(10).Ticks;
        Module1.bee(null, EventArgs.Empty);
        Assert.Empty(service.Balloons);
        Assert.InRange(Running.Interval.TotalMinutes, 9.9, 10);
        Due = DateTime.UtcNow.Ticks - 1;
        Module1.bee(null, EventArgs.Empty);
        Assert.Equal(new[] { Balloon(2, "LoginReminderBalloon") }, service.Balloons);
        Assert.Null(Running);
        Assert.Equal(0, Due);
    }

    [Fact]
    public void BefShowsTheReminderAtOnceAndStops()
    {
        Module1.bea(w);
        Module1.bef(w);
        Assert.Equal(new[] { Balloon(2, "LoginReminderBalloon") }, service.Balloons);
        Assert.Null(Running);
        SignInService.Unload();
        Module1.bea(w);
        Assert.NotNull(Running);
        Module1.bef(w);
        Assert.Single(service.Balloons);
        Assert.Null(Running);
    }

    [Fact]
    public void BebAndBdfStopTheTimer()
    {
        Module1.bea(w);
        DispatcherTimer timer = Running;
        Module1.beb(w);
        Assert.False(timer.IsEnabled);
        Assert.Null(Running);
        Module1.bea(w);
        timer = Running;
        Module1.bdf(w);
        Assert.False(timer.IsEnabled);
        Assert.Null(Running);
        Assert.Equal(WebServicesAnimationType.Pending, button.Animation);
    }

    [Fact]
    public void OnlyTheUserClosingTheReminderDismissesIt()
    {
        Module1.bea(w);
        Module1.bdo(null, new BalloonClosedEventArgs("LoginReminderBalloon", false));
        Module1.bdo(null, new BalloonClosedEventArgs("SignedOutBalloon", true));
        Assert.Equal(0, Dismissed);
        Module1.bdo(null, new BalloonClosedEventArgs("LoginReminderBalloon", true));
        Assert.Equal(1, Dismissed);
        Assert.Null(Running);
        Module1.bea(w);
        Assert.Null(Running);
    }

    [Fact]
    public void BdlReleasesTheWrapperOnlyWhenTheServiceIsGone()
    {
        Module1.bdp(w);
        service.IsSignedIn = true;
        Module1.bdl(null, EventArgs.Empty);
        Assert.True(button.IsSignedIn);
        SignInService.Unload();
        Module1.yg = null;
        Module1.bdl(null, EventArgs.Empty);
        Assert.NotNull(Module1.bep(Watcher));
        Module1.yg = w;
        Module1.bdl(null, EventArgs.Empty);
        Assert.Null(Module1.bep(Watcher));
        Assert.False(button.IsSignedIn);
        service.IsSignedIn = false;
        Assert.Single(service.Balloons);
    }
}
