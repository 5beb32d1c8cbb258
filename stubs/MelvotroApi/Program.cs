// Runs the stand-in for the vendor's licence/update API (see MelvotroApiStandIn.cs; not the real service).
// Address: `--urls http://127.0.0.1:PORT` (or `--urls=...`, or the first argument), default http://127.0.0.1:5080.
// Point the app at it with the environment variable named by MelvotroEnvironment.ApiBaseUri.
using SolviVan.MelvotroApi;

var url = MelvotroApiStandIn.DefaultUrl;
for (var i = 0; i < args.Length; i++)
{
    if (args[i] == "--urls" && i + 1 < args.Length)
    {
        url = args[++i];
    }
    else if (args[i].StartsWith("--urls=", StringComparison.Ordinal))
    {
        url = args[i]["--urls=".Length..];
    }
    else if (!args[i].StartsWith('-'))
    {
        url = args[i];
    }
}

await using var api = MelvotroApiStandIn.Start(url.Split(';')[0]);
Console.WriteLine($"Melvotro API stand-in (not the real service) listening on {api.BaseAddress}. Ctrl+C stops it.");
await api.WaitForShutdownAsync();
