// Stand-in for Windows' imaging (Windows.Graphics.Imaging), which does not run on Linux: decoding,
// scaling and PNG encoding are handed on to SkiaSharp. Each enum holds the values that the plug-in
// names, and the pixels are always BGRA8, premultiplied, the one format that it asks for.
using System.Runtime.InteropServices.WindowsRuntime;
using SkiaSharp;
using Windows.Storage.Streams;

namespace Windows.Graphics.Imaging;

public enum BitmapPixelFormat
{
    Bgra8,
}

public enum BitmapAlphaMode
{
    Premultiplied,
}

public enum BitmapInterpolationMode
{
    Fant,
}

public enum ExifOrientationMode
{
    IgnoreExifOrientation,
}

public enum ColorManagementMode
{
    DoNotColorManage,
}

public sealed class BitmapTransform
{
    public uint ScaledWidth { get; set; }

    public uint ScaledHeight { get; set; }

    public BitmapInterpolationMode InterpolationMode { get; set; }
}

public sealed class PixelDataProvider
{
    private readonly byte[] _pixels;

    internal PixelDataProvider(byte[] pixels)
    {
        this._pixels = pixels;
    }

    public byte[] DetachPixelData() => this._pixels;
}

public sealed class BitmapDecoder
{
    private readonly byte[] _image;
    private readonly SKImageInfo _info;

    private BitmapDecoder(byte[] image, SKImageInfo info)
    {
        this._image = image;
        this._info = info;
    }

    public uint PixelWidth => (uint)this._info.Width;

    public uint PixelHeight => (uint)this._info.Height;

    /// <summary>
    /// Reads the image from the stream's position to its end.
    /// </summary>
    public static Task<BitmapDecoder> CreateAsync(IRandomAccessStream stream)
    {
        var image = stream.Read((uint)stream.Size).Bytes;
        using var codec = SKCodec.Create(SKData.CreateCopy(image))
            ?? throw new InvalidDataException("The stream holds no image that can be decoded.");
        return Task.FromResult(new BitmapDecoder(image, codec.Info));
    }

    public Task<PixelDataProvider> GetPixelDataAsync(BitmapPixelFormat pixelFormat, BitmapAlphaMode alphaMode,
        BitmapTransform transform, ExifOrientationMode exifOrientationMode, ColorManagementMode colorManagementMode)
    {
        using var full = SKBitmap.Decode(this._image, this._info.WithColorType(SKColorType.Bgra8888).WithAlphaType(SKAlphaType.Premul));
        using var scaled = new SKBitmap(new SKImageInfo((int)transform.ScaledWidth, (int)transform.ScaledHeight,
            SKColorType.Bgra8888, SKAlphaType.Premul));

        // Fant, the one interpolation mode, is high-quality sampling: linear over mipmaps, so
        // that a large reduction does not alias.
        full.ScalePixels(scaled, new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.Linear));
        return Task.FromResult(new PixelDataProvider(scaled.Bytes));
    }
}

public sealed class SoftwareBitmap : IDisposable
{
    public SoftwareBitmap(BitmapPixelFormat format, int width, int height, BitmapAlphaMode alpha)
    {
        this.Bitmap = new SKBitmap(new SKImageInfo(width, height, SKColorType.Bgra8888, SKAlphaType.Premul));
    }

    internal SKBitmap Bitmap { get; }

    public void CopyFromBuffer(IBuffer buffer) => buffer.Bytes.CopyTo(this.Bitmap.GetPixelSpan());

    public void Dispose() => this.Bitmap.Dispose();
}

public sealed class BitmapEncoder
{
    private readonly IRandomAccessStream _stream;
    private SoftwareBitmap? _bitmap;

    private BitmapEncoder(IRandomAccessStream stream)
    {
        this._stream = stream;
    }

    /// <summary>
    /// Names the PNG encoder, the one encoder of the stand-in.
    /// </summary>
    public static Guid PngEncoderId { get; } = new("3f0c5a64-1f4e-4f4b-9f0e-2b6c1d7a8e51");

    public static Task<BitmapEncoder> CreateAsync(Guid encoderId, IRandomAccessStream stream) =>
        Task.FromResult(new BitmapEncoder(stream));

    public void SetSoftwareBitmap(SoftwareBitmap bitmap) => this._bitmap = bitmap;

    /// <summary>
    /// Writes the bitmap into the stream as a PNG.
    /// </summary>
    public async Task FlushAsync()
    {
        using var png = this._bitmap!.Bitmap.Encode(SKEncodedImageFormat.Png, 100);
        await this._stream.WriteAsync(png.ToArray().AsBuffer());
    }
}
