// Stand-in for the SolviVan Core service (SolviVan.SVC.exe, not in this repo): serves the UI
// request pipe so the app and the tests have a Core to talk to.
// Pipe name: first argument, else SOLVIVAN_CORE_PIPE, else IpcTopology.MainToCorePipeName.
// Data folder (settings.json, models/): SOLVIVAN_CORE_DATA, else LocalApplicationData/SolviVanCore.
using SolviVan.Contracts.Ipc;
using SolviVan.CoreService;

var pipeName = args.FirstOrDefault() ?? Environment.GetEnvironmentVariable("SOLVIVAN_CORE_PIPE") ?? IpcTopology.MainToCorePipeName;
var dataDir = Environment.GetEnvironmentVariable("SOLVIVAN_CORE_DATA")
    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SolviVanCore");

using var core = new CoreStandIn(pipeName, dataDir);
core.Start();
Console.WriteLine($"Core stand-in serving pipe {pipeName}, data in {dataDir}. Ctrl+C stops it.");
var stop = new TaskCompletionSource();
Console.CancelKeyPress += (_, e) => { e.Cancel = true; stop.TrySetResult(); };
await stop.Task;
