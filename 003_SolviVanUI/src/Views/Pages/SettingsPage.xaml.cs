/*
 * Scrolls this settings page's content viewer to its bottom when navigation asks for the about or
 * update section. Framework and interface navigation both send their parameter to one check. A
 * match sets a flag and queues a low-priority scroll, repeated about 180 ms later. The Loaded
 * handler uses the flag to scroll once more after the page loads.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Markup;
using Microsoft.UI.Xaml.Navigation;
using GalveVo;
using SolviVan.UI.ViewModels.Pages;
using SolviVan.UI.Services;
using Windows.Foundation;

namespace SolviVan.UI.Views.Pages;

public sealed partial class SettingsPage : Page, INavigableView<SettingsViewModel>, INavigationAware
{
    /// <summary>
    /// Cleared by the Loaded handler, so each request gets one load-time scroll.
    /// </summary>
    private bool _shouldScrollToUpdateSection;
    public SettingsViewModel ViewModel { get; }

    public SettingsPage(SettingsViewModel viewModel)
    {
        ViewModel = viewModel;
        // Bindings resolve against the page, so XAML reaches the view model through ViewModel.
        DataContext = this;
        InitializeComponent();
        Loaded += SettingsPage_Loaded;
    }

    public SettingsPage()
        : this(App.GetRequiredService<SettingsViewModel>())
    {
    }

    protected override void OnNavigatedTo(NavigationEventArgs e)
    {
        base.OnNavigatedTo(e);
        ScrollToUpdateSectionIfRequested(e.Parameter);
    }

    public void OnNavigatedTo(object parameter)
    {
        ScrollToUpdateSectionIfRequested(parameter);
    }

    public void OnNavigatedFrom()
    {
    }

    private void ScrollToUpdateSectionIfRequested(object parameter)
    {
        // Case is ignored; null or non-string parameters do nothing.
        if (parameter is string param && (param.Equals(LocalizedStrings.Navigation.TagAbout, StringComparison.OrdinalIgnoreCase)
                                  || param.Equals(LocalizedStrings.Navigation.TagUpdate, StringComparison.OrdinalIgnoreCase)))
        {
            _shouldScrollToUpdateSection = true;
            ScrollToUpdateSection();
        }
    }

    public void ScrollToUpdateSection()
    {
        DispatcherQueue?.TryEnqueue(Microsoft.UI.Dispatching.DispatcherQueuePriority.Low, () =>
        {
            PerformScroll();
            _ = Task.Run(ScrollAgainAfterDelayAsync);
        });
    }

    private void PerformScroll()
    {
        try
        {
            // Forces a layout pass so the heights read below match the current content.
            UpdateLayout();
            if (SettingsContentViewer != null)
            {
                // The larger of the two heights aims at or past the end of the content.
                double targetOffset = Math.Max(SettingsContentViewer.ScrollableHeight,
                                               SettingsContentViewer.ExtentHeight);
                SettingsContentViewer.ChangeView(null, targetOffset, null, disableAnimation: false);
            }
        }
        catch { }
    }

    private async Task ScrollAgainAfterDelayAsync()
    {
        // Scrolls again for content whose layout grew after the first pass, back on the
        // dispatcher.
        await Task.Delay(180);
        DispatcherQueue?.TryEnqueue(Microsoft.UI.Dispatching.DispatcherQueuePriority.Low, PerformScroll);
    }

    private void SettingsPage_Loaded(object sender, RoutedEventArgs e)
    {
        if (_shouldScrollToUpdateSection)
        {
            _shouldScrollToUpdateSection = false;
            ScrollToUpdateSection();
        }
    }
}
