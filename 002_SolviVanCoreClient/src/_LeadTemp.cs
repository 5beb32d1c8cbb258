#if LEAD_TEMP
namespace SolviVan.CoreClient
{
    public sealed class MelvotroIpcClient : System.IDisposable
    {
        public MelvotroIpcClient(string a, string b) { }
        public System.Threading.Tasks.Task<TRes> RequestAsync<TReq, TRes>(string c, TReq p, System.TimeSpan? t = null, System.Threading.CancellationToken ct = default) => throw null!;
        public System.Collections.Generic.IAsyncEnumerable<IpcResponseEnvelope> RequestStreamAsync<TReq>(string c, TReq p, System.TimeSpan? timeout, System.Threading.CancellationToken cancellationToken) => throw null!;
        public void Dispose() { }
    }
    public class IpcResponseEnvelope { public bool Success; public string? Error; public System.Text.Json.JsonElement Payload; }
    namespace Services { public partial class AiServiceClient { private System.Threading.Tasks.Task<TRes?> RequestAsync<TReq, TRes>(string c, TReq p, System.TimeSpan t, System.Threading.CancellationToken ct) => throw null!; } }
}
namespace SolviVan.IpcClient { class X { } }
#endif
