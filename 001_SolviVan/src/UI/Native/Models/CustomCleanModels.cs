using System.Text.Json.Serialization;

namespace SolviVan.UI.Native.Models;

public class CustomCleanRule
{
    [JsonPropertyName("id")]
    public string Id { get; set; } = string.Empty;

    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;

    [JsonPropertyName("path")]
    public string Path { get; set; } = string.Empty;

    [JsonPropertyName("pattern")]
    public string? Pattern { get; set; }
}

/// <summary>A file found by the custom rules; the UI passes these through without reading them.</summary>
public class CustomScanItem
{
    [JsonPropertyName("id")]
    public string Id { get; set; } = string.Empty;

    [JsonPropertyName("path")]
    public string Path { get; set; } = string.Empty;

    [JsonPropertyName("size_bytes")]
    public ulong SizeBytes { get; set; }
}

public class CustomCleanReport
{
    [JsonPropertyName("cleaned_count")]
    public uint CleanedCount { get; set; }

    [JsonPropertyName("freed_bytes")]
    public ulong FreedBytes { get; set; }
}

/// <summary>
/// The scheduled clean: ScheduleType is "daily", "weekly" or "monthly", DayOfWeek "MON".."SUN",
/// Time "HH:mm".
/// </summary>
public class SchedulerStatus
{
    [JsonPropertyName("is_enabled")]
    public bool IsEnabled { get; set; }

    [JsonPropertyName("schedule_type")]
    public string ScheduleType { get; set; } = string.Empty;

    [JsonPropertyName("day_of_week")]
    public string? DayOfWeek { get; set; }

    [JsonPropertyName("day_of_month")]
    public uint? DayOfMonth { get; set; }

    [JsonPropertyName("time")]
    public string Time { get; set; } = string.Empty;

    [JsonPropertyName("next_run_time")]
    public string? NextRunTime { get; set; }

    [JsonPropertyName("message")]
    public string Message { get; set; } = string.Empty;

    [JsonPropertyName("schedule_type_display")]
    public string ScheduleTypeDisplay { get; set; } = string.Empty;
}

public class SchedulerRunNowResponse
{
    [JsonPropertyName("success")]
    public bool Success { get; set; }
}

/// <summary>Messenger notice that the scheduled clean changed; null means "reload it".</summary>
public sealed record SchedulerUpdatedMessage(SchedulerStatus? Status);
