// Stand-in for .NET's buffer bridge to Windows (System.Runtime.InteropServices.WindowsRuntime):
// a byte array seen as the streams stand-in's IBuffer.
using Windows.Storage.Streams;

namespace System.Runtime.InteropServices.WindowsRuntime;

public static class WindowsRuntimeBufferExtensions
{
    public static IBuffer AsBuffer(this byte[] source) => new ByteArrayBuffer(source);

    private sealed record ByteArrayBuffer(byte[] Bytes) : IBuffer;
}
