using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Media.Imaging;

namespace SolviVan.UI.Converters;

public sealed class StringToImageSourceConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, string language)
    {
        // Only absolute URIs are loaded, so relative paths, blank strings and non-string values
        // all return null.
        if (value is string path &&
            !string.IsNullOrWhiteSpace(path))
        {
            // Validate that the string represents a valid URI for image loading
            if (Uri.TryCreate(path, UriKind.Absolute, out var uri))
            {
                // Only errors from constructing the BitmapImage are caught here; download or
                // decode failures surface later on the image itself.
                try
                {
                    // Decoding at 64x64 keeps thumbnail memory small; an image shown larger will
                    // look blurry.
                    return new BitmapImage(uri)
                    {
                        DecodePixelWidth = 64,
                        DecodePixelHeight = 64
                    };
                }
                catch
                {
                    // If BitmapImage creation fails, return null to hide the Image element
                    return null!;
                }
            }
        }

        // Return null when no valid image path is provided, allowing DataTemplate bindings
        // to gracefully hide Image elements without showing placeholder content
        return null!;
    }

    /// <summary>
    /// One-way only; a TwoWay binding would throw.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, string language)
    {
        throw new NotImplementedException();
    }
}
