/*
 * Reads an image from a stream reference into memory, hashes the original bytes with SHA-256 and
 * returns the hash with a fresh in-memory stream as a ThumbnailInfo. If a size limit is given and
 * the image exceeds it, the image is decoded, scaled down proportionally and re-encoded as PNG.
 * Otherwise the original bytes are copied unchanged. The hash always describes the source bytes,
 * never the resized output, and the returned stream is not disposed here.
 */
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using IxbeDex.MediaControlsExtension.Model;
using Windows.Graphics.Imaging;
using Windows.Storage.Streams;

namespace IxbeDex.MediaControlsExtension.Helpers;

internal static class ThumbnailLoader
{
    /// <summary>
    /// A null reference or an empty stream yields null. A limit of 0 leaves that axis unbounded.
    /// Errors propagate after cleanup.
    /// </summary>
    public static async Task<ThumbnailInfo?> LoadAsync(
        IRandomAccessStreamReference? reference,
        uint maxWidth = 0,
        uint maxHeight = 0,
        CancellationToken cancellationToken = default)
    {
        if (reference is null)
        {
            return null;
        }

        IRandomAccessStream? source = null;
        InMemoryRandomAccessStream? output = null;
        SoftwareBitmap? resizedBitmap = null;

        try
        {
            source = await reference.OpenReadAsync().AsTask(cancellationToken);
            if (source.Size == 0)
            {
                source.Dispose();
                return null;
            }

            byte[] rawBytes;
            using (var reader = new DataReader(source.GetInputStreamAt(0)))
            {
                await reader.LoadAsync((uint)source.Size);

                rawBytes = new byte[source.Size];
                reader.ReadBytes(rawBytes);
            }

            var hash = ComputeHash(rawBytes);

            // Rewinds the source so the decoder reads it from the start.
            source.Seek(0);

            if (maxWidth > 0 || maxHeight > 0)
            {
                var decoder = await BitmapDecoder.CreateAsync(source);
                var originalWidth = decoder.PixelWidth;
                var originalHeight = decoder.PixelHeight;

                // Takes the smaller of the per-axis ratios so both limits hold and the aspect
                // ratio is kept, e.g. 1000x500 with limits 200x200 gives min(0.2, 0.4) = 0.2, so
                // the output is 200x100.
                var scaleFactor = 1.0;
                if (maxWidth > 0 && originalWidth > maxWidth)
                {
                    scaleFactor = Math.Min(scaleFactor, (double)maxWidth / originalWidth);
                }

                if (maxHeight > 0 && originalHeight > maxHeight)
                {
                    scaleFactor = Math.Min(scaleFactor, (double)maxHeight / originalHeight);
                }

                // An image that already fits skips re-encoding and falls through to the raw-byte
                // copy below.
                if (scaleFactor < 1.0)
                {
                    var outputWidth = (uint)Math.Round(originalWidth * scaleFactor);
                    var outputHeight = (uint)Math.Round(originalHeight * scaleFactor);

                    var transform = new BitmapTransform
                    {
                        ScaledWidth = outputWidth, ScaledHeight = outputHeight, InterpolationMode = BitmapInterpolationMode.Fant
                    };

                    // The pixel format and alpha mode match the SoftwareBitmap created below, so
                    // the buffer copy lines up.
                    var pixelData = await decoder.GetPixelDataAsync(
                        BitmapPixelFormat.Bgra8,
                        BitmapAlphaMode.Premultiplied,
                        transform,
                        ExifOrientationMode.IgnoreExifOrientation,
                        ColorManagementMode.DoNotColorManage);

                    var pixels = pixelData.DetachPixelData();

                    resizedBitmap = new SoftwareBitmap(BitmapPixelFormat.Bgra8, (int)outputWidth, (int)outputHeight, BitmapAlphaMode.Premultiplied);
                    resizedBitmap.CopyFromBuffer(pixels.AsBuffer());

                    output = new InMemoryRandomAccessStream();
                    var encoder = await BitmapEncoder.CreateAsync(BitmapEncoder.PngEncoderId, output);
                    encoder.SetSoftwareBitmap(resizedBitmap);
                    await encoder.FlushAsync();

                    output.Seek(0);

                    resizedBitmap.Dispose();
                    source.Dispose();

                    return new ThumbnailInfo(hash, output);
                }
            }

            output = new InMemoryRandomAccessStream();
            await output.WriteAsync(rawBytes.AsBuffer());
            output.Seek(0);

            source.Dispose();
            return new ThumbnailInfo(hash, output);
        }
        catch
        {
            // Null checks cover failures before a resource was created.
            output?.Dispose();
            resizedBitmap?.Dispose();
            source?.Dispose();
            throw;
        }
    }

    /// <summary>
    /// Produces the 32-byte digest as 64 uppercase hex characters.
    /// </summary>
    private static string ComputeHash(byte[] data) => Convert.ToHexString(SHA256.HashData(data));
}
