/*
 * Keeps application settings in a case-insensitive in-memory cache of JSON elements, backed by a
 * local settings.json file and by a settings service reached over an IPC pipe. The constructor
 * fills the cache from the file, and InitializeAsync replaces it with the service's full set when
 * that request returns entries. Reads are served from the cache and trigger a one-time preload on
 * a miss. Writes update the cache, merge it into the file through a temp file, then send a patch
 * to the service. Success is reported only if the patch request completes.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using SolviVan.Contracts.Ipc;
using SolviVan.Contracts.Settings;
using SolviVan.UI.Services;
using Resources;

namespace SolviVan.CoreClient.Settings;

public class SettingsClient : ISettingsService, IDisposable
{
    private static readonly string SettingsPath = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
        "SolviVan",
        "settings.json");

    /// <summary>
    /// Static, so every instance in the process takes turns writing the settings file.
    /// </summary>
    private static readonly object FileLock = new object();

    private readonly MelvotroIpcClient _ipcClient;
    /// <summary>
    /// Dispose uses this so that it only disposes a client this class created itself.
    /// </summary>
    private readonly bool _ownsClient;
    /// <summary>
    /// OrdinalIgnoreCase makes "Theme" and "theme" the same entry, in both the cache and the merged
    /// file.
    /// </summary>
    private readonly ConcurrentDictionary<string, JsonElement> _cache = new(StringComparer.OrdinalIgnoreCase);
    private readonly object _preloadLock = new object();
    /// <summary>
    /// Once true, a cache miss no longer contacts the service and simply returns the default.
    /// </summary>
    private bool _preloaded;

    public SettingsClient(MelvotroIpcClient? ipcClient = null)
    {
        if (ipcClient == null)
        {
            _ipcClient = new MelvotroIpcClient(IpcTopology.MainToCorePipeName, StringTable.GetString21());
            _ownsClient = true;
        }
        else
        {
            _ipcClient = ipcClient;
            _ownsClient = false;
        }

        // Gives reads a value from disk before any IPC round trip happens.
        LoadCacheFromFile(forceOverwrite: true);
    }

    /// <summary>
    /// Reads settings.json into the in-memory cache.
    /// Keys already in memory are kept unless forceOverwrite is set;
    /// a missing or unreadable file is ignored.
    /// </summary>
    private void LoadCacheFromFile(bool forceOverwrite = false)
    {
        try
        {
            if (!File.Exists(SettingsPath)) return;
            // FileShare.ReadWrite lets the read proceed while another handle has the file open for
            // writing.
            using var stream = new FileStream(SettingsPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            using var doc = JsonDocument.Parse(stream);
            if (doc.RootElement.ValueKind != JsonValueKind.Object) return;

            foreach (var property in doc.RootElement.EnumerateObject())
            {
                if (forceOverwrite || !_cache.ContainsKey(property.Name))
                    _cache[property.Name] = property.Value.Clone();
            }
        }
        catch (Exception) { /* read-compatible cache is best-effort only */ }
    }

    /// <summary>
    /// Writes the file's entries, the in-memory cache and the overlay, merged in
    /// that order, back to settings.json.
    /// </summary>
    private void SaveCacheFileBestEffort(IReadOnlyDictionary<string, JsonElement> overlay)
    {
        lock (FileLock)
        {
            try
            {
                var dir = Path.GetDirectoryName(SettingsPath);
                if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);

                // Later sources win. If the file has a=1,b=2, the cache has b=3 and the overlay
                // has b=4,c=5, the result is a=1,b=4,c=5; file keys absent from memory survive.
                var merged = new Dictionary<string, JsonElement>(StringComparer.OrdinalIgnoreCase);

                if (File.Exists(SettingsPath))
                {
                    try
                    {
                        using var readStream = new FileStream(SettingsPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                        using var fileDoc = JsonDocument.Parse(readStream);
                        if (fileDoc.RootElement.ValueKind == JsonValueKind.Object)
                        {
                            foreach (var p in fileDoc.RootElement.EnumerateObject())
                                merged[p.Name] = p.Value.Clone();
                        }
                    }
                    catch { /* corrupt cache: replace with current in-memory state */ }
                }

                foreach (var kv in _cache)
                    merged[kv.Key] = kv.Value;

                foreach (var kv in overlay)
                    merged[kv.Key] = kv.Value;

                // A random name in the same directory keeps concurrent writers apart and keeps the
                // final move within one volume.
                var tempPath = Path.Combine(dir ?? StringTable.GetString22(), $".{Guid.NewGuid():N}.settings.tmp");
                using (var writeStream = new FileStream(tempPath, FileMode.Create, FileAccess.Write, FileShare.None))
                using (var writer = new Utf8JsonWriter(writeStream, new JsonWriterOptions { Indented = true }))
                {
                    writer.WriteStartObject();
                    foreach (var item in merged)
                    {
                        writer.WritePropertyName(item.Key);
                        item.Value.WriteTo(writer);
                    }
                    writer.WriteEndObject();
                }

                // The move swaps in a fully written copy, so settings.json is never written in
                // place.
                File.Move(tempPath, SettingsPath, overwrite: true);
            }
            catch (Exception) { /* cache is best-effort */ }
        }
    }

    public async Task InitializeAsync(CancellationToken cancellationToken = default)
    {
        try
        {
            // Waits up to 5 seconds for the service's complete settings set.
            var all = await _ipcClient.RequestAsync<Dictionary<string, object?>, Dictionary<string, JsonElement>>(
                SettingsProtocol.GetAll, new(), TimeSpan.FromSeconds(5), cancellationToken).ConfigureAwait(false);
            // A null or empty reply keeps the file-loaded cache instead of blanking it.
            if (all != null && all.Count > 0)
            {
                _cache.Clear();
                foreach (var kv in all)
                    _cache[kv.Key] = kv.Value;
            }
            // This flag is skipped when the request throws; in that case the catch only adds file
            // keys that are not already in memory.
            _preloaded = true;
        }
        catch
        {
            // Pipe failure is not allowed to block startup forever or blank the UI.
            LoadCacheFromFile();
        }
    }

    /// <summary>
    /// The flag is checked before and after taking the lock, so concurrent misses trigger a single
    /// preload.
    /// </summary>
    private void EnsurePreloadedBestEffort()
    {
        if (_preloaded) return;

        lock (_preloadLock)
        {
            if (_preloaded) return;
            try
            {
                if (_cache.IsEmpty)
                    LoadCacheFromFile(forceOverwrite: true);

                // This blocks the caller until the request finishes or times out.
                InitializeAsync().GetAwaiter().GetResult();
            }
            catch
            {
                LoadCacheFromFile();
            }
            finally
            {
                // The flag is set even on failure, so an unreachable service is not retried on
                // every miss.
                _preloaded = true;
            }
        }
    }

    public T? GetValue<T>(string key, T? defaultValue = default)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(key);

        // JSON null or undefined is treated as absent and falls through to the preload and the
        // default.
        if (_cache.TryGetValue(key, out var cached) && cached.ValueKind != JsonValueKind.Null && cached.ValueKind != JsonValueKind.Undefined)
        {
            try
            {
                // A null result or a failed conversion yields defaultValue; for example, a cached
                // "abc" read as int returns the default.
                return JsonSerializer.Deserialize<T>(cached) ?? defaultValue;
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        EnsurePreloadedBestEffort();

        if (_cache.TryGetValue(key, out cached) && cached.ValueKind != JsonValueKind.Null && cached.ValueKind != JsonValueKind.Undefined)
        {
            try
            {
                return JsonSerializer.Deserialize<T>(cached) ?? defaultValue;
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        return defaultValue;
    }

    public bool SetValue<T>(string key, T value)
    {
        return SetValues(new Dictionary<string, object?> { [key] = value });
    }

    public bool SetValues(IReadOnlyDictionary<string, object?> values)
    {
        ArgumentNullException.ThrowIfNull(values);

        try
        {
            // This is a blocking wrapper; serialization errors and IPC errors both become false.
            return SetValuesAsync(values).GetAwaiter().GetResult();
        }
        catch
        {
            return false;
        }
    }

    public async Task<bool> SetValuesAsync(IReadOnlyDictionary<string, object?> values, CancellationToken ct = default)
    {
        ArgumentNullException.ThrowIfNull(values);

        var packet = new Dictionary<string, JsonElement>();

        foreach (var kv in values)
        {
            var key = kv.Key;
            var value = kv.Value;

            // The runtime type is used so that members of derived types are serialized. A null
            // value becomes JSON null, which GetValue then treats as missing.
            var jsonElement = JsonSerializer.SerializeToElement(value, value?.GetType() ?? typeof(object));

            _cache[key] = jsonElement;
            packet[key] = jsonElement;
        }

        // The file is written before the IPC call, so if the patch fails the result is false but
        // the cache and the file already hold the new values.
        SaveCacheFileBestEffort(packet);

        try
        {
            await _ipcClient.RequestAsync<Dictionary<string, JsonElement>, JsonElement>(
                SettingsProtocol.Patch, packet, TimeSpan.FromSeconds(5), ct).ConfigureAwait(false);

            return true;
        }
        catch { return false; }
    }

    public async Task ResetAsync(CancellationToken ct = default)
    {
        try
        {
            // Reset gets a 60-second timeout instead of the 5 seconds used elsewhere.
            await _ipcClient.RequestAsync<Dictionary<string, object?>, JsonElement>(
                SettingsProtocol.Reset, new(), TimeSpan.FromSeconds(60), ct).ConfigureAwait(false);
            _cache.Clear();
        }
        catch { _cache.Clear(); }

        // The file is deleted whatever the service did, and a failed delete is ignored.
        try { if (File.Exists(SettingsPath)) File.Delete(SettingsPath); } catch { }
    }

    public void Dispose()
    {
        // A client that was passed in is left for the caller to dispose.
        if (_ownsClient) _ipcClient.Dispose();
    }
}
