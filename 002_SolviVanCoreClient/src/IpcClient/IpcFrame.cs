using System.Buffers.Binary;

namespace SolviVan.IpcClient;

/// <summary>
/// Pipe framing shared with MelvotroIpcListener: a 4-byte little-endian length, then that many
/// bytes of UTF-8 JSON.
/// </summary>
public static class IpcFrame
{
    public const int MaxLength = 10 * 1024 * 1024;

    public static async Task WriteAsync(Stream stream, byte[] body, CancellationToken ct)
    {
        var frame = new byte[4 + body.Length];
        BinaryPrimitives.WriteInt32LittleEndian(frame, body.Length);
        body.CopyTo(frame, 4);
        await stream.WriteAsync(frame, ct).ConfigureAwait(false);
        await stream.FlushAsync(ct).ConfigureAwait(false);
    }

    /// <summary>Returns null when the other side closed the pipe.</summary>
    public static async Task<byte[]?> ReadAsync(Stream stream, CancellationToken ct)
    {
        var lengthBuf = new byte[4];
        if (!await ReadExactAsync(stream, lengthBuf, ct).ConfigureAwait(false)) return null;
        int length = BinaryPrimitives.ReadInt32LittleEndian(lengthBuf);
        // The stream cannot be resynchronised after a bad prefix, so the caller drops the connection.
        if (length <= 0 || length > MaxLength) throw new InvalidDataException($"bad frame length {length}");
        var body = new byte[length];
        return await ReadExactAsync(stream, body, ct).ConfigureAwait(false) ? body : null;
    }

    private static async Task<bool> ReadExactAsync(Stream stream, byte[] buffer, CancellationToken ct)
    {
        int total = 0;
        while (total < buffer.Length)
        {
            int read = await stream.ReadAsync(buffer.AsMemory(total), ct).ConfigureAwait(false);
            if (read == 0) return false;
            total += read;
        }
        return true;
    }
}
