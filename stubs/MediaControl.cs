// Stand-in for Windows' media session service (Windows.Media.Control), which does not run on
// Linux: the sessions are plain objects in memory, made by whoever plays the host's part.
namespace Windows.Media.Control;

public enum GlobalSystemMediaTransportControlsSessionPlaybackStatus
{
    Closed,
    Opened,
    Changing,
    Stopped,
    Playing,
    Paused,
}

public sealed record GlobalSystemMediaTransportControlsSessionPlaybackControls(bool IsPlayEnabled);

public sealed record GlobalSystemMediaTransportControlsSessionPlaybackInfo(
    GlobalSystemMediaTransportControlsSessionPlaybackStatus PlaybackStatus,
    GlobalSystemMediaTransportControlsSessionPlaybackControls Controls);

public sealed class GlobalSystemMediaTransportControlsSessionManager
{
    private readonly IReadOnlyList<GlobalSystemMediaTransportControlsSession>? _sessions;

    public GlobalSystemMediaTransportControlsSessionManager(IReadOnlyList<GlobalSystemMediaTransportControlsSession>? sessions)
    {
        this._sessions = sessions;
    }

    public IReadOnlyList<GlobalSystemMediaTransportControlsSession>? GetSessions() => this._sessions;
}

/// <summary>
/// One app's media session; an app that does not allow play and pause refuses both.
/// </summary>
public sealed class GlobalSystemMediaTransportControlsSession
{
    private readonly bool _allowsPlayPause;
    private GlobalSystemMediaTransportControlsSessionPlaybackStatus _status;

    public GlobalSystemMediaTransportControlsSession(GlobalSystemMediaTransportControlsSessionPlaybackStatus status, bool allowsPlayPause)
    {
        this._status = status;
        this._allowsPlayPause = allowsPlayPause;
    }

    public GlobalSystemMediaTransportControlsSessionPlaybackInfo GetPlaybackInfo() =>
        new(this._status, new GlobalSystemMediaTransportControlsSessionPlaybackControls(this._allowsPlayPause));

    public Task<bool> TryPlayAsync() => this.TrySetStatus(GlobalSystemMediaTransportControlsSessionPlaybackStatus.Playing);

    public Task<bool> TryPauseAsync() => this.TrySetStatus(GlobalSystemMediaTransportControlsSessionPlaybackStatus.Paused);

    private Task<bool> TrySetStatus(GlobalSystemMediaTransportControlsSessionPlaybackStatus status)
    {
        if (this._allowsPlayPause)
        {
            this._status = status;
        }

        return Task.FromResult(this._allowsPlayPause);
    }
}
