internal partial class Module1
{
    /// <summary>
    /// Set by MarkMainWindowHidden, cleared by RestoreMainWindow.
    /// </summary>
    internal static bool auj;
}
