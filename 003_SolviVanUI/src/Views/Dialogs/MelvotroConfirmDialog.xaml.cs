/*
 * Shows a confirmation dialog whose title, buttons, item card, highlights, badge, note and colours
 * all come from a ConfirmDialogOptions object, and records the user's choice in Confirmed. The
 * constructor sets the theme, builds the XAML, then ApplyOptions maps each option onto named
 * elements and finally calls the badge, note and severity helpers. Severity picks brush and style
 * resource keys, falling back to Info keys and then to a hard-coded brush when resources are
 * missing. The primary button, the cancel button, Enter and Escape each set Confirmed and hide the
 * dialog, so callers read Confirmed after the dialog closes.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using ContractSeverity = SolviVan.Contracts.Models.ConfirmSeverity;
using SolviVan.UI.Models;
using SolviVan.UI.Services;
using GalveVo;
using Windows.System;

namespace SolviVan.UI.Views.Dialogs;

public sealed partial class MelvotroConfirmDialog : ContentDialog
{
    /// <summary>
    /// Resolved once in the constructor; supplies the theme applied before the XAML is built.
    /// </summary>
    private readonly IAppearanceService _appearance;
    /// <summary>
    /// Used for the default cancel caption, the default item message and the badge captions.
    /// </summary>
    private readonly ILocalizationService _localization;

    /// <summary>
    /// Stays false unless the primary button or Enter closes the dialog, so any other way of
    /// closing reads as not confirmed.
    /// </summary>
    public bool Confirmed { get; private set; }

    /// <summary>
    /// Null services fall back to the app's service container, so tests or callers can inject their
    /// own.
    /// </summary>
    public MelvotroConfirmDialog(ConfirmDialogOptions options, IAppearanceService? appearance = null, ILocalizationService? localization = null)
    {
        ArgumentNullException.ThrowIfNull(options);

        _appearance = appearance ?? App.GetRequiredService<IAppearanceService>();
        _localization = localization ?? App.GetRequiredService<ILocalizationService>();
        // Set before InitializeComponent so the controls are created under the user's effective
        // theme.
        RequestedTheme = _appearance.EffectiveTheme;

        InitializeComponent();
        // Must follow InitializeComponent, because the named elements it writes to exist only
        // after the XAML is loaded.
        ApplyOptions(options);

        KeyDown += OnPageKeyDown;
        // Focus is deferred to Loaded because the button cannot take focus before it is in the
        // visual tree.
        Loaded += (_, _) => PrimaryButtonElement.Focus(FocusState.Programmatic);
    }

    /// <summary>
    /// Convenience overload; severity is parsed from badgeSeverity, or from badgeText when no
    /// severity is given, so a badge text alone can also pick the colours.
    /// </summary>
    public MelvotroConfirmDialog(
        string title,
        string message,
        string primaryButtonText,
        string? cancelButtonText = null,
        string? itemName = null,
        string? badgeText = null,
        string? badgeSeverity = null,
        string? noteText = null,
        string? glyph = null,
        IAppearanceService? appearance = null,
        ILocalizationService? localization = null)
        : this(new ConfirmDialogOptions
        {
            Title = title,
            Description = message,
            PrimaryButtonText = primaryButtonText,
            CancelButtonText = cancelButtonText,
            ItemName = itemName,
            BadgeText = badgeText,
            Severity = DialogService.ParseSeverity(badgeSeverity ?? badgeText),
            NoteText = noteText,
            Glyph = glyph
        }, appearance, localization)
    {
    }

    private void ApplyOptions(ConfirmDialogOptions options)
    {
        HeaderTitleText.Text = options.Title;

        if (!string.IsNullOrWhiteSpace(options.Subtitle))
        {
            HeaderSubtitleText.Text = options.Subtitle;
            HeaderSubtitleText.Visibility = Visibility.Visible;
        }
        else
        {
            HeaderSubtitleText.Visibility = Visibility.Collapsed;
        }

        ContinueText.Text = options.PrimaryButtonText;
        if (!string.IsNullOrWhiteSpace(options.PrimaryButtonGlyph))
        {
            ContinueIcon.Glyph = options.PrimaryButtonGlyph!;
            ContinueIcon.Visibility = Visibility.Visible;
        }
        else
        {
            ContinueIcon.Visibility = Visibility.Collapsed;
        }

        // Null and empty mean different things: null shows the button with the localized default
        // caption, while an empty string hides it and lets the primary button span both grid
        // columns.
        if (options.CancelButtonText == string.Empty)
        {
            // Hide the Cancel button entirely when explicitly set to empty string
            CancelButtonElement.Visibility = Visibility.Collapsed;
            PrimaryButtonElement.SetValue(Grid.ColumnSpanProperty, 2);
        }
        else
        {
            CancelButtonElement.Visibility = Visibility.Visible;
            CancelButtonElement.Content = options.CancelButtonText ?? _localization.GetString("ui.global.cancel");
            PrimaryButtonElement.SetValue(Grid.ColumnSpanProperty, 1);
        }

        // An explicit glyph wins; otherwise the icon follows the severity.
        HeaderIconGlyph.Glyph = !string.IsNullOrWhiteSpace(options.Glyph)
            ? options.Glyph
            : GetSeverityGlyph(options.Severity);

        // With an item name, the description (or a localized default) sits above the name inside
        // the highlighted card.
        if (!string.IsNullOrWhiteSpace(options.ItemName))
        {
            DescriptionText.Text = !string.IsNullOrWhiteSpace(options.Description)
                ? options.Description!
                : _localization.GetString("ui.dialog.confirm.primaryMessage");
            DescriptionText.Visibility = Visibility.Visible;
            ItemNameText.Text = options.ItemName;
            ItemCard.Visibility = Visibility.Visible;
        }
        else if (!string.IsNullOrWhiteSpace(options.Description) &&
                 (options.Highlights is null || options.Highlights.Count == 0))
        {
            // With no item name and no highlights, the description itself becomes the card text
            // and the plain description line is hidden, so the text is not shown twice.
            DescriptionText.Visibility = Visibility.Collapsed;
            ItemNameText.Text = options.Description!;
            ItemCard.Visibility = Visibility.Visible;
        }
        else
        {
            // Otherwise the description, if any, is shown as plain text and the card is hidden.
            DescriptionText.Text = options.Description ?? string.Empty;
            DescriptionText.Visibility = string.IsNullOrWhiteSpace(options.Description)
                ? Visibility.Collapsed
                : Visibility.Visible;
            ItemCard.Visibility = Visibility.Collapsed;
        }

        if (options.Highlights is { Count: > 0 })
        {
            HighlightsPanel.Visibility = Visibility.Visible;
            HighlightsItems.ItemsSource = options.Highlights;
            if (!string.IsNullOrWhiteSpace(options.HighlightsTitle))
            {
                HighlightsTitleText.Text = options.HighlightsTitle;
                HighlightsTitleText.Visibility = Visibility.Visible;
            }
            else
            {
                HighlightsTitleText.Visibility = Visibility.Collapsed;
            }
        }
        else
        {
            HighlightsPanel.Visibility = Visibility.Collapsed;
        }

        // ApplySeverity runs last and restyles the card and primary button for the chosen
        // severity.
        ApplyBadge(options.BadgeText, options.Severity);
        ApplyNote(options.NoteText);
        ApplySeverity(options.Severity);
    }

    private void ApplyBadge(string? badgeText, ContractSeverity severity)
    {
        // Hidden when there is no badge text and the severity is the enum's default value.
        if (string.IsNullOrWhiteSpace(badgeText) && severity == default)
        {
            BadgeElement.Visibility = Visibility.Collapsed;
            return;
        }

        // Explicit text wins; otherwise the severity picks a localized caption. For example,
        // Warning with no text shows the warning string, or "Warning" if the lookup returns null.
        var text = !string.IsNullOrWhiteSpace(badgeText)
            ? badgeText
            : severity switch
            {
                ContractSeverity.Critical => _localization.GetString("ui.dialog.confirm.severity.critical") ?? "Critical",
                ContractSeverity.Warning => _localization.GetString("ui.dialog.confirm.severity.warning") ?? "Warning",
                ContractSeverity.Success => _localization.GetString("ui.dialog.confirm.severity.success") ?? "Success",
                ContractSeverity.Info => "Safe",
                _ => string.Empty
            };

        // Covers severities outside the switch, whose caption is empty.
        if (string.IsNullOrWhiteSpace(text))
        {
            BadgeElement.Visibility = Visibility.Collapsed;
            return;
        }

        BadgeText.Text = text;
        BadgeElement.Visibility = Visibility.Visible;
        // The badge uses the same foreground brush that tints the icons.
        BadgeElement.Background = GetSeverityBrush(severity);
    }

    private void ApplyNote(string? noteText)
    {
        if (string.IsNullOrWhiteSpace(noteText))
        {
            NoteArea.Visibility = Visibility.Collapsed;
            return;
        }

        NoteText.Text = noteText;
        NoteArea.Visibility = Visibility.Visible;
    }

    /// <summary>
    /// Severities not listed use the Info brushes, as Info does.
    /// </summary>
    private void ApplySeverity(ContractSeverity severity)
    {
        var (backgroundKey, borderKey) = severity switch
        {
            ContractSeverity.Critical => ("MelvotroCriticalContainerBrush", "MelvotroCriticalBorderBrush"),
            ContractSeverity.Warning => ("MelvotroWarningContainerBrush", "MelvotroWarningBorderBrush"),
            ContractSeverity.Success => ("MelvotroSuccessContainerBrush", "MelvotroSuccessBorderBrush"),
            ContractSeverity.Info => ("MelvotroInfoContainerBrush", "MelvotroInfoBorderBrush"),
            _ => ("MelvotroInfoContainerBrush", "MelvotroInfoBorderBrush")
        };

        // A missing or non-Brush resource leaves the card's current brush unchanged rather than
        // failing.
        if (Application.Current.Resources.TryGetValue(backgroundKey, out var bgObj) &&
            bgObj is Brush bgBrush)
        {
            ItemCard.Background = bgBrush;
        }

        if (Application.Current.Resources.TryGetValue(borderKey, out var borderObj) &&
            borderObj is Brush borderBrush)
        {
            ItemCard.BorderBrush = borderBrush;
        }

        // Only Critical uses the danger button style; every other severity uses the accent style,
        // again only if the resource exists.
        if (severity == ContractSeverity.Critical)
        {
            if (Application.Current.Resources.TryGetValue("MelvotroDangerButtonStyle", out var dangerStyle) &&
                dangerStyle is Style dangerButtonStyle)
            {
                PrimaryButtonElement.Style = dangerButtonStyle;
            }
        }
        else
        {
            if (Application.Current.Resources.TryGetValue("MelvotroAccentButtonStyle", out var accentStyle) &&
                accentStyle is Style accentButtonStyle)
            {
                PrimaryButtonElement.Style = accentButtonStyle;
            }
        }

        var tintBrush = GetSeverityBrush(severity);
        HeaderIconGlyph.Foreground = tintBrush;
        ItemIconGlyph.Foreground = tintBrush;
    }

    /// <summary>
    /// Used only when the options supply no glyph of their own.
    /// </summary>
    private static string GetSeverityGlyph(ContractSeverity severity)
    {
        return severity switch
        {
            ContractSeverity.Success => "",
            ContractSeverity.Warning => "",
            ContractSeverity.Critical => "",
            ContractSeverity.Info => "",
            _ => ""
        };
    }

    /// <summary>
    /// Looks up the severity's foreground brush, then the Info brush, then builds a fixed colour,
    /// so it always returns a brush even with no theme resources.
    /// </summary>
    private static Brush GetSeverityBrush(ContractSeverity severity)
    {
        var key = severity switch
        {
            ContractSeverity.Critical => "MelvotroCriticalForegroundBrush",
            ContractSeverity.Warning => "MelvotroWarningForegroundBrush",
            ContractSeverity.Success => "MelvotroSuccessForegroundBrush",
            ContractSeverity.Info => "MelvotroInfoForegroundBrush",
            _ => "MelvotroInfoForegroundBrush"
        };

        if (Application.Current.Resources.TryGetValue(key, out var brushObj) &&
            brushObj is Brush brush)
        {
            return brush;
        }

        if (Application.Current.Resources.TryGetValue("MelvotroInfoForegroundBrush", out var fallbackObj) &&
            fallbackObj is Brush fallbackBrush)
        {
            return fallbackBrush;
        }

        return new Microsoft.UI.Xaml.Media.SolidColorBrush(global::Windows.UI.Color.FromArgb(0xFF, 0x2C, 0xC8, 0x4E));
    }

    private void OnPrimaryButtonClick(object sender, RoutedEventArgs e)
    {
        Confirmed = true;
        Hide();
    }

    private void OnCancelButtonClick(object sender, RoutedEventArgs e)
    {
        Confirmed = false;
        Hide();
    }

    /// <summary>
    /// Enter confirms and Escape cancels just like the two buttons; marking the event handled stops
    /// it from being processed further, and other keys pass through untouched.
    /// </summary>
    private void OnPageKeyDown(object sender, KeyRoutedEventArgs e)
    {
        if (e.Key == VirtualKey.Enter)
        {
            e.Handled = true;
            Confirmed = true;
            Hide();
            return;
        }
        else if (e.Key == VirtualKey.Escape)
        {
            e.Handled = true;
            Confirmed = false;
            Hide();
        }
    }
}
