using System.ComponentModel;
using SolviVan.UI.Services;

namespace SolviVan.UI.Utils;

/// <summary>
/// App-wide XAML resource ("Loc") for binding localized text by key, e.g. {Binding [Key], Source=...};
/// it raises a change for every key when the language switches.
/// </summary>
public sealed class LocalizationBindingSource : INotifyPropertyChanged
{
    private ILocalizationService? _localization;

    public event PropertyChangedEventHandler? PropertyChanged;

    public string this[string key] => Localization?.GetString(key) ?? key;

    private ILocalizationService? Localization
    {
        get
        {
            if (_localization is null && GalveVo.App.GetService<ILocalizationService>() is { } service)
            {
                _localization = service;
                service.LanguageChanged += (_, _) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item[]"));
            }
            return _localization;
        }
    }
}
