/*
 * Shows the app's modal dialogs (confirmations, alerts, licence prompts, trial notices, an update
 * offer and a server picker) and turns the user's choice into a bool, a string or nothing. Each
 * public entry either builds a ConfirmDialogOptions and funnels into the options-based
 * ConfirmAsync, or builds its own dialog and repeats the same steps. Those steps are: hop to the
 * UI thread through the dispatcher, read the main window's XamlRoot and give up if there is none,
 * then show the dialog while holding a static gate. Services that were not injected are resolved
 * from App at call time. Exceptions while showing are swallowed and reported as a negative result.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using SolviVan.Contracts.Models;
using SolviVan.UI.Models;
using SolviVan.UI.Views.Dialogs;
using GalveVo;

namespace SolviVan.UI.Services;

/// <summary>
/// The only state shared between calls is the static gate, so dialogs from every instance of this
/// class are shown one at a time.
/// </summary>
public sealed class DialogService : IDialogService
{
    // Serializes dialog display so two ShowAsync calls can't race on the same XamlRoot.
    // SemaphoreSlim (rather than lock) so acquired/released just before/after any await
    // without blocking a thread.
    private static readonly SemaphoreSlim _dialogGate = new(1, 1);

    // Injected when available. When not supplied, falls back to App.GetRequiredService<T>().
    private readonly IAppearanceService? _appearance;
    /// <summary>
    /// Same fallback rule as _appearance; the resolved localization service is still used through
    /// null-conditional calls, with fixed text as the fallback.
    /// </summary>
    private readonly ILocalizationService? _loc;
    private readonly IDispatcherService? _dispatcher;

    /// <summary>
    /// Every parameter is optional, and nothing is resolved here; a null service is looked up from
    /// App inside each method that needs it.
    /// </summary>
    public DialogService(
        IAppearanceService? appearance = null,
        ILocalizationService? localization = null,
        IDispatcherService? dispatcher = null)
    {
        _appearance = appearance;
        _loc        = localization;
        _dispatcher = dispatcher;
    }

    // New canonical method — creates MelvotroConfirmDialog on demand.
    public async Task<bool> ConfirmAsync(ConfirmDialogOptions options)
    {
        // Checked before any thread hop, so a null argument throws on the caller's thread.
        ArgumentNullException.ThrowIfNull(options, nameof(options));

        // Uses the injected dispatcher, else resolves one only once a main window exists; with
        // neither, the method continues on the current thread and the XamlRoot check below decides
        // the outcome.
        var dispatcher = _dispatcher ?? (App.MainWindow is not null ? App.GetRequiredService<IDispatcherService>() : null);
        if (dispatcher is not null && !dispatcher.HasThreadAccess)
        {
            // Re-enters this same method on the UI thread; there HasThreadAccess is true, so the
            // second pass goes straight to showing the dialog, and its result is passed back.
            return await dispatcher.ExecuteOnUIThreadAsync(() => ConfirmAsync(options));
        }

        // Grab XamlRoot safely — if no window is available yet, cancel.
        var xamlRoot = App.MainWindow?.Content?.XamlRoot;
        // With no window content there is nowhere to host the dialog, so this counts as not
        // confirmed.
        if (xamlRoot is null) return false;

        var appearance = _appearance ?? App.GetRequiredService<IAppearanceService>();
        var loc        = _loc        ?? App.GetRequiredService<ILocalizationService>();

        // A fresh dialog is built for every call, before the gate is taken; only the display
        // itself is serialized.
        var dialog = new MelvotroConfirmDialog(options, appearance, loc)
        {
            XamlRoot = xamlRoot,
        };

        try
        {
            // Waits while a dialog from any instance is open; for example, an alert requested
            // during a confirmation appears only after that confirmation closes.
            await _dialogGate.WaitAsync();
            await dialog.ShowAsync();
            // Confirmed is read after ShowAsync completes, once the dialog has closed.
            return dialog.Confirmed;
        }
        catch (Exception)
        {
            // Any failure while showing is reported as a cancel, so callers never see an exception
            // from the display.
            return false;
        }
        finally
        {
            // Runs on every exit from the try, including the return of Confirmed, so the next
            // waiting dialog can proceed.
            _dialogGate.Release();
        }
    }

    // ── Legacy overloads ───────────────────────────────────────────────────────

    public Task<bool> ConfirmAsync(
        string title, string message,
        string primaryButtonText, string? cancelButtonText,
        string? itemName, string? badgeText,
        ConfirmSeverity severity,
        string? noteText = null, string? glyph = null)
    {
        // Resolved here only to supply a default cancel label. A null cancelButtonText gets the
        // localized cancel text, while an empty string passes through unchanged.
        var loc = _loc ?? App.GetRequiredService<ILocalizationService>();
        var cancel = cancelButtonText ?? loc?.GetString(LocalizationKeys.DialogCancel);
        var options = new ConfirmDialogOptions
        {
            Title             = title,
            Description       = message,
            PrimaryButtonText = primaryButtonText,
            CancelButtonText  = cancel,
            ItemName          = itemName,
            BadgeText         = badgeText,
            Severity          = severity,
            NoteText          = noteText,
            Glyph             = glyph,
        };
        // Thread hopping, the window check and gating all happen in the options-based overload.
        return ConfirmAsync(options);
    }

    /// <summary>
    /// Shorthand that passes no item name, badge or note.
    /// </summary>
    public Task<bool> ConfirmAsync(
        string title,
        string message,
        string primaryButtonText,
        string? cancelButtonText,
        ConfirmSeverity severity,
        string? glyph = null)
        => ConfirmAsync(title, message, primaryButtonText, cancelButtonText,
            null, null, severity, null, glyph);

    /// <summary>
    /// Backwards-compatible overload for callers that don't supply a cancel button text or badge.
    /// </summary>
    public Task<bool> ConfirmAsync(
        string title,
        string message,
        string primaryButtonText,
        ConfirmSeverity severity,
        string? glyph = null)
        => ConfirmAsync(title, message, primaryButtonText, null, severity, glyph);

    /// <summary>
    /// The app-style layout: the message as subtitle under the title, the description as body, the
    /// app name as item, the publisher as badge and the footnote as note. showCancel false hides
    /// the cancel button.
    /// </summary>
    public Task<bool> ConfirmAsync(
        string title, string message, string description, string primaryButtonText,
        string? appDisplayName, string? publisher, ConfirmSeverity severity, string? footnote,
        bool showCancel = true, string? cancelButtonText = null)
        => ConfirmAsync(new ConfirmDialogOptions
        {
            Title = title,
            Subtitle = message,
            Description = description,
            PrimaryButtonText = primaryButtonText,
            CancelButtonText = showCancel ? cancelButtonText : string.Empty,
            ItemName = appDisplayName,
            BadgeText = publisher,
            Severity = severity,
            NoteText = footnote,
        });

    public Task<bool> ConfirmAsync(
        string title, string message,
        string primaryButtonText, string? cancelButtonText = null,
        string? itemName = null, string? badgeText = null,
        string? badgeSeverity = null, string? noteText = null, string? glyph = null)
    {
        // Without an explicit badge severity, the badge text itself is parsed. For example,
        // badgeText "Riesgo alto" with badgeSeverity null yields Danger, and null for both yields
        // Default.
        ConfirmSeverity sev = ParseSeverity(badgeSeverity ?? badgeText);
        return ConfirmAsync(title, message, primaryButtonText, cancelButtonText,
                            itemName, badgeText, sev, noteText, glyph);
    }

    public Task ShowAlertAsync(
        string title, string message,
        string? closeButtonText = null,
        string? badgeText = null, string? badgeSeverity = null, string? glyph = null)
    {
        // A missing severity is parsed from "info", which matches none of ParseSeverity's
        // keywords, so the alert gets ConfirmSeverity.Default.
        ConfirmSeverity sev = ParseSeverity(badgeSeverity ?? "info");
        return ShowAlertAsync(title, message, closeButtonText, badgeText, sev, glyph);
    }

    public async Task ShowAlertAsync(
        string title, string message, string? closeButtonText,
        string? badgeText, ConfirmSeverity severity, string? glyph = null)
    {
        // Only the injected localization service is consulted here, with no App fallback; without
        // one, the fixed label is used.
        string close = closeButtonText
            ?? (_loc?.GetString(LocalizationKeys.DialogClose) ?? "Cerrar");

        // When no glyph is given, it follows severity: only Danger gets the triangle icon, while
        // Critical, Warning and Default all get the info icon.
        var options = new ConfirmDialogOptions
        {
            Title             = title,
            Description       = message,
            PrimaryButtonText = close,
            // Suppress the inherited "Cancelar" button — alerts only need a Close action.
            CancelButtonText  = string.Empty,
            // Intentionally no ItemName — this path is for generic alerts, not item confirmations.
            ItemName          = null,
            BadgeText         = badgeText,
            Severity          = severity,
            NoteText          = null,
            Glyph             = glyph
                ?? (severity == ConfirmSeverity.Danger
                    ? SegoeFluentIcons.ExclamationTriangle
                    : SegoeFluentIcons.Info),
        };

        try
        {
            // The Boolean result is discarded; an alert has a single button, so only completion
            // matters.
            await ConfirmAsync(options);
        }
        catch (Exception)
        {
            // Swallow — the caller's fire-and-forget await should never throw.
        }
    }

    /// <summary>
    /// Shows a dialog indicating that the requested feature requires a Pro (licensed) version.
    /// Offers to open the license activation dialog so the user can upgrade.
    /// </summary>
    public async Task<bool> ShowLicenseRequiredAsync(string featureName, string? customMessage = null)
    {
        // Same UI-thread hop as ConfirmAsync, so the whole method, including the follow-up
        // activation dialog, runs on the UI thread.
        var dispatcher = _dispatcher ?? (App.MainWindow is not null ? App.GetRequiredService<IDispatcherService>() : null);
        if (dispatcher is not null && !dispatcher.HasThreadAccess)
        {
            return await dispatcher.ExecuteOnUIThreadAsync(() => ShowLicenseRequiredAsync(featureName, customMessage));
        }

        var xamlRoot = App.MainWindow?.Content?.XamlRoot;
        if (xamlRoot is null) return false;

        var appearance = _appearance ?? App.GetRequiredService<IAppearanceService>();
        var loc        = _loc        ?? App.GetRequiredService<ILocalizationService>();

        // Each text prefers the localization service and otherwise uses fixed text. The body uses
        // customMessage first, then the localized template formatted with featureName.
        var title = loc?.GetString(LocalizationKeys.LicenseRequired) ?? "Funcionalidad PRO";
        var description = customMessage
            ?? (loc is not null
                ? loc.Format(LocalizationKeys.LicenseRequiredFeatureBody, featureName)
                : featureName + " está disponible sólo en SolviVan Pro.");

        var primaryText = loc?.GetString(LocalizationKeys.UpgradeToPro) ?? "Ver planes Pro";
        var cancelText  = loc?.GetString(LocalizationKeys.DialogCancel) ?? "Cancelar";
        var noteText    = loc?.GetString(LocalizationKeys.LicenseRequiredNote)
            ?? "Tu licencia Pro sigue válida de forma permanente y cubre todas tus PCs.";

        var options = new ConfirmDialogOptions
        {
            Title              = title,
            Description        = description,
            PrimaryButtonText  = primaryText,
            CancelButtonText   = cancelText,
            ItemName           = featureName,
            BadgeText          = "PRO",
            Severity           = ConfirmSeverity.Info,
            NoteText           = noteText,
            Glyph              = SegoeFluentIcons.ChevronUp
        };

        // Shown with the same gate pattern as ConfirmAsync; the result is kept in confirmed so a
        // second dialog can follow once the gate is released.
        var dialog = new MelvotroConfirmDialog(options, appearance, loc);
        dialog.XamlRoot = xamlRoot;

        bool confirmed;
        try
        {
            await _dialogGate.WaitAsync();
            await dialog.ShowAsync();
            confirmed = dialog.Confirmed;
        }
        catch (Exception)
        {
            // A failed display returns false before any activation dialog is attempted, and the
            // finally still releases the gate.
            return false;
        }
        finally
        {
            _dialogGate.Release();
        }

        // Declining ends the flow without the activation dialog.
        if (!confirmed) return false;

        // A 150 ms pause, taken with the gate already released, separates closing the first dialog
        // from opening the second.
        await Task.Delay(150);
        // Open the activation dialog
        var activateXamlRoot = App.MainWindow?.Content?.XamlRoot;
        // XamlRoot is read again rather than reused. If no window content remains, the method
        // still returns true because the user did confirm.
        if (activateXamlRoot is null) return true;

        // The license service is never injected; it is always resolved from App.
        var licenseService = App.GetRequiredService<ILicenseService>();
        var activateDialog = new ActivateLicenseDialog(licenseService, appearance, loc);
        activateDialog.XamlRoot = activateXamlRoot;

        // Errors from the activation dialog are ignored; from here on, the result is true whatever
        // happens in it.
        try
        {
            await _dialogGate.WaitAsync();
            await activateDialog.ShowAsync();
        }
        catch (Exception) { }
        finally
        {
            _dialogGate.Release();
        }

        return true;
    }

    /// <summary>
    /// Returns no result, and each failure path simply returns, so callers cannot tell whether the
    /// dialog appeared.
    /// </summary>
    public async Task ShowActivateLicenseDialogAsync()
    {
        var dispatcher = _dispatcher ?? (App.MainWindow is not null ? App.GetRequiredService<IDispatcherService>() : null);
        if (dispatcher is not null && !dispatcher.HasThreadAccess)
        {
            // The method group is passed, so this same method runs again on the UI thread and then
            // takes the normal path.
            await dispatcher.ExecuteOnUIThreadAsync(ShowActivateLicenseDialogAsync);
            return;
        }

        var xamlRoot = App.MainWindow?.Content?.XamlRoot;
        // No window means the method silently does nothing.
        if (xamlRoot is null) return;

        var appearanceService = _appearance ?? App.GetRequiredService<IAppearanceService>();
        var localization = _loc ?? App.GetRequiredService<ILocalizationService>();
        var licenseService = App.GetRequiredService<ILicenseService>();

        var dialog = new ActivateLicenseDialog(licenseService, appearanceService, localization);
        dialog.XamlRoot = xamlRoot;

        try
        {
            await _dialogGate.WaitAsync();
            await dialog.ShowAsync();
        }
        catch (Exception) { }
        finally
        {
            _dialogGate.Release();
        }
    }

    /// <summary>
    /// Does no thread hop or window check of its own; ConfirmAsync handles both, so a missing
    /// window makes this return false.
    /// </summary>
    public async Task<bool> ShowWelcomeTrialDialogAsync()
    {
        // Resolved on the calling thread, before ConfirmAsync may switch to the UI thread.
        var loc = _loc ?? App.GetRequiredService<ILocalizationService>();

        var title = loc?.GetString(LocalizationKeys.WelcomeTrial) ?? "Bienvenido a la prueba";
        var subtitle = loc?.GetString(LocalizationKeys.WelcomeTrialBody) ?? "Tienes 30 días para probar todas las funciones";
        var description = loc?.GetString(LocalizationKeys.WelcomeTrialNote) ?? "La activación es opcional y no afecta tu uso gratuito";
        var primaryText = loc?.GetString(LocalizationKeys.ActivateLicense) ?? "Activar licencia";
        var cancelText = loc?.GetString(LocalizationKeys.DialogKeepForNow) ?? "Continuar sin licencia";
        var highlightsTitle = loc?.GetString(LocalizationKeys.DialogTrialWhatYouGet) ?? "Qué puedes hacer";

        // Each highlight line is localized independently, so a missing key falls back only for
        // that line.
        var options = new ConfirmDialogOptions
        {
            Title = title,
            Subtitle = subtitle,
            Description = description,
            PrimaryButtonText = primaryText,
            PrimaryButtonGlyph = SegoeFluentIcons.Key,
            CancelButtonText = cancelText,
            HighlightsTitle = highlightsTitle,
            Highlights = new List<string>
            {
                loc?.GetString(LocalizationKeys.WelcomeTrialHighlight1) ?? "ISLC Standby Cleaner — Liberación inteligente de memoria",
                loc?.GetString(LocalizationKeys.WelcomeTrialHighlight2) ?? "CPU Parking — Ahorra energía sin perder rendimiento",
                loc?.GetString(LocalizationKeys.WelcomeTrialHighlight3) ?? "Inspector de inicio — Gestiona qué arranca con Windows",
                loc?.GetString(LocalizationKeys.WelcomeTrialHighlight4) ?? "Guía de cuentas — Para gamers con presupuesto cuidado",
            },
            Severity = ConfirmSeverity.Info,
            Glyph = SegoeFluentIcons.Sparkle
        };

        // Returns ConfirmAsync's Confirmed result; this method does not itself open the activation
        // dialog.
        return await ConfirmAsync(options);
    }

    /// <summary>
    /// Resumen "qué perdiste" cuando la prueba expira y la app cae al plan gratuito.
    /// Devuelve true si el usuario eligió activar una licencia.
    /// </summary>
    public async Task<bool> ShowTrialExpiredDialogAsync()
    {
        var loc = _loc ?? App.GetRequiredService<ILocalizationService>();

        // Fixed texts used when the localization service is absent or returns null for a key.
        const string fbTitle = "Tu prueba de 30 días terminó";
        const string fbSubtitle = "Sigues en el plan gratuito";
        const string fbDescription = "Desde hoy trabajas en la capa gratuita de SolviVan, pero con un límite más estricto de 3 perfiles activos. Estas funciones siguen disponibles para usarse mientras quepan por plan; si quieres tenerlas todas —ilimitadas o con equipos largos—, consulta los planes con licencias.";
        const string fbBullet1 = "Ultra-Low Resources — equilibrio entre apagado y rendimiento";
        const string fbBullet2 = "CPU Parking y Memory Defrag — solo en equipos largos";
        const string fbBullet3 = "Optimizador ilimitado con licencias para hasta 3 o 5 PCs";
        const string fbBullet4 = "7 PolicyPacks con bloqueo, reglas y recordatorios";
        const string fbPrimary = "Activar licencia";

        var title = loc?.GetString(LocalizationKeys.TrialExpiredTitle) ?? fbTitle;
        var subtitle = loc?.GetString(LocalizationKeys.TrialExpiredSubtitle) ?? fbSubtitle;
        var descBase = loc?.GetString(LocalizationKeys.TrialExpiredDescription) ?? fbDescription;
        var primaryText = loc?.GetString(LocalizationKeys.ActivateLicense) ?? fbPrimary;
        var cancelText = loc?.GetString(LocalizationKeys.DialogKeepForNow) ?? "Quiero seguir con el plan gratuito";
        var highlightsTitle = loc?.GetString(LocalizationKeys.TrialExpiredHighlightsTitle) ?? "Con la licencia tenés";

        // Uses Danger severity but sets the info glyph explicitly, so the severity-based glyph
        // choice seen in ShowAlertAsync does not apply.
        var options = new ConfirmDialogOptions
        {
            Title = title,
            Subtitle = subtitle,
            Description = descBase,
            PrimaryButtonText = primaryText,
            PrimaryButtonGlyph = SegoeFluentIcons.Key,
            CancelButtonText = cancelText,
            HighlightsTitle = highlightsTitle,
            Highlights = new List<string>
            {
                loc?.GetString(LocalizationKeys.TrialExpiredBullet1) ?? fbBullet1,
                loc?.GetString(LocalizationKeys.TrialExpiredBullet2) ?? fbBullet2,
                loc?.GetString(LocalizationKeys.TrialExpiredBullet3) ?? fbBullet3,
                loc?.GetString(LocalizationKeys.TrialExpiredBullet4) ?? fbBullet4,
            },
            Severity = ConfirmSeverity.Danger,
            BadgeText = loc?.GetString(LocalizationKeys.ProBadgeLabel) ?? "PAGO",
            Glyph = SegoeFluentIcons.Info
        };

        // As with the welcome dialog, threading and the window check happen inside ConfirmAsync.
        return await ConfirmAsync(options);
    }

    /// <summary>
    /// Update prompt surfaced after a check that found a newer version.
    /// Returns true unless the user dismissed it.
    /// </summary>
    public async Task<bool> ShowUpdateAvailableDialogAsync(UpdateCheckResponse updateInfo)
    {
        // Checked before any thread hop, so a null argument throws on the caller's thread.
        ArgumentNullException.ThrowIfNull(updateInfo, nameof(updateInfo));

        var dispatcher = _dispatcher ?? (App.MainWindow is not null ? App.GetRequiredService<IDispatcherService>() : null);
        if (dispatcher is not null && !dispatcher.HasThreadAccess)
        {
            return await dispatcher.ExecuteOnUIThreadAsync(() => ShowUpdateAvailableDialogAsync(updateInfo));
        }

        var xamlRoot = App.MainWindow?.Content?.XamlRoot;
        if (xamlRoot is null) return false;

        var appearance = _appearance ?? App.GetRequiredService<IAppearanceService>();
        var loc = _loc ?? App.GetRequiredService<ILocalizationService>();

        // Resolved from App on each call, never injected.
        var updater = App.GetRequiredService<IAppUpdaterService>();

        var dialog = new UpdateAvailableDialog(updater, updateInfo, appearance, loc)
        {
            XamlRoot = xamlRoot,
        };

        try
        {
            await _dialogGate.WaitAsync();
            await dialog.ShowAsync();
            // Returns true for any close the dialog does not mark as UserDismissed.
            return !dialog.UserDismissed;
        }
        catch (Exception)
        {
            // A display failure reads as dismissed, and the finally still releases the gate.
            return false;
        }
        finally
        {
            _dialogGate.Release();
        }
    }

    /// <summary>
    /// Selector de servidor para PCs de muy pocos recursos (Ultra-Low). Devuelve el servidor
    /// elegido, o <c>null</c> si se debe continuar con el actual.
    /// </summary>
    public async Task<string?> ShowUltralowServerSelectionDialogAsync(string currentServer)
    {
        var dispatcher = _dispatcher ?? (App.MainWindow is not null ? App.GetRequiredService<IDispatcherService>() : null);
        if (dispatcher is not null && !dispatcher.HasThreadAccess)
        {
            return await dispatcher.ExecuteOnUIThreadAsync(() => ShowUltralowServerSelectionDialogAsync(currentServer));
        }

        var xamlRoot = App.MainWindow?.Content?.XamlRoot;
        // null here has the same meaning as a cancel: keep the current server.
        if (xamlRoot is null) return null;

        // Takes only the current server, not the appearance or localization services.
        var dialog = new UltralowServerSelectionDialog(currentServer) { XamlRoot = xamlRoot };

        try
        {
            await _dialogGate.WaitAsync();
            await dialog.ShowAsync();
            // SelectedServer is returned only when the dialog is confirmed; otherwise null, so
            // callers continue with currentServer.
            return dialog.IsConfirmed ? dialog.SelectedServer : null;
        }
        catch (Exception) { return null; }
        finally { _dialogGate.Release(); }
    }

    /// <summary>
    /// Maps free-form severity text to ConfirmSeverity by substring tests in a fixed order, so the
    /// first group that matches wins.
    /// </summary>
    public static ConfirmSeverity ParseSeverity(string? severity)
    {
        // Null, empty and whitespace-only input all map to Default.
        if (string.IsNullOrWhiteSpace(severity)) return ConfirmSeverity.Default;
        // Trimmed and lower-cased with the invariant culture, so "  WARNING " matches "warn".
        string s = severity.Trim().ToLowerInvariant();
        // Tested before the Danger group, which also matches "crit". For example, "critical" is
        // Critical, while "crit" alone or "critico" without the accent falls through to Danger.
        if (s.Contains("critical") || s.Contains("crítico")) return ConfirmSeverity.Critical;
        // Tested before Danger, so text holding both words, such as "warning: danger", becomes
        // Warning.
        if (s.Contains("warn") || s.Contains("revert") || s.Contains("reinicio") || s.Contains("peligr")) return ConfirmSeverity.Warning;
        if (s.Contains("danger") || s.Contains("riesgo") || s.Contains("destr") || s.Contains("crit")) return ConfirmSeverity.Danger;
        // Matching is by substring, so "OK", "success" or any text containing "ok" maps to Info.
        if (s.Contains("success") || s.Contains("recomend") || s.Contains("ok")) return ConfirmSeverity.Info;
        // Anything unmatched, including "info", is Default.
        return ConfirmSeverity.Default;
    }
}
