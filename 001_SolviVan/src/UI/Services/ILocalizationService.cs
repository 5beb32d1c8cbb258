/*
 * Sets out the contract for looking up UI strings by key in the current language and for switching
 * languages. Changes are announced through LanguageChanged and INotifyPropertyChanged.
 */
using System.Collections.Generic;
using System.ComponentModel;
using SolviVan.UI.Models;

namespace SolviVan.UI.Services;

public interface ILocalizationService : INotifyPropertyChanged
{
    event System.EventHandler LanguageChanged;
    IReadOnlyList<LanguageOption> SupportedLanguages { get; }
    string CurrentLanguageCode { get; }
    string this[string key] { get; }
    string GetString(string key, string? fallback = null);
    string Format(string key, params object[] arguments);
    bool SetLanguage(string languageCode);
}
