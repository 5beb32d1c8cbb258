/*
 * Language choice pairing a code with its display name, compared by value.
 */
namespace SolviVan.UI.Models;

public sealed record LanguageOption(string Code, string DisplayName);
