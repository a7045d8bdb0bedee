using SECommon.Services;

namespace SECommon.ShellPipeService
{
    /// <summary>Lifecycle only: its peer, the Explorer shell extension, is not part of this code.</summary>
    public class ShellPipeService : HostedService, IShellPipeService
    {
    }
}
