/*
 * Tests for the UI shell: the single-instance mutex, event-pipe messages reaching App, updater
 * state from the core, saved theme and appearance, language switching, licence activation against
 * a local API, the update dialog, and confirm-dialog severity parsing. Most tests build a fresh
 * TestHost and resolve the real services from it, so they share no state. Some reach private
 * static members of App through reflection instead of going through a window. The licence test
 * sets a process-wide environment variable and clears it in a finally block, so later tests do not
 * see it.
 */
using System.IO.Pipes;
using System.Reflection;
using System.Text;
using SolviVan.Contracts.Ipc;
using SolviVan.Contracts.Models;
using SolviVan.CoreClient;
using SolviVan.MelvotroApi;
using SolviVan.UI.Models;
using SolviVan.UI.Native.Models;
using SolviVan.UI.Services;
using SolviVan.UI.Utils;
using SolviVan.UI.ViewModels.Pages;
using SolviVan.UI.ViewModels.Windows;

namespace GalveVo.Tests;

public class ShellJobsTests
{
    /// <summary>
    /// Reads a private static field of App. If the field is renamed, GetField returns null and the
    /// `!` lets the later GetValue call throw NullReferenceException instead of failing with a
    /// clear message.
    /// </summary>
    private static FieldInfo AppField(string name) => typeof(App).GetField(name, BindingFlags.NonPublic | BindingFlags.Static)!;

    [Fact]
    public void S1_only_the_first_instance_owns_the_mutex_until_it_releases_it()
    {
        Assert.True(AppBootstrap.TryAcquireSingleInstanceMutex(out var first));
        // While the first handle owns the mutex, a second attempt in the same process must report
        // false.
        Assert.False(AppBootstrap.TryAcquireSingleInstanceMutex(out var second));
        // The second handle is released with false because it never gained ownership; the first is
        // released with true.
        AppBootstrap.ReleaseSingleInstanceMutex(ref second, false);
        AppBootstrap.ReleaseSingleInstanceMutex(ref first, true);

        // Once the owner has released it, a new acquisition succeeds again.
        Assert.True(AppBootstrap.TryAcquireSingleInstanceMutex(out var next));
        AppBootstrap.ReleaseSingleInstanceMutex(ref next, true);
        // Releasing through the ref parameter also clears the caller's variable.
        Assert.Null(next);
    }

    [Fact]
    public async Task S3_framed_navigate_on_the_event_pipe_reaches_App_and_waits_for_the_window()
    {
        // A fresh pipe name per run keeps this listener from clashing with a running app or a
        // parallel test.
        var pipeName = "galvevo-test-" + Guid.NewGuid().ToString("N");
        using var listener = new MelvotroIpcListener(pipeName);
        // HandleIpcMessage is private on App, so it is bound by reflection as the handler, and the
        // message takes the same path a real one does.
        listener.MessageReceived += typeof(App).GetMethod("HandleIpcMessage", BindingFlags.NonPublic | BindingFlags.Static)!
            .CreateDelegate<Action<string, string?>>();
        listener.Start();

        using var client = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut, PipeOptions.Asynchronous);
        await client.ConnectAsync(5000);
        // With `$$`, single braces stay literal JSON and only `{{...}}` interpolates the action
        // name.
        var body = Encoding.UTF8.GetBytes($$"""{"action":"{{IpcMessageKinds.Navigate}}","payload":"Dns"}""");
        // Each frame is a 4-byte length from BitConverter, in machine byte order, followed by that
        // many UTF-8 body bytes.
        await client.WriteAsync(BitConverter.GetBytes(body.Length));
        await client.WriteAsync(body);
        await client.FlushAsync();

        // No window yet: OnLaunched replays the stored key once the window exists.
        await TestEnvironment.Until(() => (string?)AppField("_pendingNav").GetValue(null) == "Dns");
    }

    [Fact]
    public void S3_app_state_from_the_core_updates_the_updater_status()
    {
        // Resolves the updater from a fresh host, so no earlier status carries over.
        var updater = new TestHost().Get<IAppUpdaterService>();
        ServiceUpdaterStatus? raised = null;
        updater.StatusChanged += (_, s) => raised = s;

        // The core's state JSON must both raise StatusChanged and update HasUpdate and
        // CurrentChannel.
        updater.HandleServiceStateJson("""{"hasUpdate":true,"latestVersion":"9.1.0","channel":"canary","phase":"idle"}""");

        // If the event never fires, raised stays null and this comparison fails.
        Assert.Equal("9.1.0", raised?.LatestVersion);
        Assert.True(updater.HasUpdate);
        Assert.Equal("canary", updater.CurrentChannel);
    }

    [Fact]
    public void S4_theme_switch_and_appearance_mode_are_saved_and_restored()
    {
        var host = new TestHost();
        // Theme index 2 is the one the restore below expects as Dark.
        host.Get<MainWindowViewModel>().SelectedThemeIndex = 2;
        var settings = host.Get<SettingsViewModel>();
        settings.SelectedAppearance = settings.AppearanceOptions.First(o => o.Mode == AppAppearanceMode.Mica);

        // A new AppearanceService built on the same settings store shows that both choices were
        // saved there, not just held in the old instances.
        var restored = new AppearanceService(host.Settings);
        Assert.Equal(AppThemeMode.Dark, restored.CurrentThemeMode);
        Assert.Equal(AppAppearanceMode.Mica, restored.CurrentMode);
    }

    [Fact]
    public void S8_language_switch_normalises_saves_and_keys_fall_back_to_themselves()
    {
        var settings = new MemorySettings();
        var localization = new LocalizationService(settings);

        // "ar-EG" is cut to its base code "ar" before it is stored under RequestedLanguage.
        Assert.True(localization.SetLanguage("ar-EG"));
        Assert.Equal("ar", settings.Values["RequestedLanguage"]);
        // Choosing the language that is already set returns false, because nothing changes.
        Assert.False(localization.SetLanguage("ar"));
        // The call still returns true, but "fr" is not offered, so the current language falls back
        // to "en".
        Assert.True(localization.SetLanguage("fr-FR"));
        Assert.Equal("en", localization.CurrentLanguageCode);
        // A missing resource key comes back unchanged as its own text.
        Assert.Equal("No_Such_Key", localization.GetString("No_Such_Key"));
    }

    [Fact]
    public async Task S9_activation_refused_by_the_server_and_stored_licence_cleared_when_not_found()
    {
        // Port 0 lets the system pick a free port; BaseAddress then carries the real one.
        await using var api = MelvotroApiStandIn.Start("http://127.0.0.1:0");
        // The licence service reads the API address from this process-wide variable, so it must be
        // set before the host is built.
        Environment.SetEnvironmentVariable(MelvotroEnvironment.ApiBaseUri, api.BaseAddress.ToString());
        try
        {
            const string key = "PRO-TEST-REFUSED-0000";

            var host = new TestHost();
            var licence = host.Get<ILicenseService>();
            // The server refuses the key, and its error text is returned as the message.
            var (success, message) = await licence.ActivateAsync(key);
            Assert.False(success);
            Assert.Equal("License key not found or revoked.", message);
            Assert.False(licence.IsActivated);

            // A licence stored earlier is verified at start; the server's not-found clears it.
            var hwid = DeviceInfoHelper.GetHardwareId();
            // Stores a licence tied to this machine's hardware id, as an earlier activation would
            // have.
            SecureLicenseStore.SaveLicense(key, "{}", "c2ln", hwid);
            host = new TestHost();
            // The settings flag claims an active licence, so the server check at start is what
            // must undo it.
            host.Settings.Values["license_is_active"] = true;
            licence = host.Get<ILicenseService>();
            // Startup verification gets not-found, which clears both the stored licence and the
            // flag.
            await licence.InitializeAsync();
            Assert.Null(SecureLicenseStore.LoadLicense());
            Assert.False(licence.IsActivated);
            // Settings values are objects, so the expected value is a boxed false.
            Assert.Equal(false, host.Settings.Values["license_is_active"]);
        }
        finally
        {
            Environment.SetEnvironmentVariable(MelvotroEnvironment.ApiBaseUri, null);
        }
    }

    [Fact]
    public async Task S10_update_reported_by_the_core_opens_the_update_dialog()
    {
        var host = new TestHost();
        // The core's update check is scripted to report version 9.2.0.
        host.Core.On["CheckAppUpdateAsync"] = _ => new ServiceUpdaterStatus { HasUpdate = true, LatestVersion = "9.2.0" };
        // Resolved only for the side effects of building it; the dialog call asserted below is
        // what this resolution sets up.
        _ = host.Get<MainWindowViewModel>();
        var updater = host.Get<IAppUpdaterService>();
        UpdateCheckResponse? available = null;
        updater.UpdateAvailable += (_, u) => available = u;

        await updater.CheckForUpdateAsync();

        Assert.True(updater.HasUpdate);
        Assert.Equal("9.2.0", available?.LatestVersion);
        // Exactly one dialog call must be recorded; its first argument is the update response.
        var shown = Assert.Single(host.Dialogs.CallsTo("ShowUpdateAvailableDialogAsync"));
        Assert.Equal("9.2.0", ((UpdateCheckResponse)shown[0]!).LatestVersion);
    }

    [Fact]
    public void S11_badge_text_picks_the_confirm_dialog_severity()
    {
        // Surrounding spaces and upper case, including the accented letter, still match the
        // critical badge.
        Assert.Equal(ConfirmSeverity.Critical, DialogService.ParseSeverity(" CRÍTICO "));
        Assert.Equal(ConfirmSeverity.Warning, DialogService.ParseSeverity("Reinicio requerido"));
        Assert.Equal(ConfirmSeverity.Danger, DialogService.ParseSeverity("riesgo alto"));
        Assert.Equal(ConfirmSeverity.Info, DialogService.ParseSeverity("Recomendado"));
        // "info" does not match any keyword and gives Default, while "Recomendado" maps to Info.
        Assert.Equal(ConfirmSeverity.Default, DialogService.ParseSeverity("info"));
    }
}
