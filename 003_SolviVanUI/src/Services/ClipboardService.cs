/*
 * Copies plain text to and reads it from the system clipboard, running each operation on the UI
 * thread through the injected dispatcher service so callers on any thread can await it.
 */
using System;
using System.Threading.Tasks;
using Windows.ApplicationModel.DataTransfer;

namespace SolviVan.UI.Services;

public sealed class ClipboardService : IClipboardService
{
    private readonly IDispatcherService _dispatcher;

    public ClipboardService(IDispatcherService dispatcher)
    {
        _dispatcher = dispatcher ?? throw new ArgumentNullException(nameof(dispatcher));
    }

    public Task SetTextAsync(string text)
    {
        // A null argument throws right away, before anything is dispatched to the UI thread.
        ArgumentNullException.ThrowIfNull(text);

        return _dispatcher.ExecuteOnUIThreadAsync(() =>
        {
            var data = new DataPackage();
            data.SetText(text);
            Clipboard.SetContent(data);
        });
    }

    public Task<string?> GetTextAsync()
    {
        return _dispatcher.ExecuteOnUIThreadAsync(async () =>
        {
            var content = Clipboard.GetContent();
            // When the clipboard holds no text format, such as only an image, the result is null.
            if (content.Contains(StandardDataFormats.Text))
            {
                return await content.GetTextAsync();
            }
            return null;
        });
    }
}
