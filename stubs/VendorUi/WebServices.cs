// Stand-in for the vendor UI library's sign-in button and InfoCenter balloon types
// (Autodesk.WebServicesUI, Autodesk.Internal.InfoCenter, Autodesk.Private.InfoCenter): not the
// real library. No WPF here, so it loads on Mono.
using System;

namespace Autodesk.WebServicesUI
{
    public enum WebServicesAnimationType { None = 0, Pending = 1 }

    /// <summary>The sign-in button: what it shows and the animation it plays.</summary>
    public class WebServicesLoginButton
    {
        public bool IsSignedIn;
        public string UserName;
        public WebServicesAnimationType Animation { get; private set; }
        public void PlayAnimation(WebServicesAnimationType animation) { Animation = animation; }
    }
}

namespace Autodesk.Internal.InfoCenter
{
    public class BalloonClosedEventArgs : EventArgs
    {
        public BalloonClosedEventArgs(string messageId, bool isClosedByUser)
        {
            MessageId = messageId;
            IsClosedByUser = isClosedByUser;
        }
        public string MessageId { get; }
        public bool IsClosedByUser { get; }
    }
}

namespace Autodesk.Private.InfoCenter
{
    /// <summary>Where a tooltip's or balloon's content comes from.</summary>
    public class ContentSource { }
}
