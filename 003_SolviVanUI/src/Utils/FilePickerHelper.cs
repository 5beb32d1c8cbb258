using Windows.Storage.Pickers;

namespace SolviVan.UI.Utils;

/// <summary>
/// File and folder pickers owned by the main window (an unpackaged app must hand the picker its
/// window handle).
/// </summary>
public static class FilePickerHelper
{
    public static async Task<string?> PickFileAsync()
    {
        var picker = new FileOpenPicker();
        picker.FileTypeFilter.Add("*");
        InitializeWithMainWindow(picker);
        var file = await picker.PickSingleFileAsync();
        return file?.Path;
    }

    public static async Task<string?> PickFolderAsync()
    {
        var picker = new FolderPicker();
        picker.FileTypeFilter.Add("*");
        InitializeWithMainWindow(picker);
        var folder = await picker.PickSingleFolderAsync();
        return folder?.Path;
    }

    private static void InitializeWithMainWindow(object picker)
    {
        if (GalveVo.App.MainWindow is { } window)
            WinRT.Interop.InitializeWithWindow.Initialize(picker, WinRT.Interop.WindowNative.GetWindowHandle(window));
    }
}
