namespace SolviVan.UI.Services;

/// <summary>Segoe Fluent Icons glyphs of the optimizer page's tabs and dialogs.</summary>
public static class AppIcons
{
    public const string AutoFixHigh = "\uE9E9";
    public const string BuildSettings = "\uE90F";
    public const string Bolt = "\uE945";
    public const string Warning = "\uE7BA";
    public const string Shield = "\uEA18";
}

/// <summary>Segoe Fluent Icons glyphs of the shared dialogs.</summary>
public static class SegoeFluentIcons
{
    public const string Admin = "\uE7EF";
    public const string Broom = "\uEA99";
    public const string Cancel = "\uE711";
    public const string CheckMark = "\uE73E";
    public const string ChevronUp = "\uE70E";
    public const string ExclamationTriangle = "\uE7BA";
    public const string Info = "\uE946";
    public const string Key = "\uE8D7";
    public const string Sparkle = "\uE734";
}
