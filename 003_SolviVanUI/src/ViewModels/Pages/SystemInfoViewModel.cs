using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Win32;
using SolviVan.UI.Native.Models;
using SolviVan.UI.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace SolviVan.UI.ViewModels.Pages;

/// <summary>
/// System information page: live CPU, RAM and disks from the Core, local hardware, OS and
/// network facts, and RAM purge.
/// </summary>
public sealed partial class SystemInfoViewModel : ObservableObject, IDisposable
{
    private readonly ICoreService _core;
    private readonly ILocalizationService _localization;
    private readonly IDialogService _dialogs;
    private readonly IDispatcherService _dispatcher;
    private readonly IDispatcherTimer _metricsTimer;
    private bool _isRefreshingMetrics;
    private bool _hardwareLoaded;

    private readonly SystemMetrics _metrics = new();

    public float CpuUsagePercent => _metrics.CpuUsagePercent;
    public string FormattedCpuPercent => _metrics.FormattedCpuPercent;
    public string CpuName => !string.IsNullOrWhiteSpace(_metrics.CpuName)
        ? _metrics.CpuName
        : Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER") ?? string.Empty;
    public string FormattedCpuCores => _localization.Format("SystemInfo.CpuCoresFormat",
        _metrics.CpuCount > 0 ? _metrics.CpuCount : Environment.ProcessorCount);
    public float RamUsagePercent => _metrics.RamUsagePercent;
    public string FormattedRamPercent => _metrics.FormattedRamPercent;
    public string FormattedUsedRam => _metrics.FormattedUsedRam;
    public string FormattedRamFreeText => _localization.Format("SystemInfo.RamFreeFormat",
        CleanItem.FormatBytes(_metrics.FreeRamBytes), _metrics.FormattedTotalRam);
    public ObservableCollection<DiskMetric> Disks => _metrics.Disks;

    /// <summary>
    /// Time since Windows started, read locally so it keeps counting without the Core.
    /// </summary>
    public string FormattedUptime
    {
        get
        {
            TimeSpan ts = TimeSpan.FromMilliseconds(Environment.TickCount64);
            return _localization.Format("SystemInfo.UptimeFormat", ts.Days, ts.Hours, ts.Minutes);
        }
    }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsNotPurgingRam))]
    private bool _isPurgingRam;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasStatusMessage))]
    private string _statusMessage = string.Empty;

    [ObservableProperty]
    private string _networkStatus = string.Empty;

    [ObservableProperty]
    private string _ipAddress = string.Empty;

    [ObservableProperty]
    private string _networkAdapterName = string.Empty;

    [ObservableProperty]
    private string _gpuName = string.Empty;

    [ObservableProperty]
    private string _biosVersion = string.Empty;

    [ObservableProperty]
    private string _motherboard = string.Empty;

    [ObservableProperty]
    private string _deviceModel = string.Empty;

    [ObservableProperty]
    private string _userName = string.Empty;

    [ObservableProperty]
    private string _computerName = string.Empty;

    [ObservableProperty]
    private string _installDate = string.Empty;

    [ObservableProperty]
    private string _osArchitecture = string.Empty;

    [ObservableProperty]
    private string _osBuild = string.Empty;

    [ObservableProperty]
    private string _osDisplayVersion = string.Empty;

    [ObservableProperty]
    private string _osName = string.Empty;

    public bool IsNotPurgingRam => !IsPurgingRam;
    public bool HasStatusMessage => !string.IsNullOrEmpty(StatusMessage);

    public SystemInfoViewModel(
        ICoreService core,
        ILocalizationService localization,
        IDialogService dialogs,
        IDispatcherService dispatcher)
    {
        _core = core;
        _localization = localization;
        _dialogs = dialogs;
        _dispatcher = dispatcher ?? throw new ArgumentNullException(nameof(dispatcher));
        _localization.LanguageChanged += OnLanguageChanged;

        LoadLocalFacts();

        _metricsTimer = _dispatcher.CreateTimer();
        _metricsTimer.Interval = TimeSpan.FromSeconds(1);
        _metricsTimer.Tick += OnMetricsTimerTick;
    }

    public void StartMonitoring()
    {
        // Network facts can change between visits; the rest of the local facts do not.
        RefreshNetworkFacts();
        if (!_hardwareLoaded)
            _ = LoadHardwareAsync();
        _ = RefreshMetricsAsync();

        if (!_metricsTimer.IsEnabled)
            _metricsTimer.Start();
    }

    public void StopMonitoring()
    {
        if (_metricsTimer.IsEnabled)
            _metricsTimer.Stop();
    }

    /// <summary>
    /// async void is required by the timer event signature; RefreshMetricsAsync catches its own
    /// errors.
    /// </summary>
    private async void OnMetricsTimerTick(object? sender, EventArgs e)
    {
        try
        {
            await RefreshMetricsAsync();
        }
        catch
        {
            // ignore poll errors
        }
    }

    private async Task RefreshMetricsAsync()
    {
        // A slow metrics call is not overlapped by the next tick; a request made meanwhile is
        // dropped.
        if (_isRefreshingMetrics) return;

        _isRefreshingMetrics = true;
        try
        {
            var newMetrics = await _core.GetSystemMetricsAsync();
            // A snapshot reporting no CPUs is unusable and the previous figures are kept.
            if (newMetrics == null || newMetrics.CpuCount <= 0) return;

            // Updated in place, so the disks keep their DiskMetric instances and update through
            // their own notifications.
            _metrics.UpdateFrom(newMetrics);

            OnPropertyChanged(nameof(CpuUsagePercent));
            OnPropertyChanged(nameof(FormattedCpuPercent));
            OnPropertyChanged(nameof(CpuName));
            OnPropertyChanged(nameof(FormattedCpuCores));
            OnPropertyChanged(nameof(RamUsagePercent));
            OnPropertyChanged(nameof(FormattedRamPercent));
            OnPropertyChanged(nameof(FormattedUsedRam));
            OnPropertyChanged(nameof(FormattedRamFreeText));
        }
        catch
        {
            // ignore poll errors
        }
        finally
        {
            _isRefreshingMetrics = false;
            OnPropertyChanged(nameof(FormattedUptime));
        }
    }

    [RelayCommand]
    public async Task PurgeRamAsync()
    {
        if (IsPurgingRam) return;

        IsPurgingRam = true;
        StatusMessage = _localization.GetString("SystemInfo.Status.Purging");

        try
        {
            var freed = await _core.PurgeRamAsync();
            await RefreshMetricsAsync();

            // Whole megabytes, truncated; anything under 1 MB shows the already-optimized message.
            ulong freedMb = freed / 1048576;
            StatusMessage = freedMb > 0
                ? _localization.Format("SystemInfo.Status.PurgeComplete", freedMb)
                : _localization.GetString("SystemInfo.Status.PurgeOptimized");
            DelayedClearStatus();
        }
        catch (Exception ex)
        {
            StatusMessage = string.Empty;
            // IPC bridge access denied / license check failures show styled dialogs
            if (ex.Message.Contains("Access denied", StringComparison.OrdinalIgnoreCase) ||
                ex.Message.Contains("IPC", StringComparison.OrdinalIgnoreCase))
            {
                var licMessage = _localization.GetString("License.ActivationMessage");
                await _dialogs.ShowLicenseRequiredAsync(licMessage);
            }
            else
            {
                var title = _localization.GetString("SystemInfo.Status.PurgeFailed");
                await _dialogs.ShowAlertAsync(title, ex.Message);
            }
        }
        finally
        {
            IsPurgingRam = false;
        }
    }

    /// <summary>
    /// The purge result floats over the page, so it is cleared after a few seconds unless a newer
    /// message replaced it.
    /// </summary>
    private void DelayedClearStatus(int delayMs = 4000)
    {
        var shown = StatusMessage;
        _ = Task.Delay(delayMs).ContinueWith(_ => _dispatcher.ExecuteOnUIThread(() =>
        {
            if (StatusMessage == shown && !IsPurgingRam) StatusMessage = string.Empty;
        }));
    }

    /// <summary>
    /// GPU vendor as the Core detects it; the page keeps the unavailable text when detection
    /// fails.
    /// </summary>
    private async Task LoadHardwareAsync()
    {
        _hardwareLoaded = true;
        try
        {
            var hardware = await _core.DetectHardwareConditionsAsync();
            if (hardware != null && !string.IsNullOrWhiteSpace(hardware.GpuVendor))
                GpuName = hardware.GpuVendor;
            else
                _hardwareLoaded = false;
        }
        catch
        {
            // tried again on the next visit
            _hardwareLoaded = false;
        }
    }

    /// <summary>
    /// Facts read from the running process: identity and OS. BIOS, board, model and install date
    /// have no local source here and show the unavailable text.
    /// </summary>
    private void LoadLocalFacts()
    {
        var unavailable = _localization.GetString("SystemInfo.Unavailable");

        UserName = Environment.UserName;
        ComputerName = Environment.MachineName;
        OsName = RuntimeInformation.OSDescription;
        OsArchitecture = RuntimeInformation.OSArchitecture.ToString();
        OsBuild = Environment.OSVersion.Version.Build.ToString();

        if (!_hardwareLoaded) GpuName = unavailable;
        OsDisplayVersion = BiosVersion = Motherboard = DeviceModel = InstallDate = unavailable;
        if (!OperatingSystem.IsWindows()) return;

        // Firmware and install facts as Windows keeps them in HKLM; a missing value stays unavailable.
        using var bios = Registry.LocalMachine.OpenSubKey(@"HARDWARE\DESCRIPTION\System\BIOS");
        using var os = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
        string Read(RegistryKey? key, params string[] names)
        {
            var parts = names.Select(n => key?.GetValue(n)?.ToString()?.Trim()).Where(v => !string.IsNullOrEmpty(v)).ToArray();
            return parts.Length == 0 ? unavailable : string.Join(" ", parts);
        }
        BiosVersion = Read(bios, "BIOSVersion");
        Motherboard = Read(bios, "BaseBoardManufacturer", "BaseBoardProduct");
        DeviceModel = Read(bios, "SystemManufacturer", "SystemProductName");
        OsDisplayVersion = Read(os, "DisplayVersion");
        if (os?.GetValue("InstallDate") is int seconds)
            InstallDate = DateTimeOffset.FromUnixTimeSeconds((uint)seconds).LocalDateTime.ToString("d");
    }

    /// <summary>
    /// Picks the adapter that is up and carries a default gateway (else the first one up that is
    /// not loopback or tunnel) and shows its type, IPv4 address and description.
    /// </summary>
    private void RefreshNetworkFacts()
    {
        try
        {
            var candidates = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up &&
                            n.NetworkInterfaceType != NetworkInterfaceType.Loopback &&
                            n.NetworkInterfaceType != NetworkInterfaceType.Tunnel)
                .ToList();
            var adapter = candidates.FirstOrDefault(n => n.GetIPProperties().GatewayAddresses
                              .Any(g => !g.Address.Equals(System.Net.IPAddress.Any) && !g.Address.Equals(System.Net.IPAddress.IPv6Any)))
                          ?? candidates.FirstOrDefault();

            if (adapter is null)
            {
                NetworkStatus = _localization.GetString("SystemInfo.Network.Disconnected");
                IpAddress = string.Empty;
                NetworkAdapterName = string.Empty;
                return;
            }

            NetworkStatus = adapter.NetworkInterfaceType switch
            {
                NetworkInterfaceType.Wireless80211 => _localization.GetString("SystemInfo.Network.WiFi"),
                NetworkInterfaceType.Ethernet or NetworkInterfaceType.GigabitEthernet or NetworkInterfaceType.FastEthernetT
                    => _localization.GetString("SystemInfo.Network.Ethernet"),
                var other => other.ToString(),
            };
            var addresses = adapter.GetIPProperties().UnicastAddresses;
            var ip = addresses.FirstOrDefault(a => a.Address.AddressFamily == AddressFamily.InterNetwork)
                     ?? addresses.FirstOrDefault();
            IpAddress = ip?.Address.ToString() ?? string.Empty;
            NetworkAdapterName = adapter.Description;
        }
        catch
        {
            NetworkStatus = _localization.GetString("SystemInfo.Network.Unknown");
        }
    }

    private void OnLanguageChanged(object? sender, EventArgs e)
    {
        LoadLocalFacts();
        RefreshNetworkFacts();
        OnPropertyChanged(nameof(FormattedUptime));
        OnPropertyChanged(nameof(FormattedCpuCores));
        OnPropertyChanged(nameof(FormattedRamFreeText));
        if (IsPurgingRam)
            StatusMessage = _localization.GetString("SystemInfo.Status.Purging");
    }

    public void Dispose()
    {
        _localization.LanguageChanged -= OnLanguageChanged;
        _metricsTimer.Stop();
    }
}
