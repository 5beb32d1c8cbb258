// Stand-in for the vendor's licence/update HTTP API (the real service behind
// MelvotroApiClient.ProductionBaseUri is not part of this repo); this is NOT the real service.
// It serves, over plain http on 127.0.0.1 only, the routes MelvotroApiClient calls:
// licence verify/activate always refuse (no key works), no update and no installer is published,
// and support config, plans and products answer small data built from the request.
using System.Net;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;

namespace SolviVan.MelvotroApi;

public sealed class MelvotroApiStandIn : IDisposable, IAsyncDisposable
{
    public const string DefaultUrl = "http://127.0.0.1:5080";

    /// <summary>The only product this stand-in knows (LicenseService.ProductSlug).</summary>
    private static readonly Dictionary<string, string> Products = new(StringComparer.OrdinalIgnoreCase)
    {
        ["optimizer"] = "SolviVan",
    };

    private readonly WebApplication _app;

    private MelvotroApiStandIn(WebApplication app, Uri baseAddress)
    {
        _app = app;
        BaseAddress = baseAddress;
    }

    /// <summary>The address actually listened on, e.g. http://127.0.0.1:5080/ (real port when 0 was asked).</summary>
    public Uri BaseAddress { get; }

    /// <summary>Starts listening on <paramref name="url"/> (http, host 127.0.0.1 or localhost, port 0 = ephemeral).</summary>
    public static MelvotroApiStandIn Start(string url = DefaultUrl)
    {
        var requested = new Uri(url, UriKind.Absolute);
        if (requested.Scheme != Uri.UriSchemeHttp || !requested.IsLoopback)
        {
            throw new ArgumentException("The API stand-in serves plain http on 127.0.0.1 only.", nameof(url));
        }

        var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { Args = [] });
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.WebHost.ConfigureKestrel(options => options.Listen(IPAddress.Loopback, requested.Port));

        var app = builder.Build();
        app.Run(HandleAsync);
        app.StartAsync().GetAwaiter().GetResult();

        var address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First();
        return new MelvotroApiStandIn(app, new Uri(address.TrimEnd('/') + "/"));
    }

    /// <summary>Completes when the host stops (Ctrl+C / SIGTERM, or Dispose).</summary>
    public Task WaitForShutdownAsync() => _app.WaitForShutdownAsync();

    public void Dispose() => DisposeAsync().AsTask().GetAwaiter().GetResult();

    public async ValueTask DisposeAsync()
    {
        await _app.StopAsync();
        await _app.DisposeAsync();
    }

    private static async Task HandleAsync(HttpContext context)
    {
        var request = context.Request;
        var method = request.Method;
        var segments = (request.Path.Value ?? string.Empty).Trim('/').Split('/', StringSplitOptions.RemoveEmptyEntries);
        var route = segments.Length >= 2 && segments[0] == "api" && segments[1] == "v1" ? segments[2..] : null;

        switch (method, route)
        {
            case ("POST", ["licenses", "verify"]):
            case ("POST", ["licenses", "activate"]):
                await ErrorAsync(context, HttpStatusCode.NotFound, "not_found", "License key not found or revoked.");
                return;

            case ("POST", ["updates", "check"]):
                await CheckForUpdateAsync(context);
                return;

            case ("GET", ["updates", "events"]):
                // No update is ever published: an event stream with no events that ends at once.
                context.Response.StatusCode = (int)HttpStatusCode.OK;
                context.Response.ContentType = "text/event-stream";
                context.Response.Headers.CacheControl = "no-cache";
                return;

            case ("GET", ["support", "config"]):
                await OkAsync(context, new JsonObject
                {
                    ["email"] = "support@" + request.Host.Host,
                    ["website"] = $"{request.Scheme}://{request.Host}/",
                });
                return;

            case ("GET", ["plans"]):
            {
                string? product = request.Query["product"];
                var slugs = string.IsNullOrWhiteSpace(product) ? Products.Keys.ToArray() : [product];
                await OkAsync(context, new JsonArray(slugs.Select(slug => (JsonNode)new JsonObject
                {
                    ["id"] = $"{slug}-stand-in",
                    ["name"] = $"{Products.GetValueOrDefault(slug, slug)} (stand-in, nothing on sale)",
                    ["price"] = 0m,
                }).ToArray()));
                return;
            }

            case ("GET", ["products"]):
                await OkAsync(context, new JsonArray(Products.Select(p => (JsonNode)ProductJson(p.Key, p.Value)).ToArray()));
                return;

            case ("GET", ["products", var slug]):
                if (Products.TryGetValue(slug, out var name))
                {
                    await OkAsync(context, ProductJson(slug.ToLowerInvariant(), name));
                }
                else
                {
                    await ErrorAsync(context, HttpStatusCode.NotFound, "not_found", "Product not found.");
                }
                return;

            case ("GET", ["products", _, "download"]):
                await ErrorAsync(context, HttpStatusCode.NotFound, "not_found", "No installer is published for this product.");
                return;

            default:
                await ErrorAsync(context, HttpStatusCode.NotFound, "not_found", $"No route for {method} {request.Path}.");
                return;
        }
    }

    private static async Task CheckForUpdateAsync(HttpContext context)
    {
        string? currentVersion;
        try
        {
            using var body = await JsonDocument.ParseAsync(context.Request.Body, cancellationToken: context.RequestAborted);
            currentVersion = body.RootElement.ValueKind == JsonValueKind.Object
                && body.RootElement.TryGetProperty("current_version", out var version)
                && version.ValueKind == JsonValueKind.String
                ? version.GetString()
                : null;
        }
        catch (JsonException)
        {
            await ErrorAsync(context, HttpStatusCode.BadRequest, "bad_request", "The request body is not JSON.");
            return;
        }

        // No update is published here: the latest version is the one the client runs.
        await OkAsync(context, new JsonObject
        {
            ["updateAvailable"] = false,
            ["currentVersion"] = currentVersion,
            ["latestVersion"] = currentVersion,
        });
    }

    private static JsonObject ProductJson(string slug, string name) => new() { ["slug"] = slug, ["name"] = name };

    // Bodies are built as JsonNode (camelCase names, as JsonSerializerDefaults.Web reads them), so no
    // reflection-based serializer is needed in whatever process hosts the stand-in.
    private static Task OkAsync(HttpContext context, JsonNode data)
        => WriteAsync(context, HttpStatusCode.OK, new JsonObject { ["status"] = "ok", ["message"] = null, ["data"] = data });

    private static Task ErrorAsync(HttpContext context, HttpStatusCode statusCode, string status, string message)
        => WriteAsync(context, statusCode, new JsonObject { ["status"] = status, ["message"] = message });

    private static Task WriteAsync(HttpContext context, HttpStatusCode statusCode, JsonObject body)
    {
        context.Response.StatusCode = (int)statusCode;
        context.Response.ContentType = "application/json; charset=utf-8";
        return context.Response.WriteAsync(body.ToJsonString(), context.RequestAborted);
    }
}
