using System.Runtime.InteropServices.WindowsRuntime;
using System.Security.Cryptography;
using IxbeDex.MediaControlsExtension.Helpers;
using SkiaSharp;
using Windows.Storage.Streams;

namespace IxbeDex.MediaControlsExtension.Tests;

public sealed class ThumbnailLoaderTests
{
    [Theory]
    [InlineData(200u, 200u)]
    [InlineData(0u, 100u)]
    public async Task LargeImageIsScaledToPngWithItsAspect_HashedFromTheOriginal(uint maxWidth, uint maxHeight)
    {
        var image = Png(1000, 500);

        var thumbnail = await ThumbnailLoader.LoadAsync(await ReferenceAsync(image), maxWidth, maxHeight);

        Assert.NotNull(thumbnail);
        // The hash is taken from the original 1000×500 bytes, not from the scaled thumbnail.
        Assert.Equal(Convert.ToHexString(SHA256.HashData(image)), thumbnail.Hash);
        using var codec = SKCodec.Create(SKData.CreateCopy(await ReadAllAsync(thumbnail.Stream)));
        Assert.Equal(SKEncodedImageFormat.Png, codec.EncodedFormat);
        // With limits of 200×200, 1000×500 scales by 0.2 to 200×100. With 0×100 the height alone
        // sets the factor at 0.1, which also gives 200×100.
        Assert.Equal(new SKSizeI(200, 100), codec.Info.Size);
    }

    [Theory]
    [InlineData(0u, 0u)]
    [InlineData(100u, 50u)]
    public async Task ImageWithinItsLimitsComesBackUnchanged(uint maxWidth, uint maxHeight)
    {
        var image = Png(100, 50);

        var thumbnail = await ThumbnailLoader.LoadAsync(await ReferenceAsync(image), maxWidth, maxHeight);

        Assert.NotNull(thumbnail);
        // The bytes come back identical, so nothing is re-encoded; limits of 0×0 count as no
        // limit.
        Assert.Equal(image, await ReadAllAsync(thumbnail.Stream));
    }

    [Fact]
    public async Task NoReferenceOrEmptyStreamGivesNull()
    {
        // This call gives no limits at all; a null reference yields null.
        Assert.Null(await ThumbnailLoader.LoadAsync(null));
        Assert.Null(await ThumbnailLoader.LoadAsync(await ReferenceAsync([]), 200, 200));
    }

    private static byte[] Png(int width, int height)
    {
        using var bitmap = new SKBitmap(width, height);
        bitmap.Erase(SKColors.CornflowerBlue);
        using var data = bitmap.Encode(SKEncodedImageFormat.Png, 100);
        return data.ToArray();
    }

    private static async Task<IRandomAccessStreamReference> ReferenceAsync(byte[] bytes)
    {
        var stream = new InMemoryRandomAccessStream();
        // The write leaves the position at the end, but each open clones the stream from its
        // start.
        await stream.WriteAsync(bytes.AsBuffer());
        return RandomAccessStreamReference.CreateFromStream(stream);
    }

    private static async Task<byte[]> ReadAllAsync(IRandomAccessStream stream)
    {
        // GetInputStreamAt(0) moves the stream's shared position back to the start before the
        // whole stream is read.
        using var reader = new DataReader(stream.GetInputStreamAt(0));
        await reader.LoadAsync((uint)stream.Size);
        var bytes = new byte[stream.Size];
        reader.ReadBytes(bytes);
        return bytes;
    }
}
