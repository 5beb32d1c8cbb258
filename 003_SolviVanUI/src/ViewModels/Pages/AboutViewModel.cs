using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SolviVan.UI.Services;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace SolviVan.UI.ViewModels.Pages;

/// <summary>
/// Surfaces runtime diagnostics and creator branding for the Settings &amp; About page.
/// All localized labels are pre-rendered so the XAML markup stays binding-friendly.
/// </summary>
public partial class AboutViewModel : ObservableObject, IDisposable
{
   private readonly ILocalizationService localization;
   private readonly IClipboardService clipboard;
   private readonly ILicenseService? license;
   private readonly IDialogService dialogs;
   private readonly IDispatcherService dispatcher;

   [ObservableProperty]
   public partial string AppTitle { get; set; } = "SolviVan";

   [ObservableProperty]
   public partial string CurrentVersion { get; set; } = string.Empty;

   [ObservableProperty]
   public partial string VersionLabel { get; set; } = string.Empty;

   [ObservableProperty]
   public partial string BuildDate { get; set; } = "Apr 15, 2025";

   [ObservableProperty]
   public partial string OsVersion { get; set; } = string.Empty;

   [ObservableProperty]
   public partial string ProcessMemoryUsage { get; set; } = string.Empty;

   [ObservableProperty]
   public partial string StatusMessage { get; set; } = string.Empty;

   [ObservableProperty]
   public partial bool HasStatusMessage { get; set; } = false;

   [ObservableProperty]
   public partial bool IsLicenseActivated { get; set; } = false;

   [ObservableProperty]
   public partial string LicenseProductName { get; set; } = "SolviVan Ultra";

   [ObservableProperty]
   public partial string LicenseTierBadge { get; set; } = "ULTRA";

   [ObservableProperty]
   public partial string LicenseDisplayKey { get; set; } = "NXA-XXXX-XXXX-XXXX-XXXX";

   [ObservableProperty]
   public partial string LicenseDevicesRatio { get; set; } = string.Empty;

   [ObservableProperty]
   public partial string LicenseStatusLabel { get; set; } = string.Empty;

   public AboutViewModel(
       ILocalizationService localization,
       IClipboardService clipboard,
       IDialogService dialogs,
       IDispatcherService dispatcher,
       ILicenseService? license = null)
   {
      this.localization = localization ?? throw new ArgumentNullException(nameof(localization));
      this.clipboard = clipboard ?? throw new ArgumentNullException(nameof(clipboard));
      this.dialogs = dialogs ?? throw new ArgumentNullException(nameof(dialogs));
      this.dispatcher = dispatcher;
      this.license = license;

      // Status labels come from localized resources, so the licence card is rebuilt whenever the
      // language changes. This handler is removed in Dispose.
      localization.LanguageChanged += OnLanguageChangedLocal;

      Version? version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
      CurrentVersion = version != null ? $"{version.Major}.{version.Minor}.{version.Build}" : string.Empty;
      // Prefix "v" and suffix " PRO" are added to the three-part version, so 1.3.0 becomes "v1.3.0
      // PRO". The literal is used only when the assembly has no version.
      VersionLabel = !string.IsNullOrEmpty(CurrentVersion) ? "v" + CurrentVersion + " PRO" : "v1.3.0 PRO";

      OsVersion = $"{RuntimeInformation.OSDescription} \u2022 {RuntimeInformation.OSArchitecture}";

      RefreshMemoryFootprint();
      RefreshLicenseDisplay();

      // The licence service is optional. Subscribing only when it is present matches the null
      // check in Dispose.
      if (this.license != null)
      {
         this.license.LicenseStateChanged += OnLicenseStateChanged;
      }
   }

   /// <summary>
   /// Refreshes the working-set diagnostic string surfaced in the settings card.
   /// </summary>
   public void RefreshMemoryFootprint()
   {
      try
      {
         using Process current = Process.GetCurrentProcess();
         // Drops the cached process figures so WorkingSet64 is read fresh.
         current.Refresh();

         // Bytes to mebibytes. For example, 157286400 bytes gives 150.0 MB.
         double workingSetMb = current.WorkingSet64 / (1024.0 * 1024.0);
         ProcessMemoryUsage = $"{workingSetMb:F1} MB";
      }
      catch
      {
         // Any failure while reading process data leaves a readable placeholder instead of an
         // exception.
         ProcessMemoryUsage = "N/A";
      }
   }

   /// <summary>
   /// Every branch sets IsLicenseActivated, LicenseProductName, LicenseTierBadge,
   /// LicenseDisplayKey, LicenseDevicesRatio and LicenseStatusLabel, so no value from an earlier
   /// state is left on the card.
   /// </summary>
   private void RefreshLicenseDisplay()
   {
      if (this.license != null && this.license.IsActivated)
      {
         IsLicenseActivated = true;
         LicenseProductName = this.license.ProductName;
         LicenseTierBadge = this.license.TierBadge;
         LicenseDisplayKey = this.license.DisplayKey;
         LicenseDevicesRatio = this.license.DevicesRatio;
         LicenseStatusLabel = localization.GetString("AboutLicenseStatusActive", null);
      }
      else
      {
         // Runs both when no licence service was supplied and when the service reports not
         // activated. The trial branches below apply only when a service exists.
         IsLicenseActivated = false;
         LicenseProductName = "SolviVan";
         LicenseDisplayKey = "NXA-XXXX-XXXX-XXXX-XXXX";
         // Fixed placeholder ratio shown whenever the licence is not active.
         LicenseDevicesRatio = "0/2";
         if (this.license != null)
         {
            if (this.license.IsTrialExpired)
            {
               LicenseTierBadge = "EXPIRED";
               LicenseStatusLabel = localization.GetString("AboutLicenseExpired", null);
            }
            else
            {
               LicenseTierBadge = $"TRIAL \u2022 {this.license.TrialDaysRemaining}d left";
               // Exactly one day takes the singular resource. Every other count, including zero,
               // goes through the plural format with the count as argument {0}.
               LicenseStatusLabel = this.license.TrialDaysRemaining == 1
                  ? localization.GetString("AboutLicenseTrialSingle", null)
                  : string.Format(localization.GetString("AboutLicenseTrialPlural", null), this.license.TrialDaysRemaining);
            }
         }
         else
         {
            LicenseTierBadge = "NOT ACTIVATED";
            LicenseStatusLabel = localization.GetString("AboutLicenseInactive", null);
         }
      }
   }

   // The licence timer raises this off the UI thread; the card's bound properties are set on it.
   private void OnLicenseStateChanged(object? sender, EventArgs e) => dispatcher.ExecuteOnUIThread(RefreshLicenseDisplay);

   private void OnLanguageChangedLocal(object? sender, EventArgs e) => RefreshLicenseDisplay();

   /// <summary>
   /// Writes a compact diagnostics block to the clipboard for support / GitHub contact.
   /// </summary>
   [RelayCommand]
   public async Task CopyDiagnosticsAsync()
   {
      // Re-samples the working set so the copied block shows memory at copy time, not at
      // construction.
      RefreshMemoryFootprint();

      // Raw string literal: the indentation of the closing quotes is removed from every line, so
      // the block starts flush left.
      string diag = $"""
         {AppTitle} v{CurrentVersion}
         Version: {VersionLabel}
         Build: {BuildDate}
         OS: {OsVersion}
         Working set: {ProcessMemoryUsage}
         License: {LicenseStatusLabel}
         Tier: {LicenseTierBadge}
         Key: {LicenseDisplayKey}
         Captured: {DateTime.UtcNow:yyyy-MM-dd HH:mm:ss} UTC
         """;

      try
      {
         await clipboard.SetTextAsync(diag);
         StatusMessage = localization.GetString("SettingsCopyDiagnosticsSuccess", null);
         HasStatusMessage = true;
         // The clear is started without being awaited, so the command finishes at once and the
         // message is hidden about four seconds later.
         _ = Task.Run(ClearStatusMessageAsync);
      }
      catch (Exception)
      {
         // Clipboard is unavailable — ignore so the command never crashes the UI.
      }
   }

   private int _statusClearVersion;

   private async Task ClearStatusMessageAsync()
   {
      // Delay is 4000 ms. Only the newest timer clears, on the UI thread, so a second copy within
      // that window keeps its message for its own four seconds.
      var version = Interlocked.Increment(ref _statusClearVersion);
      await Task.Delay(4000);
      if (version != Volatile.Read(ref _statusClearVersion)) return;
      dispatcher.ExecuteOnUIThread(() =>
      {
         HasStatusMessage = false;
         StatusMessage = string.Empty;
      });
   }

   [RelayCommand]
   public void OpenWebsite() => LaunchUri("https://solvivan.io");

   [RelayCommand]
   public void OpenSupport() => LaunchUri("https://solvivan.io/support");

   [RelayCommand]
   public void OpenGitHub() => LaunchUri("https://github.com/solvivan/solvivan");

   [RelayCommand]
   public void ReportIssue() => LaunchUri("https://github.com/solvivan/solvivan/issues/new");

   /// <summary>
   /// Opens the activation dialog, then re-snapshots the working-set diagnostic
   /// and the license card.
   /// </summary>
   [RelayCommand]
   public async Task ManageLicenseAsync()
   {
      // The card is refreshed after the dialog closes, whatever the dialog did, so it reflects any
      // activation made there.
      await dialogs.ShowActivateLicenseDialogAsync();
      RefreshMemoryFootprint();
      RefreshLicenseDisplay();
   }

   /// <summary>
   /// Opens the bundled <c>THIRD_PARTY_NOTICES.md</c> via the OS shell.
   /// Falls back to the public notices page when the file is missing or the shell fails.
   /// </summary>
   [RelayCommand]
   public void OpenThirdPartyNotices()
   {
      try
      {
         string path = Path.Combine(AppContext.BaseDirectory, "THIRD_PARTY_NOTICES.md");
         if (File.Exists(path))
         {
            // UseShellExecute lets the OS open the file with its associated app.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
            {
               FileName = path,
               UseShellExecute = true,
            });
            return;
         }
      }
      catch
      {
         // Silence shell errors and fall through to the public notices page.
      }
      // Reached when the file is missing or the shell call throws. A successful launch returns
      // before this line.
      LaunchUri("https://belrira.com/account/license-notices");
   }

   private static void LaunchUri(string uri)
   {
      try
      {
         System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
         {
            FileName = uri,
            UseShellExecute = true,
         });
      }
      catch (Exception)
      {
         // Ignore shell errors.
      }
   }

   /// <summary>Unsubscribes from the shared localization and license services.</summary>
   public void Dispose()
   {
      // Removing the handlers releases this view model from the shared services, which would
      // otherwise keep it alive and keep calling it.
      localization.LanguageChanged -= OnLanguageChangedLocal;

      if (this.license != null)
      {
         this.license.LicenseStateChanged -= OnLicenseStateChanged;
      }
   }
}
