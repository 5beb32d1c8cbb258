using Microsoft.UI.Xaml.Data;

namespace SolviVan.UI.Converters;

/// <summary>
/// Converts a percentage value (0-100) to a height value based on a container height.
/// Usage: {Binding Percent, Converter={StaticResource PercentToHeightConverter}, ConverterParameter=40}
/// </summary>
public sealed class PercentToHeightConverter : IValueConverter
{
    /// <summary>
    /// With the default 40px container, 50 gives 20, 150 clamps to 40, and 2 gives 0.8, which is
    /// raised to 3 so small non-zero values stay visible.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, string language)
    {
        // Get the container height from parameter (default to 40px)
        var containerHeight = 40.0;
        // Parsing uses the current culture, so a decimal parameter such as "40.5" may fail to
        // parse in some locales and fall back to 40.
        if (parameter is string paramStr && double.TryParse(paramStr, out var h))
            containerHeight = h;

        // Get the percent value
        double percent = 0;
        // Unrecognized or unparsable values leave percent at 0, which yields a height of 0.
        if (value is float f) percent = f;
        else if (value is double d) percent = d;
        else if (value is int i) percent = i;
        else if (value != null && double.TryParse(value.ToString(), out var parsed))
            percent = parsed;

        // Clamp percent to 0-100
        percent = Math.Clamp(percent, 0, 100);

        // Convert percent to pixel height
        var height = (percent / 100.0) * containerHeight;

        // Ensure minimum 3px visibility for non-zero values
        if (percent > 0 && height < 3)
            height = 3;

        // Ensure we don't exceed container height
        return Math.Min(height, containerHeight);
    }

    /// <summary>
    /// One-way only; a TwoWay binding would throw here.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, string language)
    {
        throw new NotImplementedException();
    }
}
