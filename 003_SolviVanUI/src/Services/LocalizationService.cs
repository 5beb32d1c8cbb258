/*
 * Serves localized strings from the packaged PRI resources under the SolviVan.UI subtree and
 * switches between English and Arabic. The constructor reads the saved language setting,
 * defaulting to the current UI culture, reduces it to "en" or "ar", and applies it as the process
 * UI culture. Resources load lazily on the first lookup. SetLanguage stores the new code and
 * clears the resource context so that the next lookup rebuilds it with the new Language qualifier.
 * It also persists the choice and raises change events so that indexer bindings refresh.
 */
using System.ComponentModel;
using System.Globalization;
using Microsoft.Windows.ApplicationModel.Resources;
using SolviVan.UI.Models;

namespace SolviVan.UI.Services;

/// <summary>
/// Reads localized app strings from the packaged PRI resources and caches the preferred language.
/// </summary>
public sealed class LocalizationService : ILocalizationService, INotifyPropertyChanged
{
    private const string RequestedLanguageSettingKey = "RequestedLanguage";
    private const string ResourceRootName = "SolviVan.UI";

    private readonly ISettingsService _settings;
    private readonly IReadOnlyList<LanguageOption> _languages =
        new LanguageOption[]
        {
            new LanguageOption("en", "English"),
            new LanguageOption("ar", "العربية"),
        };

    private ResourceManager? _resourceManager;
    private ResourceMap? _resourceMap;
    private ResourceContext? _resourceContext;
    private string _currentLanguageCode;

    public LocalizationService(ISettingsService settings)
    {
        _settings = settings;
        // Any code starting with "ar", such as "ar-SA", becomes "ar". Everything else, including
        // "fr-FR", becomes "en".
        _currentLanguageCode = NormalizeLanguageCode(
            settings.GetValue(
                RequestedLanguageSettingKey,
                CultureInfo.CurrentUICulture.Name
            )
        );
        ApplyCulture(_currentLanguageCode);
    }

    public event PropertyChangedEventHandler? PropertyChanged;
    public event EventHandler? LanguageChanged;

    public IReadOnlyList<LanguageOption> SupportedLanguages => _languages;

    public string CurrentLanguageCode => _currentLanguageCode;

    public string this[string key] => GetString(key) ?? string.Empty;

    public string? GetString(string key, string? fallback = null)
    {
        if (string.IsNullOrWhiteSpace(key))
        {
            return fallback ?? string.Empty;
        }

        try
        {
            EnsureResources();

            // Lookup tries the key as given, then with dots replaced by underscores, then by
            // slashes. For example, "Home.Title" is also tried as "Home_Title" and "Home/Title".
            var candidate = _resourceMap!.TryGetValue(key, _resourceContext!);
            candidate ??= key.Contains('.')
                ? _resourceMap.TryGetValue(key.Replace('.', '_'), _resourceContext)
                : null;
            candidate ??= key.Contains('.')
                ? _resourceMap.TryGetValue(key.Replace('.', '/'), _resourceContext)
                : null;

            var value = candidate?.ValueAsString;
            // A blank or missing value yields the fallback, or else the key itself, so the UI
            // shows the key instead of empty text.
            return string.IsNullOrWhiteSpace(value) ? fallback ?? key : value;
        }
        catch
        {
            // A resource failure falls back the same way as a missing value.
            return fallback ?? key;
        }
    }

    public string Format(string key, params object?[] arguments) =>
        string.Format(CultureInfo.CurrentUICulture, GetString(key) ?? string.Empty, arguments);

    public bool SetLanguage(string languageCode)
    {
        var normalized = NormalizeLanguageCode(languageCode);
        // A call with the language already in use returns false without touching settings or
        // raising events.
        if (SupportedLanguages.All(language => language.Code != normalized)
            || string.Equals(CurrentLanguageCode, normalized, StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }

        _currentLanguageCode = normalized;
        ApplyCulture(normalized);
        // Clearing the context makes EnsureResources create a new one with the new Language
        // qualifier on the next lookup.
        _resourceContext = null;
        _settings.SetValue(RequestedLanguageSettingKey, normalized);
        // "Item[]" tells bindings that every indexer value changed, so they all re-query.
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item[]"));
        LanguageChanged?.Invoke(this, EventArgs.Empty);
        return true;
    }

    private static void ApplyCulture(string languageCode)
    {
        var culture = CultureInfo.GetCultureInfo(languageCode);
        CultureInfo.CurrentUICulture = culture;
        CultureInfo.DefaultThreadCurrentUICulture = culture;
    }

    private static string NormalizeLanguageCode(string languageCode) =>
        languageCode.StartsWith("ar", StringComparison.OrdinalIgnoreCase)
            ? "ar"
            : "en";

    private void EnsureResources()
    {
        _resourceManager ??= new ResourceManager();
        _resourceMap ??= _resourceManager.MainResourceMap.GetSubtree(ResourceRootName);

        if (_resourceContext == null)
        {
            _resourceContext = _resourceManager.CreateResourceContext();
            _resourceContext.QualifierValues["Language"] = _currentLanguageCode;
        }
    }
}
