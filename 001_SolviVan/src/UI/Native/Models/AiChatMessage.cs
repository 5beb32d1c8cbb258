/*
 * Holds one chat entry, serialized under snake_case JSON names and bound to the UI through
 * property-change notifications. The setters of Sender, Message, IsStreaming, Reasoning and
 * IsReasoningExpanded raise change events for every computed flag that reads them, so dependent
 * bindings refresh together. Computed flags are marked JsonIgnore and are derived again from the
 * stored fields after loading.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace SolviVan.UI.Native.Models;

public class AiChatMessage : ObservableObject
{
    /// <summary>
    /// The "N" format gives 32 hex digits without hyphens, and an id present in the JSON replaces
    /// this default.
    /// </summary>
    [JsonPropertyName("id")]
    public string Id { get; set; } = Guid.NewGuid().ToString("N");

    [JsonPropertyName("sender")]
    public string Sender
    {
        get => _sender;
        set
        {
            // IsLoading is in this list because it reads IsAi. SetProperty returns false for an
            // equal value, so no events fire then.
            if (SetProperty(ref _sender, value))
            {
                OnPropertyChanged(nameof(IsUser));
                OnPropertyChanged(nameof(IsAi));
                OnPropertyChanged(nameof(IsSystem));
                OnPropertyChanged(nameof(IsLoading));
            }
        }
    }
    private string _sender = "User";

    [JsonPropertyName("message")]
    public string Message
    {
        get => _message;
        set
        {
            if (SetProperty(ref _message, value))
            {
                // When a streamed reply gets its first non-blank text, this event lets IsLoading
                // flip to false.
                OnPropertyChanged(nameof(IsLoading));
                OnPropertyChanged(nameof(HasContent));
            }
        }
    }
    private string _message = string.Empty;

    [JsonPropertyName("reasoning")]
    public string Reasoning
    {
        get => _reasoning;
        set
        {
            if (SetProperty(ref _reasoning, value))
            {
                OnPropertyChanged(nameof(HasReasoning));
            }
        }
    }
    private string _reasoning = string.Empty;

    [JsonIgnore]
    public bool HasReasoning => !string.IsNullOrWhiteSpace(Reasoning);

    /// <summary>
    /// This field is not serialized, so every message loaded from JSON starts with its reasoning
    /// collapsed.
    /// </summary>
    private bool _isReasoningExpanded = false;
    [JsonIgnore]
    public bool IsReasoningExpanded
    {
        get => _isReasoningExpanded;
        set
        {
            if (SetProperty(ref _isReasoningExpanded, value))
            {
                OnPropertyChanged(nameof(ReasoningChevronGlyph));
            }
        }
    }

    [JsonIgnore]
    public string ReasoningChevronGlyph => IsReasoningExpanded ? "\uE70E" : "\uE70D";

    private IRelayCommand? _toggleReasoningCommand;
    /// <summary>
    /// The command is created on first access and cached, so bindings always get the same instance.
    /// </summary>
    [JsonIgnore]
    public IRelayCommand ToggleReasoningCommand => _toggleReasoningCommand ??= new RelayCommand(ToggleReasoning);

    public void ToggleReasoning()
    {
        IsReasoningExpanded = !IsReasoningExpanded;
    }

    /// <summary>
    /// This is local time, not UTC. FormattedTime shows it as 24-hour hours and minutes, for
    /// example 14:05.
    /// </summary>
    [JsonPropertyName("timestamp")]
    public DateTime Timestamp { get; set; } = DateTime.Now;

    private string _actionTaken = string.Empty;
    [JsonPropertyName("action_taken")]
    public string ActionTaken
    {
        get => _actionTaken;
        set => SetProperty(ref _actionTaken, value);
    }

    private bool _isStreaming = false;
    [JsonPropertyName("is_streaming")]
    public bool IsStreaming
    {
        get => _isStreaming;
        set
        {
            if (SetProperty(ref _isStreaming, value))
                OnPropertyChanged(nameof(IsLoading));
        }
    }

    [JsonPropertyName("suggested_actions")]
    public List<string>? SuggestedActions { get; set; }

    /// <summary>
    /// The comparison ignores case, so "user" matches. A Sender naming none of the three roles
    /// leaves IsUser, IsAi and IsSystem all false.
    /// </summary>
    [JsonIgnore]
    public bool IsUser => string.Equals(Sender, "User", StringComparison.OrdinalIgnoreCase);

    [JsonIgnore]
    public bool IsAi => string.Equals(Sender, "Ai", StringComparison.OrdinalIgnoreCase);

    [JsonIgnore]
    public bool IsSystem => string.Equals(Sender, "System", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Sender "Ai", IsStreaming true and Message "" give true. Any non-AI message is never loading.
    /// </summary>
    [JsonIgnore]
    public bool IsLoading => IsAi && IsStreaming && string.IsNullOrWhiteSpace(Message);

    [JsonIgnore]
    public bool HasContent => !string.IsNullOrWhiteSpace(Message);

    [JsonIgnore]
    public string FormattedTime => Timestamp.ToString("HH:mm");
}
