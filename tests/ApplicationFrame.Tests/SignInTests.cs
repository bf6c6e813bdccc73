/*
 * Drives the wrapper made by CreateWebServicesWrapper through the loaded sign-in service. Signing
 * in and out raises balloons, and a reminder DispatcherTimer counts down to a due time before
 * showing a reminder balloon. A user close of that balloon dismisses the reminder for good. Each
 * test gets a fresh service and wrapper from the field initialisers, and Dispose destroys the
 * wrapper only while it is still current, then unloads the service. The wrapper's fields are
 * reached at fixed byte offsets from its pointer.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Threading;
using Autodesk.WebServicesUI;
using Xunit;

/// <summary>Sign-in notices on the wrapper that CreateWebServicesWrapper makes, with the sign-in service stand-in.</summary>
public unsafe class SignInTests : IDisposable
{
    readonly SignInService service = SignInService.Load();
    readonly WebServicesWrapper* w = Module1.CreateWebServicesWrapper();

    public void Dispose()
    {
        // A test that already destroyed the wrapper leaves CurrentWebServicesWrapper null, so the
        // second destroy is skipped.
        if (Module1.CurrentWebServicesWrapper != null) Module1.DestroyWebServicesWrapper(w);
        SignInService.Unload();
    }

    WebServicesLoginButton button => Module1.LoginButtonRootGet(Button);

    /// <summary>
    /// Each accessor adds a fixed offset to the wrapper pointer. Gate, Due and Dismissed return
    /// refs so tests can write the raw field as well as read it.
    /// </summary>
    fi* Button => (fi*)((nint)w + 4);
    fj* Watcher => (fj*)((nint)w + 88);
    fl* Timer => (fl*)((nint)w + 112);
    ref int Gate => ref *(int*)((nint)w + 20);
    ref long Due => ref *(long*)((nint)w + 96);
    ref byte Dismissed => ref *(byte*)((nint)w + 108);
    /// <summary>
    /// Null here means no reminder timer is armed.
    /// </summary>
    DispatcherTimer Running => Module1.ReminderTimerRootGet(Timer);

    static KeyValuePair<int, string> Balloon(int type, string id) => new KeyValuePair<int, string>(type, id);

    [Fact]
    public void CreatedWrapperFollowsTheServiceUntilDestroyed()
    {
        Assert.True(Module1.CurrentWebServicesWrapper == w);
        Assert.True(Running.IsEnabled);
        service.UserName = "ann";
        service.IsSignedIn = true;
        // Setting IsSignedIn to true raises one type-0 balloon, and setting it back to false
        // appends a type-1 balloon.
        Assert.Equal(new[] { Balloon(0, "SignedInBalloon") }, service.Balloons);
        service.IsSignedIn = false;
        Assert.Equal(Balloon(1, "SignedOutBalloon"), service.Balloons[1]);
        Assert.False(button.IsSignedIn);

        Module1.ShowReminderNow(w);
        // A user close of the reminder balloon sets Dismissed to 1.
        service.CloseBalloon("LoginReminderBalloon", true);
        Assert.Equal(1, Dismissed);
        SignInService.Unload();
        // Unloading the service releases the wrapper's watcher.
        Assert.Null(Module1.WatcherRootGet(Watcher));

        Module1.DestroyWebServicesWrapper(w);
        Assert.True(Module1.CurrentWebServicesWrapper == null);
        // After destroy, closing a reminder on a newly loaded service must not reach the freed
        // wrapper.
        SignInService.Load().CloseBalloon("LoginReminderBalloon", true);
    }

    [Fact]
    public void BdpStartsNoWatcherWhileTheGateIsShut()
    {
        Module1.ReleaseWatcher(w);
        // With Gate nonzero, StartWatcher leaves the released watcher unset.
        Gate = 1;
        Module1.StartWatcher(w);
        Assert.Null(Module1.WatcherRootGet(Watcher));
    }

    [Fact]
    public void BeaStartsTheTimerOnlyWhenGateAndBdtAgreeAndWiresTickOnce()
    {
        Module1.StopReminderTimer(w);
        // The trace runs as follows: Gate 1 blocks the timer, Dismissed 1 blocks it, and a
        // signed-in user blocks it. Only Gate 0, not dismissed and signed out arms it.
        Gate = 1;
        Module1.StartReminderTimer(w);
        Assert.Null(Running);
        Gate = 0;
        Dismissed = 1;
        Module1.StartReminderTimer(w);
        Assert.Null(Running);
        Dismissed = 0;
        service.IsSignedIn = true;
        Module1.StartReminderTimer(w);
        Assert.Null(Running);
        service.IsSignedIn = false;
        Module1.StartReminderTimer(w);
        DispatcherTimer timer = Running;
        // A second start keeps the running timer instead of adding another Tick handler, which the
        // single entry in the invocation list confirms.
        Module1.StartReminderTimer(w);
        Assert.Same(timer, Running);
        Assert.True(timer.IsEnabled);
        // The first interval is 30 minutes.
        Assert.Equal(TimeSpan.FromMinutes(30).TotalSeconds, timer.Interval.TotalSeconds, 0);
        // The code reads the timer's non-public instance field named Tick to count its
        // subscribers.
        var tick = (EventHandler)typeof(DispatcherTimer).GetField("Tick", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(timer);
        Assert.Single(tick.GetInvocationList());
    }

    [Fact]
    public void TickShowsTheReminderOnceDueElseReArms()
    {
        Module1.StartReminderTimer(w);
        // Due holds UTC ticks. With 10 minutes left, a tick shows nothing and re-arms the timer
        // for the remainder, just under 10 minutes.
        Due = DateTime.UtcNow.AddMinutes(10).Ticks;
        Module1.OnReminderTick(null, EventArgs.Empty);
        Assert.Empty(service.Balloons);
        Assert.InRange(Running.Interval.TotalMinutes, 9.9, 10);
        // Once Due has passed, a tick shows one type-2 reminder balloon, stops the timer and
        // resets Due to 0.
        Due = DateTime.UtcNow.Ticks - 1;
        Module1.OnReminderTick(null, EventArgs.Empty);
        Assert.Equal(new[] { Balloon(2, "LoginReminderBalloon") }, service.Balloons);
        Assert.Null(Running);
        Assert.Equal(0, Due);
    }

    [Fact]
    public void BefShowsTheReminderAtOnceAndStops()
    {
        Module1.StartReminderTimer(w);
        Module1.ShowReminderNow(w);
        Assert.Equal(new[] { Balloon(2, "LoginReminderBalloon") }, service.Balloons);
        Assert.Null(Running);
        // With the service unloaded the timer still starts, but ShowReminderNow adds no balloon
        // and still stops the timer.
        SignInService.Unload();
        Module1.StartReminderTimer(w);
        Assert.NotNull(Running);
        Module1.ShowReminderNow(w);
        Assert.Single(service.Balloons);
        Assert.Null(Running);
    }

    [Fact]
    public void BebAndBdfStopTheTimer()
    {
        Module1.StartReminderTimer(w);
        DispatcherTimer timer = Running;
        Module1.StopReminderTimer(w);
        Assert.False(timer.IsEnabled);
        Assert.Null(Running);
        Module1.StartReminderTimer(w);
        timer = Running;
        // ShowSignInPending stops the timer as well and sets the button animation to Pending.
        Module1.ShowSignInPending(w);
        Assert.False(timer.IsEnabled);
        Assert.Null(Running);
        Assert.Equal(WebServicesAnimationType.Pending, button.Animation);
    }

    [Fact]
    public void OnlyTheUserClosingTheReminderDismissesIt()
    {
        // A non-user close, or a user close of a different balloon, leaves Dismissed at 0 and the
        // timer running.
        service.CloseBalloon("LoginReminderBalloon", false);
        service.CloseBalloon("SignedOutBalloon", true);
        Assert.Equal(0, Dismissed);
        Assert.True(Running.IsEnabled);
        service.CloseBalloon("LoginReminderBalloon", true);
        Assert.Null(Running);
        // Once the reminder is dismissed, StartReminderTimer no longer arms.
        Module1.StartReminderTimer(w);
        Assert.Null(Running);
    }

    [Fact]
    public void BdlReleasesTheWrapperOnlyWhenTheServiceIsGone()
    {
        service.IsSignedIn = true;
        Module1.OnRuntimeChanged(null, EventArgs.Empty);
        Assert.True(button.IsSignedIn);
        // While the wrapper is not current, unloading the service leaves its watcher in place.
        Module1.CurrentWebServicesWrapper = null;
        SignInService.Unload();
        Assert.NotNull(Module1.WatcherRootGet(Watcher));
        Module1.CurrentWebServicesWrapper = w;
        // With the wrapper current again, the runtime-change handler finds the service gone,
        // releases the watcher and shows the button as signed out.
        Module1.OnRuntimeChanged(null, EventArgs.Empty);
        Assert.Null(Module1.WatcherRootGet(Watcher));
        Assert.False(button.IsSignedIn);
        // The released watcher no longer reacts, so signing out adds no second balloon.
        service.IsSignedIn = false;
        Assert.Single(service.Balloons);
    }
}
