/*
 * Holds a system snapshot (CPU, RAM, uptime, OS version and per-disk usage) read from snake_case
 * JSON fields, and exposes it as bindable observable objects. A newly deserialized snapshot is
 * copied into a long-lived instance through UpdateFrom, which assigns each property and reconciles
 * the disk list in place instead of replacing it. Display strings are computed on read, and the
 * generated change hooks raise their notifications whenever a value they depend on changes.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.Json.Serialization;

namespace SolviVan.UI.Native.Models;

public partial class DiskMetric : ObservableObject
{
    [ObservableProperty]
    [property: JsonPropertyName("name")]
    private string _name = string.Empty;

    [ObservableProperty]
    [property: JsonPropertyName("mount_point")]
    private string _mountPoint = string.Empty;

    [ObservableProperty]
    [property: JsonPropertyName("total_bytes")]
    private ulong _totalBytes;

    [ObservableProperty]
    [property: JsonPropertyName("available_bytes")]
    private ulong _availableBytes;

    [ObservableProperty]
    [property: JsonPropertyName("used_bytes")]
    private ulong _usedBytes;

    [ObservableProperty]
    [property: JsonPropertyName("file_system")]
    private string _fileSystem = string.Empty;

    /// <summary>
    /// Guards against a zero total so an empty or unreported disk reads 0 instead of dividing by
    /// zero; for example 50 used of 200 total gives 25.0, shown as "25.0%".
    /// </summary>
    public double UsedPercent => TotalBytes > 0 ? (double)UsedBytes / TotalBytes * 100.0 : 0;
    public string FormattedPercent => $"{UsedPercent:F1}%";
    public string FormattedUsed => FormatBytes(UsedBytes);
    public string FormattedTotal => FormatBytes(TotalBytes);

    /// <summary>
    /// Copies field by field into this existing instance so bound views keep the same object; the
    /// generated setters notify only for values that actually differ.
    /// </summary>
    public void UpdateFrom(DiskMetric source)
    {
        Name = source.Name;
        MountPoint = source.MountPoint;
        TotalBytes = source.TotalBytes;
        AvailableBytes = source.AvailableBytes;
        UsedBytes = source.UsedBytes;
        FileSystem = source.FileSystem;
    }

    private static string FormatBytes(ulong bytes)
    {
        // Thresholds are powers of 1024 (2^30 and 2^20); 1_610_612_736 bytes shows "1.5 GB", and
        // anything under 1_048_576 falls through to KB, so 512 bytes shows "0.5 KB" and zero shows
        // "0.0 KB".
        if (bytes >= 1_073_741_824) return $"{bytes / 1_073_741_824.0:F1} GB";
        if (bytes >= 1_048_576) return $"{bytes / 1_048_576.0:F1} MB";
        return $"{bytes / 1024.0:F1} KB";
    }

    /// <summary>
    /// The generated setter calls this after TotalBytes changes; UsedPercent, FormattedPercent and
    /// FormattedTotal are computed, so without these notifications bindings to them would go stale.
    /// </summary>
    partial void OnTotalBytesChanged(ulong value)
    {
        OnPropertyChanged(nameof(UsedPercent));
        OnPropertyChanged(nameof(FormattedPercent));
        OnPropertyChanged(nameof(FormattedTotal));
    }

    partial void OnUsedBytesChanged(ulong value)
    {
        OnPropertyChanged(nameof(UsedPercent));
        OnPropertyChanged(nameof(FormattedPercent));
        OnPropertyChanged(nameof(FormattedUsed));
    }
}

public partial class SystemMetrics : ObservableObject
{
    [ObservableProperty]
    [property: JsonPropertyName("cpu_usage_percent")]
    private float _cpuUsagePercent;

    [ObservableProperty]
    [property: JsonPropertyName("cpu_count")]
    private int _cpuCount;

    [ObservableProperty]
    [property: JsonPropertyName("cpu_name")]
    private string _cpuName = string.Empty;

    [ObservableProperty]
    [property: JsonPropertyName("total_ram_bytes")]
    private ulong _totalRamBytes;

    [ObservableProperty]
    [property: JsonPropertyName("used_ram_bytes")]
    private ulong _usedRamBytes;

    [ObservableProperty]
    [property: JsonPropertyName("free_ram_bytes")]
    private ulong _freeRamBytes;

    [ObservableProperty]
    [property: JsonPropertyName("ram_usage_percent")]
    private float _ramUsagePercent;

    [ObservableProperty]
    [property: JsonPropertyName("uptime_seconds")]
    private ulong _uptimeSeconds;

    [ObservableProperty]
    [property: JsonPropertyName("os_version")]
    private string _osVersion = string.Empty;

    [ObservableProperty]
    [property: JsonPropertyName("disks")]
    private ObservableCollection<DiskMetric> _disks = new();

    [ObservableProperty]
    [property: JsonPropertyName("timestamp")]
    private ulong _timestamp;

    public string FormattedCpuPercent => $"{CpuUsagePercent:F1}%";
    public string FormattedRamPercent => $"{RamUsagePercent:F1}%";
    public string FormattedUsedRam => FormatBytes(UsedRamBytes);
    public string FormattedTotalRam => FormatBytes(TotalRamBytes);

    public void UpdateFrom(SystemMetrics source)
    {
        CpuUsagePercent = source.CpuUsagePercent;
        CpuCount = source.CpuCount;
        CpuName = source.CpuName;
        TotalRamBytes = source.TotalRamBytes;
        UsedRamBytes = source.UsedRamBytes;
        FreeRamBytes = source.FreeRamBytes;
        RamUsagePercent = source.RamUsagePercent;
        UptimeSeconds = source.UptimeSeconds;
        OsVersion = source.OsVersion;
        Timestamp = source.Timestamp;

        // Disks is reconciled rather than reassigned, so the collection instance that views are
        // bound to survives across updates.
        SynchronizeDisks(source.Disks);
    }

    /// <summary>
    /// Matches disks by key without regard to case: each source disk updates its matching entry or
    /// is appended as a new one, then entries whose key was not seen are removed. If the source
    /// holds two disks with the same key, both write into one entry and the last one wins.
    /// </summary>
    private void SynchronizeDisks(IReadOnlyList<DiskMetric> sourceDisks)
    {
        var seenKeys = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        foreach (var sourceDisk in sourceDisks)
        {
            var key = GetDiskKey(sourceDisk);
            seenKeys.Add(key);

            var existingDisk = Disks.FirstOrDefault(disk =>
                string.Equals(GetDiskKey(disk), key, StringComparison.OrdinalIgnoreCase));

            if (existingDisk is null)
            {
                existingDisk = new DiskMetric();
                Disks.Add(existingDisk);
            }

            existingDisk.UpdateFrom(sourceDisk);
        }

        // Walks backward so RemoveAt does not shift the indices still to be visited.
        for (var index = Disks.Count - 1; index >= 0; index--)
        {
            if (!seenKeys.Contains(GetDiskKey(Disks[index])))
            {
                Disks.RemoveAt(index);
            }
        }
    }

    private static string GetDiskKey(DiskMetric disk)
    {
        // The mount point identifies a disk; a blank or whitespace mount point falls back to the
        // name.
        return string.IsNullOrWhiteSpace(disk.MountPoint) ? disk.Name : disk.MountPoint;
    }

    private static string FormatBytes(ulong bytes)
    {
        if (bytes >= 1_073_741_824) return $"{bytes / 1_073_741_824.0:F1} GB";
        if (bytes >= 1_048_576) return $"{bytes / 1_048_576.0:F1} MB";
        return $"{bytes / 1024.0:F1} KB";
    }

    /// <summary>
    /// Each hook refreshes the one formatted string built from its value.
    /// </summary>
    partial void OnCpuUsagePercentChanged(float value)
    {
        OnPropertyChanged(nameof(FormattedCpuPercent));
    }

    partial void OnTotalRamBytesChanged(ulong value)
    {
        OnPropertyChanged(nameof(FormattedTotalRam));
    }

    partial void OnUsedRamBytesChanged(ulong value)
    {
        OnPropertyChanged(nameof(FormattedUsedRam));
    }

    partial void OnRamUsagePercentChanged(float value)
    {
        OnPropertyChanged(nameof(FormattedRamPercent));
    }
}
