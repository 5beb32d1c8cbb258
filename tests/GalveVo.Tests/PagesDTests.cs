/*
 * Covers the AI optimizer, settings and about pages. The AI tests talk over
 * IpcTopology.MainToCorePipeName to a CoreStandIn that StartCore launches on a fresh data
 * directory holding a models folder and a catalog.txt of model ids. LoadedAiPage waits for the
 * page's asynchronous hardware load before any test uses it. The settings and about tests use only
 * TestHost. They check which keys are written to host.Settings.Values, how a declined confirmation
 * undoes a change, and which licence and status keys appear on the page.
 */
using SolviVan.Contracts;
using SolviVan.Contracts.Ipc;
using SolviVan.Contracts.Settings;
using SolviVan.CoreService;
using SolviVan.UI.Models;
using SolviVan.UI.Native.Models;
using SolviVan.UI.Services;
using SolviVan.UI.ViewModels.Pages;
using static GalveVo.Tests.TestEnvironment;

namespace GalveVo.Tests;

/// <summary>
/// P11 AI optimizer (the real AiServiceClient against the Core stand-in on the one pipe name it
/// dials, so these tests run one at a time), P12 Settings, P13 About.
/// </summary>
[Collection("MainToCorePipe")]
public class PagesDTests
{
    /// <summary>
    /// Each call creates a new temporary directory, so tests do not share model files. Every
    /// catalog line names one model, such as "a" or "b". Callers dispose the returned object with
    /// using.
    /// </summary>
    private static CoreStandIn StartCore(out string modelsDir, params string[] catalog)
    {
        var dataDir = Directory.CreateTempSubdirectory("svcore-").FullName;
        modelsDir = Directory.CreateDirectory(Path.Combine(dataDir, "models")).FullName;
        File.WriteAllLines(Path.Combine(dataDir, "catalog.txt"), catalog);
        var core = new CoreStandIn(IpcTopology.MainToCorePipeName, dataDir);
        core.Start();
        return core;
    }

    /// <summary>
    /// The page loads asynchronously; it counts as loaded once HardwareSummaryText is no longer
    /// empty.
    /// </summary>
    private static async Task<AiOptimizerViewModel> LoadedAiPage(TestHost host)
    {
        var vm = host.Get<AiOptimizerViewModel>();
        await Until(() => vm.HardwareSummaryText.Length > 0);
        return vm;
    }

    [Fact]
    public async Task P11_ai_on_then_streamed_chat_shows_the_ai_reply()
    {
        var host = new TestHost();
        // Experimental mode is one of the conditions for turning AI on.
        host.Settings.Values[SettingKeys.EnableExperimental] = true;
        using var core = StartCore(out _);
        var vm = await LoadedAiPage(host);
        var ai = host.Get<IAiService>();

        vm.IsAiEnabled = true;
        // Polls the service, blocking inside the predicate, until it reports that AI is running.
        await Until(() => ai.IsAiRunningAsync().GetAwaiter().GetResult());
        vm.InputPrompt = "free up disk space";
        await vm.SendMessageCommand.ExecuteAsync(null);

        var reply = vm.ChatMessages.Last();
        Assert.True(reply.IsAi);
        // The reply text equals the prompt that was sent, as the pipe server returns it.
        Assert.Equal("free up disk space", reply.Message);
        Assert.False(reply.IsStreaming);
    }

    [Fact]
    public async Task P11_gate_refuses_without_experimental_mode_or_below_8_gb()
    {
        var host = new TestHost();
        using (StartCore(out _))
        {
            // Experimental mode is off on this host, so the setter turns AI back off.
            var vm = await LoadedAiPage(host);
            vm.IsAiEnabled = true;
            Assert.False(vm.IsAiEnabled);
        }

        // No Core report: the hardware then comes from ICoreService.DetectHardwareConditionsAsync.
        var low = new TestHost();
        low.Settings.Values[SettingKeys.EnableExperimental] = true;
        // 4 GB is below the 8 GB needed, so AI is refused and the RAM warning is shown.
        low.Core.On["DetectHardwareConditionsAsync"] = _ => new HardwareConditions { TotalRamGb = 4 };
        var lowVm = low.Get<AiOptimizerViewModel>();
        await Until(() => lowVm.TotalRamGb == 4, 15000);
        lowVm.IsAiEnabled = true;
        Assert.False(lowVm.IsAiEnabled);
        Assert.True(lowVm.HasRamWarning);
    }

    [Fact]
    public async Task P11_model_download_select_and_delete_of_the_active_one()
    {
        var host = new TestHost();
        host.Dialogs.On["ConfirmAsync"] = _ => true;
        using var core = StartCore(out var modelsDir, "a", "b");
        // A 16-byte file on disk makes "a" count as downloaded, and it becomes the active model
        // when the page loads.
        File.WriteAllBytes(Path.Combine(modelsDir, "a.gguf"), new byte[16]);
        var vm = await LoadedAiPage(host);
        Assert.Equal("a", vm.ActiveModel?.Id);

        var b = Assert.Single(vm.Models, m => m.Id == "b");
        Assert.Equal(2, vm.Models.Count);
        await vm.DownloadModelCommand.ExecuteAsync(b);
        await Until(() => b.Status == AiModelStatus.Downloaded);
        await vm.SelectModelCommand.ExecuteAsync(b);
        Assert.Equal(AiModelStatus.Active, b.Status);

        // Deleting the active model "b" removes its file and makes "a" active again.
        await vm.DeleteModelCommand.ExecuteAsync(b);
        Assert.False(File.Exists(Path.Combine(modelsDir, "b.gguf")));
        Assert.Equal("a", vm.ActiveModel?.Id);
        // The Core is switched to the model that takes over, and the deleted one can be downloaded again.
        var ai = host.Get<IAiService>();
        Assert.Contains((await ai.GetModelsAsync(AiModelTiers.Low))!, m => m.Id == "a" && m.Status == AiModelStatus.Active);
        Assert.NotEqual(100, (await ai.GetDownloadStatusAsync("b"))?.Progress);

        // A second download is polled as well, once the first one's polling (every 500 ms) has ended.
        await Task.Delay(1200);
        await vm.DownloadModelCommand.ExecuteAsync(b);
        await Until(() => b.Status == AiModelStatus.Downloaded);
    }

    [Fact]
    public async Task P11_model_download_cancel()
    {
        var host = new TestHost();
        using var core = StartCore(out var modelsDir, "c");
        var vm = await LoadedAiPage(host);
        var c = Assert.Single(vm.Models);
        var changed = new System.Collections.Concurrent.ConcurrentQueue<string?>();
        c.PropertyChanged += (_, e) => changed.Enqueue(e.PropertyName);

        await vm.DownloadModelCommand.ExecuteAsync(c);
        // The model is already Downloading when the command returns, and change notifications for
        // CanCancel and StatusKey have been raised.
        Assert.Equal(AiModelStatus.Downloading, c.Status);
        Assert.Contains(nameof(AiModelInfo.CanCancel), changed);
        Assert.Contains(nameof(AiModelInfo.StatusKey), changed);
        await vm.CancelDownloadCommand.ExecuteAsync(c);

        Assert.Equal(AiModelStatus.NotDownloaded, c.Status);
        // Cancelling removes the partly downloaded file from the models folder.
        await Until(() => Directory.GetFiles(modelsDir).Length == 0);
    }

    [Fact]
    public void P12_experimental_toggle_writes_the_one_key()
    {
        var host = new TestHost();
        var vm = host.Get<SettingsViewModel>();

        vm.IsExperimentalEnabled = true;   // confirmation declined
        Assert.False(vm.IsExperimentalEnabled);
        // A declined confirmation writes no key at all.
        Assert.False(host.Settings.Values.ContainsKey(SettingKeys.EnableExperimental));

        host.Dialogs.On["ConfirmAsync"] = _ => true;
        vm.IsExperimentalEnabled = true;
        Assert.Equal(true, host.Settings.Values[SettingKeys.EnableExperimental]);
        vm.IsExperimentalEnabled = false;
        Assert.Equal(false, host.Settings.Values[SettingKeys.EnableExperimental]);
    }

    [Fact]
    public async Task P12_update_check_on_the_selected_channel()
    {
        var host = new TestHost();
        // One stub serves both calls and echoes back the channel it was given as argument 0.
        Func<object?[], object?> status = a => new ServiceUpdaterStatus { Channel = (string)a[0]!, HasUpdate = true, LatestVersion = "9.9.9" };
        host.Core.On["SetUpdateChannelAsync"] = status;
        host.Core.On["CheckAppUpdateAsync"] = status;
        var vm = host.Get<SettingsViewModel>();

        vm.SelectedUpdateChannel = vm.UpdateChannels.Single(c => c.Code == "canary");
        await vm.CheckForUpdatesCommand.ExecuteAsync(null);

        Assert.Equal("canary", host.Core.CallsTo("CheckAppUpdateAsync").Single()[0]);
        // The chosen channel is also saved under "UpdateChannel".
        Assert.Equal("canary", host.Settings.Values["UpdateChannel"]);
        Assert.True(vm.HasUpdate);
        Assert.Equal("Settings_UpdateFoundFormat|9.9.9", vm.UpdateStatusMessage);
    }

    [Fact]
    public void P12_preload_level_follows_the_segmented_index_and_ultra_needs_confirmation()
    {
        var host = new TestHost();
        var vm = host.Get<SettingsViewModel>();
        var policy = host.Get<IPageLoadingPolicyService>();

        // Declining Ultra puts the index back to Standard and leaves the policy's level unchanged.
        vm.SelectedPreloadIndex = (int)PagePreloadLevel.UltraPreload;   // confirmation declined
        Assert.Equal(PagePreloadLevel.Standard, policy.CurrentLevel);
        Assert.Equal((int)PagePreloadLevel.Standard, vm.SelectedPreloadIndex);

        vm.SelectedPreloadIndex = (int)PagePreloadLevel.Comprehensive;
        Assert.Equal(PagePreloadLevel.Comprehensive, policy.CurrentLevel);
        // The level is saved as its int value.
        Assert.Equal((int)PagePreloadLevel.Comprehensive, host.Settings.Values["PagePreloadLevel"]);
        Assert.True(vm.IsPreloadComprehensive);
    }

    [Fact]
    public void P12_start_with_windows_and_view_at_boot_keys()
    {
        var host = new TestHost();
        var vm = host.Get<SettingsViewModel>();

        vm.IsStartWithWin = true;
        vm.IsViewAtBoot = false;

        // The keys App.OnLaunched reads at start.
        Assert.Equal(true, host.Settings.Values[SettingsKeys.StartWithWindowsEnabled]);
        // Turning the option on also sets the registered key.
        Assert.Equal(true, host.Settings.Values[SettingsKeys.StartWithWindowsRegistered]);
        Assert.Equal(false, host.Settings.Values[SettingsKeys.StartWithWindowsViewAtBoot]);
    }

    [Fact]
    public void P13_licence_card_shows_the_trial_or_the_expired_state()
    {
        var trial = new TestHost();
        // The tuple means 5 days left in an active trial, shown as "TRIAL • 5d left".
        trial.Core.On["GetTrialInfoAsync"] = _ => (5, true);
        var vm = trial.Get<AboutViewModel>();
        Assert.False(vm.IsLicenseActivated);
        Assert.Equal("TRIAL \u2022 5d left", vm.LicenseTierBadge);

        var none = new TestHost();
        // With no trial answer, the card shows the expired badge and label.
        var expired = none.Get<AboutViewModel>();
        Assert.False(expired.IsLicenseActivated);
        Assert.Equal("EXPIRED", expired.LicenseTierBadge);
        Assert.Equal("AboutLicenseExpired", expired.LicenseStatusLabel);
    }

    [Fact]
    public async Task P13_copy_diagnostics_puts_the_text_on_the_clipboard()
    {
        var host = new TestHost();
        var vm = host.Get<AboutViewModel>();

        await vm.CopyDiagnosticsCommand.ExecuteAsync(null);

        // The copied text includes a version line and the licence status label.
        var text = (string)host.Clipboard.CallsTo("SetTextAsync").Single()[0]!;
        Assert.Contains("Version: " + vm.VersionLabel, text);
        Assert.Contains("License: AboutLicenseExpired", text);
        Assert.Equal("SettingsCopyDiagnosticsSuccess", vm.StatusMessage);
    }
}
