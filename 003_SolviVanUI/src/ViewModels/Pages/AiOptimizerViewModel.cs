/*
 * Backs an AI assistant page with three jobs: a streamed chat, a catalogue of local models that
 * can be downloaded, selected and deleted, and moving the model files to another folder. A master
 * switch turns the AI on only when the machine has enough RAM and experimental mode is on in
 * settings. Model states, the active model id, the folder override, the switch and the reasoning
 * option are all kept in settings, so a restart starts from the last session. The constructor
 * first fills the list from that stored JSON and then starts an async load of the hardware report
 * and the backend catalogue, which replaces the list when it is not empty. Download progress is
 * read by a background polling loop, and every change it makes to the UI goes through the
 * dispatcher.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using SolviVan.UI.Models;
using SolviVan.UI.Native.Models;
using SolviVan.UI.Services;
using SolviVan.Contracts;
using SolviVan.Contracts.Models;

namespace SolviVan.UI.ViewModels.Pages
{
    public partial class AiOptimizerViewModel : ObservableObject, IDisposable
    {
        private readonly ICoreService _core;
        private readonly IAiService _aiService;
        private readonly ILocalizationService _localization;
        private readonly IDialogService _dialogs;
        private readonly IDispatcherService _dispatcher;
        private readonly IFilePickerService _filePicker;
        private readonly ISettingsService? _settings;
        /// <summary>
        /// Source for the single download polling loop. StartDownloadPollingIfNeeded replaces it,
        /// the loop cancels it when it ends, and Dispose cancels and releases it.
        /// </summary>
        private CancellationTokenSource? _downloadPollingCts;

        [ObservableProperty]
        private bool _isAiEnabled;

        [ObservableProperty]
        private bool _meetsMinimumRam = true;

        /// <summary>
        /// Holds 16 until the hardware report arrives, and stays 16 when the report gives zero or
        /// less, so RamWarningText never shows a zero or negative amount.
        /// </summary>
        [ObservableProperty]
        private double _totalRamGb = 16;

        [ObservableProperty]
        private int _selectedTabIndex;

        [ObservableProperty]
        private string _hardwareSummaryText = string.Empty;

        [ObservableProperty]
        private string _executionBackendText = AiBackendIds.Auto;

        [ObservableProperty]
        private string _recommendedTier = AiModelTiers.Medium;

        [ObservableProperty]
        private string _statusText = string.Empty;

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(CanSend))]
        private string _inputPrompt = string.Empty;

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(CanSend))]
        private bool _isGenerating;

        [ObservableProperty]
        private AiModelInfo? _activeModel;

        [ObservableProperty]
        private string _modelsDirectory = string.Empty;

        [ObservableProperty]
        private bool _isMigratingModels;

        [ObservableProperty]
        private double _migrationProgress;

        [ObservableProperty]
        private string _migrationStatusText = string.Empty;

        [ObservableProperty]
        private bool _showReasoning = true;

        /// <summary>
        /// Formats with no decimals, so a progress of 42.7 shows as "43%".
        /// </summary>
        public string MigrationProgressText => $"{MigrationProgress:F0}%";
        
        public bool CanOperateModels => !IsMigratingModels;

        public bool IsChatTabSelected => SelectedTabIndex == 0;
        public event Action? RequestScrollToBottom;

        public bool IsModelsTabSelected => SelectedTabIndex == 1;

        public ObservableCollection<SegmentedItem> TabOptions { get; }

        public ObservableCollection<AiModelInfo> Models { get; }

        public ObservableCollection<AiChatMessage> ChatMessages { get; }

        /// <summary>
        /// While the AI is on this reads "model name · backend", using "AI Optimizer" when no model
        /// is active. While it is off it shows only the localized inactive text. Every setter that
        /// affects it raises its change by hand, because it is computed.
        /// </summary>
        public string ActiveModelSummary
        {
            get
            {
                if (IsAiEnabled)
                {
                    return (ActiveModel?.Name ?? "AI Optimizer") + " · " + ExecutionBackendText;
                }
                return _localization.GetString("Ai.StatusInactive");
            }
        }

        public bool HasRamWarning => !MeetsMinimumRam;

        /// <summary>
        /// The localized text must have a {0} placeholder, which receives the RAM total as a
        /// double.
        /// </summary>
        public string RamWarningText => string.Format(_localization.GetString("Ai.RamWarning"), TotalRamGb);

        public bool CanSend => IsAiEnabled && !IsGenerating;

        public AiOptimizerViewModel(
            ICoreService core,
            IAiService aiService,
            ILocalizationService localization,
            IDialogService dialogs,
            IDispatcherService dispatcher,
            IFilePickerService filePicker,
            ISettingsService? settings = null)
        {
            _core = core;
            _aiService = aiService;
            _localization = localization;
            _dialogs = dialogs;
            _dispatcher = dispatcher;
            _filePicker = filePicker;
            _settings = settings;
            // Reads the stored value with a default of false, which replaces the field's initial
            // true. The assignment also runs OnShowReasoningChanged, which writes the same value
            // back.
            ShowReasoning = _settings?.GetValue<bool>("AiShowReasoning", false) ?? false;

            // Subscribe to language changes so UI layouts refresh dynamically
            _localization.LanguageChanged += OnLanguageChanged;
            // Only a switch to off is handled (see OnExperimentalModeChanged). Turning
            // experimental mode on does not start the AI by itself.
            CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.Register<ExperimentalModeChangedMessage>(this, OnExperimentalModeChanged);

            TabOptions = new ObservableCollection<SegmentedItem>
            {
                new SegmentedItem { Value = 0, IconGlyph = "\uE8BD", IconSize = 14, LabelKey = "Ai.Tab.Chat", IconAnimationType = IconAnimationType.Pulse },
                new SegmentedItem { Value = 1, IconGlyph = "\uE896", IconSize = 14, LabelKey = "Ai.Tab.Models", IconAnimationType = IconAnimationType.Tilt }
            };
            
            Models = new ObservableCollection<AiModelInfo>();
            ChatMessages = new ObservableCollection<AiChatMessage>();

            // The labels must be filled in from the current language before the tab control first
            // reads them.
            UpdateSegmentedOptions();

            // Runs synchronously, so stored models show at once. The async load below may then
            // replace them with the backend catalogue.
            LoadStoredModels();

            // Not awaited. LoadHardwareAndStateAsync catches its own exceptions, so a failure
            // there only changes the hardware text and does not reach the constructor.
            _ = LoadHardwareAndStateAsync();
        }

        /// <summary>
        /// The language event may be raised off the UI thread, so every label update and property
        /// notification is marshalled through the dispatcher.
        /// </summary>
        private void OnLanguageChanged(object? sender, EventArgs e)
        {
            _dispatcher.ExecuteOnUIThread(() =>
            {
                UpdateSegmentedOptions();
                OnPropertyChanged(nameof(ActiveModelSummary));
                OnPropertyChanged(nameof(RamWarningText));

                // If welcome message is still the initial greeting, refresh it.
                if (ChatMessages.Count == 1 && ChatMessages[0].IsAi)
                {
                    // Counts as the untouched greeting only when the chat holds exactly one
                    // message and that message is flagged IsAi. Once the user has written
                    // anything, the old messages keep their language.
                    ChatMessages[0].Message = _localization.GetString("Ai.WelcomeMessage");
                }
            });
        }

        /// <summary>
        /// Only items with a non-empty key are updated. The tab items set no tooltip key, so for
        /// them only the label is translated.
        /// </summary>
        private void UpdateSegmentedOptions()
        {
            foreach (var item in TabOptions)
            {
                if (!string.IsNullOrEmpty(item.LabelKey))
                {
                    item.Label = _localization.GetString(item.LabelKey);
                }
                if (!string.IsNullOrEmpty(item.ToolTipKey))
                {
                    item.ToolTip = _localization.GetString(item.ToolTipKey);
                }
            }
        }

        /// <summary>
        /// A configured override is used if it exists or can be created. Any failure falls back to
        /// LocalApplicationData\SolviVan\AI. The default path is returned even if creating it
        /// fails.
        /// </summary>
        public string GetModelsDirectory()
        {
            // The override comes from settings only. With no settings service, or a blank value,
            // the default folder is used.
            var configuredDir = _settings?.GetValue<string>("AiModelsDirectoryOverride", string.Empty);
            if (!string.IsNullOrWhiteSpace(configuredDir))
            {
                try
                {
                    if (System.IO.Directory.Exists(configuredDir))
                    {
                        return configuredDir;
                    }
                    // Any error from an invalid or inaccessible path is caught below, and the
                    // default folder is then used instead.
                    System.IO.Directory.CreateDirectory(configuredDir);
                    return configuredDir;
                }
                catch
                {
                    // Fallback to default if custom path is unwritable or invalid
                }
            }

            // Example: with a local application data folder of C:\Users\X\AppData\Local, this
            // gives C:\Users\X\AppData\Local\SolviVan\AI.
            var defaultDir = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "SolviVan", "AI");
            try
            {
                if (!System.IO.Directory.Exists(defaultDir))
                {
                    System.IO.Directory.CreateDirectory(defaultDir);
                }
            }
            catch { }
            return defaultDir;
        }

        /// <summary>
        /// Works only on an empty list, so calling it again after LoadHardwareAndStateAsync has
        /// filled Models leaves the list alone and only refreshes ModelsDirectory.
        /// </summary>
        private void LoadStoredModels()
        {
            ModelsDirectory = GetModelsDirectory();
            // Without a settings service nothing is restored, and the list waits for the backend
            // catalogue.
            if (Models.Count == 0 && _settings != null)
            {
                try
                {
                    var storedJson = _settings.GetValue<string>("AiModelStates", string.Empty);
                    if (!string.IsNullOrEmpty(storedJson))
                    {
                        var storedModels = JsonSerializer.Deserialize<List<AiModelInfo>>(storedJson);
                        if (storedModels != null && storedModels.Count > 0)
                        {
                            foreach (var model in storedModels)
                            {
                                try
                                {
                                    // Files inside ModelsDirectory root (migration) or subfolder (new standard)
                                    string legacyPath = System.IO.Path.Combine(ModelsDirectory, model.FileName);
                                    string modernPath = System.IO.Path.Combine(ModelsDirectory, model.Id, model.FileName);
                                    // A file counts as installed only when it is larger than 10
                                    // MiB (10,485,760 bytes), whether it sits in the root folder
                                    // or in the model's own subfolder. A file of 5 MB that is left
                                    // over from an interrupted write is treated as missing.
                                    if ((System.IO.File.Exists(legacyPath) && new System.IO.FileInfo(legacyPath).Length > 10 * 1024 * 1024) ||
                                        (System.IO.File.Exists(modernPath) && new System.IO.FileInfo(modernPath).Length > 10 * 1024 * 1024))
                                    {
                                        model.Status = AiModelStatus.Downloaded;
                                        model.DownloadProgress = 100.0;
                                    }
                                    else
                                    {
                                        // A model stored as Downloading keeps that status even
                                        // without a file, so the polling loop started by
                                        // LoadHardwareAndStateAsync can pick up its progress
                                        // again.
                                        if (model.Status != AiModelStatus.Downloading)
                                        {
                                            model.Status = AiModelStatus.NotDownloaded;
                                            model.DownloadProgress = 0.0;
                                        }
                                    }
                                }
                                catch { }
                                // Added even when the file check threw, for example when FileName
                                // is null and Path.Combine fails. The model then keeps the status
                                // it was stored with.
                                Models.Add(model);
                            }
                            // The active model is chosen only after every stored model is in the
                            // list, because SetActiveModelFromList searches Models.
                            var storedActiveModelId = _settings?.GetValue<string>("AiActiveModelId", string.Empty);
                            SetActiveModelFromList(storedActiveModelId);
                            UpdateStoredModels();
                        }
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Picks one model and makes it the only one marked Active. The order of choice is the
        /// preferred id (if that model is not NotDownloaded, so a Downloading model can also be
        /// chosen), then the current Active model, then the first Downloaded one. Example: A is
        /// Downloaded and B is Active, with preferred id "A". A becomes Active, B goes back to
        /// Downloaded, and "A" is saved.
        /// </summary>
        private void SetActiveModelFromList(string? preferredModelId = null)
        {
            AiModelInfo? selected = null;
            if (!string.IsNullOrEmpty(preferredModelId))
            {
                selected = Models.FirstOrDefault(m => m.Id == preferredModelId && m.Status != AiModelStatus.NotDownloaded);
            }
            // 1. Fallback: keep the model that is already active
            if (selected == null) selected = Models.FirstOrDefault(m => m.Status == AiModelStatus.Active);
            // 2. Fallback: select any downloaded model
            if (selected == null) selected = Models.FirstOrDefault(m => m.Status == AiModelStatus.Downloaded);

            // Downgrades any other Active model to Downloaded. This keeps at most one model
            // Active, including after a stored list that marked more than one.
            foreach (var m in Models)
            {
                if (selected != null && m.Id == selected.Id)
                {
                    m.Status = AiModelStatus.Active;
                }
                else if (m.Status == AiModelStatus.Active)
                {
                    m.Status = AiModelStatus.Downloaded;
                }
            }
            // When nothing qualifies, ActiveModel becomes null and an empty id is saved, so the
            // next start does not try to restore a model that is gone.
            ActiveModel = selected;
            if (selected != null)
                _settings?.SetValue("AiActiveModelId", selected.Id);
            else
                _settings?.SetValue("AiActiveModelId", string.Empty);
            OnPropertyChanged(nameof(ActiveModelSummary));
        }

        /// <summary>
        /// Saves the whole list, statuses and progress included, as JSON under AiModelStates.
        /// LoadStoredModels reads it back. Serialization errors are ignored, and the previous saved
        /// value is then kept.
        /// </summary>
        private void UpdateStoredModels()
        {
            try
            {
                var json = JsonSerializer.Serialize(Models.ToList());
                _settings?.SetValue("AiModelStates", json);
            }
            catch { }
        }

        /// <summary>
        /// Main load sequence: hardware report, then the switch state, then the backend catalogue,
        /// then the active model, then the summary text, then download polling and the greeting.
        /// Any exception skips the remaining steps, and the catch still shows a fallback text and
        /// the greeting.
        /// </summary>
        public async Task LoadHardwareAndStateAsync()
        {
            try
            {
                var hardware = await _aiService.GetHardwareReportAsync();
                TotalRamGb = hardware.TotalRamGb > 0 ? hardware.TotalRamGb : 16.0;
                MeetsMinimumRam = hardware.MeetsMinimumRam;

                // --- Load persisted toggle state from previous session ---
                var experimentalEnabled = _settings?.GetValue<bool>(SettingKeys.EnableExperimental, false) ?? false;
                // Both conditions must hold for the saved switch to be used at all. Otherwise
                // IsAiEnabled is forced to false and the backend is told to stop, whatever was
                // saved.
                if (!MeetsMinimumRam || !experimentalEnabled)
                {
                    // Not enough RAM or experimental mode off — always remains disabled
                    IsAiEnabled = false;
                    // Stops the service even when IsAiEnabled was already false and its change
                    // hook therefore did not run.
                    await _aiService.StopAiAsync();
                }
                else
                {
                    // Restore the stored master toggle state
                    var storedAiState = _settings?.GetValue<bool>(SettingKeys.AiMasterToggle, false) ?? false;
                    IsAiEnabled = storedAiState;

                    if (!storedAiState)
                    {
                        await _aiService.StopAiAsync();
                    }
                }
                // ---------------------------------------------------------

                ShowReasoning = _settings?.GetValue<bool>("AiShowReasoning", false) ?? false;
                ExecutionBackendText = hardware.DetectedBackend;
                RecommendedTier = hardware.RecommendedTier;

                // The list is replaced only when the backend returns at least one model. A null or
                // empty answer keeps the models loaded from settings.
                var backendModels = await _aiService.GetModelsAsync(RecommendedTier);
                if (backendModels != null && backendModels.Count > 0)
                {
                    // The backend's objects replace the stored ones, so statuses restored from
                    // JSON are dropped. The active model is then chosen again from the saved id.
                    Models.Clear();
                    foreach (var model in backendModels)
                    {
                        Models.Add(model);
                    }
                    var storedActiveModelId = _settings?.GetValue<string>("AiActiveModelId", string.Empty);
                    SetActiveModelFromList(storedActiveModelId);
                    UpdateStoredModels();
                    
                    if (ActiveModel != null)
                    {
                        // Not awaited: the backend loads the chosen model in the background while
                        // the page goes on loading.
                        _ = _aiService.SelectModelAsync(ActiveModel.Id);
                    }
                }

                // Falls back to the localized "no GPU" text when the report has no GPU name.
                string gpu = string.IsNullOrEmpty(hardware.GpuName) ? _localization.GetString("Ai.TierNoGpu") : hardware.GpuName;
                HardwareSummaryText = $"{_localization.GetString("Ai.TotalRamLabel")} {TotalRamGb:F0} GB · {gpu} · Backend: {hardware.DetectedBackend}";

                OnPropertyChanged(nameof(ActiveModelSummary));
                OnPropertyChanged(nameof(HasRamWarning));
                OnPropertyChanged(nameof(RamWarningText));

                // Resumes progress updates for any download that was still running in the backend.
                if (Models.Any(m => m.Status == AiModelStatus.Downloading))
                {
                    StartDownloadPollingIfNeeded();
                }

                InitializeChatIfNeeded();
            }
            catch (Exception)
            {
                HardwareSummaryText = _localization.GetString("Ai.HardwareCached");
                InitializeChatIfNeeded();
            }
        }

        /// <summary>
        /// Adds the greeting only to an empty chat, so calling it repeatedly never adds a second
        /// one.
        /// </summary>
        private void InitializeChatIfNeeded()
        {
            if (ChatMessages.Count == 0)
            {
                ChatMessages.Add(new AiChatMessage
                {
                    Sender = "Ai",
                    Message = _localization.GetString("Ai.WelcomeMessage"),
                    Timestamp = DateTime.Now
                });
            }
        }

        /// <summary>
        /// Called from the view's toggle. The property setter inside does the real work through
        /// OnIsAiEnabledChanged.
        /// </summary>
        [RelayCommand]
        public async Task ToggleAiMaster(bool enabled)
        {
            // Turning on is refused with the same check as OnIsAiEnabledChanged. Turning off is
            // always allowed.
            var experimentalEnabled = _settings?.GetValue<bool>(SettingKeys.EnableExperimental, false) ?? false;
            if (enabled && (!MeetsMinimumRam || !experimentalEnabled))
            {
                // Enabling requires enough RAM and experimental mode
                IsAiEnabled = false;
                return;
            }

            // A real change has been saved and applied by OnIsAiEnabledChanged already.
            var changed = IsAiEnabled != enabled;
            IsAiEnabled = enabled;
            // When the value really changed, OnIsAiEnabledChanged has already saved it and started
            // or stopped the service. Only when the value is unchanged, so the hook did not fire,
            // does this method save it and apply it again itself.
            if (changed) return;
            _settings?.SetValue(SettingKeys.AiMasterToggle, enabled);

            if (enabled)
            {
                await _aiService.StartAiAsync();
            }
            else
            {
                await _aiService.StopAiAsync();
            }
        }

        [RelayCommand]
        public async Task SendMessageAsync()
        {
            // Trims the input first, so a prompt of only spaces counts as empty and nothing is
            // sent.
            var prompt = InputPrompt?.Trim();
            if (string.IsNullOrEmpty(prompt) || IsGenerating || !IsAiEnabled)
            {
                return;
            }

            // The input is cleared before generation starts. The trimmed text travels on in the
            // local variable.
            InputPrompt = string.Empty;
            IsGenerating = true;

            var userMessage = new AiChatMessage
            {
                Sender = "User",
                Message = prompt,
                Timestamp = DateTime.Now
            };
            ChatMessages.Add(userMessage);

            // Empty placeholder for the answer, marked IsStreaming. Chunks are added to this same
            // object as they arrive, so the view updates one message instead of adding new ones.
            var aiMessage = new AiChatMessage
            {
                Sender = "Ai",
                Message = string.Empty,
                Reasoning = string.Empty,
                Timestamp = DateTime.Now,
                IsStreaming = true
            };
            ChatMessages.Add(aiMessage);
            RequestScrollToBottom?.Invoke();

            try
            {
                try
                {
                    // Sends the current language code and the reasoning option along, so the
                    // backend can answer in the UI language and leave out reasoning when it is
                    // hidden.
                    var chunks = _aiService.SendChatStreamAsync(prompt, _localization.CurrentLanguageCode, ShowReasoning);

                    await foreach (var chunk in chunks)
                    {
                        // The stream may continue on a worker thread, so each chunk is applied
                        // through the dispatcher. The chunk is captured per loop pass, so every
                        // callback gets its own chunk.
                        _dispatcher.ExecuteOnUIThread(() => ApplyChatChunk(aiMessage, chunk));
                    }
                }
                catch (Exception ex)
                {
                    _dispatcher.ExecuteOnUIThread(() =>
                    {
                        // Replaces whatever partial answer was streamed with a fixed message
                        // followed by the exception text.
                        aiMessage.Message = "AI isteği sırasında hata oluştu: " + ex.Message;
                        RequestScrollToBottom?.Invoke();
                    });
                }
            }
            finally
            {
                // Runs after success or failure alike. It cleans think tags out of the final text,
                // ends streaming and enables sending again.
                _dispatcher.ExecuteOnUIThread(() =>
                {
                    NormalizeThinkingMarkup(aiMessage, ShowReasoning);
                    aiMessage.IsStreaming = false;
                    IsGenerating = false;
                    OnPropertyChanged(nameof(CanSend));
                    RequestScrollToBottom?.Invoke();
                });
            }
        }

        /// <summary>
        /// Applies one chunk to the streaming answer. "reasoning" chunks are added to Reasoning,
        /// "token" chunks to Message, and a chunk of neither kind counts only when Done is set. A
        /// Done chunk can replace the whole text, set the reasoning and trigger a side action.
        /// </summary>
        private void ApplyChatChunk(AiChatMessage aiMessage, AiChatChunk chunk)
        {
            // Reasoning tokens are dropped while reasoning is hidden, so nothing collects that the
            // end step would clear anyway.
            if (chunk.Kind == "reasoning")
            {
                if (ShowReasoning)
                {
                    aiMessage.Reasoning += chunk.Token;
                }
            }
            else if (chunk.Kind == "token")
            {
                aiMessage.Message += chunk.Token;
                aiMessage.Message = StripInlineThinkingMarkup(aiMessage.Message);
            }
            else if (chunk.Done)
            {
                if (!string.IsNullOrEmpty(chunk.Message))
                {
                    // Maps the backend's status prefixes to localized text. Example: "ERROR: model
                    // not loaded" gives the detail "model not loaded", which is formatted into
                    // Ai.ChatError. "CANCELLED" must match exactly, while the other two are
                    // prefixes.
                    if (chunk.Message.StartsWith("ERROR:"))
                    {
                        var detail = chunk.Message.Substring("ERROR:".Length).Trim();
                        aiMessage.Message = _localization.Format("Ai.ChatError", new object[] { detail });
                    }
                    else if (chunk.Message.StartsWith("TIMEOUT:"))
                    {
                        var detail = chunk.Message.Substring("TIMEOUT:".Length).Trim();
                        aiMessage.Message = _localization.Format("Ai.ChatTimeout", new object[] { detail });
                    }
                    else if (chunk.Message == "CANCELLED")
                    {
                        aiMessage.Message = _localization.GetString("Ai.ChatCancelled");
                    }
                    else
                    {
                        // Any other final message replaces the streamed text completely. The
                        // backend's full answer takes the place of the tokens collected so far.
                        aiMessage.Message = chunk.Message;
                    }
                }

                // A final reasoning text replaces the streamed reasoning only while it is shown.
                // When hidden, reasoning is always cleared, and when shown with no final value the
                // streamed reasoning stays.
                if (ShowReasoning && !string.IsNullOrEmpty(chunk.Reasoning))
                {
                    aiMessage.Reasoning = chunk.Reasoning;
                }
                else if (!ShowReasoning)
                {
                    aiMessage.Reasoning = string.Empty;
                }

                if (!string.IsNullOrEmpty(chunk.ActionTaken))
                {
                    aiMessage.ActionTaken = chunk.ActionTaken;
                    // A scheduler change is broadcast with no payload, so other views that listen
                    // for SchedulerUpdatedMessage can reload.
                    if (chunk.ActionTaken == "scheduler_created" || chunk.ActionTaken == "scheduler_updated")
                    {
                        CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.Send(new SchedulerUpdatedMessage(null));
                    }
                    else if (chunk.ActionTaken == "chat_cleared" || chunk.ActionTaken == "memory_cleared")
                    {
                        // Keep only the current answer
                        for (int i = ChatMessages.Count - 2; i >= 0; i--)
                        {
                            // Counts down from the second-to-last index, so the current answer,
                            // which is the last item, stays, and removing from the end keeps the
                            // lower indices valid. Example: with 5 messages, indices 3, 2, 1 and 0
                            // are removed.
                            ChatMessages.RemoveAt(i);
                        }
                    }
                }

                NormalizeThinkingMarkup(aiMessage, ShowReasoning);
            }

            RequestScrollToBottom?.Invoke();
        }

        /// <summary>
        /// Moves a &lt;think&gt; or &lt;thinking&gt; block out of the answer text. Its content goes
        /// into Reasoning only when reasoning is shown and none arrived separately. Line endings
        /// are also normalized, and hidden reasoning is cleared. Runs on the final text and is safe
        /// to call more than once.
        /// </summary>
        private static void NormalizeThinkingMarkup(AiChatMessage message, bool showReasoning)
        {
            if (message == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(message.Message))
            {
                // Converts to "\n" first, so the regex and the trimming work the same for text
                // with Windows line endings.
                message.Message = message.Message.Replace("\r\n", "\n");
                // \1 makes the closing tag match the opening one, and the lazy .*? with Singleline
                // spans line breaks but stops at the first matching close. Only the first such
                // block is handled. Example: "<think>plan</think>\nAnswer" becomes Message
                // "Answer" and Reasoning "plan".
                var match = Regex.Match(message.Message, @"<(think|thinking)>(.*?)</\1>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (match.Success)
                {
                    if (showReasoning && string.IsNullOrWhiteSpace(message.Reasoning))
                    {
                        message.Reasoning = match.Groups[2].Value.Trim();
                    }
                    message.Message = message.Message.Remove(match.Index, match.Length).Trim();
                }
                else if (message.Message.Contains("<think>") || message.Message.Contains("</think>"))
                {
                    // Covers an unmatched opening or closing tag, for example a block that was cut
                    // off. Only the tags are removed and the text between them stays. The check
                    // finds lowercase tags only, but the removal ignores case.
                    message.Message = Regex.Replace(message.Message, @"</?think>", string.Empty, RegexOptions.IgnoreCase).Trim();
                }
                message.Message = StripInlineThinkingMarkup(message.Message);
            }

            if (!string.IsNullOrEmpty(message.Reasoning))
            {
                message.Reasoning = message.Reasoning.Replace("\r\n", "\n").Trim();
            }

            // Runs last, so reasoning taken from a think block is cleared again when it is hidden.
            if (!showReasoning)
            {
                message.Reasoning = string.Empty;
            }
        }

        private static string StripInlineThinkingMarkup(string text)
        {
            return text;
        }

        /// <summary>
        /// Fills the input and sends it without awaiting. If a reply is still being generated the
        /// send returns at once, and the preset text stays in the input box.
        /// </summary>
        [RelayCommand]
        public void SendPresetPrompt(string prompt)
        {
            InputPrompt = prompt;
            _ = SendMessageAsync();
        }

        [RelayCommand]
        public async Task SelectModelAsync(AiModelInfo? model)
        {
            // Does nothing for a model that is already Active or while a migration is running. In
            // that case the backend is not asked to switch.
            if (model == null || model.Status == AiModelStatus.Active || IsMigratingModels)
            {
                return;
            }

            // Warning if model tier is higher than recommended
            if (IsTierHigher(model.Tier, RecommendedTier))
            {
                // Asks only when the model's tier ranks above the recommended one. Example: "high"
                // (3) against a recommendation of "medium" (2) asks first, and an unknown model
                // tier (0) never asks.
                var confirmed = await _dialogs.ConfirmAsync(
                    _localization.GetString("Ai.ConfirmModelTitle"),
                    _localization.GetString("Ai.ConfirmModelMessage"),
                    _localization.GetString("Ai.SwitchModelButton"),
                    _localization.GetString("Common.Cancel"),
                    model.Name, _localization.GetString("Ai.InstallConfirmModelContext"));
                if (!confirmed) return;
            }

            // The backend switch is awaited before the list changes. If it throws, the local
            // active model and the stored state stay as they were.
            await _aiService.SelectModelAsync(model.Id);
            SetActiveModelFromList(model.Id);
            UpdateStoredModels();
        }

        private void StartDownloadPollingIfNeeded()
        {
            // Only one polling loop runs at a time. A new one starts only when there is no source
            // yet or the previous one was cancelled; a loop that ends by itself cancels its source.
            if (_downloadPollingCts != null && !_downloadPollingCts.IsCancellationRequested)
                return;

            // A fresh source for each loop. The loop gets its own token, so cancelling an old
            // source cannot stop a newer loop.
            _downloadPollingCts = new CancellationTokenSource();
            var source = _downloadPollingCts;
            var token = _downloadPollingCts.Token;
            // The local source is captured so the loop cancels its own source when it ends. That
            // is what lets a later call start a new loop, even if the field has been replaced in
            // the meantime.
            _ = Task.Run(async () => { await PollDownloadStatusAsync(token); source.Cancel(); }, token);
        }

        [RelayCommand]
        public async Task DownloadModelAsync(AiModelInfo? model)
        {
            if (model == null || model.Status == AiModelStatus.Downloading || IsMigratingModels)
            {
                return;
            }

            // The status is set before the backend call, so the UI shows the download at once. If
            // the start fails, the status is set back below.
            model.Status = AiModelStatus.Downloading;
            model.DownloadProgress = 0;
            model.DownloadSpeed = "Connecting...";
            model.DownloadProgressText = _localization.GetString("Ai.Installing.Preparing");

            // A null URL or file name is passed on as an empty string. The backend decides whether
            // that counts as failure.
            var success = await _aiService.StartDownloadModelAsync(
                model.Id,
                model.DownloadUrl ?? string.Empty,
                model.FileName ?? string.Empty);
            if (!success)
            {
                model.Status = AiModelStatus.NotDownloaded;
                model.DownloadProgress = 0;
                model.DownloadSpeed = string.Empty;
                model.DownloadProgressText = string.Empty;
                await _dialogs.ShowAlertAsync(
                    _localization.GetString("Ai.DownloadFailedTitle"),
                    _localization.GetString("Ai.DownloadFailedMessage"));
                return;
            }

            // If a loop is already running, this does nothing. That loop sees the new Downloading
            // status on its next pass.
            StartDownloadPollingIfNeeded();
        }

        [RelayCommand]
        public async Task CancelDownloadAsync(AiModelInfo? model)
        {
            if (model == null) return;
            try
            {
                await _aiService.CancelDownloadModelAsync(model.Id);
            }
            catch (Exception) { }

            // Resets the model locally even when the backend call threw. The status is set to
            // NotDownloaded whatever it was before, which DeleteModelAsync also relies on.
            model.Status = AiModelStatus.NotDownloaded;
            model.DownloadProgress = 0;
            model.DownloadSpeed = string.Empty;
            model.DownloadProgressText = string.Empty;
        }

        /// <summary>
        /// Each pass asks the backend for the status of every Downloading model and applies the
        /// results on the UI thread, then waits 500 ms. The loop ends when a pass finds no
        /// download, or when the token is cancelled.
        /// </summary>
        private async Task PollDownloadStatusAsync(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                bool anyDownloading = false;

                // Loops over a copy of the list, because the UI thread may change Models while a
                // pass is awaiting.
                foreach (var model in Models.ToList())
                {
                    if (model.Status != AiModelStatus.Downloading)
                        continue;

                    anyDownloading = true;

                    // ConfigureAwait(false) keeps the loop off the UI thread. Every model change
                    // therefore goes through the dispatcher below.
                    var status = await _aiService.GetDownloadStatusAsync(model.Id, token)
                        .ConfigureAwait(false);

                    // A null status skips that model for this pass only. The model still counts as
                    // downloading, so the loop keeps running.
                    if (status == null) continue;

                    _dispatcher.ExecuteOnUIThreadAsync(async () =>
                    {
                        if (status.IsDownloading)
                        {
                            model.DownloadProgress = status.Progress;
                            model.DownloadSpeed = status.Speed;
                            if (status.TotalBytes > 0)
                            {
                                // Example: 524,288,000 of 1,048,576,000 bytes with Progress 50
                                // shows "500.0 MB / 1000.0 MB (50%)". The percentage comes from
                                // the backend and is not computed from the two byte counts.
                                var downloadedMb = status.DownloadedBytes / (1024.0 * 1024.0);
                                var totalMb = status.TotalBytes / (1024.0 * 1024.0);
                                model.DownloadProgressText = $"{downloadedMb:F1} MB / {totalMb:F1} MB ({status.Progress:F0}%)";
                            }
                            else
                            {
                                model.DownloadProgressText = _localization.GetString("Ai.Installing.Preparing");
                            }
                        }
                        else if (status.Progress >= 100 || (status.TotalBytes > 0 && status.DownloadedBytes >= status.TotalBytes))
                        {
                            // A finished download counts as done when Progress is 100 or more, or
                            // when the byte counts meet the total, even though the backend no
                            // longer reports it as downloading.
                            model.Status = AiModelStatus.Downloaded;
                            model.DownloadProgress = 100.0;
                            model.DownloadSpeed = string.Empty;
                            model.DownloadProgressText = string.Empty;

                            // When no model is active, the finished model is selected at once,
                            // with the tier warning if it applies. Otherwise the current model
                            // stays active and only the list is saved again.
                            if (ActiveModel == null || ActiveModel.Status != AiModelStatus.Active)
                            {
                                await SelectModelAsync(model);
                            }
                            else
                            {
                                SetActiveModelFromList(ActiveModel.Id);
                                UpdateStoredModels();
                            }
                        }
                        else if (!string.IsNullOrEmpty(status.Error))
                        {
                            // A failed download goes back to NotDownloaded. The loop stops once
                            // nothing else is downloading.
                            model.Status = AiModelStatus.NotDownloaded;
                            model.DownloadProgress = 0;
                            model.DownloadSpeed = string.Empty;
                            model.DownloadProgressText = string.Empty;
                        }
                    });
                }

                // A pass that found no downloading model ends the loop, and the wrapper in
                // StartDownloadPollingIfNeeded then cancels its source.
                if (!anyDownloading)
                    break;

                // Cancellation during the wait throws OperationCanceledException, which ends the
                // loop at that point.
                await Task.Delay(500, token).ConfigureAwait(false);
            }
        }

        [RelayCommand]
        public async Task DeleteModelAsync(AiModelInfo? model)
        {
            if (model == null || IsMigratingModels) return;

            // The confirmation text gets FileSizeMb as {0}, and the dialog is styled as a
            // dangerous action.
            var confirmed = await _dialogs.ConfirmAsync(
                _localization.GetString("Ai.ConfirmDeleteModelTitle"),
                string.Format(_localization.GetString("Ai.ConfirmDeleteModelMessage"), model.FileSizeMb),
                _localization.GetString("Ai.DeleteButton"),
                _localization.GetString("Common.Cancel"),
                model.Name, null, ConfirmSeverity.Danger, null, UI.Models.AppGlyph.Delete);
            if (!confirmed) return;

            // This is read before the download is cancelled, because the cancel resets the status
            // and would otherwise hide that the model was active.
            bool wasActive = model.Status == AiModelStatus.Active;

            // Runs for every model, not only ones being downloaded. It stops a running download in
            // the backend and resets the local status first.
            await CancelDownloadAsync(model);

            await _aiService.DeleteModelAsync(model.Id);

            try
            {
                // Removes the model's own subfolder with everything in it. Errors such as locked
                // files are ignored, and the status below is reset anyway.
                var dir = System.IO.Path.Combine(GetModelsDirectory(), model.Id);
                if (System.IO.Directory.Exists(dir))
                {
                    System.IO.Directory.Delete(dir, true);
                }
            }
            catch (Exception) { }

            model.Status = AiModelStatus.NotDownloaded;
            model.DownloadProgress = 0.0;
            model.DownloadSpeed = string.Empty;

            if (wasActive)
            {
                // When the deleted model was active, the first other Downloaded model takes its
                // place and the backend is switched to it. With none left, the active model is
                // cleared.
                var fallback = Models.FirstOrDefault(m => m.Id != model.Id && m.Status == AiModelStatus.Downloaded);
                if (fallback != null)
                {
                    SetActiveModelFromList(fallback.Id);
                    await _aiService.SelectModelAsync(fallback.Id);
                }
                else
                {
                    SetActiveModelFromList(null);
                }
            }
            else
            {
                // When the model was not active, the list is checked again so the current model
                // keeps its Active mark.
                SetActiveModelFromList(ActiveModel?.Id);
            }

            UpdateStoredModels();
            OnPropertyChanged(nameof(ActiveModelSummary));
        }

        [RelayCommand]
        public async Task ChangeModelsDirectoryAsync()
        {
            if (IsMigratingModels)
            {
                return;
            }

            // Refused while any download runs, because files still being written in the old folder
            // would be left behind.
            if (Models.Any(m => m.Status == AiModelStatus.Downloading))
            {
                await _dialogs.ShowAlertAsync(
                    _localization.GetString("Ai.StorageTitle"),
                    _localization.GetString("Ai.StorageDownloadingAlert"));
                return;
            }

            var selectedFolder = await _filePicker.PickFolderAsync();
            if (string.IsNullOrWhiteSpace(selectedFolder))
            {
                return;
            }

            // Both paths are made absolute and compared without case, so choosing the current
            // folder again, written another way, changes nothing.
            var newDir = System.IO.Path.GetFullPath(selectedFolder);
            var oldDir = System.IO.Path.GetFullPath(GetModelsDirectory());

            if (string.Equals(newDir, oldDir, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            // Every file under the old folder, subfolders included, except unfinished .partial
            // downloads. Relative paths are kept so the folder layout is rebuilt in the new place.
            var allFiles = new List<(string SourcePath, string RelativePath, long Size)>();
            if (System.IO.Directory.Exists(oldDir))
            {
                try
                {
                    var dirInfo = new System.IO.DirectoryInfo(oldDir);
                    foreach (var file in dirInfo.EnumerateFiles("*", System.IO.SearchOption.AllDirectories))
                    {
                        if (!file.Extension.Equals(".partial", StringComparison.OrdinalIgnoreCase))
                        {
                            var relativePath = System.IO.Path.GetRelativePath(oldDir, file.FullName);
                            allFiles.Add((file.FullName, relativePath, file.Length));
                        }
                    }
                }
                catch (Exception) { }
            }

            // With nothing to move, the new folder is only created and switched to, with no
            // confirmation and no copying.
            if (allFiles.Count == 0)
            {
                try
                {
                    System.IO.Directory.CreateDirectory(newDir);
                }
                catch (Exception ex)
                {
                    await _dialogs.ShowAlertAsync(
                        _localization.GetString("Ai.StorageTitle"),
                        string.Format(_localization.GetString("Ai.StorageSelectFailed"), ex.Message));
                    return;
                }

                _settings?.SetValue("AiModelsDirectoryOverride", newDir);
                await _aiService.SetModelsDirectoryAsync(newDir);
                ModelsDirectory = newDir;
                LoadStoredModels();
                // Not awaited: the list and hardware reload in the background while the alert is
                // shown.
                _ = LoadHardwareAndStateAsync();
                await _dialogs.ShowAlertAsync(
                    _localization.GetString("Ai.StorageTitle"),
                    _localization.GetString("Ai.StorageChanged"));
                return;
            }

            var totalSizeInBytes = allFiles.Sum(f => f.Size);
            // Example: 5,368,709,120 bytes is 5.0 GB in the confirmation message, which also
            // receives the file count and the target folder.
            var totalSizeGb = totalSizeInBytes / (1024.0 * 1024.0 * 1024.0);

            var description = string.Format(
                _localization.GetString("Ai.StorageMigrationMessage"),
                allFiles.Count, totalSizeGb, newDir);
            var confirmed = await _dialogs.ConfirmAsync(
                _localization.GetString("Ai.StorageMigrationTitle"),
                description,
                _localization.GetString("Ai.MigrateButton"),
                _localization.GetString("Common.Cancel"),
                null, null, ConfirmSeverity.Primary,
                noteText: _localization.GetString("Ai.StorageMigrationRollback"));
            if (!confirmed)
            {
                return;
            }

            // Setting this turns CanOperateModels off, and the select, download and delete
            // commands refuse to run while it is set.
            IsMigratingModels = true;
            MigrationProgress = 0;
            MigrationStatusText = _localization.GetString("Ai.StorageMigrationStarting");

            try
            {

                System.IO.Directory.CreateDirectory(newDir);

                long totalBytesCopied = 0;
                var stopwatch = Stopwatch.StartNew();
                long lastUpdateMs = stopwatch.ElapsedMilliseconds;
                long lastBytesCopied = 0;

                foreach (var (sourcePath, relativePath, fileSize) in allFiles)
                {
                    var destPath = System.IO.Path.Combine(newDir, relativePath);
                    var destDir = System.IO.Path.GetDirectoryName(destPath);
                    if (!string.IsNullOrEmpty(destDir) && !System.IO.Directory.Exists(destDir))
                    {
                        System.IO.Directory.CreateDirectory(destDir);
                    }

                    var currentFile = System.IO.Path.GetFileName(sourcePath);

                    // Each file gets its own 4 MiB buffer, which matches the buffer size of both
                    // streams.
                    byte[] buffer = new byte[4 * 1024 * 1024];
                    using (var sourceStream = new System.IO.FileStream(sourcePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read, 4 * 1024 * 1024, System.IO.FileOptions.SequentialScan))
                    using (var destStream = new System.IO.FileStream(destPath, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None, 4 * 1024 * 1024, System.IO.FileOptions.WriteThrough))
                    {
                        int bytesRead;
                        // Copies in blocks of up to 4 MiB. The write-through option on the target
                        // makes each write reach the disk before it completes.
                        while ((bytesRead = await sourceStream.ReadAsync(buffer.AsMemory(0, buffer.Length))) > 0)
                        {
                            await destStream.WriteAsync(buffer.AsMemory(0, bytesRead));
                            totalBytesCopied += bytesRead;

                            var now = stopwatch.ElapsedMilliseconds;
                            // The UI is updated at most every 200 ms, plus once when the last byte
                            // of the whole set is copied, so copying many small blocks does not
                            // flood the dispatcher.
                            if (now - lastUpdateMs >= 200 || totalBytesCopied == totalSizeInBytes)
                            {
                                var elapsedSec = (now - lastUpdateMs) / 1000.0;
                                var copiedSinceLast = totalBytesCopied - lastBytesCopied;
                                // Speed is measured over the time since the last update, with at
                                // least 1 ms to avoid dividing by zero. Example: 40 MiB in 0.2 s
                                // gives "200.0 MB/s".
                                var speedMbPerSec = (copiedSinceLast / Math.Max(0.001, elapsedSec)) / (1024.0 * 1024.0);
                                var speedText = $"{speedMbPerSec:F1} MB/s";
                                // Progress counts bytes across all files. Example: 3 GiB copied of
                                // 4 GiB gives 75.
                                var progress = totalSizeInBytes > 0 ? ((double)totalBytesCopied / totalSizeInBytes) * 100.0 : 0.0;

                                _dispatcher.ExecuteOnUIThread(() =>
                                {
                                    MigrationProgress = Math.Min(100.0, progress);
                                    MigrationStatusText = string.Format(
                                        _localization.GetString("Ai.Migration.Progress"),
                                        currentFile,
                                        MigrationProgress,
                                        speedText);
                                });

                                // Both markers move forward together, so the next speed reading
                                // covers only the bytes copied since this update.
                                lastUpdateMs = now;
                                lastBytesCopied = totalBytesCopied;
                            }
                        }

                        await destStream.FlushAsync();
                    }


                    // The source is deleted only when the copy has the same length as the file had
                    // when it was listed. Otherwise the original stays in the old folder.
                    var destInfo = new System.IO.FileInfo(destPath);
                    if (destInfo.Length == fileSize)
                    {
                        try
                        {
                            System.IO.File.Delete(sourcePath);
                        }
                        catch { }
                    }
                }



                try
                {
                    // Longest paths come first, so a child folder is always checked and removed
                    // before its parent. Only empty folders are deleted, and the old root folder
                    // itself is not in this list.
                    var allDirs = System.IO.Directory.GetDirectories(oldDir, "*", System.IO.SearchOption.AllDirectories)
                        .OrderByDescending(d => d.Length);
                    foreach (var dir in allDirs)
                    {
                        if (System.IO.Directory.GetFiles(dir).Length == 0 && System.IO.Directory.GetDirectories(dir).Length == 0)
                        {
                            System.IO.Directory.Delete(dir, false);
                        }
                    }
                }
                catch { }

                // The new folder is saved and sent to the backend only after every file has been
                // copied. An exception during copying leaves the old setting in place.
                _settings?.SetValue("AiModelsDirectoryOverride", newDir);
                await _aiService.SetModelsDirectoryAsync(newDir);
                ModelsDirectory = newDir;

                // The list reload runs on the UI thread. Because Models is not empty,
                // LoadStoredModels only refreshes ModelsDirectory here, and the list is refreshed
                // by the hardware and catalogue load.
                _dispatcher.ExecuteOnUIThread(() =>
                {
                    MigrationProgress = 100.0;
                    MigrationStatusText = _localization.GetString("Ai.StorageChanged");
                    LoadStoredModels();
                    _ = LoadHardwareAndStateAsync();
                });

                // Keeps the finished state on screen for 800 ms before the completion alert opens.
                await Task.Delay(800);

                await _dialogs.ShowAlertAsync(
                    _localization.GetString("Ai.StorageTitle"),
                    _localization.GetString("Ai.StorageChanged"));
            }
            catch (Exception ex)
            {
                await _dialogs.ShowAlertAsync(
                    _localization.GetString("Ai.StorageTitle"),
                    string.Format(_localization.GetString("Ai.StorageSelectFailed"), ex.Message));
            }
            finally
            {
                // Always runs, so a failed or finished migration turns the model commands back on
                // and clears the progress display.
                IsMigratingModels = false;
                MigrationProgress = 0;
                MigrationStatusText = string.Empty;
            }
        }

        /// <summary>
        /// Clears the local history, tells the backend to clear its chat without awaiting, and adds
        /// the greeting again.
        /// </summary>
        [RelayCommand]
        public void ClearChat()
        {
            ChatMessages.Clear();
            _ = _aiService.ClearChatAsync();
            InitializeChatIfNeeded();
        }

        /// <summary>
        /// Cancels and releases any running poll loop and unsubscribes from language changes. A
        /// running loop stops at its next token check or wait.
        /// </summary>
        public void Dispose()
        {
            _localization.LanguageChanged -= OnLanguageChanged;
            if (_downloadPollingCts != null)
            {
                _downloadPollingCts.Cancel();
                _downloadPollingCts.Dispose();
                _downloadPollingCts = null;
            }
        }

        /// <summary>
        /// The tier is lowercased and then compared with the AiModelTiers constants. Null or any
        /// unmatched value ranks 0, below "low".
        /// </summary>
        private static int GetTierRank(string? tier)
        {
            return (tier?.ToLowerInvariant()) switch
            {
                AiModelTiers.High => 3,
                AiModelTiers.Medium => 2,
                AiModelTiers.Low => 1,
                _ => 0
            };
        }

        /// <summary>
        /// True only when the model ranks strictly higher. Equal tiers and unknown model tiers
        /// return false. An unknown recommendation ranks 0, so any known model tier counts as
        /// higher.
        /// </summary>
        private static bool IsTierHigher(string? modelTier, string? recommendedTier)
        {
            return GetTierRank(modelTier) > GetTierRank(recommendedTier);
        }

        /// <summary>
        /// Runs on each real change of IsAiEnabled. It applies the same RAM and experimental-mode
        /// check, saves the value, and starts or stops the backend. Service errors are ignored, so
        /// the switch keeps the new value even when the start fails.
        /// </summary>
        async partial void OnIsAiEnabledChanged(bool value)
        {
            var experimentalEnabled = _settings?.GetValue<bool>(SettingKeys.EnableExperimental, false) ?? false;
            if (value && (!MeetsMinimumRam || !experimentalEnabled))
            {
                // Setting false here makes this hook run again with false, which saves false and
                // stops the service. A refused switch-on therefore also leaves the backend
                // stopped.
                IsAiEnabled = false;
                return;
            }

            OnPropertyChanged(nameof(ActiveModelSummary));
            OnPropertyChanged(nameof(CanSend));
            // Saved before the service call, so the saved state follows the switch even when
            // StartAiAsync throws.
            _settings?.SetValue(SettingKeys.AiMasterToggle, value);

            try
            {
                if (value)
                {
                    await _aiService.StartAiAsync();
                }
                else
                {
                    await _aiService.StopAiAsync();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// The two tab flags are computed from SelectedTabIndex, so both are raised on every
        /// change.
        /// </summary>
        partial void OnSelectedTabIndexChanged(int value)
        {
            OnPropertyChanged(nameof(IsChatTabSelected));
            OnPropertyChanged(nameof(IsModelsTabSelected));
        }

        partial void OnActiveModelChanged(AiModelInfo? value)
        {
            OnPropertyChanged(nameof(ActiveModelSummary));
        }

        partial void OnIsGeneratingChanged(bool value)
        {
            OnPropertyChanged(nameof(CanSend));
        }

        partial void OnIsMigratingModelsChanged(bool value)
        {
            OnPropertyChanged(nameof(CanOperateModels));
        }

        partial void OnMigrationProgressChanged(double value)
        {
            OnPropertyChanged(nameof(MigrationProgressText));
        }

        /// <summary>
        /// Saves each change right away. The constructor and LoadHardwareAndStateAsync load it back
        /// with a default of false.
        /// </summary>
        partial void OnShowReasoningChanged(bool value)
        {
            _settings?.SetValue("AiShowReasoning", value);
        }

        /// <summary>
        /// Only a switch to off is handled. Setting IsAiEnabled to false runs OnIsAiEnabledChanged,
        /// which also saves the state, and the explicit stop below covers the case where the switch
        /// was already off.
        /// </summary>
        private async void OnExperimentalModeChanged(object? recipient, ExperimentalModeChangedMessage message)
        {
            if (!message.IsEnabled)
            {
                IsAiEnabled = false;
                await _aiService.StopAiAsync();
            }
        }
    }
}
