namespace IxbeDex.MediaControlsExtension.Commands;

/// <summary>
/// What an operation tells its caller: the message to show and whether the operation worked.
/// </summary>
internal sealed record MediaSessionOperationResult(string Message, bool Success);
