using Windows.Media.Control;

namespace IxbeDex.MediaControlsExtension.Commands;

/// <summary>
/// An operation on one media session; the manager is handed in so that an operation can reach
/// the other sessions too.
/// </summary>
internal abstract class MediaSessionOp
{
    public abstract Task<MediaSessionOperationResult> InvokeAsync(GlobalSystemMediaTransportControlsSessionManager manager,
        GlobalSystemMediaTransportControlsSession session);
}
