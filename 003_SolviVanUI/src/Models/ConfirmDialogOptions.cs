/*
 * Carries the settings for a confirmation dialog as init-only properties, filled once through an
 * object initializer and then only read.
 */
using SolviVan.Contracts.Models;

namespace SolviVan.UI.Models;

public sealed class ConfirmDialogOptions
{
    public string Title { get; init; } = string.Empty;

    public string Subtitle { get; init; }

    public string Description { get; init; }

    public string? ItemName { get; init; }

    /// <summary>
    /// Severity comes from the shared contracts models; when left unset it holds the enum's default
    /// value.
    /// </summary>
    public ConfirmSeverity Severity { get; init; }

    public string? BadgeText { get; init; }

    public string? NoteText { get; init; }

    public string? Glyph { get; init; }

    public string PrimaryButtonText { get; init; } = string.Empty;

    public string? PrimaryButtonGlyph { get; init; }

    public string? CancelButtonText { get; init; }

    public string? HighlightsTitle { get; init; }

    public IReadOnlyList<string> Highlights { get; init; }
}
