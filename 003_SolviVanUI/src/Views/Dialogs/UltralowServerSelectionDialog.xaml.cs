/*
 * Lets the user pick one of two servers, "hanoi" or "japan", and then confirm or cancel. The tap
 * and check handlers all go through SelectHanoi or SelectJapan. These set SelectedServer, keep
 * both radio buttons in step and restyle the two borders. The button handlers set IsConfirmed and
 * then hide the dialog, so the result sits in SelectedServer and IsConfirmed.
 */
using System;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Input;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Windows.Foundation;

#pragma warning disable CA1416
namespace SolviVan.UI.Views.Dialogs;

public sealed partial class UltralowServerSelectionDialog : ContentDialog
{
    /// <summary>
    /// Only SelectHanoi and SelectJapan change this, so it is always "hanoi" or "japan".
    /// </summary>
    public string SelectedServer { get; private set; } = "hanoi";
    public bool IsConfirmed { get; private set; } = false;

    public UltralowServerSelectionDialog(string initialServer = "hanoi")
    {
        InitializeComponent();

        // Only "japan" in any casing selects Japan: "JAPAN" gives Japan, while "tokyo", empty or
        // null falls back to Hanoi.
        if (string.Equals(initialServer, "japan", StringComparison.OrdinalIgnoreCase))
        {
            SelectJapan();
        }
        else
        {
            SelectHanoi();
        }
    }

    private void SelectHanoi()
    {
        SelectedServer = "hanoi";
        // If a Checked handler re-enters here, the second set leaves IsChecked unchanged, so the
        // recursion stops.
        if (RadioHanoi != null) RadioHanoi.IsChecked = true;
        if (RadioJapan != null) RadioJapan.IsChecked = false;
        UpdateVisualState();
    }

    private void SelectJapan()
    {
        SelectedServer = "japan";
        if (RadioJapan != null) RadioJapan.IsChecked = true;
        if (RadioHanoi != null) RadioHanoi.IsChecked = false;
        UpdateVisualState();
    }

    private void UpdateVisualState()
    {
        // If either border is missing, the styling stays as it is.
        if (BorderHanoi == null || BorderJapan == null) return;

        // If either resource is missing or is not a Brush, both borders keep their current look.
        if (Application.Current.Resources.TryGetValue("SystemAccentColorBrush", out var accentObj) &&
            Application.Current.Resources.TryGetValue("CardBrush", out var cardObj))
        {
            Brush accentBrush = accentObj as Brush;
            Brush cardBrush = cardObj as Brush;

            if (accentBrush != null && cardBrush != null)
            {
                // The selected card gets the accent brush at 1.5 and the other the card brush at
                // 1, so exactly one is highlighted.
                if (string.Equals(SelectedServer, "hanoi", StringComparison.OrdinalIgnoreCase))
                {
                    BorderHanoi.BorderBrush = accentBrush;
                    BorderHanoi.BorderThickness = new Thickness(1.5);
                    BorderJapan.BorderBrush = cardBrush;
                    BorderJapan.BorderThickness = new Thickness(1);
                }
                else
                {
                    BorderJapan.BorderBrush = accentBrush;
                    BorderJapan.BorderThickness = new Thickness(1.5);
                    BorderHanoi.BorderBrush = cardBrush;
                    BorderHanoi.BorderThickness = new Thickness(1);
                }
            }
        }
    }

    private void BorderHanoi_Tapped(object sender, TappedRoutedEventArgs e)
    {
        SelectHanoi();
    }

    private void BorderJapan_Tapped(object sender, TappedRoutedEventArgs e)
    {
        SelectJapan();
    }

    private void RadioHanoi_Checked(object sender, RoutedEventArgs e)
    {
        SelectHanoi();
    }

    private void RadioJapan_Checked(object sender, RoutedEventArgs e)
    {
        SelectJapan();
    }

    private void ConnectButton_Click(object sender, RoutedEventArgs e)
    {
        // This is set before Hide, so the result is in place when the dialog closes.
        IsConfirmed = true;
        Hide();
    }

    private void CancelButton_Click(object sender, RoutedEventArgs e)
    {
        IsConfirmed = false;
        Hide();
    }
}
#pragma warning restore CA1416
