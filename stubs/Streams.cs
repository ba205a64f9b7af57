// Stand-in for Windows' streams (Windows.Storage.Streams), which do not run on Linux: streams over
// memory, with the position shared by a stream and the input stream that it hands out.
using System.Runtime.InteropServices.WindowsRuntime;

namespace Windows.Storage.Streams;

/// <summary>
/// Bytes handed between the stand-ins.
/// </summary>
public interface IBuffer
{
    byte[] Bytes { get; }
}

public interface IInputStream : IDisposable
{
    /// <summary>
    /// Reads up to <paramref name="count"/> bytes from the position and moves past them.
    /// </summary>
    IBuffer Read(uint count);
}

public interface IRandomAccessStream : IInputStream
{
    ulong Size { get; }

    IInputStream GetInputStreamAt(ulong position);

    void Seek(ulong position);

    Task<uint> WriteAsync(IBuffer buffer);

    /// <summary>
    /// A new stream over the same bytes, at their start.
    /// </summary>
    IRandomAccessStream CloneStream();
}

public interface IRandomAccessStreamReference
{
    Task<IRandomAccessStream> OpenReadAsync();
}

public sealed class InMemoryRandomAccessStream : IRandomAccessStream
{
    private readonly MemoryStream _memory = new();

    public ulong Size => (ulong)this._memory.Length;

    public IInputStream GetInputStreamAt(ulong position)
    {
        this.Seek(position);
        return this;
    }

    public void Seek(ulong position) => this._memory.Position = (long)position;

    public IBuffer Read(uint count)
    {
        var bytes = new byte[Math.Min(count, this._memory.Length - this._memory.Position)];
        this._memory.ReadExactly(bytes);
        return bytes.AsBuffer();
    }

    public Task<uint> WriteAsync(IBuffer buffer)
    {
        this._memory.Write(buffer.Bytes);
        return Task.FromResult((uint)buffer.Bytes.Length);
    }

    public IRandomAccessStream CloneStream()
    {
        var clone = new InMemoryRandomAccessStream();
        clone._memory.Write(this._memory.GetBuffer(), 0, (int)this._memory.Length);
        clone.Seek(0);
        return clone;
    }

    public void Dispose() => this._memory.Dispose();
}

public sealed class RandomAccessStreamReference : IRandomAccessStreamReference
{
    private readonly IRandomAccessStream _stream;

    private RandomAccessStreamReference(IRandomAccessStream stream)
    {
        this._stream = stream;
    }

    public static RandomAccessStreamReference CreateFromStream(IRandomAccessStream stream) => new(stream);

    // Each open gets a stream of its own, since its caller disposes what it opened.
    public Task<IRandomAccessStream> OpenReadAsync() => Task.FromResult(this._stream.CloneStream());
}

/// <summary>
/// Reads what it loaded from an input stream; disposing it leaves that stream open.
/// </summary>
public sealed class DataReader : IDisposable
{
    private readonly IInputStream _input;
    private byte[] _loaded = [];
    private int _offset;

    public DataReader(IInputStream input)
    {
        this._input = input;
    }

    public Task<uint> LoadAsync(uint count)
    {
        this._loaded = this._input.Read(count).Bytes;
        this._offset = 0;
        return Task.FromResult((uint)this._loaded.Length);
    }

    public void ReadBytes(byte[] value)
    {
        this._loaded.AsSpan(this._offset, value.Length).CopyTo(value);
        this._offset += value.Length;
    }

    public void Dispose()
    {
    }
}
