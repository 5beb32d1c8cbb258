/*
 * Declares the control's public surface as dependency properties and links their change callbacks
 * to the rebuild, selection and layout logic in the other part of this class. Changing
 * ItemsSource, SelectedIndex, SelectedItem, the item sizes or the icon sizes calls back into that
 * code, while SwitchPadding and SelectionChangedCommand have no callback. On load the control
 * subscribes to language changes, applies the pill brush and refreshes labels and the pill; on
 * unload it unsubscribes, and size and theme changes reposition the pill or recolor the items.
 */
using Microsoft.UI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Animation;
using SolviVan.UI.Models;
using GalveVo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Input;
using Windows.ApplicationModel.DataTransfer;

using Windows.UI;
using Windows.UI.Text;

namespace SolviVan.UI.Controls;

public sealed partial class SlidingCapsuleSwitch : UserControl
{
    public IEnumerable? ItemsSource
    {
        get => (IEnumerable?)GetValue(ItemsSourceProperty);
        set => SetValue(ItemsSourceProperty, value);
    }

    /// <summary>
    /// Defaults to 0, so the first item is selected once items exist.
    /// </summary>
    public int SelectedIndex
    {
        get => (int)GetValue(SelectedIndexProperty);
        set => SetValue(SelectedIndexProperty, value);
    }

    public object? SelectedItem
    {
        get => GetValue(SelectedItemProperty);
        set => SetValue(SelectedItemProperty, value);
    }

    public CornerRadius ItemCornerRadius
    {
        get => (CornerRadius)GetValue(ItemCornerRadiusProperty);
        set => SetValue(ItemCornerRadiusProperty, value);
    }

    /// <summary>
    /// NaN, the default, lets each button size itself; any positive value fixes every button and
    /// the pill.
    /// </summary>
    public double ItemWidth
    {
        get => (double)GetValue(ItemWidthProperty);
        set => SetValue(ItemWidthProperty, value);
    }

    public double ItemHeight
    {
        get => (double)GetValue(ItemHeightProperty);
        set => SetValue(ItemHeightProperty, value);
    }

    /// <summary>
    /// Used by UpdatePill's fallback position when a button has not been measured.
    /// </summary>
    public double ItemSpacing
    {
        get => (double)GetValue(ItemSpacingProperty);
        set => SetValue(ItemSpacingProperty, value);
    }

    public Thickness SwitchPadding
    {
        get => (Thickness)GetValue(SwitchPaddingProperty);
        set => SetValue(SwitchPaddingProperty, value);
    }

    private static void OnPillBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // Does nothing until PART_Pill exists; OnLoaded applies PillBrush again.
        if (d is SlidingCapsuleSwitch ctrl && ctrl.PART_Pill is not null)
        {
            // The pill is a Border, so the brush is applied to its Background directly.
            if (e.NewValue is Brush newBrush)
            {
                ctrl.PART_Pill.Background = newBrush;
            }
            else
            {
                // Clear local value so the pill's default background applies
                ctrl.PART_Pill.ClearValue(Border.BackgroundProperty);
            }
        }
    }

    public Brush? PillBrush
    {
        get => (Brush?)GetValue(PillBrushProperty);
        set => SetValue(PillBrushProperty, value);
    }

    /// <summary>
    /// Carries the selected index and is raised for clicks, programmatic selection and bound
    /// changes alike.
    /// </summary>
    public event EventHandler<int>? SelectionChanged;

    /// <summary>
    /// Executed only when the selection comes from a button click.
    /// </summary>
    public ICommand? SelectionChangedCommand
    {
        get => (ICommand?)GetValue(SelectionChangedCommandProperty);
        set => SetValue(SelectionChangedCommandProperty, value);
    }

    public double IconWidth
    {
        get => (double)GetValue(IconWidthProperty);
        set => SetValue(IconWidthProperty, value);
    }

    public double IconHeight
    {
        get => (double)GetValue(IconHeightProperty);
        set => SetValue(IconHeightProperty, value);
    }

public SlidingCapsuleSwitch()
    {
        // A failed lookup leaves _localization null, and labels then show their raw keys.
        try { _localization = App.GetService<SolviVan.UI.Services.ILocalizationService>(); } catch { }
        InitializeComponent();
        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
        SizeChanged += OnSizeChanged;
        ActualThemeChanged += OnActualThemeChanged;
    }

public static readonly DependencyProperty ItemsSourceProperty =
        DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable), typeof(SlidingCapsuleSwitch),
            new PropertyMetadata(default(IEnumerable), OnItemsSourceChanged));

        public static readonly DependencyProperty SelectedIndexProperty =
            DependencyProperty.Register(nameof(SelectedIndex), typeof(int), typeof(SlidingCapsuleSwitch),
                new PropertyMetadata(0, OnSelectedIndexChanged));

        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register(nameof(SelectedItem), typeof(object), typeof(SlidingCapsuleSwitch),
                new PropertyMetadata(default(object), OnSelectedItemChanged));

        public static readonly DependencyProperty ItemCornerRadiusProperty =
            DependencyProperty.Register(nameof(ItemCornerRadius), typeof(CornerRadius), typeof(SlidingCapsuleSwitch),
                new PropertyMetadata(new CornerRadius(12), OnCornerRadiusChanged));

        public static readonly DependencyProperty ItemWidthProperty =
            DependencyProperty.Register(nameof(ItemWidth), typeof(double), typeof(SlidingCapsuleSwitch),
                new PropertyMetadata(double.NaN, OnItemLayoutChanged));

        public static readonly DependencyProperty ItemHeightProperty =
            DependencyProperty.Register(nameof(ItemHeight), typeof(double), typeof(SlidingCapsuleSwitch),
                new PropertyMetadata(28d, OnItemLayoutChanged));

        public static readonly DependencyProperty ItemSpacingProperty =
            DependencyProperty.Register(nameof(ItemSpacing), typeof(double), typeof(SlidingCapsuleSwitch),
                new PropertyMetadata(2d, OnItemLayoutChanged));

        public static readonly DependencyProperty SwitchPaddingProperty =
            DependencyProperty.Register(nameof(SwitchPadding), typeof(Thickness), typeof(SlidingCapsuleSwitch),
                new PropertyMetadata(new Thickness(2)));

        public static readonly DependencyProperty PillBrushProperty =
            DependencyProperty.Register(nameof(PillBrush), typeof(Brush), typeof(SlidingCapsuleSwitch),
                new PropertyMetadata(default, OnPillBrushChanged));

        public static readonly DependencyProperty SelectionChangedCommandProperty =
            DependencyProperty.Register(nameof(SelectionChangedCommand), typeof(ICommand), typeof(SlidingCapsuleSwitch),
                new PropertyMetadata(null));

        /// <summary>
        /// Icon size is fixed when a button is built, so a change to IconWidth or IconHeight
        /// rebuilds every button.
        /// </summary>
        public static readonly DependencyProperty IconWidthProperty =
            DependencyProperty.Register(nameof(IconWidth), typeof(double), typeof(SlidingCapsuleSwitch),
                new PropertyMetadata(double.NaN, (d, e) => (d as SlidingCapsuleSwitch)?.RebuildItems()));

        public static readonly DependencyProperty IconHeightProperty =
            DependencyProperty.Register(nameof(IconHeight), typeof(double), typeof(SlidingCapsuleSwitch),
                new PropertyMetadata(double.NaN, (d, e) => (d as SlidingCapsuleSwitch)?.RebuildItems()));

private void OnLoaded(object sender, RoutedEventArgs e)
    {
        // Subscribe to localization events
        if (_localization is not null)
        {
            // Removing before adding keeps a single subscription when the control is loaded again
            // after being unloaded.
            _localization.LanguageChanged -= OnLocalizationChanged;
            _localization.LanguageChanged += OnLocalizationChanged;
        }

        // Initialize pill background brush from the control property
        if (PillBrush is not null && PART_Pill is { })
        {
            PART_Pill.Background = PillBrush;
        }

        // Picks up language changes made while the control was unloaded and unsubscribed.
        RefreshLocalizedStrings();
        UpdatePill(animate: false);
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        if (_localization is not null)
        {
            _localization.LanguageChanged -= OnLocalizationChanged;
        }
    }

    private void OnSizeChanged(object sender, SizeChangedEventArgs e)
    {
        // Button positions shift with the control's size, so the pill snaps to the new spot.
        UpdatePill(animate: false);
    }

    private void OnActualThemeChanged(FrameworkElement sender, object args)
    {
        // Inactive colors for animated visuals depend on the theme, so items are recolored without
        // replaying the selection animation.
        UpdateSelectionVisuals(animate: false);
    }
}
