using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Media;
using Windows.UI;

namespace SolviVan.UI.Converters;

/// <summary>
/// Converts semantic color names or boolean values to app Brush objects.
/// Supports both boolean (IsEnabled) and string color names for flexibility.
///
/// Boolean mapping: true = success/green, false = disabled/gray
/// String mapping: "Success"/"Green" = green, "Warning"/"Orange" = orange, "Error"/"Red" = red
/// </summary>
public sealed class SemanticBrushConverter : IValueConverter
{
    // Pre-instantiated brushes prevent repeated allocations during data binding
    private static readonly SolidColorBrush SuccessBrush = new(Color.FromArgb(255, 16, 185, 129));      // Green #10B981
    /// <summary>
    /// These brushes are shared static instances, so changing their Color changes every element
    /// that uses them.
    /// </summary>
    private static readonly SolidColorBrush WarningBrush = new(Color.FromArgb(255, 245, 158, 11));   // Orange #F59E0B
    private static readonly SolidColorBrush ErrorBrush = new(Color.FromArgb(255, 239, 68, 68));      // Red #EF4444
    /// <summary>
    /// "Disabled" and every unknown name use a gray picked by the app theme.
    /// </summary>
    private static readonly SolidColorBrush DefaultLightBrush = new(Color.FromArgb(255, 148, 163, 184)); // Gray #94A3B8
    private static readonly SolidColorBrush DefaultDarkBrush = new(Color.FromArgb(255, 100, 116, 139));  // Gray #64748B

    public object Convert(object value, Type targetType, object parameter, string language)
    {
        // Normalize input to semantic color name
        string colorName;

        if (value is bool boolValue)
        {
            // Booleans map straight to names, so a bool never reaches the string switch below.
            colorName = boolValue ? "Success" : "Disabled";
        }
        else
        {
            // A null value gives a null string and falls through to "Disabled".
            var stringValue = value?.ToString();
            colorName = stringValue switch
            {
                "True" or "Success" or "Green" or "Healthy" => "Success",
                "False" or "Disabled" or "Gray" or "Unknown" => "Disabled",
                "Warning" or "Orange" or "Yellow" => "Warning",
                "Error" or "Red" or "Critical" => "Error",
                _ => "Disabled"
            };
        }

        // Try to find theme-specific resource keys first
        // This allows XAML resources to define semantic colors that work in both light/dark modes

        try
        {
            // Any exception during resource lookup is swallowed and the static brushes below are
            // used instead.
            if (global::Microsoft.UI.Xaml.Application.Current is { Resources: { } resources } app)
            {
                // Only the app-level RequestedTheme is read, so a page or element with its own
                // RequestedTheme still gets the app theme's brush.
                var resourceKey = app.RequestedTheme == global::Microsoft.UI.Xaml.ApplicationTheme.Dark
                    ? "SemanticBackgroundDark"
                    : "SemanticBackgroundLight";

                // Check theme dictionary first (newer WinUI pattern)
                if (resources.ThemeDictionaries.TryGetValue(resourceKey, out var themeDictValue) &&
                    themeDictValue is ResourceDictionary themeDict &&
                    themeDict.TryGetValue(colorName, out var themedResource) &&
                    themedResource is Brush themedBrush)
                {
                    // Lookup order is the current theme's dictionary, then root resources, then
                    // any theme dictionary, and finally the static brushes.
                    return themedBrush;
                }

                // Check root resources (backward compatibility)
                if (resources.TryGetValue(colorName, out var rootResource) &&
                    rootResource is Brush rootBrush)
                {
                    return rootBrush;
                }

                // Check all theme dictionaries for semantic color fallback
                foreach (var fallbackDictValue in resources.ThemeDictionaries.Values)
                {
                    // This pass may return a brush from the other theme's dictionary when the
                    // current one lacks the key.
                    if (fallbackDictValue is ResourceDictionary themeDict2 &&
                        themeDict2.TryGetValue(colorName, out var fallbackThemedResource) &&
                        fallbackThemedResource is Brush fallbackThemedBrush)
                    {
                        return fallbackThemedBrush;
                    }
                }
            }
        }
        catch
        {
            // Fallback to pre-instantiated brushes if theme lookup fails
        }

        // Return pre-instantiated brush based on color name (no new allocations)
        return colorName switch
        {
            "Success" => SuccessBrush,
            "Warning" => WarningBrush,
            "Error" => ErrorBrush,
            _ => Application.Current?.RequestedTheme == ApplicationTheme.Dark
                ? DefaultDarkBrush
                : DefaultLightBrush
        };
    }

    public object ConvertBack(object value, Type targetType, object parameter, string language)
    {
        // One-way only; a TwoWay binding would throw.
        throw new NotSupportedException();
    }
}
