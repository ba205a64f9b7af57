/*
 * Toggles playback of one media session: a playing session is paused, and any other status leads
 * to a play attempt. When the PauseOthersOnPlay setting is on, sessions reported as playing are
 * paused before that attempt. The result carries a toast message with an emoji prefix and a
 * success flag.
 */
using IxbeDex.MediaControlsExtension.Helpers;
using Windows.Media.Control;

namespace IxbeDex.MediaControlsExtension.Commands;

internal sealed class PlayPauseMop : MediaSessionOp
{
    private readonly SettingsManager _settingsManager;

    public PlayPauseMop(SettingsManager settingsManager)
    {
        ArgumentNullException.ThrowIfNull(settingsManager);
        this._settingsManager = settingsManager;
    }

    public override async Task<MediaSessionOperationResult> InvokeAsync(GlobalSystemMediaTransportControlsSessionManager manager,
        GlobalSystemMediaTransportControlsSession session)
    {
        string message;
        bool ok;

        // Only Playing leads to a pause, so Paused, Stopped and every other status take the play
        // path.
        var playbackInfo = session.GetPlaybackInfo();
        if (playbackInfo.PlaybackStatus == GlobalSystemMediaTransportControlsSessionPlaybackStatus.Playing)
        {
            // Pause
            ok = await session.TryPauseAsync();
            message = ok ? "⏸️ " + Resources.Strings.Toast_Paused : "🚫 " + Resources.Strings.Toast_CouldNotPause;
        }
        else
        {
            // Pause other
            if (this._settingsManager.PauseOthersOnPlay)
            {
                // A null session list is treated as empty. Pause results are ignored, so a session
                // that refuses to pause does not block playback.
                foreach (var otherSession in manager.GetSessions() ?? Array.Empty<GlobalSystemMediaTransportControlsSession>())
                {
                    var otherPlaybackInfo = otherSession.GetPlaybackInfo();
                    if (otherPlaybackInfo.PlaybackStatus == GlobalSystemMediaTransportControlsSessionPlaybackStatus.Playing)
                    {
                        await otherSession.TryPauseAsync();
                    }
                }
            }

            // Play
            if (session.GetPlaybackInfo().Controls.IsPlayEnabled)
            {
                ok = await session.TryPlayAsync();
            }
            else
            {
                // A disabled Play control counts as failure without calling TryPlayAsync, so the
                // could-not-play toast is shown.
                ok = false;
            }

            message = ok ? "⏯️ " + Resources.Strings.Toast_Playing : "🚫 " + Resources.Strings.Toast_CouldNotPlay;
        }

        return new MediaSessionOperationResult(message, ok);
    }
}
