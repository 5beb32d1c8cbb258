/*
 * Observable view of one DNS profile summary: UpdateFrom copies each field, and DisplayText,
 * IsShared and RoleBadgeText are recomputed whenever they are read.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SolviVan.UI.Native.Models;

namespace SolviVan.UI.Models;

public partial class DnsProfileItemModel : ObservableObject
{
    [ObservableProperty]
    private string id = string.Empty;

    [ObservableProperty]
    private string name = string.Empty;

    [ObservableProperty]
    private bool isOwner = true;

    [ObservableProperty]
    private string? sharedRole;

    [ObservableProperty]
    private bool isPro;

    [ObservableProperty]
    private bool isUltralow;

    /// <summary>
    /// Example: Name "Home" with Id "abc" gives "Home (abc)"; a blank or whitespace-only Name gives
    /// just "abc".
    /// </summary>
    public string DisplayText =>
        string.IsNullOrWhiteSpace(Name) ? Id : $"{Name} ({Id})";

    public bool IsShared => !IsOwner;

    public string RoleBadgeText =>
        string.IsNullOrWhiteSpace(SharedRole) ? "Shared" : $"Shared ({SharedRole})";

    public void UpdateFrom(DnsProfileSummary summary)
    {
        Id = summary.Id;
        Name = summary.Name;
        IsOwner = summary.IsOwner;
        SharedRole = summary.SharedRole;
        IsPro = summary.IsPro;
        IsUltralow = summary.IsUltralow;
        // These three properties are computed, not stored, so the generated setters never announce
        // them; raising them here makes bound views re-read them after an update.
        OnPropertyChanged(nameof(IsShared));
        OnPropertyChanged(nameof(RoleBadgeText));
        OnPropertyChanged(nameof(DisplayText));
    }
}
