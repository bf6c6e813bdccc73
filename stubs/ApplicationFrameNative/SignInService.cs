// Stand-in for the host application's web-services sign-in runtime (the IWebServicesRuntime
// interface that ApplicationFrame reaches through GetWebServicesRuntime()): not the real service. A test or the host makes
// it present (Load) or absent (Unload), signs in and out (IsSignedIn), reads the balloons
// shown through it (Balloons) and closes them (CloseBalloon).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.Internal.InfoCenter;

/// <summary>The service's native face: +0 holds a GCHandle of its SignInService.</summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct IWebServicesRuntime { }

internal sealed unsafe class SignInService
{
    bool signedIn;
    internal string UserName;
    internal event EventHandler SignedIn, SignedOut;
    /// <summary>Raised when the runtime comes (Load) or goes (Unload).</summary>
    internal static event EventHandler RuntimeChanged;
    /// <summary>Raised when a balloon is closed, by the user or not.</summary>
    internal static event EventHandler<BalloonClosedEventArgs> BalloonClosed;
    /// <summary>Balloons shown: type (0 signed in, 1 signed out, 2 reminder) and message id.</summary>
    internal readonly List<KeyValuePair<int, string>> Balloons = new List<KeyValuePair<int, string>>();

    /// <summary>The loaded service, or null while there is none.</summary>
    internal static IWebServicesRuntime* Current { get; private set; }

    internal static SignInService Load()
    {
        Unload();
        SignInService service = new SignInService();
        Current = (IWebServicesRuntime*)Marshal.AllocHGlobal(4);
        *(int*)Current = (int)GCHandle.ToIntPtr(GCHandle.Alloc(service));
        RuntimeChanged?.Invoke(service, EventArgs.Empty);
        return service;
    }

    internal static void Unload()
    {
        if (Current == null) return;
        GCHandle.FromIntPtr((IntPtr)(*(int*)Current)).Free();
        Marshal.FreeHGlobal((IntPtr)Current);
        Current = null;
        RuntimeChanged?.Invoke(null, EventArgs.Empty);
    }

    internal static SignInService From(IWebServicesRuntime* runtime) => (SignInService)GCHandle.FromIntPtr((IntPtr)(*(int*)runtime)).Target;

    /// <summary>Setting it raises SignedIn or SignedOut when the state changes.</summary>
    internal bool IsSignedIn
    {
        get => signedIn;
        set
        {
            if (signedIn == value) return;
            signedIn = value;
            (value ? SignedIn : SignedOut)?.Invoke(this, EventArgs.Empty);
        }
    }

    internal void ShowBalloon(int type, string messageId) => Balloons.Add(new KeyValuePair<int, string>(type, messageId));

    internal void CloseBalloon(string messageId, bool byUser) => BalloonClosed?.Invoke(this, new BalloonClosedEventArgs(messageId, byUser));
}
