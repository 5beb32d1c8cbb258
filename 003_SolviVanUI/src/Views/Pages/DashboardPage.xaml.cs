using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media.Animation;
using Microsoft.UI.Xaml.Navigation;
using GalveVo;
using SolviVan.UI;
using SolviVan.UI.ViewModels.Pages;
using System;
using System.ComponentModel;

namespace SolviVan.UI.Views.Pages
{
    /// <summary>
    /// Dashboard page with Cleaner, Optimizer, RAM sections.
    /// </summary>
    public sealed partial class DashboardPage : Page, INavigableView<DashboardViewModel>
    {
        private readonly DashboardViewModel _viewModel;
        private Storyboard? _layoutTransitionStoryboard;

        /// <summary>
        /// Gets the <see cref="DashboardViewModel"/> view model for this <see cref="DashboardPage"/> instance.
        /// </summary>
        public DashboardViewModel ViewModel
        {
            get => _viewModel;
        }

        public DashboardPage() : this(App.GetRequiredService<DashboardViewModel>())
        {
        }

        public DashboardPage(DashboardViewModel viewModel)
        {
            _viewModel = viewModel;
            // Bindings resolve against the page itself, so their paths go through ViewModel.
            this.DataContext = this;
            InitializeComponent();

            SizeChanged += OnPageSizeChanged;
            Loaded += OnPageLoaded;
            Unloaded += OnPageUnloaded;

            // Named elements exist only after InitializeComponent, so these handlers must be
            // attached after it.
            SuccessCheckmarkButton.PointerEntered += OnSuccessButtonPointerEntered;
            SuccessCheckmarkButton.PointerExited += OnSuccessButtonPointerExited;
            SuccessCheckmarkButton.PointerCaptureLost += OnSuccessButtonPointerCaptureLost;
        }

        /// <summary>
        /// Animate the success button scale with snap animation
        /// </summary>
        private void AnimateSuccessButtonScale(double targetScale)
        {
            // Create snap animation for X and Y scale
            var scaleXAnimation = new DoubleAnimation
            {
                To = targetScale,
                Duration = TimeSpan.FromMilliseconds(160),
                EnableDependentAnimation = true
            };

            var scaleYAnimation = new DoubleAnimation
            {
                To = targetScale,
                Duration = TimeSpan.FromMilliseconds(160),
                EnableDependentAnimation = true
            };

            // The animations have no From value, so each change starts from the scale shown now. A
            // quick enter and exit turns around mid-animation.
            var storyboard = new Storyboard();
            Storyboard.SetTarget(scaleXAnimation, CheckmarkScaleTransform);
            Storyboard.SetTargetProperty(scaleXAnimation, "ScaleX");
            Storyboard.SetTarget(scaleYAnimation, CheckmarkScaleTransform);
            Storyboard.SetTargetProperty(scaleYAnimation, "ScaleY");

            storyboard.Children.Add(scaleXAnimation);
            storyboard.Children.Add(scaleYAnimation);
            storyboard.Begin();
        }

        private void OnViewModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(_viewModel.IsScanning))
            {
                HandleScanningStartShimmer(_viewModel.IsScanning);
            }
            else if (e.PropertyName == nameof(_viewModel.IsManualMode))
            {
                UpdateLayout(_viewModel.IsManualMode, animate: true);
            }
        }

        /// <summary>
        /// Height of the top section, with a fallback while it has not been measured yet
        /// </summary>
        private double GetTopSpacerHeight()
        {
            // ActualHeight is 0 before the first layout pass. Heights of 100 or less count as
            // unmeasured, and the 354 estimate is used instead.
            if (TopSpacer != null && TopSpacer.ActualHeight > 100)
            {
                return TopSpacer.ActualHeight;
            }

            return 354;
        }

        /// <summary>
        /// Top margin that centers the top section vertically on the page
        /// </summary>
        private double CalculateTopMargin(double pageHeight)
        {
            // Short pages get the 16 minimum instead of centering. Example: page 800 and section
            // 354 give (800 - 354) / 2 = 223.
            if (pageHeight < 400)
            {
                return 16;
            }

            double contentHeight = GetTopSpacerHeight();
            return Math.Max(16, (pageHeight - contentHeight) / 2);
        }

        /// <summary>
        /// Switches the layout between automatic and manual mode
        /// </summary>
        private void UpdateLayout(bool isManualMode, bool animate)
        {
            // Does nothing while any of the named parts is null.
            if (ContentGrid == null || TopSpacer == null || CompletionPanel == null)
            {
                return;
            }

            // Stops a running transition first. A storyboard holds its values over the local
            // writes below until it is stopped.
            _layoutTransitionStoryboard?.Stop();
            _layoutTransitionStoryboard = null;

            double pageHeight = ActualHeight;
            // ActualHeight is 0 before layout; MinHeight is then left as it was.
            if (pageHeight > 0)
            {
                ContentGrid.MinHeight = pageHeight;
            }

            double topMargin = CalculateTopMargin(pageHeight);

            if (!animate)
            {
                // Clears offsets that an interrupted transition may have left behind.
                TopSpacerTranslate.Y = 0;
                CompletionPanelTranslate.Y = 0;

                if (isManualMode)
                {
                    TopSpacer.Margin = new Thickness(0, 16, 0, 16);
                    CompletionPanel.Visibility = Visibility.Visible;
                    CompletionPanel.Opacity = 1;
                }
                else
                {
                    TopSpacer.Margin = new Thickness(0, topMargin, 0, 16);
                    CompletionPanel.Visibility = Visibility.Collapsed;
                    CompletionPanel.Opacity = 0;
                }

                return;
            }

            var storyboard = new Storyboard();

            if (isManualMode)
            {
                // Distance the section travels. Below 20 it is raised to 30 so the move stays
                // visible. Example: margin 223 gives 207, and the panel offset is min(227, 50) =
                // 50.
                double shift = topMargin - 16;
                if (shift < 20)
                {
                    shift = 30;
                }

                // Keep the top section visually in place, then slide it up
                TopSpacer.Margin = new Thickness(0, 16, 0, 16);
                TopSpacerTranslate.Y = shift;

                CompletionPanel.Visibility = Visibility.Visible;
                CompletionPanel.Opacity = 0;

                double panelOffset = Math.Min(shift + 20, 50);
                CompletionPanelTranslate.Y = panelOffset;

                storyboard.Children.Add(CreateEaseOutAnimation(TopSpacerTranslate, "Y", shift, 0, 350));
                storyboard.Children.Add(CreateEaseOutAnimation(CompletionPanelTranslate, "Y", panelOffset, 0, 370));
                storyboard.Children.Add(CreateEaseOutAnimation(CompletionPanel, "Opacity", 0, 1, 270));
            }
            else
            {
                // Jumps to the top without animation (the last argument is true) before the
                // section is recentered.
                if (MainScrollViewer != null && MainScrollViewer.VerticalOffset > 0)
                {
                    MainScrollViewer.ChangeView(null, 0, null, true);
                }

                double shift = topMargin - 16;
                if (shift < 20)
                {
                    shift = 30;
                }

                // Keep the top section visually in place, then slide it down
                TopSpacer.Margin = new Thickness(0, topMargin, 0, 16);
                TopSpacerTranslate.Y = -shift;

                double fromOpacity = CompletionPanel.Opacity > 0 ? CompletionPanel.Opacity : 1;
                storyboard.Children.Add(CreateEaseOutAnimation(CompletionPanel, "Opacity", fromOpacity, 0, 200));
                storyboard.Children.Add(CreateEaseOutAnimation(CompletionPanelTranslate, "Y", CompletionPanelTranslate.Y, 24, 200));
                storyboard.Children.Add(CreateEaseOutAnimation(TopSpacerTranslate, "Y", -shift, 0, 350));

                // Only the return to automatic mode needs cleanup. The manual transition ends at
                // the values it animates to.
                storyboard.Completed += OnLayoutTransitionCompleted;
            }

            _layoutTransitionStoryboard = storyboard;
            storyboard.Begin();
        }

        private static DoubleAnimation CreateEaseOutAnimation(DependencyObject target, string propertyPath, double from, double to, double milliseconds)
        {
            var animation = new DoubleAnimation
            {
                From = from,
                To = to,
                Duration = TimeSpan.FromMilliseconds(milliseconds),
                EasingFunction = new CubicEase { EasingMode = EasingMode.EaseOut },
                EnableDependentAnimation = true
            };

            Storyboard.SetTarget(animation, target);
            Storyboard.SetTargetProperty(animation, propertyPath);
            return animation;
        }

        private void OnLayoutTransitionCompleted(object? sender, object e)
        {
            // The mode may have switched back to manual in the meantime; the panel is then left
            // visible.
            if (!ViewModel.IsManualMode)
            {
                // The storyboard holds its end values over local writes until it is stopped.
                (sender as Storyboard)?.Stop();
                CompletionPanel.Visibility = Visibility.Collapsed;
                CompletionPanelTranslate.Y = 0;
                CompletionPanel.Opacity = 0;
            }
        }

        /// <summary>
        /// Handles shimmer effect when scanning starts
        /// </summary>
        private void HandleScanningStartShimmer(bool isScanning)
        {
            if (isScanning)
            {
                AnimateEntryStoryboard.Begin();
                ShimmerStoryboard.Begin();
                return;
            }

            AnimateEntryStoryboard.Stop();
            ShimmerStoryboard.Stop();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            // Called here and again in OnPageLoaded, so StartMonitoring, like StopMonitoring, must
            // tolerate repeated calls.
            ViewModel.StartMonitoring();

            HandleScanningStartShimmer(ViewModel.IsScanning);

            UpdateLayout(_viewModel.IsManualMode, animate: false);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            ViewModel.StopMonitoring();
            AnimateEntryStoryboard.Stop();
            ShimmerStoryboard.Stop();
            _layoutTransitionStoryboard?.Stop();
            _layoutTransitionStoryboard = null;
        }

        private void OnPageSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Resizing recomputes the margins and snaps to them; UpdateLayout stops any running
            // transition.
            UpdateLayout(ViewModel.IsManualMode, animate: false);
        }

        private void OnPageLoaded(object sender, RoutedEventArgs e)
        {
            // Removing the handler first keeps a second Loaded event from subscribing it twice.
            ViewModel.PropertyChanged -= OnViewModelPropertyChanged;
            ViewModel.PropertyChanged += OnViewModelPropertyChanged;
            ViewModel.StartMonitoring();
            HandleScanningStartShimmer(ViewModel.IsScanning);
            UpdateLayout(ViewModel.IsManualMode, animate: false);
        }

        private void OnPageUnloaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing stops the view model from calling into a page that has left the tree.
            ViewModel.PropertyChanged -= OnViewModelPropertyChanged;
            ViewModel.StopMonitoring();
            AnimateEntryStoryboard.Stop();
            ShimmerStoryboard.Stop();
            _layoutTransitionStoryboard?.Stop();
            _layoutTransitionStoryboard = null;
        }

        private void OnSuccessButtonPointerEntered(object sender, PointerRoutedEventArgs e)
        {
            // Grows the button by 3 percent while the pointer is over it.
            AnimateSuccessButtonScale(1.03);
        }

        private void OnSuccessButtonPointerExited(object sender, PointerRoutedEventArgs e)
        {
            AnimateSuccessButtonScale(1.0);
        }

        private void OnSuccessButtonPointerCaptureLost(object sender, PointerRoutedEventArgs e)
        {
            // Losing capture resets the scale too, so the button is not left enlarged when no exit
            // event follows.
            AnimateSuccessButtonScale(1.0);
        }
    }
}
