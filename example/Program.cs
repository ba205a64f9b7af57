// Does the host's part for the plug-in's jobs on input from the command line: the launcher and
// Windows' media session service are not on this machine, so the sessions are the stand-in's.
using System.Runtime.InteropServices.WindowsRuntime;
using IxbeDex.MediaControlsExtension.Commands;
using IxbeDex.MediaControlsExtension.Helpers;
using Windows.Media.Control;
using Windows.Storage.Streams;

if (args is ["play-pause", .. var rest] && rest.Any(a => a != "--pause-others"))
{
    var pauseOthers = rest[0] == "--pause-others";

    // A status name each; a trailing '!' marks an app that allows neither play nor pause.
    var sessions = rest[(pauseOthers ? 1 : 0)..]
        .Select(s => new GlobalSystemMediaTransportControlsSession(
            Enum.Parse<GlobalSystemMediaTransportControlsSessionPlaybackStatus>(s.TrimEnd('!'), ignoreCase: true), !s.EndsWith('!')))
        .ToArray();

    var op = new PlayPauseMop(new SettingsManager { PauseOthersOnPlay = pauseOthers });
    var result = await op.InvokeAsync(new GlobalSystemMediaTransportControlsSessionManager(sessions), sessions[0]);

    Console.WriteLine($"{result.Message} (worked: {result.Success})");
    for (var i = 0; i < sessions.Length; i++)
    {
        Console.WriteLine($"session {i + 1}: {sessions[i].GetPlaybackInfo().PlaybackStatus}");
    }

    return 0;
}

if (args is ["thumbnail", var imageFile, var maxWidth, var maxHeight, var outputFile])
{
    var source = new InMemoryRandomAccessStream();
    await source.WriteAsync(File.ReadAllBytes(imageFile).AsBuffer());

    var thumbnail = await ThumbnailLoader.LoadAsync(
        RandomAccessStreamReference.CreateFromStream(source), uint.Parse(maxWidth), uint.Parse(maxHeight));
    if (thumbnail is null)
    {
        Console.WriteLine("no thumbnail: the file is empty");
        return 0;
    }

    using var reader = new DataReader(thumbnail.Stream.GetInputStreamAt(0));
    await reader.LoadAsync((uint)thumbnail.Stream.Size);
    var bytes = new byte[thumbnail.Stream.Size];
    reader.ReadBytes(bytes);
    File.WriteAllBytes(outputFile, bytes);

    Console.WriteLine($"hash: {thumbnail.Hash}");
    Console.WriteLine($"{bytes.Length} bytes written to {outputFile}");
    return 0;
}

Console.Error.WriteLine("usage: play-pause [--pause-others] <selected> [<other>...] | thumbnail <image file> <max width> <max height> <output file>");
return 2;
