/*
 * Keeps the sign-in state of one process-wide wrapper block. CreateWebServicesWrapper allocates
 * 116 bytes, puts a login button, a watcher slot and a reminder timer slot at fixed offsets, and
 * then subscribes to the service's runtime and balloon events. DestroyWebServicesWrapper stops,
 * unsubscribes and frees in roughly the reverse order. Watcher attaches to the service's sign-in
 * and sign-out events and forwards them with the wrapper. The reminder state lives in the block
 * itself: a due time in ticks at +96, where 0 means not scheduled, and a dismissed byte at +108.
 * ScheduleReminder, ShowBalloon, CanShowReminder and IsReminderDue read or write that state.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Threading;
using Autodesk.WebServicesUI;

internal unsafe partial class Module1
{
    /// <summary>How long the reminder waits once scheduled (ScheduleReminder).</summary>
    static readonly TimeSpan LoginReminderDelay = TimeSpan.FromMinutes(30);

    /// <summary>
    /// Indexed by BalloonType: SignedIn (0) and SignedOut (1) pick their ids. Reminder (2) is past
    /// the end, so ShowBalloon uses kLoginReminderBalloon for it.
    /// </summary>
    static readonly string[] balloonMessageIds = { "SignedInBalloon", "SignedOutBalloon" };

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static fl* ReminderTimerRootAssign(fl* c, DispatcherTimer t)
    {
        // The slot holds a GCHandle stored as a 32-bit int. Casting it back to a GCHandle throws
        // if the int is zero, so the slot must already hold an allocated handle.
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        // Only the handle's target changes. The handle and the slot's int stay the same, so every
        // reader of the slot sees the new timer.
        gCHandle.Target = t;
        return c;
    }

    [SecuritySafeCritical]
    internal static DispatcherTimer ReminderTimerRootGet(fl* c)
    {
        // Reads the handle the same way as ReminderTimerRootAssign. An empty target comes back as
        // null, and any non-timer target makes the cast throw.
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (DispatcherTimer)gCHandle.Target;
    }

    [SecuritySafeCritical]
    internal static DispatcherTimer ReminderTimerRootDeref(fl* c)
    {
        IntPtr intPtr = new((void*)*(int*)c);
        GCHandle gCHandle = (GCHandle)intPtr;
        return (DispatcherTimer)gCHandle.Target;
    }

    internal static IWebServicesRuntime* GetWebServicesRuntime() => SignInService.Current;

    static SignInService SignInServiceOrNull()
    {
        IWebServicesRuntime* runtime = GetWebServicesRuntime();
        // A null runtime gives null, and every caller below checks for null before using the
        // service.
        return runtime == null ? null : SignInService.From(runtime);
    }

    /// <summary>
    /// Creates the process-wide sign-in wrapper (CurrentWebServicesWrapper) with its login button, follows the sign-in
    /// runtime and its balloons, starts watching and schedules the reminder.
    /// </summary>
    internal static WebServicesWrapper* CreateWebServicesWrapper()
    {
        WebServicesWrapper* wrapper = (WebServicesWrapper*)@new(116U);
        bool constructed = false;
        try
        {
            if (wrapper != null)
            {
                // Zeroing sets the due time (+96) and the dismissed byte (+108) to 0, meaning not
                // scheduled and not dismissed, before the Init calls fill their slots.
                ClearBlock(wrapper, 116U);
                // The button root is at +4, the watcher root at +88 and the timer root at +112,
                // the offsets the other methods read. Only the button is created here.
                LoginButtonRootAssign(LoginButtonRootInit((fi*)((nint)wrapper + 4)), new WebServicesLoginButton());
                WatcherRootInit((fj*)((nint)wrapper + 88));
                ReminderTimerRootInit((fl*)((nint)wrapper + 112));
            }
            constructed = true;
        }
        finally
        {
            // Only a throw above leaves constructed false; the block is then freed.
            if (!constructed)
            {
                delete(wrapper);
            }
        }
        // Runs only after construction finished, so CurrentWebServicesWrapper never points at a
        // half-built block. A null block subscribes nothing and is returned as null.
        if (wrapper != null)
        {
            CurrentWebServicesWrapper = wrapper;
            SignInService.RuntimeChanged += OnRuntimeChanged;
            SignInService.BalloonClosed += OnBalloonClosed;
            StartWatcher(wrapper);
            StartReminderTimer(wrapper);
        }
        return wrapper;
    }

    /// <summary>Undoes CreateWebServicesWrapper in reverse and frees the wrapper.</summary>
    internal static void DestroyWebServicesWrapper(WebServicesWrapper* c)
    {
        // c is read at fixed offsets without a null check. The timer and watcher are stopped
        // before their roots are freed.
        StopReminderTimer(c);
        StopWatcher(c);
        ReleaseWatcher(c);
        SignInService.BalloonClosed -= OnBalloonClosed;
        SignInService.RuntimeChanged -= OnRuntimeChanged;
        ReminderTimerRootFree((fl*)((nint)c + 112));
        WatcherRootFree((fj*)((nint)c + 88));
        LoginButtonRootFree((fi*)((nint)c + 4));
        CurrentWebServicesWrapper = null;
        delete(c);
    }

    /// <summary>Ends the pending look of the login button (the animation ShowSignInPending starts).</summary>
    internal static void ClearSignInPending(WebServicesWrapper* c)
    {
        fi* pButton = (fi*)((nint)(nuint)c + 4);
        // An empty slot means there is no button, so no animation is played.
        if (LoginButtonRootGet(pButton) is not null)
        {
            LoginButtonRootDeref(pButton).PlayAnimation(WebServicesAnimationType.None);
        }
    }

    internal static void RefreshLoginButton(WebServicesWrapper* c)
    {
        fi* pButton = (fi*)((nint)(nuint)c + 4);
        if (LoginButtonRootGet(pButton) is not null)
        {
            SignInService service = SignInServiceOrNull();
            // No runtime counts as signed out, so the button shows signed out with no user name.
            bool signedIn = service != null && service.IsSignedIn;
            LoginButtonRootDeref(pButton).IsSignedIn = signedIn;
            LoginButtonRootDeref(pButton).UserName = signedIn ? service.UserName : null;
        }
    }

    /// <summary>
    /// Shows the balloon of the given type through the sign-in service; nothing without one. A
    /// shown reminder makes the next one wait a full delay again.
    /// </summary>
    internal static void ShowBalloon(WebServicesWrapper* c, WebServicesWrapper.BalloonType type, int nOption)
    {
        SignInService service = SignInServiceOrNull();
        if (service != null)
        {
            // Setting the due time to 0 unschedules the reminder. The next ScheduleReminder then
            // sets its own now plus 30 minutes, instead of keeping the old due time.
            if (type == WebServicesWrapper.BalloonType.Reminder)
            {
                *(long*)((nint)(nuint)c + 96) = 0;
            }
            // Reminder cannot index the two-entry array, so it takes kLoginReminderBalloon. The
            // other types use their enum value as the index.
            service.ShowBalloon((int)type, type == WebServicesWrapper.BalloonType.Reminder ? new string(kLoginReminderBalloon) : balloonMessageIds[(int)type]);
        }
    }

    /// <summary>Drops the wrapper's hold on the service: its watcher.</summary>
    internal static void ReleaseWatcher(WebServicesWrapper* c)
    {
        fj* pWatcher = (fj*)((nint)(nuint)c + 88);
        // Only a slot that holds a watcher is cleared. An empty slot is left as it is.
        if (WatcherRootGet(pWatcher) is not null)
        {
            WatcherRootAssign(pWatcher, null);
        }
    }

    /// <summary>Drops the service's sign-in and sign-out events.</summary>
    internal static void StopWatcher(WebServicesWrapper* c)
    {
        // Does nothing when the slot holds no watcher.
        WatcherRootDeref((fj*)((nint)(nuint)c + 88))?.StopWatching();
    }

    internal static void DismissReminder(WebServicesWrapper* c)
    {
        *(sbyte*)((nint)(nuint)c + 108) = 1;
        // The dismissed byte is set before the timer stops, and from then on CanShowReminder
        // returns false.
        StopReminderTimer(c);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool CanShowReminder(WebServicesWrapper* c)
    {
        SignInService service = SignInServiceOrNull();
        // A reminder may show only when it is not dismissed and nobody is signed in. No runtime
        // counts as signed out.
        return *(sbyte*)((nint)(nuint)c + 108) == 0 && (service == null || !service.IsSignedIn);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsReminderDue(WebServicesWrapper* c)
    {
        long due = *(long*)((nint)(nuint)c + 96);
        // A due time of 0 is never due. Example: a due time of now plus 30 minutes (18,000,000,000
        // ticks) becomes due once UtcNow.Ticks reaches it.
        return due != 0 && DateTime.UtcNow.Ticks >= due;
    }

    /// <summary>Schedules the reminder if it is not yet, and sets the timer to wait until it is due.</summary>
    internal static void ScheduleReminder(WebServicesWrapper* c)
    {
        long now = DateTime.UtcNow.Ticks;
        long* due = (long*)((nint)(nuint)c + 96);
        // An existing due time is kept, so repeated calls never push the reminder later.
        if (*due == 0)
        {
            *due = now + LoginReminderDelay.Ticks;
        }
        fl* pTimer = (fl*)((nint)(nuint)c + 112);
        if (ReminderTimerRootGet(pTimer) is not null)
        {
            // The interval is the time left until due, clamped at 0. Example: a call 10 minutes
            // after scheduling gives 20 minutes, and a call 40 minutes after gives 0. With no
            // timer, only the due time is set.
            ReminderTimerRootDeref(pTimer).Interval = new TimeSpan(Math.Max(0L, *due - now));
        }
    }
}

/// <summary>Follows the sign-in service for a wrapper: NotifySignedIn on sign-in, NotifySignedOut on sign-out.</summary>
internal sealed unsafe class Watcher
{
    /// <summary>
    /// The raw block this watcher reports for. It is passed unchanged to NotifySignedIn and
    /// NotifySignedOut.
    /// </summary>
    readonly WebServicesWrapper* wrapper;
    SignInService service;

    internal Watcher(WebServicesWrapper* c)
    {
        wrapper = c;
    }

    internal void StartWatching()
    {
        IWebServicesRuntime* runtime = Module1.GetWebServicesRuntime();
        // The service check makes a second call do nothing, so handlers are never attached twice.
        // With no runtime nothing is attached, and a later call can try again.
        if (runtime != null && service == null)
        {
            service = SignInService.From(runtime);
            service.SignedIn += OnSignedIn;
            service.SignedOut += OnSignedOut;
        }
    }

    internal void StopWatching()
    {
        // Clearing service lets StartWatching attach again later, and it makes a second
        // StopWatching do nothing.
        if (service != null)
        {
            service.SignedIn -= OnSignedIn;
            service.SignedOut -= OnSignedOut;
            service = null;
        }
    }

    void OnSignedIn(object sender, EventArgs e) => Module1.NotifySignedIn(wrapper);

    void OnSignedOut(object sender, EventArgs e) => Module1.NotifySignedOut(wrapper);
}
