/*
 * Code-behind for a page that holds an AppHubViewModel and hands navigation events on to it. The
 * view model is resolved from the app's service container or passed in, and stored once. The page
 * sets itself as its own data context. Navigation calls, whether through the INavigationAware
 * methods or the frame's OnNavigatedTo override, go to the view model's matching handlers.
 */
using System.Runtime.CompilerServices;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Automation;
using Microsoft.UI.Xaml.Automation.Peers;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Documents;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Animation;
using Microsoft.UI.Xaml.Navigation;
using Microsoft.UI.Xaml.Shapes;
using SolviVan.UI.Controls;
using SolviVan.UI.Models;
using SolviVan.UI.Native;
using SolviVan.UI.Native.Models;
using SolviVan.UI.Services;
using SolviVan.UI.ViewModels.Pages;
using Windows.Foundation;
using Windows.Foundation.Collections;
using WinRT;

namespace SolviVan.UI.Views.Pages
{
    public sealed partial class AppHubPage : Page, INavigableView<AppHubViewModel>, INavigationAware
    {
        private readonly AppHubViewModel _viewModel;
        public AppHubViewModel ViewModel
        {
            get
            {
                return _viewModel;
            }
        }
        /// <summary>
        /// The parameterless constructor resolves the view model from the app's service container,
        /// then chains to the injecting constructor.
        /// </summary>
        public AppHubPage() : this(GalveVo.App.GetRequiredService<AppHubViewModel>())
        {
        }
        public AppHubPage(AppHubViewModel viewModel)
        { 
            _viewModel = viewModel; 
            // Bindings reach view model members through the ViewModel property, since the page
            // itself is the data context; this is set before the XAML loads.
            DataContext = this;
            InitializeComponent(); 
        }
 
        public void OnNavigatedTo(object parameter)
        {
            ViewModel.OnNavigatedTo(parameter);
        }
        public void OnNavigatedFrom()
        {
            ViewModel.OnNavigatedFrom();
        }

        /// <inheritdoc />
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // The frame's navigation parameter goes to the same view model handler that
            // OnNavigatedTo(object) calls.
            ViewModel.OnNavigatedTo(e.Parameter);
        }
    }
}
