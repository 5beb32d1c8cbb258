/*
 * Pairs a fixed appearance mode with display text that can change; DisplayName and Description
 * raise change notifications through generated properties, while Mode is set once.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace SolviVan.UI.Models;

public sealed partial class AppearanceOption : ObservableObject
{
    private readonly AppAppearanceMode mode;

    public AppearanceOption(AppAppearanceMode mode, string displayName, string description)
    {
        this.mode = mode;
        DisplayName = displayName;
        Description = description;
    }

    public AppAppearanceMode Mode => mode;

    [ObservableProperty]
    private string displayName;

    [ObservableProperty]
    private string description;
}
