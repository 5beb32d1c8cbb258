/*
 * Holds the bindable state of one choice in a selection control. The CommunityToolkit.Mvvm source
 * generator implements each partial property marked ObservableProperty and raises change
 * notifications, so bindings refresh whenever any value changes.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace SolviVan.UI.Models
{
    /// <summary>
    /// Represents a single item in a selection control.
    /// </summary>
    public partial class SegmentedItem : ObservableObject
    {
        [ObservableProperty] public partial object Value { get; set; }
        [ObservableProperty] public partial string? Label { get; set; }
        [ObservableProperty] public partial string? LabelKey { get; set; }
        [ObservableProperty] public partial string? IconGlyph { get; set; }
        [ObservableProperty] public partial double? IconSize { get; set; }
        [ObservableProperty] public partial double? IconWidth { get; set; }
        [ObservableProperty] public partial double? IconHeight { get; set; }
        /// <summary>
        /// New items start with the Pulse animation type until a caller sets another.
        /// </summary>
        [ObservableProperty] public partial IconAnimationType IconAnimationType { get; set; } = IconAnimationType.Pulse;
        [ObservableProperty] public partial string? ToolTip { get; set; }
        [ObservableProperty] public partial string? ToolTipKey { get; set; }
        [ObservableProperty] public partial object? Tag { get; set; }
        /// <summary>
        /// Items start enabled and unselected, since IsSelected keeps the bool default of false.
        /// </summary>
        [ObservableProperty] public partial bool IsEnabled { get; set; } = true;
        [ObservableProperty] public partial bool IsSelected { get; set; }
    }
}
