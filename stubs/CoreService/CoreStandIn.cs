// Stand-in for the SolviVan Core service (SolviVan.SVC.exe, not in this repo). It serves the UI
// request pipe with the envelopes and framing of MelvotroIpcClient: the settings protocol (kept in
// settings.json in the data folder), the ai/* requests of AiServiceClient (no language model: chat
// echoes the prompt, downloads are simulated) and an error reply for every other command, which
// also refuses every licence request. Models that can be downloaded are named in catalog.txt in the
// data folder, one model id a line.
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO.Pipes;
using System.Runtime.InteropServices;
using System.Text.Json;
using SolviVan.Contracts.Ipc;
using SolviVan.Contracts.Settings;
using SolviVan.IpcClient;
using SolviVan.UI.Native.Models;

namespace SolviVan.CoreService;

public sealed class CoreStandIn : IDisposable
{
    private const long DownloadBytes = 4 * 1024 * 1024;

    private readonly string _pipeName;
    private readonly string _settingsPath;
    private readonly string _catalogPath;
    private readonly CancellationTokenSource _cts = new();
    private readonly Dictionary<string, JsonElement> _settings = new(StringComparer.OrdinalIgnoreCase);
    private readonly ConcurrentDictionary<string, Download> _downloads = new();
    private string _modelsDir;
    private string? _selectedModel;
    private bool _aiRunning;

    private sealed class Download
    {
        public readonly CancellationTokenSource Cts = new();
        public readonly Stopwatch Clock = Stopwatch.StartNew();
        public long Done;
        public bool Finished;
        public string? Error;
    }

    public CoreStandIn(string pipeName, string dataDir)
    {
        _pipeName = pipeName;
        Directory.CreateDirectory(dataDir);
        _settingsPath = Path.Combine(dataDir, "settings.json");
        _modelsDir = Path.Combine(dataDir, "models");
        _catalogPath = Path.Combine(dataDir, "catalog.txt");
        if (File.Exists(_settingsPath))
            foreach (var kv in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllBytes(_settingsPath))!)
                _settings[kv.Key] = kv.Value;
    }

    public void Start() => _ = Task.Run(AcceptLoopAsync);

    private async Task AcceptLoopAsync()
    {
        while (!_cts.IsCancellationRequested)
        {
            var pipe = new NamedPipeServerStream(_pipeName, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances,
                PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
            try { await pipe.WaitForConnectionAsync(_cts.Token); }
            catch { pipe.Dispose(); break; }
            _ = Task.Run(() => ServeAsync(pipe));
        }
    }

    /// <summary>One client: each request is handled on its own task, replies are written one at a time.</summary>
    private async Task ServeAsync(NamedPipeServerStream pipe)
    {
        var writeLock = new SemaphoreSlim(1, 1);
        async Task Send(IpcResponseEnvelope reply)
        {
            var body = JsonSerializer.SerializeToUtf8Bytes(reply);
            await writeLock.WaitAsync();
            try { await IpcFrame.WriteAsync(pipe, body, CancellationToken.None); }
            finally { writeLock.Release(); }
        }
        try
        {
            while (await IpcFrame.ReadAsync(pipe, _cts.Token) is { } body)
            {
                var request = JsonSerializer.Deserialize<IpcRequestEnvelope>(body)!;
                _ = Task.Run(() => HandleAsync(request, Send));
            }
        }
        catch { /* a broken client ends only its own connection */ }
        finally { pipe.Dispose(); }
    }

    private async Task HandleAsync(IpcRequestEnvelope request, Func<IpcResponseEnvelope, Task> send)
    {
        try
        {
            if (request.Command == "ai/chat")
            {
                var prompt = Str(request.Payload, "prompt");
                var words = prompt.Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < words.Length; i++)
                    await send(Reply(request.Id, new { kind = "token", token = (i == 0 ? "" : " ") + words[i], done = false }, done: false));
                await send(Reply(request.Id, new { kind = "done", done = true }));
                return;
            }
            await send(Reply(request.Id, Handle(request.Command, request.Payload)));
        }
        catch (Exception ex)
        {
            try { await send(new IpcResponseEnvelope { Id = request.Id, Success = false, Error = ex.Message }); } catch { }
        }
    }

    private static IpcResponseEnvelope Reply(string id, object? payload, bool done = true) =>
        new() { Id = id, Success = true, Payload = JsonSerializer.SerializeToElement(payload), Done = done };

    private static string Str(JsonElement payload, string name) =>
        payload.ValueKind == JsonValueKind.Object && payload.TryGetProperty(name, out var v) ? v.GetString() ?? "" : "";

    private object? Handle(string command, JsonElement p) => command switch
    {
        SettingsProtocol.Ping => true,
        SettingsProtocol.Get => GetSetting(p.ValueKind == JsonValueKind.String ? p.GetString()! : Str(p, "key")),
        SettingsProtocol.GetAll => EditSettings(null),
        SettingsProtocol.Patch => EditSettings(s => { foreach (var kv in p.EnumerateObject()) s[kv.Name] = kv.Value.Clone(); }),
        SettingsProtocol.Reset => EditSettings(s => s.Clear()),
        "ai/start" => new { success = _aiRunning = true },
        "ai/stop" => new { success = !(_aiRunning = false) },
        "ai/status" => new { state = _aiRunning ? "running" : "stopped" },
        "ai/hardware" => Hardware(),
        "ai/models" => Models(p.ValueKind == JsonValueKind.String ? p.GetString()! : "Balanced"),
        "ai/select_model" => SelectModel(Str(p, "modelId")),
        "ai/delete_model" => DeleteModel(Str(p, "modelId")),
        "ai/clear" => true,
        "ai/models_dir" => new { path = _modelsDir },
        "ai/set_models_dir" => new { success = SetModelsDir(Str(p, "path")) },
        "ai/download_start" => new { ok = StartDownload(Str(p, "modelId")) },
        "ai/download_cancel" => new { ok = _downloads.TryGetValue(Str(p, "modelId"), out var d) && !d.Finished && Cancel(d) },
        "ai/download_status" => DownloadStatus(Str(p, "modelId")),
        _ => throw new InvalidOperationException($"unknown command: {command}"),
    };

    private object? GetSetting(string key)
    {
        lock (_settings) return _settings.TryGetValue(key, out var value) ? value : null;
    }

    /// <summary>Applies an edit (if any), saves, and returns a copy of all settings.</summary>
    private Dictionary<string, JsonElement> EditSettings(Action<Dictionary<string, JsonElement>>? edit)
    {
        lock (_settings)
        {
            if (edit != null)
            {
                edit(_settings);
                File.WriteAllBytes(_settingsPath, JsonSerializer.SerializeToUtf8Bytes(_settings));
            }
            return new Dictionary<string, JsonElement>(_settings);
        }
    }

    private static AiHardwareReport Hardware()
    {
        double ramGb = GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024.0 * 1024 * 1024);
        return new AiHardwareReport
        {
            TotalRamGb = Math.Round(ramGb, 1),
            CpuCores = Environment.ProcessorCount,
            CpuThreads = Environment.ProcessorCount,
            CpuName = $"{RuntimeInformation.ProcessArchitecture} CPU",
            DetectedBackend = "CPU",
            RecommendedTier = ramGb < 14 ? "Balanced" : ramGb < 24 ? "Smart" : "Max",
        };
    }

    private string ModelPath(string modelId) => Path.Combine(_modelsDir, modelId + ".gguf");

    private List<AiModelInfo> Models(string tier)
    {
        AiModelInfo Model(string id, AiModelStatus status, long sizeMb = 0, double progress = 0) => new()
        {
            Id = id, Name = id, FileName = id + ".gguf", Tier = tier, Status = status, FileSizeMb = sizeMb, DownloadProgress = progress,
        };
        var models = (Directory.Exists(_modelsDir) ? Directory.GetFiles(_modelsDir, "*.gguf") : [])
            .Select(f => Path.GetFileNameWithoutExtension(f))
            .Select(id => Model(id, id == _selectedModel ? AiModelStatus.Active : AiModelStatus.Downloaded, new FileInfo(ModelPath(id)).Length / (1024 * 1024)))
            .ToList();
        models.AddRange(_downloads.Where(d => !d.Value.Finished)
            .Select(d => Model(d.Key, AiModelStatus.Downloading, progress: d.Value.Done * 100.0 / DownloadBytes)));
        // Catalog models that are neither on disk nor downloading can be downloaded.
        var catalog = File.Exists(_catalogPath) ? File.ReadAllLines(_catalogPath).Select(l => l.Trim()) : [];
        models.AddRange(catalog.Where(id => id.Length > 0).Distinct().Where(id => models.All(m => m.Id != id))
            .Select(id => Model(id, AiModelStatus.NotDownloaded)).ToList());
        return models;
    }

    private bool SelectModel(string modelId)
    {
        if (!File.Exists(ModelPath(modelId))) return false;
        _selectedModel = modelId;
        return true;
    }

    private object DeleteModel(string modelId)
    {
        var file = new FileInfo(ModelPath(modelId));
        if (!file.Exists) return new { freedMb = 0UL };
        var freedMb = (ulong)file.Length / (1024 * 1024);
        file.Delete();
        _downloads.TryRemove(modelId, out _);
        if (_selectedModel == modelId) _selectedModel = null;
        return new { freedMb };
    }

    private bool SetModelsDir(string path)
    {
        if (string.IsNullOrWhiteSpace(path)) return false;
        Directory.CreateDirectory(path);
        _modelsDir = path;
        return true;
    }

    private bool StartDownload(string modelId)
    {
        if (string.IsNullOrEmpty(modelId) || _downloads.TryGetValue(modelId, out var running) && !running.Finished) return false;
        var download = new Download();
        _downloads[modelId] = download;
        _ = Task.Run(() => RunDownloadAsync(modelId, download));
        return true;
    }

    /// <summary>Writes the model file in sixteen steps over about 1.6 seconds; a .part file until done.</summary>
    private async Task RunDownloadAsync(string modelId, Download d)
    {
        var target = ModelPath(modelId);
        var part = target + ".part";
        try
        {
            Directory.CreateDirectory(_modelsDir);
            await using (var file = File.Create(part))
            {
                var chunk = new byte[DownloadBytes / 16];
                while (d.Done < DownloadBytes)
                {
                    await Task.Delay(100, d.Cts.Token);
                    await file.WriteAsync(chunk, d.Cts.Token);
                    d.Done += chunk.Length;
                }
            }
            File.Move(part, target, overwrite: true);
        }
        catch (OperationCanceledException) { File.Delete(part); _downloads.TryRemove(modelId, out _); }
        catch (Exception ex) { d.Error = ex.Message; }
        finally { d.Finished = true; }
    }

    private static bool Cancel(Download d)
    {
        d.Cts.Cancel();
        return true;
    }

    private AiDownloadStatus DownloadStatus(string modelId)
    {
        if (!_downloads.TryGetValue(modelId, out var d))
            return File.Exists(ModelPath(modelId))
                ? new AiDownloadStatus { Progress = 100 }
                : new AiDownloadStatus { Error = "no download" };
        return new AiDownloadStatus
        {
            IsDownloading = !d.Finished,
            Progress = d.Done * 100.0 / DownloadBytes,
            Speed = $"{d.Done / (1024.0 * 1024) / Math.Max(0.1, d.Clock.Elapsed.TotalSeconds):F1} MB/s",
            TotalBytes = DownloadBytes,
            DownloadedBytes = d.Done,
            Error = d.Error,
        };
    }

    public void Dispose() => _cts.Cancel();
}
