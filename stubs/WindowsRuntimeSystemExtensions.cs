// Stand-in for .NET's bridge from Windows' async operations to tasks (namespace System): the
// stand-ins answer with tasks already, so this only adds the cancellation.
namespace System;

public static class WindowsRuntimeSystemExtensions
{
    public static Task<TResult> AsTask<TResult>(this Task<TResult> operation, CancellationToken cancellationToken) =>
        operation.WaitAsync(cancellationToken);
}
