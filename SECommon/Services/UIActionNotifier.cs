namespace SECommon.Services
{
    /// <summary>Lifecycle only: its peer, the tray UI, is not part of this code.</summary>
    public class UIActionNotifier : HostedService, IUIActionNotifier
    {
    }
}
