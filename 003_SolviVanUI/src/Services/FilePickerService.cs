/*
 * Exposes file and folder picking through IFilePickerService by delegating each call to
 * FilePickerHelper.
 */
using SolviVan.UI.Utils;

namespace SolviVan.UI.Services;

public sealed class FilePickerService : IFilePickerService
{
    public Task<string?> PickFileAsync() => FilePickerHelper.PickFileAsync();

    public Task<string?> PickFolderAsync() => FilePickerHelper.PickFolderAsync();
}
