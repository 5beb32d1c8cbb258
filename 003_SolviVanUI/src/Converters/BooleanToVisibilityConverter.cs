/*
 * Maps bool values to Visibility for XAML bindings and back, and an "invert" converter parameter,
 * in any letter case, flips the result in both directions. Two static helpers give the same
 * mapping for code-behind.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Data;

namespace SolviVan.UI.Converters;

public sealed class BooleanToVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, string language)
    {
        // Input that is not a bool, including null, counts as false, so it yields Collapsed, or
        // Visible when inverted.
        var visible = value is bool b && b;
        if (string.Equals(parameter as string, "invert", StringComparison.OrdinalIgnoreCase))
            visible = !visible;
        return visible ? Visibility.Visible : Visibility.Collapsed;
    }

    public object ConvertBack(object value, Type targetType, object parameter, string language)
    {
        var isVis = value is Visibility v && v == Visibility.Visible;
        return string.Equals(parameter as string, "invert", StringComparison.OrdinalIgnoreCase) ? !isVis : isVis;
    }

    public static Visibility VisibleIf(bool condition) => condition ? Visibility.Visible : Visibility.Collapsed;
    public static Visibility CollapsedIf(bool condition) => condition ? Visibility.Collapsed : Visibility.Visible;
}
