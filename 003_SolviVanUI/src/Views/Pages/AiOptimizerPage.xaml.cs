/*
 * Code-behind for a chat page. It sends a message when Enter is pressed and keeps the chat scroll
 * viewer at the bottom whenever messages change or the view model asks. Its event subscriptions
 * are attached on Loaded and removed on Unloaded.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Input;
using SolviVan.UI.ViewModels.Pages;
using GalveVo;
using Windows.System;

namespace SolviVan.UI.Views.Pages;

public sealed partial class AiOptimizerPage : INavigableView<AiOptimizerViewModel>
{
    public AiOptimizerViewModel ViewModel { get; }

    /// <summary>
    /// Resolves the view model from the app's service container when no instance is passed in.
    /// </summary>
    public AiOptimizerPage() : this(App.GetRequiredService<AiOptimizerViewModel>())
    {
    }

    public AiOptimizerPage(AiOptimizerViewModel viewModel)
    {
        ViewModel = viewModel;
        DataContext = this;
        InitializeComponent();

        Loaded += OnPageLoaded;
        Unloaded += OnPageUnloaded;
    }

    private void OnChatMessagesChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) =>
        ScrollToBottom();

    private void OnMessageKeyDown(object sender, KeyRoutedEventArgs e)
    {
        if (e.Key == VirtualKey.Enter)
        {
            // Marking Enter handled keeps it from reaching the input control; the send task is
            // discarded and not awaited.
            e.Handled = true;
            _ = ViewModel.SendMessageAsync();
        }
    }

    private void OnPageLoaded(object sender, RoutedEventArgs e)
    {
        // Removing before adding keeps a single subscription if Loaded fires again.
        ViewModel.ChatMessages.CollectionChanged -= OnChatMessagesChanged;
        ViewModel.ChatMessages.CollectionChanged += OnChatMessagesChanged;

        ViewModel.RequestScrollToBottom -= ScrollToBottom;
        ViewModel.RequestScrollToBottom += ScrollToBottom;
    }

    private void OnPageUnloaded(object sender, RoutedEventArgs e)
    {
        ViewModel.ChatMessages.CollectionChanged -= OnChatMessagesChanged;
        ViewModel.RequestScrollToBottom -= ScrollToBottom;
    }

    private void ScrollToBottom()
    {
        // Queued so the scroll runs after the change is laid out; UpdateLayout refreshes
        // ExtentHeight before scrolling to it.
        DispatcherQueue?.TryEnqueue(() =>
        {
            ChatScrollViewer.UpdateLayout();
            ChatScrollViewer.ChangeView(null, ChatScrollViewer.ExtentHeight, null, false);
        });
    }
}
