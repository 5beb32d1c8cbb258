/*
 * Shows a license activation dialog with the device name, OS version and hardware id, and sends
 * the trimmed key the user enters to the license service. A submit can start from the primary
 * button, from Enter in the key box, or from Enter anywhere in the dialog, and each of these calls
 * SubmitActivationAsync. While the call is awaited, the buttons and the input are disabled. On
 * success the dialog hides. On failure an error bar shows the service's message or a localized
 * fallback, and any edit to the key clears it.
 */
using System;
using System.Threading.Tasks;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using SolviVan.UI.Services;
using SolviVan.UI.Utils;
using GalveVo;
using Windows.System;

namespace SolviVan.UI.Views.Dialogs;

/// <summary>
/// Dialog for license activation.
/// Shows the device HWID and accepts a license key.
/// </summary>
public sealed partial class ActivateLicenseDialog : ContentDialog
{
    private readonly ILicenseService _licenseService;
    private readonly IAppearanceService _appearance;
    private readonly ILocalizationService _localization;

    public ActivateLicenseDialog(
        ILicenseService licenseService,
        IAppearanceService? appearance = null,
        ILocalizationService? localization = null)
    {
        _licenseService = licenseService;
        // Services that are not passed in are resolved from the app container, and the theme is
        // applied before InitializeComponent builds the visual tree.
        _appearance = appearance ?? App.GetRequiredService<IAppearanceService>();
        _localization = localization ?? App.GetRequiredService<ILocalizationService>();
        RequestedTheme = _appearance.EffectiveTheme;

        InitializeComponent();
        PopulateLocalizedText();

        // Keyboard shortcuts
        KeyDown += OnDialogKeyDown;

        Loaded += OnLoaded;
    }

    private void PopulateLocalizedText()
    {
        DeviceInfoText.Text = string.Format(_localization.GetString("Lic_DeviceInfo"), DeviceInfoHelper.GetDeviceName(), DeviceInfoHelper.GetOsVersion());
        HwidText.Text = string.Format(_localization.GetString("License_HardwareId"), DeviceInfoHelper.GetHardwareId());
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        // The device and hardware id text is filled again every time the dialog loads, not only
        // when it is constructed.
        PopulateLocalizedText();
        LicenseKeyInput.Focus(FocusState.Programmatic);
    }

    private void PrimaryButton_Click(object sender, RoutedEventArgs e)
    {
        // The task is discarded, so the click handler returns while activation is still running.
        _ = SubmitActivationAsync();
    }

    private void SecondaryButton_Click(object sender, RoutedEventArgs e)
    {
        Hide();
    }

    private async Task SubmitActivationAsync()
    {
        // Both null text and whitespace-only text reach the warning branch; for example, "   "
        // trims to an empty string.
        var key = LicenseKeyInput.Text?.Trim();
        if (string.IsNullOrWhiteSpace(key))
        {
            StatusInfoBar.Severity = InfoBarSeverity.Warning;
            StatusInfoBar.Message = _localization.GetString("Lic_EmptyKey");
            StatusInfoBar.IsOpen = true;
            LicenseKeyInput.Focus(FocusState.Programmatic);
            return;
        }

        // Show progress
        ActivatingIndicator.Visibility = Visibility.Visible;
        StatusInfoBar.IsOpen = false;
        // Both Enter handlers check PrimaryButton.IsEnabled, so a second Enter press cannot start
        // another activation while this one is pending.
        PrimaryButton.IsEnabled = false;
        SecondaryButton.IsEnabled = false;
        LicenseKeyInput.IsEnabled = false;

        try
        {
            var (success, message) = await _licenseService.ActivateAsync(key);

            if (success)
            {
                Hide();
            }
            else
            {
                StatusInfoBar.Severity = InfoBarSeverity.Error;
                StatusInfoBar.Message = string.IsNullOrWhiteSpace(message)
                    ? _localization.GetString("Lic_ActivationFailed")
                    : message;
                StatusInfoBar.IsOpen = true;
            }
        }
        finally
        {
            // Runs even if ActivateAsync throws, and also after a successful Hide.
            ActivatingIndicator.Visibility = Visibility.Collapsed;
            PrimaryButton.IsEnabled = true;
            SecondaryButton.IsEnabled = true;
            LicenseKeyInput.IsEnabled = true;
        }
    }

    private void LicenseKeyInput_TextChanged(object sender, TextChangedEventArgs e)
    {
        if (StatusInfoBar.IsOpen)
        {
            StatusInfoBar.IsOpen = false;
        }
    }

    /// <summary>
    /// Setting Handled stops the routed KeyDown from bubbling to OnDialogKeyDown, so one Enter
    /// press submits only once.
    /// </summary>
    private void LicenseKeyInput_KeyDown(object sender, KeyRoutedEventArgs e)
    {
        if (e.Key == VirtualKey.Enter && PrimaryButton.IsEnabled)
        {
            e.Handled = true; // Prevent ContentDialog default key handling
            _ = SubmitActivationAsync();
        }
    }

    private void OnDialogKeyDown(object sender, KeyRoutedEventArgs e)
    {
        if (e.Key == VirtualKey.Enter && PrimaryButton.IsEnabled)
        {
            e.Handled = true;
            _ = SubmitActivationAsync();
        }
        else if (e.Key == VirtualKey.Escape)
        {
            // Escape closes the dialog directly, like the secondary button does.
            e.Handled = true;
            Hide();
        }
    }
}
