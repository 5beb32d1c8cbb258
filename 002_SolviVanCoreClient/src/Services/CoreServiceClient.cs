/*
 * Turns each core operation the UI needs into one request/response call over a single
 * MelvotroIpcClient. Each method picks a message key from StringTable and a payload, then returns
 * the typed reply from RequestAsync. The payload is the shared EmptyPayload when there are no
 * arguments, the argument itself when there is one, or a dictionary of named arguments whose keys
 * also come from StringTable. A few methods do more work: they map exceptions to integer codes,
 * read fields out of raw JsonElement replies, or send a fallback request. The only state is the
 * client and an ownership flag, and Dispose reads that flag to decide whether to close the client.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using System.Threading;
using SolviVan.IpcClient;
using SolviVan.Contracts.Ipc;
using SolviVan.UI.Services;
using SolviVan.UI.Native.Models;
using SolviVan.Contracts.Models;
using Resources;

namespace SolviVan.CoreClient.Services
{
    public class CoreServiceClient : ICoreService, INativeCoreClient, IDisposable
    {
        /// <summary>
        /// Every request goes through this one client, whether the constructor created it or
        /// received it from the caller.
        /// </summary>
        private readonly MelvotroIpcClient _ipc;
        /// <summary>
        /// This is true only when the constructor built the client itself. Dispose checks it so
        /// that an injected client, which other code may still use, is not closed here.
        /// </summary>
        private readonly bool _ownsIpc;
        /// <summary>
        /// One shared instance serves as the payload for every request without arguments, so no new
        /// object is allocated per call.
        /// </summary>
        private static readonly object EmptyPayload = new object();

        /// <summary>
        /// With no argument, the constructor builds its own client from
        /// IpcTopology.MainToCorePipeName and a string-table value and takes ownership of it. If a
        /// client is passed in, the caller keeps responsibility for disposing it.
        /// </summary>
        public CoreServiceClient(MelvotroIpcClient? ipc = null)
        {
            if (ipc == null)
            {
                _ipc = new MelvotroIpcClient(IpcTopology.MainToCorePipeName, StringTable.GetString21());
                _ownsIpc = true;
            }
            else
            {
                _ipc = ipc;
                _ownsIpc = false;
            }
        }

        // ICoreService implementations
        public Task<SystemMetrics> GetSystemMetricsAsync() => _ipc.RequestAsync<object, SystemMetrics>(StringTable.GetString116(), EmptyPayload);
        /// <summary>
        /// Like the other expression-bodied members, this returns the RequestAsync task directly.
        /// Any exception from the IPC client reaches the caller unchanged, and this class adds no
        /// retry or mapping.
        /// </summary>
        public Task<ScanResult> ScanCleanerAsync() => _ipc.RequestAsync<object, ScanResult>(StringTable.GetString117(), EmptyPayload);
        /// <summary>
        /// The id collection is sent as the whole payload, not wrapped in a dictionary.
        /// </summary>
        public Task<CleanReport> CleanItemsAsync(IReadOnlyCollection<string> selectedItemIds) => _ipc.RequestAsync<IReadOnlyCollection<string>, CleanReport>(StringTable.GetString118(), selectedItemIds);
        public Task<ulong> PurgeRamAsync() => _ipc.RequestAsync<object, ulong>(StringTable.GetString119(), EmptyPayload);
        public Task<List<TweakInfo>> GetTweaksListAsync() => _ipc.RequestAsync<object, List<TweakInfo>>(StringTable.GetString120(), EmptyPayload);
        public Task<bool> ApplyTweakAsync(string tweakId) => _ipc.RequestAsync<string, bool>(StringTable.GetString121(), tweakId);
        /// <summary>
        /// Turns ApplyTweakAsync's bool into a code: 0 for true, and -1 for false or any exception
        /// no filter matches. An InvalidOperationException whose message contains either of the
        /// first two string-table fragments gives -3. One containing either of the second two gives
        /// -2. Matching is case-insensitive and the filters run in order, so a message matching
        /// both pairs gives -3.
        /// </summary>
        public async Task<int> ApplyTweakCodeAsync(string tweakId)
        {
            try
            {
                // ConfigureAwait(false) lets the rest of the method run on any thread. Nothing
                // after the await depends on the caller's context.
                var ok = await ApplyTweakAsync(tweakId).ConfigureAwait(false);
                return ok ? 0 : -1;
            }
            catch (InvalidOperationException ex) when (ex.Message.Contains(StringTable.GetString205(), StringComparison.OrdinalIgnoreCase) || ex.Message.Contains(StringTable.GetString206(), StringComparison.OrdinalIgnoreCase)) { return -3; }
            catch (InvalidOperationException ex) when (ex.Message.Contains(StringTable.GetString207(), StringComparison.OrdinalIgnoreCase) || ex.Message.Contains(StringTable.GetString208(), StringComparison.OrdinalIgnoreCase)) { return -2; }
            catch { return -1; }
        }
        public Task<bool> RevertTweakAsync(string tweakId) => _ipc.RequestAsync<string, bool>(StringTable.GetString122(), tweakId);
        /// <summary>
        /// Uses the same mapping as ApplyTweakCodeAsync, but only the second pair of fragments is
        /// checked. A message that would give -3 there falls to the bare catch here and gives -1,
        /// unless it also matches the -2 pair.
        /// </summary>
        public async Task<int> RevertTweakCodeAsync(string tweakId)
        {
            try
            {
                var ok = await RevertTweakAsync(tweakId).ConfigureAwait(false);
                return ok ? 0 : -1;
            }
            catch (InvalidOperationException ex) when (ex.Message.Contains(StringTable.GetString207(), StringComparison.OrdinalIgnoreCase) || ex.Message.Contains(StringTable.GetString208(), StringComparison.OrdinalIgnoreCase)) { return -2; }
            catch { return -1; }
        }
        public Task<List<ServiceInfo>> GetServicesListAsync() => _ipc.RequestAsync<object, List<ServiceInfo>>(StringTable.GetString123(), EmptyPayload);
        /// <summary>
        /// The named arguments travel as a dictionary keyed by string-table entries. Those key
        /// strings are what the receiving side reads, so changing a table entry changes the shape
        /// of the request.
        /// </summary>
        public Task<bool> SetServiceStartupAsync(string serviceName, string startupType) => _ipc.RequestAsync<Dictionary<string, object>, bool>(StringTable.GetString124(), new Dictionary<string, object> { { StringTable.GetString125(), serviceName }, { StringTable.GetString126(), startupType } });
        public Task<List<BloatwareApp>> GetDebloatAppsAsync() => _ipc.RequestAsync<object, List<BloatwareApp>>(StringTable.GetString127(), EmptyPayload);
        public Task<bool> UninstallAppAsync(string packageName) => _ipc.RequestAsync<string, bool>(StringTable.GetString128(), packageName);
        public Task<bool> CreateRestorePointAsync(string description) => _ipc.RequestAsync<string, bool>(StringTable.GetString129(), description);
        public Task<List<PresetInfo>> GetPresetsAsync() => _ipc.RequestAsync<object, List<PresetInfo>>(StringTable.GetString130(), EmptyPayload);
        public Task<PresetApplyReport> ApplyPresetAsync(string presetId) => _ipc.RequestAsync<string, PresetApplyReport>(StringTable.GetString131(), presetId);
        public Task<List<InstalledApp>> GetInstalledAppsAsync() => _ipc.RequestAsync<object, List<InstalledApp>>(StringTable.GetString132(), EmptyPayload);
        /// <summary>
        /// publisher defaults to an empty string and is always included, so the key is present even
        /// when the caller passes no publisher.
        /// </summary>
        public Task<List<LeftoverItem>> ScanAppLeftoversAsync(string appName, string publisher = "") => _ipc.RequestAsync<Dictionary<string, object>, List<LeftoverItem>>(StringTable.GetString133(), new Dictionary<string, object> { { StringTable.GetString134(), appName }, { StringTable.GetString135(), publisher } });
        public Task<LeftoverCleanReport> CleanLeftoversAsync(List<LeftoverItem> items) => _ipc.RequestAsync<List<LeftoverItem>, LeftoverCleanReport>(StringTable.GetString136(), items);
        public Task<bool> OptimizeTcpAsync() => _ipc.RequestAsync<object, bool>(StringTable.GetString137(), EmptyPayload);
        public Task<List<DiskDriveInfo>> GetDiskHealthAsync() => _ipc.RequestAsync<object, List<DiskDriveInfo>>(StringTable.GetString138(), EmptyPayload);
        /// <summary>
        /// passes defaults to 3 and is sent as a boxed uint next to the path.
        /// </summary>
        public Task<bool> ShredFileAsync(string filePath, uint passes = 3) => _ipc.RequestAsync<Dictionary<string, object>, bool>(StringTable.GetString139(), new Dictionary<string, object> { { StringTable.GetString140(), filePath }, { StringTable.GetString141(), passes } });
        public Task<RepairResult> RunSfcAsync() => _ipc.RequestAsync<object, RepairResult>(StringTable.GetString142(), EmptyPayload);
        public Task<RepairResult> RunDismAsync() => _ipc.RequestAsync<object, RepairResult>(StringTable.GetString143(), EmptyPayload);
        public Task<RepairResult> ResetWindowsUpdateAsync() => _ipc.RequestAsync<object, RepairResult>(StringTable.GetString144(), EmptyPayload);
        public Task<bool> SetSecurityUpdatesOnlyAsync() => _ipc.RequestAsync<object, bool>(StringTable.GetString145(), EmptyPayload);

        public Task<List<CatalogApp>> GetSoftwareCatalogAsync() => _ipc.RequestAsync<object, List<CatalogApp>>(StringTable.GetString146(), EmptyPayload);
        public Task<List<SoftwareUpdateItem>> CheckSoftwareUpdatesAsync() => _ipc.RequestAsync<object, List<SoftwareUpdateItem>>(StringTable.GetString147(), EmptyPayload);
        public Task<bool> InstallSoftwarePackageAsync(string packageId) => _ipc.RequestAsync<string, bool>(StringTable.GetString148(), packageId);
        public Task<bool> UpdateSoftwarePackageAsync(string packageId) => _ipc.RequestAsync<string, bool>(StringTable.GetString149(), packageId);
        public Task<bool> UpdateAllSoftwareAsync() => _ipc.RequestAsync<object, bool>(StringTable.GetString150(), EmptyPayload);
        public Task<List<WindowsFeatureItem>> GetWindowsFeaturesAsync() => _ipc.RequestAsync<object, List<WindowsFeatureItem>>(StringTable.GetString151(), EmptyPayload);
        public Task<CoreActionResult> ToggleWindowsFeatureAsync(string key, bool enable) => _ipc.RequestAsync<Dictionary<string, object>, CoreActionResult>(StringTable.GetString152(), new Dictionary<string, object> { { StringTable.GetString26(), key }, { StringTable.GetString153(), enable } });
        public Task<bool> LaunchLegacyPanelAsync(string command) => _ipc.RequestAsync<string, bool>(StringTable.GetString154(), command);

        public Task<CoreActionResult> FixNtpTimeAsync() => _ipc.RequestAsync<object, CoreActionResult>(StringTable.GetString155(), EmptyPayload);
        public Task<List<DriverInfo>> ListOemDriversAsync() => _ipc.RequestAsync<object, List<DriverInfo>>(StringTable.GetString156(), EmptyPayload);
        public Task<CoreActionResult> ExportAllDriversAsync(string destDir) => _ipc.RequestAsync<string, CoreActionResult>(StringTable.GetString157(), destDir);
        public Task<CoreActionResult> DeleteOemDriverAsync(string publishedName) => _ipc.RequestAsync<string, CoreActionResult>(StringTable.GetString158(), publishedName);
        /// <summary>
        /// The drive letter is turned into a one-character string before sending; for example, 'D'
        /// goes out as "D". RunDiskBenchmarkAsync uses the same key for its drive.
        /// </summary>
        public Task<CoreActionResult> RunSsdTrimAsync(char driveLetter) => _ipc.RequestAsync<Dictionary<string, object>, CoreActionResult>(StringTable.GetString159(), new Dictionary<string, object> { { StringTable.GetString160(), driveLetter.ToString() } });
        /// <summary>
        /// testSizeMb defaults to 128 and travels as a uint beside the drive string.
        /// </summary>
        public Task<DiskBenchmarkResult> RunDiskBenchmarkAsync(char driveLetter, uint testSizeMb = 128) => _ipc.RequestAsync<Dictionary<string, object>, DiskBenchmarkResult>(StringTable.GetString161(), new Dictionary<string, object> { { StringTable.GetString160(), driveLetter.ToString() }, { StringTable.GetString162(), testSizeMb } });
        public Task<List<BrowserExtensionInfo>> ScanBrowserExtensionsAsync() => _ipc.RequestAsync<object, List<BrowserExtensionInfo>>(StringTable.GetString163(), EmptyPayload);
        public Task<bool> RemoveBrowserExtensionAsync(string path) => _ipc.RequestAsync<string, bool>(StringTable.GetString164(), path);
        public Task<DiagnosticReportData> GenerateDiagnosticReportAsync() => _ipc.RequestAsync<object, DiagnosticReportData>(StringTable.GetString165(), EmptyPayload);
        public Task<List<CustomCleanRule>> GetCustomCleanRulesAsync() => _ipc.RequestAsync<object, List<CustomCleanRule>>(StringTable.GetString166(), EmptyPayload);
        /// <summary>
        /// The dictionary allows null values, so a missing pattern is sent as an entry with a null
        /// value rather than left out.
        /// </summary>
        public Task<CoreActionResult> AddCustomCleanRuleAsync(string name, string path, string? pattern = null) => _ipc.RequestAsync<Dictionary<string, object?>, CoreActionResult>(StringTable.GetString167(), new Dictionary<string, object?> { { StringTable.GetString168(), name }, { StringTable.GetString86(), path }, { StringTable.GetString169(), pattern } });
        public Task<bool> RemoveCustomCleanRuleAsync(string ruleId) => _ipc.RequestAsync<string, bool>(StringTable.GetString170(), ruleId);
        public Task<List<CustomScanItem>> ScanCustomCleanAsync() => _ipc.RequestAsync<object, List<CustomScanItem>>(StringTable.GetString171(), EmptyPayload);
        public Task<CustomCleanReport> CleanCustomItemsAsync(List<string> itemIds) => _ipc.RequestAsync<List<string>, CustomCleanReport>(StringTable.GetString172(), itemIds);
        public Task<SchedulerStatus> GetSchedulerStatusAsync() => _ipc.RequestAsync<object, SchedulerStatus>(StringTable.GetString173(), EmptyPayload);
        /// <summary>
        /// scheduleType and timeStr have fixed defaults, while dayOfWeek and dayOfMonth may be null
        /// and are still sent as keys. The enable flag uses the same key (GetString153) as
        /// ToggleWindowsFeatureAsync.
        /// </summary>
        public Task<SchedulerStatus> ConfigureSchedulerAsync(bool enable, string scheduleType = "Weekly", string timeStr = "02:00", string? dayOfWeek = null, uint? dayOfMonth = null) => _ipc.RequestAsync<Dictionary<string, object?>, SchedulerStatus>(StringTable.GetString174(), new Dictionary<string, object?> { { StringTable.GetString153(), enable }, { StringTable.GetString175(), scheduleType }, { StringTable.GetString176(), timeStr }, { StringTable.GetString177(), dayOfWeek }, { StringTable.GetString178(), dayOfMonth } });
        public async Task<bool> RunScheduledCleanNowAsync()
        {
            // The reply is read as SchedulerRunNowResponse and only its Success flag is returned.
            // A null reply counts as false.
            var response = await _ipc.RequestAsync<object, SchedulerRunNowResponse>(StringTable.GetString217(), EmptyPayload);
            return response?.Success ?? false;
        }
        public Task<HardwareConditions> DetectHardwareConditionsAsync() => _ipc.RequestAsync<object, HardwareConditions>(StringTable.GetString179(), EmptyPayload);
        public Task<TweakRevertReport> RevertAllTweaksAsync() => _ipc.RequestAsync<object, TweakRevertReport>(StringTable.GetString180(), EmptyPayload);
        /// <summary>
        /// hwid, token and signature are sent as three named string arguments. The token key,
        /// GetString93, is the same one IssueLicenseLeaseAsync reads back.
        /// </summary>
        public Task<bool> InitializeLicenseAsync(string hwid, string tokenJson, string signatureBase64) => _ipc.RequestAsync<Dictionary<string, object>, bool>(StringTable.GetString181(), new Dictionary<string, object> { { StringTable.GetString182(), hwid }, { StringTable.GetString93(), tokenJson }, { StringTable.GetString183(), signatureBase64 } });

        public async Task<(bool Valid, string Token, string Signature, string ServerPublicKey)> IssueLicenseLeaseAsync(string hwid, string tier, long expiresAt)
        {
            // The reply is taken as a raw JsonElement and unpacked by hand. A missing validity
            // property gives false, and any missing or JSON-null string property falls back to the
            // same string-table value. TryGetProperty throws if the reply is not a JSON object.
            // GetBoolean and GetString throw if a property is present but of the wrong JSON type.
            var res = await _ipc.RequestAsync<Dictionary<string, object>, JsonElement>(StringTable.GetString213(), new Dictionary<string, object> { { StringTable.GetString182(), hwid }, { StringTable.GetString214(), tier }, { StringTable.GetString215(), expiresAt } }).ConfigureAwait(false);
            return (
                res.TryGetProperty(StringTable.GetString109(), out var v) && v.GetBoolean(),
                res.TryGetProperty(StringTable.GetString93(), out var t) ? t.GetString() ?? StringTable.GetString101() : StringTable.GetString101(),
                res.TryGetProperty(StringTable.GetString216(), out var s) ? s.GetString() ?? StringTable.GetString101() : StringTable.GetString101(),
                res.TryGetProperty(StringTable.GetString102(), out var k) ? k.GetString() ?? StringTable.GetString101() : StringTable.GetString101()
            );
        }
        
        /// <summary>
        /// Every failure is caught and becomes (0, false): a transport error, a reply that is not
        /// an object, or a property of the wrong type. Callers therefore cannot tell an error from
        /// a trial with zero days that has not expired. For example, a reply with the days property
        /// set to 5 and no expiry property returns (5, false).
        /// </summary>
        public async Task<(int, bool)> GetTrialInfoAsync()
        {
            try
            {
                var res = await _ipc.RequestAsync<object, JsonElement>(StringTable.GetString210(), EmptyPayload).ConfigureAwait(false);
                int days = res.TryGetProperty(StringTable.GetString211(), out var d) ? d.GetInt32() : 0;
                bool expired = res.TryGetProperty(StringTable.GetString212(), out var e) && e.GetBoolean();
                return (days, expired);
            }
            catch { return (0, false); }
        }
        /// <summary>
        /// A null currentVersion is still sent, as a key with a null value.
        /// </summary>
        public Task<ServiceUpdaterStatus> GetUpdaterStatusAsync(string? currentVersion = null) => _ipc.RequestAsync<Dictionary<string, object?>, ServiceUpdaterStatus>(StringTable.GetString184(), new Dictionary<string, object?> { { StringTable.GetString185(), currentVersion } });
        public Task<ServiceUpdaterStatus> CheckAppUpdateAsync(string? channel = null, string? currentVersion = null) => _ipc.RequestAsync<Dictionary<string, object?>, ServiceUpdaterStatus>(StringTable.GetString186(), new Dictionary<string, object?> { { StringTable.GetString187(), channel }, { StringTable.GetString185(), currentVersion } });
        /// <summary>
        /// Changing the channel returns the updater status the core reports, so callers get the new
        /// state in the same round trip.
        /// </summary>
        public Task<ServiceUpdaterStatus> SetUpdateChannelAsync(string channel) => _ipc.RequestAsync<Dictionary<string, object?>, ServiceUpdaterStatus>(StringTable.GetString188(), new Dictionary<string, object?> { { StringTable.GetString187(), channel } });
        public Task<ServiceUpdaterStatus> SetAutoUpdateEnabledAsync(bool enabled) => _ipc.RequestAsync<Dictionary<string, object?>, ServiceUpdaterStatus>(StringTable.GetString189(), new Dictionary<string, object?> { { StringTable.GetString190(), enabled } });

        public async Task<bool> StartAppUpdateInstallAsync()
        {
            // The ValueKind check runs first, so a null, array or scalar reply gives false instead
            // of making TryGetProperty throw. The property must then exist and be a JSON boolean.
            // A non-boolean value makes GetBoolean throw.
            var res = await _ipc.RequestAsync<object, JsonElement>(StringTable.GetString218(), EmptyPayload).ConfigureAwait(false);
            return res.ValueKind == JsonValueKind.Object
                   && res.TryGetProperty(StringTable.GetString114(), out var s)
                   && s.GetBoolean();
        }

        public async Task<bool> CancelAppUpdateInstallAsync()
        {
            // Follows the same pattern as StartAppUpdateInstallAsync but reads a different
            // property key from the reply.
            var res = await _ipc.RequestAsync<object, JsonElement>(StringTable.GetString209(), EmptyPayload).ConfigureAwait(false);
            return res.ValueKind == JsonValueKind.Object
                   && res.TryGetProperty(StringTable.GetString68(), out var s)
                   && s.GetBoolean();
        }

        public Task<DnsBenchmarkResult> BenchmarkDnsAsync() => _ipc.RequestAsync<object, DnsBenchmarkResult>(StringTable.GetString191(), EmptyPayload);
        /// <summary>
        /// Both addresses are sent as plain strings in a string-to-string dictionary. No format
        /// check happens on this side.
        /// </summary>
        public Task<bool> ApplyDnsAsync(string primaryIp, string secondaryIp) => _ipc.RequestAsync<Dictionary<string, string>, bool>(StringTable.GetString192(), new Dictionary<string, string> { { StringTable.GetString193(), primaryIp }, { StringTable.GetString194(), secondaryIp } });
        public Task<SecureDnsStatus> GetSecureDnsStatusAsync() => _ipc.RequestAsync<object, SecureDnsStatus>(StringTable.GetString195(), EmptyPayload);
        public Task<SecureDnsActionResult> ApplySecureDnsAsync(SecureDnsConfig config) => _ipc.RequestAsync<SecureDnsConfig, SecureDnsActionResult>(StringTable.GetString196(), config);
        public Task<SecureDnsActionResult> DisableSecureDnsAsync() => _ipc.RequestAsync<object, SecureDnsActionResult>(StringTable.GetString197(), EmptyPayload);
        public Task<SecureDnsActionResult> ClearSecureDnsAsync() => _ipc.RequestAsync<object, SecureDnsActionResult>(StringTable.GetString198(), EmptyPayload);
        /// <summary>
        /// The dictionary allows a null value, so a missing apiKey is still sent under its key.
        /// </summary>
        public Task<List<DnsProfileSummary>> GetDnsProfilesAsync(string? apiKey = null) => _ipc.RequestAsync<Dictionary<string, string?>, List<DnsProfileSummary>>(StringTable.GetString199(), new Dictionary<string, string?> { { StringTable.GetString200(), apiKey } });
        public Task<SecureDnsActionResult> SwitchDnsProfileAsync(string profileId) => _ipc.RequestAsync<Dictionary<string, string>, SecureDnsActionResult>(StringTable.GetString201(), new Dictionary<string, string> { { StringTable.GetString202(), profileId } });
        public async Task<BenchmarkReportDto?> GetAnycastBenchmarkAsync(CancellationToken ct = default)
        {
            // The cancellation token and a null third argument are passed to RequestAsync for both
            // requests below.
            var report = await _ipc.RequestAsync<object, BenchmarkReportDto?>(StringTable.GetString203(), EmptyPayload, null, ct).ConfigureAwait(false);
            // The second, differently keyed request is sent when the first reply is null, has no
            // Metrics, or has an empty Metrics list. Its result is returned as is, even if it is
            // also null or empty.
            if (report == null || report.Metrics == null || report.Metrics.Count == 0)
            {
                report = await _ipc.RequestAsync<object, BenchmarkReportDto?>(StringTable.GetString204(), EmptyPayload, null, ct).ConfigureAwait(false);
            }
            return report;
        }

        /// <summary>
        /// Only a client this instance created is disposed. A client passed into the constructor is
        /// left open for its owner.
        /// </summary>
        public void Dispose()
        {
            if (_ownsIpc)
                _ipc.Dispose();
        }
    }
}
