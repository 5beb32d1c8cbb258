/*
 * Holds a category code fixed at construction, with an observable display name that raises change
 * notifications when replaced.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace SolviVan.UI.Models;

public sealed partial class CategoryOption : ObservableObject
{
    private readonly string code;

    public CategoryOption(string code, string displayName)
    {
        this.code = code;
        DisplayName = displayName;
    }

    public string Code => code;

    [ObservableProperty]
    private string displayName;
}
