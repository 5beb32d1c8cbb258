/*
 * Turns an ItemsSource of SegmentedItem objects into a row of buttons inside ItemsPanel and slides
 * a pill element under the selected one. RebuildItems builds one button per item through
 * CreateItemButton and stores the parts in _itemElements, whose order matches the buttons and the
 * selection index. SelectedIndex and SelectedItem are kept in step by the two UpdateSelection
 * overloads, and _isUpdating stops each write from re-entering the other property's callback; both
 * overloads then recolor the items, move the pill and raise SelectionChanged. Labels and tooltips
 * come from inline text or localization keys, and they are resolved again when an item or the
 * language changes, followed by a relayout and a pill reposition without animation.
 */
using Microsoft.UI;
using Microsoft.UI.Text;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.AnimatedVisuals;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Animation;
using SolviVan.UI.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;


using Windows.UI;

namespace SolviVan.UI.Controls;

public sealed partial class SlidingCapsuleSwitch
{
    /// <summary>
    /// Set around writes of SelectedIndex and SelectedItem made by this code itself, so the
    /// matching change callbacks skip their work and the two properties do not keep updating each
    /// other in a loop.
    /// </summary>
    private bool _isUpdating = false;
    /// <summary>
    /// True only while a button's Click handler runs, so SelectionChangedCommand executes for user
    /// clicks; a selection set from code or through a binding raises only the SelectionChanged
    /// event.
    /// </summary>
    private bool _triggerCommand = false;

    /// <summary>
    /// Stays null when the service lookup in the constructor fails; every use checks for null, and
    /// label and tooltip resolution then fall back to the raw key text.
    /// </summary>
    private readonly SolviVan.UI.Services.ILocalizationService? _localization;

    /// <summary>
    /// The UI parts built for one item. Icon is the FontIcon made from IconGlyph, and IconScale and
    /// IconRotate are the transforms grouped on it, so all three are null for an item without a
    /// glyph. Label is added and removed as the resolved text appears or goes empty.
    /// </summary>
    private sealed class ItemUIElements
    {
        public SegmentedItem Item { get; init; } = null!;
        public Button Button { get; init; } = null!;
        public FrameworkElement? Icon { get; set; }
        public AnimatedIcon? AnimatedIcon { get; set; }
        public TextBlock? Label { get; set; }
        public ScaleTransform? IconScale { get; set; }
        public RotateTransform? IconRotate { get; set; }
    }

    /// <summary>
    /// One entry per SegmentedItem in ItemsSource, in the same order as the buttons in ItemsPanel,
    /// so a position in this list is a selection index.
    /// </summary>
    private readonly List<ItemUIElements> _itemElements = [];

    // ──────────────────────────────────────────
    // Property changed callbacks
    // ──────────────────────────────────────────

    private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var ctrl = d as SlidingCapsuleSwitch;
        if (ctrl is { })
        {
            // Unsubscribe from old ObservableCollection
            if (e.OldValue is INotifyCollectionChanged oldCollection)
            {
                // Detaching the old collection stops it from triggering rebuilds of this control
                // after it has been replaced; a plain IEnumerable without change notification is
                // only read once per rebuild.
                oldCollection.CollectionChanged -= ctrl.OnItemsSourceCollectionChanged;
            }

            // Subscribe to new ObservableCollection (built-in or custom)
            if (e.NewValue is INotifyCollectionChanged newCollection)
            {
                newCollection.CollectionChanged += ctrl.OnItemsSourceCollectionChanged;
            }

            // Runs for every new value, including null, which leaves the control with no buttons.
            ctrl.RebuildItems();
        }
    }

    private void OnItemsSourceCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // Any add, remove, move, replace or reset rebuilds every button rather than patching the
        // one that changed.
        RebuildItems();
    }

    private static void OnSelectedIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var ctrl = d as SlidingCapsuleSwitch;
        // Ignored while _isUpdating is set, because RebuildItems and UpdateSelection write
        // SelectedIndex themselves. A change made before the control is loaded is applied without
        // animation.
        if (ctrl is { } && !ctrl._isUpdating)
        {
            ctrl.UpdateSelection((int)e.NewValue, ctrl.IsLoaded);
        }
    }

    private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var ctrl = d as SlidingCapsuleSwitch;
        if (ctrl is { } && !ctrl._isUpdating)
        {
            // The new value may be a SegmentedItem or one of the items' Value objects; the object
            // overload of UpdateSelection matches either.
            ctrl.UpdateSelection(e.NewValue, ctrl.IsLoaded);
        }
    }

    private static void OnCornerRadiusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var ctrl = d as SlidingCapsuleSwitch;
        if (ctrl is { })
        {
            // Buttons and the pill share one radius; ApplyItemLayout reapplies the same value on
            // every layout pass.
            var newRadius = (CornerRadius)e.NewValue;

            // Update all button corner radii
            foreach (var ui in ctrl._itemElements)
            {
                ui.Button.CornerRadius = newRadius;
            }

            // Update pill corner radius
            if (ctrl.PART_Pill is { })
            {
                ctrl.PART_Pill.CornerRadius = newRadius;
            }
        }
    }

    /// <summary>
    /// Registered for ItemWidth, ItemHeight and ItemSpacing. Button widths may change, so the pill
    /// is measured again and snapped without animation.
    /// </summary>
    private static void OnItemLayoutChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var ctrl = d as SlidingCapsuleSwitch;
        if (ctrl is { })
        {
            // Layout changed requires re-applying sizes and repositioning the pill
            ctrl.ApplyItemLayout();
            ctrl.UpdatePill(false);
        }
    }

    #region Localization

    /// <summary>
    /// Returns the localized label string for an item, or null if no key/label is set.
    /// Resolution order: Label (inline) → LabelKey (localization lookup) → null
    /// </summary>
    private string? ResolveLabel(SegmentedItem item)
    {
        if (!string.IsNullOrEmpty(item.Label))
        {
            return item.Label;
        }

        if (!string.IsNullOrEmpty(item.LabelKey))
        {
            // A lookup result is used only when it is non-empty; otherwise the key text itself is
            // shown, so an item with LabelKey "Home" and no matching string reads "Home".
            if (_localization is { })
            {
                var resolved = _localization.GetString(item.LabelKey);
                if (!string.IsNullOrEmpty(resolved))
                {
                    return resolved;
                }
            }
            return item.LabelKey; // Fallback to key string itself
        }

        // An item with neither Label nor LabelKey gets no label, which leaves its button
        // icon-only.
        return null;
    }

    /// <summary>
    /// Resolves the tooltip string for an item.
    /// </summary>
    private string? ResolveToolTip(SegmentedItem item)
    {
        if (!string.IsNullOrEmpty(item.ToolTip))
        {
            return item.ToolTip;
        }

        // Same order as ResolveLabel: inline ToolTip, then the localized ToolTipKey, then the key
        // text itself, then null.
        if (!string.IsNullOrEmpty(item.ToolTipKey))
        {
            if (_localization is { })
            {
                var resolved = _localization.GetString(item.ToolTipKey);
                if (!string.IsNullOrEmpty(resolved))
                {
                    return resolved;
                }
            }
            return item.ToolTipKey;
        }

        return null;
    }

    /// <summary>
    /// Handles language change from ILocalizationService by refreshing all labels and tooltips.
    /// </summary>
    private void OnLocalizationChanged(object? sender, EventArgs e)
    {
        // Subscribed in OnLoaded and removed in OnUnloaded, so it only runs while the control is
        // in the visual tree.
        RefreshLocalizedStrings();
    }

    /// <summary>
    /// Updates all button labels and tooltips with fresh localized strings.
    /// </summary>
    private void RefreshLocalizedStrings()
    {
        foreach (var ui in _itemElements)
        {
            // Labels and tooltips are both resolved again for each item, since either one may come
            // from a localization key.
            var resolvedLabel = ResolveLabel(ui.Item);
            var resolvedToolTip = ResolveToolTip(ui.Item);

            // Update tooltip
            if (!string.IsNullOrEmpty(resolvedToolTip))
            {
                ToolTipService.SetToolTip(ui.Button, resolvedToolTip);
            }
            else
            {
                // Clearing the property removes the tooltip entirely instead of leaving an empty
                // one.
                ui.Button.ClearValue(ToolTipService.ToolTipProperty);
            }

            // Update label text
            if (!string.IsNullOrEmpty(resolvedLabel))
            {
                UpdateButtonLabel(ui, resolvedLabel);
            }
            else if (ui.Label != null)
            {
                // Remove existing label
                ui.Label = null;
                // The icon leaves the old StackPanel first, because an element can have only one
                // parent; with no icon the button is left empty.
                (ui.Button.Content as Panel)?.Children.Remove(ui.Icon);
                ui.Button.Content = ui.Icon; // Revert to icon-only
            }
        }

        // Recalculate widths with new text
        ApplyItemLayout();
        // Both the width and the X offset of the pill follow the selected button, whose size may
        // have changed with its text, so it is repositioned without animation.
        UpdatePill(false);
    }

    /// <summary>
    /// Updates or rebuilds the button content to show/update its text label.
    /// </summary>
    private void UpdateButtonLabel(ItemUIElements ui, string labelText)
    {
        // An existing TextBlock already sits in the content, either alone or in the StackPanel, so
        // only its text changes.
        if (ui.Label != null)
        {
            // Just update existing TextBlock
            ui.Label.Text = labelText;
            return;
        }

        // Need to add a TextBlock label to the button
        ui.Label = new TextBlock
        {
            Text = labelText,
            FontSize = 13,
            VerticalAlignment = VerticalAlignment.Center,
        };

        // If we have both icon and text, use a horizontal stack panel
        if (ui.Icon is not null)
        {
            // Same arrangement CreateItemButton uses for icon plus text: horizontal, a 6 pixel
            // gap, centered both ways.
            var stackPanel = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Spacing = 6,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
            };
            // The icon is the button's direct content here; it is detached before it joins the
            // panel, because an element can have only one parent.
            ui.Button.Content = null;
            stackPanel.Children.Add(ui.Icon);
            stackPanel.Children.Add(ui.Label);
            ui.Button.Content = stackPanel;
        }
        else
        {
            // With no icon the TextBlock becomes the whole content of the button.
            ui.Button.Content = ui.Label;
        }
    }

    /// <summary>
    /// Handles PropertyChanged from individual SegmentedItem instances.
    /// </summary>
    private void OnItemPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (sender is not SegmentedItem item)
        {
            return;
        }

        // Find the corresponding button element
        var ui = _itemElements.Find(x => x.Item == item);
        // Items are matched by reference, so an item that is not in the current _itemElements is
        // ignored.
        if (ui == null)
        {
            return;
        }

        // A label change may add or remove the TextBlock and changes the button's width in label
        // mode, so layout and the pill are refreshed afterwards.
        if (e.PropertyName == nameof(SegmentedItem.Label) || e.PropertyName == nameof(SegmentedItem.LabelKey))
        {
            var resolvedLabel = ResolveLabel(item);
            if (!string.IsNullOrEmpty(resolvedLabel))
            {
                UpdateButtonLabel(ui, resolvedLabel);
            }
            else if (ui.Label != null)
            {
                ui.Label = null;
                (ui.Button.Content as Panel)?.Children.Remove(ui.Icon);
                ui.Button.Content = ui.Icon;
            }
            ApplyItemLayout();
            UpdatePill(false);
        }
        else if (e.PropertyName == nameof(SegmentedItem.ToolTip) || e.PropertyName == nameof(SegmentedItem.ToolTipKey))
        {
            // A tooltip change does not affect size, so no relayout follows.
            var resolvedToolTip = ResolveToolTip(item);
            if (!string.IsNullOrEmpty(resolvedToolTip))
            {
                ToolTipService.SetToolTip(ui.Button, resolvedToolTip);
            }
            else
            {
                ui.Button.ClearValue(ToolTipService.ToolTipProperty);
            }
        }
        else if (e.PropertyName == nameof(SegmentedItem.IsEnabled))
        {
            // Property names not handled by any branch change nothing.
            ui.Button.IsEnabled = item.IsEnabled;
        }
        else if (e.PropertyName == nameof(SegmentedItem.IconGlyph) ||
                 e.PropertyName == nameof(SegmentedItem.Value) ||
                 e.PropertyName == nameof(SegmentedItem.IconAnimationType))
        {
            // For Icon updates, easier to just trigger a full rebuild to handle type/content generation
            RebuildItems();
        }
    }
    #endregion

    #region Core Logic

    /// <summary>
    /// Rebuilds all button items from the ItemsSource collection.
    /// </summary>
    private void RebuildItems()
    {
        // Unsubscribe from old item property changes
        foreach (var itemUI in _itemElements)
        {
            // Handlers are detached from the old items first, so items that stay alive no longer
            // call into this control; CreateItemButton attaches them again for items still in the
            // source.
            itemUI.Item.PropertyChanged -= OnItemPropertyChanged;
        }

        _itemElements.Clear();
        // Both lists are cleared together so _itemElements and ItemsPanel.Children stay
        // index-aligned.
        ItemsPanel.Children.Clear();

        if (ItemsSource == null)
        {
            // With a null source the control stays empty, and SelectedIndex and SelectedItem keep
            // whatever values they had.
            return;
        }

        // idx counts only SegmentedItem entries, so each button's index matches its position in
        // _itemElements even when the source also holds other objects, which are skipped.
        int idx = 0;
        foreach (var obj in ItemsSource)
        {
            if (obj is SegmentedItem item)
            {
                var ui = CreateItemButton(item, idx);
                _itemElements.Add(ui);
                ItemsPanel.Children.Add(ui.Button);
                idx++;
            }
        }

        // Sync selection
        ApplyItemLayout();
        // A SelectedIndex still in range keeps its position and SelectedItem is pointed at the new
        // item there; otherwise the first item is selected, so an index of 3 after the source
        // shrinks to two items resets to 0. Both writes are guarded, so no SelectionChanged event
        // is raised by a rebuild.
        if (SelectedIndex >= 0 && SelectedIndex < _itemElements.Count)
        {
            _isUpdating = true;
            SelectedItem = _itemElements[SelectedIndex].Item;
            _isUpdating = false;
        }
        else if (_itemElements.Count > 0)
        {
            _isUpdating = true;
            SelectedIndex = 0;
            SelectedItem = _itemElements[0].Item;
            _isUpdating = false;
        }

        // The guarded writes above skipped the callbacks that normally recolor and move the pill,
        // so both are done here without animation.
        UpdateSelectionVisuals(false);
        UpdatePill(false);
    }

    /// <summary>
    /// Builds the button, its optional glyph icon and label, and its click and pointer handlers for
    /// one item. index is captured by the Click handler; it stays correct because any change to the
    /// source rebuilds every button with fresh indices.
    /// </summary>
    private ItemUIElements CreateItemButton(SegmentedItem item, int index)
    {
        var button = new Button
        {
            IsEnabled = item.IsEnabled,
        };

        // Apply the OptimizerNexus transparent button style
        if (Application.Current.Resources.TryGetValue("OptimizerNexusTransparentButton", out var styleObj) && styleObj is Style transparentStyle)
        {
            // If the resource key is missing or does not hold a Style, the button keeps its
            // default style.
            button.Style = transparentStyle;
        }

        button.CornerRadius = ItemCornerRadius;

        // Tooltip
        var toolTipText = ResolveToolTip(item);
        // An empty or missing tooltip leaves the button without one.
        if (!string.IsNullOrEmpty(toolTipText))
        {
            ToolTipService.SetToolTip(button, toolTipText);
        }

        AnimatedIcon? animatedIcon = null;
        FrameworkElement? icon = null;
        // Control-wide icon size: IconWidth if positive, else IconHeight if positive, else 16.
        double iconSize = !double.IsNaN(IconWidth) && IconWidth > 0 ? IconWidth : (!double.IsNaN(IconHeight) && IconHeight > 0 ? IconHeight : 16);
        // The item's own IconHeight, then its IconWidth, override the control-wide size; with none
        // set, the size 16 gives a glyph FontSize of 16 × 0.8 = 12.8 unless the item sets
        // IconSize.
        double iconHeight = item.IconHeight ?? item.IconWidth ?? iconSize;

        // Basic icon generation
        if (!string.IsNullOrEmpty(item.IconGlyph))
        {
            icon = new FontIcon
            {
                Glyph = item.IconGlyph,
                FontSize = item.IconSize ?? (iconHeight * 0.8),
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
            };
        }

        ScaleTransform? scaleTransform = null;
        RotateTransform? rotateTransform = null;

        // Transforms used by hover and selection icon animations
        if (icon is not null)
        {
            // Scale and rotation sit in one group around the icon's center (origin 0.5, 0.5), so
            // hover and selection animations grow and turn the icon in place.
            scaleTransform = new ScaleTransform { ScaleX = 1, ScaleY = 1 };
            rotateTransform = new RotateTransform { Angle = 0 };
            var transformGroup = new TransformGroup();
            transformGroup.Children.Add(scaleTransform);
            transformGroup.Children.Add(rotateTransform);
            icon.RenderTransformOrigin = new Windows.Foundation.Point(0.5, 0.5);
            icon.RenderTransform = transformGroup;
            icon.VerticalAlignment = VerticalAlignment.Center;
        }

        // Layout element for label if available
        TextBlock? label = null;

        var resolvedLabel = ResolveLabel(item);
        if (!string.IsNullOrEmpty(resolvedLabel))
        {
            label = new TextBlock
            {
                Text = resolvedLabel,
                FontSize = 13,
                VerticalAlignment = VerticalAlignment.Center,
            };
        }

        // Combine icon + label
        if (icon is not null && label is not null)
        {
            var stackPanel = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Spacing = 6,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
            };
            stackPanel.Children.Add(icon);
            stackPanel.Children.Add(label);
            // An item with neither a glyph nor a label gets a button with no content.
            button.Content = stackPanel;
        }
        else if (icon is not null)
        {
            button.Content = icon;
        }
        else if (label is not null)
        {
            button.Content = label;
        }

        // Events
        button.Click += (s, e) =>
        {
            // The finally block resets the flag even if a SelectionChanged handler or the command
            // throws, so a later programmatic selection never executes the command.
            try
            {
                _triggerCommand = true;
                SelectIndex(index, true);
            }
            finally
            {
                _triggerCommand = false;
            }
        };

        button.PointerEntered += (s, e) =>
        {
            if (animatedIcon is not null)
            {
                AnimatedIcon.SetState(animatedIcon, "PointerOver");
            }

            // With animation type None the hover scale and rotation are skipped, but the animated
            // icon state above still changes.
            if (item.IconAnimationType == IconAnimationType.None)
            {
                return;
            }

            if (scaleTransform is not null)
            {
                // Hover grows the icon to 1.15 over 160 ms; PointerExited brings it back to 1.0.
                AnimateScale(scaleTransform, 1.15, TimeSpan.FromMilliseconds(160));
            }

            if (rotateTransform is not null)
            {
                // Each rotating type has its own hover angle; Pulse and any other type get 0 and
                // do not turn on hover.
                double hoverAngle = item.IconAnimationType switch
                {
                    IconAnimationType.RotateClockwise => 25,
                    IconAnimationType.RotateCounterClockwise => -20,
                    IconAnimationType.FlipSpin => 25,
                    IconAnimationType.Tilt => -15,
                    _ => 0,
                };
                if (hoverAngle != 0)
                {
                    AnimateTransform(rotateTransform, nameof(RotateTransform.Angle), hoverAngle, TimeSpan.FromMilliseconds(160));
                }
            }
        };

        button.PointerExited += (s, e) =>
        {
            if (animatedIcon is not null)
            {
                AnimatedIcon.SetState(animatedIcon, "Normal");
            }

            if (item.IconAnimationType == IconAnimationType.None)
            {
                return;
            }

            if (scaleTransform is not null)
            {
                AnimateScale(scaleTransform, 1.0, TimeSpan.FromMilliseconds(160));
            }

            if (rotateTransform is not null)
            {
                // Returns the angle to 0 for every type except None, whatever angle hover or
                // selection left it at.
                AnimateTransform(rotateTransform, nameof(RotateTransform.Angle), 0, TimeSpan.FromMilliseconds(160));
            }
        };

        // Passing true as handledEventsToo makes these run even though Button marks pointer press
        // and release as handled, which would stop a plain += handler from firing.
        button.AddHandler(UIElement.PointerPressedEvent, new PointerEventHandler((s, e) =>
        {
            if (animatedIcon is not null)
            {
                AnimatedIcon.SetState(animatedIcon, "Normal");
            }
        }), true);

        button.AddHandler(UIElement.PointerReleasedEvent, new PointerEventHandler((s, e) =>
        {
            if (animatedIcon is not null)
            {
                AnimatedIcon.SetState(animatedIcon, "PointerOver");
            }
        }), true);

        // Subscribe to per-item property changes for dynamic binding support
        item.PropertyChanged += OnItemPropertyChanged;

        // The transforms and the icon are kept so later selection and label changes can reach them
        // without searching the visual tree.
        return new ItemUIElements
        {
            Item = item,
            Button = button,
            Icon = icon,
            AnimatedIcon = animatedIcon,
            Label = label,
            IconScale = scaleTransform,
            IconRotate = rotateTransform,
        };
    }

    /// <summary>
    /// Sizes every button and the pill. Width has three modes: a positive ItemWidth fixes every
    /// button to it; otherwise a button with a label sizes to its content with 16 pixels of
    /// horizontal padding; an icon-only button has its local width cleared and no padding.
    /// </summary>
    private void ApplyItemLayout()
    {
        foreach (var ui in _itemElements)
        {
            var resolvedLabel = ResolveLabel(ui.Item);
            if (!double.IsNaN(ItemWidth) && ItemWidth > 0)
            {
                ui.Button.Width = ItemWidth;
            }
            else if (!string.IsNullOrEmpty(resolvedLabel))
            {
                // For label mode let width be measured automatically but keep padding.
                ui.Button.Width = double.NaN;
                ui.Button.Padding = new Thickness(16, 0, 16, 0);
            }
            else
            {
                ui.Button.ClearValue(FrameworkElement.WidthProperty);
                ui.Button.Padding = new Thickness(0);
            }
                
            // An ItemHeight of 0 or below, or NaN since comparisons with NaN are false, leaves the
            // button height unchanged.
            if (ItemHeight > 0)
            {
                ui.Button.Height = ItemHeight;
            }
            
            ui.Button.CornerRadius = ItemCornerRadius;
        }

        if (PART_Pill is { })
        {
            if (ItemHeight > 0)
            {
                PART_Pill.Height = ItemHeight;
            }

            // Validation: Ensure Pill has a valid width immediately upon Layout update
            // This prevents the Pill from visually disappearing if the Slide animation calculates X correctly
            // but the Width still remains 0 or NaN.
            if (!double.IsNaN(ItemWidth) && ItemWidth > 0)
            {
                PART_Pill.Width = ItemWidth;
            }

            // When ItemWidth is not fixed, the pill width is left to UpdatePill, which copies it
            // from the measured selected button.
            PART_Pill.CornerRadius = ItemCornerRadius;
        }
    }

    /// <summary>
    /// Updates the selection index synchronously from control property changes.
    /// </summary>
    private void UpdateSelection(int index, bool animated)
    {
        // An out-of-range index changes no visuals and raises no event, though SelectedIndex keeps
        // the value that was written.
        if (index < 0 || index >= _itemElements.Count)
        {
            return;
        }

        _isUpdating = true;
        // The guard keeps OnSelectedItemChanged from running the object overload for this write.
        SelectedItem = _itemElements[index].Item;
        _isUpdating = false;

        UpdateSelectionVisuals(animated);
        UpdatePill(animated);

        // Notify selection changed
        SelectionChanged?.Invoke(this, index);
        // The command receives the selected SegmentedItem itself.
        if (_triggerCommand)
        {
            SelectionChangedCommand?.Execute(SelectedItem);
        }
    }

    /// <summary>
    /// Updates the selection index asynchronously from data binding changes.
    /// </summary>
    private void UpdateSelection(object? item, bool animated)
    {
        // Matches by reference or by the item's Value, so with items whose Values are 1 and 2,
        // setting SelectedItem to 2 selects index 1. With no match nothing else changes and
        // SelectedItem keeps the assigned value.
        var index = _itemElements.FindIndex(x => x.Item == item || Equals(x.Item.Value, item));
        if (index >= 0)
        {
            _isUpdating = true;
            SelectedIndex = index;
            _isUpdating = false;

            UpdateSelectionVisuals(animated);
            UpdatePill(animated);

            // Notify selection changed
            SelectionChanged?.Invoke(this, index);
            if (_triggerCommand)
            {
                // The command receives the value that was assigned, which may be an item's Value
                // rather than the item.
                SelectionChangedCommand?.Execute(item);
            }
        }
    }

    /// <summary>
    /// Programmatic selection API for external calls.
    /// </summary>
    public void SelectIndex(int index, bool animated = true)
    {
        // Writing an unchanged SelectedIndex would not fire its callback, so this branch raises
        // the event itself; the command also needs a click and an index in range.
        if (index == SelectedIndex)
        {
            // Even if index didn't change, still notify for same-item selection (e.g., page was navigated away)
            SelectionChanged?.Invoke(this, index);
            if (_triggerCommand && index >= 0 && index < _itemElements.Count)
            {
                SelectionChangedCommand?.Execute(_itemElements[index].Item);
            }
        }
        else
        {
            // The SelectedIndex callback then updates SelectedItem, the visuals and the pill and
            // raises the event.
            SelectedIndex = index;
        }
    }

    /// <summary>
    /// Animates active/inactive state colors and icon fonts across all buttons.
    /// </summary>
    private void UpdateSelectionVisuals(bool animate)
    {
        // One white brush is shared by every active part; inactive parts have their local values
        // cleared so the styled foreground applies again.
        var activeBrush = new SolidColorBrush(Colors.White);

        for (int i = 0; i < _itemElements.Count; i++)
        {
            var ui = _itemElements[i];
            bool isActive = (i == SelectedIndex);

            // Icon Element processing
            if (ui.Icon is not null)
            {
                if (isActive)
                {
                    // Three icon shapes are handled: an IconElement, a Control, or a Viewbox
                    // wrapping an IconElement.
                    if (ui.Icon is IconElement iconEl)
                    {
                        iconEl.Foreground = activeBrush;
                    }
                    else if (ui.Icon is Control ctrl)
                    {
                        ctrl.Foreground = activeBrush;
                    }
                    else if (ui.Icon is Viewbox vb && vb.Child is IconElement innerIcon)
                    {
                        innerIcon.Foreground = activeBrush;
                    }
                }
                else
                {
                    if (ui.Icon is IconElement iconEl)
                    {
                        iconEl.ClearValue(IconElement.ForegroundProperty);
                    }
                    else if (ui.Icon is Control ctrl)
                    {
                        ctrl.ClearValue(Control.ForegroundProperty);
                    }
                    else if (ui.Icon is Viewbox vb && vb.Child is IconElement innerIcon)
                    {
                        innerIcon.ClearValue(IconElement.ForegroundProperty);
                    }
                }
            }

            // AnimatedIcon processing
            if (ui.AnimatedIcon is not null)
            {
                if (isActive)
                {
                    ui.AnimatedIcon.Foreground = activeBrush;
                }
                else
                {
                    ui.AnimatedIcon.ClearValue(IconElement.ForegroundProperty);
                }
            }

            // Normal generic IconSource processing
            var iconSourceObj = ui.AnimatedIcon?.Source;
            // An animated visual source gets its color set directly: white when active, otherwise
            // a fixed color chosen by whether the theme is light.
            if (iconSourceObj is IAnimatedVisualSource2 animatedVisualSource)
            {
                var col = isActive
                    ? Colors.White
                    : (ActualTheme == ElementTheme.Light ? Color.FromArgb(255, 71, 85, 105) : Color.FromArgb(255, 154, 154, 154));
                
                // Any exception from setting the color is discarded, so the label and animation
                // steps below still run.
                try
                {
                    animatedVisualSource.SetColorProperty("Color", col);
                }
                catch { }
            }

            // Label processing
            if (ui.Label is not null)
            {
                if (isActive)
                {
                    ui.Label.Foreground = activeBrush;
                    // The active label is also bold; inactive labels go back to normal weight.
                    ui.Label.FontWeight = FontWeights.Bold;
                }
                else
                {
                    ui.Label.ClearValue(TextBlock.ForegroundProperty);
                    ui.Label.FontWeight = FontWeights.Normal;
                }
            }

            // Trigger Icon Animation on selection change
            if (isActive && animate)
            {
                // Only the newly active item animates, and only when the caller asked for
                // animation, so rebuilds and theme changes never replay it.
                TriggerIconSelectionAnimation(ui);
            }
        }
    }

    /// <summary>
    /// Plays a one-off motion on the newly selected icon using the from/to overloads, so each run
    /// starts from the same pose whatever hover left behind. The rotating types swing from a
    /// negative angle back to 0 over 380 ms while scaling from 0.7 to 1.0 over 320 ms; BackEase
    /// lets both overshoot slightly before settling.
    /// </summary>
    private static void TriggerIconSelectionAnimation(ItemUIElements ui)
    {
        if (ui.AnimatedIcon is not null)
        {
            AnimatedIcon.SetState(ui.AnimatedIcon, "Normal");
        }

        var animType = ui.Item.IconAnimationType;
        if (animType == IconAnimationType.None)
        {
            return;
        }

        var rotate = ui.IconRotate;
        var scale = ui.IconScale;

        // The rotating types differ only in start angle (-75, -35, -180 or -25) and in overshoot
        // amplitude.
        switch (animType)
        {
            case IconAnimationType.RotateClockwise:
                if (rotate is not null)
                {
                    AnimateTransform(rotate, nameof(RotateTransform.Angle), -75, 0,
                        TimeSpan.FromMilliseconds(380), new BackEase { EasingMode = EasingMode.EaseOut, Amplitude = 0.4 });
                }
                if (scale is not null)
                {
                    AnimateScale(scale, 0.7, 1.0,
                        TimeSpan.FromMilliseconds(320), new BackEase { EasingMode = EasingMode.EaseOut, Amplitude = 0.5 });
                }
                break;
            case IconAnimationType.RotateCounterClockwise:
                if (rotate is not null)
                {
                    AnimateTransform(rotate, nameof(RotateTransform.Angle), -35, 0,
                        TimeSpan.FromMilliseconds(380), new BackEase { EasingMode = EasingMode.EaseOut, Amplitude = 0.6 });
                }
                if (scale is not null)
                {
                    AnimateScale(scale, 0.7, 1.0,
                        TimeSpan.FromMilliseconds(320), new BackEase { EasingMode = EasingMode.EaseOut, Amplitude = 0.5 });
                }
                break;
            case IconAnimationType.FlipSpin:
                if (rotate is not null)
                {
                    AnimateTransform(rotate, nameof(RotateTransform.Angle), -180, 0,
                        TimeSpan.FromMilliseconds(380), new BackEase { EasingMode = EasingMode.EaseOut, Amplitude = 0.3 });
                }
                if (scale is not null)
                {
                    AnimateScale(scale, 0.7, 1.0,
                        TimeSpan.FromMilliseconds(320), new BackEase { EasingMode = EasingMode.EaseOut, Amplitude = 0.5 });
                }
                break;
            case IconAnimationType.Tilt:
                if (rotate is not null)
                {
                    AnimateTransform(rotate, nameof(RotateTransform.Angle), -25, 0,
                        TimeSpan.FromMilliseconds(380), new BackEase { EasingMode = EasingMode.EaseOut, Amplitude = 0.4 });
                }
                if (scale is not null)
                {
                    AnimateScale(scale, 0.7, 1.0,
                        TimeSpan.FromMilliseconds(320), new BackEase { EasingMode = EasingMode.EaseOut, Amplitude = 0.5 });
                }
                break;
            case IconAnimationType.Pulse:
            // Pulse and any type not listed only scale, from 0.75 to 1.0, without turning.
            default:
                if (scale is not null)
                {
                    AnimateScale(scale, 0.75, 1.0,
                        TimeSpan.FromMilliseconds(320), new BackEase { EasingMode = EasingMode.EaseOut, Amplitude = 0.5 });
                }
                break;
        }
    }

    /// <summary>
    /// Updates the width and position of the floating active pill with OptimizerNexus animation.
    /// Width matches the active button width.
    /// </summary>
    private void UpdatePill(bool animate)
    {
        // An out-of-range selection or a missing pill or transform leaves the pill where it is.
        if (SelectedIndex < 0 || SelectedIndex >= _itemElements.Count)
        {
            return;
        }
        if (PartPillTransform == null || PART_Pill == null) return;

        // Measure active button width and position relative to the content grid
        var activeUi = _itemElements[SelectedIndex];
        var activeBtn = activeUi.Button;

        double translateX = 0;
        double targetWidth = 0;

        // An ActualWidth of 0 means the button has not been measured yet, for example before the
        // first layout pass, so the configured width is used instead.
        if (activeBtn.ActualWidth > 0)
        {
            try
            {
                // Map the active button's top-left corner (0,0) to the content grid coordinates
                translateX = activeBtn.TransformToVisual(ContentGrid).TransformPoint(new Windows.Foundation.Point(0, 0)).X;
                // The mapped X is relative to ContentGrid, the space the pill's transform moves
                // in.
                targetWidth = activeBtn.ActualWidth;
            }
            catch
            {
                // Fallback calculation if TransformToVisual fails
                translateX = SelectedIndex * (GetConfiguredItemWidth() + ItemSpacing);
                // The fallback assumes equal widths and ItemSpacing gaps.
                targetWidth = !double.IsNaN(ItemWidth) && ItemWidth > 0 ? ItemWidth : 28;
            }
        }
        else
        {
            // Fallback for fixed width layout
            translateX = SelectedIndex * (GetConfiguredItemWidth() + ItemSpacing);
            // For example, with ItemWidth unset and ItemSpacing 2, index 2 gives 2 × (28 + 2) = 60
            // and a width of 28.
            targetWidth = !double.IsNaN(ItemWidth) && ItemWidth > 0 ? ItemWidth : 28;
        }

        AnimatePillSlide(translateX, targetWidth, animate);
    }

    /// <summary>
    /// A positive ItemWidth, otherwise 28.
    /// </summary>
    private double GetConfiguredItemWidth()
    {
        return !double.IsNaN(ItemWidth) && ItemWidth > 0 ? ItemWidth : 28;
    }

    /// <summary>
    /// Applies the target width and X offset to the pill, either snapping or over 220 ms with an
    /// ease-out curve.
    /// </summary>
    private void AnimatePillSlide(double targetX, double targetWidth, bool animate)
    {
        if (PartPillTransform == null || PART_Pill == null) return;

        // Animate Width if the target width is valid and previous width changes significantly
        if (targetWidth > 0)
        {
            // Snaps when not animating or when the pill has no usable width yet to animate from.
            if (!animate || double.IsNaN(PART_Pill.Width) || PART_Pill.Width == 0)
            {
                PART_Pill.Width = targetWidth;
            }
            else
            {
                // A difference of 0.5 or less is not animated and the width stays as it is.
                if (Math.Abs(PART_Pill.Width - targetWidth) > 0.5)
                {
                    var widthAnimation = new DoubleAnimation
                    {
                        To = targetWidth,
                        Duration = TimeSpan.FromMilliseconds(220),
                        EasingFunction = new CubicEase { EasingMode = EasingMode.EaseOut },
                        EnableDependentAnimation = true, // Vital, required to actively update layout width
                    };
                    var widthStoryboard = new Storyboard();

                    Storyboard.SetTarget(widthAnimation, PART_Pill);
                    Storyboard.SetTargetProperty(widthAnimation, nameof(FrameworkElement.Width));
                    widthStoryboard.Children.Add(widthAnimation);
                    // A storyboard holds its end value over later local writes: the end value
                    // becomes the local one and the storyboard lets go.
                    widthStoryboard.Completed += (_, _) => { PART_Pill.Width = targetWidth; widthStoryboard.Stop(); };
                    widthStoryboard.Begin();
                }
            }
        }

        // Height follows ItemHeight here as well as in ApplyItemLayout.
        if (ItemHeight > 0)
        {
            PART_Pill.Height = ItemHeight;
        }

        if (!animate)
        {
            PartPillTransform.X = targetX;
            return;
        }

        // ANIMATE PILL X OFFSET
        var animTranslate = new DoubleAnimation
        {
            To = targetX,
            Duration = TimeSpan.FromMilliseconds(220),
            EasingFunction = new CubicEase { EasingMode = EasingMode.EaseOut },
            EnableDependentAnimation = true,
        };
        var storyboard = new Storyboard();

        Storyboard.SetTarget(animTranslate, PartPillTransform);
        Storyboard.SetTargetProperty(animTranslate, nameof(TranslateTransform.X));
        storyboard.Children.Add(animTranslate);
        // Same release pattern as the width: the final X becomes the local value and the
        // storyboard stops holding it.
        storyboard.Completed += (_, _) => { PartPillTransform.X = targetX; storyboard.Stop(); };
        storyboard.Begin();
    }

    #endregion

    #region Animations Helpers

    /// <summary>
    /// Animates from the current value to the target. No Completed handler stops the storyboard, so
    /// it keeps holding the end value, and the next animation on the property starts from there.
    /// </summary>
    private static void AnimateTransform(DependencyObject target, string property, double to, TimeSpan dur, EasingFunctionBase? easing = null)
    {
        var anim = new DoubleAnimation
        {
            To = to,
            Duration = dur,
            EasingFunction = easing ?? new CubicEase { EasingMode = EasingMode.EaseOut },
            EnableDependentAnimation = true,
        };
        var sb = new Storyboard();

        Storyboard.SetTarget(anim, target);
        Storyboard.SetTargetProperty(anim, property);
        sb.Children.Add(anim);
        sb.Begin();
    }

    /// <summary>
    /// Starts from a fixed value, so the motion looks the same whatever state the property was in.
    /// </summary>
    private static void AnimateTransform(DependencyObject target, string property, double from, double to, TimeSpan dur, EasingFunctionBase? easing = null)
    {
        var anim = new DoubleAnimation
        {
            From = from,
            To = to,
            Duration = dur,
            EasingFunction = easing ?? new CubicEase { EasingMode = EasingMode.EaseOut },
            EnableDependentAnimation = true,
        };
        var sb = new Storyboard();

        Storyboard.SetTarget(anim, target);
        Storyboard.SetTargetProperty(anim, property);
        sb.Children.Add(anim);
        sb.Begin();
    }

    /// <summary>
    /// Runs two identical animations on ScaleX and ScaleY so the icon grows evenly.
    /// </summary>
    private static void AnimateScale(ScaleTransform scale, double to, TimeSpan dur, EasingFunctionBase? easing = null)
    {
        var animX = new DoubleAnimation
        {
            To = to,
            Duration = dur,
            EasingFunction = easing ?? new CubicEase { EasingMode = EasingMode.EaseOut },
            EnableDependentAnimation = true,
        };
        var animY = new DoubleAnimation
        {
            To = to,
            Duration = dur,
            EasingFunction = easing ?? new CubicEase { EasingMode = EasingMode.EaseOut },
            EnableDependentAnimation = true,
        };
        var sb = new Storyboard();

        Storyboard.SetTarget(animX, scale);
        Storyboard.SetTargetProperty(animX, nameof(ScaleTransform.ScaleX));
        
        Storyboard.SetTarget(animY, scale);
        Storyboard.SetTargetProperty(animY, nameof(ScaleTransform.ScaleY));
        
        sb.Children.Add(animX);
        sb.Children.Add(animY);
        sb.Begin();
    }

    /// <summary>
    /// Fixed start value as in the from/to AnimateTransform, applied to both axes.
    /// </summary>
    private static void AnimateScale(ScaleTransform scale, double from, double to, TimeSpan dur, EasingFunctionBase? easing = null)
    {
        var animX = new DoubleAnimation
        {
            From = from,
            To = to,
            Duration = dur,
            EasingFunction = easing ?? new CubicEase { EasingMode = EasingMode.EaseOut },
            EnableDependentAnimation = true,
        };
        var animY = new DoubleAnimation
        {
            From = from,
            To = to,
            Duration = dur,
            EasingFunction = easing ?? new CubicEase { EasingMode = EasingMode.EaseOut },
            EnableDependentAnimation = true,
        };
        var sb = new Storyboard();

        Storyboard.SetTarget(animX, scale);
        Storyboard.SetTargetProperty(animX, nameof(ScaleTransform.ScaleX));

        Storyboard.SetTarget(animY, scale);
        Storyboard.SetTargetProperty(animY, nameof(ScaleTransform.ScaleY));

        sb.Children.Add(animX);
        sb.Children.Add(animY);
        sb.Begin();
    }

    /// <summary>
    /// Returns a new visual source for four symbols and null for any other symbol.
    /// </summary>
    private static IAnimatedVisualSource2? ResolveAnimatedVisual(Symbol symbol)
    {
        return symbol switch
        {
            Symbol.Setting => new AnimatedSettingsVisualSource(),
            Symbol.Find => new AnimatedFindVisualSource(),
            Symbol.Back => new AnimatedBackVisualSource(),
            Symbol.GlobalNavigationButton => new AnimatedGlobalNavigationButtonVisualSource(),
            _ => null
        };
    }
    #endregion
}
