using IxbeDex.MediaControlsExtension.Commands;
using IxbeDex.MediaControlsExtension.Helpers;
using Windows.Media.Control;
using Status = Windows.Media.Control.GlobalSystemMediaTransportControlsSessionPlaybackStatus;

namespace IxbeDex.MediaControlsExtension.Tests;

public sealed class PlayPauseMopTests
{
    [Fact]
    public async Task PlayingSessionIsPaused()
    {
        var session = new GlobalSystemMediaTransportControlsSession(Status.Playing, true);

        // With the setting off and one playing session, the expected outcome is a pause that
        // reports success.
        var result = await InvokeAsync(false, [session], session);

        Assert.Equal(new MediaSessionOperationResult("⏸️ Paused", true), result);
        Assert.Equal(Status.Paused, session.GetPlaybackInfo().PlaybackStatus);
    }

    [Theory]
    [InlineData(true, Status.Paused)]
    [InlineData(false, Status.Playing)]
    public async Task PausedSessionIsPlayed_OthersPausedOnlyWithTheSetting(bool pauseOthersOnPlay, Status otherAfter)
    {
        var session = new GlobalSystemMediaTransportControlsSession(Status.Paused, true);
        var other = new GlobalSystemMediaTransportControlsSession(Status.Playing, true);

        // The other session comes first in the list, so the selected one is not the first entry.
        // The selected session is played either way. The other playing session ends up paused only
        // when the setting is on.
        var result = await InvokeAsync(pauseOthersOnPlay, [other, session], session);

        Assert.Equal(new MediaSessionOperationResult("⏯️ Playing", true), result);
        Assert.Equal(Status.Playing, session.GetPlaybackInfo().PlaybackStatus);
        Assert.Equal(otherAfter, other.GetPlaybackInfo().PlaybackStatus);
    }

    [Theory]
    [InlineData(Status.Stopped, "🚫 Could not play")]
    [InlineData(Status.Playing, "🚫 Could not pause")]
    public async Task RefusedPlayOrPauseFails(Status status, string message)
    {
        // A false flag makes TryPlayAsync and TryPauseAsync return false and keep the status. A
        // Stopped session is therefore expected to fail to play, and a Playing one to fail to
        // pause.
        var session = new GlobalSystemMediaTransportControlsSession(status, false);

        var result = await InvokeAsync(true, [session], session);

        Assert.Equal(new MediaSessionOperationResult(message, false), result);
        Assert.Equal(status, session.GetPlaybackInfo().PlaybackStatus);
    }

    [Fact]
    public async Task NullSessionListStillPlaysTheSelectedSession()
    {
        var session = new GlobalSystemMediaTransportControlsSession(Status.Paused, true);

        // The manager hands back null from GetSessions; even with the setting on, the selected
        // session must still be played.
        var result = await InvokeAsync(true, null, session);

        Assert.True(result.Success);
        Assert.Equal(Status.Playing, session.GetPlaybackInfo().PlaybackStatus);
    }

    /// <summary>
    /// Each call gets a fresh SettingsManager and a fresh manager around the given array, which may
    /// be null.
    /// </summary>
    private static Task<MediaSessionOperationResult> InvokeAsync(bool pauseOthersOnPlay,
        GlobalSystemMediaTransportControlsSession[]? sessions, GlobalSystemMediaTransportControlsSession session)
    {
        var op = new PlayPauseMop(new SettingsManager { PauseOthersOnPlay = pauseOthersOnPlay });
        return op.InvokeAsync(new GlobalSystemMediaTransportControlsSessionManager(sessions), session);
    }
}
