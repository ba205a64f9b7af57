namespace IxbeDex.MediaControlsExtension.Helpers;

/// <summary>
/// The plug-in's settings that the operations read; whoever creates it sets them.
/// </summary>
internal sealed class SettingsManager
{
    /// <summary>
    /// When on, playing a session first pauses every other session that is playing.
    /// </summary>
    public bool PauseOthersOnPlay { get; set; }
}
