using Windows.Storage.Streams;

namespace IxbeDex.MediaControlsExtension.Model;

/// <summary>
/// A loaded thumbnail: the SHA-256 (hex) of the original image bytes, which stays the same
/// whatever size the thumbnail was scaled to, and the stream that holds the image.
/// </summary>
internal sealed record ThumbnailInfo(string Hash, IRandomAccessStream Stream);
