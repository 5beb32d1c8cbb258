/*
 * Category entry with a plain Value key and observable Content text; ToString returns Content, so
 * text-based displays show the Content.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace SolviVan.UI.Models;

public sealed partial class CategoryItem : ObservableObject
{
    public CategoryItem()
    {
    }

    public CategoryItem(string value, string content)
    {
        Value = value;
        Content = content;
    }

    public string Value { get; set; } = string.Empty;

    [ObservableProperty]
    private string content = string.Empty;

    public override string ToString() => Content;
}
