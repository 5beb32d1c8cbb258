/*
 * Models one cleanup category read from JSON, holding observable child items and a three-state
 * selection that is derived from them. Selection flows both ways. Setting IsSelected to true or
 * false pushes that value to every item through SetAllItemsSelection. A change to an item's
 * IsSelected re-runs UpdateSelectionFromChildren, which sets the category to true, false or null.
 * Two private flags stop these two paths from triggering each other, and the Items setter, the
 * collection-changed handler and HookItemEvents keep each item subscribed once.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text.Json.Serialization;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SolviVan.UI.Services;

namespace SolviVan.UI.Native.Models;

/// <summary>
/// A category containing clean items.
/// </summary>
public partial class CleanCategory : ObservableObject
{
    /// <summary>
    /// Set while the category writes to its items, so OnItemPropertyChanged ignores the resulting
    /// item changes instead of recomputing the category state once per item.
    /// </summary>
    private bool _isUpdatingFromParent;
    /// <summary>
    /// Set while the category writes its own IsSelected from code, so the IsSelected setter does
    /// not push that value back down to the items.
    /// </summary>
    private bool _isUpdatingChildren;

    public CleanCategory()
    {
        // Only the collection created by the field initializer is wired here; any replacement
        // collection is wired in the Items setter.
        Items.CollectionChanged += OnItemsCollectionChanged;
    }

    [JsonPropertyName("id")]
    public string Id { get; set; } = string.Empty;

    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;

    [JsonPropertyName("name_key")]
    public string NameKey { get; set; } = string.Empty;

    [JsonPropertyName("description")]
    public string Description { get; set; } = string.Empty;

    [JsonPropertyName("description_key")]
    public string DescriptionKey { get; set; } = string.Empty;

    [JsonPropertyName("icon_glyph")]
    public string IconGlyph { get; set; } = "\uE770";

    private ObservableCollection<CleanItem> _items = [];
    [JsonPropertyName("items")]
    public ObservableCollection<CleanItem> Items
    {
        get => _items;
        set
        {
            // Unsubscribe from old collection
            if (_items != null)
            {
                _items.CollectionChanged -= OnItemsCollectionChanged;
                foreach (var item in _items)
                    item.PropertyChanged -= OnItemPropertyChanged;
            }
            // A null assignment becomes an empty collection, so Items is never null, and
            // UpdateSelectionFromChildren then sets the category to false.
            _items = value ?? [];
            _items.CollectionChanged += OnItemsCollectionChanged;
            foreach (var item in _items)
            {
                // Removing before adding keeps each item hooked once, even if it was already
                // subscribed.
                item.PropertyChanged -= OnItemPropertyChanged;
                item.PropertyChanged += OnItemPropertyChanged;
            }
            UpdateSelectionFromChildren();
            OnPropertyChanged(nameof(Items));
        }
    }

    private void OnItemsCollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        // OldItems and NewItems are each null when the change removed or added nothing, hence the
        // separate checks.
        if (e.OldItems != null)
        {
            foreach (CleanItem item in e.OldItems)
                item.PropertyChanged -= OnItemPropertyChanged;
        }

        if (e.NewItems != null)
        {
            foreach (CleanItem item in e.NewItems)
            {
                item.PropertyChanged -= OnItemPropertyChanged;
                item.PropertyChanged += OnItemPropertyChanged;
            }
        }

        UpdateSelectionFromChildren();
    }

    private void OnItemPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Only selection changes matter here. Changes caused by SetAllItemsSelection are skipped
        // because the category state is already known.
        if (e.PropertyName == nameof(CleanItem.IsSelected) && !_isUpdatingFromParent)
        {
            UpdateSelectionFromChildren();
        }
    }

    [JsonPropertyName("total_size_bytes")]
    public ulong TotalSizeBytes
    {
        get;
        set
        {
            // Also raises FormattedTotalSize, since that text is recomputed from this value on
            // every read.
            if (field != value)
            {
                field = value;
                OnPropertyChanged(nameof(TotalSizeBytes));
                OnPropertyChanged(nameof(FormattedTotalSize));
            }
        }
    }

    [JsonPropertyName("total_file_count")]
    public int TotalFileCount
    {
        get;
        set
        {
            if (field != value)
            {
                field = value;
                OnPropertyChanged(nameof(TotalFileCount));
            }
        }
    }

    /// <summary>
    /// Starts true and is only recomputed once Items is assigned or changed, or HookItemEvents
    /// runs.
    /// </summary>
    private bool? _isSelected = true;
    [JsonIgnore]
    public bool? IsSelected
    {
        get => _isSelected;
        set
        {
            if (_isSelected == value) return;
            _isSelected = value;
            OnPropertyChanged(nameof(IsSelected));

            // When the user toggles the category checkbox explicitly, push the state to all children
            if (!_isUpdatingChildren && value.HasValue)
            {
                SetAllItemsSelection(value.Value);
            }
        }
    }

    public void SetAllItemsSelection(bool isSelected)
    {
        _isUpdatingFromParent = true;
        _isUpdatingChildren = true;
        try
        {
            // Because _isUpdatingChildren is set, this write does not recurse back into
            // SetAllItemsSelection.
            IsSelected = isSelected;
            foreach (var item in Items)
            {
                item.IsSelected = isSelected;
            }
        }
        finally
        {
            // Both flags are cleared even if an item setter throws; otherwise later child toggles
            // would be ignored.
            _isUpdatingFromParent = false;
            _isUpdatingChildren = false;
        }
    }

    [RelayCommand]
    public void ToggleSelection()
    {
        // Null and false both map to true, and true maps to false, so a partially selected
        // category becomes fully selected.
        var newState = !(IsSelected == true);
        SetAllItemsSelection(newState);
    }

    public void UpdateSelectionFromChildren()
    {
        // An empty category reports unselected rather than keeping the true default.
        if (Items.Count == 0)
        {
            if (IsSelected != false)
            {
                _isUpdatingChildren = true;
                try { IsSelected = false; } finally { _isUpdatingChildren = false; }
            }
            return;
        }

        var selectedCount = 0;
        foreach (var item in Items)
        {
            if (item.IsSelected) selectedCount++;
        }

        // For example, 0 of 5 items selected gives false, 5 of 5 gives true, and 2 of 5 gives
        // null.
        bool? newState = selectedCount switch
        {
            0 => false,
            _ when selectedCount == Items.Count => true,
            _ => null
        };

        if (IsSelected != newState)
        {
            _isUpdatingChildren = true;
            try { IsSelected = newState; } finally { _isUpdatingChildren = false; }
        }
    }

    /// <summary>
    /// Subscribes to each item's PropertyChanged so future toggles propagate to the
    /// indeterminate / partially-selected state.
    /// </summary>
    public void HookItemEvents()
    {
        foreach (var item in Items)
        {
            item.PropertyChanged -= OnItemPropertyChanged; // avoid double-subscribe
            item.PropertyChanged += OnItemPropertyChanged;
        }
        UpdateSelectionFromChildren();
    }

    [ObservableProperty]
    public partial bool IsExpanded { get; set; }

    [ObservableProperty]
    public partial bool HasBeenExpanded { get; set; }

    [JsonIgnore]
    public string ChevronGlyph => IsExpanded ? "\uE70E" : "\uE70D";

    partial void OnIsExpandedChanged(bool value)
    {
        // HasBeenExpanded latches on the first expansion and is never cleared in this class.
        if (value && !HasBeenExpanded)
        {
            HasBeenExpanded = true;
        }
        // ChevronGlyph is computed from IsExpanded, so bindings need this explicit notification.
        OnPropertyChanged(nameof(ChevronGlyph));
    }

    [RelayCommand]
    public void ToggleExpand() => IsExpanded = !IsExpanded;

    public string FormattedTotalSize { get => FormatBytes(TotalSizeBytes); }

    public void Localize(ILocalizationService localization)
    {
        // A blank key leaves the JSON-supplied Name or Description in place.
        if (!string.IsNullOrWhiteSpace(NameKey))
            Name = localization.GetString(NameKey);
        if (!string.IsNullOrWhiteSpace(DescriptionKey))
            Description = localization.GetString(DescriptionKey);

        foreach (var item in Items)
            item.Localize(localization);

        // Name and Description are plain auto-properties, so these notifications are how bindings
        // see the new text.
        OnPropertyChanged(nameof(Name));
        OnPropertyChanged(nameof(Description));
    }

    private static string FormatBytes(ulong bytes)
    {
        // Thresholds are binary, so 1 GB is 1,073,741,824 bytes. For example, 1,572,864 bytes
        // gives 1.5 MB and 512 bytes gives 0.5 KB, formatted with the current culture.
        if (bytes == 0) return "0 KB";
        if (bytes >= 1_073_741_824) return $"{bytes / 1_073_741_824.0:F2} GB";
        if (bytes >= 1_048_576) return $"{bytes / 1_048_576.0:F1} MB";
        return $"{bytes / 1024.0:F1} KB";
    }
}
