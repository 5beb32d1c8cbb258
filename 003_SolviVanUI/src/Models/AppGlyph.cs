namespace SolviVan.UI.Models;

/// <summary>Segoe Fluent Icons glyphs shared by the pages.</summary>
public static class AppGlyph
{
    public const string Delete = "\uE74D";
}
